/*
 * Builds the read request, with no body, for the /service URL.
 */
namespace Belridor.Services.Core.LAPFramework.LeapRequests.BACnetNetworkRequest
{
    public class ReadBACNetServiceRequest : LeapCommandRequest
    {
        public ReadBACNetServiceRequest()
        {
            this.CommuniqueType = CommuniqueTypes.ReadRequest;
            this.Header = new LeapCommandRequestHeader()
            {
                Url = "/service"
            };
        }
    }
}
