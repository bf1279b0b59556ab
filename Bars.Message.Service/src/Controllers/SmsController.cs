/*
 * Exposes three POST endpoints under api/Sms that forward a phone number and message to
 * ISmsServiceBase: either channel, SMS only, or flash call only. Each endpoint turns the returned
 * status into an HTTP code through MapActionResult, with the status DTO as the body.
 */
using Bars.Message.Service.Contracts;
using Bars.Message.Service.Contracts.DTOs;
using Bars.Message.Service.SmsServices.Generic;
using Microsoft.AspNetCore.Mvc;

namespace Bars.Message.Service.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class SmsController : ControllerBase
    {
        private ISmsServiceBase _smsService;

        public SmsController(ISmsServiceBase smsService)
        {
            _smsService = smsService;
        }

        /// <summary>
        /// Because ignorePolicy is a simple type with no source attribute, it binds from the query
        /// string. When it is absent it stays false, so the send policy applies.
        /// </summary>
        [HttpPost("Send")]
        public async Task<IActionResult> SendSmsOrFlashCall(
            [FromBody] SendSmsRequestDTO data, bool ignorePolicy)
        {
            var result = await _smsService.SendSmsOrFlashCall(data.Number, data.Message, ignorePolicy);

            return MapActionResult(result);
        }

        [HttpPost("Send/Sms")]
        public async Task<IActionResult> SendSms(
            [FromBody] SendSmsRequestDTO data, bool ignorePolicy)
        {
            var result = await _smsService.SendSms(data.Number, data.Message, ignorePolicy);

            return MapActionResult(result);
        }

        [HttpPost("Send/FlashCall")]
        public async Task<IActionResult> SendFlashCall(
            [FromBody] SendSmsRequestDTO data, bool ignorePolicy)
        {
            var result = await _smsService.SendFlashCall(data.Number, data.Message, ignorePolicy);

            return MapActionResult(result);
        }

        /// <summary>
        /// Success gives 200, and FormatPhoneError or NullArgumentsError give 400. Any other
        /// status, including Failed, gives 500, and the full DTO is returned in every case.
        /// </summary>
        private IActionResult MapActionResult(SmsStatusResponseDTO result)
        {
            switch (result.Status)
            {
                case Contracts.Enums.SendStatusType.Success:
                    return Ok(result);
                case Contracts.Enums.SendStatusType.FormatPhoneError:
                    return BadRequest(result);
                case Contracts.Enums.SendStatusType.NullArgumentsError:
                    return BadRequest(result);
                default:
                    return StatusCode(500, result);
            }
        }
    }
}
