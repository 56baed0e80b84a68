/*
 * Coordinates sync database downloads across a set of processors. The constructor asks the
 * downloader factory for one downloader per processor, skipping processors it returns null for.
 * GetNumberOfTweaks polls every downloader in parallel for its modified-object count, and
 * DownloadSyncDatabase tries the downloaders from highest count down until one succeeds. Progress
 * is reported through DownloadStatusUpdate, raised synchronously on the calling thread. Dispose
 * disposes every downloader and drops the list.
 */
using System.Linq;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.ProjectSyncManager;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.ModelViews;

[BelridorLogging]
public class DatabaseDownloadManager
    : IDisposable
{
    private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
    private class LogT { }
    private bool isDisposed;
    private List<SyncDatabaseDownloaderBase>? databaseDownloaders;

    public event EventHandler<ProjectSyncStatus>? DownloadStatusUpdate;

    public DatabaseDownloadManager(IEnumerable<ProcessorModelView> processors)
    {
        this.InitializeDownloaders(processors);
    }

    /// <summary>
    /// Returns the largest ModifiedObjectCount among downloaders that produced one; an exception
    /// from the parallel run is logged and leaves the result at 0. Status events are raised only
    /// when the result is 0: failed if any downloader has no count, otherwise successful. Example:
    /// counts 5, none and 3 give 5 and no event; none and 0 give 0 and DbModificationsRetrievalFailed; an
    /// empty set gives 0 and NoModificationsFound.
    /// </summary>
    public uint GetNumberOfTweaks()
    {
        uint modifiedObjectCount = 0;
        try
        {
            System.Threading.Tasks.Parallel.ForEach(this.databaseDownloaders, downloader =>
            {
                downloader.GetNumberOfTweaks();
            });
            if (this.databaseDownloaders.Any(d => d.ModifiedObjectCount.HasValue))
            {
                modifiedObjectCount = this.databaseDownloaders.Where(d => d.ModifiedObjectCount.HasValue).Max(d => d.ModifiedObjectCount!.Value);
            }
        }
        catch(Exception ex)
        {
            Log.LogError(ex, "DatabaseDownloadManager | Error in fetching number of tweaks from processors");
        }

        if(modifiedObjectCount == 0)
        {
            if (this.databaseDownloaders.Any(response => !response.ModifiedObjectCount.HasValue))
            {
                RaiseStatusUpdateEvent(ProjectSyncStatus.DbModificationsRetrievalFailed);
            }
            else
            {
                RaiseStatusUpdateEvent(ProjectSyncStatus.NoModificationsFound);
            }
        }

        return modifiedObjectCount;
    }

    public void DownloadSyncDatabase()
    {
        this.RaiseStatusUpdateEvent(ProjectSyncStatus.ReadyToDownload);
        var isSuccess = false;
        // Descending order over nullable counts puts processors without a count last, since null
        // compares lower than any value. A false result or an exception moves on to the next
        // processor; the first success raises the success status and stops the loop.
        foreach (var downloader in this.databaseDownloaders.OrderByDescending(d => d.ModifiedObjectCount))
        {
            try
            {
                if (downloader.DownloadSyncDatabase())
                {
                    isSuccess = true;
                    Log.LogInformation("Database is downloaded from processor for syncing");
                    this.RaiseStatusUpdateEvent(ProjectSyncStatus.DownloadedDatabase);
                    break;
                }
            }
            catch (Exception ex)
            {
                Log.LogError("DatabaseDownloadManager | Downloading sync database failed for processor : {ProcessorIPAddress}", downloader.Processor.IPAddress);
                Log.LogError(ex, "DatabaseDownloadManager error for Processor ID: {ProcessorId}", downloader.Processor.Id);
            }
        }
        // Raised once, only after every downloader returned false or threw.
        if(!isSuccess)
        {
            this.RaiseStatusUpdateEvent(ProjectSyncStatus.DbModificationsRetrievalFailed); 
        }
    }

    private void RaiseStatusUpdateEvent(Belridor.Gulliver.ProjectSyncManager.ProjectSyncStatus status)
    {
        if (this.DownloadStatusUpdate != null)
        {
            this.DownloadStatusUpdate(this, status);
        }
    }

    private void InitializeDownloaders(IEnumerable<ProcessorModelView> processors)
    {
        this.databaseDownloaders = [];
        foreach (var processor in processors)
        {
            var downloader = Singleton<DatabaseDownloaderFactoryProvider>.Instance.GetDatabaseDownloadFactory().GetSyncDatabaseDownloader(processor);
            if (downloader != null)
            {
                this.databaseDownloaders.Add(downloader);
            }
        }
    }

    public void Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        // The isDisposed guard makes repeated calls do nothing; after disposal the downloader list
        // is null.
        if (!this.isDisposed)
        {
            if (disposing)
            {
                this.databaseDownloaders?.ForEach(d => d.Dispose());
                this.databaseDownloaders = null;
            }
            this.isDisposed = true;
        }
    }
}
