/*
 * Body of a delete call that names a place or a system cluster; a null id is left out of the JSON.
 */
namespace Belridor.PCDesigner.OnPremSupport
{
    using Newtonsoft.Json;

    public class DeleteRequest
    {
        [JsonProperty("place_id", NullValueHandling = NullValueHandling.Ignore)]
        public string PlaceId { get; set; }

        [JsonProperty("system_cluster_id", NullValueHandling = NullValueHandling.Ignore)]
        public string SystemClusterId { get; set; }
    }
}
