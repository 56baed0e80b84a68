/*
 * Models a CCO zone status: its href, its CCO level text and the zone link.
 */
using Newtonsoft.Json;

namespace Belridor.Services.Core.LAPFramework
{
    public class CCOZoneStatus
    {
        [JsonProperty("href")]
        public string Href { get; set; }
        public string CCOLevel { get; set; }
        public ZoneHref Zone { get; set; }
    }
}
