/*
 * Maps one area record from the paged area-tree response, using snake_case JSON names.
 * CreatedByInfo and ModifiedByInfo are small wrappers that carry only the user id.
 */
using System;
using System.Linq;
using Newtonsoft.Json;

namespace Belridor.Gulliver.TelsaTra.Dto
{
    public class NdtAreaDto
    {
        [JsonProperty("self")]
        public string Self { get; set; }

        [JsonProperty("concurrency_token")]
        public string ConcurrencyToken { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        /// <summary>
        /// SortOrder and both dates are non-nullable, so when the JSON lacks them they keep the
        /// type defaults of 0 and DateTime.MinValue.
        /// </summary>
        [JsonProperty("sort_order")]
        public int SortOrder { get; set; }

        [JsonProperty("occupancy_control_type")]
        public string OccupancyControlType { get; set; }

        [JsonProperty("parent_reference")]
        public string ParentReference { get; set; }

        [JsonProperty("logical_system_ref")]
        public string LogicalSystemRef { get; set; }

        [JsonProperty("created_by")]
        public CreatedByInfo CreatedBy { get; set; }

        [JsonProperty("created_date")]
        public DateTime CreatedDate { get; set; }

        [JsonProperty("modified_by")]
        public ModifiedByInfo ModifiedBy { get; set; }

        [JsonProperty("modified_date")]
        public DateTime ModifiedDate { get; set; }

        public override string ToString()
        {
            // Uses the last slash-separated segment of Self as the id, so ".../areas/A1" gives
            // "NdtAreaDto Id: A1, Name: Lobby". A null Self leaves the id blank, and a trailing
            // slash makes it empty.
            return "NdtAreaDto Id: " + Self?.Split('/').LastOrDefault() + ", Name: " + Name;
        }
    }

    public class CreatedByInfo
    {
        [JsonProperty("id")]
        public string Id { get; set; }
    }

    public class ModifiedByInfo
    {
        [JsonProperty("id")]
        public string Id { get; set; }
    }
}
