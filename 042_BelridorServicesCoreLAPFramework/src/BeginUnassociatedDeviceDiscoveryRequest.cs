/*
 * Builds a CreateRequest to a link's command processor that starts discovery of unassociated
 * devices. The link id goes into the URL, and the caller's power-cycle discovery text is copied
 * into the parameters. The parameters also always add a fixed accessibility value, so the caller
 * controls only the power-cycle setting.
 */
using Newtonsoft.Json;

namespace Belridor.Services.Core.LAPFramework
{
    public class BeginUnassociatedDeviceDiscoveryRequest : LeapCommandRequest
    {
        public BeginUnassociatedDeviceDiscoveryRequest(uint linkId, string powerCycleDiscovery)
        {
            CommuniqueType = "CreateRequest";
            // The discovery is addressed to the link, not to a device; link id 3 gives
            // /link/3/commandprocessor.
            Header = new LeapCommandRequestHeader
            {
                Url = $"/link/{linkId}/commandprocessor",
            };

            Body = new LeapCommandRequestBody
            {
                Command = new BeginUnassociatedDeviceDiscoveryCommand
                {
                    CommandType = CommandTypes.BeginUnassociatedDeviceDiscovery,
                    RequestBeginUnassociatedDeviceDiscoveryParameters = new BeginUnassociatedDeviceDiscoveryParameters
                    {
                        PowerCycleDiscovery = powerCycleDiscovery
                    }
                }
            };
        }
    }

    public class BeginUnassociatedDeviceDiscoveryCommand : LeapCommand
    {
        [JsonProperty("RequestBeginUnassociatedDeviceDiscoveryParameters")]
        public BeginUnassociatedDeviceDiscoveryParameters RequestBeginUnassociatedDeviceDiscoveryParameters { get; set; }
    }

    public class BeginUnassociatedDeviceDiscoveryParameters
    {
        [JsonProperty("PowerCycleDiscovery")]
        public string PowerCycleDiscovery { get; set; }

        /// <summary>
        /// This property is expression-bodied and read-only, so every serialized discovery command
        /// carries InaccessibleDevices and no caller can change it.
        /// </summary>
        [JsonProperty("RemoteAddressingDeviceAccessibility")]
        public string RemoteAddressingDeviceAccessibility => "InaccessibleDevices";
    }
}
