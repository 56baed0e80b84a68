/*
 * Models a read link status reply that shares LinkStatusCommandResponseBody with the subscribe
 * link status reply and reports its own ResponseType.
 */
using Newtonsoft.Json;

namespace Belridor.Services.Core.LAPFramework
{
    public class ReadLinkStatusCommandResponse : LeapCommandResponse
    {
        public override LeapResponseType ResponseType => LeapResponseType.ReadLinkStatusCommandResponse;

        public LinkStatusCommandResponseBody Body { get; set; }
    }
}
