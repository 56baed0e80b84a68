/*
 * Holds every notification in one dictionary keyed by message id, fills it from three background
 * pollers, and decides which entries show now as pop-ups, which wait for action triggers and which
 * appear only in the notification centre. ApplicationInitializing must run first: it loads the
 * encrypted cache from disk, or starts empty, and then runs the login step. That step revives the
 * cached entries for the same user, or clears them for a new one, before starting the pollers.
 * Status changes, snooze expiry and removals all work on the shared dictionary under one lock, and
 * each change ends with NotificationEvent carrying the ids to display at once. ApplicationClosing
 * and Dispose stop polling and write the exportable entries back to the cache file.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.CoreInfrastructure.Utilities;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.UIFramework.WpfCore.ActionParsing;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace Belridor.Gulliver.Notifications
{
    /// <summary>
    /// Class responsible for fetching and maintaining all notifications.
    /// </summary>
    [BelridorLogging]
    public class NotificationManager : INotificationManager, IDisposable
    {
        #region -- Notifications Stored Local Data --

        // This struct stores the notification manager data when the application closes
        private struct FileIOHelper
        {
            /// <summary>
            /// Serialized and restored as a whole; after a restore this dictionary becomes the live
            /// one.
            /// </summary>
            public ConcurrentDictionary<string, NotificationUIData> Notifications { get; set; }

            /// <summary>
            /// Lets OnAppLogin tell whether the cached entries belong to the user who is now
            /// signing in.
            /// </summary>
            public string UserGuid { get; set; }
        }

        // This string key is used to encrypt and decrypt the notification cache
        private const string NotificationCacheFileKey = "NotificationCacheFileKey";

        // This dictionary stored all the current notifications from FAD
        private ConcurrentDictionary<string, NotificationUIData> notifications;

        // Value of the logged in user guid
        private string userGuid;

        // The location where the notification manager data is written when the app closes
        private string notificationsFileLocation;
        #endregion

        #region --- Notifications services ---

        /// <summary>
        /// Contains ActionBasedNotification services container.
        /// </summary>
        public static INotificationManagerResolver NotificationManagerResolver { get; set; } = new NotificationManagerResolver();

        /// <summary>
        /// Its fetches are merged through AddOrUpdateNotifications, and StartFadFetch also hands it
        /// the snooze-expiry and old-entry cleanup callbacks.
        /// </summary>
        readonly AsyncRequestPoller fadNotificationFetch = new AsyncRequestPoller(600000);

        /// <summary>
        /// Each poller has its own token source, so one feed can be cancelled and restarted without
        /// touching the others.
        /// </summary>
        CancellationTokenSource fadCancelTokenSource;

        /// <summary>
        /// Its results go through AddOrUpdatePlaceFirstNotifications, which also drops stored
        /// PlaceFirst entries that a fetch no longer returns.
        /// </summary>
        readonly AsyncRequestPoller placeFirstNotificationFetch = new AsyncRequestPoller(30000);

        CancellationTokenSource placeFirstCancelTokenSource;

        /// <summary>
        /// Started only when the app runs as a Windows package; see FetchAppUpdateNotifications.
        /// </summary>
        readonly AsyncRequestPoller appUpdateNotificationPoller = new AsyncRequestPoller(300000);

        CancellationTokenSource appUpdateCancelTokenSource;

        /// <summary>
        /// Makes Dispose do its cleanup once; later calls do nothing.
        /// </summary>
        bool disposedValue;
        #endregion

        #region -- Lock object --
        /// <summary>
        /// Guards multi-step changes to the stored objects, such as setting a status and a snooze
        /// duration together. The dictionary is concurrent, but changes to the objects it holds are
        /// not atomic without this lock.
        /// </summary>
        private readonly object syncLock = new object();
        #endregion

        private static ILogger<NotificationManager> Log => BelridorLogging<NotificationManager>.Log;

        /// <summary>
        /// Internal: code outside the assembly reaches the manager through Instance and the
        /// resolver.
        /// </summary>
        internal NotificationManager()
        {

        }

        #region -- IDisposable Support --

        /// <summary>
        /// Dispose manager objects we are destroying.
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                // Order: unsubscribe and stop polling first, then write the cache, then detach
                // every NotificationEvent subscriber.
                if (disposing)
                {
                    // Dispose managed state (managed objects).
                    UnsubscribeFromProductTypeChanged();
                    StopBackgroundFetch();
                    ExportToFile();
                    NotificationEvent = null;
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        /// <summary>
        /// Gets an instance of <see cref="NotificationManager"/>
        /// </summary>
        public static INotificationManager Instance
        {
            // Returns whatever the current resolver returns, so assigning a different
            // NotificationManagerResolver changes Instance from then on.
            get { return NotificationManagerResolver.ResolveNotificationManager(); }
        }

        /// <summary>
        /// Gets all the notifications stored by the manager.
        /// </summary>
        public IDictionary<string, NotificationUIData> Notifications => new ReadOnlyDictionary<string, NotificationUIData>(notifications ?? new ConcurrentDictionary<string, NotificationUIData>());

        /// <summary>
        /// Set by OnAppClose and reset by InitializeCache.
        /// </summary>
        public bool IsAppClosing { get; private set; }

        /// <summary>
        /// Notifications stay off until InitializeCache creates or loads the dictionary; most
        /// public methods return early while it is null.
        /// </summary>
        public bool AreNotificationsEnabled => notifications != null;

        /// <summary>
        /// Gets a list filtered with notifications applied to Notification Center.
        /// </summary>
        public IEnumerable<NotificationUIData> NotificationCenterList
        {
            get
            {
                // A signed-out user sees an empty centre, even though the dictionary still holds
                // entries.
                if (UserManager.Instance.SecurityToken == null)
                {
                    IEnumerable<NotificationUIData> emptyList = new List<NotificationUIData>();
                    return emptyList;
                }

                // An entry is listed when it is active, not hidden and not cleared. A failed app
                // update snoozed until the next app open stays out. An entry not typed for the
                // centre shows only once it is no longer unseen: an unseen Popup is left to the
                // pop-up path, while the same entry after being seen is listed here.
                return Notifications.Values.Where(notification => notification.IsActive && !notification.IsHidden &&
                                                                  notification.Status != NotificationStatusType.Cleared &&
                                                                  (notification.Type != NotificationType.AppUpdateFailed ||
                                                                   notification.Status != NotificationStatusType.SnoozedUntilNextAppOpen) &&
                                                                  (notification.DisplayType == NotificationDisplayType.NotificationCenter ||
                                                                   notification.Status != NotificationStatusType.Unseen));
            }
        }

        /// <summary>
        /// Event triggered by any updates to notifications.
        /// </summary>
        public event EventHandler<IEnumerable<string>> NotificationEvent;

        /// <summary>
        /// Event indicating notifications should be removed since they are no longer accurate.
        /// </summary>
        public event EventHandler<IEnumerable<string>> RemoveInvalidNotificationsEvent;

        /// <summary>
        /// Gets the file path that stores the notification manager data when app closing
        /// </summary>
        private string NotificationsFileLocation
        {
            get
            {
                // The path is built once and then reused.
                if (notificationsFileLocation == null)
                {
                    notificationsFileLocation = Path.Combine(GulliverCoreConfiguration.Instance.AppCommonLocalApplicationData, "Notifications.json");
                }

                return notificationsFileLocation;
            }
        }

        /// <summary>
        /// Trigger the event
        /// </summary>
        public void PublishNotificationEvent(object sender, IEnumerable<string> eventArgs)
        {
            NotificationEvent(sender, eventArgs);
        }

        /// <summary>
        /// Start timer to periodically fetch all notifications.
        /// </summary>
        public void StartFadFetch()
        {
            // Needs both the cache and a signed-in token; otherwise no poller starts.
            if (notifications == null || UserManager.Instance.SecurityToken == null)
            {
                return;
            }

            // Cancels the previous loop's token before a new one starts, so a restart, such as
            // after a product type change, replaces the running loop instead of adding a second
            // one.
            StopBackgroundFetch(fadCancelTokenSource);
            fadCancelTokenSource = new CancellationTokenSource();

            // Passes the poller the fetch, the merge into the dictionary, the error logger, the
            // token, and two housekeeping callbacks: snooze expiry and removal of old entries.
            fadNotificationFetch.RepeatedBackgroundRequest(
                NotificationServicesContainer.GetFadNotificationService().GetNotificationsAsync,
                AddOrUpdateNotifications,
                OnBackgroundFetchError,
                fadCancelTokenSource.Token,
                CheckForSnoozeExpire,
                RemoveOldNotifications);
        }

        /// <summary>
        /// Unlike the FAD feed, this one does not check the sign-in token.
        /// </summary>
        public async Task StartPlaceFirstFetch()
        {
            if (notifications == null)
            {
                return;
            }

            StopBackgroundFetch(placeFirstCancelTokenSource);
            placeFirstCancelTokenSource = new CancellationTokenSource();

            // One fetch runs before polling starts, so the centre can be opened at once when
            // PlaceFirst items exist. Its results are discarded here; the poller's own fetches add
            // them.
            try
            {
                await OpenNotificationCenterIfPlaceFirstNotificationsExist(placeFirstCancelTokenSource);
            }
            catch (Exception e)
            {
                OnBackgroundFetchError(e);
            }

            placeFirstNotificationFetch.RepeatedBackgroundRequest(
                NotificationServicesContainer.GetPlaceFirstNotificationService().GetNotificationsAsync,
                AddOrUpdatePlaceFirstNotifications,
                OnBackgroundFetchError,
                placeFirstCancelTokenSource.Token);
        }

        private async Task OpenNotificationCenterIfPlaceFirstNotificationsExist(CancellationTokenSource placeFirstCancelTokenSource)
        {
            var placeFirstNotifications = await NotificationServicesContainer.GetPlaceFirstNotificationService().GetNotificationsAsync(placeFirstCancelTokenSource.Token);
            if (placeFirstNotifications.Count > 0)
            {
                // Publishes a NotificationCenterHideShow command for the UI to act on.
                ServiceLocator.Instance.GetEventMessenger().PublishUICommunicationEvent<UICommunicationEvent>(new UICommunicationEventArgs(UICommunicationType.NotificationCenterHideShow));
            }
        }

        public void FetchAppUpdateNotifications()
        {
            // Outside a Windows package, no app-update feed runs at all.
            if (!CoreInfrastructureUtilities.IsRunningAsWindowsPackage)
            {
                return;
            }

            StopBackgroundFetch(appUpdateCancelTokenSource);
            appUpdateCancelTokenSource = new CancellationTokenSource();

            // Uses the same merge and snooze callbacks as the FAD feed, but its cleanup removes
            // only app-update entries.
            appUpdateNotificationPoller.RepeatedBackgroundRequest(
                NotificationServicesContainer.GetAppUpdateNotificationService().GetNotificationsAsync,
                AddOrUpdateNotifications,
                OnBackgroundFetchError,
                appUpdateCancelTokenSource.Token,
                CheckForSnoozeExpire,
                RemoveOldAppUpdateNotifications);
        }

        private void RemoveOldAppUpdateNotifications()
        {
            // Selects AppUpdateFailed entries that are cleared or inactive. A failure snoozed
            // until the next app open is kept even when inactive, so OnAppLogin can revive it.
            var oldNotifications = notifications.Values.Where(notification => notification.Type is NotificationType.AppUpdateFailed && notification.Status != NotificationStatusType.SnoozedUntilNextAppOpen
                                                  && (notification.Status is NotificationStatusType.Cleared || !notification.IsActive))
                                                .Select(notification => notification.MessageId).ToList();

            // Goes through RemoveInvalidNotifications, so listeners also get
            // RemoveInvalidNotificationsEvent, unlike RemoveOldNotifications; nothing is raised
            // when none of the ids are stored.
            RemoveInvalidNotifications(oldNotifications);
        }

        /// <summary>
        /// Stop all updating all timers.
        /// </summary>
        public void StopBackgroundFetch()
        {
            StopBackgroundFetch(placeFirstCancelTokenSource);
            StopBackgroundFetch(fadCancelTokenSource);
            StopBackgroundFetch(appUpdateCancelTokenSource);
        }

        public void StopBackgroundFetch(CancellationTokenSource cancellationTokenSource)
        {
            // Does nothing for a feed that never started, because its source is null. The source
            // is only cancelled, not disposed; the next start replaces it.
            cancellationTokenSource?.Cancel();
        }

        public void ExportToFile()
        {
            // Before InitializeCache there is nothing to write, and any existing file is left as
            // it is.
            if (notifications == null)
                return;

            Log.LogInformation("Exporting stored notifications to file {NotificationsFileLocation}", NotificationsFileLocation);

            try
            {
                // File.CreateText overwrites any earlier cache file.
                using (StreamWriter file = File.CreateText(NotificationsFileLocation))
                {
                    // Only entries that allow export are written, together with the current user
                    // id so the next start can match them to that user.
                    var fileIOHelper = new FileIOHelper { Notifications = GetExportableNotifications(), UserGuid = userGuid };

                    // The JSON is encrypted with the named cache key and written as a single line,
                    // which InitializeCache reads back whole.
                    string encryptedNotifications = Crypto.Encrypt(JsonConvert.SerializeObject(fileIOHelper, Formatting.Indented), NotificationCacheFileKey);

                    file.WriteLine(encryptedNotifications);
                    file.Close();

                    Log.LogInformation("Notification File Export Successful");
                }
            }
            catch (Exception e)
            {
                // Failures are logged and swallowed, so Dispose and app close carry on.
                Log.LogError(e, "Exception while attempting to export stored notifications to file: {NotificationsFileLocation}", NotificationsFileLocation);
            }
        }

        private ConcurrentDictionary<string, NotificationUIData> GetExportableNotifications()
        {
            // The double negation leaves out only entries whose DoesSupportExport equals false.
            return new ConcurrentDictionary<string, NotificationUIData>(notifications.Where(notification => !(notification.Value.DoesSupportExport == false)));
        }

        /// <summary>
        /// Clear all stored notification data.
        /// </summary>
        public void Clear()
        {
            if (notifications == null)
            {
                return;
            }

            // Clears memory, the user id, action triggers and the cache file, so the next
            // OnAppLogin finds no matching user.
            notifications.Clear();
            userGuid = null;

            ActionBasedNotificationService.Instance.Clear();

            try
            {
                if (File.Exists(NotificationsFileLocation))
                {
                    File.Delete(NotificationsFileLocation);
                }
            }
            catch (Exception e)
            {
                Log.LogError(e, "Could not delete notifications file {NotificationsFileLocation}", NotificationsFileLocation);
            }

            // An empty id set makes listeners refresh without showing any pop-up.
            NotificationEvent(this, new HashSet<string>());
        }

        /// <summary>
        /// Update a notification's status or snooze duration.
        /// </summary>
        public void UpdateNotificationStatus(string messageID, NotificationStatusType status, TimeSpan? SnoozeDuration = null)
        {
            NotificationUIData notification;
            // Status and snooze duration change together under the lock that CheckForSnoozeExpire
            // and OnAppLogin also take when they read both.
            lock (syncLock)
            {
                if (notifications.TryGetValue(messageID, out notification))
                {
                    notification.Status = status;
                    // No duration means zero, so a Snoozed entry counts as expired for
                    // CheckForSnoozeExpire as soon as its LastStatusUpdateTime has passed.
                    notification.SnoozeDuration = SnoozeDuration ?? TimeSpan.Zero;
                }
            }

            // An unknown id changes nothing and raises no event.
            if (notification == null)
            {
                return;
            }

            // Setting an unseen status on an entry not typed for the centre means show it again:
            // its triggers stay and its id is sent for display. Any other change removes its
            // action triggers and sends a null id set.
            bool stopDisplay = status == NotificationStatusType.Unseen && notification.DisplayType != NotificationDisplayType.NotificationCenter;
            if (!stopDisplay)
            {
                ActionBasedNotificationService.Instance.RemoveTriggers(notification.MessageId, notification.ActionTriggers);
            }

            NotificationEvent(this, stopDisplay ? new HashSet<string>() { notification.MessageId } : null);
        }

        /// <summary>
        /// Update a notification to be visible in Notification Center
        /// </summary>
        public void UnhideNotification(string notificationId, string updatedText = null)
        {
            // Does nothing for unknown ids or entries that are already visible.
            if (!notifications.TryGetValue(notificationId, out NotificationUIData notification))
            {
                return;
            }

            if (notification.IsHidden)
            {
                notification.IsHidden = false;
                // When UpdateIfSnoozeExpired returns false, the entry is reset to an unseen centre
                // item; when it returns true, the state it set is kept.
                if (!notification.UpdateIfSnoozeExpired())
                {
                    notification.DisplayType = NotificationDisplayType.NotificationCenter;
                    notification.Status = NotificationStatusType.Unseen;
                }

                // Empty or null text keeps the existing message.
                if (!string.IsNullOrEmpty(updatedText))
                {
                    notification.MessageText = updatedText;
                }

                NotificationEvent?.Invoke(this, new[] { notificationId });
            }
        }

        /// <summary>
        /// Update a notification to be hidden from Notification Center
        /// </summary>
        public void HideNotification(IEnumerable<string> notificationIds)
        {
            // Only sets the flag; no event is raised here, and unknown ids are skipped.
            foreach (string notificationId in notificationIds)
            {
                if (notifications.TryGetValue(notificationId, out NotificationUIData notification))
                {
                    notification.IsHidden = true;
                }
            }
        }

        /// <summary>
        /// Update a notification's display type to be a pop-up toast instead of Notification Center.
        /// </summary>
        public void ShowNotificationAsPopup(string messageId)
        {
            // Unknown ids are ignored and raise no event.
            if (notifications.TryGetValue(messageId, out NotificationUIData notification))
            {
                notification.DisplayType = NotificationDisplayType.Popup;
                NotificationEvent(this, new HashSet<string> { messageId });
            }
        }

        public void ApplicationInitializing()
        {
            // The lambda reads AreNotificationsEnabled each time it is called, so it reflects the
            // dictionary that InitializeCache creates on the next line.
            PreviewMouseDownBehavior.Instance.AreNotificationsEnabledFunc = () => AreNotificationsEnabled;
            // Order matters: the cache must be loaded before OnAppLogin, which compares the cached
            // user id and walks the dictionary.
            InitializeCache();
            NotificationServicesContainer.GetProjectSpecificNotificationsHandler().Initialize();
            OnAppLogin();
            // Started off the calling thread and not awaited.
            Task.Run(() => Singleton<InternetConnectivityNotificationService>.Instance.Start());
        }

        public void ApplicationClosing()
        {
            // Shutdown work runs only once the cache has been set up.
            if (notifications != null)
            {
                OnAppClose();
            }

            Singleton<InternetConnectivityNotificationService>.Cleanup();
        }
        public void ApplicationLogin()
        {
            if (notifications == null)
            {
                return;
            }

            OnAppLogin();
        }

        /// <summary>
        /// Cache clean up after user logout.
        /// </summary>
        public void ApplicationLogout()
        {
            // Polling stops, but the dictionary and user id stay. A later login by the same user
            // restores their entries; a different user makes OnAppLogin call Clear.
            UnsubscribeFromProductTypeChanged();
            StopBackgroundFetch();

            // An empty id set tells listeners to refresh.
            NotificationEvent(this, new HashSet<string>());
        }

        /// <summary>
        /// Initialize object within the notification manager.
        /// </summary>
        private void InitializeCache()
        {
            IsAppClosing = false;

            // With no file, the manager starts with an empty dictionary.
            if (File.Exists(NotificationsFileLocation))
            {
                try
                {
                    Log.LogInformation("Importing stored notifications from file {NotificationsFileLocation}", NotificationsFileLocation);

                    FileInfo fileInfo = new FileInfo(NotificationsFileLocation);
                    using (var file = fileInfo.OpenText())
                    {
                        // Read, decrypt, then deserialize; a failure in any of these steps lands
                        // in the catch below.
                        string decryptedNotificationText = Crypto.Decrypt(file.ReadToEnd(), NotificationCacheFileKey);
                        file.Close();

                        var fileIOHelper = JsonConvert.DeserializeObject<FileIOHelper>(decryptedNotificationText);
                        userGuid = fileIOHelper.UserGuid;
                        // The user id and the dictionary are both taken from the same file.
                        notifications = fileIOHelper.Notifications;
                    }
                }
                catch (Exception e)
                {
                    Log.LogError(e, "Unable to restore notifications from file when initializing cache");
                    try
                    {
                        // In Prod a bad cache is deleted; in other environments it is renamed with
                        // a .corrupt extension.
                        if (FeatureFlagType.EnvTarget.GetFeatureFlagValue() == "Prod")
                        {
                            Log.LogInformation("The file {NotificationsFileLocation} exists but is likely corrupted. Deleting the file.", NotificationsFileLocation);
                            File.Delete(NotificationsFileLocation);
                        }
                        else
                        {
                            string backupFileName = Path.ChangeExtension(NotificationsFileLocation, ".corrupt");
                            Log.LogInformation("The file {NotificationsFileLocation} exists but is likely corrupted. Creating backup file with name {BackupFileName}", NotificationsFileLocation, backupFileName);
                            // File.Move throws if a .corrupt file already exists; that is caught
                            // and logged below.
                            File.Move(NotificationsFileLocation, backupFileName);
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.LogError(ex, "Failed to delete/move corrupted notifications file");
                    }

                    // Whatever happened to the file, the manager ends up with an empty dictionary
                    // and stays enabled.
                    notifications = new ConcurrentDictionary<string, NotificationUIData>();
                }
            }
            else
            {
                notifications = new ConcurrentDictionary<string, NotificationUIData>();
            }
        }

        /// <summary>
        /// Restore object to a usable state after user login.
        /// </summary>
        private void OnAppLogin()
        {
            // Does nothing when no user is signed in; the pollers start only once a user id is
            // known.
            if (UserManager.Instance.GetCurrentUser()?.UserGuid is string newUserGuid)
            {
                // Same user as the cache: their hidden entries are left alone, and the rest are
                // re-armed below.
                if (newUserGuid == userGuid)
                {
                    HashSet<string> displayNow = new HashSet<string>();
                    lock (syncLock)
                    {
                        foreach (NotificationUIData notification in notifications.Values.Where(n => !n.IsHidden))
                        {
                            // A snooze until the next app open ends at login. The entry becomes
                            // unseen with no snooze, and it is shown now if it is active.
                            if (notification.Status == NotificationStatusType.SnoozedUntilNextAppOpen)
                            {
                                notification.Status = NotificationStatusType.Unseen;
                                notification.SnoozeDuration = TimeSpan.Zero;

                                if (notification.IsActive)
                                {
                                    displayNow.Add(notification.MessageId);
                                }
                            }
                            else if (notification.DisplayType == NotificationDisplayType.Popup && notification.Status == NotificationStatusType.Unseen)
                            {
                                if (notification.IsActive)
                                {
                                    // Unseen pop-ups from the last session are re-armed. Those
                                    // with action triggers wait for them again, because trigger
                                    // registrations are not part of the cache file; the others are
                                    // shown at once.
                                    if (!(notification.ActionTriggers is null) && notification.ActionTriggers.Any())
                                    {
                                        ActionBasedNotificationService.Instance.AddTriggers(notification.MessageId, notification.ActionTriggers);
                                    }
                                    else
                                    {
                                        displayNow.Add(notification.MessageId);
                                    }
                                }
                            }
                        }
                    }

                    // Raised even when the set is empty, so listeners always refresh after login.
                    NotificationEvent(this, displayNow);
                }
                else
                {
                    // New user: Clear wipes the previous user's data and sets userGuid to null, so
                    // the new id is assigned afterwards.
                    Clear();
                    userGuid = newUserGuid;
                }

                // All three feeds and the product-type subscription restart on every login.
                StartFadFetch();
                // The task is discarded, so the up-front PlaceFirst fetch runs without blocking
                // login.
                _ = StartPlaceFirstFetch();
                FetchAppUpdateNotifications();
                SubscribeToProductTypeChanged();
            }
        }

        private void SubscribeToProductTypeChanged()
        {
            // Removing first stops repeated logins from adding the handler twice.
            UnsubscribeFromProductTypeChanged();
            GulliverConfiguration.Instance.ProductTypeChanged += HandleProductTypeChanged;
        }

        private void UnsubscribeFromProductTypeChanged()
        {
            GulliverConfiguration.Instance.ProductTypeChanged -= HandleProductTypeChanged;
        }

        private void HandleProductTypeChanged()
        {
            // A product type change restarts only the FAD feed.
            StartFadFetch();
        }

        /// <summary>
        /// Check if any snoozed notifications should reappear in Notification Center
        /// </summary>
        private void CheckForSnoozeExpire()
        {
            var redisplayNotifications = new HashSet<string>();

            lock (syncLock)
            {
                foreach (var notification in notifications.Values.Where(n => !n.IsHidden))
                {
                    // Example: an entry snoozed at 10:00 for 30 minutes becomes unseen at the
                    // first check made at or after 10:30.
                    if (notification.Status == NotificationStatusType.Snoozed &&
                        notification.LastStatusUpdateTime + notification.SnoozeDuration <= DateTime.Now)
                    {
                        notification.Status = NotificationStatusType.Unseen;
                        notification.SnoozeDuration = TimeSpan.Zero;

                        redisplayNotifications.Add(notification.MessageId);
                    }
                }
            }

            // Raised on every run, with an empty set when nothing expired.
            NotificationEvent(this, redisplayNotifications);
        }

        /// <summary>
        /// Remove inactive, unsnoozed notifications that have no end date or ended over a week ago.
        /// </summary>
        private void RemoveOldNotifications()
        {
            // Example: an inactive entry whose EndDate is the 1st is removed once now is past the
            // 8th. One with no end date goes on the first pass. Statuses for which IsTypeSnooze is
            // true keep it.
            var oldNotifications = notifications.Values.Where(notification => !notification.IsActive &&
                                                  !notification.Status.IsTypeSnooze() &&
                                                  (notification.EndDate == null || notification.EndDate.Value.AddDays(7) < DateTime.Now))
                                                  .Select(notification => notification.MessageId).ToList();

            // Removed directly, so no RemoveInvalidNotificationsEvent is raised.
            RemoveNotifications(oldNotifications);
        }

        /// <summary>
        /// Prepare object for shutdown when application closes.
        /// </summary>
        private void OnAppClose()
        {
            UnsubscribeFromProductTypeChanged();
            StopBackgroundFetch();

            // Set before the closing event below is raised.
            IsAppClosing = true;
            HashSet<string> displayNow = new HashSet<string>();

            lock (syncLock)
            {
                foreach (var notification in notifications.Values)
                {
                    // Entries snoozed until app close are switched to pop-ups and shown now, as
                    // the session ends.
                    if (notification.Status == NotificationStatusType.SnoozedUntilAppClose)
                    {
                        notification.DisplayType = NotificationDisplayType.Popup;
                        displayNow.Add(notification.MessageId);
                    }
                }
            }

            NotificationEvent(this, displayNow);
            // In test mode the cache file is not written.
            if (!UtilityFunctions.IsInTestMode)
            {
                ExportToFile();
            }
        }

        /// <summary>
        /// Add or update a list of recently fetched notifications.
        /// </summary>
        public void AddOrUpdateNotifications(IList<NotificationUIData> newNotifications)
        {
            // A null batch changes nothing and raises no event.
            if (newNotifications == null)
            {
                return;
            }

            HashSet<string> displayNow = new HashSet<string>();
            lock (syncLock)
            {
                // Runs under the lock so a merge cannot interleave with snooze checks or status
                // updates.
                AddOrUpdateNotificationInternal(newNotifications, displayNow);
            }

            NotificationEvent(this, displayNow);
        }

        private void AddOrUpdateNotificationInternal(IList<NotificationUIData> newNotifications, HashSet<string> displayNow)
        {
            foreach (NotificationUIData fetchedNotification in newNotifications)
            {
                // Known ids: a fetched copy that is inactive is ignored here, and removal is left
                // to the cleanup callbacks.
                if (notifications.TryGetValue(fetchedNotification.MessageId, out NotificationUIData existingNotification))
                {
                    if (fetchedNotification.IsActive)
                    {
                        // The old triggers are captured before the update so that the old set can
                        // be unregistered even if UpdateDataPreserveStatus replaces it.
                        string[] triggers = existingNotification.ActionTriggers;
                        // When UpdateDataPreserveStatus returns true, an unseen pop-up is
                        // re-armed: old triggers off, then new triggers on, or shown at once if it
                        // has none.
                        if (existingNotification.UpdateDataPreserveStatus(fetchedNotification))
                        {
                            if (existingNotification.DisplayType == NotificationDisplayType.Popup && existingNotification.Status == NotificationStatusType.Unseen)
                            {
                                ActionBasedNotificationService.Instance.RemoveTriggers(existingNotification.MessageId, triggers);

                                if (!(existingNotification.ActionTriggers is null) && existingNotification.ActionTriggers.Any())
                                {
                                    ActionBasedNotificationService.Instance.AddTriggers(existingNotification.MessageId, existingNotification.ActionTriggers);
                                }
                                else
                                {
                                    displayNow.Add(existingNotification.MessageId);
                                }
                            }
                        }
                    }
                }
                else if (fetchedNotification.Status == NotificationStatusType.SnoozedUntilNextAppOpen)
                {
                    // A new entry that already arrives snoozed until the next app open is stored
                    // even if inactive, and is not shown now.
                    notifications.TryAdd(fetchedNotification.MessageId, fetchedNotification);
                }
                else if (fetchedNotification.IsActive)
                {
                    // New active entries are stored; inactive ones the store has never seen are
                    // dropped.
                    notifications.TryAdd(fetchedNotification.MessageId, fetchedNotification);

                    // Unseen pop-ups wait for their action triggers when they have any and are
                    // otherwise shown at once; other entries appear only in the centre.
                    if (fetchedNotification.DisplayType == NotificationDisplayType.Popup && fetchedNotification.Status == NotificationStatusType.Unseen)
                    {
                        if (!(fetchedNotification.ActionTriggers is null) && fetchedNotification.ActionTriggers.Any())
                        {
                            ActionBasedNotificationService.Instance.AddTriggers(fetchedNotification.MessageId, fetchedNotification.ActionTriggers);
                        }
                        else
                        {
                            displayNow.Add(fetchedNotification.MessageId);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Remove a list of notifications.
        /// </summary>
        public void RemoveInvalidNotifications(IEnumerable<string> notificationKeys)
        {
            // Returns early unless at least one key is stored, so no event fires when every id is
            // unknown.
            if (notifications == null ||
                !notificationKeys.Any(notification => notifications.ContainsKey(notification)))
            {
                return;
            }

            RemoveNotifications(notificationKeys);
            // Listeners get the same key list that was passed in, including any keys that were not
            // stored.
            RemoveInvalidNotificationsEvent(this, notificationKeys);
        }

        private void RemoveNotifications(IEnumerable<string> notificationKeys)
        {
            if (notifications == null ||
                notificationKeys == null)
            {
                return;
            }

            lock (syncLock)
            {
                foreach (string key in notificationKeys)
                {
                    // Removed entries also lose their action triggers; unknown keys are skipped.
                    if (notifications.TryRemove(key, out NotificationUIData notification))
                    {
                        ActionBasedNotificationService.Instance.RemoveTriggers(notification.MessageId, notification.ActionTriggers);
                    }
                }
            }

            // An empty id set means refresh only, with nothing new to show.
            NotificationEvent(this, new HashSet<string>());
        }

        /// <summary>
        /// Handle background fetch errors.
        /// </summary>
        private void OnBackgroundFetchError(object error)
        {
            // Errors that are not exceptions are recorded only by this generic message.
            Log.LogInformation("An error occurred while fetching notifications in the background");
            if (error is Exception e)
            {
                Log.LogError(e);
            }
        }

        /// <summary>
        /// The query is lazy and runs when enumerated; the parameter hides the field of the same
        /// name.
        /// </summary>
        public IEnumerable<string> GetNotifications(NotificationType notificationType, IList<NotificationUIData> notifications)
        {
            return notifications
                   .Where(notice => notice.Type == notificationType)
                   .Select(notice => notice.MessageId);
        }

        /// <summary>
        /// Adds or updates a list of place first notifications.
        /// </summary>
        /// <param name="newNotifications"></param>
        public void AddOrUpdatePlaceFirstNotifications(IList<NotificationUIData> newNotifications)
        {
            if (newNotifications == null)
            {
                return;
            }
            HashSet<string> displayNow = new HashSet<string>();
            // The lock is held across both steps. RemoveNotifications takes the same lock again,
            // which a Monitor allows on the same thread.
            lock (syncLock)
            {
                AddOrUpdateNotificationInternal(newNotifications, displayNow);
                // Stored PlaceFirst ids missing from this fetch are removed: with A and B stored
                // and B and C fetched, C is added first and then A is removed. An empty fetch
                // removes every PlaceFirst entry. ToList takes a snapshot of the values before
                // removal starts.
                RemoveNotifications(GetNotifications(NotificationType.PlaceFirst, notifications.Values.ToList()).Except(GetNotifications(NotificationType.PlaceFirst, newNotifications)));
            }
            // RemoveNotifications has already raised an empty-set event; this second event carries
            // the ids to show.
            NotificationEvent(this, displayNow);
        }
    }
}
