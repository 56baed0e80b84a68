/*
 * Contract for working with the place-first cache: reads cached contents for a message, clears
 * cached or pending uploads, and surveys everything held, keyed by string.
 */
using Belridor.Gulliver.PlaceFirst;
using Belridor.Gulliver.PlaceFirst.MessagePayload;
using System.Collections.Generic;

namespace Belridor.Gulliver.ConnectSyncService
{
    public interface IPlaceFirstCacheService
    {
        PlaceFirstMessageDto GetCacheContents(PlaceFirstMessageDto message);

        PlaceFirstMessageDto ClearCacheOrPendingUpload(PlaceFirstMessageDto message);

        Dictionary<string, CacheContentsForArtifact> SurveyContentsOfCache();
    }
}
