/*
 * Supplies a database downloader for a processor, either the standard one or an MQTT-based
 * variant, both typed as SyncDatabaseDownloaderBase.
 */
namespace Belridor.Gulliver.ModelViews
{
    public interface IDatabaseDownloaderFactory
    {
        SyncDatabaseDownloaderBase GetSyncDatabaseDownloader(ProcessorModelView processor);

        SyncDatabaseDownloaderBase GetMQTTBasedSyncDatabaseDownloader(ProcessorModelView processor);
    }
}
