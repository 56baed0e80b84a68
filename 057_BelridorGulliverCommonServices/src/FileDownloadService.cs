/*
 * Downloads a URL to a file through a short-lived HttpClientProvider and raises that provider's
 * progress, cancellation and completion events from this service. Each download creates its own
 * provider with a timeout of 30000 ms unless one is given. The service subscribes to the provider
 * for the call and unsubscribes afterwards. A retry wrapper repeats the whole download up to three
 * times.
 */
using Belridor.Gulliver.Infrastructure;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Belridor.Gulliver.CommonServices
{
    public class FileDownloadService : IFileDownloadService
    {
        /// <summary>
        /// Default timeout in milliseconds, passed to HttpClientProvider when the caller gives
        /// none.
        /// </summary>
        private const int downloadProgressIdleTimeout = 30000;

        public event EventHandler<ProgressChangedEvent> DownloadProgressChanged;
        public event EventHandler<ProgressChangedEvent> DownloadCancelled;
        public event EventHandler<ProgressChangedEvent> DownloadCompleted;

        public async Task DownloadFileAsync(string url, string filePath, CancellationToken cancellationToken)
        {
            await DownloadFileAsync(url, filePath, cancellationToken, downloadProgressIdleTimeout);
        }

        public async Task DownloadFileAsync(string url, string filePath, CancellationToken cancellationToken, int downloadProgressIdleTimeOut)
        {
            using Belridor.Gulliver.Infrastructure.HttpClientProvider httpClientProvider = new Belridor.Gulliver.Infrastructure.HttpClientProvider(downloadProgressIdleTimeOut);
            try
            {
                httpClientProvider.DownloadProgressEventHandler += OnDownloadProgressChanged;
                httpClientProvider.DownloadCanceledEventHandler += OnDownloadCancelled;
                httpClientProvider.DownloadCompleteEventHandler += OnDownloadCompleted;
                await httpClientProvider.DownLoadFileAsync(url, cancellationToken, filePath);
            }
            finally
            {
                httpClientProvider.DownloadProgressEventHandler -= OnDownloadProgressChanged;
                httpClientProvider.DownloadCanceledEventHandler -= OnDownloadCancelled;
                httpClientProvider.DownloadCompleteEventHandler -= OnDownloadCompleted;
                // This runs after every download, whether it succeeded or not. It clears this
                // service's progress and cancellation subscribers but keeps the completion
                // subscribers, so callers must subscribe to progress and cancellation again before
                // each new download.
                this.DownloadProgressChanged = null;
                this.DownloadCancelled = null;
            }
        }

        /// <summary>
        /// Makes at most three attempts. Failures on the first two attempts are swallowed and the
        /// download is retried at once with no delay. A failure on the third attempt is rethrown.
        /// </summary>
        public async Task DownloadFileAsyncWithRetries(string artifactBlobReference, string downloadedFilePath, CancellationToken cancellationToken)
        {
            int retryCount = 0;
            while (retryCount < 3)
            {
                try
                {
                    await DownloadFileAsync(artifactBlobReference, downloadedFilePath, cancellationToken);
                    break;
                }
                catch (Exception) when (!cancellationToken.IsCancellationRequested)
                {
                    if (retryCount == 2)
                    {
                        throw;
                    }
                }
                ++retryCount;
            }
        }

        /// <summary>
        /// The provider's sender is forwarded unchanged. FileUploadService differs: it raises its
        /// events with itself as the sender.
        /// </summary>
        private void OnDownloadCancelled(object sender, ProgressChangedEvent e)
        {
            if (DownloadCancelled != null)
            {
                DownloadCancelled(sender, e);
            }
        }

        private void OnDownloadCompleted(object sender, ProgressChangedEvent e)
        {
            if (DownloadCompleted != null)
            {
                DownloadCompleted(sender, e);
            }
        }

        private void OnDownloadProgressChanged(object sender, ProgressChangedEvent e)
        {
            if (DownloadProgressChanged != null)
            {
                DownloadProgressChanged(sender, e);
            }
        }
    }
}
