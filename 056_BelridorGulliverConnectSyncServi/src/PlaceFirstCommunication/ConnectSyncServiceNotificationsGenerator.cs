/*
 * Records failed cloud uploads as Error.json files and reads them back for the desktop
 * application. FillErrorInformation turns an exception into a code, message and timestamp. A
 * WriteNotificationManifest method wraps that, together with the original request, into a
 * NotificationManifestDto saved beside the request's local file. GetUploadFailures and
 * GetCssNotifications later search the Place First directory for those files and delete any that
 * read as a valid ErrorManifestDto. The first converts the remaining files into ErrorManifestDto
 * records by payload type, while the second merges them into the static CSSNotifications list.
 */
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.ConnectSyncService.DI;
using Belridor.Gulliver.ConnectSyncService.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.PlaceFirst;
using Belridor.Gulliver.PlaceFirst.MessagePayload;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;

namespace Belridor.Gulliver.ConnectSyncService.PlaceFirstCommunication
{

    [BelridorLogging]
    public static partial class ConnectSyncServiceNotificationsGenerator
    {
        /// <summary>
        /// Shared by every caller for the life of the process. The methods that change or read it
        /// run one at a time (an export adds to it in the background while the GUI polls), and
        /// GetCssNotifications hands out a copy, which the reply is serialized from.
        /// </summary>
        private static List<NotificationManifestDto> CSSNotifications = new List<NotificationManifestDto>();

        /// <summary>
        /// Put in front of templated system names so they read as System - followed by the name in
        /// upload failures.
        /// </summary>
        private const string systemPrefix = "System - ";

        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;

        private class LogT { }

        public static void WriteNotificationManifest(SyncServiceRequest syncServiceMessageData, ErrorInformation errorInformation)
        {
            try
            {
                // The request is marked as errored before the write, so it stays marked even if
                // the payload cast or the write below fails.
                syncServiceMessageData.RequestStatus = RequestStatus.Error;
                var saveRequestDto = (SaveArtifactRequestDto)syncServiceMessageData.PlaceFirstMessageDto.Payload;
                // The manifest is written as Error.json in the folder of the payload's
                // LocalFilePath. The scans find it again only if that folder lies under the Place
                // First directory.
                WriteNotificationToDisk(CreateNotificationManifestDto(syncServiceMessageData, errorInformation), saveRequestDto.LocalFilePath);
            }
            catch (Exception e)
            {
                Log.LogError(e, "An error occurred while writing error manifest: ");
            }
        }

        /// <summary>
        /// To write error manifest for template upload
        /// </summary>
        public static void WriteNotificationManifestForTemplate(SyncServiceRequest syncServiceMessageData, ErrorInformation errorInformation)
        {
            try
            {
                // Unlike WriteNotificationManifest, this leaves RequestStatus as it was.
                var saveTemplateRequestDto = (SaveTemplateRequestDto)syncServiceMessageData.PlaceFirstMessageDto.Payload;
                WriteNotificationToDisk(CreateNotificationManifestDto(syncServiceMessageData, errorInformation), saveTemplateRequestDto.LocalFilePath);
            }
            catch (Exception e)
            {
                Log.LogError(e, "An error occurred while writing error manifest: ");
            }
        }

        /// <summary>
        /// To write error manifest for templated system upload
        /// </summary>
        public static void WriteNotificationManifestForTemplatedSystem(SyncServiceRequest syncServiceMessageData, ErrorInformation errorInformation)
        {
            try
            {
                var saveTemplatedSystemRequestDto = (SaveTemplatedSystemRequestDto)syncServiceMessageData.PlaceFirstMessageDto.Payload;
                WriteNotificationToDisk(CreateNotificationManifestDto(syncServiceMessageData, errorInformation), saveTemplatedSystemRequestDto.LocalFilePath);
            }
            catch (Exception e)
            {
                Log.LogError(e, "An error occurred while writing notification manifest for templated system: ");
            }
        }

        public static void FillErrorInformation(this ErrorInformation errorInfo, Exception ex)
        {
            // Local time in the shared timestamp format. CreateNotificationManifestDto parses it
            // back with ParseExact, so both places must use the same format.
            errorInfo.Timestamp = DateTime.Now.ToString(PlaceFirstUtilities.TimestampFormat);

            if (ex is ServiceRequestFailureException serviceFailureException)
            {
                errorInfo.Message = serviceFailureException.Message;
                // Code becomes the enum member name of the failure type, or null if the value has
                // no named member.
                errorInfo.Code = Enum.GetName(typeof(ServiceRequestFailureType), serviceFailureException.FailureType);
                return;
            }

            if (ex is WebException webException)
            {
                // A null inner message prints as empty. For example, a timeout with no inner
                // exception gives Timeout, a colon, the message and a trailing space.
                errorInfo.Message = $"{webException.Status}: {webException.Message} {webException.InnerException?.Message}";
                errorInfo.Code = UpdateErrorCodeForWebException(webException);
                return;
            }

            // Any other exception sets only Message and leaves Code as it was. With no inner
            // exception the text ends in a space, so Disk full becomes Disk full followed by a
            // space.
            errorInfo.Message = ex.Message + " " + ex.InnerException?.Message;
        }

        public static PlaceFirstMessageDto GetUploadFailures(PlaceFirstMessageDto requestDto)
        {
            // Each call rescans the disk and builds a fresh list. Unlike GetCssNotifications, it
            // does not touch CSSNotifications.
            return new PlaceFirstMessageDto
            {
                MessageType = PlaceFirstMessageTypeEnum.GetUploadFailures.ToString(),
                ID = requestDto.ID,
                Payload = new UploadFailuresResponseDto
                {
                    UploadFailures = GetErrorManifestDtos(),
                }
            };
        }

        /// <summary>
        /// To get Connect Sync Service Notifications
        /// </summary>
        public static PlaceFirstMessageDto GetCssNotifications(PlaceFirstMessageDto requestDto)
        {
            return new PlaceFirstMessageDto
            {
                ID = requestDto.ID,
                MessageType = PlaceFirstMessageTypeEnum.GetNotificationsResponse.ToString(),
                Payload = new NotificationsResponseDto
                {
                    Notifications = GetNotificationManifestDtos(),
                }
            };
        }

        /// <summary>
        /// The optional callback returns the index of an entry to replace in the shared list, and
        /// any negative result or no callback appends instead. For example, a callback that finds a
        /// match at index 2 overwrites CSSNotifications[2], while -1 adds a new entry at the end.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static void AddOrUpdateNotificationDetails(NotificationManifestDto notificationDetails, Func<List<NotificationManifestDto>, NotificationManifestDto, int> getSameNotificationIndex = null)
        {
            // Serialized only for the log lines below.
            var request = JsonConvert.SerializeObject(notificationDetails);

            var notificationIndex = -1;
            if (getSameNotificationIndex != null)
                notificationIndex = getSameNotificationIndex(CSSNotifications, notificationDetails);

            if (notificationIndex >= 0)
            {
                Log.LogInformation("Updated notification : {Notification}", request);
                CSSNotifications[notificationIndex] = notificationDetails;
            }
            else
            {
                Log.LogInformation("Added notification : {Notification}", request);
                CSSNotifications.Add(notificationDetails);
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public static void RemoveExistingNotification(string requestId)
        {
            // Only the first entry with that request ID is removed, and no match leaves the list
            // unchanged.
            var notification = CSSNotifications.Find(x => x.RequestMessage.ID == requestId);
            if (notification != null)
            {
                CSSNotifications.Remove(notification);
            }
        }

        private static string UpdateErrorCodeForWebException(WebException webException)
        {
            string code = "UnknownError";
            // When an HTTP response is attached, its status name is used, so 404 gives NotFound.
            // The connectivity check runs only when no HTTP response is attached.
            if (webException.Response is HttpWebResponse httpWebResponse)
            {
                code = Enum.GetName(typeof(HttpStatusCode), httpWebResponse.StatusCode);
            }
            else if (!RemoteServiceUtilities.IsconnectedToInternet)
            {
                Log.LogWarning("Web exception occured due to no Internet Connection.");
                // With no response and a working connection, the code stays UnknownError.
                code = "InternetNotAvailable";
            }

            return code;
        }

        /// <summary>
        /// Get list of upload failures from the local manifest files
        /// </summary>
        private static List<ErrorManifestDto> GetErrorManifestDtos()
        {
            var manifestDtos = new List<ErrorManifestDto>();
            try
            {
                if (Directory.Exists(PlaceFirstUtilities.PlaceFirstDirectory))
                {
                    // Every Error.json at any depth under the Place First directory is a
                    // candidate. Each is read first as an ErrorManifestDto and then as a
                    // NotificationManifestDto.
                    var errorManifests = Directory.GetFiles(PlaceFirstUtilities.PlaceFirstDirectory, "Error.json", SearchOption.AllDirectories);
                    foreach (var manifestPath in errorManifests)
                    {
                        // A file that reads and validates as an ErrorManifestDto is deleted and
                        // not reported, so only files in the notification shape reach the list.
                        if (TryReadErrorManifest(manifestPath, out ErrorManifestDto errorManifestDto))
                        {
                            File.Delete(manifestPath);
                            continue;
                        }

                        if (TryReadNotificationManifest(manifestPath, out NotificationManifestDto notificationManifestDto))
                        {
                            // A null result means an unknown payload type or a failed conversion.
                            // The file is then skipped but stays on disk.
                            errorManifestDto = ConvertToErrorManifestDto(notificationManifestDto);
                            if (errorManifestDto != null)
                            {
                                manifestDtos.Add(errorManifestDto);
                            }
                        }
                    }
                }
                else
                {
                    Log.LogInformation("Place First directory does not exist so no failures fetched");
                }
            }
            catch (Exception e)
            {
                // Any exception stops the scan, but entries gathered before it are still returned.
                Log.LogError(e, "An error occurred while getting upload failures through error manifests ");
            }
            return manifestDtos;
        }

        private static ErrorManifestDto ConvertToErrorManifestDto(NotificationManifestDto notificationManifestDto)
        {
            ErrorManifestDto errorManifestDto = null;
            // A nullable Id without a value throws on .Value in the mappers below, and the catch
            // turns that into a null result.
            try
            {
                PlaceFirstMessageDto requestMessage = notificationManifestDto.RequestMessage;

                // The match is on the payload's runtime type. A payload of any other type leaves
                // the result null.
                switch (requestMessage.Payload)
                {
                    case SaveArtifactRequestDto saveArtifactRequestDto:
                        errorManifestDto = CreateErrorDtoForArtifactUploadFailure(notificationManifestDto, requestMessage, saveArtifactRequestDto);
                        break;

                    case SaveTemplateRequestDto saveTemplateRequestDto:
                        errorManifestDto = CreateErrorDtoForTemplateUploadFailure(notificationManifestDto, requestMessage, saveTemplateRequestDto);
                        break;

                    case SaveTemplatedSystemRequestDto saveTemplatedSystemRequestDto:
                        errorManifestDto = CreateErrorDtoForTemplatedSystemUploadFailure(notificationManifestDto, requestMessage, saveTemplatedSystemRequestDto);
                        break;
                }
            }
            catch (Exception e)
            {
                Log.LogError(e, "An error occurred while converting notification manifest dto to error manifest dto");
            }
            return errorManifestDto;
        }

        private static ErrorManifestDto CreateErrorDtoForTemplatedSystemUploadFailure(NotificationManifestDto notificationManifestDto, PlaceFirstMessageDto requestMessage, SaveTemplatedSystemRequestDto saveTemplatedSystemRequestDto)
        {
            var templatedSystemCloudInfo = saveTemplatedSystemRequestDto.TemplatedSystemCloudInfo;
            // TemplatedArtifactId and PlaceId must both have values. The timestamp is rendered
            // with the current culture's default DateTime format, not the shared timestamp format
            // used when writing. For example, a system named Ceiling is reported as System -
            // Ceiling.
            return new ErrorManifestDto
            {
                ArtifactId = templatedSystemCloudInfo.TemplatedArtifactId.Value,
                ArtifactName = systemPrefix + templatedSystemCloudInfo.TemplatedSystemName,
                ErrorInformation = new ErrorInformation
                {
                    Code = notificationManifestDto.NotificationInformation.Code,
                    Message = notificationManifestDto.NotificationInformation.Message,
                    Operation = notificationManifestDto.NotificationInformation.Operation,
                    Timestamp = notificationManifestDto.NotificationInformation.Timestamp.ToString(),
                },
                LocalFilePath = saveTemplatedSystemRequestDto.LocalFilePath,
                PlaceId = templatedSystemCloudInfo.PlaceId.Value,
                PlaceName = null,
                RequestPriority = requestMessage.Priority,
                RequestId = requestMessage.ID
            };
        }

        private static ErrorManifestDto CreateErrorDtoForTemplateUploadFailure(NotificationManifestDto notificationManifestDto, PlaceFirstMessageDto requestMessage, SaveTemplateRequestDto saveTemplateRequestDto)
        {
            var templateCloudInfo = saveTemplateRequestDto.TemplateCloudInfo;
            // Same mapping as for templated systems, but with the plain template name and no
            // prefix. PlaceName is always null here.
            return new ErrorManifestDto()
            {
                ArtifactId = templateCloudInfo.TemplatedArtifactId.Value,
                ArtifactName = templateCloudInfo.TemplateName,
                ErrorInformation = new ErrorInformation
                {
                    Code = notificationManifestDto.NotificationInformation.Code,
                    Message = notificationManifestDto.NotificationInformation.Message,
                    Operation = notificationManifestDto.NotificationInformation.Operation,
                    Timestamp = notificationManifestDto.NotificationInformation.Timestamp.ToString(),
                },
                LocalFilePath = saveTemplateRequestDto.LocalFilePath,
                PlaceId = templateCloudInfo.PlaceId.Value,
                PlaceName = null,
                RequestPriority = requestMessage.Priority,
                RequestId = requestMessage.ID
            };
        }

        private static ErrorManifestDto CreateErrorDtoForArtifactUploadFailure(NotificationManifestDto notificationManifestDto, PlaceFirstMessageDto requestMessage, SaveArtifactRequestDto saveArtifactRequestDto)
        {
            // Artifact and place details come from PlaceFirstIntegrationDetails. This is the only
            // mapping that fills PlaceName and ArtifactProjectType.
            var artifactDto = saveArtifactRequestDto.PlaceFirstIntegrationDetails.Artifact;
            var placeDto = saveArtifactRequestDto.PlaceFirstIntegrationDetails.Place;

            return new ErrorManifestDto()
            {
                RequestId = requestMessage.ID,
                RequestPriority = requestMessage.Priority,
                ArtifactId = artifactDto.Id.Value,
                ArtifactName = artifactDto.Name,
                ArtifactProjectType = artifactDto.ArtifactProjectType,
                ErrorInformation = new ErrorInformation
                {
                    Code = notificationManifestDto.NotificationInformation.Code,
                    Message = notificationManifestDto.NotificationInformation.Message,
                    Operation = notificationManifestDto.NotificationInformation.Operation,
                    Timestamp = notificationManifestDto.NotificationInformation.Timestamp.ToString(),
                },
                LocalFilePath = saveArtifactRequestDto.LocalFilePath,
                PlaceId = placeDto.Id.Value,
                PlaceName = placeDto.Name,
            };
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        private static List<NotificationManifestDto> GetNotificationManifestDtos()
        {
            try
            {
                if (Directory.Exists(PlaceFirstUtilities.PlaceFirstDirectory))
                {
                    // Same scan, and the same deletion of valid ErrorManifestDto files, as
                    // GetErrorManifestDtos, but the results merge into the shared list.
                    var errorManifests = Directory.GetFiles(PlaceFirstUtilities.PlaceFirstDirectory, "Error.json", SearchOption.AllDirectories);
                    foreach (var manifestPath in errorManifests)
                    {
                        if (TryReadErrorManifest(manifestPath, out _))
                        {
                            File.Delete(manifestPath);
                            continue;
                        }

                        if (TryReadNotificationManifest(manifestPath, out NotificationManifestDto notificationManifestDto))
                        {
                            // Dropping the first entry with the same request ID before adding
                            // keeps one entry per request across repeated calls. Without this
                            // step, every call would append the file's notification again.
                            RemoveExistingNotification(notificationManifestDto.RequestMessage.ID);
                            CSSNotifications.Add(notificationManifestDto);
                        }
                    }
                }
                else
                {
                    Log.LogInformation("Place First directory does not exist so no failures fetched");
                }
            }
            catch (Exception e)
            {
                Log.LogError(e, "An error occurred while getting upload failures through error manifests ");
            }
            // Returns a copy of the shared list, including entries added through
            // AddOrUpdateNotificationDetails that have no file on disk.
            return CSSNotifications.ToList();
        }

        private static bool TryReadErrorManifest(string manifestPath, out ErrorManifestDto errorManifestDto)
        {
            bool isSuccess = false;
            errorManifestDto = null;

            try
            {
                Log.LogInformation("Reading error manifest from {ManifestPath}", manifestPath);

                // The file service is rooted at the manifest's own folder, the same way
                // WriteNotificationToDisk creates it.
                ILocalFileService localFileService = ConnectSyncServicesContainer.GetLocalFileService(Path.GetDirectoryName(manifestPath));
                errorManifestDto = localFileService.Read<ErrorManifestDto>(manifestPath);
                // True only when Validate passes. The out value can be non-null even when the
                // method returns false.
                isSuccess = errorManifestDto.Validate();
            }
            catch (Exception)
            {
                // Any read or parse failure returns false so the caller can try the notification
                // shape next. Only the path is logged, not the exception.
                Log.LogError("Error manifest could not be read. Path {ManifestPath}", manifestPath);
            }

            return isSuccess;
        }

        private static bool TryReadNotificationManifest(string manifestPath, out NotificationManifestDto notificationManifestDto)
        {
            bool isSuccess = false;
            notificationManifestDto = null;

            try
            {
                Log.LogInformation("Reading error manifest from {ManifestPath}", manifestPath);
                // Parsing is left to NotificationManifestDto.TryParse. Read errors, such as a
                // missing file, land in the catch and return false.
                isSuccess = NotificationManifestDto.TryParse(File.ReadAllText(manifestPath), out notificationManifestDto);
            }
            catch (Exception)
            {
                Log.LogError("Notification manifest could not be read. Path {ManifestPath}", manifestPath);
            }

            return isSuccess;
        }

        private static void WriteNotificationToDisk(NotificationManifestDto notificationManifestDto, string localFilePath)
        {
            ILocalFileService localFileService = ConnectSyncServicesContainer.GetLocalFileService(Path.GetDirectoryName(localFilePath));
            // The name is always Error.json, so every failure for the same folder targets the same
            // file name, which is the name the scans search for.
            localFileService.Write(notificationManifestDto, "Error.json");
        }

        private static NotificationManifestDto CreateNotificationManifestDto(SyncServiceRequest syncServiceMessageData, ErrorInformation errorInformation)
        {
            var requestMessage = syncServiceMessageData.PlaceFirstMessageDto;
            // ParseExact throws FormatException if the timestamp does not match
            // PlaceFirstUtilities.TimestampFormat, as set by FillErrorInformation. The calling
            // Write methods catch it, and then nothing is written.
            var notificationManifestDto = new NotificationManifestDto
            {
                NotificationInformation = new NotificationInformation
                {
                    Code = errorInformation.Code,
                    Message = errorInformation.Message,
                    Operation = errorInformation.Operation,
                    Timestamp = DateTime.ParseExact(errorInformation.Timestamp, PlaceFirstUtilities.TimestampFormat, CultureInfo.InvariantCulture)
                },
                Status = StatusCode.Error,
                RequestMessage = requestMessage
            };

            // The full manifest, including the original request payload, goes to the error log.
            Log.LogError("Error Information for Request ID {RequestId} : {NotificationManifest}", requestMessage.ID, JsonConvert.SerializeObject(notificationManifestDto));

            return notificationManifestDto;
        }
    }
}
