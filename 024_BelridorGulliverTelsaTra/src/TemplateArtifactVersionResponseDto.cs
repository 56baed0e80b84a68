/*
 * Template artifact version as returned to the client: its id, created and modified dates,
 * creator, tags, file upload status, download URL and version href. It implements
 * IPlaceFirstMessagePayload, whose Validate here always returns true, so any instance passes no
 * matter which fields are filled. Only FileUploadStatus and VersionHref have explicit JSON keys;
 * the others use their property names.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;

namespace Belridor.Gulliver.TelsaTra
{
    public class TemplateArtifactVersionResponseDto : IPlaceFirstMessagePayload
    {
        /// <summary>
        /// Id of the template artifact version
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Created date
        /// </summary>
        public DateTime CreatedDate { get; set; }

        /// <summary>
        /// Last Modified date
        /// </summary>
        public DateTime ModifiedDate { get; set; }

        /// <summary>
        /// Created By User
        /// </summary>
        public string CreatedBy { get; set; }

        /// <summary>
        /// Any tags captured against this version
        /// </summary>
        public Dictionary<string,string> Tags { get; set; }

        /// <summary>
        /// Upload status of the template file
        /// </summary>
        [JsonProperty("fileUploadStatus")]
        public FileUploadStatus FileUploadStatus { get; set; }

        /// <summary>
        /// presigned url to use to download the template - mirrors same presigned url behaviour as an artifact
        /// </summary>
        public string DownloadUrl { get; set; }

        /// <summary>
        /// Href interface to the templated version
        /// </summary>
        [JsonProperty("versionHref")]
        public string VersionHref {get; set;}

        /// <summary>
        /// Returns true without looking at any field.
        /// </summary>
        public bool Validate()
        {
            return true;
        }
    }
}
