/*
 * Builds the read request, with no body, for a link by id; link id 4 gives the URL /link/4.
 */
namespace Belridor.Services.Core.LAPFramework.LeapRequests
{
    public class ReadLinkInformationRequest : LeapCommandRequest
    {
        public ReadLinkInformationRequest(uint linkId)
        {
            this.CommuniqueType = CommuniqueTypes.ReadRequest;
            this.Header = new LeapCommandRequestHeader
            {
                Url = $"/link/{linkId}",
            };
        }
    }
}
