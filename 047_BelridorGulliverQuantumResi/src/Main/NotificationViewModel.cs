/*
 * Receives notification IDs from NotificationManager events and shows the notifications one at a
 * time. The IDs are held in a priority-ordered set. TryDisplayNextNotification takes the
 * highest-ranked ID, looks up its data, sets ActiveNotification and a default snooze choice, and
 * then DisplayNotification either opens a modal dialog or publishes a banner-show message, with an
 * optional timeout timer. Every way of closing (user command, action, timeout, removal by the
 * manager) hides the popup, publishes a banner-hide message, clears ActiveNotification and moves
 * on to the next notification. A non-null ActiveNotification means one is on screen, and it blocks
 * others from being shown.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Notifications;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using Timer = System.Timers.Timer;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.Main
{
    /// <summary>
    /// View model for the Notification dialog.
    /// </summary>
    [BelridorLogging]
    public class NotificationViewModel : ViewModelBase
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }

        private NotificationUIData activeNotification;
        private DurationType selectedSnoozeDuration;
        private Timer activeNotificationTimeout;
        /// <summary>
        /// Ordered by NotificationPriorityComparer, and Max is the entry shown next. Because it is
        /// a set, an ID that the comparer ranks equal to one already queued is kept only once.
        /// </summary>
        private readonly SortedSet<string> NotificationsDisplayQueue = new SortedSet<string>(new NotificationPriorityComparer());

        /// <summary>
        /// Constructor for <see cref="NotificationViewModel"/>.
        /// </summary>
        public NotificationViewModel()
        {
        }

        /// <summary>
        /// <see cref="NotificationUIData"/> for the Notification the GUI is currently presenting to the user.
        /// </summary>
        public NotificationUIData ActiveNotification
        {
            get => activeNotification;
            private set
            {
                // The snooze button flag and the combo box options are both computed from
                // ActiveNotification, so their change events are raised here too.
                this.activeNotification = value;
                this.RaisePropertyChangedEvent(nameof(ActiveNotification));
                this.RaisePropertyChangedEvent(nameof(ShowSnoozeButtonInPopup));
                this.RaisePropertyChangedEvent(nameof(SnoozeComboBoxOptions));
            }
        }

        /// <summary>
        /// If false, the <see cref="NotificationView"/> should not display the snooze button/combobox.
        /// </summary>
        public bool ShowSnoozeButtonInPopup => !NotificationManager.Instance.IsAppClosing && (ActiveNotification == null || ActiveNotification.Type.IsSnoozeAvailable());

        /// <summary>
        /// All options for snoozing a <see cref="NotificationUIData"/>.
        /// </summary>
        public IEnumerable<DurationType> SnoozeComboBoxOptions =>
            Enum.GetValues(typeof(DurationType)).Cast<DurationType>().Where(durationType => ActiveNotification == null || durationType.IsAvailable(ActiveNotification.Type));

        /// <summary>
        /// The user's selected time to snooze the <see cref="NotificationUIData"/>.
        /// </summary>
        public DurationType SelectedSnoozeDuration
        {
            get => selectedSnoozeDuration;
            set
            {
                this.selectedSnoozeDuration = value;
                this.RaisePropertyChangedEvent(nameof(SelectedSnoozeDuration));
                // Lets the close command re-query whether it can execute whenever the snooze
                // choice changes.
                RaiseCanExecuteChanged(NotificationCloseCommand);
            }
        }

        /// <summary>
        /// Lets the <see cref="NotificationViewModel"/> subscribe to the events it is expecting from the <see cref="NotificationManager"/>.
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // Removing before adding keeps exactly one handler even if subscriptions are
            // configured more than once.
            NotificationManager.Instance.NotificationEvent -= EnqueueNotifications;
            NotificationManager.Instance.NotificationEvent += EnqueueNotifications;
            NotificationManager.Instance.RemoveInvalidNotificationsEvent -= RemoveInvalidNotification;
            NotificationManager.Instance.RemoveInvalidNotificationsEvent += RemoveInvalidNotification;
        }

        /// <summary>
        /// Configure all the commands the <see cref="NotificationViewModel"/> uses.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            NotificationCloseCommand = new DelegateCommand<object>(OnNotificationClose);
            ActionToPerformCommand = new DelegateCommand<object>(PerformActionAndClose);
        }

        /// <summary>
        /// <see cref="ICommand"/> for closing the popup.
        /// </summary>
        public ICommand NotificationCloseCommand { get; private set; }

        /// <summary>
        /// <see cref="ICommand"/> for closing the popup.
        /// </summary>
        public ICommand ActionToPerformCommand { get; private set; }

        /// <summary>
        /// Handles closing the <see cref="NotificationView"/> in addition to updating the status of the <see cref="NotificationUIData"/> it presented.
        /// </summary>
        /// <param name="parameter"> Should contain a <see cref="NotificationStatusType"/> for the current state of <see cref="NotificationUIData"/>.</param>
        private void OnNotificationClose(object parameter)
        {
            // Stopping and nulling the timer stops it from firing a second close after a manual
            // one. It also lets InitiateTimer create a fresh timer for the next notification.
            if (activeNotificationTimeout != null)
            {
                this.activeNotificationTimeout.Stop();
                this.activeNotificationTimeout.Dispose();
                this.activeNotificationTimeout = null;
            }

            // Hiding the popup and publishing the hide message are marshalled to the UI thread.
            RunOnUIThread(() =>
            {
                ClosePopupView("NotificationView");
                UICommunicationEventArgs eventArgs = new(UICommunicationType.NotificationBannerHideShow, false);
                EventMessenger.PublishUICommunicationEvent(eventArgs);
            });

            var notificationId = this.activeNotification?.MessageId;
            // The status is reported only when a notification is active and the parameter is a
            // status. Any other parameter just closes the popup.
            if (notificationId != null && parameter is NotificationStatusType)
            {
                var status = (NotificationStatusType)parameter;
                if (status == NotificationStatusType.Snoozed)
                {
                    // The two open-ended durations map to their own statuses, with no time span.
                    // Every other duration is reported as Snoozed, together with that duration's
                    // time span.
                    switch (SelectedSnoozeDuration)
                    {
                        case DurationType.UntilAppClose:
                            {
                                NotificationManager.Instance.UpdateNotificationStatus(notificationId, NotificationStatusType.SnoozedUntilAppClose);
                                break;
                            }
                        case DurationType.UntilNextAppOpen:
                            {
                                NotificationManager.Instance.UpdateNotificationStatus(notificationId, NotificationStatusType.SnoozedUntilNextAppOpen);
                                break;
                            }
                        default:
                            {
                                NotificationManager.Instance.UpdateNotificationStatus(notificationId, status, SelectedSnoozeDuration.GetTimeSpan());
                                break;
                            }
                    }
                }
                else
                {
                    NotificationManager.Instance.UpdateNotificationStatus(notificationId, status);
                }
            }

            var activeNotificationCopy = activeNotification;

            // The monitoring event is logged only for snoozes, and only for types whose event
            // constant is not empty. For example, it sends { "Snoozed": "UntilAppClose" }.
            if (activeNotificationCopy != null &&
                !string.IsNullOrEmpty(activeNotificationCopy.Type.GetAppCenterEventConstant()) && 
                parameter is NotificationStatusType)
            {
                var status = (NotificationStatusType)parameter;
                if (status == NotificationStatusType.Snoozed)
                {
                    var eventName = activeNotificationCopy.Type.GetAppCenterEventConstant();
                    var eventDetails = new Dictionary<string, string>
                    {
                        { "Snoozed", SelectedSnoozeDuration.ToString() }
                    };

                    DaldeVoUtilities.LogAppCenterEvent(eventName, eventDetails);
                }
            }

            // Reset Notification Data
            ActiveNotification = null;

            Log.LogInformation($"NotificationViewModel | {nameof(OnNotificationClose)} | Set {nameof(ActiveNotification)} to null.");

            // Clearing first is required, because TryDisplayNextNotification does nothing while a
            // notification is active.
            TryDisplayNextNotification();
        }

        /// <summary>
        /// Handles closing the <see cref="NotificationView"/> in addition to updating the status of the <see cref="NotificationUIData"/> it presented.
        /// </summary>
        /// <param name="parameter"> Should contain a <see cref="NotificationUIData"/> for the Notification action to execute.</param>
        private void PerformActionAndClose(object parameter)
        {
            // The action receives the notification passed as the command parameter. The close that
            // follows is always recorded as a snooze with the selected duration.
            if (parameter is NotificationUIData notification && notification.ActionToPerform is not null)
            {
                notification.ActionToPerform.Action(notification);
            }
            OnNotificationClose(NotificationStatusType.Snoozed);
        }

        /// <summary>
        /// Takes in a list of notification IDs, pops each <see cref="NotificationUIData"/> off the queue if the queue has enough space, and adds it to the queue.
        /// </summary>
        /// <param name="notifications"> A list of current <see cref="NotificationUIData"/> IDs.</param>
        private void EnqueueNotifications(object sender, IEnumerable<string> notifications)
        {
            // A null list is ignored. An empty list still triggers a display attempt for IDs that
            // were queued earlier.
            if (notifications != null)
            {
                foreach (var notification in notifications)
                {
                    this.NotificationsDisplayQueue.Add(notification);
                }

                TryDisplayNextNotification();
            }
        }

        /// <summary>
        /// Checks whether to attempt to remove the current Notification. If it's removable, it closes the notification.
        /// </summary>
        /// <param name="notifications">Notification ID list. If the list contains the current notification's ID, the notification will be removed.</param>
        private void RemoveInvalidNotification(object sender, IEnumerable<string> notifications)
        {
            // Acts only when the displayed notification's ID is in the list. IDs of queued
            // notifications that were never shown stay in the queue.
            if (notifications.Any(notification => ActiveNotification?.MessageId == notification))
            {
                this.activeNotificationTimeout?.Stop();
                this.activeNotificationTimeout?.Dispose();
                this.activeNotificationTimeout = null;
                RunOnUIThread(() =>
                {
                    ClosePopupView("NotificationView");
                    UICommunicationEventArgs eventArgs = new(UICommunicationType.NotificationBannerHideShow, false);
                    EventMessenger.PublishUICommunicationEvent(eventArgs);
                });
                ActiveNotification = null;
                Log.LogInformation($"NotificationViewModel | {nameof(RemoveInvalidNotification)} | Set {nameof(ActiveNotification)} to null.");

                TryDisplayNextNotification();
            }
        }

        /// <summary>
        /// Checks whether the user is currently viewing a notification, then checks if there is anything to display in our <see cref="NotificationsDisplayQueue"/>.
        /// </summary>
        private void TryDisplayNextNotification()
        {
            // Shows at most one notification at a time, and only when nothing else is displayed.
            if (ActiveNotification == null && NotificationsDisplayQueue.Count > 0)
            {
                var maximum = NotificationsDisplayQueue.Max;
                if (maximum != null)
                {
                    // The ID leaves the queue before the lookup. An ID the manager no longer knows
                    // is therefore dropped, and nothing is shown until the next enqueue or close.
                    NotificationsDisplayQueue.Remove(maximum);
                    if (NotificationManager.Instance.Notifications.TryGetValue(maximum, out var notification))
                    {
                        ActiveNotification = notification;
                        // If snoozing is available and UntilNextAppOpen is not available for this
                        // type, the first allowed duration in enum order is selected. Otherwise
                        // UntilNextAppOpen is selected.
                        SelectedSnoozeDuration = ShowSnoozeButtonInPopup && !DurationType.UntilNextAppOpen.IsAvailable(notification.Type) ? SnoozeComboBoxOptions.First() : DurationType.UntilNextAppOpen;
                        try
                        {
                            if (Dispatcher.CheckAccess())
                            {
                                RunOnUIThread(() =>
                                {
                                    DisplayNotification(notification);
                                });
                            }
                            else
                            {
                                RunOnUIThreadAsync(() =>
                                {
                                    DisplayNotification(notification);
                                });
                            }
                        }
                        catch (Exception ex)
                        {
                            Log.LogError(ex, "Error while trying to display notification:");
                            // Clearing the active notification frees the slot for a later attempt.
                            // The failed ID has already left the queue, so it is not retried.
                            ActiveNotification = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Displays a Notification View to the user.
        /// </summary>
        /// <param name="notification"> <see cref="NotificationUIData"/> containing all the necessary information for the Notification View. </param>
        private void DisplayNotification(NotificationUIData notification)
        {
            // ActiveNotification can be cleared between queuing and running, for example by a
            // removal event. In that case the attempt is logged as a monitoring event and nothing
            // is shown.
            if (ActiveNotification != null)
            {
                switch (notification.DisplayType)
                {
                    case NotificationDisplayType.Modal:
                        {
                            if (string.IsNullOrEmpty(notification.ExternalUri) && string.IsNullOrEmpty(notification.MessageText))
                            {
                                Log.LogInformation("Notification with id {0} has empty ExternalUri and MessageText", notification.MessageId);
                            }
                            if (ActiveNotification == null)
                            {
                                Log.LogInformation("ActiveNotification notificaiton is set to null inbetween the popup is try to display it.");
                            }
                            // The shared style is sized before the dialog is prepared: 500 when
                            // there is web content, otherwise 250. That makes PopupGridHeight 475
                            // or 225.
                            NotificationViewStyle.Instance.Height = notification.ExternalUri != null ? 500 : 250;
                            DialogHandle handle = PrepareDialog("NotificationView");
                            ShowViewAsModalDialog(handle, notification.ModalTitle ?? string.Empty, true, null);
                            this.InitiateTimer(notification.Timeout);
                            break;
                        }
                    case NotificationDisplayType.Banner:
                        {
                            // NotificationView's subscriber reacts to this true message by loading
                            // the banner's URL into its web view.
                            UICommunicationEventArgs notificationBannerEventArgs = new(UICommunicationType.NotificationBannerHideShow, true);
                            EventMessenger.PublishUICommunicationEvent(notificationBannerEventArgs);
                            this.InitiateTimer(notification.Timeout);
                            break;
                        }
                    default:
                        {
                            // An unrecognised display type is skipped, and the next queued
                            // notification is tried straight away.
                            ActiveNotification = null;
                            TryDisplayNextNotification();
                            break;
                        }
                }
            }
            else
            {
                DaldeVoUtilities.LogAppCenterEvent("NotificationDisplayAttemptWithNull", new Dictionary<string, string> { { "NotificationDetails", $"Id:{notification.MessageId}, IsActive: {notification.IsActive}, Message:{notification.MessageText}" } });
            }
        }


        /// <summary>
        /// The interval is in milliseconds. A timer starts only for a positive interval while the
        /// snooze button is shown, so notifications that cannot be snoozed, or that appear while
        /// the app is closing, never time out. AutoReset false makes it fire once, and that firing
        /// closes the notification as a snooze with the selected duration.
        /// </summary>
        private void InitiateTimer(int interval)
        {
            if (interval > 0 && ShowSnoozeButtonInPopup)
            {
                this.activeNotificationTimeout = new Timer(interval) { AutoReset = false };
                activeNotificationTimeout.Elapsed += (sender, e) =>
                {
                    RunOnUIThread(() =>
                    {
                        if (sender == this.activeNotificationTimeout)
                        {
                            OnNotificationClose(NotificationStatusType.Snoozed);
                        }
                    });
                };
                activeNotificationTimeout.Start();
            }
        }
    }
}
