/*
 * Maps each sync status to three display decisions: whether to show failure details, whether
 * unrecognized adjustments can be shown, and whether the sync succeeded. The failure statuses and
 * the displayable statuses never overlap.
 */
namespace Belridor.Gulliver.ProjectSyncManager
{
    public static class ProjectSyncStatusExtensionMethods
    {
        public static bool ShowFailedTweakDetails(this ProjectSyncStatus projectSyncStatus)
        {
            bool toShow = false;

            // Any status not listed here, including values outside the listed ones, returns false.
            switch (projectSyncStatus)
            {
                case ProjectSyncStatus.Cancelled:
                case ProjectSyncStatus.ErrorInPopulatingObjects:
                case ProjectSyncStatus.ErrorInSyncingDatabase:
                case ProjectSyncStatus.ActivationDataSyncedPartially:
                    toShow = true;
                    break;
            }

            return toShow;
        }

        public static bool CanDisplayUnrecognizedTweaks(this ProjectSyncStatus projectSyncStatus)
        {
            bool toDisplay = false;

            switch (projectSyncStatus)
            {
                // Two in-progress statuses also allow display: syncing activation edits and
                // checking programming edits.
                case ProjectSyncStatus.NoTweaksFound:
                case ProjectSyncStatus.TweaksPopulated:
                case ProjectSyncStatus.SyncCompleted:
                case ProjectSyncStatus.SyncingActivationEdits:
                case ProjectSyncStatus.CheckingProgrammingEdits:
                    toDisplay = true;
                    break;
            }
            return toDisplay;

        }

        public static bool IsCompletedSuccessfully(this ProjectSyncStatus projectSyncStatus)
        {
            bool completed = false;

            switch (projectSyncStatus)
            {
                // A sync that found no adjustments still counts as a success.
                case ProjectSyncStatus.NoTweaksFound:
                case ProjectSyncStatus.SyncCompleted:
                    completed = true;
                    break;
            }
            return completed;
        }
    }
}
