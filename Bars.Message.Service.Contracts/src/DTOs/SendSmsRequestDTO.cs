/*
 * Carries an SMS send request; Number and Message are both marked required for validation.
 */
using System.ComponentModel.DataAnnotations;

namespace Bars.Message.Service.Contracts.DTOs
{
    public class SendSmsRequestDTO
    {
        [Required]
        public string Number { get; set; }

        [Required]
        public string Message { get; set; }
    }
}
