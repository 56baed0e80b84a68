/*
 * Data shapes for a templated system and its two artifact references, exchanged with the cloud as
 * JSON under the camel-case names given in the JsonProperty attributes. TemplatedSystemDTO holds
 * the place, template and template version, processor count, area and channel or subnet lists,
 * with each artifact as a nested TemplateProjectDatabaseArtifactResponseDto. The id properties
 * without a JsonProperty attribute give flat access to those nested ids. Reading an id never needs
 * a null check, and writing one creates the nested object on demand.
 */
namespace Belridor.Gulliver.TelsaTra
{
    using Newtonsoft.Json;

    [CloudEntityType("TemplatedSystem")]
    public class TemplatedSystemDTO : IPlaceFirstMessagePayload
    {
        [JsonProperty("id")]
        public Guid Id { get; set; }

        [JsonProperty("placeId")]
        public Guid PlaceId { get; set; }

        [JsonProperty("projectDatabaseArtifactReference")]
        public TemplateProjectDatabaseArtifactResponseDto? ProjectDatabaseArtifactReference { get; set; }

        [JsonProperty("templateId")]
        public Guid TemplateId { get; set; }

        [JsonProperty("templateVersion")]
        public Guid? TemplateVersion { get; set; }

        [JsonProperty("systemProgrammingArtifactReference")]
        public TemplateProjectDatabaseArtifactResponseDto? SystemProgrammingArtifactReference { get; set; }

        [JsonProperty("logicalProcessorCount")]
        public int LogicalProcessorCount { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; } = string.Empty;

        [JsonProperty("areaId")]
        public Guid? AreaId { get; set; }

        [JsonProperty("href")]
        public string Href { get; set; } = string.Empty;

        [JsonProperty("originalProjectDatabaseArtifactVersionHref")]
        public string? OriginalProjectDatabaseArtifactVersionHref { get; set; }

        [JsonProperty("intendedCCXChannels")]
        public List<string>? IntendedCcxChannels { get; set; }

        [JsonProperty("intendedCCAChannels")]
        public List<string>? IntendedCcaChannels { get; set; }

        [JsonProperty("ccaSubnetAddresses")]
        public List<string>? CcaSubnetAddresses { get; set; }

        /// <summary>
        /// Reading gives Guid.Empty while ProjectDatabaseArtifactReference is null. Writing onto an
        /// existing reference changes only its Id and keeps its Href. With no reference yet, it
        /// creates a new one holding just the Id, so Href stays null. For example, setting X on a
        /// fresh DTO leaves ProjectDatabaseArtifactReference as { Id = X, Href = null }.
        /// </summary>
        public Guid ProjectDatabaseArtifactId
        {
            get => this.ProjectDatabaseArtifactReference is not null ? this.ProjectDatabaseArtifactReference.Id : Guid.Empty;
            set
            {
                if (this.ProjectDatabaseArtifactReference is not null)
                {
                    this.ProjectDatabaseArtifactReference.Id = value;
                }
                else
                {
                    this.ProjectDatabaseArtifactReference = new TemplateProjectDatabaseArtifactResponseDto() { Id = value };
                }
            }
        }

        /// <summary>
        /// Follows the same rules as ProjectDatabaseArtifactId, applied to
        /// SystemProgrammingArtifactReference. It reads Guid.Empty when the reference is absent and
        /// creates a reference holding only the Id on first write.
        /// </summary>
        public Guid SystemProgrammingArtifactId
        {
            get => this.SystemProgrammingArtifactReference is not null ? this.SystemProgrammingArtifactReference.Id : Guid.Empty;
            set
            {
                if (this.SystemProgrammingArtifactReference is not null)
                {
                    this.SystemProgrammingArtifactReference.Id = value;
                }
                else
                {
                    this.SystemProgrammingArtifactReference = new TemplateProjectDatabaseArtifactResponseDto() { Id = value };
                }
            }
        }

        public bool Validate()
        {
            return true;
        }
    }

    /// <summary>
    /// Nested artifact reference, serialized as "id" and "href". The same type is shared by
    /// templated systems and templates, and Href may be null when only the Id was set.
    /// </summary>
    public class TemplateProjectDatabaseArtifactResponseDto
    {
        [JsonProperty("id")]
        public Guid Id { get; set; }
        [JsonProperty("href")]
        public string? Href { get; set; }
    }
}
