/*
 * Identifies a product in an external configurator, with an optional configuration.
 */
using System;
using Newtonsoft.Json;

namespace Belridor.Gulliver.TelsaTra
{
    public class ExternalProductDetailsDto
    {
        public string ProductId { get; set; }
        /// <summary>
        /// When this is null, the key is left out of the JSON entirely.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public Guid? ConfigurationId { get; set; }
    }
}
