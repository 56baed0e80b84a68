/*
 * Holds the ping reply body. The wrapper and the version number are both required when read, so a
 * reply without LEAPVersion fails.
 */
using Newtonsoft.Json;

namespace Belridor.Gulliver.BLEActivation
{
    [JsonObject(ItemRequired = Required.Always)]
    public class BleapOnePingResponseDTO : IBleapObjectDTO
    {
        public BleapPingResponse PingResponse { get; set; }
    }

    [JsonObject(ItemRequired = Required.Always)]
    public class BleapPingResponse
    {
        public float LEAPVersion { get; set; }
    }
}
