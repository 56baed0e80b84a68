/*
 * Models a link status reply, which LinkStatusResponseParser returns for every reply kind on
 * "/link/#U32/status" except updates and exceptions.
 */
using Newtonsoft.Json;

namespace Belridor.Services.Core.LAPFramework
{
    public class SubscribeLinkStatusCommandResponse : LeapCommandResponse
    {
        public override LeapResponseType ResponseType => LeapResponseType.SubscribeLinkStatusCommandResponse;

        public LinkStatusCommandResponseBody Body { get; set; }
    }

    public class LinkStatusCommandResponseBody : LeapCommandResponseBody
    {
        public LinkStatus LinkStatus { get; set; }
    }
}
