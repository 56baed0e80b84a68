/*
 * Models a receptacle zone status: its href, its receptacle level text and the zone link.
 */
using Newtonsoft.Json;
namespace Belridor.Services.Core.LAPFramework
{
    public class ReceptacleZoneStatus
    {
        [JsonProperty("href")]
        public string Href { get; set; }
        public string ReceptacleLevel { get; set; }
        public ZoneHref Zone { get; set; }
    }

}
