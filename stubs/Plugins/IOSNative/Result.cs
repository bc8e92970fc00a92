// Stand-in for the result models of the SA iOS Native plug-in (namespace SA.Common.Models):
// the outcome of an asynchronous iOS call, with an error when it failed.
namespace SA.Common.Models
{
    public class Error
    {
        public Error(int code, string message)
        {
            Code = code;
            Message = message ?? string.Empty;
        }

        public int Code { get; private set; }

        public string Message { get; private set; }
    }

    public class Result
    {
        /// <summary>
        /// A succeeded result.
        /// </summary>
        public Result()
        {
        }

        /// <summary>
        /// A failed result carrying its error.
        /// </summary>
        public Result(Error error)
        {
            Error = error;
        }

        public Error Error { get; private set; }

        public bool IsSucceeded
        {
            get { return Error == null; }
        }
    }
}
