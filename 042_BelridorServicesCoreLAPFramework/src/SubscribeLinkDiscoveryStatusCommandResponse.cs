/*
 * Models a link member discovery status reply, which LinkDiscoveryResponseParser builds from read
 * replies on a session status address. Body.LinkMemberDiscoverySessionStatus carries the session
 * Href, its Status text and any errors.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Belridor.Services.Core.LAPFramework
{
    public class SubscribeLinkDiscoveryStatusResponse : LeapCommandResponse
    {
        public override LeapResponseType ResponseType => LeapResponseType.LinkDiscoveryStatus;

        public SubscribeLinkDiscoveryStatusResponseBody Body { get; set; }
    }
    public class SubscribeLinkDiscoveryStatusResponseBody
    {
        public LinkMemberDiscoverySessionStatus LinkMemberDiscoverySessionStatus { get; set; }
    }
    public class LinkMemberDiscoverySessionStatus
    {
        public string Href { get; set; }
        public string Status { get; set; }
        public List<DiscoveryError> Errors { get; set; }
    }
    public class DiscoveryError
    {
        /// <summary>
        /// Nullable, so an error without a code reads as null rather than 0.
        /// </summary>
        public int? ErrorCode { get; set; }
    }
}
