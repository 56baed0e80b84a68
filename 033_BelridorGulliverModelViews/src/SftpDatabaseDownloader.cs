/*
 * Fetches a processor's synchronised database over SFTP: a LEAP communication manager asks the
 * processor to back up its local database, and when the reply names the backup file, that file is
 * pulled from the processor's IP address into the base class's extraction path.
 * DownloadSyncDatabase returns true only when the request, the response checks and the transfer
 * all succeed.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Network;
using Belridor.Services.Core.LAPFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
 
namespace Belridor.Gulliver.ModelViews
{
	internal class SftpDatabaseDownloader : SyncDatabaseDownloaderBase
	{
		internal SftpDatabaseDownloader(ProcessorModelView processor)
			: base(processor)
		{

		}

		protected override CommunicationClientType CommunicationClientType
		{
			get
			{
				return CommunicationClientType.SFTP;
			}
		}

		public override bool DownloadSyncDatabase()
		{
			return this.BackupDatabase();
		}

		protected bool BackupDatabase()
		{
			bool isSuccessful = false;

			// The manager is disposed when the using block ends, which is after the response has
			// been handled and the file transfer attempted.
			using (var communicationManager = new LeapCommunicationManager(Processor, CommunicationClientType))
			{
				BackupDatabaseResponse response = communicationManager.SendRequestAndGetBackResponse<BackupDatabaseResponse>(GetBackupDatabaseRequest());

				if (HandleBackupDatabaseResponse(response))
				{
					isSuccessful = true;
				}
			}

			return isSuccessful;
		}

		private BackupDatabaseRequestBase GetBackupDatabaseRequest()
		{
			return new BackupLocalDatabaseRequest(Singleton<DatabaseDefinitionManager>.Instance.GetDatabaseHref(Processor));
		}

		private bool HandleBackupDatabaseResponse(BackupDatabaseResponse response)
		{
			bool isHandled = false;

			// The response is accepted only with the exact status text "201 Created" and a file
			// package present; anything else leaves the result false and no transfer is attempted.
			if (response != null && response.IsValid() && response.Header.StatusCode == "201 Created" && response.Body != null && response.Body.FilePackage != null)
			{
				isHandled = this.GetFile(response, isHandled);
			}

			return isHandled;
		}

		protected virtual bool GetFile(BackupDatabaseResponse response, bool isHandled)
		{
			// Both the remote path and the username must be present, otherwise the transfer is
			// skipped.
			if (response.Body.FilePackage.Path != null && response.Body.FilePackage.Username != null && SftpSenderManager.Instance.GetFile(GetSftpConnectionInfo(response.Body.FilePackage.Username, response.Body.FilePackage.Path)))
			{
				isHandled = true;
			}
			return isHandled;
		}

		private SftpConnectionInfo GetSftpConnectionInfo(string userName, string path)
		{
			return new SftpConnectionInfo()
			{
				UserName = userName,
				HostIPAddress = Processor.IPAddress.ToString(),
				PortNumber = GulliverConfiguration.Instance.SFTPPortForProcessorSupportFile,
				SourceFilePath = path,
				TargetFilePath = FilePath,
				PrivateKey = Processor.SubSystemPrivateKey,
				PublicKeyFingerprint = Processor.PublicKeyFingerprint
			};
		}
	}
}
