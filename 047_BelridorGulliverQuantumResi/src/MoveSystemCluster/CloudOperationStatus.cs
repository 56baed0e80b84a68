/*
 * Where the move-system-cluster screen stands: fetching the places and their system clusters,
 * checking the system name, and moving the system (written from its callers; the first commit
 * lacks it).
 */
namespace Belridor.Gulliver.QuantumResi.MoveSystemCluster
{
    public enum CloudOperationStatus
    {
        Unknown = 0,
        DownloadingPlaces,
        PlacesDownloaded,
        PlacesDownloadFailed,
        SystemClustersDownloadFailed,
        SystemNameValidationFailed,
        SystemMovementInProgress,
        SystemMovedSuccessfully,
        SystemMovementFailed,
    }
}
