/*
 * Models a dimmed zone status: its href, its level as text and the zone link.
 */
using Newtonsoft.Json;

namespace Belridor.Services.Core.LAPFramework
{
    public class DimmedZoneStatus
    {
        [JsonProperty("href")]
        public string Href { get; set; }
        public string Level { get; set; }
        public ZoneHref Zone { get; set; }
    }
}
