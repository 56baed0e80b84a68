/*
 * Caches cloud lookups for one place export. Areas, templates and templated systems are read page
 * by page through the cloud API services. Single templates, templated systems and latest artifact
 * versions are fetched on demand and kept in concurrent dictionaries. The validity checks chain
 * these lookups: first the templated system, then its template, then the latest version of the
 * template's project database artifact. Repeated questions about the same item therefore reuse the
 * cached answer. Artifact versions that the cloud reports as not found are cached as null, which
 * the checks read as invalid, and Clear empties all four caches.
 */
using System.Collections.Concurrent;
using System.Threading;
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.TelsaTra.Dto;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace Belridor.Gulliver.ConnectSyncService.ExportService;

/// <summary>
/// Place Export Cache.
/// </summary>
[BelridorLogging]
public class PlaceExportCache: IPlaceExportCache
{
    // Key - TemplatedSystemId (Cluster Id)
    private ConcurrentDictionary<Guid, TemplatedSystemDTO> templatedSystemCache = new();

    // True once GetAllTemplatedSystems has filled templatedSystemCache with every system of the place.
    private volatile bool allTemplatedSystemsLoaded;

    /// <summary>
    /// Gets the templated system.
    /// </summary>
    /// <param name="systemId"></param>
    /// <returns></returns>
    public async Task<TemplatedSystemDTO> GetTemplatedSystem(Guid systemId)
    {
        // A hit may come from the bulk load in GetAllTemplatedSystems or from an earlier single
        // lookup.
        if (templatedSystemCache.TryGetValue(systemId, out var templatedSystemDto))
        {
            return templatedSystemDto;
        }

        // On a miss the system is fetched with no cancellation. TryAdd keeps whichever entry was
        // stored first if another caller added the same id meanwhile. A null result is stored too,
        // so IsTemplateSystemValid sees null again without another request.
        templatedSystemDto = await TemplatedProjectCommonService.GetTemplatedSystemFromCloudAsync(systemId, CancellationToken.None);
        templatedSystemCache.TryAdd(systemId, templatedSystemDto);
        Log.LogInformation("Place Export | Get Template System from cloud {SystemId}", systemId);
        return templatedSystemDto;
    }

    // Key - ProjectDatabaseArtifactId (Artifact Id)
    private readonly ConcurrentDictionary<Guid, TemplateArtifactVersionResponseDto> artifactVersionCache = new();

    /// <summary>
    /// Get Template.
    /// </summary>
    /// <param name="templateId">Template id.</param>
    /// <param name="placeId">Place id.</param>
    /// <returns></returns>
    public async Task<TemplateResponseDto> GetTemplate(Guid templateId, Guid placeId)
    {
        // GetTemplate and GetAllTemplates share templateCache: GetTemplate reuses a template loaded
        // by either path, while GetAllTemplates reuses the cache only after its own full load.
        if (templateCache.TryGetValue(templateId, out var templateResponseDto))
        {
            return templateResponseDto;
        }

        // placeId only addresses the cloud request; the cache key is templateId alone.
        templateResponseDto = await GetTemplateFromCloud(placeId, templateId, CancellationToken.None);
        templateCache.TryAdd(templateId, templateResponseDto);
        Log.LogInformation("Place Export | Get Template from cloud {TemplateId}", templateId);
        return templateResponseDto;
    }

    /// <summary>
    /// Keyed by the area id string as the cloud returns it; GetAllAreas replaces it wholesale
    /// rather than filling it item by item.
    /// </summary>
    private ConcurrentDictionary<string, AreaSummaryDTO> areaCache = new();

    /// <summary>
    /// Gets all area ids for place id from DTDT area service.
    /// </summary>
    /// <param name="placeId"></param>
    /// <returns></returns>
    public async Task<IEnumerable<AreaSummaryDTO>> GetAllAreas(Guid placeId)
    {
        // Any cached area returns the cached list without a request. A place with no areas leaves
        // the cache empty, so it is queried again on every call.
        if (areaCache.IsEmpty is false)
        {
            return areaCache.Values;
        }

        try
        {
            var areaSummaryDTOs = new List<AreaSummaryDTO>();
            var areaApiService = TelsaTraContainer.GetAreaService();

            // An empty token asks for the first page, and each response's token requests the next.
            // A null, empty or whitespace token ends the loop. For example, three pages, the last
            // without a token, make three calls and concatenate their items in order.
            var continuationToken = string.Empty;

            do
            {
                Log.LogInformation("Place Export | Making API call to DTDT Area Summary endpoint for {PlaceId} given continuation token: {ContinuationToken}", placeId, continuationToken);
                var pagedArea = await areaApiService.GetAreaSummarysWithPagination(placeId, continuationToken, CancellationToken.None);
                continuationToken = pagedArea.ContinuationToken;
                areaSummaryDTOs.AddRange(pagedArea.Items);
            } while (!string.IsNullOrWhiteSpace(continuationToken));
            Log.LogInformation("Place Export | Area summary received for {AreaCount} areas.", areaSummaryDTOs.Count);
            // ToDictionary throws on a repeated area id, and that exception reaches the catch
            // below. The cache is only replaced after every page has arrived.
            areaCache = new ConcurrentDictionary<string, AreaSummaryDTO>(
                areaSummaryDTOs.ToDictionary(
                    area => area.Id,
                    area => area
                )
            );

            return areaSummaryDTOs;
        }
        catch (Exception e)
        {
            // The failure is logged with the place id and rethrown unchanged, so callers see the
            // original exception.
            Log.LogError(e, "Place Export | Unable to fetch Area Summary data for Place {PlaceId}", placeId);
            throw;
        }
    }

    /// <summary>
    /// Keyed by template id; filled one template at a time by GetTemplate or all at once by
    /// GetAllTemplates.
    /// </summary>
    private ConcurrentDictionary<Guid, TemplateResponseDto> templateCache = new();

    // True once GetAllTemplates has filled templateCache with every template of the place.
    private volatile bool allTemplatesLoaded;

    public async Task<IEnumerable<TemplateResponseDto>> GetAllTemplates(Guid placeId)
    {
        if (allTemplatesLoaded && templateCache.IsEmpty is false)
        {
            return templateCache.Values;
        }

        try
        {
            var templates = new List<TemplateResponseDto>();
            var templateApiService = TelsaTraContainer.GetTemplateApiService();

            var continuationToken = string.Empty;

            do
            {
                Log.LogInformation("Place Export | Making API call to DTDT Template endpoint for {PlaceId} given continuation token: {ContinuationToken}", placeId, continuationToken);
                var pagedTemplate = await templateApiService.GetAllTemplates(placeId, continuationToken, CancellationToken.None);
                continuationToken = pagedTemplate.ContinuationToken;
                templates.AddRange(pagedTemplate.Items);
            } while (!string.IsNullOrWhiteSpace(continuationToken));
            Log.LogInformation("Place Export | Template response data received for {TemplateCount} templates.", templates.Count);
            // A duplicate template id makes ToDictionary throw into the catch below. On success,
            // the new dictionary replaces any single entries added earlier by GetTemplate.
            templateCache = new ConcurrentDictionary<Guid, TemplateResponseDto>(
                templates.ToDictionary(
                    template => template.Id,
                    template => template
                )
            );
            allTemplatesLoaded = true;
            return templates;
        }
        catch (Exception e)
        {
            Log.LogError(e, "Place Export | Unable to fetch Templates for Place {PlaceId}", placeId);
            throw;
        }
    }

    public async Task<IEnumerable<TemplatedSystemDTO>> GetAllTemplatedSystems(Guid placeId)
    {
        if (allTemplatedSystemsLoaded && !templatedSystemCache.IsEmpty)
        {
            return templatedSystemCache.Values;
        }

        try
        {
            var templatedSystems = new List<TemplatedSystemDTO>();
            var templateApiService = TelsaTraContainer.GetTemplatedSystemApiService();

            var continuationToken = string.Empty;

            do
            {
                Log.LogInformation(
                    "Place Export | Making API call to get all Templated systems endpoint for {PlaceId} given continuation token: {ContinuationToken}",
                    placeId, continuationToken);
                var pagedTemplate =
                    await templateApiService.GetAllTemplatedSystemsAsync(placeId, continuationToken,
                        CancellationToken.None);
                continuationToken = pagedTemplate.ContinuationToken;
                templatedSystems.AddRange(pagedTemplate.Items);
            } while (!string.IsNullOrWhiteSpace(continuationToken));

            Log.LogInformation("Place Export | Template system response data received for {TemplateSystemCount} template systems.",
                templatedSystems.Count);

            // Replacing templatedSystemCache lets later GetTemplatedSystem calls for these ids be
            // answered without a request.
            templatedSystemCache = new ConcurrentDictionary<Guid, TemplatedSystemDTO>(
                templatedSystems.ToDictionary(
                    ts => ts.Id,
                    ts => ts
                )
            );
            allTemplatedSystemsLoaded = true;
            return templatedSystems;
        }
        catch (Exception e)
        {
            Log.LogError(e, "Place Export | Unable to fetch Template systems for Place {PlaceId}", placeId);
            throw;
        }
    }

    /// <summary>
    /// Get Artifact latest version from DTDT.
    /// </summary>
    /// <param name="placeId">Place id.</param>
    /// <param name="parentId">Cloud parent id.</param>
    /// <param name="artifactId">Artifact id.</param>
    /// <param name="artifactParent">Status Indicator or Shade Template.</param>
    /// <returns>Artifact Response.</returns>
    public async Task<TemplateArtifactVersionResponseDto> GetLatestVersionForArtifact(
        Guid placeId,
        Guid parentId,
        Guid artifactId,
        IArtifactParent artifactParent)
    {

        // A cached null is also a hit: TryGetValue succeeds and null is returned, so an artifact
        // already reported as having no version is not requested again.
        if (artifactVersionCache.TryGetValue(artifactId, out var artifactResponse))
        {
            return artifactResponse;
        }

        var templatedArtifactApiService = TelsaTraContainer.GetTemplatedArtifactVersionAPIService();

        // Only ServiceRequestFailureException is caught; any other exception propagates to the
        // caller without touching the cache.
        try
        {
            artifactResponse = await templatedArtifactApiService.GetTemplatedArtifactLatestVersionAsync(
                placeId, parentId, artifactId,
                artifactParent, CancellationToken.None);

            // If no version exists, DTDT treats that as an error.
            artifactVersionCache[artifactId] = artifactResponse;

            // The ?. covers a null response, which is still cached under the artifact id.
            Log.LogInformation("Place Export | Get version from cloud for parent {ParentId} and artifact {ArtifactId} and version {VersionId}", parentId, artifactId, artifactResponse?.Id);
            return artifactResponse;
        }
        catch (ServiceRequestFailureException ex)
        {
            // DTDT error code for no version found is 14.
            if (ex.FailureType == ServiceRequestFailureType.LatestArtifactVersionNotInCloud)
            {
                // Cache empty, so it can be excluded.
                artifactVersionCache[artifactId] = null;
                Log.LogInformation("Place Export | No version found for artifact {ArtifactId} for parent {ParentId}", artifactId, parentId);
            }
            else
            {
                // Other request failures are logged but not cached, so a later call asks the cloud
                // again; either way the method returns null.
                Log.LogError(ex, "Place Export | Error while fetching version for {ArtifactId} for parent {ParentId}", artifactId, parentId);
            }
            return null;
        }
    }

    public async Task<bool> IsValidTemplate(Guid templateId, Guid placeId)
    {
        // An empty template or place id is rejected before any cloud request.
        if (templateId.Equals(Guid.Empty) || placeId.Equals(Guid.Empty))
        {
            return false;
        }

        // GetTemplate rethrows fetch failures, so this method then throws rather than returning
        // false.
        var template = await GetTemplate(templateId, placeId);
        // A template without a project database artifact is invalid without any version lookup.
        if (template.ProjectDatabaseArtifactId.Equals(Guid.Empty))
        {
            return false;
        }

        // A cached entry decides the result directly, including the null cached for an
        // item-not-found answer.
        if (artifactVersionCache.TryGetValue(template.ProjectDatabaseArtifactId, out var artifactVersionResponseDto))
        {
            return null != artifactVersionResponseDto;
        }

        // The template API service is passed as the IArtifactParent argument of the version
        // lookup.
        var templateApiService = TelsaTraContainer.GetTemplateApiService();

        // The returned value is discarded and validity is read back from the cache. A failure
        // other than item-not-found returns null without caching, so it yields false here and a
        // later call can retry.
        _ = await GetLatestVersionForArtifact(placeId, templateId, template.ProjectDatabaseArtifactId, templateApiService);
        return artifactVersionCache.TryGetValue(template.ProjectDatabaseArtifactId, out var latestVersion) && null != latestVersion;
    }

    public async Task<bool> IsTemplateSystemValid(Guid templateSystemId)
    {
        var templateSystem = await GetTemplatedSystem(templateSystemId).ConfigureAwait(false);

        // All three must hold, evaluated left to right: the system exists, its template has a
        // latest artifact version, and OriginalProjectDatabaseArtifactVersionHref is null. For
        // example, a system whose template has a version but which carries that href is invalid.
        return templateSystem != null
            && await IsValidTemplate(templateSystem.TemplateId, templateSystem.PlaceId).ConfigureAwait(false)
            && templateSystem.OriginalProjectDatabaseArtifactVersionHref is null;
    }

    public void Clear()
    {
        // The Get* methods skip the request only while their cache is non-empty, so after this
        // every lookup goes back to the cloud.
        allTemplatedSystemsLoaded = false;
        allTemplatesLoaded = false;
        templatedSystemCache.Clear();
        areaCache.Clear();
        templateCache.Clear();
        artifactVersionCache.Clear();
    }

    private async Task<TemplateResponseDto> GetTemplateFromCloud(Guid placeId, Guid templateId, CancellationToken cancellationToken)
    {
        TemplateResponseDto templateResponseDto;
        try
        {
            var templateService = TelsaTraContainer.GetTemplateApiService();
            Log.LogInformation("Place Export | Sending request to fetch template using placeId: {PlaceId} and templateId: {TemplateId}", placeId, templateId);
            // The token comes from GetTemplate, which always passes CancellationToken.None.
            templateResponseDto = await templateService.GetTemplateAsync(placeId, templateId, cancellationToken);
            // The whole template is serialized into the log entry.
            Log.LogInformation("Place Export | Template received: {TemplateResponseDto}", JsonConvert.SerializeObject(templateResponseDto));
        }
        catch (ServiceRequestFailureException ex)
        {
            // The failure type is logged by name, other exceptions generically. Both are rethrown,
            // so GetTemplate caches nothing on failure.
            Log.LogError(ex, "Place Export | Unable to get the template due to ServiceRequestFailureException {FailureType}", Enum.GetName(typeof(ServiceRequestFailureType), ex.FailureType));
            throw;
        }
        catch (Exception ex)
        {
            Log.LogError(ex, "Place Export | Unable to get the template");
            throw;
        }

        return templateResponseDto;
    }

    /// <summary>
    /// The logger is read from BelridorLogging on each access rather than stored.
    /// </summary>
    private static ILogger<PlaceExportCache> Log => BelridorLogging<PlaceExportCache>.Log;
}
