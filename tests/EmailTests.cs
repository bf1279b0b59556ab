/*
 * Integration tests that host the service in-process and post to the email endpoint. They check
 * delivery to a local netDumbster SMTP server, the status codes for a bad address and for an
 * unreachable server, and the CORS headers for configured and other origins.
 */
using netDumbster.smtp;
using System.Net;
using System.Net.Http.Json;
using Xunit;

namespace Bars.Message.Service.Tests
{
    public class EmailTests
    {
        private static object Mail(string address) =>
            new { body = "Текст письма", subject = "Тема", address, isBodyHtml = false };

        [Fact]
        public async Task SendsMailThroughSmtp()
        {
            // A fresh free port per test keeps the in-process SMTP server and the service's
            // EmailPort setting pointing at the same place.
            var port = TestService.FreePort();
            using var smtp = Configuration.Configure().WithAddress(IPAddress.Loopback).WithPort(port).Build();
            using var service = TestService.Start(("EmailServiceCredentials:EmailPort", port.ToString()));
            var client = service.CreateClient();

            var response = await client.PostAsJsonAsync("/api/Email/Send", Mail("user@example.com"));

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            var mail = Assert.Single(smtp.ReceivedEmail);
            Assert.Equal("user@example.com", mail.ToAddresses.Single().Address);
            Assert.Equal("Тема", mail.Subject);
            Assert.Contains("Текст письма", mail.MessageParts[0].BodyData);

            // An invalid address gets 400, and the SMTP server still holds only the first message.
            response = await client.PostAsJsonAsync("/api/Email/Send", Mail("not an address"));
            Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
            Assert.Single(smtp.ReceivedEmail);
        }

        [Fact]
        public async Task FailsWhenSmtpServerIsUnreachable()
        {
            // Nothing listens on this fresh port, so sending fails and the test expects 500.
            using var service = TestService.Start(("EmailServiceCredentials:EmailPort", TestService.FreePort().ToString()));

            var response = await service.CreateClient().PostAsJsonAsync("/api/Email/Send", Mail("user@example.com"));

            Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
        }

        [Fact]
        public async Task AllowsCorsOnlyForConfiguredOrigins()
        {
            // The key CorsAllow:0 sets the first element of the CorsAllow array that Program
            // passes to WithOrigins.
            using var service = TestService.Start(("CorsAllow:0", "http://allowed.example.com"));
            var client = service.CreateClient();

            foreach (var (origin, allowed) in new[] { ("http://allowed.example.com", true), ("http://other.example.com", false) })
            {
                var request = new HttpRequestMessage(HttpMethod.Options, "/api/Email/Send");
                request.Headers.Add("Origin", origin);
                request.Headers.Add("Access-Control-Request-Method", "POST");
                var response = await client.SendAsync(request);

                // An allowed origin is echoed back in Access-Control-Allow-Origin; for any other
                // origin the header is missing or holds a different value.
                Assert.Equal(allowed, response.Headers.TryGetValues("Access-Control-Allow-Origin", out var values) && values.Single() == origin);
            }
        }
    }
}
