/*
 * Unit tests pinning the phone and email rules of MessageServiceHelper.
 */
using Bars.Message.Service.Contracts;
using Xunit;

namespace Bars.Message.Service.Tests
{
    public class MessageServiceHelperTests
    {
        /// <summary>
        /// A leading 8 becomes 7 and ten digits gain a 7, but short input such as 12-34 only gets a
        /// plus: +1234.
        /// </summary>
        [Theory]
        [InlineData("(912) 345-67-89", "+79123456789")]
        [InlineData("8 (912) 345-67-89", "+79123456789")]
        [InlineData("12-34", "+1234")]
        public void NormalizePhoneKeepsDigitsAndMakesRussianPrefix(string input, string expected) =>
            Assert.Equal(expected, MessageServiceHelper.NormalizePhone(input));

        /// <summary>
        /// Formatting characters do not count against validity; nine digits and null are both
        /// invalid.
        /// </summary>
        [Theory]
        [InlineData("8 (912) 345-67-89", true)]
        [InlineData("912345678", false)]
        [InlineData(null, false)]
        public void IsValidPhoneNeedsElevenDigits(string input, bool expected) =>
            Assert.Equal(expected, MessageServiceHelper.IsValidPhone(input));

        [Theory]
        [InlineData("user.name@example.com", true)]
        [InlineData("user@example", false)]
        public void IsValidEmailNeedsUserAndDomain(string input, bool expected) =>
            Assert.Equal(expected, MessageServiceHelper.IsValidEmail(input));
    }
}
