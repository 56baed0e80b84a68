/*
 * Builds a matching pair of requests that subscribe to and unsubscribe from device-heard status.
 * Both use the same URL and carry no body; only the communique type differs.
 */
namespace Belridor.Services.Core.LAPFramework
{
    public class SubscribeDeviceHeardCommandRequest : LeapCommandRequest
    {
        public SubscribeDeviceHeardCommandRequest()
        {
            CommuniqueType = "SubscribeRequest";
            Header = new LeapCommandRequestHeader
            {
                Url = $"/device/status/deviceheard",
            };
        }
    }

    public class UnSubscribeDeviceHeardCommandRequest : LeapCommandRequest
    {
        public UnSubscribeDeviceHeardCommandRequest()
        {
            CommuniqueType = "UnsubscribeRequest";
            Header = new LeapCommandRequestHeader
            {
                Url = $"/device/status/deviceheard",
            };
        }
    }
}
