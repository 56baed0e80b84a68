/*
 * Describes a physical product instance that belongs to a design option, with product details,
 * system references and syncable metadata.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.Utilities;
using Newtonsoft.Json;

namespace Belridor.Gulliver.TelsaTra
{
    [Serializable]
    public class PhysicalProductInstanceDto
        : DtoBase
    {
        public Guid DesignOptionId { get; set; }
        public ProductDetailDto ProductDescription { get; set; }
        public List<string> SystemReferences { get; set; }
        /// <summary>
        /// This metadata travels under the JSON key "Tags" and passes through
        /// SingleItemToStringListJsonConverter.
        /// </summary>
        [JsonProperty("Tags")]
        [JsonConverter(typeof(SingleItemToStringListJsonConverter<SyncableDtoMetaData>))]
        public SyncableDtoMetaData MetaData { get; set; }

        /// <summary>
        /// Used only in memory. It is never written to or read from JSON.
        /// </summary>
        [JsonIgnore]
        public FilterData FilterData { get; set; }
    }
}
