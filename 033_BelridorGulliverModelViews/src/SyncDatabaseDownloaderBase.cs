/*
 * Shared base for sync-database downloaders: it holds the processor, derives the local extraction
 * path from the processor's system id, and leaves the transport and the download step to
 * subclasses.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Network;
using Belridor.Services.Core.LAPFramework;
using System;
 
namespace Belridor.Gulliver.ModelViews
{
	public abstract class SyncDatabaseDownloaderBase : IDisposable
	{
		public uint? ModifiedObjectCount { get; private set; }
		public ProcessorModelView Processor { get; private set; }
		/// <summary>
		/// This is recomputed on every read, so it follows the current Processor and must not be
		/// read after Dispose has cleared Processor.
		/// </summary>
		protected string FilePath => SftpFileManager.Instance.GetExtractionFilePath(Processor.SystemId);

		protected abstract CommunicationClientType CommunicationClientType { get; }
		public abstract bool DownloadSyncDatabase();

		protected SyncDatabaseDownloaderBase(ProcessorModelView processor)
		{
			Processor = processor;
			ModifiedObjectCount = null;
		}

		/// <summary>
		/// Records how many objects have unsynchronised changes against the source of truth; if any
		/// link in that chain is null the count is left as it was, which is null unless it was set
		/// earlier.
		/// </summary>
		public void GetNumberOfTweaks()
		{
			var databaseDefinition = Singleton<DatabaseDefinitionManager>.Instance.GetDatabaseDefinition(Processor);

			if (databaseDefinition != null && databaseDefinition.UnsynchronizedChanges != null && databaseDefinition.UnsynchronizedChanges.WithSourceOfTruth != null)
			{
				ModifiedObjectCount = databaseDefinition.UnsynchronizedChanges.WithSourceOfTruth.Count;
			}
		}

		private bool isDisposed;

		#region IDisposable Members

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Releases unmanaged and - optionally - managed resources.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected virtual void Dispose(bool disposing)
		{
			if (!isDisposed)
			{
				if (disposing)
				{
					this.Processor = null;
				}

				isDisposed = true;
			}
		}
		#endregion
	}
}
