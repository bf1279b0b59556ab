/*
 * Exposes POST api/Email/Send, which checks the recipient address and the message text, sends
 * through the injected IEmailService and wraps the outcome in an OperationResult. Rejected input
 * never reaches the mail service.
 */
using Bars.Common.Shared;
using Bars.Message.Service.Contracts;
using Bars.Message.Service.Contracts.DTOs;
using Bars.Message.Service.EmailServices.Generic;
using Bars.Message.Service.SmsServices.Generic;
using Microsoft.AspNetCore.Mvc;

namespace Bars.Message.Service.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class EmailController : ControllerBase
    {
        private IEmailService _emailService;
        
        public EmailController(IEmailService emailService) 
        { 

            _emailService = emailService;
        }

        [HttpPost("Send")]
        public async Task<IActionResult> SendEmail([FromBody] SendEmailRequestDTO data)
        {
            // The address is checked first, so a bad address returns 400 even if subject and body
            // are also missing.
            if (!MessageServiceHelper.IsValidEmail(data.Address))
            {
                return BadRequest(OperationResult.Fail("Неверный адрес получателя"));
            }

            // Null or empty subject or body gives 400. Whitespace-only text passes this check.
            if (string.IsNullOrEmpty(data.Body) || string.IsNullOrEmpty(data.Subject)) 
            {
                return BadRequest(OperationResult.Fail("Введите тему и содержание письма"));
            }

            // No cancellation token is passed, so the service applies its own configured send
            // timeout.
            var result = await _emailService.SendMailAsync(data.Body, data.Subject, data.Address, data.IsBodyHtml);

            if (result)
            {
                return Ok(OperationResult.Ok());
            }
            else
            {
                // The service reports failure only as false, so every send error becomes a generic
                // 500.
                return StatusCode(500, OperationResult.Fail("Не удалось отправить письмо"));
            }
        }
    }
}
