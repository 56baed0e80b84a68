/*
 * Starts as a new object, so Newtonsoft writes the session as an empty JSON object {} rather than
 * null.
 */
namespace Belridor.Services.Core.LAPFramework.LeapRequests
{
    public class CreateEndpointConnectivityTestSessionRequestBody : LeapCommandRequestBody
    {
        public object EndpointConnectivityTestSession { get; set; } = new object();
    }
}
