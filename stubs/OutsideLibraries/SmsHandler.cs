// Stand-in for the outside library DK.Common.Sms (the SMS provider's client), which can't be had here:
// only the members SmsAero calls. It makes real HTTP requests to the provider's gateway:
// GET SendUri?number=&text=&sign= and GET FlashCallUri?phone=&code=, with Basic authentication
// (Email:ApiKey); the gateway answers JSON with "success": true or false.
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;

namespace DK.Common.Sms
{
    public interface ISmsHandlerSettings
    {
    }

    public class SmsAeroHandlerSettings : ISmsHandlerSettings
    {
        public string ApiKey { get; set; }
        public string Email { get; set; }
        public Uri SendUri { get; set; }
        public Uri FlashCallUri { get; set; }
        public string Sign { get; set; }
    }

    public class ProxySettings
    {
        public bool UseProxy { get; set; }
    }

    public class SmsResult
    {
        public bool IsOk { get; set; }
        public Exception Exception { get; set; }
    }

    public interface ISmsHandler
    {
        SmsResult Send(string sender, string phone, string text);
        SmsResult FlashCall(string phone, string code);
    }

    public static class SmsHandlerFactory
    {
        public static ISmsHandler CreateHandler(ISmsHandlerSettings settings, ProxySettings proxy)
        {
            if (settings is SmsAeroHandlerSettings smsAeroSettings)
            {
                return new SmsAeroHandler(smsAeroSettings, proxy);
            }
            throw new NotSupportedException($"Unknown SMS handler settings: {settings?.GetType().Name}");
        }
    }

    internal class SmsAeroHandler : ISmsHandler
    {
        private readonly SmsAeroHandlerSettings _settings;
        private readonly HttpClient _client;

        public SmsAeroHandler(SmsAeroHandlerSettings settings, ProxySettings proxy)
        {
            _settings = settings;
            _client = new HttpClient(new HttpClientHandler { UseProxy = proxy?.UseProxy == true });
            _client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic",
                Convert.ToBase64String(Encoding.UTF8.GetBytes($"{settings.Email}:{settings.ApiKey}")));
        }

        public SmsResult Send(string sender, string phone, string text) =>
            Get(_settings.SendUri, $"number={Uri.EscapeDataString(phone)}&text={Uri.EscapeDataString(text)}"
                + $"&sign={Uri.EscapeDataString(string.IsNullOrEmpty(sender) ? _settings.Sign : sender)}");

        public SmsResult FlashCall(string phone, string code) =>
            Get(_settings.FlashCallUri, $"phone={Uri.EscapeDataString(phone)}&code={Uri.EscapeDataString(code)}");

        private SmsResult Get(Uri uri, string query)
        {
            try
            {
                using var response = _client.Send(new HttpRequestMessage(HttpMethod.Get, new UriBuilder(uri) { Query = query }.Uri));
                response.EnsureSuccessStatusCode();
                using var answer = JsonDocument.Parse(response.Content.ReadAsStream());
                var isOk = answer.RootElement.GetProperty("success").GetBoolean();
                return new SmsResult { IsOk = isOk, Exception = isOk ? null : new Exception(answer.RootElement.GetRawText()) };
            }
            catch (Exception ex)
            {
                return new SmsResult { IsOk = false, Exception = ex };
            }
        }
    }
}
