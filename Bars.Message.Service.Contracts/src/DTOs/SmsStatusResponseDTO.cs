/*
 * Holds an SMS send outcome as a read-write implementation of ISmsStatusResponseDTO, pairing a
 * SendStatusType status with a separate IsError flag.
 */
using Bars.Message.Service.Contracts.Enums;
using Bars.Message.Service.Contracts.Interfaces;
using System;

namespace Bars.Message.Service.Contracts.DTOs
{
    public class SmsStatusResponseDTO : ISmsStatusResponseDTO
    {
        public bool IsError { get; set; }

        public bool IsFlashCall { get; set; }

        public string Message { get; set; }

        public string SmsData { get; set; }

        public SendStatusType Status { get; set; }

        public TimeSpan Timeout { get; set; }
    }
}
