/*
 * Reply to a version create: the id, upload details and the version href.
 */
using Newtonsoft.Json;
using System;

namespace Belridor.Gulliver.TelsaTra
{
    public class CreateTemplateArtifactVersionResponseDto
    {
        public Guid Id { get; set; }

        public FileUploadDetails FileUploadDetails { get; set; }

        [JsonProperty("versionHref")]
        public string VersionHref { get; set; }

    }
}
