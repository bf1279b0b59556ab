/*
 * SMTP connection settings read by DefaultEmailService to build its SmtpClient and sender address.
 */
namespace Bars.Message.Service.Settings
{
    public class EmailServiceCredentials
    {
        public string EmailHost { get; set; }
        public int EmailPort { get; set; }
        public string EmailLogin { get; set; }
        public string EmailPassword { get; set; }
        /// <summary>
        /// When this is null, DefaultEmailService uses EmailLogin as the sender.
        /// </summary>
        public string EmailDefaultSenderAddress { get; set; }
        public bool EmailUseSSL { get; set; }
        /// <summary>
        /// Устанавливает время ожидания в секундах. По умолчанию - 5 секунд.
        /// </summary>
        public int SendTimeoutInSecs { get; set; }
    }
}
