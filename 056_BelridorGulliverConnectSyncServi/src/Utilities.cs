/*
 * Builds per-system download folders under PlaceFirstDirectory, deletes files and folders while
 * logging failures instead of throwing, and keeps a background loop polling internet reachability.
 * The path builders resolve IDirectorySystem from ConnectSyncServicesContainer and create the
 * folder before returning its "db" child, so the container must be set up before they are called.
 * RefreshInternetStatus subscribes a logging handler to
 * RemoteServiceUtilities.OnInternetStatusChanged, and CleanUpOnServiceEnd removes it, so the two
 * bracket the service's lifetime. Shared constants name the manifest, error and done files and the
 * error codes used by the sync workflows.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Threading.Tasks;
using DapperExtensions;
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.ConnectSyncService.DI;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.Infrastructure.Utilities.IFileSystem;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.PlaceFirst;
using Belridor.Gulliver.PlaceFirst.MessagePayload;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.ConnectSyncService
{
    [BelridorLogging]
    public static partial class Utilities
    {
        public static bool IsInTestMode { get; set; }

        public const int MaxFilePathLength = 256;

        public const string ManifestFileName = "Manifest.json";

        public const string ErrorManifestFileName = "Error.json";

        public const string DoneStatusFileName = "Done";

        public const string UnknownErrorCode = "UnknownError";

        public const string InternetNotAvailableErrorCode = "InternetNotAvailable";

        public const string PlaceCacheWriteFailedErrorCode = "PlaceCacheWriteFailed";

        public const string JSONFileSaveExtension = ".json";

        /// <summary>
        /// Returns the artifact's GUI guid with delimiters stripped; unlike the path overload
        /// below, it has no fallback when that guid is blank.
        /// </summary>
        public static string GetDownloadedFileGuiGuid(ArtifactDto artifactDto)
        {
            return PlaceFirstUtilities.StripDelimiters(artifactDto.GetArtifactGuiGuid());
        }

        /// <summary>
        /// Uses the artifact's stripped GUI guid as the folder name, falling back to the stripped
        /// artifactId when that guid is null, empty or whitespace, then hands off to the timestamp
        /// overload, which creates the folder.
        /// </summary>
        public static string GetDownloadedFilePath(ArtifactDto artifactDto, Guid artifactId, string timestamp)
        {
            var guiGuid = PlaceFirstUtilities.StripDelimiters(artifactDto.GetArtifactGuiGuid());
            if (string.IsNullOrWhiteSpace(guiGuid))
            {
                guiGuid = PlaceFirst.PlaceFirstUtilities.StripDelimiters((Guid?)artifactId);
            }

            return GetDownloadedFilePath(guiGuid, timestamp);
        }

        /// <summary>
        /// Builds PlaceFirstDirectory/guiGuid/Open/timestamp, creates that folder and returns the
        /// path of "db" inside it, so the returned path always points into a folder that already
        /// exists.
        /// </summary>
        public static string GetDownloadedFilePath(string guiGuid, string timestamp)
        {
            var path = Path.Combine(
                PlaceFirst.PlaceFirstUtilities.PlaceFirstDirectory,
                guiGuid,
                "Open",
                timestamp);

            var IDirectorySystem = ConnectSyncServicesContainer.GetService<IDirectorySystem>();
            // A folder for this timestamp already exists when the same system is opened twice
            // within one second; the current time, formatted with TimestampFormat, then replaces
            // the caller's timestamp so the earlier open's folder is not reused.
            if (IDirectorySystem.Exists(path))
            {
                // If the path exists in the same second for opening system - new time stamp should be generated.
                path = Path.Combine(
                    PlaceFirst.PlaceFirstUtilities.PlaceFirstDirectory,
                    guiGuid,
                    "Open",
                    DateTime.Now.ToString(PlaceFirst.PlaceFirstUtilities.TimestampFormat));
            }
            IDirectorySystem.Create(path);

            return Path.Combine(path, "db");
        }

        /// <summary>
        /// Versioned variant: the folder under Open is named after the stripped versionId instead
        /// of a timestamp, so the same version always maps to the same folder, and Create is called
        /// with no existence check.
        /// </summary>
        public static string GetDownloadedFilePath(string guiGuid, Guid versionId)
        {
            var downloadedPathForProjectDatabase = PlaceFirst.PlaceFirstUtilities.StripDelimiters((Guid?)versionId);
            var path = Path.Combine(
               PlaceFirst.PlaceFirstUtilities.PlaceFirstDirectory,
               guiGuid,
               "Open",
               downloadedPathForProjectDatabase);

            ConnectSyncServicesContainer.GetService<IDirectorySystem>().Create(path);

            return Path.Combine(path, "db");
        }

        /// <summary>
        /// Deletes the file only when the path is non-empty and the file exists; in-use, access and
        /// any other exceptions are caught and logged, not rethrown, so a failed delete leaves the
        /// file in place without stopping the caller.
        /// </summary>
        public static void DeleteFile(string filePath)
        {
            try
            {
                if (!string.IsNullOrEmpty(filePath))
                {
                    var fileSystem = ConnectSyncServicesContainer.GetService<IFileSystem>();
                    if (fileSystem.Exists(filePath))
                    {
                        Log.LogInformation("Deleting file {FilePath}", filePath);
                        fileSystem.Delete(filePath);
                        Log.LogInformation("File {FilePath} was deleted", filePath);
                    }
                }
            }
            catch (IOException ioException)
            {
                Log.LogError(ioException, "Could not delete File {FilePath} as it was in use", filePath);
            }
            catch (UnauthorizedAccessException unauthorizedAccessException)
            {
                Log.LogError(unauthorizedAccessException, "Could not delete File {FilePath} as access was not there", filePath);
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Could not delete File {FilePath}", filePath);
            }
        }

        /// <summary>
        /// Deletes a folder recursively, contents included; a missing folder is only logged, and
        /// failures are caught and logged without rethrowing. The existence check and delete go
        /// through Directory directly, not the IDirectorySystem service used by the path builders.
        /// </summary>
        public static void DeleteDirectory(string path)
        {
            Log.LogInformation("Deleting folder {Path}", path);
            if (Directory.Exists(path))
            {
                try
                {
                    Directory.Delete(path, true);
                    Log.LogInformation("Folder {Path} deleted", path);
                }
                catch (IOException ioException)
                {
                    Log.LogError(ioException, "Could not delete file as it was in use");
                }
                catch (UnauthorizedAccessException unauthorizedAccessException)
                {
                    Log.LogError(unauthorizedAccessException, "Could not delete file as access was not there");
                }
                catch (Exception ex)
                {
                    Log.LogError(ex, "Could not delete file");
                }
            }
            else
            {
                Log.LogInformation("Folder {Path} does not exist", path);
            }
        }

        /// <summary>
        /// Removes the Temp and Manifest folders under the application-independent common folder;
        /// because DeleteDirectory only logs when a folder is absent, calling this after they are
        /// gone is harmless.
        /// </summary>
        public static void DeleteOldFolderStructure()
        {
            var connectSyncServiceRootFolder = Path.Combine(
                GulliverCoreConfiguration.Instance.ApplicationIndependentCommonFolderPathWRTApplicationData);
            var tempPath = Path.Combine(connectSyncServiceRootFolder, "Temp");
            DeleteDirectory(tempPath);
            var manifestPath = Path.Combine(connectSyncServiceRootFolder, "Manifest");
            DeleteDirectory(manifestPath);
        }

        /// <summary>
        /// Appends the ".json" extension, so "Report" becomes "Report.json".
        /// </summary>
        public static string GetJsonFileName(string fileName)
        {
            return fileName + JSONFileSaveExtension;
        }

        /// <summary>
        /// Detaches the status-change handler that RefreshInternetStatus attached.
        /// </summary>
        internal static void CleanUpOnServiceEnd()
        {
            RemoteServiceUtilities.OnInternetStatusChanged -= InternetStatusChanged;
        }

        /// <summary>
        /// Attaches the logging handler and checks status once on the calling thread, then loops
        /// forever: every 30000 ms (30 seconds) it runs GetInternetStatus on the thread pool, so
        /// the returned task ends only if an exception escapes the loop.
        /// </summary>
        public static async Task RefreshInternetStatus()
        {
            RemoteServiceUtilities.OnInternetStatusChanged += InternetStatusChanged;
            RemoteServiceUtilities.GetInternetStatus();

            while (true)
            {
                await Task.Run(() => RemoteServiceUtilities.GetInternetStatus());
                await Task.Delay(TimeSpan.FromMilliseconds(30000));
            }

        }

        /// <summary>
        /// Only logs the new reachability value; status changes trigger no other action here.
        /// </summary>
        private static void InternetStatusChanged(object? sender, bool isInternetAvailable)
        {
            Log.LogInformation("Internet Connection Status: {IsInternetAvailable}", isInternetAvailable);
        }

        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;

        private class LogT { }
    }
}
