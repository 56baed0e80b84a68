/*
 * Describes a stored file (artifact) of a place as exchanged with the cloud service: its upload
 * status, blob reference, link, modification details and tags. GetArtifactGuiGuid reads GuiGuid
 * first and falls back to the project id inside MetaData.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.Infrastructure;

namespace Belridor.Gulliver.TelsaTra
{
    public class ArtifactDto
    {
        public Guid? Id { get; set; }

        public Guid PlaceId { get; set; }

        public string AssociatedWith { get; set; }

        public string Name { get; set; }

        [JsonProperty("fileUploadStatus")]
        public FileUploadStatus FileUploadStatus { get; set; }

        public string ArtifactType { get; set; }

        public string ArtifactBlobReference { get; set; }

        /// <summary>
        /// The metadata travels under the JSON key Tags and is handled by
        /// SingleItemToStringListJsonConverter instead of the default serializer.
        /// GetArtifactGuiGuid falls back to its GUIProjectId.
        /// </summary>
        [JsonProperty("Tags")]
        [JsonConverter(typeof(SingleItemToStringListJsonConverter<DtoMetaData>))]
        public DtoMetaData MetaData { get; set; }

        public DateTime? ModifiedDate { get; set; }

        [JsonProperty("href")]
        public string Href { get; set; }

        public string ModifiedBy { get; set; }

        public string Etag { get; set; }

        public string ArtifactProjectType { get; set; }

        public Guid? GuiGuid { get; set; }

        public ArtifactAdditionalAttributes AdditionalAttributes { get; set; }


        /// <summary>
        /// Free-form tag pairs, serialized under their own name and kept separate from the Tags key
        /// that MetaData uses.
        /// </summary>
        public Dictionary<string, string> ArtifactTags { get; set; }

        public string VersionId { get; set; }
    }

    public class ArtifactAdditionalAttributes
    {
        public string PrimaryVoltage { get; set; }

        public string SecondaryVoltage { get; set; }
    }

    public class ArtifactTags
    {
        public string ModifiedBy { get; set; }
    }
}
