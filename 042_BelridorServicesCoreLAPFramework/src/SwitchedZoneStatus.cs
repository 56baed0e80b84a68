/*
 * Models a switched zone status: its href, both SwitchedLevel and Level as text, its availability
 * and the zone link.
 */
using Newtonsoft.Json;

namespace Belridor.Services.Core.LAPFramework
{
    public class SwitchedZoneStatus
    {
        [JsonProperty("href")]
        public string Href { get; set; }
        public string SwitchedLevel { get; set; }
        public string Level { get; set; }
        public string Availability { get; set; }
        public ZoneHref Zone { get; set; }
    }
}
