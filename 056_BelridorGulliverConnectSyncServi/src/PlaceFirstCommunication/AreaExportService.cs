/*
 * Exports the areas of one place into PlaceCache.sqlite in the given folder and reports an
 * ExportResult per exported area. Export loads all areas through IPlaceExportCache and checks each
 * with IsAreaValid. For a valid area it records a result entry, inserts the area into SQLite, then
 * marks that entry succeeded or failed. Invalid areas are skipped and get no entry. All
 * asynchronous calls are waited on synchronously, so Export blocks until every area is handled.
 */
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using Belridor.Gulliver.ConnectSyncService.DI;
using Belridor.Gulliver.ConnectSyncService.ExportService;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.TelsaTra.Dto;
using Belridor.Gulliver.PlaceFirst.MessagePayload;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace Belridor.Gulliver.ConnectSyncService.PlaceFirstCommunication;

/// <summary>
/// Class to handle all the functionality related to the Place First Communications for Export use case
/// </summary>
[BelridorLogging]
public class AreaExportService : IPlaceChildExportService
{
    public AreaExportService(IPlaceExportCache exportCache)
    {
        this.exportCache = exportCache;
        // The results dictionary lives as long as the instance and is not cleared here. On a
        // second Export, an area already present keeps its earlier entry, whose status is then
        // updated.
        this.ExportResults = new ConcurrentDictionary<Guid, ExportResult>();
    }

    #region Public Methods

    /// <summary>
    /// Get All AreaDtos from CloudAPI and populates File
    /// </summary>
    /// <param name="placeId">Place id.</param>
    /// <param name="path">Folder of the place cache file.</param>
    public ConcurrentDictionary<Guid, ExportResult> Export(Guid placeId, string path)
    {
        var dbPath = Path.Combine(path, "PlaceCache.sqlite");
        // Blocks on the area lookup; an exception from GetAllAreas surfaces wrapped in an
        // AggregateException from .Result.
        var areaSummaryDTOs = exportCache.GetAllAreas(placeId).Result;
        // The CloudEntityType attribute on AreaSummaryDTO gives the entity type stored in every
        // result; if the attribute is absent, EntityType stays null.
        var areaSummaryDto = (CloudEntityTypeAttribute)typeof(TelsaTra.Dto.AreaSummaryDTO).GetCustomAttribute(typeof(CloudEntityTypeAttribute));

        foreach (var areaSummaryDTO in areaSummaryDTOs)
        {
            // Each check runs on the thread pool and is waited on, so areas are validated one at a
            // time.
            bool isAreaValid = Task.Run(async () => await IsAreaValid(areaSummaryDTO)).Result;
            if (!isAreaValid)
            {
                Log.LogInformation("Place Export | Skipped export area as it is not valid {AreaId}", areaSummaryDTO.Id);
                continue;
            }

            // Added ExportResults in ConcurrentDictionary by default. This class would capture errorInformation if present or it will be set to (default) error as 'No Error' 
            ExportResults.TryAdd(
                Guid.Parse(areaSummaryDTO.Id),
                new ExportResult()
                {
                    EntityType = areaSummaryDto?.CloudEntityType,
                    EntityId = areaSummaryDTO.Id,
                    EntityName = areaSummaryDTO.Name
                });

            // The result entry exists before the write, so a failed write can amend it in place.
            if (WriteAreaDataInCacheFile(areaSummaryDTO, dbPath))
            {
                SetExportStatus(areaSummaryDTO, true);
            }
            else
            {
                Log.LogError("Place Export | Unable to export Area data in cache file for {AreaId}. This Area will not be exported.", areaSummaryDTO.Id);
                // If data insertion fails, set the export status to false
                if (ExportResults.TryGetValue(Guid.Parse(areaSummaryDTO.Id), out var exportResult))
                {
                    // The error code and false status are set on the same entry object that the
                    // returned dictionary holds.
                    exportResult.ErrorInformation = new ErrorInformation()
                    {
                        Code = "PlaceCacheWriteFailed"
                    };
                    exportResult.ExportStatus = false;
                }
            }
        }

        return ExportResults;
    }

    #endregion Public Methods

    #region Private Methods

    /// <summary>
    /// Writes the Area Dto into the place cache database.
    /// </summary>
    /// <param name="areaSummaryDTO">
    /// AreaSummaryDTO Object from Cloud API
    /// </param>
    /// <param name="dbPath">Path of the cache database</param>
    /// <returns>Success or Failure</returns>
    private static bool WriteAreaDataInCacheFile(AreaSummaryDTO areaSummaryDTO, string dbPath)
    {
        var res = false;

        try
        {
            // If InsertAsync throws, res stays false. Any exception, including the
            // AggregateException from .Result, is logged and swallowed so one area's failure does
            // not stop the loop.
            res = ConnectSyncServicesContainer.GetSqliteDbAccessService(dbPath).InsertAsync(areaSummaryDTO).Result;
            Log.LogInformation("Place Export | Area data for Area id: {AreaId} successfully written in cache file.", areaSummaryDTO.Id);
        }
        catch (Exception exception)
        {
            Log.LogError(exception, "Place Export | An error occurred while writing Area data for Area id: {AreaId} in cache file.", areaSummaryDTO.Id);
        }
        return res;
    }

    /// <summary>
    /// Sets the export status for the area ID in the export results dictionary.
    /// </summary>
    /// <param name="areaSummaryDTO">All area id in dealer view</param>
    /// <param name="status"></param>
    private void SetExportStatus(AreaSummaryDTO areaSummaryDTO, bool status)
    {
        // Export adds the entry before the write, so this lookup normally succeeds; otherwise
        // nothing changes and the log shows a null status.
        if (ExportResults.TryGetValue(Guid.Parse(areaSummaryDTO.Id), out var exportResult))
        {
            exportResult.ExportStatus = status;
        }

        Log.LogInformation("Place Export | Area ID {AreaId} | Set export status to {ExportStatus}", areaSummaryDTO.Id, exportResult?.ExportStatus);
    }

    /// <summary>
    /// Returns if the area area is valid or not to indicate the status
    /// </summary>
    /// <param name="areaSummaryDTO">AreaSummaryDTO object from Cloud API</param>
    /// <returns>True when NO problem found, false when a problem found</returns>
    private async Task<bool> IsAreaValid(AreaSummaryDTO areaSummaryDTO)
    {
        // Rejecting ids that do not parse keeps the later Guid.Parse calls in Export and
        // SetExportStatus from throwing.
        if (!Guid.TryParse(areaSummaryDTO.Id, out Guid areaId))
        {
            return false;
        }
        // Only process if it is a template system.
        return areaSummaryDTO.SystemClusterId is null || await exportCache.IsTemplateSystemValid((Guid)areaSummaryDTO.SystemClusterId);
    }

    #endregion Private Methods

    #region Private Objects

    /// <summary>
    /// Keyed by the parsed area Guid; Export returns this same instance, not a copy.
    /// </summary>
    private readonly ConcurrentDictionary<Guid, ExportResult> ExportResults;

    /// <summary>
    /// Logger object
    /// </summary>
    private static ILogger<AreaExportService> Log => BelridorLogging<AreaExportService>.Log;
    /// <summary>
    /// Shared cache for areas, templates, systems and versions, supplied by the constructor.
    /// </summary>
    private IPlaceExportCache exportCache;
    #endregion Private Objects
}
