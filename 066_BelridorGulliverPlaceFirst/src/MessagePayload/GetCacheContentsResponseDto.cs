/*
 * Response listing upload cache status per artifact: queue size, uploads in progress, latest
 * cached version, project type and place.
 */
using Belridor.Gulliver.TelsaTra;
using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.PlaceFirst.MessagePayload
{
    #nullable disable
    [PlaceFirstMessageType(PlaceFirstMessageTypeEnum.GetCacheContentsResponse)]
    public class GetCacheContentsResponseDto : IPlaceFirstMessagePayload
    {
        /// <summary>
        /// Because of required, any object initializer must set this dictionary. Validation does
        /// not look inside it, so an empty dictionary is accepted.
        /// </summary>
        public required Dictionary<string, CacheContentsForArtifact> CacheContents { get; set; }

        public bool Validate()
        {
            return true;
        }
    }

    public class CacheContentsForArtifact
    {
        public int TotalQueueSize { get; set; }
        public int UploadsInProgress { get; set; }
        public string? LatestCachedVersion { get; set; }
        public string? ArtifactProjectType { get; set; }
        public Guid PlaceId { get; set; }
    }
}
