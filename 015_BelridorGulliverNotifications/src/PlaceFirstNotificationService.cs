/*
 * Fetches queued cloud sync manifests from PlaceFirstMessageProcessingService and turns each into
 * a NotificationUIData for the notification center, one at a time and in the order received. The
 * payload type of each manifest picks the path. Project, template and templated-system saves
 * become upload-failure entries with a localized error text, while place exports become status
 * entries for success, progress or failure. Titles come from the payload, from an entry already
 * held under the same message id, or from a place lookup in the cloud. Only project-save failures
 * carry an action, which later reopens the saved local file through OpenFile.
 */
using System.Collections.Generic;
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.BelteVan.Utilities;
using Belridor.Gulliver.PlaceFirst;
using Belridor.Gulliver.PlaceFirst.MessagePayload;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Newtonsoft.Json;

namespace Belridor.Gulliver.Notifications;

/// <summary>
/// Holds no state of its own, so each call to GetNotificationsAsync rebuilds every entry from the
/// current manifests.
/// </summary>
[BelridorLogging]
public class PlaceFirstNotificationService : IFetchNotificationService
{
    private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
    private class LogT { }
    #region Constants
    /// <summary>
    /// Prefix of every message id built here, for exports as well as upload failures; with request
    /// id 42 the id becomes "Place First Upload Failure - 42".
    /// </summary>
    private const string NotificationIdPrefix = "Place First Upload Failure -";
    /// <summary>
    /// Key of the file path entry in the action data. GetActionToPerformForUploadFailure writes it
    /// and OpenFile looks it up, so both must use this same constant.
    /// </summary>
    private const string LocalFilePath = "LocalFilePath";
    /// <summary>
    /// Used twice: as the entity code that marks rooms in export failures, and as the exact message
    /// text that marks a template-reassignment upload failure.
    /// </summary>
    private const string TemplateReassignedForRoom = "TemplateReassignedForRoom";
    /// <summary>
    /// Put before a templated system's name in titles, giving "Main Hall - System - AHU 1" when the
    /// place lookup succeeds.
    /// </summary>
    private const string systemPrefix = "System - ";

    /// <summary>
    /// Localization keys, cast to I18NStringKey where used. The ForTemplatedProject variants serve
    /// template and templated-system saves, and the others serve project saves and exports.
    /// </summary>
    private const int SystemMovedStringId = 36119;
    private const int NoAccessStringId = 36120;
    private const int NoAccessStringIdForTemplatedProject = 36874;
    private const int InternetNotAvailableStringId = 36122;
    private const int DefaultMessageStringId = 36877;
    private const int DefaultMessageStringIdForTemplatedProject = 36876;
    private const int InternetNotAvailableStringIdForTemplatedProject = 36875;
    private const int ErrorNotificationTimestampStringId = 36250;
    private const int PlaceExportErrorStringId = 36797;
    private const int PlaceExportErrorDueToTemplateReassigned = 36863;
    private const int PlaceExportSuccessStringId = 36793;
    private const int PlaceExportInProgressStringId = 36798;
    private const int RoomNotSynchronizedOnTemplateReassignmentStringId = 36796;
    #endregion

    private static IBelridorI18NReaderInstance VisualUiReader => BelridorI18NReader.GetReader().GetInstance();

    public async Task<IList<NotificationUIData>> GetNotificationsAsync(CancellationToken cancellationToken)
    {
        // Any failure while fetching or converting drops the whole batch: the caller gets an empty
        // list and the error only reaches the log.
        try
        {
            var notificationManifests = await PlaceFirstMessageProcessingService.GetNotifications();
            return await ConvertManifestToNotifications(notificationManifests);
        }
        catch (Exception ex)
        {
            Log.LogError(ex, "Exception occurred while retrieving the notifications for place first");
            return new List<NotificationUIData>();
        }
    }

    private async Task<List<NotificationUIData>> ConvertManifestToNotifications(List<NotificationManifestDto> notifications)
    {
        List<NotificationUIData> notificationUiData = new List<NotificationUIData>();
        // Awaited one by one, so title lookups in the cloud run sequentially and the result keeps
        // the manifest order.
        foreach (var notification in notifications)
        {
            var uiNotificationData = await ConvertToNotification(notification);
            notificationUiData.Add(uiNotificationData);
        }
        return notificationUiData;
    }

    private async Task<NotificationUIData> ConvertToNotification(NotificationManifestDto notification)
    {
        // Export is switched off for every entry built here, and the whole serialized entry, text
        // and title included, goes to the log.
        var notificationUiData = new NotificationUIData(await CreateNotificationDto(notification))
        {
            DoesSupportExport = false
        };
        Log.LogInformation("Place-first | Creating notification: {NotificationUiData}", JsonConvert.SerializeObject(notificationUiData));
        return notificationUiData;
    }

    private async Task<NotificationDto> CreateNotificationDto(NotificationManifestDto notificationManifest)
    {
        // Project saves take the place name from the payload as the title. Template and
        // templated-system saves pass null, so the title is resolved later, and any other payload
        // yields null.
        return notificationManifest.RequestMessage.Payload switch
        {
            SaveArtifactRequestDto dto => await CreateNotificationDtoForUploadFailure(notificationManifest, dto.LocalFilePath, dto.PlaceFirstIntegrationDetails.Place.Name),
            SaveTemplateRequestDto dto => await CreateNotificationDtoForUploadFailure(notificationManifest, dto.LocalFilePath, null),
            SaveTemplatedSystemRequestDto dto => await CreateNotificationDtoForUploadFailure(notificationManifest, dto.LocalFilePath, null),
            ExportPlaceRequestDto dto => CreateNotificationForPlaceExport(notificationManifest, dto.PlaceName),
            _ => default
        };
    }

    /// <summary>
    /// The place name is the title and no action is attached; the timestamp comes from the
    /// manifest, formatted on a 12-hour clock with an AM/PM designator.
    /// </summary>
    private NotificationDto CreateNotificationForPlaceExport(NotificationManifestDto notificationManifest, string notificationTitle)
    {
        return new NotificationDto
        {
            MessageId = NotificationIdPrefix + " " + notificationManifest.RequestMessage.ID,
            Type = NotificationType.PlaceFirst,
            MessageText = GetNotificationMessageTextForPlaceExport(notificationManifest),
            DisplayType = NotificationDisplayType.NotificationCenter,
            ModalTitle = notificationTitle,
            TimestampString = notificationManifest.NotificationInformation.Timestamp.ToString("MMM dd, yyyy hh:mm:ss tt"),
        };
    }

    /// <summary>
    /// The timestamp is the local file's last write time, wrapped in the localized timestamp text.
    /// It is left null when the file no longer exists.
    /// </summary>
    private async Task<NotificationDto> CreateNotificationDtoForUploadFailure(NotificationManifestDto notificationManifest, string localFilePath, string notificationTitle)
    {
        var notificationDto = new NotificationDto
        {
            MessageId = NotificationIdPrefix + " " + notificationManifest.RequestMessage.ID,
            Type = NotificationType.PlaceFirst,
            MessageText = VisualUiReader.GetString(GetNotificationMessageStringKey(notificationManifest)),
            DisplayType = NotificationDisplayType.NotificationCenter,
            ModalTitle = notificationTitle,
            ActionToPerform = GetActionToPerformForUploadFailure(notificationManifest, localFilePath),
            TimestampString = File.Exists(localFilePath) ? VisualUiReader.GetString((I18NStringKey)ErrorNotificationTimestampStringId, File.GetLastWriteTime(localFilePath).ToString("MMM dd, yyyy hh:mm:ss tt")) : null,
        };

        // Reached for every template and templated-system save, since they pass a null title, and
        // for a project save whose place name is blank.
        if (string.IsNullOrWhiteSpace(notificationDto.ModalTitle))
        {
            var title = await SetNotificationTitleToPlaceName(notificationDto, notificationManifest);
            notificationDto.ModalTitle = title;
        }

        return notificationDto;
    }

    private NotificationAction<object> GetActionToPerformForUploadFailure(NotificationManifestDto notificationManifestDto, string localFilePath)
    {
        // Only project saves get an open action; for templates and templated systems this returns
        // null and the entry has no command.
        const int OpenUsingBelridorStringId = 36062;
        NotificationAction<object> actionToPerform = null;

        if (notificationManifestDto.RequestMessage.Payload is SaveArtifactRequestDto)
        {
            actionToPerform = new NotificationAction<object>
            {
                Action = OpenFile,
                CommandDisplayString = VisualUiReader.GetString((I18NStringKey)OpenUsingBelridorStringId),
                Data = new List<KeyValuePair<string, object>>
                {
                    new(LocalFilePath, localFilePath)       // Local File path for source file of the project.
                }
            };
        }

        return actionToPerform;
    }

    private async Task<string> SetNotificationTitleToPlaceName(NotificationDto notificationDto, NotificationManifestDto notificationManifestDto)
    {
        // An entry already held by NotificationManager under the same message id keeps its earlier
        // title, so repeated fetches skip the cloud call.
        if (NotificationManager.Instance.Notifications.TryGetValue(notificationDto.MessageId, out var notificationUi))
        {
            return notificationUi.ModalTitle;
        }

        // Payloads other than the two template kinds yield the default tuple, with default values
        // for both name and place id.
        var (artifactName, placeId) = notificationManifestDto.RequestMessage?.Payload switch
        {
            SaveTemplateRequestDto saveTemplateRequestDto => (saveTemplateRequestDto.TemplateCloudInfo.TemplateName, saveTemplateRequestDto.TemplateCloudInfo.PlaceId.Value),
            SaveTemplatedSystemRequestDto saveTemplatedSystemRequestDto => (systemPrefix + saveTemplatedSystemRequestDto.TemplatedSystemCloudInfo.TemplatedSystemName, saveTemplatedSystemRequestDto.TemplatedSystemCloudInfo.PlaceId.Value),
            _ => default
        };

        // The bare artifact name remains the title if the place lookup below throws.
        var title = artifactName;

        Log.LogInformation("Place-First | Setting Notification Title | Fetching Place details from cloud.");

        try
        {
            // Uses CancellationToken.None, so the fetch's token cannot cancel this lookup. With
            // place "Main Hall" and template "Office", the title becomes "Main Hall - Office".
            var place = await PlaceApiHelper.GetPlaceDetailsFromCloud(placeId, CancellationToken.None);
            var placeName = place?.Dto?.Name;
            title = string.IsNullOrEmpty(placeName) ? artifactName : placeName + " - " + artifactName;
        }
        catch (Exception ex)
        {
            Log.LogError(ex, "Place-First | Setting Notification Title | Unable to fetch place name for place ID {PlaceId}.", placeId);
        }

        Log.LogInformation("Place-First | Set Notification Title to {Title}", title);

        return title;
    }

    private I18NStringKey GetNotificationMessageStringKey(NotificationManifestDto notificationManifestDto)
    {
        // A missing request message or payload falls through to the default project text.
        switch (notificationManifestDto.RequestMessage?.Payload)
        {
            case SaveArtifactRequestDto:
                return GetErrorNotificationMessageStringKey(
                    notificationManifestDto.NotificationInformation.Code,
                    notificationManifestDto.NotificationInformation.Message);

            case SaveTemplateRequestDto:
            case SaveTemplatedSystemRequestDto:
                return GetErrorNotificationMessageStringKeyForTemplatedProject(notificationManifestDto.NotificationInformation);

            default:
                return (I18NStringKey)DefaultMessageStringId;
        }
    }

    /// <summary>
    /// Statuses other than Completed, Processing and Failed give null text.
    /// </summary>
    private static string GetNotificationMessageTextForPlaceExport(NotificationManifestDto notificationManifestDto)
    {
        return notificationManifestDto.Status switch
        {
            StatusCode.Success => VisualUiReader.GetString((I18NStringKey)PlaceExportSuccessStringId),
            StatusCode.InProgress => VisualUiReader.GetString((I18NStringKey)PlaceExportInProgressStringId),
            StatusCode.Error => GetNotificationMessageTextForPlaceExportError(notificationManifestDto, VisualUiReader),
            _ => null
        };
    }

    private static string GetNotificationMessageTextForPlaceExportError(NotificationManifestDto notificationManifestDto, IBelridorI18NReaderInstance visualUiReader)
    {
        // Only entities whose code is exactly TemplateReassignedForRoom count; a null
        // EntityDetails list leads to the generic export error.
        var errorRoomList = notificationManifestDto.NotificationInformation.EntityDetails?.FindAll(entity => entity.Code == TemplateReassignedForRoom);
        if (errorRoomList?.Count > 0)
        {
            // Rooms "Lobby" and "Office" become "Lobby, Office", which is passed as the format
            // argument of the reassignment text.
            string roomNames = string.Join(", ", errorRoomList.Select(room => room.Name));
            return visualUiReader.GetString((I18NStringKey)PlaceExportErrorDueToTemplateReassigned, roomNames);
        }
        else
        {
            return visualUiReader.GetString((I18NStringKey)PlaceExportErrorStringId);
        }
    }

    private I18NStringKey GetErrorNotificationMessageStringKey(string errorCode, string errorMessage)
    {
        // Enum.TryParse here is case-sensitive and also accepts numeric strings, so the code must
        // name a member exactly or carry its number. Anything else gets the default text.
        if (Enum.TryParse<ServiceRequestFailureType>(errorCode, out var type))
        {
            return GetMessageStringKeyForServiceRequestFailure(errorMessage, type);
        }

        return (I18NStringKey)DefaultMessageStringId;
    }

    private I18NStringKey GetErrorNotificationMessageStringKeyForTemplatedProject(NotificationInformation notificationInformation)
    {
        if (Enum.TryParse<ServiceRequestFailureType>(notificationInformation.Code, out var serviceRequestFailureType))
        {
            return GetMessageStringKeyForServiceRequestFailureForTemplatedProject(notificationInformation, serviceRequestFailureType);
        }

        return (I18NStringKey)DefaultMessageStringIdForTemplatedProject;
    }

    private static I18NStringKey GetMessageStringKeyForServiceRequestFailure(string errorMessage, ServiceRequestFailureType type)
    {
        switch (type)
        {
            case ServiceRequestFailureType.ConflictingState:
            case ServiceRequestFailureType.MarkedForDeletion:
                {
                    // For Conflict and MarkedForDeletion, the error message text decides between
                    // the system-moved text and the no-access text.
                    if (CloudUtilities.IsSystemMovedToDifferentPlace(errorMessage))
                    {
                        return (I18NStringKey)SystemMovedStringId;
                    }

                    return (I18NStringKey)NoAccessStringId;
                }
            case ServiceRequestFailureType.ResourceNotFound:
                {
                    return (I18NStringKey)NoAccessStringId;
                }
            case ServiceRequestFailureType.InternetNotAvailable:
                {
                    return (I18NStringKey)InternetNotAvailableStringId;
                }
            default:
                {
                    return (I18NStringKey)DefaultMessageStringId;
                }
        }
    }

    private static I18NStringKey GetMessageStringKeyForServiceRequestFailureForTemplatedProject(NotificationInformation notificationInformation, ServiceRequestFailureType serviceRequestFailureType)
    {
        // Starts at the templated default. MarkedForDeletion, unlisted types and a
        // TemplateRevisionConflict that is not a room reassignment all keep it.
        I18NStringKey message = (I18NStringKey)DefaultMessageStringIdForTemplatedProject;

        switch (serviceRequestFailureType)
        {
            case ServiceRequestFailureType.ResourceNotFound:
            case ServiceRequestFailureType.ConflictingState:
                message = (I18NStringKey)NoAccessStringIdForTemplatedProject;
                break;
            case ServiceRequestFailureType.InternetNotAvailable:
                message = (I18NStringKey)InternetNotAvailableStringIdForTemplatedProject;
                break;
            case ServiceRequestFailureType.TemplateRevisionConflict:
                if (IsTemplateReassignedUploadFailureNotification(notificationInformation))
                {
                    message = (I18NStringKey)RoomNotSynchronizedOnTemplateReassignmentStringId;
                }
                break;
            default:
                break;
        }

        return message;
    }

    /// <summary>
    /// True only when all four hold: there is an info object, the operation is SaveTemplate, the
    /// code is TemplateRevisionConflict spelled as its enum name, and the message is exactly
    /// TemplateReassignedForRoom.
    /// </summary>
    private static bool IsTemplateReassignedUploadFailureNotification(NotificationInformation info)
        => info != null
        && info.Operation == Operation.SaveTemplate
        && info.Code == ServiceRequestFailureType.TemplateRevisionConflict.ToString()
        && info.Message == TemplateReassignedForRoom;

    /// <summary>
    /// Opens file through our app.
    /// </summary>
    /// <param name="data"> NotificationUi Data to be used. </param>
    private void OpenFile(object data)
    {
        // The argument is the whole NotificationUIData, not the action's data list. The action
        // must carry at least one entry, or only a warning is logged.
        if (data is NotificationUIData notification && notification.ActionToPerform.Data.Any())
        {
            UtilityFunctions.RunOnUIThread(Dispatcher.CurrentDispatcher, () =>
            {
                Log.LogInformation("Place-first-Notification | Opening file through error notification: {ModalTitle}", notification.ModalTitle);

                // The notification-center hide/show event is published before the project opens or
                // the message appears.
                ServiceLocator.Instance.GetEventMessenger().PublishUICommunicationEvent(new UICommunicationEventArgs(
                    UICommunicationType.NotificationCenterHideShow));
                var filePath = notification.ActionToPerform.Data.First(x => x.Key == LocalFilePath).Value.ToString();

                // Checked again at click time, since the file may have moved or been deleted after
                // the entry was built; if it is missing, an information dialog is shown instead.
                if (File.Exists(filePath))
                {
                    // The file is opened as a non-local, older-version project kept in places, not
                    // as a plain local file.
                    var args = new OpenProjectEventArgs
                    {
                        IsLocalProject = false,
                        IsOlderVersionProjectInPlaces = true,
                        FilePath = filePath,
                    };
                    var UIargs = new UICommunicationEventArgs(UIContext.Application, UICommunicationType.OpenProject, args);
                    ServiceLocator.Instance.GetEventMessenger().PublishUICommunicationEvent(UIargs);
                }
                else
                {
                    var i18NManager = VisualIdManager.GetManager().GetI18NManager();

                    ServiceLocator.Instance.GetMessageDialogService().ShowInformation(i18NManager.GetString((I18NStringKey)35947));
                }
            });
        }
        else
        {
            Log.LogWarning("Place-first-Notification | cannot open file through notification as action data is not provided");
        }
    }
}
