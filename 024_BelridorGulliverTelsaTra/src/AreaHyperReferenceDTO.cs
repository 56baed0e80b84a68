/*
 * JSON reference to an area, carrying only its id under area_id.
 */
using Newtonsoft.Json;

namespace Belridor.Gulliver.TelsaTra
{
    public class AreaHyperReferenceDTO
    {
        [JsonProperty("area_id")]
        public string AreaId { get; set; }
    }
}
