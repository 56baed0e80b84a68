/*
 * JSON shapes for a zone's status: its own href, level and tilt as text, a link to the zone, and
 * the colour tuning status.
 */
using Newtonsoft.Json;

namespace Belridor.Services.Core.LAPFramework
{
    public class ZoneHref
    {
        [JsonProperty("href")]
        public string Href { get; set; }
    }

    public class ZoneStatus
    {
        [JsonProperty("href")]
        public string Href { get; set; }

        public string Level { get; set; }

        public string Tilt { get; set; }

        public ZoneHref Zone { get; set; }

        public ColorTuningStatus ColorTuningStatus { get; set; }
    }
}
