/*
 * Builds a read request, with no body, for /device with the query where=IsThisDevice:true.
 */
namespace Belridor.Services.Core.LAPFramework.LeapRequests.BACnetNetworkRequest
{
    public class ReadProcessorHrefRequest : LeapCommandRequest
    {
        public ReadProcessorHrefRequest()
        {
            CommuniqueType = CommuniqueTypes.ReadRequest;
            Header = new LeapCommandRequestHeader
            {
                Url = "/device?where=IsThisDevice:true"
            };
        }
    }
}
