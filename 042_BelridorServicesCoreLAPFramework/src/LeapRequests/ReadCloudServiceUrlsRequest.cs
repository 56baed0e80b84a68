/*
 * Builds the read request, with no body, for /service/cloud, the same URL that
 * UpdateCloudServiceRequest updates.
 */
namespace Belridor.Services.Core.LAPFramework.LeapRequests
{
    /// <summary>
    /// Request to read the service URLs from the cloud service endpoint
    /// </summary>
    public class ReadCloudServiceUrlsRequest : LeapCommandRequest
    {
        public ReadCloudServiceUrlsRequest()
        {
            CommuniqueType = CommuniqueTypes.ReadRequest;
            Header = new LeapCommandRequestHeader()
            {
                Url = "/service/cloud"
            };
        }
    }
}
