/*
 * Sends SMS and flash calls through an ISmsHandler from DK.Common.Sms that is configured from
 * SmsServiceCredentials. Each method validates its input and normalizes the phone number before
 * calling the handler. The blocking handler call runs on a thread pool thread, and its result is
 * mapped to a SendStatusType.
 */
using Bars.Message.Service.Contracts.Enums;
using Bars.Message.Service.Contracts;
using Bars.Message.Service.Settings;
using DK.Common.Sms;
using NLog;

namespace Bars.Message.Service.SmsServices.SmsAero
{
    public class SmsAero : Generic.ISmsServiceImplementation
    {
        private SmsServiceCredentials _credentials;
        private ISmsHandler _smsHandler;
        private readonly Logger _logger;

        /// <summary>
        /// Both URLs are parsed here with new Uri, so a missing or malformed URL makes the
        /// constructor throw.
        /// </summary>
        public SmsAero(SmsServiceCredentials credentials)
        {
            _credentials = credentials;

            var proxySettings = new ProxySettings()
            {
                UseProxy = false,
            };
            ISmsHandlerSettings handlerSettings = new SmsAeroHandlerSettings()
            {
                ApiKey = _credentials.SmsApiKey,
                Email = _credentials.SmsLogin,
                SendUri = new Uri(_credentials.SmsSendUrl),
                FlashCallUri = new Uri(_credentials.FlashCallUrl),
                Sign = "SMS Aero",
            };
            _smsHandler = SmsHandlerFactory.CreateHandler(handlerSettings, proxySettings);
            

            _logger = LogManager.GetLogger("SMS_Service");
            _logger.Info("SMS Service started");
        }

        public async Task<SendStatusType> SendSMS(string phone, string data)
        {
            // Null or empty input is rejected before normalization, so NormalizePhone never sees
            // an empty value.
            if ((string.IsNullOrEmpty(data)) || (string.IsNullOrEmpty(phone)))
            {
                _logger.Error("SMS request contains null data! Phone: " + phone + ", data: " + data);
                return SendStatusType.NullArgumentsError;
            }

            phone = MessageServiceHelper.NormalizePhone(phone);
            // Only a normalized number exactly 12 characters long is accepted. Any other length
            // returns FormatPhoneError without contacting the handler, and the controller maps
            // that to 400.
            if (phone.Length != 12)
            {
                return SendStatusType.FormatPhoneError;
            }

            // The synchronous Send call is moved off the request thread, and the task is awaited.
            var result = await Task.Run(() =>
            {
                return _smsHandler.Send(string.Empty, phone, data);
            });
            
            // A null result counts as failure, just like IsOk being false.
            if (result?.IsOk == true)
            {
                _logger.Info($"Sended SMS to: {phone}. Data: {data}.");
                return SendStatusType.Success;
            }

            _logger.Error($"Failed send SMS to: {phone}. Data: {data}. Error: {result?.Exception}");
            return SendStatusType.Failed;
        }

        public async Task<SendStatusType> SendFlashCall(string phone, string data)
        {
            if ((string.IsNullOrEmpty(data)) || (string.IsNullOrEmpty(phone)))
            {
                _logger.Error("SMS request contains null data! Phone: " + phone + ", data: " + data);
                return SendStatusType.NullArgumentsError;
            }

            phone = MessageServiceHelper.NormalizePhone(phone);
            if (phone.Length != 12)
            {
                return SendStatusType.FormatPhoneError;
            }

            // Every non-digit is stripped from the message. For example, "Code: 12-34" becomes
            // "1234", which is sent, while "12345" gives length 5 and is rejected.
            var adoptedData = System.Text.RegularExpressions.Regex.Replace(data, @"\D+", string.Empty).Trim();
            if (adoptedData.Length == 4)
            {
                var result = await Task.Run(() =>
                {
                    return _smsHandler.FlashCall(phone, adoptedData);
                });

                if (result?.IsOk == true)
                {
                    _logger.Info($"Sended FlashCall to: {phone}. Data: {data}.");
                    return SendStatusType.Success;
                }
                // This failure path returns Failed without writing an error log entry, unlike
                // SendSMS.
                return SendStatusType.Failed;
            }
            else
            {
                // Message text that does not reduce to exactly four digits is reported as
                // NullArgumentsError, which the controller maps to 400.
                return SendStatusType.NullArgumentsError;
            }
        }
    }
}
