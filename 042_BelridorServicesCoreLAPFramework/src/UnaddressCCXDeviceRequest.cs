/*
 * Builds a CreateRequest that sends an UnaddressDevice command to a device's command processor.
 * The command and parameter classes are nested inside the request class. This constructor takes no
 * argument for DeviceOffline, so it always sends false.
 */
using Newtonsoft.Json;

namespace Belridor.Services.Core.LAPFramework
{
    public class UnaddressCCXDeviceRequest : LeapCommandRequest
    {
        public UnaddressCCXDeviceRequest(uint deviceId)
        {
            CommuniqueType = "CreateRequest";
            Header = new LeapCommandRequestHeader
            {
                Url = $"/device/{deviceId}/commandprocessor",
            };

            Body = new LeapCommandRequestBody
            {
                Command = new UnaddressDeviceCommand
                {
                    CommandType = CommandTypes.UnaddressDevice,
                    UnaddressDeviceParamaters = new UnaddressDeviceParamaters
                    {
                        DeviceOffline = false
                    }
                }
            };
        }

        /// <summary>
        /// Because the class is nested, code outside this file refers to it as
        /// UnaddressCCXDeviceRequest.UnaddressDeviceCommand. The JSON key keeps the property's
        /// spelling exactly.
        /// </summary>
        public class UnaddressDeviceCommand : LeapCommand
        {
            [JsonProperty("UnaddressDeviceParamaters")]
            public UnaddressDeviceParamaters UnaddressDeviceParamaters { get; set; }
        }

        public class UnaddressDeviceParamaters
        {
            [JsonProperty("DeviceOffline")]
            public bool DeviceOffline { get; set; }
        }
    }
}
