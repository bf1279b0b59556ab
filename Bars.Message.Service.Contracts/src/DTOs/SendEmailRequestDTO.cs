/*
 * Carries an email send request; Body, Subject and Address are marked required for validation, and
 * IsBodyHtml defaults to false.
 */
using System.ComponentModel.DataAnnotations;

namespace Bars.Message.Service.Contracts.DTOs
{
    public class SendEmailRequestDTO
    {
        [Required]
        public string Body { get; set; }

        [Required]
        public string Subject { get; set; }

        [Required]
        public string Address { get; set; }

        public bool IsBodyHtml { get; set; }
    }
}
