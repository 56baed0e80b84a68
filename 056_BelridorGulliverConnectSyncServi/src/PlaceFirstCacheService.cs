/*
 * Answers cache requests by reading the queues of the shared "Save" request group. A survey walks
 * every queue in that group, keeps only save requests, and builds one summary per artifact ID with
 * project type, place, queue size, uploads in progress and last cached version. A clear request
 * maps each artifact ID to its pending GUI GUID and finds the queue keyed by that GUID. It then
 * marks the matching requests as cancelled in place and, if any were marked, starts uploading
 * pending files again. Nothing is removed from the queues here; only request status changes.
 */
using Belridor.Gulliver.ConnectSyncService.DI;
using Belridor.Gulliver.ConnectSyncService.PlaceFirstCommunication;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.PlaceFirst;
using Belridor.Gulliver.PlaceFirst.MessagePayload;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.ConnectSyncService;

/// <summary>
/// Implementation of message processing related to PlaceFirst cache requests.
/// </summary>
[BelridorLogging]
public class PlaceFirstCacheService : IPlaceFirstCacheService
{
    /// <summary>
    /// The same group object other callers reach through key "Save", since GetInstance returns one
    /// object per key; every instance of this service reads it.
    /// </summary>
    private readonly RequestGroupService groupServiceForUpload = RequestGroupService.GetInstance(key: "Save");

    /// <summary>
    /// Builds the response DTO for a <see cref="PlaceFirstMessageTypeEnum.GetCacheContentsRequest"/> message.
    /// </summary>
    /// <param name="message">The request message to build a response for.</param>
    /// <returns>PlaceFirstMessageDto response DTO containing contents of cache.</returns>
    public PlaceFirstMessageDto GetCacheContents(PlaceFirstMessageDto message)
    {
        // Echoes the request ID so the caller can pair the response with its request; the survey
        // reflects the queues at the moment the response is built.
        return new PlaceFirstMessageDto
        {
            MessageType = PlaceFirstMessageTypeEnum.GetCacheContentsResponse.ToString(),
            ID = message.ID,
            Payload = new GetCacheContentsResponseDto
            {
                CacheContents = SurveyContentsOfCache()
            }
        };
    }

    /// <summary>
    /// Creates a dictionary describing what a cache contains at the time the method is called.
    /// </summary>
    /// <returns>Dictionary of artifact ID to a class describing their cache contents.</returns>
    public Dictionary<string, CacheContentsForArtifact> SurveyContentsOfCache()
    {
        // Keyed by artifact ID; a queue that yields no artifact ID contributes nothing.
        var contentsPerArtifactIdFromAllQueues = new Dictionary<string, CacheContentsForArtifact>();

        // Each queue is treated as belonging to one artifact, and its members are summarised into
        // a single CacheContentsForArtifact.
        foreach (var (_, queueForArtifact) in groupServiceForUpload.GetGroupQueueMembers())
        {
            // Set by RecordValidArtifactInfo through ref, so the last request in the queue with a
            // non-empty artifact ID decides the key.
            string? artifactId = null;
            var contentsForThisArtifact = new CacheContentsForArtifact();

            queueForArtifact.GetMembers().ForEach(request =>
            {
                // Payloads that are not CommonSaveRequestDto are skipped entirely and do not count
                // toward TotalQueueSize; return only ends this lambda call.
                if (request.PlaceFirstMessageDto.Payload is not CommonSaveRequestDto commonSaveRequestDto)
                {
                    return;
                }

                RecordValidArtifactInfo(contentsForThisArtifact: contentsForThisArtifact,
                                        commonSaveRequestDto: commonSaveRequestDto,
                                        artifactId: ref artifactId);

                // Example: members A (a CommonSaveRequestDto that is not a
                // SaveArtifactRequestDto), B (an artifact save that includes an upload) and C (an
                // artifact save that includes caching, version 4) give TotalQueueSize 3,
                // UploadsInProgress 1 and LatestCachedVersion 4.
                IncrementCountersAsAppropriate(contentsForThisArtifact: contentsForThisArtifact,
                                               commonSaveRequestDto: commonSaveRequestDto);
            });

            // When two queues report the same artifact ID, the first summary added is kept and the
            // later one is only logged as a warning.
            if (!string.IsNullOrEmpty(artifactId) && !contentsPerArtifactIdFromAllQueues.TryAdd(artifactId, contentsForThisArtifact))
            {
                Log.LogWarning("Could not add data for artifact ID {ArtifactId} to {MessageType}; existing data includes: {CacheContents}",
                               artifactId, PlaceFirstMessageTypeEnum.GetCacheContentsResponse, contentsPerArtifactIdFromAllQueues);
            }
        }

        return contentsPerArtifactIdFromAllQueues;
    }

    /// <summary>
    /// Copies only non-empty values, so a later request overwrites earlier values, but an empty
    /// project type or a Guid.Empty place never clears them.
    /// </summary>
    private static void RecordValidArtifactInfo(CacheContentsForArtifact contentsForThisArtifact,
                                                CommonSaveRequestDto commonSaveRequestDto, ref string? artifactId)
    {
        var artifactIdFromRequest = commonSaveRequestDto.ArtifactId.ToString();
        if (!string.IsNullOrEmpty(artifactIdFromRequest))
        {
            artifactId = artifactIdFromRequest;
        }

        var artifactProjectTypeFromRequest = commonSaveRequestDto.ArtifactProjectType;
        if (!string.IsNullOrEmpty(artifactProjectTypeFromRequest))
        {
            contentsForThisArtifact.ArtifactProjectType = artifactProjectTypeFromRequest;
        }

        var placeIdFromRequest = commonSaveRequestDto.PlaceId;
        if (placeIdFromRequest != Guid.Empty)
        {
            contentsForThisArtifact.PlaceId = placeIdFromRequest;
        }
    }

    private static void IncrementCountersAsAppropriate(CacheContentsForArtifact contentsForThisArtifact,
                                                       CommonSaveRequestDto commonSaveRequestDto)
    {
        // Every save request counts toward the queue size, whether or not it is an artifact save.
        ++contentsForThisArtifact.TotalQueueSize;

        // Only a SaveArtifactRequestDto can add to the upload count or set the cached version;
        // other save types stop here.
        if (commonSaveRequestDto is not SaveArtifactRequestDto saveArtifactRequestDto)
        {
            return;
        }

        if (PlaceFirstUtilities.RequestIncludesUpload(saveArtifactRequestDto))
        {
            ++contentsForThisArtifact.UploadsInProgress;
        }

        // One request can count both as an upload and as a cached version; the version kept is the
        // one from the last caching request in member order.
        if (PlaceFirstUtilities.RequestIncludesCache(saveArtifactRequestDto))
        {
            contentsForThisArtifact.LatestCachedVersion = saveArtifactRequestDto.ArtifactVersion;
        }
    }

    /// <summary>
    /// Builds the response DTO for a <see cref="PlaceFirstMessageTypeEnum.PlaceFirstClearCacheOrPendingUploadRequest"/> message.
    /// </summary>
    /// <param name="message">The request message to clear the cache for.</param>
    /// <returns>PlaceFirstMessageDto response DTO.</returns>
    public PlaceFirstMessageDto ClearCacheOrPendingUpload(PlaceFirstMessageDto message)
    {
        // Every path that does not throw returns null, so no response DTO is built; a payload of
        // any other type throws ArgumentException.
        if (message.Payload is not ClearCacheOrPendingUploadRequestDto clearCacheOrPendingUploadRequestDto)
        {
            throw new ArgumentException("ClearCacheOrPendingUpload message had an invalid body");
        }

        var clearPendingUploads = clearCacheOrPendingUploadRequestDto.ClearPendingUploads;
        var clearCache = clearCacheOrPendingUploadRequestDto.ClearCache;

        // IDs that do not parse, have no pending GUI GUID or have no queue become null, and OfType
        // drops them. The Where reads as (clearCache and cache-only) or (clearPendingUploads and
        // upload). Select(MarkAsCancelled) is lazy, so Count is what actually runs the marking.
        // Example: a queue holding one cache-only request and two uploads, with only ClearCache
        // set, marks one request.
        var markedForDeletionCount = clearCacheOrPendingUploadRequestDto.ArtifactIds
                                     .Select(GetGuiGuidForArtifactId)
                                     .Select(GetQueueForGuiGuid)
                                     .OfType<IQueueRequestProcessor>()
                                     .SelectMany(queue => queue.GetMembers())
                                     .Where(request => clearCache && RequestIsConsideredCacheOnly(request)
                                                       || clearPendingUploads && RequestIsConsideredUpload(request))
                                     .Select(MarkAsCancelled)
                                     .Count();

        // Upload is restarted only when something was marked; with zero marked requests nothing
        // further happens.
        if (markedForDeletionCount > 0)
        {
            Log.LogInformation("Offline Places | {MessageType} request marked request(s) as canceled, so starting upload pending files to clean them up.",
                               nameof(ClearCacheOrPendingUpload));

            PlaceFirstCommonUploadService.UploadPendingFiles();
        }

        return null;
    }

    /// <summary>
    /// Gives null for text that is not a GUID, or when the upload service has no pending GUI GUID
    /// for the artifact; a non-empty pending value that is not in GUID format makes the Guid
    /// constructor throw, and ClearCacheOrPendingUpload does not catch that.
    /// </summary>
    private static Guid? GetGuiGuidForArtifactId(string artifactIdAsString)
    {
        if (!Guid.TryParse(artifactIdAsString, out var artifactId))
        {
            return null;
        }

        var pendingRequestGuiGuid = PlaceFirstUploadService.GetPendingRequestGuiGuid(artifactId);

        if (string.IsNullOrEmpty(pendingRequestGuiGuid))
        {
            return null;
        }

        return new Guid(pendingRequestGuiGuid);
    }

    /// <summary>
    /// Looks up the queue keyed by the delimiter-stripped GUID in a fresh snapshot of the group;
    /// GetValueOrDefault gives null when no queue has that key.
    /// </summary>
    private IQueueRequestProcessor? GetQueueForGuiGuid(Guid? guiGuid)
    {
        return groupServiceForUpload.GetGroupQueueMembers().GetValueOrDefault(PlaceFirstUtilities.StripDelimiters(guiGuid));
    }

    /// <summary>
    /// True only for artifact saves whose Action is CannotBeSavedSoOnlyCache; other save types
    /// never count as cache-only.
    /// </summary>
    private static bool RequestIsConsideredCacheOnly(SyncServiceRequest request)
    {
        return request.PlaceFirstMessageDto.Payload is SaveArtifactRequestDto
        {
            Action: SaveArtifactRequestAction.RegisterInCache
        };
    }

    /// <summary>
    /// Any save request other than a SaveArtifactRequestDto counts as an upload, an artifact save
    /// counts only when RequestIncludesUpload says so, and a payload that is not a save is never an
    /// upload.
    /// </summary>
    private static bool RequestIsConsideredUpload(SyncServiceRequest request)
    {
        return request.PlaceFirstMessageDto.Payload is CommonSaveRequestDto &&
               (request.PlaceFirstMessageDto.Payload is not SaveArtifactRequestDto saveArtifactRequestDto || PlaceFirstUtilities.RequestIncludesUpload(saveArtifactRequestDto));
    }

    /// <summary>
    /// Changes only the status, so the request stays in its queue; returning true lets it sit
    /// inside the Select chain and be counted.
    /// </summary>
    private static bool MarkAsCancelled(SyncServiceRequest request)
    {
        Log.LogInformation("Offline Places | Marking request ID: {RequestId} as cancelled due to {MessageType} request: {RequestData}",
                           request.PlaceFirstMessageDto.ID, nameof(ClearCacheOrPendingUpload),
                           JsonConvert.SerializeObject(request.PlaceFirstMessageDto));

        request.RequestStatus = RequestStatus.Cancelled;

        return true;
    }

    /// <summary>
    /// Resolved from BelridorLogging on every access.
    /// </summary>
    private static ILogger<PlaceFirstCacheService> Log => BelridorLogging<PlaceFirstCacheService>.Log;
}
