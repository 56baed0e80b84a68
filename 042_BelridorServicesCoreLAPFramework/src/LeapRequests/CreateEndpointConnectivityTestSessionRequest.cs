/*
 * Builds the create request for a new endpoint connectivity test session at
 * /endpointconnectivitytestsession, with a body holding an empty session object.
 */
namespace Belridor.Services.Core.LAPFramework.LeapRequests
{
    public class CreateEndpointConnectivityTestSessionRequest : LeapCommandRequest
    {
        public CreateEndpointConnectivityTestSessionRequest()
        {
            this.CommuniqueType = CommuniqueTypes.CreateRequest;
            this.Header = new LeapCommandRequestHeader
            {
                Url = "/endpointconnectivitytestsession"
            };
            Body = new CreateEndpointConnectivityTestSessionRequestBody();
        }
    }
}
