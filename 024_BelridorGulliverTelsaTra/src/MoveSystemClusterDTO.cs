/*
 * Request body for moving a system cluster to a place. It carries the cluster's client-side id,
 * the GUI version and the project id.
 */
using System;
using Newtonsoft.Json;

namespace Belridor.Gulliver.TelsaTra
{
    public class MoveSystemClusterDTO
    {
        [JsonProperty("placeId")]
        public Guid PlaceId { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Sent as a string, not as a Guid, unlike PlaceId and GuiProjectId.
        /// </summary>
        [JsonProperty("clientSystemClusterId")]
        public string ClientSystemClusterId { get; set;}

        [JsonProperty("guiVersion")]
        public string GuiVersion { get; set; }

        [JsonProperty("guiProjectId")]
        public Guid GuiProjectId { get; set; }
    }
}
