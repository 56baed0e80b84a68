/*
 * Builds a CreateRequest carrying a RequestDeviceHeard command to a link's command processor, with
 * the device's serial number wrapped in the command parameters.
 */
using Newtonsoft.Json;

namespace Belridor.Services.Core.LAPFramework
{
    public class DeviceHeardRequest : LeapCommandRequest
    {
        public DeviceHeardRequest(uint linkId, uint deviceSerialNumber)
        {
            CommuniqueType = "CreateRequest";
            // The request is routed through the link, so the serial number alone identifies the
            // device. For example, link 2 and serial 12345 give /link/2/commandprocessor with
            // SerialNumber 12345.
            Header = new LeapCommandRequestHeader
            {
                Url = $"/link/{linkId}/commandprocessor",
            };

            Body = new LeapCommandRequestBody
            {
                Command = new RequestDeviceHeardCommand
                {
                    CommandType = CommandTypes.RequestDeviceHeard,
                    RequestDeviceHeardParameters = new RequestDeviceHeardParameters
                    {
                        SerialNumber = deviceSerialNumber
                    }
                }
            };
        }
    }

    public class RequestDeviceHeardCommand : LeapCommand
    {
        [JsonProperty("RequestDeviceHeardParameters")]
        public RequestDeviceHeardParameters RequestDeviceHeardParameters { get; set; }
    }

    public class RequestDeviceHeardParameters
    {
        [JsonProperty("SerialNumber")]
        public uint SerialNumber { get; set; }
    }
}
