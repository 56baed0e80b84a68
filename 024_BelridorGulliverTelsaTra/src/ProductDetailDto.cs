/*
 * Carries the full detail of a product: attributes, bundled items, area reference, configuration
 * state, type, serial number and optional external configurator details.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.Utilities;
using Newtonsoft.Json;

namespace Belridor.Gulliver.TelsaTra
{
    [Serializable]
    public class ProductDetailDto
    {
        /// <summary>
        /// Each list item passes through ListItemToStringJsonConverter when it is written or read.
        /// </summary>
        [JsonConverter(typeof(ListItemToStringJsonConverter<AdditionalAttribute>))]
        public List<AdditionalAttribute> AdditionalAttributes { get; set; }
        public string Name { get; set; }
        public List<BundledItemDto> BundledItems { get; set; }
        public Guid? AreaReference { get; set; }
        public bool IsFullyConfigured { get; set; }
        public string AssociatedWith { get; set; }
        public string ProductType { get; set; }
        public string SerialNumber { get; set; }
        public bool IsPhysicalProduct { get; set; }
        public bool IsQTTSpecific { get; set; }

        /// <summary>
        /// This key and the two that follow are left out of the JSON when they are null. The bool
        /// and Guid? members above are always written.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string ProductReferenceKey { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string ModelNumber { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public ExternalProductDetailsDto ExternalProductDetails { get; set; }
    }
}
