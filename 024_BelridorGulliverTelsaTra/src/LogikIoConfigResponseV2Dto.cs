/*
 * Receives the configurator's answer to a start or update request: the fields with their values
 * and options, validity and messages, products, layouts and related changes.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Belridor.Gulliver.TelsaTra
{
    public class LogikIoConfigResponseV2Dto
    {
        [JsonProperty("fields")]
        public List<LogikIoFieldV2> Fields { get; set; }
        [JsonProperty("uuid")]
        public string Uuid { get; set; }
        /// <summary>
        /// Revision number of the configuration, read as a float.
        /// </summary>
        [JsonProperty("revision")]
        public float Revision { get; set; }
        [JsonProperty("relatedChanges")]
        public List<LogikIoRelatedChangesValue> RelatedChanges { get; set; }
        /// <summary>
        /// Whether the configuration is valid. Messages gives the details of any problem.
        /// </summary>
        [JsonProperty("valid")]
        public bool Valid { get; set; }
        [JsonProperty("messages")]
        public List<LogikIoMessage> Messages { get; set; }
        [JsonProperty("productChange")]
        public bool ProductChange { get; set; }
        [JsonProperty("products")]
        public List<LogikIoProduct> Products { get; set; }
        [JsonProperty("showValidationButton")]
        public bool ShowValidationButton { get; set; }
        [JsonProperty("layouts")]
        public List<LogikIoV2Layout> Layouts { get; set; }
    }
}
