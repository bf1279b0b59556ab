// Stand-in servers to run the service against on this machine; they deliver nothing and print
// what they receive: an SMTP server on 127.0.0.1:2525 (netDumbster) and the SMS provider's
// gateway on http://127.0.0.1:5090/.
using netDumbster.smtp;
using System;
using System.Linq;
using System.Net;
using System.Threading;

namespace StandIns
{
    public static class Program
    {
        public static void Main()
        {
            var smtp = Configuration.Configure().WithAddress(IPAddress.Loopback).WithPort(2525).Build();
            smtp.MessageReceived += (_, e) => Console.WriteLine(
                $"SMTP: from {e.Message.FromAddress} to {string.Join(", ", e.Message.ToAddresses.Select(a => a.Address))};"
                + $" subject: {e.Message.Subject}; body: {e.Message.MessageParts[0].BodyData}");
            new SmsGateway("http://127.0.0.1:5090/").Start();

            Console.WriteLine("SMTP stand-in on 127.0.0.1:2525, SMS gateway stand-in on http://127.0.0.1:5090/");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
