/*
 * Fetches a place's details from the cloud and keeps the last result in a static field shared by
 * every caller, so later calls can reuse it; Cleanup clears that cache.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.TelsaTra;
using Microsoft.Extensions.Logging;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Belridor.Gulliver.BelteVan.Utilities
{

    [BelridorLogging]
    public static class PlaceApiHelper
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        private static ShareableDto<PlaceDto> projectPlaceDto = null;

        public static void Cleanup()
        {
            projectPlaceDto = null;
        }

        public static async Task<ShareableDto<PlaceDto>> GetPlaceDetailsFromCloud(Guid placeId,
             CancellationToken cancellationToken, bool forceRefresh = true)
        {
            // With forceRefresh false, any cached value is returned whatever placeId is passed,
            // even if it was fetched for another place.
            if (forceRefresh || projectPlaceDto is null)
            {
                try
                {
                    projectPlaceDto = await TelsaTraContainer.GetPlaceApiService().GetPlaceAsync(placeId, new ShareClaimCodeDTO
                    {
                        Passcode = null
                    }, cancellationToken);
                }
                catch (Exception ex)
                {
                    // On failure the error is only logged, and the previously cached value,
                    // possibly null, is returned instead of an exception.
                    Log.LogError(ex, "Place-first | Unable to retrieve place details from cloud. {Message}", ex.Message);
                }
            }
            return projectPlaceDto;
        }

    }
}
