/*
 * Builds the folder paths a cloud-linked project is saved into, opened from after migration, or
 * converted to, and gathers files for collection: recent save folders under the place-first
 * directory plus the local cache databases reported by the sync service. The path helpers share
 * one layout of place-first directory, place identifier, Save folder, timestamp folder and db
 * file, and the file collector depends on that layout to find recent saves. Other helpers ask the
 * sync service for its cache folder, check a place's intended system type in the cloud, map
 * request failures to localized messages and write version history records.
 */
using Autofac;
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.BelteVan.Utilities;
using Belridor.Gulliver.PlaceFirst.ConnectSyncCommunication;
using Belridor.Gulliver.PlaceFirst.MessagePayload;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace Belridor.Gulliver.PlaceFirst
{
    [BelridorLogging]
    public static partial class PlaceFirstUtilities
    {
        /// <summary>
        /// Created once when the class is first used and shared by every localized string lookup
        /// below.
        /// </summary>
        private static readonly IBelridorI18NReaderInstance languageManager = BelridorI18NReader.GetReader().GetInstance();
        public static bool IsInTestMode { get; set; }
        public static string PlaceFirstDirectory
        {
            // In test mode the root is a "PF" folder under the current working directory, so every
            // path built from PlaceFirstDirectory moves with it.
            get => IsInTestMode
                ? Path.Combine(Directory.GetCurrentDirectory(), "PF")
                : GulliverConfiguration.Instance.PlaceFirstDirectory;
        }

        private const string MyRoomXcFileFilter = "*.sqlite";
        public static string AthenaMigrationDirectoryPath => Path.Combine(PlaceFirstDirectory, AthenaMigration);
        public static string PipeName = "Belridor.ConnectSyncService";
        public static readonly string PlaceFirstScreen = "Place first screen";
        /// <summary>
        /// Fixed-width, most significant field first, so these 17-digit folder names sort in time
        /// order when compared as plain strings; the file collector relies on this.
        /// </summary>
        public static string TimestampFormat = "yyyyMMddHHmmssfff";
        public const string Save = "Save";
        public const string Open = "Open";
        public const string DbFileName = "db";
        public const string Export = "Export";
        /// <summary>
        /// The Windows extended-length prefix, which lets file APIs accept paths longer than the
        /// classic path length limit.
        /// </summary>
        private const string longPathPrefix = @"\\?\";
        public const string AthenaMigration = "AthenaMigration";
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }

        public static string GetServiceErrorMessage(ServiceRequestFailureType failureType)
        {
            string errorMessage;
            // Several failure types share one message: bad response code and no response give the
            // save error, while timeout and a missing pub/sub connection give the load error. Any
            // type not listed falls to the generic error.
            switch (failureType)
            {
                case ServiceRequestFailureType.ErrorResponse:
                case ServiceRequestFailureType.NotResponding:
                    errorMessage = languageManager.GetString(I18NStringKey.PF_ETS_SAVE_ERROR, null);
                    break;
                case ServiceRequestFailureType.RequestTimedOut:
                case ServiceRequestFailureType.NoPubSubConnection:
                    errorMessage = languageManager.GetString(I18NStringKey.PF_ETS_LOAD_ERROR, null);
                    break;
                case ServiceRequestFailureType.MissingMessagePayload:
                    errorMessage = languageManager.GetString(I18NStringKey.PF_ETS_RESPONSE_ERROR, null);
                    break;
                case ServiceRequestFailureType.BelridorUpdateAvailableAndInstalled:
                    errorMessage = languageManager.GetString(I18NStringKey.MyRoomXCInstallErrorMessage, null);
                    break;
                default:
                    errorMessage = languageManager.GetString(I18NStringKey.PF_ETS_ERROR, null);
                    break;
            }

            return errorMessage;
        }

        public static void ShowError(string error)
        {
            // The dialog is queued on the application's UI dispatcher, falling back to the calling
            // thread's dispatcher when no application is running.
            UtilityFunctions.RunOnUIThreadAsync(System.Windows.Application.Current?.Dispatcher ?? Dispatcher.CurrentDispatcher, (Action)(() =>
            {
                Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowError(error);
            }), DispatcherPriority.Normal);
        }

        public static string GetParentFolderName(string filePath)
        {
            // filePath must not be a root, because a root has no Parent and the property access
            // would throw.
            var parentInfo = new DirectoryInfo(filePath).Parent;
            return parentInfo.Name;
        }
        public static string GetParentFolderPath(string filePath)
        {
            var parentInfo = new DirectoryInfo(filePath).Parent;
            return parentInfo.FullName;
        }

        public static void CreateParentDirectory(string filePath)
        {
            UtilityFunctions.CreateDirectoryIfNotPreset(Directory.GetParent(filePath).ToString());
        }

        public static void DeleteParentDirectory(string filePath)
        {
            UtilityFunctions.DeleteDirectoryRecursive(Directory.GetParent(filePath).ToString());
        }

        /// <summary>
        /// Returns at most two keys: "PF" with the saved project files and "myRoomXC" with the
        /// cache databases, the latter only when the reported cache folder exists. The call blocks
        /// while the sync service answers.
        /// </summary>
        public static Dictionary<string, List<string>> GeneratePlaceFirstFileList(string filePath)
        {
            var keyAndFiles = GetPlaceFirstFileDetails(filePath);

            AddmyRoomXCLocalCacheFiles(keyAndFiles);

            return keyAndFiles;
        }

        private static Dictionary<string, List<string>> GetPlaceFirstFileDetails(string filePath)
        {
            var keyAndFiles = new Dictionary<string, List<string>>();
            // Recursive calls pass an already prefixed path, so the StartsWith check keeps the
            // prefix from being added twice.
            filePath = (UtilityFunctions.IsInTestMode || filePath.StartsWith(longPathPrefix)) ? filePath : $@"{longPathPrefix}" + filePath;

            var files = new List<string>();

            // Stays true only while no file has been seen in this folder.
            bool isDirectoryAdded = true;
            foreach (var file in Directory.GetFiles(filePath))
            {
                files.Add(file);
                isDirectoryAdded = false;

            }

            //If there are no sub-folders in the directory, add the folder name to file so that folder is created in the Extract path
            if (isDirectoryAdded && Directory.GetDirectories(filePath).Length == 0)
            {
                files.Add(filePath + "/");
            }

            // Each subfolder is treated as one place folder; only its Save folder is searched and
            // other subfolders are ignored.
            foreach (var path in Directory.GetDirectories(filePath))
            {
                var tempDir = new DirectoryInfo(Path.Combine(path, Save));

                if (!tempDir.Exists)
                {
                    continue;
                }

                // Timestamp folder names sort in time order, so descending order plus Take(5)
                // keeps the five newest saves of each place. Each of them is walked recursively
                // and its files are flattened into this list.
                foreach (var dir in tempDir.GetDirectories().OrderByDescending(x => x.Name).Take(5))
                {
                    foreach (var list in GetPlaceFirstFileDetails(dir.FullName).Values)
                    {
                        foreach (var file in list)
                        {
                            files.Add(file);
                        }
                    }
                }
            }

            // keyAndFiles is created fresh in this call, so the result carries the files under the
            // single key "PF".
            if (keyAndFiles.TryGetValue("PF", out List<string> val))
            {
                val.AddRange(files);
            }
            else
            {
                keyAndFiles.Add("PF", files);
            }

            return keyAndFiles;
        }

        private static void AddmyRoomXCLocalCacheFiles(Dictionary<string, List<string>> keyAndFiles)
        {
            var request = new PlaceFirstMessageDto
            {
                ID = Guid.NewGuid().ToString(),
                MessageType = PlaceFirstMessageTypeEnum.GetMyRoomXCLocalCachePath.ToString()
            };

            // .Result blocks the calling thread until the sync service replies or the request
            // ends.
            var myRoomXcLocalCachePath = PlaceFirstServicesContainer.GetService<IGuiToConnectSyncServiceCommunicationService>().SendRequestAndGetResponse(request, 300000, LogLevel.Information).Result;

            // A missing folder or a null reply adds nothing, and the "myRoomXC" key is then absent
            // from the result.
            if (Directory.Exists(myRoomXcLocalCachePath))
            {
                // Matches only *.sqlite files directly inside the cache folder, not in its
                // subfolders.
                var sqliteFiles = Directory.GetFiles(myRoomXcLocalCachePath, MyRoomXcFileFilter);

                if (keyAndFiles.TryGetValue("myRoomXC", out List<string> val))
                {
                    val.AddRange(sqliteFiles);
                    return;
                }

                keyAndFiles.Add("myRoomXC", sqliteFiles.ToList());
            }
        }

        public static string GetMyRoomXCLocalCacheDirectory()
        {
            var request = new PlaceFirstMessageDto
            {
                ID = Guid.NewGuid().ToString(),
                MessageType = PlaceFirstMessageTypeEnum.GetMyRoomXCLocalCachePath.ToString()
            };

            // Same request as the file collector uses, but the reported path is returned as is,
            // without checking that it exists.
            return PlaceFirstServicesContainer.GetService<IGuiToConnectSyncServiceCommunicationService>()
                                              .SendRequestAndGetResponse(request, 300000, LogLevel.Information).Result;
        }

        public static string GetAthenaMigratedOpenProjectDirectory()
        {
            // Each call makes a new folder name, so two migrations in different milliseconds never
            // share a folder.
            var time = DateTime.Now.ToString(TimestampFormat);

            return Path.Combine(AthenaMigrationDirectoryPath, time);
        }

        public static string GetPlaceFirstFileSavePath(bool isInPlaceFirstMode, Guid guid)
        {
            var filePath = string.Empty;

            if (isInPlaceFirstMode)
            {
                // Reads the local preference AthenaInstallerMigrationDisabled.
                var athenaMigrationEnabled = Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.AthenaInstallerMigrationDisabled, PreferenceTypes.Local);

                // A path is built only when the stored value is the boolean false; a missing,
                // non-boolean or true value leaves the empty string.
                if (athenaMigrationEnabled is bool { } val && val == false)
                {
                    filePath = Path.Combine(GetPlaceFirstUploadDirectory(guid), DbFileName);
                }
            }

            return filePath;
        }

        internal static string GetPlaceFirstUploadDirectory(Guid queueIdentifier)
        {
            var placeIdentifier = StripDelimiters(queueIdentifier);
            var time = DateTime.Now.ToString(TimestampFormat);
            // Gives PlaceFirstDirectory\<32-character id>\Save\<17-digit timestamp>, the layout
            // the file collector walks when picking the five newest saves.
            var directory = Path.Combine(PlaceFirstDirectory, placeIdentifier, Save, time);

            return directory;
        }

        public static string GetConversionFilePath(bool isInPlaceFirstMode, string currentFileName)
        {
            string dbPath;
            if (isInPlaceFirstMode)
            {
                // Uses the current project's Guid, so in place-first mode the result can be the
                // empty string, as GetPlaceFirstFileSavePath explains.
                dbPath = GetPlaceFirstFileSavePath(isInPlaceFirstMode, Project.Fetch().Guid);
            }
            else
            {
                dbPath = currentFileName;

                // With no current file name, the bare project name is used instead of a full path.
                if (string.IsNullOrEmpty(dbPath))
                {
                    dbPath = Project.Instance.Name;
                }
            }

            return dbPath;
        }

        /// <summary>
        /// Return window title based on mode (place-first/standalone)
        /// </summary>
        /// <param name="filePath">Current selected project file path</param>
        /// <param name="isInPlaceFirstMode">Boolean based on mode</param>
        /// <returns>Window title</returns>
        public static string GetWindowsTitle(string filePath, bool isInPlaceFirstMode)
        {
            if (!isInPlaceFirstMode)
            {
                return languageManager.GetString(I18NStringKey.W_MAINWINDOW_TITLE, null) + filePath;
            }

            // In place-first mode the given path is ignored and the title is built from the
            // project name plus the configured save file extension.
            return languageManager.GetString(I18NStringKey.W_MAINWINDOW_TITLE, null) +
                   Project.Instance.Name +
                   GulliverConfiguration.Instance.SaveFileExtension;
        }

        /// <summary>
        /// Update database version history with operation types
        /// </summary>
        public static void UpdateVersionHistoryTableInDatabase(IEnumerable<VersionOperationTypes> versionOperationTypes)
        {
            foreach (var versionOperation in versionOperationTypes)
            {
                // Downgrade operations are never recorded.
                if (versionOperation == VersionOperationTypes.Downgrade)
                {
                    continue;
                }

                // Every other operation writes its own record with the current project version, so
                // repeated entries in the input give repeated records.
                VersionHistoryManager.SaveVersionHistoryRecord(
                    DatabaseVersionManager.CurrentProjectVersion, versionOperation);

                Log.LogInformation(
                    "Place-First | Version history is updated with operation type: {VersionOperationType}",
                    versionOperation);
            }
        }


        /// <summary>
        /// This method strips out the dashes - from a guid.
        /// </summary>
        public static string StripDelimiters(Guid? guid)
        {
            // A null Guid gives the empty string; otherwise the 36-character text form loses its
            // four dashes and becomes 32 characters.
            var strippedGuid = guid.HasValue ? guid.Value.ToString() : string.Empty;
            return strippedGuid.Replace("-", string.Empty);
        }

        /// <summary>
        /// Check if given place id with site is myRoomXC
        /// </summary>
        /// <param name="placeId">Child place ID</param>
        /// <returns>bool value specifying whether the place is a myRoomXC place</returns>
        public static async Task<(bool? isMyRoomXCPlace, string placeName)> IsMyRoomXCPlace(Guid placeId)
        {
            // Stays null when the cloud lookup returns no Dto, so callers can tell a failed lookup
            // from a place that is not myRoomXC.
            bool? isMyRoomXCPlace = null;
            string placeName = null;
            var placeResponse =
                await PlaceApiHelper.GetPlaceDetailsFromCloud(placeId, CancellationToken.None, true);

            if (placeResponse?.Dto != null)
            {
                placeName = placeResponse.Dto.Name;

                // A place with no application data, or with no IntendedSystemType entry, counts as
                // not myRoomXC.
                if (placeResponse.Dto.ApplicationData is Dictionary<string, object> appData &&
                    appData.ContainsKey("IntendedSystemType"))
                {
                    // The value is serialized to JSON and searched for the substring, so a plain
                    // string, an array containing it, or a longer text that includes it all match.
                    // The match is case-sensitive, and a null value serializes to "null" and gives
                    // false.
                    if (JsonConvert.SerializeObject(appData["IntendedSystemType"])?.Contains("myRoomXC") ?? false)
                    {
                        isMyRoomXCPlace = true;
                    }
                    else
                    {
                        isMyRoomXCPlace = false;
                    }
                }
                else
                {
                    isMyRoomXCPlace = false;
                }
            }

            return (isMyRoomXCPlace, placeName);
        }



        public static bool RequestIncludesUploadAndCache(SaveArtifactRequestDto saveDto)
        {
            // Only UploadAndRegisterInCache counts here, so UploadOnly or RegisterInCache alone
            // give false.
            var action = new HashSet<SaveArtifactRequestAction>
            {
                SaveArtifactRequestAction.UploadAndRegisterInCache
            };

            return RequestIncludesActions(saveDto, action);
        }

        public static bool RequestIncludesUpload(SaveArtifactRequestDto saveDto)
        {
            // True for either action that uploads, with or without registering in the cache.
            var actions = new HashSet<SaveArtifactRequestAction>
            {
                SaveArtifactRequestAction.UploadAndRegisterInCache,
                SaveArtifactRequestAction.UploadOnly
            };

            return RequestIncludesActions(saveDto, actions);
        }

        public static bool RequestIncludesCache(SaveArtifactRequestDto saveDto)
        {
            // True for either action that registers in the cache, with or without uploading.
            var actions = new HashSet<SaveArtifactRequestAction>
            {
                SaveArtifactRequestAction.UploadAndRegisterInCache,
                SaveArtifactRequestAction.RegisterInCache
            };

            return RequestIncludesActions(saveDto, actions);
        }

        private static bool RequestIncludesActions(SaveArtifactRequestDto saveDto, HashSet<SaveArtifactRequestAction> actions)
        {
            // The pattern matches only when saveDto and its Action are both non-null, so a null
            // request or a request with no action returns false.
            if (saveDto is { Action: { } val })
            {
                return actions.Contains(val);
            }
            return false;
        }
    }
}
