// Stand-in for the SMS provider's HTTP gateway: it delivers nothing. It prints each SMS
// (number, text, sign) and flash call (phone, code) it receives and answers {"success": true},
// or false when the phone or the text or code is missing.
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace StandIns
{
    public class SmsGateway
    {
        private readonly HttpListener _listener = new HttpListener();

        public ConcurrentQueue<string> Received { get; } = new ConcurrentQueue<string>();

        public SmsGateway(string prefix)
        {
            _listener.Prefixes.Add(prefix);
        }

        public SmsGateway Start()
        {
            _listener.Start();
            Task.Run(async () =>
            {
                while (_listener.IsListening)
                {
                    Answer(await _listener.GetContextAsync());
                }
            });
            return this;
        }

        private void Answer(HttpListenerContext context)
        {
            var query = context.Request.QueryString;
            var isFlashCall = query["code"] != null;
            var phone = isFlashCall ? query["phone"] : query["number"];
            var data = isFlashCall ? query["code"] : query["text"];
            var success = !string.IsNullOrEmpty(phone) && !string.IsNullOrEmpty(data);

            var line = isFlashCall ? $"FlashCall to {phone}, code {data}" : $"SMS to {phone} from {query["sign"]}: {data}";
            Received.Enqueue(line);
            Console.WriteLine($"Gateway: {line}; success: {success}");

            var answer = Encoding.UTF8.GetBytes($"{{\"success\": {(success ? "true" : "false")}}}");
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(answer);
            context.Response.Close();
        }
    }
}
