/*
 * Login, API key and endpoint URLs for the SMS provider. SmsAero parses both URLs at construction.
 */
namespace Bars.Message.Service.Settings
{
    public class SmsServiceCredentials
    {
        public string SmsLogin { get; set; }
        public string SmsApiKey { get; set; }
        public string SmsSendUrl { get; set; }
        public string FlashCallUrl { get; set; }
    }
}
