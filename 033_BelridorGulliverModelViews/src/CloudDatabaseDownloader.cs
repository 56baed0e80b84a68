/*
 * Fetches a processor's database for syncing through the cloud in two steps: ask the processor to
 * back up its database remotely, then download the backup file to FilePath. The backup request is
 * sent through a LeapCommunicationManager. If the processor answers that it is still processing,
 * the calling thread blocks on a wait handle until the response event delivers the final answer or
 * 100 seconds pass. The download runs only after the backup reported completion.
 */
using LAPFramework = Belridor.Services.Core.LAPFramework;

namespace Belridor.Gulliver.ModelViews;

internal class CloudDatabaseDownloader : SyncDatabaseDownloaderBase
{
    /// <summary>
    /// Milliseconds for WaitOne: 100 * 1000 is 100 seconds.
    /// </summary>
    private const int BackupResponseWaitTimeout = 100 * 1000;

    private readonly System.Threading.ManualResetEvent responseWaitHandle = new(false);

    public CloudDatabaseDownloader(ProcessorModelView processor)
        : base(processor)
    {
    }

    private bool IsBackupComplete { get; set; }

    protected override LAPFramework.CommunicationClientType CommunicationClientType =>
       LAPFramework.CommunicationClientType.MQTTCommunicationClient;

    public override bool DownloadSyncDatabase()
    {
        return BackupDatabase() && DownloadFile();
    }

    protected bool BackupDatabase()
    {
        this.IsBackupComplete = false;
        this.responseWaitHandle.Reset();
        using var communicationManager = new LAPFramework.LeapCommunicationManager(Processor, this.CommunicationClientType);
        communicationManager.ResponseReceived += this.CommunicationManager_ResponseReceived;
        // IsBackupComplete was cleared above and is set only by
        // CommunicationManager_ResponseReceived. The result is therefore false unless a 204
        // NoContent response arrives through the event. A WaitOne timeout is not checked and
        // likewise ends with false.
        var response = communicationManager.SendRequestAndGetBackResponse<LAPFramework.BackupDatabaseResponse>(this.BackupDatabaseRequest);
        if (response != null && response.IsValid())
        {
            if (response.Header?.StatusCode == "102 Processing")
            {
                this.responseWaitHandle.WaitOne(BackupResponseWaitTimeout);
            }
        }
        // Unsubscribes before the using declaration disposes the manager at the end of the method.
        communicationManager.ResponseReceived -= this.CommunicationManager_ResponseReceived;

        return this.IsBackupComplete;
    }

    private LAPFramework.BackupDatabaseRequestBase BackupDatabaseRequest =>
        new LAPFramework.BackupRemoteDatabaseRequest(Belridor.Gulliver.CoreInfrastructure.Singleton<DatabaseDefinitionManager>.Instance.GetDatabaseHref(Processor));


    private void CommunicationManager_ResponseReceived(Belridor.Services.Core.LAPFramework.LeapCommandResponse response)
    {
        // Every command response is cast to DatabaseCommandResponse and releases the waiting
        // thread, but only 204 NoContent marks the backup complete.
        if (response != null && response.ResponseType == Belridor.Services.Core.LAPFramework.LeapResponseType.CommandResponse)
        {
            var backupResponse = (Belridor.Services.Core.LAPFramework.DatabaseCommandResponse)response;
            if (backupResponse.Header?.StatusCode == "204 NoContent")
            {
                this.IsBackupComplete = true;
            }
            this.responseWaitHandle.Set();
        }
    }

    private bool DownloadFile()
    {
        var result = Belridor.Gulliver.CoreInfrastructure.Singleton<CloudFileTransferHelper>.Instance.Download(this.Processor.Id, this.FilePath);
        // Succeeds only when the transfer result is true and a file then exists at FilePath;
        // VerifyFile is virtual, so derived classes can replace that check.
        return result.Result && VerifyFile();
    }

    protected virtual bool VerifyFile()
    {
        return System.IO.File.Exists(this.FilePath);
    }

    protected override void Dispose(bool disposing)
    {
        this.responseWaitHandle.Dispose();
        base.Dispose(disposing);
    }
}
