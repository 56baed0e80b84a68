/*
 * Builds the create request that unaddresses a device through /device/{id}/commandprocessor.
 * Unlike the addressing request, its header is a plain header with no activation metadata. The
 * command and parameter types are nested inside the request class.
 */
using Belridor.Services.Core.LAPFramework.LeapRequests;

namespace Belridor.Services.Core.LAPFramework.RequestResponseParameters
{
    public class UnaddressDeviceRequest : LeapCommandRequest
    {
        public UnaddressDeviceRequest(uint deviceid)
        {
            this.CommuniqueType = CommuniqueTypes.CreateRequest;
            this.Header = new LeapCommandRequestHeader()
            {
                Url = string.Format("/device/{0}/commandprocessor", deviceid)
            };
            // DeviceOffline is fixed at false, and the constructor offers no way to send true.
            this.Body = new LeapCommandRequestBody()
            {
                Command = new UnaddressDeviceCommand()
                {
                    CommandType = LeapCommandRequestTypes.UnaddressDevice,
                    UnaddressDeviceParamaters = new UnaddressDeviceParamaters()
                    {
                        DeviceOffline = false,
                    }
                }
            };
        }

        public class UnaddressDeviceCommand : LeapCommand
        {
            public UnaddressDeviceParamaters UnaddressDeviceParamaters { get; set; }
        }

        public class UnaddressDeviceParamaters
        {
            public bool DeviceOffline { get; set; }
        }
    }
}
