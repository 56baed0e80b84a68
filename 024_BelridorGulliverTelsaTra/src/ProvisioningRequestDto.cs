/*
 * Request and response bodies for device provisioning. The request names the client application
 * and lists devices, and the response returns a device list of the same shape.
 */
using Belridor.Gulliver.Infrastructure;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Belridor.Gulliver.TelsaTra
{
    public class ProvisioningRequestDto
    {
        [JsonProperty("client_app_identifier")]
        public string ClientAppIdentifier { get; set; }

        [JsonProperty("devices")]
        public List<ProvisioningDeviceDto> Devices { get; set; }
    }

    public class ProvisioningResponseDto
    {
        [JsonProperty("devices")]
        public List<ProvisioningDeviceDto> Devices { get; set; }
    }
}
