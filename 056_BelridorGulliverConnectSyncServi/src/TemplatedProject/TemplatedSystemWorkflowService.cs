/*
 * Answers a templated-system workflow request by deciding how a room system should be opened:
 * refused while its place still has a pending upload, otherwise classified from the system's own
 * fields and, if needed, by comparing it with its template's latest artifact version.
 * GetTemplatedSystemWorkflowType validates the message, then runs the queue check and the workflow
 * calculation through two swappable static delegates that MockStaticMethods can replace. The
 * calculation fetches the templated system, then the template and its project-database artifact,
 * and writes a TemplatedSystemWorkflowResponse into the response message's Payload. The
 * no-template-version path that downloads without creating a version also clears a matching
 * reassigned-room error notification and its local folder.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.PlaceFirst;
using Belridor.Gulliver.ConnectSyncService.PlaceFirstCommunication;
using Belridor.Gulliver.PlaceFirst.MessagePayload;
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using System.Net.Http;

namespace Belridor.Gulliver.ConnectSyncService.TemplatedProject
{
    [BelridorLogging]
    public static partial class TemplatedSystemWorkflowService
    {
        private const string UploadInProgressError = "UploadInProgress";

        /// <summary>
        /// Static delegates shared by every request; they start as the internal implementations and
        /// keep whatever MockStaticMethods last assigned, since nothing here restores them.
        /// </summary>
        private static Func<PlaceFirstMessageDto, OpenTemplatedSystemRequestDto, Task> calculateWorkflow = CalculateWorkflowInternal;
        private static Func<Guid, bool> checkPlaceInQueue = CheckPlaceInQueueInternal;

        /// <summary>
        /// Swaps both delegates at once for the whole process, affecting every later call to
        /// GetTemplatedSystemWorkflowType.
        /// </summary>
        public static void MockStaticMethods
        (
            Func<PlaceFirstMessageDto, OpenTemplatedSystemRequestDto, Task> mockGetWorkFlow,
            Func<Guid, bool> mockCheckPlaceInQueue
        )
        {
            calculateWorkflow = mockGetWorkFlow;
            checkPlaceInQueue = mockCheckPlaceInQueue;
        }

        /// <summary>
        /// Always returns a message carrying the request's ID and the
        /// TemplatedSystemWorkflowRequest type. A payload of another type or a null PlaceId yields
        /// that message with no Payload, a pending upload yields an UploadInProgress error payload,
        /// and otherwise the workflow delegate fills Payload in place.
        /// </summary>
        public static async Task<PlaceFirstMessageDto> GetTemplatedSystemWorkflowType(PlaceFirstMessageDto openTemplatedSystemRequestDto)
        {
            var responseDto = new PlaceFirstMessageDto
            {
                ID = openTemplatedSystemRequestDto.ID,
                MessageType = PlaceFirstMessageTypeEnum.TemplatedSystemWorkflowRequest.ToString()
            };

            if (openTemplatedSystemRequestDto.Payload is not OpenTemplatedSystemRequestDto requestPayload)
            {
                return responseDto;
            }

            if (requestPayload.PlaceId == null)
            {
                return responseDto;
            }

            // The upload-queue check is skipped for local systems and when the request asks to
            // ignore the queue; otherwise PlaceId must be a parseable Guid, because Guid.Parse
            // throws on any other text.
            if (!requestPayload.IsLocal
                && !requestPayload.IgnorePlaceInUploadQueue
                && checkPlaceInQueue(Guid.Parse(requestPayload.PlaceId)))
            {
                // The error timestamp uses the same TimestampFormat as the download folder names.
                responseDto.Payload = new TemplatedSystemWorkflowResponse
                {
                    ErrorInformation = new ErrorInformation
                    {
                        Code = UploadInProgressError,
                        Timestamp = DateTime.Now.ToString(PlaceFirst.PlaceFirstUtilities.TimestampFormat)
                    }
                };

                return responseDto;
            }

            await calculateWorkflow(responseDto, requestPayload);

            return responseDto;
        }

        /// <summary>
        /// Asks the common upload service whether an upload is still pending for this place under a
        /// fixed upload category string.
        /// </summary>
        private static bool CheckPlaceInQueueInternal(Guid placeId)
        {
            var mode = PlaceFirstCommonUploadService.IsUploadPendingForPlace(placeId, "myRoomXC");
            return mode;
        }

        /// <summary>
        /// Fetches the templated system and classifies it from its own fields, then always fetches
        /// the template and its project-database artifact, because the artifact version id goes
        /// into the response even when the first classification already settled the workflow. Each
        /// service call gets a fresh ErrorInformation and no cancellation, and the template's
        /// ProjectDatabaseArtifact must be non-null.
        /// </summary>
        private static async Task CalculateWorkflowInternal(PlaceFirstMessageDto placeFirstMessageDto, OpenTemplatedSystemRequestDto requestPayload)
        {
            var templateSystemResponseDto = await TemplatedSystemDownloadService.GetTemplatedSystemAsync(requestPayload, new ErrorInformation(), CancellationToken.None);

            var workflowType = CalculateWorkflowTypeWithoutTemplateVersion(templateSystemResponseDto, requestPayload.IsLocal);

            var openTemplateRequestDto = new OpenTemplateRequestDto
            {
                PlaceId = templateSystemResponseDto.PlaceId,
                TemplateId = templateSystemResponseDto.TemplateId,
                IsLocal = requestPayload.IsLocal,
                PackagePath = requestPayload.PackagePath
            };

            var templateDto = await TemplateDownloadService.GetTemplateAsync(openTemplateRequestDto, CancellationToken.None, "", new ErrorInformation());
            var templateArtifactVersionDto = await TemplateDownloadService.GetTemplateArtifactAsync(openTemplateRequestDto, templateDto.ProjectDatabaseArtifact.Id, "", new ErrorInformation());
            var associatedTemplateArtifactVersionId = templateArtifactVersionDto.Id;

            // The first step returns Unknown exactly when TemplateVersion has a value, so only
            // systems that already have a template version reach the version comparison.
            if (workflowType == OpenTemplatedSystemWorkflowType.Unknown)
            {
                workflowType = CalculateTemplatedSystemWorkflowType(templateSystemResponseDto, templateArtifactVersionDto.Id);
            }

            placeFirstMessageDto.Payload = new TemplatedSystemWorkflowResponse
            {
                TemplatedSystemDTO = templateSystemResponseDto,
                AssociatedTemplateArtifactVersionId = associatedTemplateArtifactVersionId,
                WorkflowType = workflowType
            };
        }

        /// <summary>
        /// Classifies a system with no template version: local systems, or ones with no original
        /// project-database artifact href, get CreateTemplatedSystem; cloud systems with that
        /// href get OpenTemplatedSystem (downloaded, no template version created) and their reassigned-room notification
        /// cleared. Example: IsLocal false, TemplateVersion null and href set gives
        /// OpenTemplatedSystem. A system with a TemplateVersion gets Unknown.
        /// </summary>
        private static OpenTemplatedSystemWorkflowType CalculateWorkflowTypeWithoutTemplateVersion(TemplatedSystemDTO templatedSystemDTO, bool isLocal)
        {
            OpenTemplatedSystemWorkflowType workflowType = OpenTemplatedSystemWorkflowType.Unknown;

            if (!templatedSystemDTO.TemplateVersion.HasValue)
            {
                if (isLocal || templatedSystemDTO.OriginalProjectDatabaseArtifactVersionHref == null)
                {
                    workflowType = OpenTemplatedSystemWorkflowType.CreateTemplatedSystem;
                }
                else
                {
                    workflowType = OpenTemplatedSystemWorkflowType.OpenTemplatedSystem;
                    ClearReassignedRoomNotification(templatedSystemDTO.AreaId);
                }
            }

            return workflowType;
        }

        /// <summary>
        /// Reads the connect-sync notifications with a throwaway message ID and takes the first
        /// whose save-templated-system payload belongs to this area. The folder holding that save
        /// request's local file is deleted recursively before the notification itself is removed by
        /// its request message ID.
        /// </summary>
        private static void ClearReassignedRoomNotification(Guid? placeAreaId)
        {
            if (placeAreaId is null)
            {
                return;
            }

            var notificationsDto = ConnectSyncServiceNotificationsGenerator.GetCssNotifications(new PlaceFirstMessageDto { ID = Guid.NewGuid().ToString() }).Payload as NotificationsResponseDto;

            if (notificationsDto is null)
            {
                return;
            }

            // A payload of another type, or null cloud info, makes the ?. chain null, and a null
            // Guid? never equals the area's Guid, so those notifications never match.
            bool IsRoomReassignedNotification(NotificationManifestDto notification) => (notification.RequestMessage.Payload as SaveTemplatedSystemRequestDto)?.TemplatedSystemCloudInfo?.PlaceAreaId == placeAreaId.Value;
            var errorNotificationForCurrentRoom = notificationsDto.Notifications.Find(IsRoomReassignedNotification);

            if (errorNotificationForCurrentRoom != null)
            {
                Log.LogInformation("Deleting error notification data for reassigned room area : {PlaceAreaId}", placeAreaId);
                var directory = Path.GetDirectoryName((errorNotificationForCurrentRoom.RequestMessage.Payload as SaveTemplatedSystemRequestDto).LocalFilePath);
                // The folder may already be gone, so deletion is skipped rather than letting
                // Directory.Delete throw; the notification is removed either way.
                if (Directory.Exists(directory))
                {
                    Directory.Delete(directory, true);
                }
                ConnectSyncServiceNotificationsGenerator.RemoveExistingNotification(errorNotificationForCurrentRoom.RequestMessage.ID);
            }
        }

        /// <summary>
        /// Equal ids mean the system already uses the template's latest artifact version, giving
        /// OpenTemplatedSystem; any difference gives ApplyUpdateOnTemplatedSystem. Example:
        /// TemplateVersion A against latest artifact version B yields ApplyUpdateOnTemplatedSystem, and
        /// both ids are logged for diagnosis.
        /// </summary>
        private static OpenTemplatedSystemWorkflowType CalculateTemplatedSystemWorkflowType(TemplatedSystemDTO templateSystemResponseDto, Guid associatedTemplateArtifactVersionId)
        {
            OpenTemplatedSystemWorkflowType workflowType;
            if (associatedTemplateArtifactVersionId == templateSystemResponseDto.TemplateVersion) //Latest template version is used, open work package
            {
                workflowType = OpenTemplatedSystemWorkflowType.OpenTemplatedSystem;
                Log.LogInformation("myRoomXC | Templated System: {TemplatedSystemId} has latest template version id: {AssociatedTemplateArtifactVersionId}.", 
                    templateSystemResponseDto.Id, 
                    associatedTemplateArtifactVersionId);
            }
            else
            {
                workflowType = OpenTemplatedSystemWorkflowType.ApplyUpdateOnTemplatedSystem; // Not latest version use
                Log.LogInformation("myRoomXC | Templated System: {TemplatedSystemId} artifact version Id:{TemplateVersion} did not match with its associated template latest versionId: {AssociatedTemplateArtifactVersionId}.", 
                    templateSystemResponseDto.Id, 
                    templateSystemResponseDto.TemplateVersion, 
                    associatedTemplateArtifactVersionId);
            }

            return workflowType;
        }

        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;

        private class LogT { }
    }
}
