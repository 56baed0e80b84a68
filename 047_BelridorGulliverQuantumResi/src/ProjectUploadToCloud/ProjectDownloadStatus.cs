/*
 * Where the restore-from-cloud screen stands: fetching the places, then downloading the chosen
 * project file (written from its callers; the first commit lacks it).
 */
namespace Belridor.Gulliver.QuantumResi.ProjectUploadToCloud
{
    public enum ProjectDownloadStatus
    {
        Unknown = 0,
        DownloadingPlaces,
        PlacesDownloaded,
        PlacesDownloadFailed,
        DownloadingFile,
        FileDownloaded,
        FileDownloadFailed,
    }
}
