/*
 * Models a fan zone status: its href, its fan speed text and the zone link.
 */
using Newtonsoft.Json;
namespace Belridor.Services.Core.LAPFramework
{
    public class FanZoneStatus
    {
        [JsonProperty("href")]
        public string Href { get; set; }
        public string FanSpeed { get; set; }
        public ZoneHref Zone { get; set; }
    }
}
