/*
 * Request holding the template artifact href under config_artifact_href.
 */
using Newtonsoft.Json;

namespace Belridor.Gulliver.TelsaTra
{
    public class PrepareDeploymentDatabaseRequestDto
    {
        /// <summary>
        /// Href for the template artifact like v3/client/artifact/f38bf5c7-a872-40ac-975f-3f91bc374627#f4e2d1c0-b323-4878-5789-1b2e3c4a5b6d
        /// </summary>
        [JsonProperty("config_artifact_href")]
        public string ArtifactHref { get; set; }
    }
}
