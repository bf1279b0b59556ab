using System;

namespace Bars.Message.Service.Models
{
    /// <summary>
    /// SendTimeUtc must be UTC, because SmsList compares it against DateTime.UtcNow.
    /// </summary>
    public class SmsHistoryRecord
    {
        /// <summary>
        /// Время отправки смс в формате UTC
        /// </summary>
        public DateTime SendTimeUtc { get; set; }
        /// <summary>
        /// Является ли это смс флэш-коллом
        /// </summary>
        public bool IsFlashCall { get; set; }

        public SmsHistoryRecord(DateTime sendTimeUtc, bool isFlashCall)
        {
            SendTimeUtc = sendTimeUtc;
            IsFlashCall = isFlashCall;
        }
    }
}
