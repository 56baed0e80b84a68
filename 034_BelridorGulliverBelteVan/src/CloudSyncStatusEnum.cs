/*
 * Defines the outcomes of syncing with the cloud. Each non-default value carries an I18N string
 * key for display, and an interface lets an object expose and receive its current sync status.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.BelteVan
{
    public enum CloudSyncStatusEnum
    {
        /// <summary>
        /// Default value with no I18N attribute; IsFailed does not count it as a failure.
        /// </summary>
        Unknown = 0,

        [I18NInformation(I18NStringKey.PropertySuccess)]
        Success = 1,

        [I18NInformation(I18NStringKey.CommonStatusMessageFailed)]
        Failed = 2,

        [I18NInformation(I18NStringKey.CommonStatusMessageAccessDenied)]
        AccessDenied = 3,

        [I18NInformation(I18NStringKey.CommonStatusMessageStateConflict)]
        ConflictingState = 4,

        [I18NInformation(I18NStringKey.SystemMovedToDifferentPlace)]
        SystemMovedToDifferentPlace = 5,

        [I18NInformation(I18NStringKey.CloudSyncStatusSystemNotFound)]
        SystemNotFound = 6,

        // named by 030's TemplatedProjectSaveBackendService; number not in the first commit
        ActivationFailed = 8,
        // members named by 047, written here; numbers not in the first commit
        InSync = 9,
        NonAccessiblePlace = 10,
        UserDoesNotHaveAccessToPlace = 11
    }

    public interface ISyncStatusObserver
    {
        CloudSyncStatusEnum CloudSyncStatus { get; set; }
    }
}
