using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Belridor.Gulliver.TelsaTra
{
    /// <summary>
    /// Templated system database artifact version created request
    /// </summary>
    public class CreateTemplatedSystemProjectDatabaseArtifactVersionRequestDTO
    {
        /// <summary>
        /// Artifact version id, ArtifactVersionId is not mandatory, defaults to Guid.NewGuid if not supplied
        /// </summary>
        public Guid? Id { get; set; }

        /// <summary>
        /// Reference to the template artifact
        /// </summary>
        public Guid TemplateId { get; set; }

        /// <summary>
        /// Template version Id for the templatized project
        /// </summary>
        public Guid TemplateVersionId { get; set; }

        /// <summary>
        /// Any tags to record for this system database
        /// </summary>
        public Dictionary<string, string> Tags { get; set; } = new Dictionary<string, string>();

        /// <summary>
        /// Created time at the client in milliseconds
        /// </summary>
        public long ClientCreatedTime { get; set; }
    }
}
