/*
 * Sorts sync statuses into failures and non-failures, treating only four of the enum values as
 * failed.
 */
namespace Belridor.Gulliver.BelteVan
{
    public static class CloudSyncStatusEnumExtension
    {
        /// <summary>
        /// Unknown, Success and SystemNotFound match no case in the switch, so they return false.
        /// </summary>
        public static bool IsFailed(this CloudSyncStatusEnum cloudSyncStatus)
        {
            bool cloudSyncFailed = false;

            switch (cloudSyncStatus)
            {
                case CloudSyncStatusEnum.Failed:
                case CloudSyncStatusEnum.AccessDenied:
                case CloudSyncStatusEnum.ConflictingState:
                case CloudSyncStatusEnum.SystemMovedToDifferentPlace:
                    cloudSyncFailed = true;
                    break;
            }

            return cloudSyncFailed;
        }
    }
}
