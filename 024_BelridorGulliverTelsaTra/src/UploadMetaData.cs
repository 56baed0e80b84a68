/*
 * Descriptive data sent along with an upload: milestone kind and description, comments, software
 * version and the client-side creation time.
 */
namespace Belridor.Gulliver.TelsaTra
{
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;

    public class UploadMetaData
    {
        /// <summary>
        /// Serialized as the enum member's name instead of its numeric value.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public VersionOperationTypes MilestoneType { get; set; }

        public string? MilestoneDescription { get; set; }

        public string? Comments { get; set; }

        public string? SoftwareVersion { get; set; }

        public long ClientCreatedTime { get; set; }
    }
}
