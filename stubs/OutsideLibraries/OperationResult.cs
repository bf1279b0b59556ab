// Stand-in for the maker's common library Bars.Common.Shared, which can't be had here:
// only the OperationResult that the service's controllers return.
namespace Bars.Common.Shared
{
    public class OperationResult
    {
        public bool IsSuccess { get; set; }

        public string Message { get; set; }

        public static OperationResult Ok() => new OperationResult { IsSuccess = true };

        public static OperationResult Fail(string message) => new OperationResult { IsSuccess = false, Message = message };
    }
}
