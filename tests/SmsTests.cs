using Bars.Message.Service.Contracts.DTOs;
using Bars.Message.Service.Contracts.Enums;
using System.Net;
using System.Net.Http.Json;
using Xunit;

namespace Bars.Message.Service.Tests
{
    public class SmsTests
    {
        /// <summary>
        /// Every test uses this number; the service normalizes it to +79123456789 before it reaches
        /// the gateway.
        /// </summary>
        private const string Number = "8 (912) 345-67-89";

        /// <summary>
        /// Returns the status code together with the body read as SmsStatusResponseDTO, since
        /// refusals and errors also carry one.
        /// </summary>
        private static async Task<(HttpStatusCode Code, SmsStatusResponseDTO Reply)> Post(HttpClient client, string path, string number, string message)
        {
            var response = await client.PostAsJsonAsync(path, new SendSmsRequestDTO { Number = number, Message = message });
            return (response.StatusCode, await response.Content.ReadFromJsonAsync<SmsStatusResponseDTO>());
        }

        [Fact]
        public async Task SendsSmsAndFlashCallThroughGateway()
        {
            // Each test starts its own service and gateway, so send histories and received lines
            // do not carry over between tests.
            using var service = TestService.StartWithGateway(out var gateway);
            var client = service.CreateClient();

            var (code, reply) = await Post(client, "/api/Sms/Send/Sms?ignorePolicy=false", Number, "Ваш код 5678");
            Assert.Equal(HttpStatusCode.OK, code);
            Assert.False(reply.IsFlashCall);
            // The gateway line ends with the text, so EndsWith checks that the message arrived
            // unchanged.
            Assert.Contains(gateway.Received, r => r.Contains("SMS to +79123456789") && r.EndsWith("Ваш код 5678"));

            (code, reply) = await Post(client, "/api/Sms/Send/FlashCall", Number, "1234");
            Assert.Equal(HttpStatusCode.OK, code);
            Assert.True(reply.IsFlashCall);
            Assert.Contains("FlashCall to +79123456789, code 1234", gateway.Received);
        }

        [Fact]
        public async Task RefusesWrongNumberOrCode()
        {
            using var service = TestService.StartWithGateway(out var gateway);
            var client = service.CreateClient();

            // The test expects a two-digit flash-call code to be refused as NullArgumentsError
            // with 400.
            var (code, reply) = await Post(client, "/api/Sms/Send/FlashCall", Number, "12");
            Assert.Equal((HttpStatusCode.BadRequest, SendStatusType.NullArgumentsError), (code, reply.Status));

            (code, reply) = await Post(client, "/api/Sms/Send/Sms", "12345", "Текст");
            Assert.Equal((HttpStatusCode.BadRequest, SendStatusType.FormatPhoneError), (code, reply.Status));
            // Neither rejected request reaches the gateway.
            Assert.Empty(gateway.Received);
        }

        [Fact]
        public async Task PolicyBypassesToSmsThenBans()
        {
            // Limits chosen so that three sends exhaust the policy: one flash call, then the SMS
            // fallback, then a ban at three recorded sends.
            using var service = TestService.StartWithGateway(out var gateway,
                ("SendPolicySettings:UseFlashCall", "true"),
                ("SendPolicySettings:MaxFlashCallAttempts", "1"),
                ("SendPolicySettings:FlashCallBypassSms", "true"),
                ("SendPolicySettings:SmsAndFlashCallAttemptsBeforeBan", "3"));
            var client = service.CreateClient();

            var sent = new List<bool>();
            for (var i = 0; i < 3; i++)
            {
                var (code, reply) = await Post(client, "/api/Sms/Send", Number, "1234");
                Assert.Equal(HttpStatusCode.OK, code);
                sent.Add(reply.IsFlashCall);
            }
            // The first request is a flash call; after one flash call the bypass switches the next
            // two to SMS.
            Assert.Equal(new[] { true, false, false }, sent);

            var (refusedCode, refused) = await Post(client, "/api/Sms/Send", Number, "1234");
            // The fourth request is refused as OtherError, answered with 500 and a positive
            // remaining timeout, and the gateway still shows only three sends.
            Assert.Equal((HttpStatusCode.InternalServerError, SendStatusType.OtherError), (refusedCode, refused.Status));
            Assert.True(refused.Timeout > TimeSpan.Zero);
            Assert.Equal(3, gateway.Received.Count);

            // ignorePolicy=true skips the checks, so the banned number still gets a fourth
            // delivery.
            var (ignoredCode, _) = await Post(client, "/api/Sms/Send?ignorePolicy=true", Number, "1234");
            Assert.Equal(HttpStatusCode.OK, ignoredCode);
            Assert.Equal(4, gateway.Received.Count);
        }

        [Fact]
        public async Task PolicyWithoutBypassRefusesFlashCallOverLimit()
        {
            // Without bypass every request stays a flash call, so the second one hits
            // MaxFlashCallAttempts 1 and is refused.
            using var service = TestService.StartWithGateway(out var gateway,
                ("SendPolicySettings:UseFlashCall", "true"),
                ("SendPolicySettings:MaxFlashCallAttempts", "1"),
                ("SendPolicySettings:FlashCallBypassSms", "false"));
            var client = service.CreateClient();

            Assert.Equal(HttpStatusCode.OK, (await Post(client, "/api/Sms/Send", Number, "1234")).Code);
            var (code, reply) = await Post(client, "/api/Sms/Send", Number, "1234");

            // The refusal keeps IsFlashCall set, and only the first call reached the gateway.
            Assert.Equal(SendStatusType.OtherError, reply.Status);
            Assert.True(reply.IsFlashCall);
            Assert.Single(gateway.Received);
        }

        [Fact]
        public async Task TestModeSendsNothing()
        {
            // Test mode answers OK without contacting the gateway.
            using var service = TestService.StartWithGateway(out var gateway, ("SendPolicySettings:TestMode", "true"));

            var (code, _) = await Post(service.CreateClient(), "/api/Sms/Send/Sms", Number, "Текст");

            Assert.Equal(HttpStatusCode.OK, code);
            Assert.Empty(gateway.Received);
        }
    }
}
