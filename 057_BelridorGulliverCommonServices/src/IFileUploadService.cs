/*
 * Contract for uploading a local file to a URL, with optional headers and an optional millisecond
 * timeout, reporting progress, completion and cancellation through events.
 */
using Belridor.Gulliver.Infrastructure;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Belridor.Gulliver.CommonServices
{
    public interface IFileUploadService
    {
        event EventHandler<ProgressChangedEvent> UploadProgressChanged;
        event EventHandler<ProgressChangedEvent> UploadCompleted;
        event EventHandler<ProgressChangedEvent> UploadCancelled;
        /// <summary>
        /// The timeout, in milliseconds, used by the overloads that take no timeout argument.
        /// </summary>
        int UploadProgressIdleTimeout { get;}
        Task UploadFileAsync(string url, string fileName, CancellationToken cancellationToken, int uploadProgressIdleTimeOut);
        Task UploadFileAsync(string url, IDictionary<string,string> headers, string fileName, CancellationToken cancellationToken);
        Task UploadFileAsync(string url, IDictionary<string, string> headers, string fileName, CancellationToken cancellationToken, int timeoutInMilliseconds);
        Task UploadFileAsync(string url, string fileName, CancellationToken cancellationToken);
    }
}
