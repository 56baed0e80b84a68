/*
 * Maps one logical device from the paged device response, including the product details the
 * service expands into ProductReference. ToString reuses the last-path-segment id logic of
 * NdtAreaDto, and the creator and modifier wrappers are shared with it.
 */
using System;
using System.Linq;
using Newtonsoft.Json;

namespace Belridor.Gulliver.TelsaTra.Dto
{
    public class NdtLogicalDeviceDto
    {
        [JsonProperty("self")]
        public string Self { get; set; }

        [JsonProperty("concurrency_token")]
        public string ConcurrencyToken { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("sort_order")]
        public int SortOrder { get; set; }

        [JsonProperty("area_ref")]
        public string AreaRef { get; set; }

        [JsonProperty("line_mark")]
        public string LineMark { get; set; }

        /// <summary>
        /// Filled only when the response includes the expanded product_reference object; otherwise
        /// it stays null.
        /// </summary>
        [JsonProperty("product_reference")]
        public ProductReference ProductReference { get; set; }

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
            return "NdtLogicalDeviceDto Id: " + Self?.Split('/').LastOrDefault() + ", Name: " + Name;
        }
    }

    /// <summary>
    /// Declared as a record, so two instances are equal when all their property values match.
    /// </summary>
    public record ProductReference
    {
        [JsonProperty("product_reference_key")]
        public string ProductReferenceKey { get; set; }

        [JsonProperty("model_number")]
        public string ModelNumber { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("subtitle")]
        public string Subtitle { get; set; }

        [JsonProperty("configuration_url")]
        public string ConfigurationUrl { get; set; }

        [JsonProperty("image_url")]
        public string ImageUrl { get; set; }

        /// <summary>
        /// Read and written as the enum member name rather than a number. A missing value stays
        /// null, and a name that matches no member fails deserialization.
        /// </summary>
        [JsonProperty("status")]
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public ProductReferenceStatus? Status { get; set; }
    }
}
