/*
 * Normalizes and validates phone numbers and email addresses; phone validity is decided by what
 * NormalizePhone produces.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace Bars.Message.Service.Contracts
{
    public static class MessageServiceHelper
    {
        public static string NormalizePhone(string input)
        {
            // Keeps only digits, so "8 (912) 345-67-89" becomes 89123456789; a null input throws
            // here.
            string phone = new string(input.Where(char.IsDigit).ToArray());
            // A 10-digit 9123456789 gets a leading 7, and 89123456789 becomes 79123456789; other
            // lengths pass through unchanged.
            if (phone.Length == 10)
            {
                phone = "7" + phone;
            }
            else if (phone.Length == 11 && phone[0] == '8')
            {
                phone = "7" + phone.Substring(1);
            }
            return '+' + phone;
        }
        

        public static bool IsValidPhone(string input)
        {
            if (String.IsNullOrEmpty(input))
                return false;

            // Twelve characters means the plus sign and eleven digits.
            return NormalizePhone(input).Length == 12;
        }

        public static string NormalizeEmail(string input)
        {
            return input.ToLowerInvariant();
        }

        public static bool IsValidEmail(string input)
        {
            // The pattern is anchored, so the whole string must be one address.
            const string pattern = @"\A\w+([-+.]\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*\z";
            if (Regex.Match(input, pattern).Success)
                return true;

            return false;
        }
    }
}
