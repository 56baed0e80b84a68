/*
 * Describes a product without a physical instance, with its type, details, the item it is
 * associated with, an optional design option and category metadata.
 */
using System;
using Belridor.Gulliver.Infrastructure.Utilities;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Belridor.Gulliver.TelsaTra
{
    [Serializable]
    public class NonPhysicalProductDto
        : DtoBase
    {
        public string ProductType { get; set; }
        public ProductDetailDto ProductDescription { get; set; }
        public string AssociatedWith { get; set; }
        public Guid? DesignOptionId { get; set; }
        /// <summary>
        /// This metadata travels under the JSON key "Tags" and passes through
        /// SingleItemToStringListJsonConverter in both directions.
        /// </summary>
        [JsonProperty("Tags")]
        [JsonConverter(typeof(SingleItemToStringListJsonConverter<NonSyncableDtoMetaData>))]
        public NonSyncableDtoMetaData MetaData { get; set; }
    }

    [Serializable]
    public class NonSyncableDtoMetaData
    {
        public string ProductCategory { get; set; }
    }
}
