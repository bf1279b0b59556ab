namespace Bars.Message.Service.Settings
{
    public class SmsSendPolicySettings
    {
        /// <summary>
        /// Использовать Flash Call или только SMS
        /// </summary>
        public bool UseFlashCall { get; set; }
        /// <summary>
        /// Обходить политику Флэш-Колл и отправлять обычные СМС
        /// </summary>
        public bool FlashCallBypassSms { get; set; }
        /// <summary>
        /// Тайм-Аут отправки смс в секундах
        /// </summary>
        public int SmsTimeoutInSeconds { get; set; }
        /// <summary>
        /// Максимальное количество попыток флэш-колл за бан
        /// </summary>
        public int MaxFlashCallAttempts { get; set; }
        /// <summary>
        /// Максимальное количество попыток отправить смс или флэш-колл
        /// до бана
        /// </summary>
        public int SmsAndFlashCallAttemptsBeforeBan { get; set; }
        public SmsServiceType ServiceType { get; set; }
        public bool TestMode { get; set; }
    }

    public enum SmsServiceType
    {
        SMSAero,
        RedSMS,
    }
}
