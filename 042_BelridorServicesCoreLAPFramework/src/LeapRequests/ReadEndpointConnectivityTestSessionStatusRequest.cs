/*
 * Builds the read request for a test session's status by appending /status to the session href;
 * /endpointconnectivitytestsession/1 gives /endpointconnectivitytestsession/1/status.
 */
namespace Belridor.Services.Core.LAPFramework.LeapRequests
{
    public class ReadEndpointConnectivityTestSessionStatusRequest : LeapCommandRequest
    {
        public ReadEndpointConnectivityTestSessionStatusRequest(string sessionHref)
        {
            CommuniqueType = CommuniqueTypes.ReadRequest;
            Header = new LeapCommandRequestHeader
            {
                Url = $"{sessionHref}/status"
            };
        }
    }
}
