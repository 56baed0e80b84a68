/*
 * Finds the room of a place that holds the project's first processor system, then walks up the
 * area hierarchy to that room's floor. It reads the place's area summaries either through the
 * connect sync service from a local package file or page by page from the cloud area API, as the
 * constructor flag chooses. The first GetAreaAndFloorInfo result is cached for the life of the
 * instance. The static helpers turn an area into a numeric index, taken from the digits in its
 * name or else from its creation-order position among its siblings; the subnet provider uses this
 * index for both floor and room. Most failures are logged and give empty lists or default
 * summaries rather than exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.PlaceFirst.ConnectSyncCommunication;
using Belridor.Gulliver.PlaceFirst.MessagePayload;
using Belridor.Gulliver.TelsaTra.Dto;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.PlaceFirst;

[BelridorLogging]
public partial class PlaceFloorsAndRoomsInfoProvider(bool isLocalPlace)
{
    private readonly bool _isLocalPlace = isLocalPlace;
    /// <summary>
    /// Matches a run of digits, optionally followed by a dot and more digits; only the match test
    /// uses it, not the value extraction.
    /// </summary>
    private const string numberPattern = @"\d+(\.\d+)?";
    /// <summary>
    /// Null until the first GetAreaAndFloorInfo call. Once set it is never cleared, so default
    /// results from a failed fetch are also reused on every later call.
    /// </summary>
    private (AreaSummaryDTO roomAreaSummaryDTO, AreaSummaryDTO floorAreaSummaryDTO, IEnumerable<AreaSummaryDTO> areaSummaries)? cachedResults;

    private static ILogger<PlaceFloorsAndRoomsInfoProvider> Log => BelridorLogging<PlaceFloorsAndRoomsInfoProvider>.Log;

    /// <summary>
    /// Gets floor and room area summaries.
    /// </summary>
    /// <returns></returns>
    public (AreaSummaryDTO roomAreaSummaryDTO, AreaSummaryDTO floorAreaSummaryDTO, IEnumerable<AreaSummaryDTO> areaSummaries) GetAreaAndFloorInfo()
    {
        if (cachedResults != null)
        {
            return ((AreaSummaryDTO roomAreaSummaryDTO, AreaSummaryDTO floorAreaSummaryDTO, IEnumerable<AreaSummaryDTO> areaSummaries))cachedResults;
        }
        
        var areaSummaryInfo = GetAreaAndFloorInfoPrivate();
        cachedResults = areaSummaryInfo;
        return areaSummaryInfo;
    }

    /// <summary>
    /// Gets the numeric index directly from the area name if it exists, otherwise uses the sort order of the area among the other sibling areas.
    /// </summary>
    /// <param name="area"></param>
    /// <param name="allAreas"></param>
    /// <returns></returns>
    public static int GetNumericIndexFromAreaSummaryDTO(AreaSummaryDTO area, IEnumerable<AreaSummaryDTO> allAreas)
    {
        // A name with any digits always wins over sibling order. For example, "Floor 3" gives 3
        // without looking at allAreas.
        if (HasNumericValue(area.Name))
        {
            // This can still be -1 when the digits overflow Int32, and the subnet provider treats
            // -1 as no index.
            int numericIndex = GetNumericValueFromName(area.Name);
            Log.LogInformation("Numeric index for area: {areaName}, Using numeric value from area name: {numericIndex}", area.Name, numericIndex);
            return numericIndex;
        }

        // Siblings are areas with the same Parent, so top-level floors (Parent null) are ranked
        // among each other. The first-created sibling gets 0. FindIndex gives -1 when the area is
        // not in allAreas, for example after a failed fetch left the list empty.
        var sortedAreas = allAreas.Where(a => a.Parent == area.Parent).OrderBy(a => a.CreatedDate).ToList();
        // if it has no numeric value, use the sort order
        int sortedIndex = sortedAreas.FindIndex(a => a.Id == area.Id);
        Log.LogInformation("Numeric index for area: {areaName}, Using sort order: {numericIndex}", area.Name, sortedIndex);
        return sortedIndex;
    }

    /// <summary>
    /// Returns true if there is a numeric value in the name
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public static bool HasNumericValue(string name)
    {
        // Null or empty names count as having no number, so the regex never sees null.
        if (string.IsNullOrEmpty(name))
        {
            return false;
        }

        Regex regex = NumberRegex();
        // Any digit anywhere counts, so "Room A2" uses its name while "Lobby" falls back to sort
        // order.
        return regex.IsMatch(name);
    }

    /// <summary>
    /// Extracts numeric values from name, returns -1 upon failure to parse
    /// Notes:
    /// - Returns -1 if no digits are found or if the resulting digit string is not a valid Int32 (e.g. too large).
    /// - Does not handle negative signs, decimal points, or localized numeral systems.
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public static int GetNumericValueFromName(string name)
    {
        // Every non-digit is stripped, so all digit groups are joined: "Floor 2.5" becomes 25 and
        // "B1-R3" becomes 13.
        Regex onlyDigitsREgex = new Regex(@"\D", RegexOptions.NonBacktracking);

        // Remove all non-digit characters
        string result = onlyDigitsREgex.Replace(name, "");
        // TryParse fails on an empty string or on more digits than Int32 holds, and both cases
        // give -1.
        if (Int32.TryParse(result, out int value))
        {
            return value;
        }
        
        return -1;
    }
    /// <summary>
    /// Backed by the GeneratedRegex attribute with numberPattern; HasNumericValue is its only
    /// caller here.
    /// </summary>
    [GeneratedRegex(numberPattern)]
    public static partial Regex NumberRegex();
    
    /// <summary>
    /// Fetches the area summaries of the place, either from the local place file or from the cloud, and determines the room
    /// that holds the project's system and the floor that room belongs to.
    /// </summary>
    private (AreaSummaryDTO roomAreaSummaryDTO, AreaSummaryDTO floorAreaSummaryDTO, IEnumerable<AreaSummaryDTO> areaSummaries) GetAreaAndFloorInfoPrivate()
    {
        // These lines run before the try block, so exceptions from fetching the project or
        // indexing its systems reach the caller. Only the first processor system's cloud id is
        // used to find the room.
        var project = Project.Fetch();
        Guid? systemClusterId = project.AllProcessorSystems[0].GetCloudSyncableObjectDetails().CloudObjectId;
        Guid? placeId = project.PlaceIntegrationDetails.PlaceId;
        AreaSummaryDTO roomAreaSummaryDTO = new AreaSummaryDTO();
        AreaSummaryDTO floorAreaSummaryDTO = new AreaSummaryDTO();
        IEnumerable<AreaSummaryDTO> areaSummaries = Array.Empty<AreaSummaryDTO>();
        try
        {
            // Without both ids nothing is fetched, and the method returns two new default
            // summaries and an empty list.
            if (systemClusterId != null && placeId != null)
            {
                if (_isLocalPlace)
                {
                    areaSummaries = GetPlaceAreasFromLocalFile((Guid)placeId);
                }
                else
                {
                    areaSummaries = GetPlaceAreasFromCloud((Guid)placeId);
                }

                // First throws when no area carries this cluster id. The catch below then leaves
                // both summaries at their defaults, while areaSummaries keeps the fetched list.
                roomAreaSummaryDTO = areaSummaries.First(area => area.SystemClusterId == systemClusterId);
                floorAreaSummaryDTO = GetFloor(roomAreaSummaryDTO, areaSummaries);
                
            }
            else
            {
                Log.LogWarning("project file does not any systemId");
            }
        }
        catch (Exception ex)
        {
            Log.LogError(ex, "Error occured while fetching the floorName and roomName");
        }

        Log.LogInformation("FloorName: {FloorName}, floorAreaId: {FloorId} and RoomName: {RoomName} from local place file: {LocalPlacePackagePath}",floorAreaSummaryDTO.Name,floorAreaSummaryDTO.Id,
            roomAreaSummaryDTO.Name,
            PlaceImportUIService.LocalPlacePackagePath);
        return (roomAreaSummaryDTO, floorAreaSummaryDTO, areaSummaries);
    }

    /// <summary>
    /// Uses the belridor cloud api provider to fetch and return all the area summaries registered to the specified placeId
    /// </summary>
    /// <param name="placeId"></param>
    /// <returns></returns>
    private IEnumerable<AreaSummaryDTO> GetPlaceAreasFromCloud(Guid placeId)
    {
        IAreaAPIService areaApiService;
        List<AreaSummaryDTO> areaSummaryDTOs = new List<AreaSummaryDTO>();

        Log.LogDebug("Fetching area summaries from the cloud");
        try
        {
            areaApiService = TelsaTraContainer.GetAreaService();
            // Pages are gathered on a pool thread, and Wait blocks the caller until the last page
            // arrives. An exception inside reaches the catch wrapped in an AggregateException, and
            // the pages already added are still returned.
            Task.Run(() =>
            {
                // An empty token requests the first page. The loop ends when the service returns a
                // null, empty or whitespace token.
                string continuationToken = string.Empty;
                do
                {
                    var result = areaApiService.GetAreaSummarysWithPagination(placeId, continuationToken).Result;
                    continuationToken = result.ContinuationToken;
                    areaSummaryDTOs.AddRange(result.Items);
                } while (!string.IsNullOrWhiteSpace(continuationToken));
            }).Wait();
        }
        catch (Exception ex)
        {
            Log.LogError(ex, "Error occured while all areas for placeId {PlaceId}", placeId);
        }

        return areaSummaryDTOs;
    }

    /// <summary>
    /// Uses the connect sync service to fetch areas from a local file
    /// </summary>
    /// <param name="placeId"></param>
    /// <returns>all the area summaries in the given place file</returns>
    private IEnumerable<AreaSummaryDTO> GetPlaceAreasFromLocalFile(Guid placeId)
    {
        string packagePath = PlaceImportUIService.LocalPlacePackagePath;
        string response = string.Empty;
        List<AreaSummaryDTO> areaSummaryDTOs = new List<AreaSummaryDTO>();

        Log.LogDebug("Fetching area summaries from local file");
        try
        {
            // Without a package path no request is sent and an empty list is returned.
            if (string.IsNullOrWhiteSpace(packagePath))
            {
                Log.LogWarning("GetPlaceAreasFromLocalFile | Cannot get areasuammries for local file: {FilePath} and placeId: {PlaceId}", packagePath, placeId);
                return areaSummaryDTOs;
            }

            PlaceFirstMessageDto message = new PlaceFirstMessageDto()
            {
                MessageType = PlaceFirstMessageTypeEnum.ImportTemplatedAreasRequest.ToString(),
                Payload = new ImportPlaceChildDetailsRequestDto()
                {
                    PlaceID = placeId,
                    PackagePath = packagePath
                }
            };

            var guiToConnectSyncCommunicationService = PlaceFirstServicesContainer.GetService<IGuiToConnectSyncServiceCommunicationService>();
            // Blocks the caller until the connect sync service replies or the 300000 timeout
            // passes. The raw reply stays in response for the log at the end.
            Task.Run(() =>
            {
                response = guiToConnectSyncCommunicationService
                    .SendRequestAndGetResponse(message, timeoutMilliseconds: 300000,
                        logLevel: LogLevel.Information).Result;
            }).Wait();

            // If the reply fails to parse, its payload is not an ImportTemplatedAreasResponse, or
            // Items is null, the list stays empty. Otherwise the payload's own list is returned.
            if (PlaceFirstMessageDto.TryParse(response, out PlaceFirstMessageDto responseDto, typeof(ImportTemplatedAreasResponse))
                && responseDto.Payload is ImportTemplatedAreasResponse payload)
            {
                if (payload.Items != null)
                {
                    areaSummaryDTOs = payload.Items;
                }
            }
        }
        catch (Exception ex)
        {
            Log.LogError(ex, "Error occured while fetching the floorName and roomName from local file: {FilePath}", packagePath);
        }

        Log.LogInformation("GetPlaceAreasFromLocalFile: area summary: {Response}", response);
        return areaSummaryDTOs;
    }

    /// <summary>
    /// Gets the floor the supplied room is a part of. If the supplied room AreaSummaryDTO is the floor it will return itself.
    /// </summary>
    /// <param name="roomAreaSummaryDTO"></param>
    /// <param name="areaSummaries">List of all area summaries in the place</param>
    /// <returns></returns>
    private AreaSummaryDTO GetFloor(AreaSummaryDTO roomAreaSummaryDTO, IEnumerable<AreaSummaryDTO> areaSummaries)
    {
        // Follows Parent ids until it reaches an area with no parent, so an area without a parent
        // is its own floor. For example, room R with Parent Z, where Z has Parent F and F has
        // none, gives F. First throws if a Parent id is missing from the list, and
        // GetAreaAndFloorInfoPrivate's catch handles that.
        AreaSummaryDTO currentAreaSummary = roomAreaSummaryDTO;
        // traverse up to top level until top level is reached
        while (currentAreaSummary.Parent != null)
        {
            currentAreaSummary = areaSummaries.First(area => area.Id == currentAreaSummary.Parent);
        }
        
        return currentAreaSummary;
    }
}
