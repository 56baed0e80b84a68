/*
 * Declares the contract for the notification centre's manager. It keeps the active notices in a
 * dictionary keyed by message ID and tells listeners, through NotificationEvent, which IDs to
 * recheck. Notices enter through AddOrUpdateNotifications, change state through
 * UpdateNotificationStatus, HideNotification and UnhideNotification, and leave through
 * RemoveInvalidNotifications once project checks report them as outdated. The Application triggers
 * bracket a run: initializing rehooks the project detectors, and closing saves read state and
 * drops their listeners. INotificationManagerResolver supplies the instance.
 */
using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.Notifications
{
    /// <summary>
    /// An interface that manages <see cref="NotificationUIData"/> instances.
    /// Use <see cref="INotificationManagerResolver"/> to resolve an instance of this.
    /// Use <see cref="NotificationsViewModel"/> to display <see cref="NotificationUIData"/>.
    /// </summary>
    public interface INotificationManager : IDisposable
    {
        /// <summary>
        /// Adds or updates <see cref="NotificationUIData"/>.
        /// Raises <see cref="NotificationEvent"/> after adding or updating notifications.
        /// </summary>
        /// <param name="newNotifications"></param>
        void AddOrUpdateNotifications(IList<NotificationUIData> newNotifications);

        /// <summary>
        /// Removes <see cref="NotificationUIData"/> from the list of notifications based on the <see cref="NotificationUIData.Message"/>'s ID.
        /// Checks for project-specific notifications and updates each notification's <see cref="NotificationUIData.IsUpToDate"/> flag accordingly.
        /// If notification's <see cref="NotificationUIData.IsUpToDate"/> is false, the notification is removed.
        /// Raises <see cref="NotificationEvent"/> after possibly removing old notifications.
        /// </summary>
        /// <param name="notificationKeys"></param>
        void RemoveInvalidNotifications(IEnumerable<string> notificationKeys);

        /// <summary>
        /// A dictionary where the key is the ID of the <see cref="NotificationUIData.Message"/> and the value is the <see cref="NotificationUIData"/>.
        /// These notifications are <b>not</b> all notifications which can appear on the notification center.
        /// Only the active ones are in this dictionary.
        /// </summary>
        IDictionary<string, NotificationUIData> Notifications { get; }

        /// <summary>
        /// Returns true if Gulliver is closing down, false otherwise.
        /// </summary>
        bool IsAppClosing { get; }

        /// <summary>
        /// Returns true if notifications are enabled, false otherwise.
        /// </summary>
        bool AreNotificationsEnabled { get; }

        /// <summary>
        /// The notification center list only contains notifications descendant from <see cref="NotificationCenterMessage"/>.
        /// Use this to display notifications in the <see cref="NotificationsView.UpdateNotificationPanel"/>.
        /// </summary>
        IEnumerable<NotificationUIData> NotificationCenterList { get; }

        /// <summary>
        /// Raised when notifications are updated.
        /// <br></br>
        /// Sends a list of IDs of notifications that must be checked for modification.
        /// </summary>
        event EventHandler<IEnumerable<string>>? NotificationEvent;

        /// <summary>
        /// Raised when notifications that have become outdated need to be removed from the list.
        /// <br></br>
        /// Sends a list of project-specific notification IDs that need their state to be checked.
        /// </summary>
        event EventHandler<IEnumerable<string>>? RemoveInvalidNotificationsEvent;

        /// <summary>
        /// Raises the NotificationEvent event.
        /// If the event arguments are empty, it sets the Notifications property to an empty dictionary (this is only used when logging out).
        /// </summary>
        /// <param name="sender">The object raising the event.</param>
        /// <param name="eventArgs">Event data containing the IDs of notifications.</param>
        void PublishNotificationEvent(object sender, IEnumerable<string> eventArgs);
        /// <summary>
        /// Takes no path or content, so the implementation alone decides what is written and where.
        /// </summary>
        void ExportToFile();
        /// <summary>
        /// Unlike RemoveInvalidNotifications, which drops only notices whose IsUpToDate is false,
        /// Clear takes no IDs or filter, so it cannot target particular notices.
        /// </summary>
        void Clear();
        /// <summary>
        /// Changes one notice, found by its message ID, to the given status. SnoozeDuration is
        /// optional and defaults to null, so a call such as UpdateNotificationStatus(id,
        /// NotificationStatusType.Dismissed) passes no span.
        /// </summary>
        void UpdateNotificationStatus(string messageID, NotificationStatusType status, TimeSpan? SnoozeDuration = null);

        /// <summary>
        /// Shows a notification as a <see cref="NotificationOptionCenterPopUp"/>.
        /// Setups up the command to update the notification's state after a button is clicked.
        /// Supports up to 3 options.
        /// </summary>
        /// <param name="messageId">The ID of the notification to display.</param>
        void ShowNotificationAsPopup(string messageId);

        #region Triggers
        /// <summary>
        /// A trigger to update notifications when the app is opening up.
        /// Calls <see cref="IProjectNotificationDetector.ReHookDomainObjectChangedEvents"/> for the <see cref="ProjectNotificationType.LinkAssignedOmnikeetControllerFirmwareCheck"/>.
        /// </summary>
        void ApplicationInitializing();

        /// <summary>
        /// A trigger to save read/unread status of <see cref="NotificationUIData.Message"/>s in the <see cref="Notifications"/> when the app is closing.
        /// <br/>
        /// Disposes of all domain object changed listeners for project-specific notifications.
        /// </summary>
        void ApplicationClosing();

        /// <summary>
        /// Login and logout are session triggers like the start and close ones, and they take no
        /// arguments, so any user data they need comes from the implementation's own state.
        /// </summary>
        void ApplicationLogin();
        /// <summary>
        /// Logout pairs with PublishNotificationEvent: an empty ID list there empties
        /// Notifications, which is the case that contract ties to logging out, so the two must stay
        /// consistent if either changes.
        /// </summary>
        void ApplicationLogout();
        #endregion

        /// <summary>
        /// Unhides a project notification with a condition + updates its text and tidbit.
        /// <br/>
        /// If the user snoozed or dismissed this notification, get its <see cref="NotificationStatusType"/>.
        /// <br/>
        /// If the status is one of them, then update the notification's status and text.
        /// <br/>
        /// Otherwise, unhide it from the notification center.
        /// </summary>
        /// <param name="notificationId">The ID of the notification that needs to be unhidden.</param>
        /// <param name="updatedText">The new text of the notification.</param>
        void UnhideNotification(string notificationId, string? updatedText = null);

        /// <summary>
        /// Hides the given notifications from the <see cref="NotificationsView.UpdateNotificationPanel"/>.
        /// </summary>
        void HideNotification(IEnumerable<string> notificationIds);
    }

    /// <summary>
    /// A single-method resolver that returns the notification manager.
    /// </summary>
    public interface INotificationManagerResolver
    {
        /// <summary>
        /// The signature does not show whether each call returns the same instance or a new one,
        /// and the result is IDisposable, so callers should not assume either before disposing it.
        /// </summary>
        INotificationManager ResolveNotificationManager();
    }
}
