namespace Bars.Message.Service.EmailServices.Generic
{
    /// <summary>
    /// Both methods report the outcome as a bool. isBodyHtml defaults to plain text.
    /// </summary>
    public interface IEmailService
    {
        /// <summary>
        ///     Async sending email
        /// </summary>
        /// <returns>true - success, false - failed</returns>
        Task<bool> SendMailAsync(string body, string subject, string address, bool isBodyHtml = false, CancellationToken ct = default);
        /// <summary>
        ///     Sync sending email. Use timeout from credentials
        /// </summary>
        /// <returns>true - success, false - failed</returns>
        bool SendMail(string body, string subject, string address, bool isBodyHtml = false);
    }
}
