/*
 * Reply to a delete call: a status, a count for each clean-up category, and the removed ids.
 * Fields missing from the JSON stay null.
 */
namespace Belridor.PCDesigner.OnPremSupport
{
    using Newtonsoft.Json;
    using System.Collections.Generic;

    public class DeleteResponse
    {
        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("cleanup_summary")]
        public Dictionary<string, int> CleanupSummary { get; set; }

        [JsonProperty("deleted_place_id")]
        public string DeletedPlaceId { get; set; }

        [JsonProperty("deleted_system_cluster_ids")]
        public IEnumerable<string> DeletedSystemClusterIds { get; set; }
    }
}
