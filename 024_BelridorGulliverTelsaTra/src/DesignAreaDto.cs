/*
 * Serializable shapes of a design option and its area trees. A design option holds a list of area
 * trees, each tree holds its top-level design areas, and each design area nests child areas and
 * lists its physical and non-physical product instances. Small helper types describe an
 * application version reference, a bundled item and a name-value attribute. Area and option
 * metadata travel under the Tags key through SingleItemToStringListJsonConverter.
 */
using Belridor.Gulliver.Infrastructure.Utilities;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.TelsaTra
{
    [Serializable]
    public class AdditionalAttribute
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }

    [Serializable]
    public class ApplicationReferenceDto
    {
        public string ApplicationKey { get; set; }
        public int ApplicationMajorVersion { get; set; }
        public int ApplicationMinorVersion { get; set; }
        public int ApplicationBuildVersion { get; set; }
        public int ApplicationRevisionVersion { get; set; }
    }

    [Serializable]
    public class BundledItemDto
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public string ModelNumber { get; set; }
    }

    [Serializable]
    public class DesignAreaDto : DtoBase
    {
        public Guid? Parent { get; set; }
        public Guid? DesignOptionId { get; set; }
        public AreaType? AreaType { get; set; }

        public List<NonPhysicalProductDto> NonPhysicalProductInstances { get; set; }
        public List<PhysicalProductInstanceDto> PhysicalProductInstances { get; set; }
        /// <summary>
        /// Child areas nest recursively, so the depth of the JSON grows with the depth of the area
        /// hierarchy.
        /// </summary>
        public List<DesignAreaDto> DesignAreas { get; set; }

        public int? SortOrder { get; set; }

        /// <summary>
        /// Left out of the JSON when null, instead of being written as a null value.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? MultiplierCount { get; set; }

        /// <summary>
        /// Uses the same Tags key and converter as DesignOptionDto, but with SyncableDtoMetaData as
        /// the item type.
        /// </summary>
        [JsonProperty("Tags")]
        [JsonConverter(typeof(SingleItemToStringListJsonConverter<SyncableDtoMetaData>))]
        public SyncableDtoMetaData MetaData { get; set; }
    }

    [Serializable]
    public class DesignAreaTreeDto : DtoBase
    {
        public List<DesignAreaDto> DesignAreas { get; set; }
        public Guid? DesignOptionId { get; set; }
    }

    [Serializable]
    public class DesignOptionDto : DtoBase
    {
        public Guid Place { get; set; }
        public Guid? ScopeOfWork { get; set; }
        public Guid? Project { get; set; }
        public string QuoteProjectId { get; set; }
        public List<ApplicationReferenceDto> ApplicationReferences { get; set; }

        [JsonProperty("Tags")]
        [JsonConverter(typeof(SingleItemToStringListJsonConverter<DtoMetaData>))]
        public DtoMetaData MetaData { get; set; }

        /// <summary>
        /// Starts as an empty list, so a new option can take trees at once. Input that explicitly
        /// carries null still sets it to null.
        /// </summary>
        public List<DesignAreaTreeDto> DesignAreaTrees { get; set; } = new List<DesignAreaTreeDto>();
        public string OpportunityId { get; set; }
        public string FilterDefinition { get; set; }
        public int ParentRevisionId { get; set; }
        public string Label { get; set; }

        /// <summary>
        /// Written under the keys Currency and CountryCode, and both are skipped when null.
        /// </summary>
        [JsonProperty("Currency", NullValueHandling = NullValueHandling.Ignore)]
        public string ISO4217Currency { get; set; }

        [JsonProperty("CountryCode", NullValueHandling = NullValueHandling.Ignore)]
        public string CountryCode { get; set; }
    }
}
