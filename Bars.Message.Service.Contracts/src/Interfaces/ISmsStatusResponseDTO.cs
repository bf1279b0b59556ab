/*
 * Describes the SMS send result shape that SmsStatusResponseDTO implements; every property is
 * settable, so results can be filled after construction.
 */
using Bars.Message.Service.Contracts.Enums;
using System;

namespace Bars.Message.Service.Contracts.Interfaces
{
    public interface ISmsStatusResponseDTO
    {
        bool IsError { get; set; }

        bool IsFlashCall { get; set; }

        string Message { get; set; }

        string SmsData { get; set; }

        SendStatusType Status { get; set; }

        TimeSpan Timeout { get; set; }
    }
}
