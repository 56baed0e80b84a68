/*
 * Wraps one HttpClient to send JSON requests and file uploads. Each public verb method builds an
 * HttpRequestMessage and attaches a serialized, compressed or empty body. It then goes through
 * SendRequestAndGetBackResponse to ProcessRequest, which calls ProcessRequestRaw and deserializes
 * the body. ProcessRequestRaw adds the headers and sends the request. It turns failed statuses,
 * HTML bodies and transport errors into ServiceRequestFailureException. Uploads stream a file with
 * PUT while a background loop polls the stream position and raises the progress events. The
 * HttpClient is owned here and released once by Dispose.
 */
namespace Belridor.Gulliver.CommonServices
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Net.Sockets;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Threading;
    using System.Threading.Tasks;
    using Belridor.Gulliver.CoreInfrastructure;
    using Belridor.Gulliver.CoreInfrastructure.Logging;
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.Configuration;
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;
    using Microsoft.Extensions.Logging;
    using Newtonsoft.Json;
    using JsonException = Newtonsoft.Json.JsonException;

    [BelridorLogging]
    public class HttpClientProvider : IRestClientProvider, IDisposable
    {
        static ILogger<HttpClientProvider> Log => BelridorLogging<HttpClientProvider>.Log;

        /// <summary>
        /// The progress and completed events are raised from the background polling task, not from
        /// the caller's thread.
        /// </summary>
        public event EventHandler<ProgressChangedEvent> UploadProgressChanged;

        public event EventHandler<ProgressChangedEvent> UploadCompleted;

        public event EventHandler<ProgressChangedEvent> UploadCancelled;

        private const string DefaultMediaType = "application/json";
        private const string MergePatchMediaType = "application/merge-patch+json";
        private const string BinaryMediaType = "application/octet-stream";
        private const string XCorrelationIdHeader = "x-correlation-id";
        /// <summary>
        /// Read only when logging responses from paths ending in /version.
        /// </summary>
        private const string AmazonRequestIdHeader = "x-amzn-RequestId";

        private readonly HttpClient client;
        private bool isDisposed;
        private readonly ICompressionHelper compressionHelper;

        internal bool IsDisposed { get { return this.isDisposed; } }

        /// <summary>
        /// The passed handler is changed in place: revocation checking is turned on, and the proxy
        /// is set only when a proxy address is configured. That address must parse as an absolute
        /// URI or the Uri constructor throws. compressionHelper stays null on this path, so the
        /// compressed methods need a constructor that supplies one.
        /// </summary>
        public HttpClientProvider(HttpClientHandler handler)
        {
            handler.CheckCertificateRevocationList = true;
            if (!string.IsNullOrWhiteSpace(GulliverConfiguration.Instance.ProxyServerAddress))
            {
                handler.UseProxy = true;

                var proxy = new WebProxy
                {
                    Address = new Uri(GulliverConfiguration.Instance.ProxyServerAddress)
                };

                handler.Proxy = proxy;
            }

            client = new HttpClient(handler);
        }

        /// <summary>
        /// Asks the server for gzip responses and decompresses them transparently. This is the
        /// constructor path that provides the compression helper used by PostCompressedAsync and
        /// PutCompressedAsync.
        /// </summary>
        public HttpClientProvider(ICompressionHelper compressionHelper) : this(new HttpClientHandler
        {
            AutomaticDecompression = DecompressionMethods.GZip
        })
        {
            this.compressionHelper = compressionHelper;
        }

        /// <summary>
        /// Leaves compressionHelper null, as the handler constructor does, so this instance only
        /// serves uncompressed requests.
        /// </summary>
        public HttpClientProvider(int timeoutInSeconds) : this(new HttpClientHandler())
        {
            client.Timeout = TimeSpan.FromSeconds(timeoutInSeconds);
        }

        public HttpClientProvider(ICompressionHelper compressionHelper, int timeoutInSeconds) : this(new HttpClientHandler
        {
            AutomaticDecompression = DecompressionMethods.GZip
        })
        {
            client.Timeout = TimeSpan.FromSeconds(timeoutInSeconds);
            this.compressionHelper = compressionHelper;
        }

        /// <summary>
        /// Streams the file at fileName as the PUT body. The response is only checked for failure
        /// and then disposed, so nothing is returned.
        /// </summary>
        public async Task UploadAsync(string uri, IDictionary<string, string> headers, string fileName, CancellationToken cancellationToken)
        {
            using (FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            {
                var monitoredContent = new StreamContent(fileStream);
                // Not awaited. The tracker runs alongside the send and watches Position advance as
                // HttpClient reads the stream. It stops when this using block disposes the stream.
                Task.Run(() => progressTracker(fileStream, cancellationToken));

                try
                {
                    using (var request = new HttpRequestMessage(HttpMethod.Put, uri))
                    {
                        request.Content = monitoredContent;

                        using var response = await ProcessRequestRaw(request, headers, cancellationToken);
                    }

                    Log.LogInformation("Upload File asynchronously in httpclientprovider is completed successfully.");
                }
                catch (OperationCanceledException)
                {
                    // The cancellation is swallowed and reported through UploadCancelled only when
                    // UploadCompleted has a handler. With none, it propagates to the caller.
                    if (UploadCompleted != null)
                    {
                        this.RaiseUploadCancelledEvent(new ProgressChangedEvent { Status = DownloadingStatus.Canceled });
                    }
                    else
                    {
                        throw;
                    }
                }
                catch (Exception ex)
                {
                    Log.LogError(ex);
                    throw;
                }
            }
        }

        public async Task<TResponse> GetAsync<TResponse>(string href, IDictionary<string, string> requestHeaders, CancellationToken cancellationToken)
        {
            using (var request = new HttpRequestMessage(HttpMethod.Get, href))
            {
                return await ProcessRequest<TResponse>(
                    request, requestHeaders, cancellationToken);
            }
        }

        /// <summary>
        /// The body is compressed by the helper and sent as application/octet-stream instead of
        /// JSON.
        /// </summary>
        public async Task<TResponse> PostCompressedAsync<TRequest, TResponse>(string href, TRequest requestContent, IDictionary<string, string> requestHeaders, CancellationToken cancellationToken)
        {
            using (var request = new HttpRequestMessage(HttpMethod.Post, href))
            {
                request.Content = CreateCompressedContent(requestContent);

                return await SendRequestAndGetBackResponse<TResponse>(requestHeaders, request, cancellationToken);
            }
        }

        /// <summary>
        /// Same as the JSON overload, but the caller picks the media type written on the serialized
        /// body.
        /// </summary>
        public async Task<TResponse> PostAsync<TRequest, TResponse>(string href, TRequest requestContent, string contentType, IDictionary<string, string> requestHeaders, CancellationToken cancellationToken)
        {
            using (var request = new HttpRequestMessage(HttpMethod.Post, href))
            {
                return await SendRequestAndGetBackResponse<TRequest, TResponse>(
                    requestContent, requestHeaders, request, contentType, cancellationToken);
            }
        }

        public async Task<TResponse> PostAsync<TRequest, TResponse>(string href, TRequest requestContent, IDictionary<string, string> requestHeaders, CancellationToken cancellationToken)
        {
            using (var request = new HttpRequestMessage(HttpMethod.Post, href))
            {
                return await SendRequestAndGetBackResponse<TRequest, TResponse>(
                    requestContent, requestHeaders, request, cancellationToken);
            }
        }

        /// <summary>
        /// Sends a POST with no body.
        /// </summary>
        public async Task<TResponse> PostAsync<TResponse>(string href, IDictionary<string, string> requestHeaders, CancellationToken cancellationToken)
        {
            using (var request = new HttpRequestMessage(HttpMethod.Post, href))
            {
                return await SendRequestAndGetBackResponse<TResponse>(requestHeaders, request, cancellationToken);
            }
        }

        public async Task<TResponse> PutAsync<TRequest, TResponse>(
            string href, TRequest requestContent, IDictionary<string, string> requestHeaders, CancellationToken cancellationToken)
        {
            using (var request = new HttpRequestMessage(HttpMethod.Put, href))
            {
                return await SendRequestAndGetBackResponse<TRequest, TResponse>(               
                    requestContent, requestHeaders, request, cancellationToken);
            }
        }

        public async Task<TResponse> PutCompressedAsync<TRequest, TResponse>(string href, TRequest requestContent, IDictionary<string, string> requestHeaders, CancellationToken cancellationToken)
        {
            using (var request = new HttpRequestMessage(HttpMethod.Put, href))
            {
                request.Content = CreateCompressedContent(requestContent);

                return await SendRequestAndGetBackResponse<TResponse>(requestHeaders, request, cancellationToken);
            }
        }

        /// <summary>
        /// Sends no body, and the response is parsed into TResponse like any other.
        /// </summary>
        public async Task<TResponse> DeleteAsync<TResponse>(string href, IDictionary<string, string> requestHeaders, CancellationToken cancellationToken)
        {
            using (var request = new HttpRequestMessage(HttpMethod.Delete, href))
            {
                return await SendRequestAndGetBackResponse<TResponse>(
                    requestHeaders, request, cancellationToken);
            }
        }

        /// <summary>
        /// The overloads form a chain. The content-type variant serializes the body, the default
        /// variant supplies application/json, and the headers-only variant sends whatever content
        /// the request already holds.
        /// </summary>
        private async Task<TResponse> SendRequestAndGetBackResponse<TRequest, TResponse>(
            TRequest requestContent, IDictionary<string, string> requestHeaders,
            HttpRequestMessage request, string contentType, CancellationToken cancellationToken)
        {
            request.Content = await SerializeRequest(requestContent, contentType);
            return await SendRequestAndGetBackResponse<TResponse>(requestHeaders, request, cancellationToken);
        }

        private async Task<TResponse> SendRequestAndGetBackResponse<TRequest, TResponse>(
            TRequest requestContent, IDictionary<string, string> requestHeaders,
            HttpRequestMessage request, CancellationToken cancellationToken)
        {
            return await SendRequestAndGetBackResponse<TRequest, TResponse>(
                requestContent, requestHeaders, request, DefaultMediaType, cancellationToken);
        }

        private async Task<TResponse> SendRequestAndGetBackResponse<TResponse>(
            IDictionary<string, string> requestHeaders, HttpRequestMessage request, CancellationToken cancellationToken)
        {
            return await ProcessRequest<TResponse>(
                    request, requestHeaders, cancellationToken);
        }

        public async Task<TResponse> PatchAsync<TRequest, TResponse>(string href, TRequest requestContent, IDictionary<string, string> requestHeaders, CancellationToken cancellationToken)
        {
            using (var request = new HttpRequestMessage(new HttpMethod("PATCH"), href))
            {
                return await SendRequestAndGetBackResponse<TRequest, TResponse>(
                    requestContent, requestHeaders, request, cancellationToken);
            }
        }

        /// <summary>
        /// Same as PatchAsync except for the application/merge-patch+json media type on the body.
        /// </summary>
        public async Task<TResponse> MergePatchAsync<TRequest, TResponse>(string href, TRequest requestContent, IDictionary<string, string> requestHeaders, CancellationToken cancellationToken)
        {
            using (var request = new HttpRequestMessage(new HttpMethod("PATCH"), href))
            {
                return await SendRequestAndGetBackResponse<TRequest, TResponse>(
                    requestContent, requestHeaders, request, MergePatchMediaType, cancellationToken);
            }
        }

        /// <summary>
        /// Every non-upload request ends here. The response is disposed in the finally block
        /// whether parsing succeeds or throws.
        /// </summary>
        private async Task<TResponse> ProcessRequest<TResponse>(HttpRequestMessage request, IDictionary<string, string> headers, CancellationToken cancellationToken)
        {
            var response = await ProcessRequestRaw(request, headers, cancellationToken);
            try
            {
                // A 204 requested as HttpResponseMessage returns the response object itself
                // instead of parsing an empty body.
                if (response.StatusCode == HttpStatusCode.NoContent && typeof(TResponse) == typeof(HttpResponseMessage))
                {
                    return (TResponse)Convert.ChangeType(response, typeof(TResponse));
                }

                // SendAsync buffers the body by default, so it can be read again after
                // ProcessRequestRaw has already read it.
                return await DeserializeResponseContent<TResponse>(response);
            }
            finally
            {
                response?.Dispose();
            }
        }

        /// <summary>
        /// Returns the response only when the status is a success and the body does not start with
        /// "&lt;html&gt;". Every other outcome leaves as an exception.
        /// </summary>
        private async Task<HttpResponseMessage> ProcessRequestRaw(HttpRequestMessage request, IDictionary<string, string> headers, CancellationToken cancellationToken)
        {
            try
            {
                if (headers != null)
                {
                    // Headers go on the request, not the content. A content header such as
                    // Content-Type in this dictionary makes Add throw, and that error is rethrown
                    // unchanged by the default case below.
                    headers.ForEach(header => request.Headers.Add(header.Key, header.Value));
                }

                HttpResponseMessage response = await client.SendAsync(request, cancellationToken);

                if (response.Headers.Contains(XCorrelationIdHeader))
                {
                    var correlationId = response.Headers.GetValues(XCorrelationIdHeader).FirstOrDefault();
                    Log.LogInformation("Response received from {RequestUri} with {CorrelationIdHeader}: {CorrelationId}", request.RequestUri, XCorrelationIdHeader, correlationId);
                }

                // The body is read for every response so it can become the exception message on
                // failure.
                var content = response.Content == null
                    ? string.Empty
                    : await response.Content.ReadAsStringAsync(cancellationToken);

                if (!response.IsSuccessStatusCode)
                {
                    Log.LogError("Http Request {RequestUri} failed. Status code: {StatusCode}, ReasonPhrase: {ReasonPhrase}", request.RequestUri, response.StatusCode, response.ReasonPhrase);
                    var failedStatusCode = response.StatusCode;
                    response.Dispose();
                    throw GetServiceRequestFailureException(content, failedStatusCode);
                }

                // A success status with an HTML page is still treated as a failure. The status is
                // taken from the first <h1> that starts with three digits, searched with a
                // one-second regex timeout. For example, "<html><h1>404 Not Found</h1>" maps to
                // ResourceNotFound, and "<h1>502" maps to ErrorResponse. With no match the code
                // stays 0, which also maps to ErrorResponse. The prefix check ignores case but not
                // leading whitespace.
                if (content.StartsWith("<html>", StringComparison.InvariantCultureIgnoreCase))
                {
                    Log.LogError("Http Request {RequestUri} failed, ResponseMessage: {ResponseMessage}", request.RequestUri, content);

                    var statusMatch = Regex.Match(content, @"<h1>\s*(\d{3})\b", RegexOptions.IgnoreCase, TimeSpan.FromSeconds(1));
                    var statusCode = 0;
                    if (statusMatch.Success)
                    {
                        int.TryParse(statusMatch.Groups[1].Value, out statusCode);
                    }

                    response.Dispose();
                    throw GetServiceRequestFailureException(content, (HttpStatusCode)statusCode);
                }

                return response;
            }
            catch (Exception ex)
            {
                // This catch also sees the ServiceRequestFailureException thrown above. That
                // exception reaches the default case and is rethrown as is, after being logged a
                // second time.
                Log.LogError(ex, "Http Request {RequestUri} failed.",request.RequestUri);

                switch (ex)
                {
                    case HttpRequestException:
                        // When the connectivity check reports offline, the original exception is
                        // dropped and a fixed message is used. Otherwise the original is kept as
                        // the inner exception.
                        if (!RemoteServiceUtilities.IsconnectedToInternet)
                        {
                            Log.LogInformation("Http Request exception encountered on URI {RequestUri} due to no internet connection.", request.RequestUri);
                            throw new ServiceRequestFailureException("Internet not available.", ServiceRequestFailureType.InternetNotAvailable);
                        }
                        else
                        {
                            Log.LogInformation("Http Request exception encountered on URI {RequestUri}", request.RequestUri);
                            throw new ServiceRequestFailureException(ex.Message, ServiceRequestFailureType.HttpRequestException, ex);
                        }

                    case SocketException:
                        throw new ServiceRequestFailureException(ex.Message, ServiceRequestFailureType.SocketException, ex);

                    // This case must stay before OperationCanceledException because
                    // TaskCanceledException derives from it. HttpClient timeouts and token
                    // cancellation of the send therefore map to TaskCancelledException. Only other
                    // OperationCanceledException instances map to TimeOutException.
                    case TaskCanceledException:
                        throw new ServiceRequestFailureException(ex.Message, ServiceRequestFailureType.TaskCancelledException, ex);

                    case JsonException:
                        throw new ServiceRequestFailureException(ex.Message, ServiceRequestFailureType.JsonException, ex);

                    case OperationCanceledException:
                        throw new ServiceRequestFailureException(ex.Message, ServiceRequestFailureType.TimeOutException, ex);

                    default:
                        throw;
                }
            }
        }

        /// <summary>
        /// Serialization runs on the thread pool, and the result is sent as UTF-8 under the given
        /// media type. A null request becomes the JSON text null.
        /// </summary>
        private static async Task<StringContent> SerializeRequest<TRequest>(TRequest requestContent, string contentType)
        {
            return new StringContent(
                await Task.Factory.StartNew(() => JsonConvert.SerializeObject(requestContent)),
                    Encoding.UTF8, contentType);
        }

        private static async Task<TResponse> DeserializeResponseContent<TResponse>(HttpResponseMessage response)
        {
            string jsonContent = await response.Content.ReadAsStringAsync();

            var requestUri = response.RequestMessage?.RequestUri;

            // For paths ending in /version, compared without case so ".../api/Version" matches,
            // the raw JSON and any x-amzn-RequestId value are logged before parsing.
            if (requestUri?.AbsolutePath.EndsWith("/version", StringComparison.OrdinalIgnoreCase) == true)
            {
                Log.LogInformation("[DeserializeResponseContent] Deserializing response from {RequestUri}. Raw JSON: {JsonContent}", requestUri.ToString(), jsonContent);

                if (response.Headers.TryGetValues(AmazonRequestIdHeader, out var requestIdValues))
                {
                    Log.LogInformation("[DeserializeResponseContent] {AmazonRequestIdHeader}: {RequestId}", AmazonRequestIdHeader, requestIdValues.FirstOrDefault());
                }
            }

            return await Task.Factory.StartNew(() => JsonConvert.DeserializeObject<TResponse>(jsonContent));
        }

        /// <summary>
        /// The error body becomes the exception message. Statuses not listed, such as 429, 502 or
        /// the 0 from the HTML path, all map to ErrorResponse.
        /// </summary>
        private ServiceRequestFailureException GetServiceRequestFailureException(string errorResponse, HttpStatusCode httpStatusCode)
        {
            ServiceRequestFailureException exception = null;

            switch (httpStatusCode)
            {
                case HttpStatusCode.Unauthorized:
                    exception = new ServiceRequestFailureException(errorResponse, ServiceRequestFailureType.Unauthorized);
                    break;

                case HttpStatusCode.Forbidden:
                    exception = new ServiceRequestFailureException(errorResponse, ServiceRequestFailureType.Forbidden);
                    break;

                case HttpStatusCode.RequestTimeout:
                    exception = new ServiceRequestFailureException(errorResponse, ServiceRequestFailureType.RequestTimedOut);
                    break;

                case HttpStatusCode.ServiceUnavailable: // 503 - This is the Internal server(Service) down error.
                    exception = new ServiceRequestFailureException(errorResponse, ServiceRequestFailureType.NotResponding);
                    break;

                case HttpStatusCode.Conflict: // 409 - This is the default error thrown for DB concurrency in LMS service.
                    exception = new ServiceRequestFailureException(errorResponse, ServiceRequestFailureType.ConflictingState);
                    break;

                case HttpStatusCode.InternalServerError:
                    exception = new ServiceRequestFailureException(errorResponse, ServiceRequestFailureType.InternalServerError);
                    break;

                case HttpStatusCode.BadRequest: // 400 - this is the status code thrown for validation errors
                    exception = new ServiceRequestFailureException(errorResponse, ServiceRequestFailureType.BadRequest);
                    break;

                case HttpStatusCode.NotFound:
                    exception = new ServiceRequestFailureException(errorResponse, ServiceRequestFailureType.ResourceNotFound);
                    break;

                default:
                    exception = new ServiceRequestFailureException(errorResponse, ServiceRequestFailureType.ErrorResponse);
                    break;
            }

            return exception;
        }

        /// <summary>
        /// The string from the helper is wrapped as text, and its content type is replaced with
        /// application/octet-stream.
        /// </summary>
        private StringContent CreateCompressedContent<T>(T requestContent)
        {
            return new StringContent(compressionHelper.GZipCompression(requestContent))
            {
                Headers =
                {
                    ContentType = new MediaTypeHeaderValue(BinaryMediaType)
                }
            };
        }

        /// <summary>
        /// Polls the stream about every 100 ms and reports the share read so far. It stops on
        /// cancellation, on reaching 100, or when the stream has been disposed.
        /// </summary>
        private void progressTracker(FileStream streamToTrack, CancellationToken cancellationToken)
        {
            int percentage = -1;
            int hundredPercentage = 100;
            while (!cancellationToken.IsCancellationRequested && percentage != hundredPercentage)
            {
                try
                {
                    // Rounds up, so any progress shows as at least 1. For example, 1 of 1000 bytes
                    // gives 0.1%, reported as 1. Short of the end it is held at 99, so 999 of 1000
                    // bytes is reported as 99. Only a fully read stream reports 100, which ends the
                    // loop and raises completed, before the server has replied.
                    percentage = Math.Min((int)Math.Ceiling((double)streamToTrack.Position / streamToTrack.Length * 100), streamToTrack.Position < streamToTrack.Length ? hundredPercentage - 1 : hundredPercentage);
                    this.RaiseUploadInProgressEvent(new ProgressChangedEvent { Percentage = percentage, ReceivedBytes = streamToTrack.Position, TotalBytes = streamToTrack.Length });
                    Thread.Sleep(100);
                }
                catch (ObjectDisposedException)
                {
                    // Disposal by UploadAsync's using block ends polling quietly. The completed
                    // event then fires only if 100 had already been reached.
                    break;
                }
            }

            // only if the upload is completed then raise the completed event
            if (percentage == hundredPercentage)
            {
                this.RaiseUploadCompletedEvent(new ProgressChangedEvent { Percentage = hundredPercentage });
            }
        }

        private void RaiseUploadCompletedEvent(ProgressChangedEvent info)
        {
            UploadCompleted?.Invoke(this, info);
        }

        private void RaiseUploadInProgressEvent(ProgressChangedEvent info)
        {
            UploadProgressChanged?.Invoke(this, info);
        }

        private void RaiseUploadCancelledEvent(ProgressChangedEvent info)
        {
            UploadCancelled?.Invoke(this, info);
        }

        public void Dispose()
        {
            Dispose(true);
            // Suppress finalization.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The flag makes repeated calls no-ops, so the HttpClient is disposed exactly once.
        /// </summary>
        protected virtual void Dispose(bool isDisposing)
        {
            if (!this.isDisposed)
            {
                this.client.Dispose();
                this.isDisposed = true;
            }
        }
    }
}
