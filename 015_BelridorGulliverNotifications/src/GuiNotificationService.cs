/*
 * Turns three kinds of in-app message into NotificationUIData records and hands them to the shared
 * NotificationManager: a fixed banner for an older design file, a notification-center entry for a
 * finished report, and a popup for a project message. ShowNotification picks the case and
 * CreateNotification builds the record. When the manager already holds a project message with the
 * same id, HandleExistingProjectSpecificMessage decides whether and how to replace it. The
 * older-design banner always carries one fixed id, so HideNotification can remove it without the
 * caller passing an id.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Belridor.Gulliver.Notifications
{
    public class GuiNotificationService : Singleton<GuiNotificationService>
    {
        /// <summary>
        /// The same id is set in CreateNotification and looked up in HideNotification, so the
        /// banner that is shown is the one that gets removed.
        /// </summary>
        private const string OldVersionMessageId = "OldVersion";

        /// <summary>
        /// Private, so instances come only through the Singleton base.
        /// </summary>
        private GuiNotificationService()
        {
        }

        /// <summary>
        /// For OlderDesignOpened the caller's messageId and messageText are ignored, title is used
        /// only for ReportGeneration, and any other type does nothing; the whole switch runs inside
        /// Task.Run, off the calling thread.
        /// </summary>
        public async Task ShowNotification(NotificationType type, string messageId,string messageText, string title = null)
        {
            await Task.Run(() =>
            {
                switch (type)
                {
                    case NotificationType.OlderDesignOpened:
                        NotificationManager.Instance.AddOrUpdateNotifications(
                            new List<NotificationUIData> { CreateNotification(type, null, null) });
                        break;
                    case NotificationType.ReportGeneration:
                        NotificationManager.Instance.AddOrUpdateNotifications(
                            new List<NotificationUIData> { CreateNotification(type, messageId, messageText, title) });
                        break;
                    case NotificationType.ProjectSpecific:
                        // The record is built before the lookup so that the branch for an existing
                        // id and the branch for a new id both work from the same data.
                        NotificationUIData newNotificationData =
                            CreateNotification(NotificationType.ProjectSpecific, messageId, messageText);

                        // An id already held by the manager is handed over whole to
                        // HandleExistingProjectSpecificMessage, and the break stops the add below
                        // from running as well.
                        if (NotificationManager.Instance.Notifications.TryGetValue(messageId,
                                out NotificationUIData existingNotificationData))
                        {
                            HandleExistingProjectSpecificMessage(newNotificationData, existingNotificationData);
                            break;
                        }

                        // A new id with empty text adds nothing; only an already known id can
                        // receive empty text, where it marks the entry hidden.
                        if (!string.IsNullOrEmpty(newNotificationData.MessageText))
                        {
                            NotificationManager.Instance.AddOrUpdateNotifications(
                                new List<NotificationUIData> { newNotificationData });
                        }

                        break;
                }
            });
        }


        /// <summary>
        /// Only the older-design banner can be hidden here; every other type is ignored.
        /// </summary>
        public void HideNotification(NotificationType type)
        {
            if (type == NotificationType.OlderDesignOpened)
            {
                NotificationManager.Instance.RemoveInvalidNotifications(
                    new List<string> { OldVersionMessageId });
            }
        }

        /// <summary>
        /// Returns null for any type other than these three; ShowNotification only calls it with
        /// those three.
        /// </summary>
        private NotificationUIData CreateNotification(NotificationType type, string messageId, string messageText, string title = null)
        {
            switch (type)
            {
                case NotificationType.OlderDesignOpened:
                    return new NotificationUIData(new NotificationDto
                    {
                        MessageId = OldVersionMessageId,
                        MessageText = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.OlderDesignOpened),
                        DisplayType = NotificationDisplayType.Banner,
                        Priority = 5,
                        Status = NotificationStatusType.Unseen
                    })
                    { DoesSupportExport = false };
                case NotificationType.ProjectSpecific:
                    return new NotificationUIData(new NotificationDto
                    {
                        Type = NotificationType.ProjectSpecific,
                        MessageId = messageId,
                        DisplayType = NotificationDisplayType.Popup,
                        MessageText = messageText,
                        Priority = 5
                    })
                    { IsHidden = false, DoesSupportExport = true };
                case NotificationType.ReportGeneration:
                    return new NotificationUIData(new NotificationDto
                    {
                        Type = NotificationType.ReportGeneration,
                        MessageId = messageId,
                        DisplayType = NotificationDisplayType.NotificationCenter,
                        ModalTitle = title,
                        MessageText = messageText
                    })
                    { DoesSupportExport = false };
            }

            return null;
        }

        /// <summary>
        /// Example: the existing entry is a popup with status Seen and the new text differs, so the
        /// record moves to the notification center as Unseen and a NotificationCenterHideShow event
        /// is published. If the existing entry is snoozed, the snoozed status is kept and no event
        /// is published. A cleared entry, or one whose text is unchanged, is left as it is.
        /// </summary>
        private static void HandleExistingProjectSpecificMessage(NotificationUIData newNotificationData, NotificationUIData existingNotificationData)
        {
            if (existingNotificationData.Status == NotificationStatusType.Cleared ||
                 newNotificationData.MessageText == existingNotificationData.MessageText)
                 {
                  return;
                 }

            if (string.IsNullOrEmpty(newNotificationData.MessageText))
            {
                newNotificationData.IsHidden = true;
            }

            // The old status is copied first, so a snoozed entry stays snoozed when the text
            // changes.
            newNotificationData.Status = existingNotificationData.Status;
            newNotificationData.DisplayType = NotificationDisplayType.NotificationCenter;

            if (!existingNotificationData.Status.IsTypeSnooze())
            {
                newNotificationData.Status = NotificationStatusType.Unseen;

                // The event is published only when the entry was not already in the notification
                // center.
                if (existingNotificationData.DisplayType != NotificationDisplayType.NotificationCenter)
                {
                    UICommunicationEventArgs args = new UICommunicationEventArgs(UICommunicationType.NotificationCenterHideShow);
                    ServiceLocator.Instance.GetEventMessenger().PublishUICommunicationEvent<UICommunicationEvent>(args);
                }
            }
            NotificationManager.Instance.AddOrUpdateNotifications(new List<NotificationUIData> { newNotificationData });
            NotificationManager.Instance.UpdateNotificationStatus(newNotificationData.MessageId, newNotificationData.Status);
        }
    }
}
