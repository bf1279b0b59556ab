/*
 * Enumerates send outcomes; Success is first, so it is the default value.
 */
namespace Bars.Message.Service.Contracts.Enums
{
    public enum SendStatusType
    {
        Success,
        Failed,
        FormatPhoneError,
        NullArgumentsError,
        OtherError
    }
}
