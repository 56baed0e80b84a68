/*
 * Describes an area summary exchanged with the cloud service as a place-first message payload,
 * mapped to camelCase JSON names. Identity comes from Id and XID, the hierarchy from Parent, and
 * ownership from PlaceId and the optional system cluster. The remaining properties hold
 * descriptive and audit data.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Belridor.Gulliver.InfoObjects;

namespace Belridor.Gulliver.TelsaTra.Dto
{
    /// <summary>
    /// Nullable types mark the fields that may be absent: dates, cluster, name, description, tags
    /// and audit users stay null when the JSON omits them, while PlaceId is a plain Guid and always
    /// holds a value.
    /// </summary>
    public class AreaSummaryDTO : IPlaceFirstMessagePayload
    {
        /// <summary>
        /// Area unique identifier.
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; set; }

        /// <summary>
        /// External System ID of the area.
        /// </summary>
        [JsonProperty("xid")]
        public string XID { get; set; }

        /// <summary>
        /// Parent Area Id for this Area. Root Area has a null "parent".
        /// </summary>
        [JsonProperty("parent")]
        public string? Parent { get; set; }

        /// <summary>
        /// Place Id for the Area.
        /// </summary>
        [JsonProperty("placeId")]
        public Guid PlaceId { get; set; }

        /// <summary>
        /// Associated Systm Cluster Id.
        /// </summary>
        [JsonProperty("systemClusterId")]
        public Guid? SystemClusterId { get; set; }

        /// <summary>
        /// Relative URL to the Area.
        /// </summary>
        [JsonProperty("href")]
        public string Href { get; set; }

        /// <summary>
        /// Friendly name of Area.
        /// </summary>
        [JsonProperty("name")]
        public string? Name { get; set; }

        /// <summary>
        /// Timestamp of when the Area was initially added to Belridor Cloud.
        /// </summary>
        [JsonProperty("createdDate")]
        public DateTime? CreatedDate { get; set; }

        /// <summary>
        /// Timestamp of when the Area was last updated in Belridor Cloud.
        /// </summary>
        [JsonProperty("modifiedDate")]
        public DateTime? ModifiedDate { get; set; }

        /// <summary>
        /// Description of Area.
        /// </summary>
        [JsonProperty("description")]
        public string? Description { get; set; }

        /// <summary>
        /// User-defined area tags.
        /// </summary>
        [JsonProperty("tags")]
        public List<string>? Tags { get; set; }

        /// <summary>
        /// UserAccountId/IntegratorId of user that created the area.
        /// </summary>
        [JsonProperty("createdBy")]
        public string? CreatedBy { get; set; }

        /// <summary>
        /// UserAccountId/IntegratorId of user that last modified the Area.
        /// </summary>
        [JsonProperty("modifiedBy")]
        public string? ModifiedBy { get; set; }

        /// <summary>
        /// Returns true for every instance without reading any property, so any deserialized
        /// payload is reported as valid.
        /// </summary>
        public bool Validate()
        {
            return true;
        }
    }
}
