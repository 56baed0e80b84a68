/*
 * Defines the command that begins a firmware update session, with an optional nested parameters
 * object carrying an HTTPS URL. The parameters stay null for local sessions and hold the firmware
 * URL for remote ones.
 */
using Newtonsoft.Json;

namespace Belridor.Services.Core.LAPFramework
{
    public class BeginFirmwareUpdateSessionCommand : LeapCommand
    {
        [JsonProperty("BeginFirmwareUpdateSessionParameters")]
        public BeginFirmwareUpdateSessionParameters BeginFirmwareUpdateSessionParameters { get; set; }
    }

    public class BeginFirmwareUpdateSessionParameters
    {
        [JsonProperty("HttpsParameters")]
        public HttpsParameters HttpsParameters { get; set; }
    }

    public class HttpsParameters
    {
        [JsonProperty("Url")]
        public string Url { get; set; }
    }
}
