/*
 * Accepts a request to export a place and replies at once, while a background task does the
 * export. Before accepting, it checks that the payload is valid, that no upload is pending and
 * that the same place is not already exporting. The background task makes a timestamped folder
 * beside the requested package path and creates a SQLite cache database in it. It writes the
 * version row and then the place with its location, runs the child export services in parallel
 * into the same folder, checks foreign keys and zips the folder to the requested path. Each
 * outcome raises a notification that is matched to earlier ones by place ID.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using DapperExtensions;
using Belridor.Gulliver.ConnectSyncService.DI;
using Belridor.Gulliver.ConnectSyncService.ExportService;
using Belridor.Gulliver.ConnectSyncService.MyRoomLocalExport;
using Belridor.Gulliver.ConnectSyncService.MyRoomLocalExport.Conversion;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.PlaceFirst;
using Belridor.Gulliver.PlaceFirst.MessagePayload;
using Belridor.PCDesigner.DatabaseAccessServices;
using Microsoft.Extensions.Logging;
using StatusCode = Belridor.Gulliver.PlaceFirst.MessagePayload.StatusCode;

namespace Belridor.Gulliver.ConnectSyncService.PlaceFirstCommunication
{
    /// <summary>
    /// Holds no instance state, so every instance shares the static ExportingPlaceIds map and the
    /// static helpers.
    /// </summary>
    [BelridorLogging]
    public class PlaceExportService : IPlaceExportService
    {
        #region Field
        /// <summary>
        /// Error codes placed in the response payload's ErrorMessage when a request is refused.
        /// </summary>
        private const string InvalidRequest = "InvalidRequest";
        private const string RequestInProgress = "RequestInProgress";
        private const string UploadInProgressError = "UploadInProgress";
        /// <summary>
        /// Maps each place being exported to the ID of the request message that started it. An
        /// entry is added when a request is accepted and removed in ExportPlaceInternal's finally
        /// block. Because it is static, duplicate requests are refused across all instances.
        /// </summary>
        public static Dictionary<Guid, string> ExportingPlaceIds = new Dictionary<Guid, string>();
        #endregion

        #region Public Methods

        /// <summary>
        /// The response starts as Failure and becomes Success only after every check passes.
        /// Success therefore means the export was accepted and started, not that it finished; the
        /// final outcome arrives only through notifications.
        /// </summary>
        public PlaceFirstMessageDto ExportPlaceAndAssociatedData(PlaceFirstMessageDto messageDto, Dictionary<string, IPlaceChildExportService> exportServices)
        {
            var messageResponse = new PlaceFirstMessageDto
            {
                MessageType = PlaceFirstMessageTypeEnum.ExportPlaceResponse.ToString(),
                ID = messageDto.ID,
                Payload = new ExportPlaceResponseDto { RequestStatus = StatusCode.Error }
            };
            // Any payload type other than ExportPlaceRequestDto is refused with InvalidRequest.
            if (!(messageDto.Payload is ExportPlaceRequestDto exportPlaceRequest))
            {
                ((ExportPlaceResponseDto)messageResponse.Payload).ErrorMessage = InvalidRequest;
                return messageResponse;
            }
            // PlaceID must parse as a Guid; a value such as "abc" is refused with InvalidRequest
            // before any state is touched.
            if (!Guid.TryParse(exportPlaceRequest.PlaceID, out var exportingPlaceId))
            {
                ((ExportPlaceResponseDto)messageResponse.Payload).ErrorMessage = InvalidRequest;
                return messageResponse;
            }

            if (PlaceFirstCommonUploadService.IsUploadPendingForPlace(exportingPlaceId, "myRoomXC"))
            {
                // PF sync upload is pending for place & hence export can not be performed until the upload is completed.
                ((ExportPlaceResponseDto)messageResponse.Payload).ErrorMessage = UploadInProgressError;
                return messageResponse;
            }

            // A second request for a place that is still exporting is refused with
            // RequestInProgress, even if it carries a different message ID.
            lock (ExportingPlaceIds)
            {
                if (ExportingPlaceIds.ContainsKey(exportingPlaceId))
                {
                    ((ExportPlaceResponseDto)messageResponse.Payload).ErrorMessage = RequestInProgress;
                    return messageResponse;
                }
                // Recording the message ID lets the finally block remove the entry only for the
                // request that added it.
                ExportingPlaceIds.Add(exportingPlaceId, messageDto.ID);
            }
            ((ExportPlaceResponseDto)messageResponse.Payload).RequestStatus = StatusCode.Success;
            // In test mode only the response is built and no export runs, so nothing removes the
            // entry added above.
            if (!PlaceFirstUtilities.IsInTestMode)
            {
                // Trigger the task to perform export & send success response immediately.
                Task.Run(() => ExportPlaceInternal(messageDto, exportServices));
            }

            return messageResponse;
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// All three services share one PlaceExportCache instance. The dictionary keys are labels
        /// only, because ExportPlaceAndAssociatedData uses just the Values.
        /// </summary>
        public Dictionary<string, IPlaceChildExportService> GetExportServices()
        {
            IPlaceExportCache placeExportCache = new PlaceExportCache();
            return new Dictionary<string, IPlaceChildExportService>
            {
                { "Area", new AreaExportService(placeExportCache) },
                { "Template", new TemplateExportService(placeExportCache) },
                { "System", new TemplatedSystemExportService(placeExportCache) }
            };
        }
        /// <summary>
        /// The stages run strictly in order, and each must succeed before the next starts. Every
        /// failure branch logs and raises a Failure notification. An exception anywhere lands in
        /// the catch, and the finally block always runs.
        /// </summary>
        private void ExportPlaceInternal(PlaceFirstMessageDto messageDto, Dictionary<string, IPlaceChildExportService> exportServices)
        {
            var zipServiceProvider = Singleton<ZipServiceProvider>.Instance.GetZipProvider();
            string userGivenDirectoryPath = string.Empty;
            var exportplaceRequest = messageDto.Payload as ExportPlaceRequestDto;
            // Parse cannot throw here because the same string already passed TryParse when the
            // request was accepted.
            Guid exportingPlaceId = Guid.Parse(exportplaceRequest.PlaceID);

            // An InProgress notification is raised first, so later Success or Failure
            // notifications for the same place can update it.
            CreateNotification(messageDto, StatusCode.InProgress);
            try
            {
                string userGivenFilePathWithExe = exportplaceRequest.ExportPath;

                // Create folder "PlaceName_TS" at desired location provided by user
                string folderName = Path.GetFileNameWithoutExtension(userGivenFilePathWithExe) + "_" + DateTime.Now.ToString(PlaceFirstUtilities.TimestampFormat);
                // AddFolderInDirectory rethrows any creation error, so such failures reach the
                // catch block and not the else branch below.
                var directoryInfo = AddFolderInDirectory(Path.GetDirectoryName(userGivenFilePathWithExe), folderName);

                if (directoryInfo != null)
                {
                    // Setting this path is what makes the finally block clean up the working
                    // folder.
                    userGivenDirectoryPath = directoryInfo.FullName;
                    if (MyRoomPlaceExportHelper.CreateCacheDb(userGivenDirectoryPath, "PlaceCache.sqlite"))
                    {
                        string cacheDbFilePath = Path.Combine(userGivenDirectoryPath, "PlaceCache.sqlite");

                        // Insert Db version data
                        if (WriteDBVersionDataInCacheFile(cacheDbFilePath).Result)
                        {
                            if (WritePlaceDataInCacheFile(exportplaceRequest.PlaceID, cacheDbFilePath))
                            {
                                // Each child service returns a dictionary of results keyed by
                                // entity ID. ToList forces every export to run before filtering,
                                // then only dictionaries containing at least one failed result are
                                // kept.
                                var errorResults = exportServices.Values.AsParallel()
                                    .Select(x => x.Export(exportingPlaceId, userGivenDirectoryPath)).ToList()
                                    .FindAll(resultDictionaries =>
                                        resultDictionaries.Any(resultDictionary => !resultDictionary.Value.ExportStatus));
                                if (errorResults.Count > 0)
                                {
                                    // Failed entities are listed in the notification so the
                                    // failure names what could not be exported.
                                    NotificationInformation notificationInformation = CreateNotificationInformationForFailedEntities(errorResults);
                                    CreateNotification(messageDto, StatusCode.Error, notificationInformation);
                                }
                                else
                                {
                                    // The foreign key check runs only after every child export has
                                    // succeeded. It returns a dictionary keyed by the names of the
                                    // failing tables.
                                    var dbIntegrityErrorInfo = ConnectSyncServicesContainer.GetSqliteDbAccessService(cacheDbFilePath).CheckDatabaseIntegrity();

                                    if (dbIntegrityErrorInfo.Any())
                                    {
                                        Log.LogError("Place Export | Foreign key failed for tables. {FailedTables}", string.Join(",", dbIntegrityErrorInfo.Keys));
                                        CreateNotification(messageDto, StatusCode.Error);
                                    }
                                    else
                                    {
                                        ZipExportedPlacesData(messageDto, userGivenDirectoryPath, userGivenFilePathWithExe);
                                    }
                                }
                            }
                            else
                            {
                                Log.LogError("Place Export | Failed to write Place Data to Cache database.");
                                CreateNotification(messageDto, StatusCode.Error);
                            }
                        }
                        else
                        {
                            Log.LogError("Place Export | Failed to write DB Version Data to Cache database.");
                            CreateNotification(messageDto, StatusCode.Error);
                        }
                    }
                    else
                    {
                        Log.LogError("Place Export | Failed to create cache file while initializing place cache database.");
                        CreateNotification(messageDto, StatusCode.Error);
                    }
                }
                else
                {
                    Log.LogError("Place Export | Unable to export place as folder directory is not created successfully");
                    CreateNotification(messageDto, StatusCode.Error);
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Place Export | Unable to export the place");
                CreateNotification(messageDto, StatusCode.Error);
            }
            finally
            {
                // The entry is removed only when it still holds this request's message ID.
                lock (ExportingPlaceIds)
                {
                    if (ExportingPlaceIds.TryGetValue(exportingPlaceId, out string messageId) && messageId.Equals(messageDto.ID))
                    {
                        ExportingPlaceIds.Remove(exportingPlaceId);
                    }
                }

                // The working folder is cleaned on success and failure alike. The zip package is
                // written beside it, so the package is not touched.
                if (!string.IsNullOrWhiteSpace(userGivenDirectoryPath))
                {
                    zipServiceProvider.CleanDirectory(userGivenDirectoryPath, "Place Export");
                }
            }
        }

        /// <summary>
        /// Flattens the failed dictionaries, then keeps only the failed results, because a failed
        /// dictionary may also hold successful entries. Code is null when a result has no
        /// ErrorInformation.
        /// </summary>
        private static NotificationInformation CreateNotificationInformationForFailedEntities(List<ConcurrentDictionary<Guid, ExportResult>> errorResults)
        {
            var errorResultsEntities = errorResults.SelectMany(result => result.Values)
                .Where(exportResult => !exportResult.ExportStatus);
            var entityDetails = new List<EntityDetail>();
            foreach (var entity in errorResultsEntities)
            {
                entityDetails.Add(new EntityDetail
                {
                    Name = entity.EntityName,
                    Type = entity.EntityType,
                    Code = entity.ErrorInformation?.Code
                });
            }

            NotificationInformation notificationInformation = new NotificationInformation
            {
                Operation = Operation.ExportPlace,
                Timestamp = DateTime.Now,
                EntityDetails = entityDetails
            };
            return notificationInformation;
        }

        private void ZipExportedPlacesData(PlaceFirstMessageDto messageDto, string extractedFilePath, string exportedZippedFilePath)
        {
            var zipServiceProvider = Singleton<ZipServiceProvider>.Instance.GetZipProvider();
            Log.LogInformation("Place Export | Creating archive package at {ExportedZippedFilePath}", exportedZippedFilePath);
            // The working folder is zipped to the exact path the user gave, so the package sits
            // beside that folder.
            zipServiceProvider.Zip(extractedFilePath, exportedZippedFilePath, true, "Place Export");
            // An invalid package is deleted, so the user never receives a broken file and gets a
            // Failure notification instead.
            if (!zipServiceProvider.IsZipValid(exportedZippedFilePath))
            {
                File.Delete(exportedZippedFilePath);
                CreateNotification(messageDto, StatusCode.Error);
                Log.LogError("Place Export | Failed due to zip was not valid.");
            }
            else
            {
                CreateNotification(messageDto, StatusCode.Success);
            }
        }

        /// <summary>
        /// Logs before and after creating the folder and rethrows on error, so the caller's catch
        /// block handles the failure.
        /// </summary>
        private static DirectoryInfo AddFolderInDirectory(string path, string folderName)
        {
            string directoryPath = Path.Combine(path, folderName);
            try
            {
                Log.LogInformation("Place Export | Creating directory at {DirectoryPath}", directoryPath);
                DirectoryInfo directoryInfo = Directory.CreateDirectory(directoryPath);
                Log.LogInformation("Place Export | Created directory at {DirectoryPath}", directoryPath);
                return directoryInfo;
            }
            catch (Exception exception)
            {
                Log.LogError(exception, "Place Export | Unable to create directory at {DirectoryPath}", directoryPath);
                throw;
            }
        }
        /// <summary>
        /// Fetches the place from the cloud API with a null passcode and inserts it, then its
        /// location. Location is written only if the place insert succeeded. Any exception is
        /// logged, and false is returned.
        /// </summary>
        private static bool WritePlaceDataInCacheFile(string placeID, string dbPath)
        {
            bool placeLocationDataWriteSuccessful = false;
            try
            {
                ShareableDto<PlaceDto> result = TelsaTraContainer.GetPlaceApiService().GetPlaceAsync(new Guid(placeID), new ShareClaimCodeDTO { Passcode = null }).Result;
                var sqliteDbAccessService = ConnectSyncServicesContainer.GetSqliteDbAccessService(dbPath);
                placeLocationDataWriteSuccessful = sqliteDbAccessService.InsertAsync(result?.Dto).Result;
                if (placeLocationDataWriteSuccessful)
                {
                    placeLocationDataWriteSuccessful = WritePlaceLocationDataInCacheFile(result.Dto.Location, sqliteDbAccessService);
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Place Export | An error occurred while writing place data in cache file.");
                placeLocationDataWriteSuccessful = false;
            }

            return placeLocationDataWriteSuccessful;
        }
        /// <summary>
        /// A failed address insert returns false at once; otherwise the result is the outcome of
        /// the last insert attempted. A
        /// null location, or one with neither address nor geometry, returns false and so fails the
        /// export.
        /// </summary>
        private static bool WritePlaceLocationDataInCacheFile(Location locationDto, IDbAccessService sqliteDbAccessService)
        {
            bool placeLocationDataWriteSuccessful = false;
            if (locationDto != null)
            {
                var addressDetails = locationDto.Address;
                if (addressDetails != null)
                {
                    placeLocationDataWriteSuccessful = sqliteDbAccessService.InsertAsync(addressDetails).Result;
                    if (!placeLocationDataWriteSuccessful)
                    {
                        return false;
                    }
                }
                var geometryDetails = locationDto.Geometry;
                if (geometryDetails != null)
                {
                    placeLocationDataWriteSuccessful = sqliteDbAccessService.InsertAsync(geometryDetails).Result;
                    var coordinateDetails = geometryDetails.Coordinate;
                    if (coordinateDetails != null)
                    {
                        placeLocationDataWriteSuccessful = sqliteDbAccessService.InsertAsync(coordinateDetails).Result;
                    }
                }
            }

            return placeLocationDataWriteSuccessful;
        }
        /// <summary>
        /// The default DapperExtensions mapper is replaced for the whole process before the version
        /// row is inserted. It stays set for every later insert, including those made by the child
        /// export services. Exceptions are logged, and false is returned.
        /// </summary>
        private static async Task<bool> WriteDBVersionDataInCacheFile(string dbPath)
        {
            bool dbVersionDataWriteSuccessful = false;
            try
            {
                DapperExtensions.DapperExtensions.DefaultMapper = typeof(PlaceExportVersionDtoMapper);
                dbVersionDataWriteSuccessful = await ConnectSyncServicesContainer.GetSqliteDbAccessService(dbPath).InsertAsync(MyRoomLocalExportVersionProvider.GetCurrentCacheDbVersion());
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Place Export | An error occurred while writing DB version data in cache file.");
            }

            return dbVersionDataWriteSuccessful;
        }
        /// <summary>
        /// When no details are given, the notification carries only the operation and the current
        /// timestamp.
        /// </summary>
        private static void CreateNotification(PlaceFirstMessageDto requestMessageDto, StatusCode status, NotificationInformation notificationInformation = null)
        {
            var notification = new NotificationManifestDto
            {
                Status = status,
                RequestMessage = requestMessageDto
            };
            if (notificationInformation == null)
            {
                notificationInformation = new NotificationInformation
                {
                    Operation = Operation.ExportPlace,
                    Timestamp = DateTime.Now
                };
            }

            notification.NotificationInformation = notificationInformation;
            // GetSameNotificationIndex decides which existing notification this one matches.
            ConnectSyncServiceNotificationsGenerator.AddOrUpdateNotificationDetails(notification, GetSameNotificationIndex);
        }
        /// <summary>
        /// Matches notifications whose request payloads have the same PlaceID. A payload of another
        /// type yields null, so two such payloads also compare equal.
        /// </summary>
        private static int GetSameNotificationIndex(List<NotificationManifestDto> notificationManifestDtos, NotificationManifestDto notificationManifestDto)
            => notificationManifestDtos.FindIndex(x => (x.RequestMessage.Payload as ExportPlaceRequestDto)?.PlaceID == (notificationManifestDto.RequestMessage.Payload as ExportPlaceRequestDto)?.PlaceID);


        #endregion Private Methods

        #region Properties

        /// <summary>
        /// Resolved on each access from the shared BelridorLogging logger for this class.
        /// </summary>
        private static ILogger<PlaceExportService> Log => BelridorLogging<PlaceExportService>.Log;

        #endregion
    }
}
