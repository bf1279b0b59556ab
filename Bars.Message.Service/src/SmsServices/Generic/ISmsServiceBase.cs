/*
 * Contract the SMS controller calls: SMS, flash call, or either one. Each returns a status DTO,
 * and ignorePolicy defaults to false.
 */
using Bars.Message.Service.Contracts.DTOs;

namespace Bars.Message.Service.SmsServices.Generic
{
    public interface ISmsServiceBase
    {
        Task<SmsStatusResponseDTO> SendFlashCall(string phone, string message, bool ignorePolicy = false);
        Task<SmsStatusResponseDTO> SendSms(string phone, string message, bool ignorePolicy = false);
        Task<SmsStatusResponseDTO> SendSmsOrFlashCall(string phone, string message, bool ignorePolicy = false);
    }
}
