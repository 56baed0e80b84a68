/*
 * Template summary received from the cloud, tagged with the entity type name "Template". It
 * carries the template's name, modified date, system count and a nested project database artifact
 * reference.
 */
namespace Belridor.Gulliver.TelsaTra
{
    using Newtonsoft.Json;

    [CloudEntityType("Template")]
    public class TemplateResponseDto : IPlaceFirstMessagePayload
    {
        [JsonProperty("id")]
        public Guid Id { get; set; }

        [JsonProperty("name")]
        public string? Name { get; set; }

        [JsonProperty("projectDatabaseArtifact")]
        public TemplateProjectDatabaseArtifactResponseDto? ProjectDatabaseArtifact { get; set; }

        [JsonProperty("modifiedDate")]
        public DateTime ModifiedDate { get; set; }

        [JsonProperty("systemCount")]
        public uint SystemCount { get; set; }

        /// <summary>
        /// Gives flat access to the nested artifact id. A missing ProjectDatabaseArtifact reads as
        /// Guid.Empty. Setting a value creates the reference with only Id filled, or overwrites the
        /// Id of an existing one and leaves its Href untouched.
        /// </summary>
        public Guid ProjectDatabaseArtifactId
        {
            get => this.ProjectDatabaseArtifact is not null ? this.ProjectDatabaseArtifact.Id : Guid.Empty;
            set
            {
                if (this.ProjectDatabaseArtifact is not null)
                {
                    this.ProjectDatabaseArtifact.Id = value;
                }
                else
                {
                    this.ProjectDatabaseArtifact = new TemplateProjectDatabaseArtifactResponseDto() { Id = value };
                }
            }
        }

        public bool Validate()
        {
            return true;
        }
    }
}
