/*
 * Applies a per-phone send policy in front of the provider implementation. Each public method
 * funnels into Send. Send looks up the phone's SmsList, checks the limits unless told to ignore
 * them, sends (or, in test mode, only logs) and records successful sends. The SmsLists are kept in
 * a concurrent dictionary shared across requests. Each SmsList is locked whenever it is read or
 * changed, because requests for the same phone may run at once.
 */
using Bars.Message.Service.Contracts;
using Bars.Message.Service.Contracts.DTOs;
using Bars.Message.Service.Contracts.Enums;
using Bars.Message.Service.Settings;
using NLog;
using System.Collections.Concurrent;

namespace Bars.Message.Service.SmsServices.Generic
{
    public class SmsServiceBase : ISmsServiceBase
    {
        private readonly ISmsServiceImplementation _implementation;
        private readonly SmsSendPolicySettings _settings;
        /// <summary>
        /// Keyed by NormalizePhone output, so differently formatted inputs for one number share a
        /// history.
        /// </summary>
        private readonly ConcurrentDictionary<string, SmsList> _smsLists = new ConcurrentDictionary<string, SmsList>();
        private readonly Logger _logger;

        public SmsServiceBase(ISmsServiceImplementation implementation, SmsSendPolicySettings settings)
        {
            _implementation = implementation;
            _settings = settings;
            _logger = LogManager.GetLogger("SMS_Service");
        }

        public Task<SmsStatusResponseDTO> SendFlashCall(string phone, string message, bool ignorePolicy = false) =>
            Send(phone, message, true, ignorePolicy);

        public Task<SmsStatusResponseDTO> SendSms(string phone, string message, bool ignorePolicy = false) =>
            Send(phone, message, false, ignorePolicy);

        public Task<SmsStatusResponseDTO> SendSmsOrFlashCall(string phone, string message, bool ignorePolicy = false)
        {
            var smsList = GetSmsList(phone);
            bool isFlashCall;
            lock (smsList)
            {
                // Worked example with UseFlashCall and FlashCallBypassSms on and
                // MaxFlashCallAttempts 1: the first request finds no flash calls and picks a flash
                // call; the next finds one, reaches the limit and falls back to SMS. With bypass
                // off, a flash call is always chosen, and Send later refuses it once it is over
                // the limit.
                isFlashCall = _settings.UseFlashCall
                    && !(_settings.FlashCallBypassSms && smsList.SendedFlashCallCount() >= _settings.MaxFlashCallAttempts);
            }
            return Send(phone, message, isFlashCall, ignorePolicy);
        }

        private SmsList GetSmsList(string phone)
        {
            var smsList = _smsLists.GetOrAdd(
                MessageServiceHelper.NormalizePhone(phone),
                _ => new SmsList(_settings.SmsTimeoutInSeconds));
            lock (smsList)
            {
                // When IsTimeout() is false the recorded sends are cleared, so every count taken
                // afterwards starts again from zero.
                if (!smsList.IsTimeout())
                {
                    smsList.HistoryRecords.Clear();
                }
            }
            return smsList;
        }

        private async Task<SmsStatusResponseDTO> Send(string phone, string message, bool isFlashCall, bool ignorePolicy)
        {
            var smsList = GetSmsList(phone);
            if (!ignorePolicy)
            {
                lock (smsList)
                {
                    // With SmsAndFlashCallAttemptsBeforeBan 3, a request made after three recorded
                    // sends is refused while IsTimeout() holds, and the refusal carries the
                    // remaining timeout.
                    if (smsList.TotalSendCount() >= _settings.SmsAndFlashCallAttemptsBeforeBan && smsList.IsTimeout())
                    {
                        return Refuse(phone, message, isFlashCall, "Превышено количество отправок, повторите позже", smsList);
                    }
                    if (isFlashCall && smsList.SendedFlashCallCount() >= _settings.MaxFlashCallAttempts)
                    {
                        return Refuse(phone, message, isFlashCall, "Превышено количество флэш-коллов, повторите позже", smsList);
                    }
                }
            }

            SendStatusType status;
            // Test mode skips the provider but still yields Success, so the send is recorded and
            // counted by the policy.
            if (_settings.TestMode)
            {
                _logger.Info($"Test mode, {(isFlashCall ? "FlashCall" : "SMS")} is not sent to: {phone}. Data: {message}.");
                status = SendStatusType.Success;
            }
            else
            {
                status = isFlashCall
                    ? await _implementation.SendFlashCall(phone, message)
                    : await _implementation.SendSMS(phone, message);
            }

            // Only successful sends are recorded, so failed provider calls do not count towards
            // the limits.
            if (status == SendStatusType.Success)
            {
                lock (smsList)
                {
                    smsList.AddRecord(DateTime.UtcNow, isFlashCall);
                }
            }

            return new SmsStatusResponseDTO
            {
                Status = status,
                IsError = status != SendStatusType.Success,
                IsFlashCall = isFlashCall,
                SmsData = message,
                Message = status switch
                {
                    SendStatusType.Success => "Сообщение отправлено",
                    SendStatusType.FormatPhoneError => "Неверный номер телефона",
                    SendStatusType.NullArgumentsError => "Неверные номер телефона или сообщение",
                    _ => "Не удалось отправить сообщение",
                },
            };
        }

        /// <summary>
        /// Refusals report OtherError with the reason as Message, and nothing is added to the
        /// history.
        /// </summary>
        private SmsStatusResponseDTO Refuse(string phone, string message, bool isFlashCall, string reason, SmsList smsList)
        {
            _logger.Warn($"Refused by send policy {(isFlashCall ? "FlashCall" : "SMS")} to: {phone}. Reason: {reason}.");
            return new SmsStatusResponseDTO
            {
                Status = SendStatusType.OtherError,
                IsError = true,
                IsFlashCall = isFlashCall,
                SmsData = message,
                Message = reason,
                Timeout = smsList.GetRemainingTimeout(),
            };
        }
    }
}
