/*
 * Queues requests to save a room system built from a template and later uploads them as a new
 * artifact version in the cloud. OnNewUploadRequest stamps each request with a fresh VersionId and
 * adds it to the shared "Save" request group, keyed by artifact id. In local mode it also writes
 * the template version id and channel lists into the package's PlaceCache.sqlite.
 * UploadTemplateProject runs when a queued request is processed: it syncs place and room names and
 * the place Xid into the local package and to the cloud, then creates the artifact version and
 * uploads the file. Failures are recorded in an ErrorInformation that
 * PlaceFirstCommonUploadService.PerformPostUploadOperations receives. PerformUploadCleanup and
 * GetLatestPendingUploadPath work on the same queue group.
 */
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.ConnectSyncService.DI;
using Belridor.Gulliver.ConnectSyncService.Infrastructure.CachingFramework;
using Belridor.Gulliver.ConnectSyncService.PlaceFirstCommunication;
using Belridor.Gulliver.ConnectSyncService.PlaceFirstCommunication.PlaceFirstUpload;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.PlaceFirst;
using Belridor.Gulliver.PlaceFirst.MessagePayload;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.TelsaTra.Dto;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Belridor.Gulliver.ConnectSyncService;

[BelridorLogging]
public static partial class TemplatedSystemUploadService
{
  /// <summary>
  /// One request group shared by queueing, lookup and cleanup. Requests are keyed by the
  /// delimiter-stripped templated artifact id, so each artifact has its own queue.
  /// </summary>
  private static RequestGroupService groupServiceForUpload = RequestGroupService.GetInstance("Save");
  /// <summary>
  /// Cloud error code for a NotFound that comes from a missing template version. That case is
  /// rethrown so the request stays in place, unlike other NotFound errors, which discard it.
  /// </summary>
  private const string VersionMissingErrorCode = "version_missing";
  /// <summary>
  /// Text placed in ErrorInformation.Message when a request is dropped because its template was
  /// reassigned.
  /// </summary>
  private const string TemplateReassignedForRoom = "TemplateReassignedForRoom";
  public static void OnNewUploadRequest(SyncServiceRequest syncServiceMessageData)
  {
    try
    {
      // Serialized before the type check so that an invalid payload can still be logged in full.
      var serializedDto = JsonConvert.SerializeObject(syncServiceMessageData.PlaceFirstMessageDto);
      // Anything other than a SaveTemplatedSystemRequestDto, including a null DTO or payload, is
      // logged and dropped without queueing.
      if (syncServiceMessageData.PlaceFirstMessageDto?.Payload is not SaveTemplatedSystemRequestDto dto)
      {
        Log.LogInformation("PlaceFirstDataQueueing | Upload Templated System | Invalid DTO data received in Upload Templated system request: {SerializedDto}", serializedDto);
        return;
      }

      // A null TemplatedArtifactId throws here, which ends in the catch below, so nothing is
      // queued.
      var artifactId = PlaceFirstUtilities.StripDelimiters(dto.TemplatedSystemCloudInfo.TemplatedArtifactId!.Value);
      Log.LogInformation("PlaceFirstDataQueueing | Upload Templated System | Sending upload templated system request to place first queue: {SerializedDto}", serializedDto);
      // A new VersionId is assigned each time a request is queued. Two saves of the same system
      // therefore never share an id unless the cloud reports a clash later.
      dto.VersionId = Guid.NewGuid();
      Log.LogInformation("PlaceFirstDataQueueing | Upload Templated System | Created Version id {VersionId} for artifact id {ArtifactId}", dto.VersionId, artifactId);
      // In local mode the cache database is edited before ZipPackage runs, so the zipped package
      // already holds the new template version id and channel lists.
      if (dto.IsLocal)
      {
        UpdateAssociatedTemplateVersionIdInCacheDb(dto);
        LocalPackageCachingService.GetInstance(dto.PackagePath).ZipPackage();
      }
      // The manifest is written only when the queue accepts the request, so a rejected request
      // leaves no manifest entry behind.
      if (groupServiceForUpload.AddToQueue(syncServiceMessageData, artifactId))
      {
        var directoryPath = PlaceFirstUtilities.GetParentFolderPath(dto.LocalFilePath);
        SaveDataInManifestHelper.AddDetailsInManifestFile(syncServiceMessageData.PlaceFirstMessageDto, directoryPath);
      }
      else
      {
        Log.LogInformation("PlaceFirstDataQueueing | Upload Templated System | Failed to add upload templated system request to queue: {SerializedDto}", serializedDto);
      }
    }
    catch (Exception ex)
    {
      Log.LogError(ex, "PlaceFirstDataQueueing | Upload Templated System | An error occurred while enqueueing new upload templated system request");
    }
  }

  /// <summary>
  /// Blocks on the async upload. It always returns (null, null); the outcome is handed to
  /// PerformPostUploadOperations inside UploadTemplatedSystem.
  /// </summary>
  public static (PlaceFirstMessageDto?, ProcessingResult?) UploadTemplateProject(SyncServiceRequest syncServiceMessageData)
  {
    return UploadTemplatedSystem(syncServiceMessageData).Result;
  }

  private static async Task<(PlaceFirstMessageDto?, ProcessingResult?)> UploadTemplatedSystem(SyncServiceRequest syncServiceMessageData)
  {
    // The default code stays "UnknownError" unless a later step replaces or fills it. It is passed
    // to the artifact upload, which sets Operation to show which stage failed.
    ErrorInformation errorInformation = new ErrorInformation() { Code = "UnknownError" };
    SaveArtifactStatusCode isArtifactUploadSuccess = SaveArtifactStatusCode.UploadFailed;

    var savedRequestDto = syncServiceMessageData.PlaceFirstMessageDto.Payload as SaveTemplatedSystemRequestDto;
    // The local package is synced before the internet check, so place and room names and the Xid
    // reach the package even when the upload is deferred.
    if (savedRequestDto!.IsLocal)
    {
      await UpdatePlaceDtoInLocalPackage(savedRequestDto);
      await UpdateTemplatedSystemNameInLocalPackage(savedRequestDto);
    }
    // With no connection, nothing is sent to the cloud and isArtifactUploadSuccess stays UploadFailed, so
    // post-upload handling sees a no-internet error.
    if (!RemoteServiceUtilities.IsconnectedToInternet)
    {
      Log.LogInformation("Deferring upload as internet is not available currently.");
      errorInformation = PlaceFirstCommonUploadService.GetNoInternetErrorInformation();
    }
    else
    {
      try
      {
        ErrorInformation? cloudUploadErrorInformation = null;
        // A request without cloud info skips the cloud update, and cloudUploadErrorInformation
        // stays null, so the artifact upload still runs.
        if (savedRequestDto.TemplatedSystemCloudInfo != null)
        {
          Log.LogInformation("Upload Templated System on cloud {SystemId} started for request ID {RequestId}.", savedRequestDto.TemplatedSystemCloudInfo.SystemId, syncServiceMessageData.PlaceFirstMessageDto.ID);
          cloudUploadErrorInformation = await UpdateTemplateSystemOnCloud(savedRequestDto);
        }
        // The artifact version is created only if the system patch and metadata sync returned no
        // error. A failed patch therefore leaves the status as UploadFailed.
        if (cloudUploadErrorInformation == null)
          isArtifactUploadSuccess = await UploadTemplatedSystemArtifact(syncServiceMessageData, errorInformation, CancellationToken.None);
        else
        {
          syncServiceMessageData.RequestStatus = RequestStatus.Error;
          errorInformation.Operation = cloudUploadErrorInformation.Operation;
          errorInformation.Message = cloudUploadErrorInformation.Message;
        }
      }
      catch (Exception ex)
      {
        // Exceptions rethrown while creating the version land here: a missing template version, a
        // version id clash that needs a new id, or any other service failure. They mark the
        // request as Error rather than NonRecoverableError.
        syncServiceMessageData.RequestStatus = RequestStatus.Error;
        Log.LogError(ex, "TemplatedSystem | An error occurred while uploading the file");
        errorInformation.FillErrorInformation(ex);
      }
    }

    // The artifact id is read again here because TryCreateTemplatedSystemArtifactVersionAsync may
    // have changed VersionId, but it never changes the artifact id.
    var cloudTemplatedArtifactId = PlaceFirstUtilities.StripDelimiters(savedRequestDto.TemplatedSystemCloudInfo.TemplatedArtifactId);
    PlaceFirstCommonUploadService.PerformPostUploadOperations(syncServiceMessageData, errorInformation, isArtifactUploadSuccess, cloudTemplatedArtifactId);
    return (null, null);
  }

  private static async Task<ErrorInformation?> UpdateTemplateSystemOnCloud(SaveTemplatedSystemRequestDto saveTemplatedSystemRequestDto)
  {
    var templatedSystemApiService = TelsaTraContainer.GetTemplatedSystemApiService();
    var cloudInfo = saveTemplatedSystemRequestDto.TemplatedSystemCloudInfo;
    try
    {
      // The patch is sent only when at least one of the three lists is present. Lists that are
      // absent go as null in PatchSystemClusterDto.
      if (cloudInfo?.IntendedCcxChannels != null || cloudInfo?.IntendedCcaChannels != null || cloudInfo?.CcaSubnetAddresses != null)
      {
        var patchRequest = new PatchSystemClusterDto
        {
          IntendedCcxChannels = cloudInfo.IntendedCcxChannels?.ToList(),
          IntendedCcaChannels = cloudInfo.IntendedCcaChannels?.ToList(),
          CCASubnetAddresses = cloudInfo.CcaSubnetAddresses?.ToList()
        };

        // The null-forgiving .Value calls throw when PlaceId, TemplateId or SystemId is missing.
        // The catch below then turns that into a TemplatedSystemUpdate error.
        await templatedSystemApiService.PatchTemplatedSystem(cloudInfo.PlaceId!.Value, cloudInfo.TemplateId!.Value,
                                                             cloudInfo.SystemId!.Value, patchRequest);
      }
      // The Xid sync comes first and rethrows on failure, which stops the name updates. The two
      // name updates only log their own failures, so a failed rename never blocks the upload.
      if (saveTemplatedSystemRequestDto.OnPremIntegrationDetails != null)
      {
        await UploadPlaceXidMetadataToDTDT(saveTemplatedSystemRequestDto, saveTemplatedSystemRequestDto.OnPremIntegrationDetails.PlaceXid);
        await UploadPlaceNameToDTDT(saveTemplatedSystemRequestDto, saveTemplatedSystemRequestDto.OnPremIntegrationDetails.PlaceName);
        await UploadRoomNameToDTDT(saveTemplatedSystemRequestDto);
      }
      return null;
    }
    catch (Exception ex)
    {
      Log.LogError(ex, "TemplatedSystem | An error occurred while updating the templated system");
      // Any failure is returned instead of thrown. UploadTemplatedSystem treats a non-null result
      // as the signal to skip the artifact upload.
      return new ErrorInformation() { Operation = Operation.TemplatedSystemUpdate, Message = ex.Message };
    }
  }

  private static async Task<SaveArtifactStatusCode> UploadTemplatedSystemArtifact(SyncServiceRequest syncServiceRequest, ErrorInformation errorInformation, CancellationToken cancellationToken)
  {
    SaveArtifactStatusCode uploadStatusCode = SaveArtifactStatusCode.UploadFailed;
    Log.LogInformation("Upload Templated System | TemplatedSystem | Upload Templated system started for request ID {RequestId}.", syncServiceRequest.PlaceFirstMessageDto.ID);

    // Operation is set before each stage, so an exception that reaches the caller leaves
    // errorInformation naming the stage that failed: FileUploadBegin for version creation, Upload
    // for the file transfer.
    errorInformation.Operation = Operation.FileUploadBegin;
    (var createTemplatedSystemArtifactVersionResponseDto, var isVersionAlreadyUploaded) = await TryCreateTemplatedSystemArtifactVersionAsync(syncServiceRequest, errorInformation, cancellationToken);
    var saveDto = (SaveTemplatedSystemRequestDto)syncServiceRequest.PlaceFirstMessageDto.Payload;

    // The version already has its file in the cloud after an earlier id clash, so the transfer is
    // skipped and the save counts as a success.
    if (isVersionAlreadyUploaded)
    {
      uploadStatusCode = SaveArtifactStatusCode.UploadSuccessful;
    }
    else if (createTemplatedSystemArtifactVersionResponseDto != null)
    {
      string fileName = saveDto.LocalFilePath;
      Log.LogInformation("Upload Templated System | Uploading templated system {SystemId}. Version ID generated : {VersionId}", saveDto.TemplatedSystemCloudInfo.SystemId, createTemplatedSystemArtifactVersionResponseDto.Id);
      errorInformation.Operation = Operation.Upload;
      await TemplatedProjectCommonService.UploadFile(createTemplatedSystemArtifactVersionResponseDto, saveDto.LocalFilePath, 0, cancellationToken);

      // The save counts as a success only when the cloud reports the version as uploaded. A
      // transfer that completes without that confirmation leaves the status UploadFailed.
      if (TelsaTraContainer.GetTemplatedArtifactVersionAPIService().IsVersionUploaded(
                                              createTemplatedSystemArtifactVersionResponseDto.VersionHref, 10).Result)
      {
        uploadStatusCode = SaveArtifactStatusCode.UploadSuccessful;
        Log.LogInformation("Upload Templated System | File {FileName} uploaded successfully.", fileName);
      }
    }
    // The local cache gets the new version id only after a confirmed success, so a failed upload
    // never makes the package point at a version the cloud lacks.
    if (saveDto.IsLocal && uploadStatusCode == SaveArtifactStatusCode.UploadSuccessful)
    {
      TryWriteVersionIdInCacheDb(saveDto);
    }
    return uploadStatusCode;
  }

  /// <summary>
  /// True only when the key exists and its value is a non-empty string. A null or empty value
  /// counts the same as a missing key.
  /// </summary>
  private static bool HasPlaceXidInApplicationData(PlaceDto dto) =>
      dto.ApplicationData?.ContainsKey("PlaceXidMetadata") == true &&
      !string.IsNullOrEmpty(dto.ApplicationData["PlaceXidMetadata"]?.ToString());

  /// <summary>
  /// Returns null without calling the service when the request has no PlaceId. The share claim
  /// carries a null passcode.
  /// </summary>
  private static async Task<ShareableDto<PlaceDto>?> GetPlaceFromDTDT(IPlaceApiService placeApiService, SaveTemplatedSystemRequestDto saveTemplatedSystemRequestDto)
  {
    ShareableDto<PlaceDto>? place = null;
    if (saveTemplatedSystemRequestDto.TemplatedSystemCloudInfo?.PlaceId != null)
      place = await placeApiService.GetPlaceAsync(saveTemplatedSystemRequestDto.TemplatedSystemCloudInfo.PlaceId.Value, new ShareClaimCodeDTO { Passcode = null });
    return place;
  }

  /// <summary>
  /// An empty incoming Xid is treated as null, and so is a missing or empty stored Xid. For
  /// example, "" against no stored value gives false, while "" against a stored "A" gives true. The
  /// comparison is ordinal and case-sensitive.
  /// </summary>
  private static bool ShouldSyncPlaceXid(PlaceDto? placeDto, string? placeXid)
  {
    if (placeDto == null)
      return false;
    var newPlaceXid = string.IsNullOrEmpty(placeXid) ? null : placeXid;
    var currentPlaceXid = HasPlaceXidInApplicationData(placeDto) ? placeDto.ApplicationData!["PlaceXidMetadata"]?.ToString() : null;
    return !string.Equals(newPlaceXid, currentPlaceXid, StringComparison.Ordinal);
  }

  /// <summary>
  /// Sends a patch whose applicationData holds only the PlaceXidMetadata key, and only when
  /// ShouldSyncPlaceXid finds a difference. A null place never gets patched.
  /// </summary>
  private static async Task UploadPlaceXidMetadataToDTDT(SaveTemplatedSystemRequestDto saveTemplatedSystemRequestDto, string placeXid)
  {
    try
    {
      var placeApiService = TelsaTraContainer.GetPlaceApiService();
      var place = await GetPlaceFromDTDT(placeApiService, saveTemplatedSystemRequestDto);
      if (ShouldSyncPlaceXid(place?.Dto, placeXid))
      {
        Log.LogInformation("Adding PlaceXidMetadata to DTDT: {PlaceXid}", placeXid);
        dynamic expando = new ExpandoObject();
        expando.applicationData = new Dictionary<string, object> { { "PlaceXidMetadata", placeXid } };
        await placeApiService.PatchPlace(place?.Dto?.Id ?? Guid.Empty, expando, CancellationToken.None);
      }
    }
    catch (Exception ex)
    {
      Log.LogError(ex, "Failed to update Server Mode PlaceXid metadata to DTDT: {ErrorMessage}", ex.Message);
      // Rethrown so that UpdateTemplateSystemOnCloud reports a TemplatedSystemUpdate error and the
      // artifact upload does not run.
      throw;
    }
  }

  private static async Task UploadPlaceNameToDTDT(SaveTemplatedSystemRequestDto saveTemplatedSystemRequestDto, string placeName)
  {
    try
    {
      var placeApiService = TelsaTraContainer.GetPlaceApiService();
      var place = await GetPlaceFromDTDT(placeApiService, saveTemplatedSystemRequestDto);
      // Renames only when the cloud place has an id and ShouldSyncName finds a real change. Errors
      // are logged and swallowed.
      if (place?.Dto?.Id is Guid placeId && ShouldSyncName(place.Dto.Name, placeName))
      {
        Log.LogInformation("myRoomXC | Updating place name on DTDT: {PlaceName}", placeName);
        await placeApiService.PatchPlace(placeId, CreateNamePatch(placeName), CancellationToken.None);
      }
    }
    catch (Exception ex)
    {
      Log.LogError(ex, "Failed to update myRoom place name to DTDT: {ErrorMessage}", ex.Message);
    }
  }

  /// <summary>
  /// Copies TemplatedSystemName onto the cloud area identified by PlaceAreaId. The cloud area is
  /// the room counterpart of the local AreaSummaryDTO row.
  /// </summary>
  private static async Task UploadRoomNameToDTDT(SaveTemplatedSystemRequestDto saveTemplatedSystemRequestDto)
  {
    var cloudInfo = saveTemplatedSystemRequestDto.TemplatedSystemCloudInfo;
    // Returns early without a call when there is no name to set or the place or area id is
    // unknown.
    if (cloudInfo == null || string.IsNullOrEmpty(cloudInfo.TemplatedSystemName) ||
        cloudInfo.PlaceId == null || cloudInfo.PlaceAreaId == null)
    {
      return;
    }

    try
    {
      var areaService = TelsaTraContainer.GetAreaService();
      // The area service takes the area id as a string, while the place id stays a Guid.
      var areaIdString = cloudInfo.PlaceAreaId.Value.ToString();

      var area = await areaService.GetDesignTimeArea(cloudInfo.PlaceId.Value, areaIdString, CancellationToken.None);
      // A null area gives a null current name, so any non-empty new name counts as a change and
      // the patch is attempted.
      if (ShouldSyncName(area?.Name, cloudInfo.TemplatedSystemName))
      {
        Log.LogInformation("myRoomXC | Updating room name on DTDT Area: {RoomName}", cloudInfo.TemplatedSystemName);
        await areaService.PatchDesignTimeArea(cloudInfo.PlaceId.Value, areaIdString, CreateNamePatch(cloudInfo.TemplatedSystemName), CancellationToken.None);
      }
    }
    catch (Exception ex)
    {
      // Logged only, so a failed room rename never fails the save.
      Log.LogError(ex, "Failed to update myRoom room name on DTDT Area: {ErrorMessage}", ex.Message);
    }
  }

  /// <summary>
  /// Called from OnNewUploadRequest before the package is zipped. It opens the unzipped folder
  /// tracked by LocalPackageCachingService for this package path, not the temporary unzip used by
  /// the other package helpers.
  /// </summary>
  private static void UpdateAssociatedTemplateVersionIdInCacheDb(
    SaveTemplatedSystemRequestDto saveTemplatedSystemRequestDto)
  {
    var packagePath = saveTemplatedSystemRequestDto.PackagePath;
    // Read outside the try block, so a missing artifact id throws to the caller's catch in
    // OnNewUploadRequest and the request is not queued.
    var artifactId = saveTemplatedSystemRequestDto.TemplatedSystemCloudInfo.TemplatedArtifactId.Value;
    try
    {
      string unzippedPackagePath = LocalPackageCachingService.GetInstance(packagePath).GetUnzippedPackagePath();

      string placeCacheDbPath = Path.Combine(unzippedPackagePath, "PlaceCache.sqlite");
      Log.LogInformation("LocalMode | Templated System | Writing Version ID {VersionId} in Cache DB at {PlaceCacheDbPath}", saveTemplatedSystemRequestDto.VersionId, placeCacheDbPath);
      if (File.Exists(placeCacheDbPath))
      {
        IDbAccessService localDbAccessService = ConnectSyncServicesContainer.GetSqliteDbAccessService(placeCacheDbPath);

        // Looks up the system row by SystemId. The row is then changed in memory and written back
        // by Id below.
        var templatedArtifact = localDbAccessService.SelectAsync<TemplatedSystemDTO>("Id", saveTemplatedSystemRequestDto.TemplatedSystemCloudInfo.SystemId).Result;
        // The template version and the channel lists are written only when
        // AssociatedTemplateVersionId parses as a Guid. Otherwise the else branch only logs.
        if (Guid.TryParse(saveTemplatedSystemRequestDto.TemplatedSystemCloudInfo.AssociatedTemplateVersionId, out Guid templateVersionId))
        {
          Log.LogInformation("LocalMode | Templated System | Writing Version ID in Cache DB - Setting associated template version id to {TemplateVersion}", templateVersionId);
          templatedArtifact.TemplateVersion = templateVersionId;

          // Each list replaces the stored one only when the request carries it. A null list keeps
          // what the database already holds.
          if (saveTemplatedSystemRequestDto.TemplatedSystemCloudInfo.IntendedCcxChannels != null)
          {
            templatedArtifact.IntendedCcxChannels = saveTemplatedSystemRequestDto.TemplatedSystemCloudInfo.IntendedCcxChannels.ToList();
          }
          if (saveTemplatedSystemRequestDto.TemplatedSystemCloudInfo.IntendedCcaChannels != null)
          {
            templatedArtifact.IntendedCcaChannels = saveTemplatedSystemRequestDto.TemplatedSystemCloudInfo.IntendedCcaChannels.ToList();
          }
          if (saveTemplatedSystemRequestDto.TemplatedSystemCloudInfo.CcaSubnetAddresses != null)
          {
            templatedArtifact.CcaSubnetAddresses = saveTemplatedSystemRequestDto.TemplatedSystemCloudInfo.CcaSubnetAddresses.ToList();
          }
          var updateTemplatedArtifactQuery = SqlQueryGenerator.PrepareUpdateQuery(typeof(TemplatedSystemDTO), "Id");
          // The update runs synchronously, so the change is in the database before ZipPackage
          // packs the folder.
          _ = localDbAccessService.ExecuteWithinTransactionAsync([(updateTemplatedArtifactQuery, templatedArtifact)]).Result;
        }
        else
        {
          Log.LogInformation("LocalMode | Failed to write Templated System {SystemId} version ID since artifact with ID {ArtifactId} does not exist in Cache db {PlaceCacheDbPath}", saveTemplatedSystemRequestDto.TemplatedSystemCloudInfo.SystemId, artifactId, placeCacheDbPath);
        }
      }
      else
      {
        Log.LogInformation("LocalMode | Failed to write Templated System {SystemId} version ID since cache Db file {PlaceCacheDbPath} does not exist.", saveTemplatedSystemRequestDto.TemplatedSystemCloudInfo.SystemId, placeCacheDbPath);
      }
    }
    catch (Exception ex)
    {
      Log.LogError(ex, "LocalMode | Upload Templated System | An error occurred while updating version ID in Local DB {PackagePath} for room {TemplatedSystemName}", saveTemplatedSystemRequestDto.PackagePath, saveTemplatedSystemRequestDto.TemplatedSystemCloudInfo.TemplatedSystemName);
    }
  }

  /// <summary>
  /// Copies the place Xid and place name from OnPremIntegrationDetails into the package's tblPlace
  /// row. Nothing happens when the package file or those details are missing.
  /// </summary>
  private static async Task UpdatePlaceDtoInLocalPackage(SaveTemplatedSystemRequestDto saveTemplatedSystemRequestDto)
  {
    string packageFilePath = saveTemplatedSystemRequestDto.PackagePath;
    if (File.Exists(packageFilePath) && saveTemplatedSystemRequestDto.OnPremIntegrationDetails != null)
    {
      // An existing unzipped cache is used in place. Otherwise the package is unzipped into a
      // temporary folder, which the finally block zips back and deletes.
      string unzippedPackagePath = LocalPackageCachingService.GetLocalCachePath();
      var packageCacheExists = !string.IsNullOrWhiteSpace(unzippedPackagePath);
      if (!packageCacheExists)
      {
        unzippedPackagePath = LocalPackageDataService.UnzipPackage(packageFilePath);
      }
      try
      {
        string placeCacheDbPath = Path.Combine(unzippedPackagePath, "PlaceCache.sqlite");
        Log.LogInformation("LocalMode | Templated System | Updating PlaceDto in Cache DB at {PlaceCacheDbPath}", placeCacheDbPath);
        if (File.Exists(placeCacheDbPath))
        {
          IDbAccessService localDbAccessService = ConnectSyncServicesContainer.GetSqliteDbAccessService(placeCacheDbPath);

          // Only the first place row is read, on the basis that a package holds a single place.
          var place = (await localDbAccessService.SelectAllAsync<PlaceDto>()).FirstOrDefault();
          var placeId = place?.Id;
          if (!placeId.HasValue)
          {
            Log.LogInformation("LocalMode | Templated System | Cached Place row is missing or has no Id; skipping PlaceXid/PlaceName sync in local package.");
            // This return still runs the finally block, so a temporary unzip is re-zipped and
            // removed even when nothing changed.
            return;
          }
          var queries = new List<(string Query, object Params)>();

          var placeXid = saveTemplatedSystemRequestDto.OnPremIntegrationDetails.PlaceXid;
          if (ShouldSyncPlaceXid(place, placeXid))
          {
            // The whole ApplicationData dictionary is written back with the Xid set. Other keys
            // are kept and a missing dictionary starts empty.
            var applicationData = place!.ApplicationData ?? new Dictionary<string, object?>();
            applicationData["PlaceXidMetadata"] = placeXid;
            queries.Add(("UPDATE tblPlace SET ApplicationData = @ApplicationData WHERE Id = @Id", new { ApplicationData = applicationData, Id = place.Id }));
          }

          var placeName = saveTemplatedSystemRequestDto.OnPremIntegrationDetails.PlaceName;
          if (ShouldSyncName(place!.Name, placeName))
          {
            queries.Add(("UPDATE tblPlace SET Name = @Name WHERE Id = @Id", new { Name = placeName, Id = place.Id }));
          }

          // Both updates run in one ExecuteWithinTransactionAsync call, and the database is not
          // touched when neither value changed.
          if (queries.Count > 0)
          {
            await localDbAccessService.ExecuteWithinTransactionAsync(queries);
          }
        }
        else
        {
          Log.LogInformation("LocalMode | Templated System | Failed to update PlaceDto as Place cache DB does not exist at {PlaceCacheDbPath}", placeCacheDbPath);
        }
      }
      catch (Exception ex)
      {
        Log.LogError(ex, "LocalMode | Templated System | An error occurred while updating PlaceDto in local package {PackagePath}", packageFilePath);
      }
      finally
      {
        // Only a folder this method unzipped itself is zipped back over PackagePath and cleaned.
        // An existing cache is left for its owner.
        if (!packageCacheExists)
        {
          var zipService = Singleton<ZipServiceProvider>.Instance.GetZipProvider();
          zipService.Zip(unzippedPackagePath, saveTemplatedSystemRequestDto.PackagePath, true);
          zipService.CleanDirectory(unzippedPackagePath, "LocalMode | Templated System | Deleting after updating PlaceDto");
        }
      }
    }
    else
    {
      Log.LogInformation("LocalMode | Templated System | Package file does not exist at {PackageFilePath} or PlaceXid is null. Could not update PlaceDto for templated system {SystemId}", packageFilePath, saveTemplatedSystemRequestDto.TemplatedSystemCloudInfo?.SystemId);
    }
  }

  /// <summary>
  /// An empty new name never counts as a change, so a name is never cleared. Otherwise names are
  /// trimmed and compared ignoring case: " Lobby " against "lobby" gives false, and null against
  /// "Lobby" gives true.
  /// </summary>
  private static bool ShouldSyncName(string? currentName, string? newName)
  {
    if (string.IsNullOrEmpty(newName))
      return false;
    return !string.Equals(currentName?.Trim(), newName.Trim(), StringComparison.OrdinalIgnoreCase);
  }

  /// <summary>
  /// Builds a patch body with a single lowercase "name" member, so the cloud patch changes nothing
  /// else on the place or area.
  /// </summary>
  private static dynamic CreateNamePatch(string name)
  {
    dynamic expando = new ExpandoObject();
    expando.name = name;
    return expando;
  }

  /// <summary>
  /// Renames the local area row that matches PlaceAreaId to TemplatedSystemName. It uses the same
  /// reuse-or-temporary-unzip pattern as UpdatePlaceDtoInLocalPackage.
  /// </summary>
  private static async Task UpdateTemplatedSystemNameInLocalPackage(SaveTemplatedSystemRequestDto saveTemplatedSystemRequestDto)
  {
    string packageFilePath = saveTemplatedSystemRequestDto.PackagePath;
    var placeAreaId = saveTemplatedSystemRequestDto.TemplatedSystemCloudInfo?.PlaceAreaId;
    // OnPremIntegrationDetails is not used below, but without it the rename is skipped, the same
    // as with the place sync.
    if (!File.Exists(packageFilePath) || !placeAreaId.HasValue || saveTemplatedSystemRequestDto.OnPremIntegrationDetails == null)
    {
      Log.LogInformation("LocalMode | Templated System | Package file does not exist at {PackageFilePath}, PlaceAreaId is null, or OnPremIntegrationDetails is null. Could not update room name in local package.", packageFilePath);
      return;
    }

    string unzippedPackagePath = LocalPackageCachingService.GetLocalCachePath();
    var packageCacheExists = !string.IsNullOrWhiteSpace(unzippedPackagePath);
    if (!packageCacheExists)
    {
      unzippedPackagePath = LocalPackageDataService.UnzipPackage(packageFilePath);
    }
    try
    {
      string placeCacheDbPath = Path.Combine(unzippedPackagePath, "PlaceCache.sqlite");
      Log.LogInformation("LocalMode | Templated System | Updating room name in Cache DB at {PlaceCacheDbPath}", placeCacheDbPath);
      if (File.Exists(placeCacheDbPath))
      {
        IDbAccessService localDbAccessService = ConnectSyncServicesContainer.GetSqliteDbAccessService(placeCacheDbPath);

        var area = await localDbAccessService.SelectAsync<AreaSummaryDTO>("Id", placeAreaId.Value.ToString());
        var newName = saveTemplatedSystemRequestDto.TemplatedSystemCloudInfo.TemplatedSystemName;
        // A missing area row or an unchanged name leaves the database untouched.
        if (area != null && ShouldSyncName(area.Name, newName))
        {
          area.Name = newName;
          var updateAreaQuery = SqlQueryGenerator.PrepareUpdateQuery(typeof(AreaSummaryDTO), "Id");
          await localDbAccessService.ExecuteWithinTransactionAsync([(updateAreaQuery, area)]);
        }
      }
      else
      {
        Log.LogInformation("LocalMode | Templated System | Failed to update room name as Place cache DB does not exist at {PlaceCacheDbPath}", placeCacheDbPath);
      }
    }
    catch (Exception ex)
    {
      Log.LogError(ex, "LocalMode | Templated System | An error occurred while updating room name in local package {PackagePath}", packageFilePath);
    }
    finally
    {
      // The temporary folder is zipped back over the package and deleted only when this method
      // created it.
      if (!packageCacheExists)
      {
        var zipService = Singleton<ZipServiceProvider>.Instance.GetZipProvider();
        zipService.Zip(unzippedPackagePath, saveTemplatedSystemRequestDto.PackagePath, true);
        zipService.CleanDirectory(unzippedPackagePath, "LocalMode | Templated System | Deleting after updating room name");
      }
    }
  }

  /// <summary>
  /// This method is used to update the VersionId in the PlaceCache.sqlite file
  /// </summary>
  private static bool TryWriteVersionIdInCacheDb(
    SaveTemplatedSystemRequestDto saveTemplatedSystemRequestDto)
  {
    bool isArtifactInserted = false;
    string packagePath = saveTemplatedSystemRequestDto.PackagePath;
    // This is the VersionId currently on the request, which may differ from the queued one if an
    // id clash caused it to be regenerated.
    Guid newVersionId = saveTemplatedSystemRequestDto.VersionId;
    if (File.Exists(packagePath))
    {
      string unzippedPackagePath = LocalPackageCachingService.GetLocalCachePath();
      var packageCacheExists = !string.IsNullOrWhiteSpace(unzippedPackagePath);
      if (!packageCacheExists)
      {
        unzippedPackagePath = LocalPackageDataService.UnzipPackage(packagePath);
      }

      var templatedSystemArtifactId = saveTemplatedSystemRequestDto.TemplatedSystemCloudInfo.TemplatedArtifactId.Value;

      try
      {
        string placeCacheDbPath = Path.Combine(unzippedPackagePath, "PlaceCache.sqlite");
        Log.LogInformation("LocalMode | Upload Templated System | Updating Version ID {NewVersionId} in Cache DB at {PlaceCacheDbPath}", newVersionId, placeCacheDbPath);
        if (File.Exists(placeCacheDbPath))
        {
          IDbAccessService localDbAccessService = ConnectSyncServicesContainer.GetSqliteDbAccessService(placeCacheDbPath);
          TemplatedArtifactDto templateArtifactDto = localDbAccessService.SelectAsync<TemplatedArtifactDto>(
                                                     "Id", templatedSystemArtifactId).Result;

          // The previous current version is kept so that its row can be removed in the same batch.
          var oldVersionId = templateArtifactDto.CurrentVersionId;
          templateArtifactDto.CurrentVersionId = newVersionId;
          var updateTemplateArtifactQuery = SqlQueryGenerator.PrepareUpdateQuery(typeof(TemplatedArtifactDto), "Id");

          Dictionary<string, string> tags = new Dictionary<string, string>();
          ArtifactDataPreparationService.FillArtifactTags(tags, saveTemplatedSystemRequestDto.SaveMetadata);
          // The local version row is created with FileUploadStatus.InProgress, the current user as
          // creator, and UTC creation and modification times. Its tags come from the same
          // SaveMetadata used for the cloud version.
          TemplateArtifactVersionResponseDto artifactVersionResponseDto = new TemplateArtifactVersionResponseDto
          {
            Id = saveTemplatedSystemRequestDto.VersionId,
            FileUploadStatus = FileUploadStatus.InProgress,
            Tags = tags,
            CreatedBy = "api/users/" + UserManager.Instance.GetCurrentUser().UserGuid,
            CreatedDate = DateTime.UtcNow,
            ModifiedDate = DateTime.UtcNow
          };

          string insertArtifactVersionQuery = SqlQueryGenerator.PrepareInsertQuery(typeof(TemplateArtifactVersionResponseDto));

          List<(string Query, object Params)> queries = [
            (updateTemplateArtifactQuery, templateArtifactDto),
            (insertArtifactVersionQuery, artifactVersionResponseDto)];

          // Example: an artifact at V1 saved as V2 gets three statements: point the artifact at
          // V2, insert the V2 row, delete the V1 row. With no previous version, only the first two
          // run.
          if (oldVersionId.HasValue)
          {
            var templateArtifactVersion = new TemplateArtifactVersionResponseDto() { Id = oldVersionId.Value };
            var deleteArtifactVersionQuery = SqlQueryGenerator.PrepareDeleteQuery(typeof(TemplateArtifactVersionResponseDto), "Id");
            queries.Add((deleteArtifactVersionQuery, templateArtifactVersion));
          }

          // All statements go through one ExecuteWithinTransactionAsync call, and its boolean
          // result is what this method returns.
          isArtifactInserted = localDbAccessService.ExecuteWithinTransactionAsync(queries).Result;

          Log.LogInformation("LocalMode |  Upload Templated System | Transaction result {IsVersionIdUpdated} while writing Templated System {SystemId} version ID {NewVersionId} at Cache db {PlaceCacheDbPath}",
          isArtifactInserted, saveTemplatedSystemRequestDto.TemplatedSystemCloudInfo.SystemId, newVersionId, placeCacheDbPath);
        }
        else
        {
          Log.LogInformation("LocalMode |  Upload Templated System | Failed to update Templated System artifact with ID {ArtifactId} as Place cache DB does not exist at {PlaceCacheDbPath}",
          templatedSystemArtifactId, placeCacheDbPath);
        }
      }
      catch (Exception ex)
      {
        Log.LogError(ex, "LocalMode | Upload Templated System | An error occurred while updating version ID in Local DB {PackagePath} for templated system {TemplatedSystemName}",
          saveTemplatedSystemRequestDto.PackagePath, saveTemplatedSystemRequestDto.TemplatedSystemCloudInfo.TemplatedSystemName);
      }
      finally
      {
        // As in the other package helpers, only a temporary unzip made here is zipped back over
        // PackagePath and deleted.
        if (!packageCacheExists)
        {
          var zipService = Singleton<ZipServiceProvider>.Instance.GetZipProvider();
          zipService.Zip(unzippedPackagePath, saveTemplatedSystemRequestDto.PackagePath, true);
          zipService.CleanDirectory(unzippedPackagePath, "LocalMode | Upload Templated System | Deleting after updating version");
        }
      }
    }
    else
    {
      Log.LogInformation("LocalMode | Upload Templated System | Package file does not exist at {PackageFilePath}. Could not write templated system {SystemId} version ID {NewVersionId}", 
        packagePath, saveTemplatedSystemRequestDto.TemplatedSystemCloudInfo.SystemId, newVersionId);
    }
    return isArtifactInserted;
  }

  /// <summary>
  /// Returns the created version, or null with true when a clashing id already has its file
  /// uploaded. Null with false means the request was discarded. Other failures are rethrown.
  /// </summary>
  private static async Task<(CreateTemplateArtifactVersionResponseDto?, bool)> TryCreateTemplatedSystemArtifactVersionAsync(SyncServiceRequest syncServiceRequest,
    ErrorInformation errorInformation, CancellationToken cancellationToken)
  {
    CreateTemplateArtifactVersionResponseDto? createTemplateArtifactVersionResponseDto = null;
    bool versionAlreadyUploaded = false;
    var saveTemplatedSystemRequestDto = syncServiceRequest.PlaceFirstMessageDto.Payload as SaveTemplatedSystemRequestDto;
    try
    {
      var localCloudInfo = saveTemplatedSystemRequestDto.TemplatedSystemCloudInfo;
      var tags = new Dictionary<string, string>();
      ArtifactDataPreparationService.FillArtifactTags(tags, saveTemplatedSystemRequestDto.SaveMetadata);

      CreateTemplatedSystemProjectDatabaseArtifactVersionRequestDTO requestDTO = new CreateTemplatedSystemProjectDatabaseArtifactVersionRequestDTO()
      {
        Tags = tags,
        TemplateId = localCloudInfo.TemplateId!.Value,
        TemplateVersionId = new Guid(localCloudInfo.AssociatedTemplateVersionId),
        ClientCreatedTime = saveTemplatedSystemRequestDto.SaveMetadata.ClientCreatedTime,
        Id = saveTemplatedSystemRequestDto.VersionId
      };

      Log.LogInformation("myRoomXC | Creating templated System artifact version {VersionId}.", saveTemplatedSystemRequestDto.VersionId);
      createTemplateArtifactVersionResponseDto = await TelsaTraContainer.GetTemplatedArtifactVersionAPIService()
        .CreateTemplatedSystemArtifactVersionAsync(localCloudInfo.PlaceId!.Value, localCloudInfo.SystemId!.Value, localCloudInfo.TemplatedArtifactId!.Value, requestDTO, cancellationToken);
      Log.LogInformation("myRoomXC | Created templated System artifact version : {CreateTemplateArtifactVersionResponseDto}",
          createTemplateArtifactVersionResponseDto);
    }
    catch (ServiceRequestFailureException ex) when (ex.FailureType == ServiceRequestFailureType.ResourceNotFound)
    {
      var serviceException = CloudUtilities.GetCloudApiErrorCodeFromExceptionMessage(ex.Message);
      // A missing template version is rethrown so the request stays queued and fails as an
      // ordinary error until the template version exists in the cloud.
      if (serviceException?.Code == VersionMissingErrorCode)
      {
        Log.LogError(ex, "myRoomXC | Error occurred while uploading Templated system - Template version corresponding to this room version is not yet uploaded to cloud. The room will be uploaded only after the template version is pushed to cloud.");
        throw;
      }
      else
      {
        Log.LogError(ex, "myRoomXC | Error occurred while uploading Templated system - Template has been reassigned for this system. This room version will not be uploaded and request will be cleared.");
        // Any other NotFound is taken as template reassignment. The request is discarded without
        // throwing, so the result is (null, false).
        DiscardRequestAndCreateNotification(syncServiceRequest, errorInformation, ex);
      }

    }
    catch (ServiceRequestFailureException ex) when (ex.FailureType == ServiceRequestFailureType.BadRequest)
    {
      Log.LogError(ex, "Upload Templated System | Unable to create template artifact version due to ServiceRequestFailureException BadRequest");
      var serviceException = CloudUtilities.GetCloudApiErrorCodeFromExceptionMessage(ex.Message);
      // On an id clash, the code checks whether that existing version already has its file. If it
      // does, the upload is treated as done instead of creating a duplicate.
      if (serviceException?.Code == "version_id_exists")
      {
        var templateSystemInfo = saveTemplatedSystemRequestDto.TemplatedSystemCloudInfo;
        var templatedSystemApiService = TelsaTraContainer.GetTemplatedSystemApiService();

        versionAlreadyUploaded = TemplatedProjectCommonService.IsFileUploadedForExistingVersionId(templateSystemInfo.PlaceId!.Value,
          templateSystemInfo.SystemId!.Value, templateSystemInfo.TemplatedArtifactId!.Value, saveTemplatedSystemRequestDto.VersionId, templatedSystemApiService);

        if (!versionAlreadyUploaded)
        {
          // Otherwise the request gets a fresh id and a bumped timestamp, its manifest is
          // rewritten, and the exception is rethrown. The next attempt with this request then
          // sends the new id.
          var newVersionId = Guid.NewGuid();
          Log.LogError("Upload Templated System | Error occurred while uploading Template - Version ID already exists. Creating new version id {NewVersionId} for artifact {TemplatedArtifactId}", newVersionId, templateSystemInfo.TemplatedArtifactId);
          saveTemplatedSystemRequestDto.VersionId = newVersionId;
          // Increasing the 'client_created_time' metadata of the request by 1 ms to keep the manifest file name unique from previous request.
          saveTemplatedSystemRequestDto.SaveMetadata.ClientCreatedTime++;
          SaveDataInManifestHelper.AddDetailsInManifestFile(syncServiceRequest.PlaceFirstMessageDto, Path.GetDirectoryName(saveTemplatedSystemRequestDto.LocalFilePath)!);
          throw;
        }
      }
      else
      {
        // Any other BadRequest is rethrown unchanged.
        throw;
      }
    }
    catch (ServiceRequestFailureException ex)
    {
      Log.LogError(ex, "myRoomXC | Unable to create templated system artifact version due to ServiceRequestFailureException {FailureType}", Enum.GetName(typeof(ServiceRequestFailureType), ex.FailureType));
      throw;
    }
    catch (Exception ex)
    {
      Log.LogError(ex, "myRoomXC | Unable to  create templated system artifact version");
      throw;
    }

    return (createTemplateArtifactVersionResponseDto, versionAlreadyUploaded);
  }

  /// <summary>
  /// Discard the upload request as no retry is required and create error json file.
  /// </summary>
  private static void DiscardRequestAndCreateNotification(SyncServiceRequest syncServiceRequest, ErrorInformation errorInformation, ServiceRequestFailureException ex)
  {
    // As the issue is came when reassignment is happened; so request will drop.
    syncServiceRequest.RequestStatus = RequestStatus.NonRecoverableError;
    // Message is set after FillErrorInformation so that the reassignment text replaces whatever
    // the exception filled in.
    errorInformation.FillErrorInformation(ex);
    // Overriding the error code with 'reassignment' code for this specific case.
    errorInformation.Message = TemplateReassignedForRoom;
    // The notification is written before the request files are deleted, and the deletion spares
    // only Error.json.
    ConnectSyncServiceNotificationsGenerator.WriteNotificationManifestForTemplatedSystem(syncServiceRequest, errorInformation);
    DeleteDiscardedRequestDataFromDisk(syncServiceRequest);
  }

  /// <summary>
  /// Delete all files of the request from disk, except the error file.
  /// </summary>
  private static void DeleteDiscardedRequestDataFromDisk(SyncServiceRequest syncServiceRequest)
  {
    // The request folder is the directory that holds the request's local file.
    string requestDirectoryPath = Path.GetDirectoryName(((SaveTemplatedSystemRequestDto)syncServiceRequest.PlaceFirstMessageDto.Payload).LocalFilePath);
    // Every file in the folder except a file whose full path equals Error.json is deleted.
    // Subfolders are not touched.
    Directory.GetFiles(requestDirectoryPath).Except([Path.Combine(requestDirectoryPath, "Error.json")]).ForEach(File.Delete);
  }

  /// <summary>
  /// This method will be used to cleanup from disk and request queue after successful upload of an upload request.
  /// </summary>
  /// <param name="queueId">Queue Id from which cleanup is to be done</param>
  /// <param name="placeFirstMessageDto">PlaceFirstMessageDto for which cleanup has to be done</param>
  public static void PerformUploadCleanup(string queueId, PlaceFirstMessageDto placeFirstMessageDto)
  {
    try
    {
      // A payload of another type throws on this cast and is only logged, with no cleanup done.
      SaveTemplatedSystemRequestDto dto = (SaveTemplatedSystemRequestDto)placeFirstMessageDto.Payload;
      // "Save" is logged as the group id, the same name groupServiceForUpload was created with.
      Log.LogInformation("PlaceFirstQueueCleanup | myRoomXC | Group ID : {GroupId} | Queue ID: {QueueId} | Cleaning up request from queue : Request ID : {RequestId} Timestamp : {Timestamp} ", "Save", queueId, placeFirstMessageDto.ID, placeFirstMessageDto.Timestamp);
      PlaceFirstCommonUploadService.RemoveUploadData(dto.LocalFilePath, queueId, placeFirstMessageDto);
    }
    catch (Exception ex)
    {
      Log.LogError(ex, "PlaceFirstQueueCleanup | myRoomXC | Group ID : {GroupId} | An error occurred while performing upload queue clean up.", "Save");
    }
  }

  /// <summary>
  /// Returns the local file path of the last request queued for this artifact, or null when the
  /// queue has no member or its last payload is not a templated system save.
  /// </summary>
  public static string? GetLatestPendingUploadPath(string? artifactQueueId)
  {
    string? pendingUploadPath = null;
    var lastRequest = groupServiceForUpload.GetLastMemberFromQueue(artifactQueueId);
    if (lastRequest?.PlaceFirstMessageDto.Payload is SaveTemplatedSystemRequestDto lastDto)
    {
      Log.LogInformation("myRoomXC | Template | Found pending upload for {ArtifactQueueId}", artifactQueueId);
      pendingUploadPath = lastDto.LocalFilePath;
    }
    return pendingUploadPath;
  }

  /// <summary>
  /// All logging in this class goes through this property.
  /// </summary>
  private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
  private class LogT { }
}
