/*
 * Holds a send history of SMS and flash-call records together with a cooldown length in seconds.
 * It answers whether the cooldown is still running and counts sends by kind. Record times are
 * compared with DateTime.UtcNow, so they must be UTC.
 */
using Bars.Message.Service.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bars.Message.Service.SmsServices.Generic
{
    public class SmsList
    {
        public List<SmsHistoryRecord> HistoryRecords { get; set; }
        private int _timeoutInSecs { get; set; }

        public SmsList(int timeoutInSecs)
        {
            _timeoutInSecs = timeoutInSecs;
            HistoryRecords = new List<SmsHistoryRecord>();
        }
        public SmsList(int timeoutInSecs, DateTime sendTime, bool isFlashCall)
        {
            _timeoutInSecs = timeoutInSecs;
            HistoryRecords = new List<SmsHistoryRecord>
            {
                new SmsHistoryRecord(
                    sendTime,
                    isFlashCall)
            };
        }

        /// <summary>
        /// The cooldown runs from the newest record, not the last one added. An empty history is
        /// never in timeout. For example, with a 60-second cooldown and a newest send at 10:00:00
        /// UTC, the result is true at 10:00:45 and false at 10:01:00.
        /// </summary>
        public bool IsTimeout() =>
            HistoryRecords.Count != 0
                ? HistoryRecords.OrderByDescending(t => t.SendTimeUtc).First().SendTimeUtc.AddSeconds(_timeoutInSecs) > DateTime.UtcNow
                : false;

        /// <summary>
        /// In the example above this gives 15 seconds at 10:00:45. Outside a timeout it returns
        /// zero, never a negative span.
        /// </summary>
        public TimeSpan GetRemainingTimeout() =>
            IsTimeout()
                ? HistoryRecords.OrderByDescending(t => t.SendTimeUtc).First().SendTimeUtc.AddSeconds(_timeoutInSecs) - DateTime.UtcNow
                : TimeSpan.Zero;

        public int SendedFlashCallCount() =>
            HistoryRecords.Count(h => h.IsFlashCall == true);

        public int SendedSmsCount() =>
            HistoryRecords.Count(h => h.IsFlashCall == false);

        public int TotalSendCount() =>
            HistoryRecords.Count;

        /// <summary>
        /// Records are appended without any check for duplicates or order.
        /// </summary>
        public void AddRecord(DateTime smsSendTimeUtc, bool isFlashCall) =>
            HistoryRecords.Add(new SmsHistoryRecord(smsSendTimeUtc, isFlashCall));
    }
}
