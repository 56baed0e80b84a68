/*
 * Relays desktop-side requests to the background sync service and turns its replies into objects
 * the application can use. Each outbound message is built by CreatePlaceFirstMessageDto, which
 * supplies an ID, message type and local timestamp. The communication service is looked up from
 * PlaceFirstServicesContainer on every call. When it is missing, each method falls back to doing
 * nothing, returning an empty result or a default response. Opening a local project and creating a
 * new one send nothing to the service; instead, they publish a UI event on the dispatcher thread.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.PlaceFirst.MessagePayload;
using Belridor.Gulliver.PlaceFirst.ConnectSyncCommunication;
using System.Threading.Tasks;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.TelsaTra;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System.Windows.Threading;

namespace Belridor.Gulliver.PlaceFirst
{
    [BelridorLogging]
    public static class PlaceFirstMessageProcessingService
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        /// <summary>
        /// Timeout used for cache-content requests and blocking forwarded messages. Notifications
        /// and one-way forwarding pass 300000 ms instead.
        /// </summary>
        private const int FiveSecondsInMilliseconds = 5000;

        /// <summary>
        /// Silently does nothing when no communication service is registered. Otherwise it sends a
        /// payload-less logout message with a new ID.
        /// </summary>
        public static void OnUserLogout()
        {
            IGuiToConnectSyncServiceCommunicationService? communicationService = PlaceFirstServicesContainer.GetService<IGuiToConnectSyncServiceCommunicationService>();
            if (communicationService is null)
            {
                return;
            }
            PlaceFirstMessageDto request = CreatePlaceFirstMessageDto(PlaceFirstMessageTypeEnum.UserLoggingOut, null, null);
            communicationService.SendRequestToConnectSyncService(request, false);
        }

        /// <summary>
        /// Publishes an OpenProject event for a local project with an empty FilePath.
        /// </summary>
        public static void OpenLocalArtifact()
        {
            Log.LogInformation("Place-First | Proceeded to open local artifact ");
            OpenProjectEventArgs openProjectEventArgs = new OpenProjectEventArgs()
            {
                IsOlderVersionProjectInPlaces = false,
                IsLocalProject = true,
                FilePath = string.Empty,
            };

            Dispatcher.CurrentDispatcher.RunOnUIThreadAsync(new System.Action(() =>
            {
                UICommunicationEventArgs eventArg = new UICommunicationEventArgs(UIContext.Application, UICommunicationType.OpenProject, openProjectEventArgs);
                Singleton<ServiceLocator>.Instance.GetEventMessenger().PublishUICommunicationEvent(eventArg);
            }));
        }

        /// <summary>
        /// Publishes a CreateNewProjectInPlaceFirst event on the UI thread; the event carries no
        /// arguments.
        /// </summary>
        public static void CreateNewProject()
        {
            Log.LogInformation("Place-First | Proceeded to create artifact ");
            Dispatcher.CurrentDispatcher.RunOnUIThreadAsync(new System.Action(() =>
            {
                UICommunicationEventArgs eventArg = new UICommunicationEventArgs(UIContext.Application, UICommunicationType.CreateNewProjectInPlaceFirst);
                Singleton<ServiceLocator>.Instance.GetEventMessenger().PublishUICommunicationEvent(eventArg);
            }));
        }

        /// <summary>
        /// Returns an empty list when the service is missing or the reply cannot be parsed, so
        /// callers never receive null.
        /// </summary>
        public static async Task<List<NotificationManifestDto>> GetNotifications()
        {
            IGuiToConnectSyncServiceCommunicationService? communicationService = PlaceFirstServicesContainer.GetService<IGuiToConnectSyncServiceCommunicationService>();
            List<NotificationManifestDto> notifications = [];
            if (communicationService != null)
            {
                PlaceFirstMessageDto request = CreatePlaceFirstMessageDto(PlaceFirstMessageTypeEnum.GetNotificationsRequest, null, null);
                string response = await communicationService.SendRequestAndGetResponse(request, 300000, LogLevel.Debug).ConfigureAwait(false);
                notifications = ProcessNotificationsResponse(response);
            }
            return notifications;
        }

        /// <summary>
        /// Always returns a GetCacheContentsResponse message carrying requestId. Its cache
        /// dictionary is empty unless the service replies with a message that parses.
        /// </summary>
        public static PlaceFirstMessageDto GetCacheContents(string requestId)
        {
            IGuiToConnectSyncServiceCommunicationService? communicationService = PlaceFirstServicesContainer.GetService<IGuiToConnectSyncServiceCommunicationService>();
            PlaceFirstMessageDto placeFirstMessageDto = new PlaceFirstMessageDto
            {
                ID = requestId,
                MessageType = PlaceFirstMessageTypeEnum.GetCacheContentsResponse.ToString(),
                Payload = new GetCacheContentsResponseDto
                {
                    CacheContents = new Dictionary<string, CacheContentsForArtifact>(),
                },
            };

            if (communicationService is not null)
            {
                // The outbound request reuses requestId, so the request and whatever response is
                // returned share the same ID.
                PlaceFirstMessageDto requestMessageDto = CreatePlaceFirstMessageDto(PlaceFirstMessageTypeEnum.GetCacheContentsRequest, null, requestId);
                // Blocks the caller until the service answers, passing the five-second timeout.
                string cacheContents = Task.Run(() => communicationService.SendRequestAndGetResponse(requestMessageDto, FiveSecondsInMilliseconds, LogLevel.Debug)).Result!;
                if (PlaceFirstMessageDto.TryParse(cacheContents, out var parsedCacheContents, typeof(GetCacheContentsResponseDto)))
                {
                    Log.LogInformation("Place-First | Cache contents response received from connect sync service: {ResponseFromCss}", cacheContents);
                    placeFirstMessageDto = parsedCacheContents!;
                }
                else
                {
                    Log.LogWarning("Place-First | Cache contents response received from connect sync service is not in valid format");
                }
            }

            return placeFirstMessageDto;
        }

        /// <summary>
        /// Blocks the caller for the reply, passing the five-second timeout, and returns the raw
        /// response string without parsing it.
        /// </summary>
        public static string ForwardMessageToCssAndWaitForResponse(PlaceFirstMessageDto outboundMessageDto)
        {
            IGuiToConnectSyncServiceCommunicationService? communicationService = PlaceFirstServicesContainer.GetService<IGuiToConnectSyncServiceCommunicationService>();
            string messageResponse = Task.Run(() => communicationService?.SendRequestAndGetResponse(outboundMessageDto, FiveSecondsInMilliseconds, LogLevel.Debug) ?? Task.FromResult(string.Empty)).Result;
            return messageResponse;
        }

        public static void ForwardMessageToCssOneWay(PlaceFirstMessageDto placeFirstMessageDto)
        {
            IGuiToConnectSyncServiceCommunicationService? communicationService = PlaceFirstServicesContainer.GetService<IGuiToConnectSyncServiceCommunicationService>();

            // The returned task is not awaited, so this method returns as soon as the send starts
            // and discards the reply.
            communicationService?.SendRequestAndGetResponse(placeFirstMessageDto, 300000, LogLevel.Information);
        }

        /// <summary>
        /// A null id gets a new GUID. The timestamp is local time formatted with
        /// PlaceFirstUtilities.TimestampFormat.
        /// </summary>
        private static PlaceFirstMessageDto CreatePlaceFirstMessageDto(PlaceFirstMessageTypeEnum messageType, IPlaceFirstMessagePayload? payload, string? id)
        {
            return new PlaceFirstMessageDto()
            {
                ID = id ?? Guid.NewGuid().ToString(),
                MessageType = messageType.ToString(),
                Timestamp = DateTime.Now.ToString(PlaceFirstUtilities.TimestampFormat),
                Payload = payload
            };
        }

        /// <summary>
        /// Parses the reply without a payload type and accepts it only when the payload is a
        /// NotificationsResponseDto. A null or empty notification list yields an empty result.
        /// </summary>
        private static List<NotificationManifestDto> ProcessNotificationsResponse(string response)
        {
            List<NotificationManifestDto> notifications = [];
            if (PlaceFirstMessageDto.TryParse(response, out PlaceFirstMessageDto? uploadFailuresResponseMessage) && uploadFailuresResponseMessage?.Payload is NotificationsResponseDto notificationsResponseDto)
            {
                if (notificationsResponseDto.Notifications?.Count > 0)
                {
                    notifications.AddRange(notificationsResponseDto.Notifications);
                }
                // Logs the full reply only when there is at least one notification, so empty polls
                // are not logged.
                if (notifications.Count > 0)
                {
                    Log.LogInformation("Place-First | Upload Failures response received from connect sync service: {Response}", response);
                }
            }
            else
            {
                Log.LogWarning("Place-First | Upload Failures response received from connect sync service is not in valid format");
            }
            return notifications;
        }
    }
}
