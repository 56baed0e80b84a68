/*
 * Sync statuses, each linked through I18NInformation to the localized string used to show it.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.ProjectSyncManager
{
    /// <summary>
    /// Defines enum for sync status
    /// </summary>
    public enum ProjectSyncStatus
    {
        /// <summary>
        /// Not every member has localized text: TweaksDownloaded, ActivationDataSyncSuccessful,
        /// ARDSyncCompleted and DuplicateObjectFound carry no I18NInformation attribute.
        /// </summary>
        [I18NInformation(nameof(I18NStringKey.TweaksUserInterfaceTweakingStatus))]
        CheckingTweaks,
        /// <summary>
        /// ErrorInCheckingTweaks shows the CheckingTweaksFailed string, while
        /// ErrorInReadingDatabase further down shows the ErrorInCheckingTweaks string.
        /// </summary>
        [I18NInformation(nameof(I18NStringKey.CheckingTweaksFailed))]
        ErrorInCheckingTweaks,
        [I18NInformation(nameof(I18NStringKey.NoTweaksFound))]
        NoTweaksFound,
        [I18NInformation(nameof(I18NStringKey.DownloadingTweaks))]
        DownloadingTweaks,
        TweaksDownloaded,
        /// <summary>
        /// TweaksPopulated is shown with the PopulatingTweaks text.
        /// </summary>
        [I18NInformation(nameof(I18NStringKey.PopulatingTweaks))]
        TweaksPopulated,
        [I18NInformation(nameof(I18NStringKey.ProcessingTweaks))]
        SyncingTweaks,
        [I18NInformation(nameof(I18NStringKey.ProjectSyncProcessingCompleted))]
        SyncCompleted,
        [I18NInformation(nameof(I18NStringKey.GuidMismatch))]
        GuidMismatch,
        [I18NInformation(nameof(I18NStringKey.DownLoadingTweaksFailed))]
        DownloadFailed,
        [I18NInformation(nameof(I18NStringKey.ErrorInValidatingProcessorVersion))]
        ErrorInValidatingProcessorVersion,
        [I18NInformation(nameof(I18NStringKey.ErrorInCheckingTweaks))]
        ErrorInReadingDatabase,
        [I18NInformation(nameof(I18NStringKey.ErrorInPopulatingObjects))]
        ErrorInPopulatingObjects,
        [I18NInformation(nameof(I18NStringKey.ErrorInSyncing))]
        ErrorInSyncingDatabase,
        [I18NInformation(nameof(I18NStringKey.UnrecognizedTweaksFound))]
        UnrecognizedTweaksFound,
        [I18NInformation(nameof(I18NStringKey.SyncingActivationEdits))]
        SyncingActivationEdits,
        [I18NInformation(nameof(I18NStringKey.CheckingProgrammingEdits))]
        CheckingProgrammingEdits,
        [I18NInformation(nameof(I18NStringKey.ProcessorVersionNotFound))]
        ProcessorVersionNotFound,
        [I18NInformation(nameof(I18NStringKey.ActivationDataSyncedPartially))]
        ActivationDataSyncedPartially,
        ActivationDataSyncSuccessful,
        [I18NInformation(nameof(I18NStringKey.SyncingARDModifications))]
        SyncingARDModifications,
        ARDSyncCompleted,
        DuplicateObjectFound,
        Cancelled = 23,
        // members named by 047, written here; numbers not in the first commit
        Completed = 29,
        DbModificationsRetrievalFailed = 30,
        DownloadedDatabase = 31,
        Error = 32,
        NoModificationsFound = 33,
        NoProcessor = 34,
        NoSyncableObjects = 35,
        NotConnected = 36,
        PartialSyncCompleted = 37,
        ProcessorDateTimeMismatch = 38,
        ProcessorIsBusy = 39,
        ProcessorIsOnOlderSchema = 40,
        ProcessorIsResetDueToReacquireFailure = 41,
        ReadingDatabaseModifications = 42,
        ReadyToDownload = 43,
        ReadyToSync = 44,
        Started = 45,
        SyncingAppliedLastTweak = 46,
        SyncingCompleted = 47,
        SyncingDeviceActivationStatus = 48,
        TweaksFailed = 49,
        WaitingForSyncConfirmation = 50
    }
}
