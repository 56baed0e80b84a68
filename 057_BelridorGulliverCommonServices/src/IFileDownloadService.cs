/*
 * Contract for downloading a URL to a local path, with an optional timeout and a retrying variant,
 * reporting progress, cancellation and completion through ProgressChangedEvent events.
 */
using Belridor.Gulliver.Infrastructure;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Belridor.Gulliver.CommonServices
{
    public interface IFileDownloadService
    {
        event EventHandler<ProgressChangedEvent> DownloadProgressChanged;
        event EventHandler<ProgressChangedEvent> DownloadCancelled;
        event EventHandler<ProgressChangedEvent> DownloadCompleted;

        Task DownloadFileAsync(string url, string filePath, CancellationToken cancellationToken);
        Task DownloadFileAsync(string url, string filePath, CancellationToken cancellationToken, int downloadProgressIdleTimeOut);
        /// <summary>
        /// Takes a blob reference in place of a URL. The implementation passes it on as the
        /// download URL.
        /// </summary>
        Task DownloadFileAsyncWithRetries(string artifactBlobReference, string downloadedFilePath, CancellationToken cancellationToken);
    }
}
