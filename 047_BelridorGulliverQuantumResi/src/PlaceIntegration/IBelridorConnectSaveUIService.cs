/*
 * Saving a place-linked project to the cloud, as its callers reach it through
 * BelridorConnectSaveUIService.Instance (written from those callers; the first commit lacks it).
 */
using Belridor.Gulliver.BelteVan;

namespace Belridor.Gulliver.QuantumResi.PlaceIntegration
{
    public interface IBelridorConnectSaveUIService
    {
        bool ShowSyncDialogWhenPlaceDataMismatch();

        bool SaveProjectOnCloud(string filePath, ISyncStatusObserver syncStatusObserver);

        bool SaveAthenaMigratedProjectOnCloud(string filePath);
    }
}
