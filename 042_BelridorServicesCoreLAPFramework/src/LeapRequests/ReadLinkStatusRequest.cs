/*
 * Builds the read request for a link's status; link id 4 gives /link/4/status, and no body is
 * sent.
 */
namespace Belridor.Services.Core.LAPFramework.LeapRequests
{
    public class ReadLinkStatusRequest : LeapCommandRequest
    {
        public ReadLinkStatusRequest(uint linkId)
        {
            this.CommuniqueType = CommuniqueTypes.ReadRequest;
            this.Header = new LeapCommandRequestHeader
            {
                Url = $"/link/{linkId}/status",
            };
        }
    }
}
