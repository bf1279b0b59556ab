/*
 * Root settings object that groups CORS origins, the SMS send policy, and the SMS and SMTP
 * credentials.
 */
namespace Bars.Message.Service.Settings
{
    public class SettingsBase
    {
        public string[] CorsAllow { get; set; }

        public SmsSendPolicySettings SendPolicySettings { get; set; }

        public SmsServiceCredentials SmsServiceCredentials { get; set; }

        public EmailServiceCredentials EmailServiceCredentials { get; set; }
    }
}
