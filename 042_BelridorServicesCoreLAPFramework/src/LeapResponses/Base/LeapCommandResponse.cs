/*
 * Base of every LEAP reply: the communique type, the header with status, URL and body type, and
 * the checks and casts the callers make on a parsed reply.
 */
namespace Belridor.Services.Core.LAPFramework
{
    public class LeapCommandResponse
    {
        public string CommuniqueType { get; set; }

        public LeapCommandResponseHeader Header { get; set; }

        /// <summary>
        /// Kind of reply; a plain reply reads as Unknown, and each typed reply names its own kind.
        /// </summary>
        public virtual LeapResponseType ResponseType => LeapResponseType.Unknown;

        /// <summary>
        /// A reply with a header whose status is informational or successful (1xx or 2xx).
        /// </summary>
        public virtual bool IsValid()
        {
            string statusCode = Header?.StatusCode;
            return !string.IsNullOrEmpty(statusCode) && (statusCode[0] == '1' || statusCode[0] == '2');
        }

        /// <summary>
        /// The reply as the typed reply the parsers made of it, or null when it is of another type.
        /// </summary>
        public T To<T>() where T : LeapCommandResponse => this as T;
    }

    public class LeapCommandResponseHeader
    {
        public string StatusCode { get; set; }

        public string Url { get; set; }

        public string MessageBodyType { get; set; }

        public string ClientTag { get; set; }

        // named by 033 (DeviceRequestHandler pages through the expanded device status with it)
        public Paging Paging { get; set; }
        public System.Collections.Generic.List<HyperReference> ProgressResources { get; set; }
    }

    /// <summary>
    /// Body fields a processor fills on an error reply.
    /// </summary>
    public class LeapCommandResponseBody
    {
        public string Message { get; set; }

        public int? ErrorCode { get; set; }
    }

    public class LeapCommandResponseWithBody : LeapCommandResponse
    {
        public LeapCommandResponseBody Body { get; set; }
    }

    /// <summary>
    /// Reply to a command on a database; BeginTransferSessionResponse narrows it.
    /// </summary>
    public class DatabaseCommandResponse : LeapCommandResponse
    {
        public override LeapResponseType ResponseType => LeapResponseType.DatabaseCommandResponse;
    }

    /// <summary>
    /// Status texts of the LEAP reply header.
    /// </summary>
    public static class LeapResponseHeaderCode
    {
        public const string OK = "200 OK";
        public const string Created = "201 Created";
        public const string Accepted = "202 Accepted";
        public const string NoContent = "204 NoContent";
        public const string Processing = "102 Processing";
    }
}
