/*
 * Sends mail over SMTP through a single SmtpClient that is built once from EmailServiceCredentials
 * and reused for every call. Both the synchronous and asynchronous methods log the attempt, catch
 * every exception and report the outcome only as true or false.
 */
using Bars.Message.Service.EmailServices.Generic;
using Bars.Message.Service.Settings;
using NLog;
using System.Net;
using System.Net.Mail;

namespace Bars.Message.Service.EmailServices
{
    public class DefaultEmailService : IEmailService
    {
        private readonly SmtpClient _client;
        private readonly string _defaultSender;
        private readonly int _timeoutInSeconds;
        
        private NLog.Logger _logger;

        public DefaultEmailService(EmailServiceCredentials settings)
        {
            _logger = LogManager.GetLogger("Email_Service");

            // A null sender address falls back to the login. An empty string does not fall back.
            _defaultSender = settings.EmailDefaultSenderAddress ?? settings.EmailLogin;
            // A timeout of zero or less becomes 5 seconds, which is 5000 ms on the client below.
            // For example, a configured 0 gives 5 seconds.
            _timeoutInSeconds = settings.SendTimeoutInSecs > 0 ? settings.SendTimeoutInSecs : 5;

            // Explicit credentials and UseDefaultCredentials = false make the client authenticate
            // with the configured login instead of the process identity.
            _client = new SmtpClient(settings.EmailHost, settings.EmailPort)
            {
                Credentials = new NetworkCredential(settings.EmailLogin, settings.EmailPassword),
                EnableSsl = settings.EmailUseSSL,
                Timeout = _timeoutInSeconds * 1000, // millisecs
                DeliveryMethod = SmtpDeliveryMethod.Network,
                UseDefaultCredentials = false,
            };

            _logger.Info($"Email service is started with login {settings.EmailDefaultSenderAddress}");
        }

        public bool SendMail(string body, string subject, string address, bool isBodyHtml = false)
        {
            _logger.Info($"Try to send email to {address}; Subject: {subject}");
            try
            {
                // The message is disposed when the try block exits, after Send has returned or
                // thrown.
                using var message = new MailMessage(_defaultSender, address, subject, body) { IsBodyHtml = isBodyHtml };
                _client.Send(message);
                _logger.Info($"Success send email to {address}");

                return true;
            }
            catch (System.Exception ex)
            {
                _logger.Error(ex, $"Failed send email to {address}. Error: {ex.Message}");
                return false;
            }
        }

        public async Task<bool> SendMailAsync(string body, string subject, string address, bool isBodyHtml, CancellationToken ct = default)
        {
            CancellationTokenSource? cancelTokenSource = null;
            _logger.Info($"Try to async send email to {address}; Subject: {subject}");
            // A caller-supplied token is used as-is. Without one, a token that cancels after
            // _timeoutInSeconds is created, so the async path has the same time limit as the sync
            // one.
            if (ct == default)
            {
                cancelTokenSource = new CancellationTokenSource(TimeSpan.FromSeconds(_timeoutInSeconds));
                ct = cancelTokenSource.Token;
            }
            try
            {
                using var message = new MailMessage(_defaultSender, address, subject, body) { IsBodyHtml = isBodyHtml };
                await _client.SendMailAsync(message, ct);
                _logger.Info($"Success async send email to {address}");

                return true;
            }
            catch (System.Exception ex)
            {
                _logger.Error(ex, $"Failed async send email to {address}. Error: {ex.Message}");
                return false;
            }
            finally
            {
                // Only a source created here is disposed. A caller's token is left alone.
                cancelTokenSource?.Dispose();
            }
        }
    }
}
