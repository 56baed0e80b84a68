/*
 * Categories of notice, from app updates to project checks and reports, serialized by
 * BelridorStringEnumConverter with Unknown as its argument.
 */
using Belridor.Gulliver.CommonServices;
using Newtonsoft.Json;

namespace Belridor.Gulliver.Notifications
{
    [JsonConverter(typeof(BelridorStringEnumConverter), NotificationType.Unknown)]
    public enum NotificationType
    {
        /// <summary>
        /// Unknown is the first member, so it is also default(NotificationType).
        /// </summary>
        Unknown,
        PlaceFirst,
        AppUpdateAvailable,
        AppUpdateInProgress,
        AppUpdateRegistering,
        AppUpdateFinished,
        AppUpdateFailed,
        OlderDesignOpened,
        ProjectSpecific,
        ReportGeneration,
        // members named by 047, written here; numbers not in the first commit
        LocalModeNotification = 11,
        MultipleInstanceRunning = 12,
        ProjectLoadInProgress = 13,
        ProjectNotOfflineCompatible = 14,
        UpdateNotAllowedFileOpen = 15,
        UpdateNotAllowedProjectOpened = 16
    }
}
