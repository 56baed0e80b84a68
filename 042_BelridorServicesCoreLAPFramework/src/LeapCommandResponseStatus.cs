/*
 * Holds the outcome of a command as a success flag, an optional numeric error code and status
 * text. The setters are private, so these values come only from the constructors.
 */
namespace Belridor.Services.Core.LAPFramework
{
    public class LeapCommandResponseStatus
    {
        public bool IsSuccessful { get; private set; }

        public int? ErrorCode { get; private set; }

        public string StatusCode { get; private set; }

        /// <summary>
        /// The default state reads as a failure with no error code and an empty status, not null.
        /// </summary>
        public LeapCommandResponseStatus()
        {
            IsSuccessful = false;
            ErrorCode = null;
            StatusCode = string.Empty;
        }

        internal LeapCommandResponseStatus(bool isSuccessful, int? errorCode, string statusCode)
        {
            IsSuccessful = isSuccessful;
            ErrorCode = errorCode;
            StatusCode = statusCode;
        }
    }
}
