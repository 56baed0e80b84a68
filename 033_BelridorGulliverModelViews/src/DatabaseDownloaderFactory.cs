/*
 * Maps a processor's communication client type to a sync-database downloader: MQTT gets the cloud
 * one, SFTP the SFTP one.
 */
using Belridor.Services.Core.LAPFramework;
 
namespace Belridor.Gulliver.ModelViews
{
	public class DatabaseDownloaderFactory : IDatabaseDownloaderFactory
	{
		public SyncDatabaseDownloaderBase GetMQTTBasedSyncDatabaseDownloader(ProcessorModelView processor)
		{
			return new CloudDatabaseDownloader(processor);
		}

		public SyncDatabaseDownloaderBase GetSyncDatabaseDownloader(ProcessorModelView processor)
		{
			switch (processor.CommunicationClientType)
			{
				case CommunicationClientType.MQTTCommunicationClient:
					return new CloudDatabaseDownloader(processor);
				case CommunicationClientType.SFTP:
					return new SftpDatabaseDownloader(processor);
				default:
					// Other client types yield null, so callers must check.
					return null;
			}
		}
	}
}
