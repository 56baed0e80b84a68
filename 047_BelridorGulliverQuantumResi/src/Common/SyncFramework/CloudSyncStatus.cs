/*
 * Stages and results of populating and syncing cloud data: validation, success, no data, or
 * errors.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Common.SyncFramework
{
    public enum CloudSyncStatus
    {
        ValidatingCloudData,
        CloudDataPopulated,
        SyncingCloudData,
        CloudDataSyncSuccessful,
        NoCloudDataFound,
        ErrorInPopulatingCloudData,
        ErrorInSyncingCloudData,
    }
}
