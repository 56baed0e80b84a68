/*
 * Coordinates the upload side of the shared "Save" request group. UploadPendingFiles starts the
 * group's processing under a process-wide mutex, and when an upload ends,
 * PerformPostUploadOperations chooses between the request's cleanup and error handlers.
 * RemoveUploadData deletes the artifact folder, removes the request from its queue, deletes higher
 * folders once the queue and open folder are empty, and drops any matching failure notice. Every
 * method reads or changes the queues of one RequestGroupService instance, so they all see the same
 * queue state. IsUploadPendingForPlace answers from the cache service, and the remaining helpers
 * clear download folders, create marker files and build a no-internet error.
 */
using Belridor.Gulliver.ConnectSyncService.DI;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.PlaceFirst;
using Belridor.Gulliver.PlaceFirst.MessagePayload;
using Microsoft.Extensions.Logging;
using System;
using System.IO;
using System.Linq;
using System.Threading;
using StatusCode = Belridor.Gulliver.PlaceFirst.MessagePayload.SaveArtifactStatusCode;

namespace Belridor.Gulliver.ConnectSyncService.PlaceFirstCommunication
{
  [BelridorLogging]
  public static partial class PlaceFirstCommonUploadService
  {
    /// <summary>
    /// Static, so every caller in the process shares it; a Mutex is thread-affine, so ReleaseMutex
    /// must run on the thread that called WaitOne.
    /// </summary>
    private static readonly Mutex mutex = new();
    /// <summary>
    /// The single group instance for "Save"; every queue lookup and removal in this class goes
    /// through it.
    /// </summary>
    private static readonly RequestGroupService groupServiceForUpload = RequestGroupService.GetInstance("Save");
    internal const int uploadTimeoutInMilliseconds = 120000; // 120 seconds

    private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;

    private class LogT { }

    /// <summary>
    /// Starts processing the pending items of the "Save" request group.
    /// </summary>
    public static void UploadPendingFiles()
    {
      Log.LogInformation("Upload Pending Files started at {TimeStarted}", DateTime.Now.ToLongTimeString());
      try
      {
        // The mutex is used to ensure only one thread on the below block
        // of code is executed at a time.
        if (mutex.WaitOne())
        {
          // WaitOne blocks without a timeout, so concurrent callers start processing one after
          // another rather than together.
          groupServiceForUpload.StartProcessing();
        }
      }
      catch (Exception ex)
      {
        Log.LogError(ex, "An error occurred while uploading pending files.");
      }
      finally
      {
        // Runs on every path, including after an exception from StartProcessing has been logged.
        mutex.ReleaseMutex();
      }
    }

    /// <summary>
    /// Returns true only when queueId is a group member, the request is not TSU_UPSAVE, and its
    /// queue's Count() is above 1. For example, a failed non-TSU_UPSAVE request with a count of 2
    /// is discarded, while the same request with a count of 1, or with an unknown queueId, returns
    /// false.
    /// </summary>
    internal static bool ShouldDiscardUploadFailure(PlaceFirstMessageDto placeFirstMessageDto, string queueId)
    {
      bool shouldDiscardUploadFailure = false;

      if (groupServiceForUpload.GetGroupQueueMembers().ContainsKey(queueId))
      {
        IQueueRequestProcessor messageQueue = groupServiceForUpload.GetGroupQueueMembers()[queueId];

        shouldDiscardUploadFailure = placeFirstMessageDto.RequestType != PlaceFirstRequestType.TSU_UPSAVE &&
            messageQueue.Count() > 1;
      }

      return shouldDiscardUploadFailure;
    }

    /// <summary>
    /// Each finished upload gets exactly one outcome: cleanup on success, cleanup when the failure
    /// is discardable, and otherwise the request's own OnError.
    /// </summary>
    internal static void PerformPostUploadOperations(
    SyncServiceRequest syncServiceMessageData,
    ErrorInformation errorInformation,
    StatusCode saveArtifactStatusCode,
    string queueId)
    {
      // If the save response returned a success status code 
      // after processing all upcoming saves
      if (saveArtifactStatusCode == StatusCode.UploadSuccessful)
      {
        syncServiceMessageData.OnCleanup(
            queueId,
            syncServiceMessageData.PlaceFirstMessageDto);
      }
      // If the upcoming upload process retried multiple times for error save
      // due to no internet connection or the cloud database being busy/unavailable.
      // To avoid bushyness in the queue, the request for error saves are in
      // queue for maximum of 2 minutes (120 secs/10 retries).
      // All requests other than TSU_UpSave are discarded within a definite time frame
      // when an error save is in-progress. If the request is not discarded,
      // the queue will remain busy until TSU_Upsave gets uploaded.
      else if (ShouldDiscardUploadFailure(
          syncServiceMessageData.PlaceFirstMessageDto,
          queueId))
      {
        syncServiceMessageData.OnCleanup(
            queueId,
            syncServiceMessageData.PlaceFirstMessageDto);
      }
      else
      {
        // Reached for any failed TSU_UPSAVE request, or for a failed request that is alone in its
        // queue or whose queue is not registered.
        syncServiceMessageData.OnError(
            syncServiceMessageData,
            errorInformation);
      }
    }

    /// <summary>
    /// Performs all deletions for save case under below sections:
    /// Open folder(s),
    /// RequestSync and
    /// ConnectSyncNotifications
    /// Contains static operation on the singleton groupservice
    /// </summary>
    /// <param name="filePath">Represents the uploaded filepath</param>
    /// <param name="queueId">Represents the queue id</param>
    /// <param name="uploadRequestMessageDto">Message data associated with the upload request.</param>
    /// <returns>
    /// True - If the number of request in the queue is 0,
    /// else false.
    /// </returns>
    internal static bool RemoveUploadData(
string filePath,
string queueId,
PlaceFirstMessageDto uploadRequestMessageDto)
    {
      // Remove the uploaded file's data like open, requestsync, logs etc.
      string directoryForArtifact = PlaceFirstUtilities.GetParentFolderPath(filePath);
      Log.LogInformation("Request ID {RequestId} finished; removing directories", uploadRequestMessageDto.ID);
      // Deletes the folder that directly holds the uploaded file.
      Utilities.DeleteDirectory(directoryForArtifact);

      // This is to help RC display an upload status
      if(Directory.Exists(directoryForArtifact))
      {
        // Runs only when the folder survived the delete; an empty "Done" file then marks the
        // leftover folder as finished.
        MaintainStatusFileForDiscardedRequest(Path.Combine(directoryForArtifact, "Done"));
      }

      // This result is also the method's return value.
      bool isQueueEmpty = groupServiceForUpload.RemoveFromQueue(queueId);

      // Remove the guid and open folders.
      string openFolderPath = PlaceFirstUtilities.GetParentFolderPath(directoryForArtifact);
      DirectoryInfo openDir = new DirectoryInfo(openFolderPath);
      // All three checks must hold before deleting higher up. With GetParentFolderPath taken as
      // one level up, a file at G/O/A/f gives artifact folder G/O/A and open folder G/O, and G is
      // deleted only when G/O has no subfolders left.
      if (isQueueEmpty && !groupServiceForUpload.GetGroupQueueMembers().ContainsKey(queueId) &&
          openDir.GetDirectories().Length == 0)
      {
        Utilities.DeleteDirectory(PlaceFirstUtilities.GetParentFolderPath(openFolderPath));
      }

      // Runs whatever the queue state, so a stale failure notice for this request ID is dropped
      // after every removal.
      RemoveUploadFailureNotificationIfExists(uploadRequestMessageDto);
      return isQueueEmpty;
    }

    private static void RemoveUploadFailureNotificationIfExists(PlaceFirstMessageDto placeFirstMessageDto)
    {
      // The type pattern already excludes null; if the payload is any other type, nothing is
      // removed.
      if (ConnectSyncServiceNotificationsGenerator.GetCssNotifications(placeFirstMessageDto).Payload is NotificationsResponseDto notificationsResponseDto and not null)
      {
        // Matches by request ID, and only the first match is removed.
        NotificationManifestDto? existingNotification = notificationsResponseDto.Notifications.Find(x => x.RequestMessage.ID == placeFirstMessageDto.ID);
        if(existingNotification is not null)
        {
          ConnectSyncServiceNotificationsGenerator.RemoveExistingNotification(existingNotification.RequestMessage.ID);
        }
      }
    }

    /// <summary>
    /// Deletes the 'Open' folder and its contents for the supplied
    /// GUID when a correct or error response is received for download TSU call.
    /// </summary>
    /// <param name="guiGuid">Contains the GUID of artifact.</param>
    public static void ClearDownloadedFiles(Guid guiGuid)
    {
      // The path is built as PlaceFirstDirectory, then the GUID without delimiters, then "Open".
      string guidWithoutDelimiters = PlaceFirstUtilities.StripDelimiters(guiGuid);
      Utilities.DeleteDirectory(Path.Join(PlaceFirstUtilities.PlaceFirstDirectory,
          guidWithoutDelimiters, "Open"));
    }

    /// <summary>
    /// Creates an empty file only when none exists and leaves an existing file untouched. Failures
    /// are logged under group "Save" and swallowed so that cleanup carries on.
    /// </summary>
    internal static void MaintainStatusFileForDiscardedRequest(string statusFilePath)
    {
      try
      {
        if (!File.Exists(statusFilePath))
        {
          // Close releases the handle at once, so the new file is not held open.
          File.Create(statusFilePath).Close();
        }
      }
      catch (Exception ex)
      {
        Log.LogError(ex, "PlaceFirstQueueCleanup | Group ID : {GroupId} | An error occurred while creating status file at {StatusFilePath}.",
            "Save", statusFilePath);
      }
    }

    /// <summary>
    /// Iterates through the contents of cache to find if the corresponding cached artifact is pending 
    /// for upload to the cloud
    /// </summary>
    /// <param name="placeId">The id of the place for which there is a cached file available</param>
    /// <param name="artifactProjectType">The artifact project type for the place id for which cache is available</param>
    /// <returns>True if there is pending upload for the artifact identified by placeId and artifact project type.
    /// Returns false otherwise</returns>
    public static bool IsUploadPendingForPlace(Guid placeId, string artifactProjectType)
    {
      // Without a "Save" group nothing can be pending, so the cache is not surveyed.
      if (!RequestGroupService.Contains("Save"))
      {
        return false;
      }

      // Any cached artifact whose PlaceId and ArtifactProjectType both match counts as pending.
      // The string comparison is ordinal and case-sensitive.
      return ConnectSyncServicesContainer.GetPlaceFirstCacheService()
        .SurveyContentsOfCache().Values.Any(art => art.PlaceId == placeId && art.ArtifactProjectType == artifactProjectType);
    }

    /// <summary>
    /// Builds a new error object on each call, stamped with local time in TimestampFormat, and its
    /// Operation is always Upload.
    /// </summary>
    internal static ErrorInformation GetNoInternetErrorInformation()
    {
      return new ErrorInformation
      {
        Code = "InternetNotAvailable",
        Operation = Operation.Upload,
        Message = "Upload not started due to Internet not available.",
        Timestamp = DateTime.Now.ToString(PlaceFirstUtilities.TimestampFormat)
      };
    }
  }
}
