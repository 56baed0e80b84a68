/*
 * Uploads a local file to a URL, with optional headers, through a short-lived HttpClientProvider
 * and raises that provider's progress, completion and cancellation events with this service as the
 * sender. All four UploadFileAsync overloads lead to the one that creates the provider with a
 * timeout, 30000 ms unless given, and disposes it when the upload ends. ProcessRequest subscribes
 * to the provider only while the upload runs, so the provider's events cannot reach this service
 * after the call returns.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Belridor.Gulliver.CommonServices
{
    [BelridorLogging]
    internal class FileUploadService : IFileUploadService
    {
        private const int uploadProgressIdleTimeout = 30000;

        public event System.EventHandler<ProgressChangedEvent> UploadProgressChanged;
        public event System.EventHandler<ProgressChangedEvent> UploadCompleted;
        public event System.EventHandler<ProgressChangedEvent> UploadCancelled;

        private static ILogger<FileUploadService> Log => BelridorLogging<FileUploadService>.Log;

        /// <summary>
        /// Reports the 30000 ms default that the overloads without a timeout argument use.
        /// </summary>
        public int UploadProgressIdleTimeout
        {
            get { return uploadProgressIdleTimeout; }
        }

        public async Task UploadFileAsync(string url, string fileName, CancellationToken cancellationToken)
        {
            await UploadFileAsync(url, fileName, cancellationToken, uploadProgressIdleTimeout);
        }

        public async Task UploadFileAsync(string url, string fileName, CancellationToken cancellationToken, int uploadProgressIdleTimeOut)
        {
            Log.LogInformation("Started upload File asynchronously in file upload service.");
            await UploadFileAsync(url, null, fileName, cancellationToken, uploadProgressIdleTimeOut);
        }

        public async Task UploadFileAsync(string url, IDictionary<string,string> headers, string fileName, CancellationToken cancellationToken)
        {
            await UploadFileAsync(url, headers, fileName, cancellationToken, uploadProgressIdleTimeout);
        }

        public async Task UploadFileAsync(string url, IDictionary<string, string> headers, string fileName, CancellationToken cancellationToken, int timeoutInMilliseconds)
        {
            // The provider is disposed whether the upload finishes or throws. Exceptions from the
            // upload reach the caller unchanged.
            using (HttpClientProvider httpClientProvider = new HttpClientProvider(timeoutInMilliseconds))
            {
                await ProcessRequest(httpClientProvider, url, headers, fileName, cancellationToken);
            }
        }

        private async Task ProcessRequest(HttpClientProvider client, string url, IDictionary<string, string> headers, string fileName, CancellationToken cancellationToken)
        {
            Log.LogInformation("HttpClient is created successfully.");
            try
            {
                client.UploadProgressChanged += Client_UploadProgressChanged;
                client.UploadCompleted += Client_UploadCompleted;
                client.UploadCancelled += Client_UploadCancelled;
                await client.UploadAsync(url, headers, fileName, cancellationToken);
            }
            finally
            {
                // Unsubscribing in finally ensures that a failed or cancelled upload does not
                // leave this service's handlers attached to the provider.
                client.UploadProgressChanged -= Client_UploadProgressChanged;
                client.UploadCompleted -= Client_UploadCompleted;
                client.UploadCancelled -= Client_UploadCancelled;
            }
        }

        private void Client_UploadCompleted(object sender, ProgressChangedEvent e)
        {
            // The sender is replaced with this service, so handlers receive the IFileUploadService
            // they subscribed to rather than the internal provider.
            UploadCompleted?.Invoke(this, e);
        }

        private void Client_UploadProgressChanged(object sender, ProgressChangedEvent e)
        {
            UploadProgressChanged?.Invoke(this, e);
        }

        private void Client_UploadCancelled(object sender, ProgressChangedEvent e)
        {
            UploadCancelled?.Invoke(this, e);
        }
    }
}
