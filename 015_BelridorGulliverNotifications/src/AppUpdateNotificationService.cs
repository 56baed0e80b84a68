/*
 * Drives the in-app notifications for the application's own update cycle. GetNotificationsAsync
 * runs one fetch at a time behind a one-slot semaphore and asks the updater for the latest
 * package. It then does one of three things: posts an "available" notice that explains why the
 * update waits, asks the user to confirm when admin rights are needed, or starts preparation
 * directly. After that, progress events from the updater set AppUpdateProgressArgs, whose setter
 * maps each status to a notification (downloading, registering, registered with relaunch, error
 * with retry) and removes the ones that no longer apply. latestPackageInfo is shared by the fetch
 * and every later step, so a fetch must have stored it before progress, relaunch or retry read its
 * version.
 */
using Belridor.AppMonitorServices.Utilities;
using Belridor.Gulliver.AppAutoUpdater;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.Infrastructure.NonProductSpecificGlobalPreferences;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Microsoft.Extensions.Logging;
using Windows.Networking.Connectivity;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Reflection;
using System.Diagnostics;
namespace Belridor.Gulliver.Notifications
{
    /// <summary>
    /// Serves as one of the IFetchNotificationService sources. Most notifications it builds are
    /// pushed straight into NotificationManager.Instance, and are not returned from the fetch.
    /// </summary>
    [BelridorLogging]
    public class AppUpdateNotificationService : IFetchNotificationService
    {
        #region Members
        /// <summary>
        /// Both the source of package information and the raiser of AppUpdateProgress events, which
        /// the constructor routes into the AppUpdateProgressArgs setter.
        /// </summary>
        private readonly IAppUpdater appUpdater;
        /// <summary>
        /// Assigned only in GetNotificationsAsync. The setter, StartUpdate, OnApplicationClosed and
        /// every builder that formats the version read it, so they see null until a fetch has
        /// stored a package.
        /// </summary>
        private IPackageInfo latestPackageInfo;
        /// <summary>
        /// Backing field for AppUpdateProgressArgs. The setter compares incoming values against it
        /// to skip repeats.
        /// </summary>
        private AppUpdateProgressArgs? appUpdateProgressArgs;
        /// <summary>
        /// Each stage keeps one fixed message ID, used both to find an existing notification for
        /// in-place reuse and to remove stale ones. This ID is shared by the "available" and
        /// "downloading" notifications, so one replaces the other.
        /// </summary>
        internal const string AppUpdateMessageID = "AppUpdate";
        internal const string AppUpdateErrorMessageID = "AppUpdateError";
        private const string AppUpdateRegisteredMessageID = "AppUpdateRegistered";
        private const string AppUpdateRegisteringMessageID = "AppUpdateRegistering";
        /// <summary>
        /// ID of the banner that AddAppUpdateStatusNotifications creates after registration. The
        /// Registered and Error branches both remove it before adding anything new.
        /// </summary>
        public const string AppUpdateFailedMessageID = "AppUpdateFailed";
        /// <summary>
        /// Caps the percentage shown in the downloading text. For example, a reported 100 is shown
        /// as 99, while 42 stays 42.
        /// </summary>
        private const uint maxAppUpdateProgressPercentage = 99;
        private readonly INonProductSpecificGlobalPreferenceManager nonProductSpecificGlobalPreferenceManager;
        private readonly IBelridorI18NReaderInstance languageManager = BelridorI18NReader.GetReader().GetInstance();
        /// <summary>
        /// Built once when the instance is created, from two localized strings joined by a space,
        /// and used as the modal title of every notification created here.
        /// </summary>
        private readonly string NotificationTitle = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Information_AppUpdate_TranslateID) + " " + BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Common_AdvanceFilter_Notifications_TranslateID);
        #endregion

        #region Constructor
        public AppUpdateNotificationService(INonProductSpecificGlobalPreferenceManager nonProductSpecificGlobalPreferenceManager, IAppUpdater appUpdater)
        {
            this.nonProductSpecificGlobalPreferenceManager = nonProductSpecificGlobalPreferenceManager;
            this.appUpdater = appUpdater;
            // Every progress event becomes an assignment to AppUpdateProgressArgs, so the setter
            // is where status changes turn into notifications.
            appUpdater.AppUpdateProgress += OnAppUpdateProgress;
            // In test mode the relaunch event is not subscribed, so OnApplicationClosed can then
            // only run if something calls it directly.
            if (!UtilityFunctions.IsInTestMode)
            {
                // On a RelaunchAfterAppUpdate UI communication event, OnApplicationClosed applies
                // the stored package and restarts.
                ServiceLocator.Instance.GetEventMessenger().SubscribeToUICommunicationEvent<UICommunicationEvent>(this, OnApplicationClosed, UICommunicationType.RelaunchAfterAppUpdate);
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// The latest progress report from the updater. The setter is private and only
        /// OnAppUpdateProgress assigns it, so each assignment reflects one updater event.
        /// </summary>
        public AppUpdateProgressArgs? AppUpdateProgressArgs
        {
            get
            {
                return appUpdateProgressArgs;
            }
            private set
            {
                // An equal value is ignored, so a repeated report for the same stage does not
                // rebuild or re-add its notification.
                if (appUpdateProgressArgs != value)
                {
                    appUpdateProgressArgs = value;
                    NotificationUIData? notificationUIData = null;
                    // A null argument or any status not listed leaves notificationUIData null, and
                    // nothing is added.
                    switch (appUpdateProgressArgs?.Status)
                    {
                        case AppUpdateStatus.Downloading:
                            // Can return null when a progress notification already exists and only
                            // its text was changed, in which case nothing is re-added below.
                            notificationUIData = GetDownloadInProgressNotificationAndRemoveInvalidNotification();
                            break;
                        case AppUpdateStatus.Downloaded:
                            Log.LogInformation("{PackageName}.{PackageVersion} is downloaded and now it's being registered.", latestPackageInfo.Name, latestPackageInfo.Version);
                            notificationUIData = GetRegistrationInProgressNotificationAndRemoveInvalidNotification();
                            break;
                        case AppUpdateStatus.Registered:
                            Log.LogInformation("{PackageName}.{PackageVersion} is registered successfully.", latestPackageInfo.Name, latestPackageInfo.Version);
                            // Clears the available/downloading, registering, error and banner
                            // notifications before the finished popup is built, so only the
                            // registered state remains.
                            NotificationManager.Instance.RemoveInvalidNotifications(new List<string>() { AppUpdateMessageID, AppUpdateRegisteringMessageID, AppUpdateErrorMessageID, AppUpdateFailedMessageID });
                            notificationUIData = GetNotificationWhenAppRegistered();
                            // Runs after the removal above, so the banner it adds and exports is
                            // not removed again in the same pass.
                            AddAppUpdateStatusNotifications();
                            break;
                        case AppUpdateStatus.Error:
                            // The crash report carries the product type and current user fields
                            // from PopulateStandardCrashEventProperties.
                            DaldeVoUtilities.ReportCrashAsync(appUpdateProgressArgs.Exception, PopulateStandardCrashEventProperties());
                            // The error notification itself is not in this list, so
                            // GetNotificationWhenAppUpdatedFailed can find and reuse it instead of
                            // creating a duplicate.
                            NotificationManager.Instance.RemoveInvalidNotifications(new List<string>() { AppUpdateMessageID, AppUpdateRegisteringMessageID, AppUpdateFailedMessageID, AppUpdateRegisteredMessageID });
                            notificationUIData = GetNotificationWhenAppUpdatedFailed();
                            Log.LogError(appUpdateProgressArgs.Exception, "{ErrorMessage}", appUpdateProgressArgs.Exception.Message);
                            break;
                    };
                    if (notificationUIData is not null)
                    {
                        // Adds or updates the single notification chosen by the status branch
                        // above.
                        NotificationManager.Instance.AddOrUpdateNotifications(new List<NotificationUIData>() { notificationUIData });
                    }
                }
            }
        }
        #endregion

        #region Methods



        /// <inheritdoc />
        public async Task<IList<NotificationUIData>> GetNotificationsAsync(CancellationToken cancellationToken)
        {
            // Stays empty when an update is already in progress or finished, when there is no
            // package to install, when preparation starts directly, or when an exception occurs.
            IList<NotificationUIData> notificationUIDatas = new List<NotificationUIData>();
            // Keeps a retry fetch and a regular fetch from overlapping, which would let both
            // overwrite latestPackageInfo and call PrepareForUpdate twice. Cancellation throws
            // here, before the try, so Release is never called for a permit that was not taken.
            await appUpdateNotificationFetchSyncLock.WaitAsync(cancellationToken);
            try
            {
                // Skips the whole check while a download-in-progress or finished notification
                // exists, so a running or completed update is not started again.
                if (NotificationManager.Instance.Notifications.Values.FirstOrDefault(n => n.Type is NotificationType.AppUpdateInProgress or NotificationType.AppUpdateFinished) == null)
                {
                    try
                    {
                        latestPackageInfo = await appUpdater.GetPackageInfo();

                        // Continues only when package info was returned and its IsLatest flag is
                        // true. A null result falls through with an empty list.
                        if (latestPackageInfo?.IsLatest is true)
                        {
                            // The checks run in order and the first match wins. For example, with
                            // a second instance running on a metered network, only the
                            // multi-instance message is shown.
                            if (IsMultipleInstancesOfAppIsRunning())
                            {
                                var message = languageManager.GetString(I18NStringKey.Information_AppUpdate_Closed_MP_MultiInstanceRunning_TranslateID, latestPackageInfo.Version);
                                notificationUIDatas.Add(GetNotificationForAppUpdateAvailable(message));
                            }
                            else if (!IsNetworkConnectionAppropriateForAppUpdate())
                            {
                                var message = languageManager.GetString(I18NStringKey.Information_AppUpdate_Closed_MP_FailForExpensiveNetworkConnection_TranslateID, latestPackageInfo.Version);
                                notificationUIDatas.Add(GetNotificationForAppUpdateAvailable(message));
                            }
                            else if (latestPackageInfo.RequiresAdmin)
                            {
                                var message = languageManager.GetString(I18NStringKey.Information_AppUpdate_Closed_MP_UACW_TranslateID, latestPackageInfo.Version);
                                notificationUIDatas.Add(GetNotificationToAskForUpdate(message));
                            }
                            else
                            {
                                // Nothing is returned in this case; later notifications come from
                                // the progress events this preparation raises.
                                await appUpdater.PrepareForUpdate(latestPackageInfo);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Errors from the updater are logged and not rethrown, so the caller gets
                        // the list built so far.
                        Log.LogError(ex, "Exception occurred in updating the application");
                    }
                }
            }
            finally
            {
                // Released in finally so a failed fetch never leaves the semaphore held for later
                // fetches.
                appUpdateNotificationFetchSyncLock.Release();
            }
            return notificationUIDatas;
        }

        /// <summary>
        /// Extra properties attached to crash reports. The user fields hold null when there is no
        /// current user.
        /// </summary>
        private static IDictionary<string, string> PopulateStandardCrashEventProperties()
        {
            return new Dictionary<string, string>
            {
                ["ProductType"] = NameOnFeatureFlagServerAttribute.GetName(GulliverConfiguration.Instance.ProductType),
                ["UserReferenceId"] = UserManager.Instance.GetCurrentUser()?.UserReferenceId,
                ["EmailHost"] = UserManager.Instance.GetCurrentUser()?.EmailHost
            };
        }
        /// <summary>
        /// Determines whether [is multiple instances of app is running].
        /// </summary>
        /// <returns><c>true</c> if multiple instances of app is running; otherwise, <c>false</c>.</returns>
        protected virtual bool IsMultipleInstancesOfAppIsRunning()
        {
            // Counts running processes that have the entry assembly's file name. A count of 2 or
            // more means at least one copy besides this one. It is virtual, so a subclass can
            // replace the check.
            return Process.GetProcessesByName(Path.GetFileNameWithoutExtension(Assembly.GetEntryAssembly().Location)).Count() > 1;
        }
        private void OnApplicationClosed(UICommunicationEventArgs args)
        {
            // The update is applied only when this is the sole running instance; otherwise the
            // event is ignored.
            if (!IsMultipleInstancesOfAppIsRunning())
            {
                appUpdater.UpdateAndRestart(latestPackageInfo);
            }
        }
        private void OnAppUpdateProgress(object? sender, AppUpdateProgressArgs e)
        {
            AppUpdateProgressArgs = e;
        }
        private void StartUpdate(object? data)
        {
            // Action behind the Yes button of the admin-rights prompt. It is not awaited, and the
            // following notifications come from progress events.
            appUpdater.PrepareForUpdate(latestPackageInfo);
        }

        private void Relaunch(object? data)
        {
            // While another instance runs, relaunching is replaced by a warning dialog, and
            // nothing is closed.
            if (IsMultipleInstancesOfAppIsRunning())
            {
                ServiceLocator.Instance.GetMessageDialogService().ShowWarning(languageManager.GetString(I18NStringKey.Information_AppUpdateDialog_CloseAndOpen_Body_TranslateID), null, false, null);
            }
            else
            {
                Log.LogInformation("Relaunching application after App Update");
                // Publishes CloseApplication to the event messenger; this method does not restart
                // the app itself.
                var communicationEventArgs = new UICommunicationEventArgs(UICommunicationType.CloseApplication);
                ServiceLocator.Instance.GetEventMessenger().PublishUICommunicationEvent<UICommunicationEvent>(communicationEventArgs);
            }
        }

        private void RetryOnAppUpdateFail(object? data)
        {
            // Removes the error notification first, so it does not stay visible while the retry
            // runs.
            NotificationManager.Instance.RemoveInvalidNotifications(new List<string>() { AppUpdateErrorMessageID });
            // Runs the fetch on the thread pool with no cancellation. Any exception is logged
            // inside the task because nothing awaits it.
            _ = Task.Run(async () =>
            {
                try
                {
                    // Goes through the same semaphore and checks as a regular fetch, so it waits
                    // if a fetch is already running.
                    var notifications = await GetNotificationsAsync(default);
                    NotificationManager.Instance.AddOrUpdateNotifications(notifications);
                }
                catch (Exception ex)
                {
                    Log.LogError(ex, "An error occurred while retrying to fetch app update notifications.");
                }
            });
        }

        /// <summary>
        /// Reuses the existing AppUpdate notification so its text changes in place. A new one goes
        /// to the notification center at priority 5, unseen. Clearing ActionToPerform removes any
        /// Yes button left by the admin prompt.
        /// </summary>
        private NotificationUIData GetNotificationForAppUpdateAvailable(string messageText)
        {
            var notification = NotificationManager.Instance.Notifications.Values.FirstOrDefault(n => n.MessageId == AppUpdateMessageID);
            if (notification is null)
            {
                notification = new NotificationUIData(new()
                {
                    MessageId = AppUpdateMessageID,
                    ModalTitle = NotificationTitle,
                    DisplayType = NotificationDisplayType.NotificationCenter,
                    Priority = 5,
                    Status = NotificationStatusType.Unseen
                });
            }
            notification.Type = NotificationType.AppUpdateAvailable;
            notification.MessageText = messageText;
            notification.DoesSupportExport = false;
            notification.ActionToPerform = null;
            return notification;
        }

        /// <summary>
        /// Shares the AppUpdate ID with the "available" notice. Popup display and priority are set
        /// only on creation, so a reused notification keeps its earlier display type; only type,
        /// text, dismissal and action are changed.
        /// </summary>
        private NotificationUIData GetNotificationToAskForUpdate(string messageText)
        {
            NotificationUIData? notification = NotificationManager.Instance.Notifications.Values.FirstOrDefault(n => n.MessageId == AppUpdateMessageID);
            if (notification is null)
            {
                notification = new NotificationUIData(new()
                {
                    MessageId = AppUpdateMessageID,
                    ModalTitle = NotificationTitle,
                    DisplayType = NotificationDisplayType.Popup,
                    Priority = 5,
                    Status = NotificationStatusType.Unseen
                });
            }
            notification.Type = NotificationType.AppUpdateAvailable;
            // Cannot be dismissed, so the prompt stays until the user acts on it.
            notification.CanDismiss = false;
            notification.MessageText = messageText;
            notification.DoesSupportExport = false;
            // Yes calls StartUpdate, which prepares the package stored in latestPackageInfo.
            notification.ActionToPerform = new NotificationAction<object?>() { Action = StartUpdate, CommandDisplayString = languageManager.GetString(I18NStringKey.Common_Yes_TranslateID) };
            return notification;
        }

        private NotificationUIData GetRegistrationInProgressNotificationAndRemoveInvalidNotification()
        {
            // Removes the available/downloading notification, because registration replaces it.
            NotificationManager.Instance.RemoveInvalidNotifications(new List<string>() { AppUpdateMessageID });

            var notification = NotificationManager.Instance.Notifications.Values.FirstOrDefault(n => n.MessageId == AppUpdateRegisteringMessageID);
            if (notification is null)
            {
                notification = new NotificationUIData(new()
                {
                    MessageId = AppUpdateRegisteringMessageID,
                    ModalTitle = NotificationTitle,
                });
            }
            notification.Type = NotificationType.AppUpdateRegistering;
            // The version is read from latestPackageInfo, so this expects a fetch to have stored a
            // package first.
            notification.MessageText = languageManager.GetString(I18NStringKey.ApplicationNotification_AppUpdateRegistering_Message_TranslateID, latestPackageInfo.Version);
            notification.Status = NotificationStatusType.Unseen;
            notification.DoesSupportExport = false;
            notification.DisplayType = NotificationDisplayType.NotificationCenter;
            notification.ExternalUri = null;
            notification.ActionToPerform = null;
            return notification;
        }

        private NotificationUIData GetDownloadInProgressNotificationAndRemoveInvalidNotification()
        {
            // Stays null when an existing progress notification is only updated, so the setter
            // then adds nothing.
            NotificationUIData notificationUIData = null;

            // Clamps the reported percentage to maxAppUpdateProgressPercentage; for example, 100
            // becomes 99.
            var currentProgressPercentage = appUpdateProgressArgs.Percentage <= maxAppUpdateProgressPercentage ? appUpdateProgressArgs.Percentage : maxAppUpdateProgressPercentage;

            //progress notification
            var appUpdateNotification = NotificationManager.Instance.Notifications.Values.FirstOrDefault(n => n.Type is NotificationType.AppUpdateInProgress);
            // Later progress events only rewrite the text of the progress notification that the
            // first event created.
            if (appUpdateNotification is not null)
            {
                appUpdateNotification.MessageText = languageManager.GetString(I18NStringKey.ApplicationNotification_AppUpdateDownloading_Message_TranslateID, latestPackageInfo.Version, currentProgressPercentage);
            }
            else
            {
                // On the first progress event, any earlier error is cleared and the AppUpdate
                // notification, if present, is turned into the progress notification.
                NotificationManager.Instance.RemoveInvalidNotifications(new List<string>() { AppUpdateErrorMessageID });
                notificationUIData = NotificationManager.Instance.Notifications.Values.FirstOrDefault(n => n.MessageId == AppUpdateMessageID);
                if (notificationUIData is null)
                {
                    notificationUIData = new NotificationUIData(new()
                    {
                        MessageId = AppUpdateMessageID,
                        ModalTitle = NotificationTitle,
                    });
                }
                notificationUIData.Type = NotificationType.AppUpdateInProgress;
                notificationUIData.MessageText = languageManager.GetString(I18NStringKey.ApplicationNotification_AppUpdateDownloading_Message_TranslateID, latestPackageInfo.Version, currentProgressPercentage);
                notificationUIData.Status = NotificationStatusType.Unseen;
                notificationUIData.DoesSupportExport = false;
                notificationUIData.DisplayType = NotificationDisplayType.NotificationCenter;
                notificationUIData.ExternalUri = null;
                notificationUIData.ActionToPerform = null;
            }
            return notificationUIData;
        }

        private NotificationUIData GetNotificationWhenAppRegistered()
        {
            NotificationUIData? notificationUIData = NotificationManager.Instance.Notifications.Values.FirstOrDefault(n => n.MessageId == AppUpdateRegisteredMessageID);
            if (notificationUIData is null)
            {
                notificationUIData = new NotificationUIData(new()
                {
                    MessageId = AppUpdateRegisteredMessageID,
                    ModalTitle = NotificationTitle,
                });
            }
            notificationUIData.Type = NotificationType.AppUpdateFinished;
            // Decides both the message and whether a Relaunch button is offered.
            var isMultipleInstancesRunning = IsMultipleInstancesOfAppIsRunning();
            notificationUIData.MessageText = isMultipleInstancesRunning ? languageManager.GetString(I18NStringKey.ApplicationNotification_AppUpdateRegistered_MultipleInstancesRunning_Message_TranslateID, latestPackageInfo.Version) : languageManager.GetString(I18NStringKey.ApplicationNotification_AppUpdateRegistered_Message_TranslateID, latestPackageInfo.Version); ;
            notificationUIData.Status = NotificationStatusType.Unseen;
            notificationUIData.CanDismiss = false;
            notificationUIData.DisplayType = NotificationDisplayType.Popup;
            notificationUIData.DoesSupportExport = false;
            // With several instances running there is no button; otherwise OK calls Relaunch,
            // which closes the application.
            notificationUIData.ActionToPerform = isMultipleInstancesRunning ? null : new NotificationAction<object?>() { Action = Relaunch, CommandDisplayString = languageManager.GetString(I18NStringKey.Information_AppUpdateDialog_OK_TranslateID) };
            return notificationUIData;
        }

        private NotificationUIData GetNotificationWhenAppUpdatedFailed()
        {
            // Reuses the error notification the Error branch left in place, so repeated failures
            // update one entry.
            NotificationUIData? notificationUIData = NotificationManager.Instance.Notifications.Values.FirstOrDefault(n => n.MessageId == AppUpdateErrorMessageID);
            if (notificationUIData is null)
            {
                notificationUIData = new NotificationUIData(new()
                {
                    MessageId = AppUpdateErrorMessageID,
                    ModalTitle = NotificationTitle,
                });
            }
            var errorText = languageManager.GetString(I18NStringKey.ApplicationNotification_AppUpdateError_Message_TranslateID, latestPackageInfo.Version);
            notificationUIData.MessageText = errorText;
            notificationUIData.DisplayType = NotificationDisplayType.NotificationCenter;
            notificationUIData.Status = NotificationStatusType.Unseen;
            notificationUIData.DoesSupportExport = false;
            // The retry button calls RetryOnAppUpdateFail, which clears this notification and
            // fetches again.
            notificationUIData.ActionToPerform = new NotificationAction<object?>() { Action = RetryOnAppUpdateFail, CommandDisplayString = languageManager.GetString(I18NStringKey.Information_RetryFADNotificationFetchButtonLabel_TranslateID) };
            return notificationUIData;
        }

        /// <summary>
        /// Built fresh each time, with the running package's version as the release number and a
        /// status snoozed until the next app open. The manager then exports its notifications to
        /// file.
        /// </summary>
        private void AddAppUpdateStatusNotifications()
        {
            var notificationData = new NotificationUIData(new NotificationDto()
            {
                MessageId = AppUpdateFailedMessageID,
                MessageText = languageManager.GetString(I18NStringKey.AppUpdateFailed_Message_TranslateID),
                DisplayType = NotificationDisplayType.Banner,
                Type = NotificationType.AppUpdateFailed,
                Status = NotificationStatusType.SnoozedUntilNextAppOpen,
                ReleaseNumber = CurrentPackageInfo.Instance.Version.ToString(),
                Priority = 5
            });
            NotificationManager.Instance.AddOrUpdateNotifications(new List<NotificationUIData> { notificationData });
            NotificationManager.Instance.ExportToFile();
        }
        /// <summary>
        /// Determines if network connection is appropriate for app update
        /// </summary>
        protected virtual bool IsNetworkConnectionAppropriateForAppUpdate()
        {
            // When the preference permits updates on expensive networks, every connection is
            // accepted and the cost checks are skipped.
            if (((bool)nonProductSpecificGlobalPreferenceManager.GetPreferenceValue(NonProductSpecificGlobalPreferenceType.IsAppUpdateOnMeteredConnectionEnabled)) is false)
            {
                var networkInformationConnectionProfile = NetworkInformation.GetInternetConnectionProfile();
                if (networkInformationConnectionProfile == null)
                {
                    // No internet connection profile counts as acceptable.
                    return true;
                }
                var connectionCost = networkInformationConnectionProfile.GetConnectionCost();
                var networkCostType = connectionCost.NetworkCostType;
                // Accepts only unrestricted or unknown cost while not roaming. For example, a
                // fixed-cost connection returns false, and so does an unrestricted one while
                // roaming.
                return (networkCostType is NetworkCostType.Unrestricted or NetworkCostType.Unknown) && !connectionCost.Roaming;
            }
            return true;
        }
        #endregion

        #region Private Properties
        private static ILogger<AppUpdateNotificationService> Log => BelridorLogging<AppUpdateNotificationService>.Log;
        /// <summary>
        /// One permit, so GetNotificationsAsync calls run one after another.
        /// </summary>
        private readonly SemaphoreSlim appUpdateNotificationFetchSyncLock = new(1, 1);
        #endregion
    }
}
