/*
 * Returns the PlaceDto for a given place id from an exported package, wrapped in an ExportedPlace
 * message carrying the request ID. Before reading, it makes sure the cache database inside the
 * unzipped package has gone through the local export converter. A blank path, a failed conversion
 * or any exception all give null.
 */
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.PlaceFirst;
using System;
using Belridor.Gulliver.ConnectSyncService.DI;
using Belridor.Gulliver.ConnectSyncService.Infrastructure.CachingFramework;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.TelsaTra.Dto;
using Microsoft.Extensions.Logging;
using System.IO;

namespace Belridor.Gulliver.ConnectSyncService.PlaceFirstCommunication
{
    [BelridorLogging]
    public class PlaceImportService : IPlaceImportService
    {
        private class LogT { }
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        public PlaceFirstMessageDto GetPlaceInfo(string packagePath, Guid placeId, string requestId)
        {
            PlaceFirstMessageDto result = null;
            try
            {
                if (!string.IsNullOrWhiteSpace(packagePath))
                {
                    // A false result from the conversion stops the import before any place data is
                    // read.
                    if (!RunConversionIfNeeded(packagePath))
                        return null;

                    result = new PlaceFirstMessageDto
                    {
                        ID = requestId,
                        MessageType = PlaceFirstMessageTypeEnum.ExportedPlace.ToString(),
                        Payload = LocalPackageDataService.GetEntityFromPackage<PlaceDto>(packagePath, placeId)
                    };
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Place Import | {RequestId} | Unable to import the place details", requestId);
            }

            return result;
        }

        private bool RunConversionIfNeeded(string packagePath)
        {
            // Looks for PlaceCache.sqlite at the root of the unzipped package, the same file name
            // the template export writes.
            var unzippedPackagePath = LocalPackageCachingService.GetInstance(packagePath).GetUnzippedPackagePath();
            var cachedDbPath = Path.Combine(unzippedPackagePath, "PlaceCache.sqlite");
            // The converter is built for that database path, and its result decides whether the
            // package can be read.
            return ConnectSyncServicesContainer.GetMyRoomLocalExportConverter(cachedDbPath).ConvertIfNeeded();
        }
    }
}
