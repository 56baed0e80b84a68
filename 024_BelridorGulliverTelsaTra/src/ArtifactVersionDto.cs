/*
 * Describes one stored version of an artifact: its version id, ETag, last-modified time, author,
 * link and tag pairs. No property has a JsonProperty, so the JSON keys match the C# names.
 */
using Belridor.Gulliver.Infrastructure.Utilities;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.TelsaTra
{
    public class ArtifactVersionDto
    {
        public string VersionId { get; set; }

        public string ETag { get; set; }

        public DateTime LastModified { get; set; }

        public string ModifiedBy { get; set; }
        public string VersionHref { get; set; }
        public Dictionary<string, string> ArtifactTags { get; set; }
    }
}
