/*
 * Lower-level sender contract that returns only a SendStatusType. SmsAero implements both methods.
 */
using Bars.Message.Service.Contracts.Enums;

namespace Bars.Message.Service.SmsServices.Generic
{
    public interface ISmsServiceImplementation
    {
        Task<SendStatusType> SendSMS(string phone, string data);
        Task<SendStatusType> SendFlashCall(string phone, string data);
    }
}
