/*
 * JSON shapes of the endpoint-connectivity test session: the created session, and its status with
 * one result per endpoint tried and any errors.
 */
using System.Collections.Generic;

namespace Belridor.Services.Core.LAPFramework
{
    /// <summary>
    /// Holds a session as the create reply returns it. StartedAt is a string, so the processor's
    /// timestamp is kept as sent and never parsed here.
    /// </summary>
    public class EndpointConnectivityTestSessionInfo
    {
        public string href { get; set; }

        // named by 047's processor network diagnostics: when the processor started the session
        public string StartedAt { get; set; }
    }

    public class EndpointConnectivityTestSessionCreateResponse : LeapCommandResponse
    {
        public EndpointConnectivityTestSessionCreateResponseBody Body { get; set; }
    }

    public class EndpointConnectivityTestSessionCreateResponseBody : LeapCommandResponseBody
    {
        /// <summary>
        /// The body can carry the session under either of two names. A property that the reply does
        /// not set stays null, so a reader has to check both.
        /// </summary>
        public EndpointConnectivityTestSessionInfo EndpointConnectivityTestSession { get; set; }
        public EndpointConnectivityTestSessionInfo EndpointConnectivityTestSessionID { get; set; }
    }

    public class EndpointConnectivityTestSessionStatusResponse : LeapCommandResponse
    {
        public EndpointConnectivityTestSessionStatusResponseBody Body { get; set; }
    }

    public class EndpointConnectivityTestSessionStatusResponseBody : LeapCommandResponseBody
    {
        /// <summary>
        /// The status follows the same pattern as the create body: it arrives under one of two
        /// names, and the other stays null.
        /// </summary>
        public EndpointConnectivityTestSessionStatusDto EndpointConnectivityTestSessionStatus { get; set; }
        public EndpointConnectivityTestSessionStatusDto EndpointConnectivityTestSessionIDStatus { get; set; }
    }

    public class EndpointConnectivityTestSessionStatusDto
    {
        public string href { get; set; }
        public string Status { get; set; }
        /// <summary>
        /// Results and Errors have no initializer, so they are null rather than empty when the
        /// reply leaves them out.
        /// </summary>
        public List<EndpointConnectivityTestResultDto> Results { get; set; }
        public List<EndpointConnectivityTestErrorDto> Errors { get; set; }
    }

    public class EndpointConnectivityTestResultDto
    {
        public string Status { get; set; }
        public EndpointConnectivityTestEndpointDto Endpoint { get; set; }
    }

    public class EndpointConnectivityTestEndpointDto
    {
        /// <summary>
        /// The endpoint is named by its URL and by its IPv4 and IPv6 address texts, and any of the
        /// three may be unset.
        /// </summary>
        public string Url { get; set; }
        public string IPv4 { get; set; }
        public string IPv6 { get; set; }
    }

    public class EndpointConnectivityTestErrorDto
    {
        /// <summary>
        /// The code is nullable, so an error that comes without a code can be told apart from code
        /// 0.
        /// </summary>
        public int? ErrorCode { get; set; }
        public string Message { get; set; }
    }
}
