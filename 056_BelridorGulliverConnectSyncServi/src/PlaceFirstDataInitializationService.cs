/*
 * Rebuilds the upload queue at startup from request folders stored on disk. It walks each folder
 * under PlaceFirstUtilities.PlaceFirstDirectory, looks in its "Save" subfolder, and visits the
 * request folders there in name order. For each folder it reads Manifest.json, deletes the folder
 * if a Done marker is present, and otherwise parses the manifest into a PlaceFirstMessageDto.
 * BuildQueueFromDisk picks a builder from the payload type. Each builder attaches the processing,
 * cleanup and error callbacks and adds the request to the shared "Save" RequestGroupService under
 * the owning folder's name.
 */
using Newtonsoft.Json;
using System;
using System.IO;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.ConnectSyncService.PlaceFirstCommunication;
using Belridor.Gulliver.PlaceFirst;
using Belridor.Gulliver.PlaceFirst.MessagePayload;

namespace Belridor.Gulliver.ConnectSyncService
{
    /// <summary>
    /// Data Initialization for Platform Antenna communication
    /// </summary>
    [BelridorLogging]
    public static class PlaceFirstDataInitializationService
    {
        private class LogT { }
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        //This service is specifically made for Save request type
        static readonly RequestGroupService groupServiceForUpload = RequestGroupService.GetInstance("Save");

        /// <summary>
        /// Method to initialize data for processing on startup, 
        /// reads from save folder recursively to get list sorted in ascending ordered of timestamp and process them
        /// Only handles Save and save templated request
        /// </summary>
        public static void InitializeUploadQueueData()
        {
            // A single try covers the whole scan, and each request folder has its own try, so one
            // that throws is logged and later folders are still read. Queued requests stay queued.
            try
            {
                // When the root is missing, nothing is queued and only an information log is
                // written.
                if (Directory.Exists(PlaceFirstUtilities.PlaceFirstDirectory))
                {
                    Log.LogInformation("PlaceFirstDataInitialization | Initializing Upload data queue");
                    foreach (var eachGuidDir in Directory.GetDirectories(PlaceFirstUtilities.PlaceFirstDirectory))
                    {
                        // The folder name is the key for AddToQueue and for the artifact map. It
                        // is taken as it stands and never validated.
                        string guid = Path.GetFileName(eachGuidDir);
                        // Only the "Save" subfolder is read, so other request kinds kept under the
                        // same folder are never requeued here.
                        string uploadDataDirectoryPath = Path.Combine(eachGuidDir, "Save");
                        DirectoryInfo rootUploadDataDirectory = new(uploadDataDirectoryPath);

                        if (rootUploadDataDirectory.Exists)
                        {
                            Log.LogInformation("PlaceFirstDataInitialization | Initializing Upload data queue from Save directory: {UploadDirectory}", uploadDataDirectoryPath);

                            // Folders are ordered by name, so AddToQueue receives requests in
                            // ascending name order rather than in file-system enumeration order.
                            foreach (var eachRequestDataDirectory in rootUploadDataDirectory.GetDirectories().OrderBy(x => x.Name))
                            {
                                try
                                {
                                // A folder without Manifest.json is ignored without logging and is
                                // left on disk.
                                if (File.Exists(Path.Combine(eachRequestDataDirectory.FullName, "Manifest.json")))
                                {
                                    // Check if Done file is present in directory, do not consider those timestamp directories 
                                    // Ideally done files should never get present since we are deleting the directory immediately one done file is written
                                    // But still checking to avoid any race conditions
                                    if (File.Exists(Path.Combine(eachRequestDataDirectory.FullName, "Done")))
                                    {
                                        Log.LogInformation("PlaceFirstDataInitialization | Done status file present in {TimestampDirectory}. Skipping this request.", eachRequestDataDirectory.FullName);
                                        // Deleting the folder here ensures that a completed
                                        // request found on a later startup is not queued a second
                                        // time.
                                        Utilities.DeleteDirectory(eachRequestDataDirectory.FullName);
                                        continue;
                                    }

                                    Log.LogInformation("PlaceFirstDataInitialization | Reading manifest file in timestamp directory: {TimestampDirectory}", eachRequestDataDirectory.FullName);
                                    string fileContent = File.ReadAllText(Path.Combine(eachRequestDataDirectory.FullName, "Manifest.json"));

                                    // If parsing fails, the request is logged and skipped, and its
                                    // folder stays on disk. The same manifest is therefore met
                                    // again on every startup.
                                    if (PlaceFirstMessageDto.TryParse(fileContent, out PlaceFirstMessageDto placeFirstMessageDto))
                                    {
                                        Log.LogInformation("PlaceFirstDataInitialization | Adding upload manifest to queue: {ManifestData}", fileContent);

                                        // Start building sync service request model for upload requests
                                        BuildQueueFromDisk(guid, placeFirstMessageDto);
                                    }
                                    else
                                    {
                                        Log.LogInformation("PlaceFirstDataInitialization | Upload queue could not be initialized correctly due to corrupted manifest: {ManifestData}", fileContent);
                                    }
                                }
                                }
                                catch (Exception exception)
                                {
                                    Log.LogError(exception, "PlaceFirstDataInitialization | Upload request could not be requeued from {TimestampDirectory}", eachRequestDataDirectory.FullName);
                                }
                            }
                        }
                    }
                }
                else
                {
                    Log.LogInformation("PlaceFirstDataInitialization | PlaceFirst directory does not exist. Upload queue was not initialized");
                }
            }
            catch (Exception exception)
            {
                Log.LogError(exception, "PlaceFirstDataInitialization | Upload queue could not be initialized correctly");
            }
        }
        /// <summary>
        /// Picks the builder from the runtime type of the payload. A payload of any other type is
        /// silently not queued.
        /// </summary>
        private static void BuildQueueFromDisk(string guid, PlaceFirstMessageDto placeFirstMessageDto)
        {
            if (placeFirstMessageDto.Payload is SaveArtifactRequestDto saveArtifactRequestDto)
            {            
                CreateSyncServiceMessageDataForNonTemplatedProject(guid, placeFirstMessageDto, saveArtifactRequestDto);
            }
            else if(placeFirstMessageDto.Payload is SaveTemplateRequestDto)
            {
                CreateSyncServiceMessageDataForTemplate(guid, placeFirstMessageDto);
            }
            else if (placeFirstMessageDto.Payload is SaveTemplatedSystemRequestDto)
            {
                CreateSyncServiceMessageDataForTemplatedSystem(guid,placeFirstMessageDto);
            }
        }

        /// <summary>
        /// Connects a saved template request to TemplateUploadService processing and cleanup, with
        /// template-specific error notifications. Whether AddToQueue accepted the request is not
        /// checked.
        /// </summary>
        private static void CreateSyncServiceMessageDataForTemplate(string guid, PlaceFirstMessageDto placeFirstMessageDto)
        {
            SyncServiceRequest messageDataForSyncService = new()
            {
                PlaceFirstMessageDto = placeFirstMessageDto,

                OnProcessing = TemplateUploadService.UploadTemplateProject,

                OnCleanup = TemplateUploadService.PerformUploadCleanup,

                OnError = ConnectSyncServiceNotificationsGenerator.WriteNotificationManifestForTemplate
            };

            // Add to queue
            groupServiceForUpload.AddToQueue(messageDataForSyncService, guid);
        }
        /// <summary>
        /// Same shape as the template builder, but uses the TemplatedSystemUploadService handlers
        /// and the templated-system notification writer.
        /// </summary>
        private static void CreateSyncServiceMessageDataForTemplatedSystem(string guid, PlaceFirstMessageDto placeFirstMessageDto)
        {
            SyncServiceRequest messageDataForSyncService = new()
            {
                PlaceFirstMessageDto = placeFirstMessageDto,

                OnProcessing = TemplatedSystemUploadService.UploadTemplateProject,

                OnCleanup = TemplatedSystemUploadService.PerformUploadCleanup,

                OnError = ConnectSyncServiceNotificationsGenerator.WriteNotificationManifestForTemplatedSystem
            };

            // Add to queue
            groupServiceForUpload.AddToQueue(messageDataForSyncService, guid);
        }

        /// <summary>
        /// Takes the already-cast SaveArtifactRequestDto so the artifact ID can be read without
        /// casting the payload again.
        /// </summary>
        private static void CreateSyncServiceMessageDataForNonTemplatedProject(string guid, PlaceFirstMessageDto placeFirstMessageDto, SaveArtifactRequestDto saveArtifactRequestDto)
        {
            SyncServiceRequest messageDataForSyncService = new()
            {
                PlaceFirstMessageDto = placeFirstMessageDto,

                OnProcessing = PlaceFirstUploadService.UploadBasedOnAction,

                OnCleanup = PlaceFirstUploadService.PerformUploadCleanup,

                OnError = ConnectSyncServiceNotificationsGenerator.WriteNotificationManifest
            };

            // Add to queue
            if (groupServiceForUpload.AddToQueue(messageDataForSyncService, guid))
            {
                // The artifact ID is mapped to the folder name only when AddToQueue returned true.
                // A rejected request therefore leaves no map entry pointing at a request that is
                // not queued.
                PlaceFirstUploadService.AddToArtifactGuiGuidMap(saveArtifactRequestDto.PlaceFirstIntegrationDetails.Artifact.Id.Value, guid);
            }
        }
    }
}
