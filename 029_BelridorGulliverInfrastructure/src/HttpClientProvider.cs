/*
 * Wraps a single HttpClient to send GET, POST, PUT and DELETE requests, and to stream a file
 * download to disk while raising progress, completion and cancellation events. Request bodies are
 * serialized to JSON and responses are deserialized into the caller's type. The constructors chain
 * down to one that builds the handler, with revocation checking and an optional proxy from
 * configuration. The other constructors then add the timeout, base address and serializer choice.
 * Every REST method builds an HttpRequestMessage, copies the caller's headers onto it and hands it
 * to ProcessRequest, which sends it, wraps failures in ServiceRequestFailureException and
 * deserializes the body. The instance owns the client and Dispose releases it.
 */
using Microsoft.Extensions.Logging;
namespace Belridor.Gulliver.Infrastructure
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Net;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Runtime.Serialization.Json;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;

    using Belridor.Gulliver.CoreInfrastructure.Logging;
    using Belridor.Gulliver.Infrastructure.Configuration;
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;

    using Newtonsoft.Json;

    /// <summary>
    /// HttpClientProvider: A class that provides a simple http client interface to access REST ful API.
    /// </summary>
    [BelridorLogging]
    public class HttpClientProvider : IRestClientProvider, IDisposable
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }

        #region Fields
        /// <summary>
        /// Defines Request Media Type as JSON
        /// </summary>
        private const string RequestMediaType = "application/json";

        /// <summary>
        /// The HttpClient instance to provide RESTful API interface
        /// </summary>
        private HttpClient client;

        /// <summary>
        /// Flag to check whether the class is getting disposed
        /// </summary>
        private bool isDisposed;

        /// <summary>
        /// Defines the serializer to use use default serializer(if set to true else the use dataContractSerialzier).
        /// </summary>
        private readonly bool useDataContractJSONSeralizer;

        /// <summary>
        /// The maximum percentage of operation completed
        /// </summary>
        private const int maxPercentage = 100;
        #endregion

        #region Public Events

        /// <summary>
        /// Event to indicate the download progress.
        /// </summary>
        public event EventHandler<ProgressChangedEvent> DownloadProgressEventHandler;

        /// <summary>
        /// Event to indicate the download completion status.
        /// </summary>
        public event EventHandler<ProgressChangedEvent> DownloadCompleteEventHandler;

        /// <summary>
        /// Event to indicate the download cancelled status.
        /// </summary>
        public event EventHandler<ProgressChangedEvent> DownloadCanceledEventHandler;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the HttpClientProvider class.
        /// </summary>
        public HttpClientProvider()
            : this(false)
        {
        }

        /// <summary>
        /// Initializes a new instance of the HttpClientProvider class.
        /// <param name="checkCertificateRevocationList">if set to <c>true</c> revocation status will be checked on the full certificate chain before accepting the certificate..</param>
        /// </summary>
        public HttpClientProvider(bool checkCertificateRevocationList)
        {
            //PDTOP-1484 - OWASP: API-Confidentiality
            HttpClientHandler handler = new HttpClientHandler {CheckCertificateRevocationList = checkCertificateRevocationList};
            // The proxy is set only when the shared configuration holds a non-blank address;
            // otherwise the handler keeps its default proxy behaviour. A malformed address makes
            // the Uri constructor throw, so construction fails.
            if (!string.IsNullOrWhiteSpace(GulliverConfiguration.Instance.ProxyServerAddress))
            {
                handler.UseProxy = true;
                handler.Proxy = new WebProxy { Address = new Uri(GulliverConfiguration.Instance.ProxyServerAddress) };
            }
            // The handler is handed to the HttpClient, which owns it from here on. Every other
            // constructor reaches this one first, so the client always exists before Timeout or
            // BaseAddress are assigned.
            this.client = new HttpClient(handler);
        }

        /// <summary>
        /// Initializes a new instance of the HttpClientProvider class.
        /// <param name="timeout">Time to wait before the request times out</param>
        /// </summary>
        public HttpClientProvider(int timeout)
            : this(timeout, false)
        {
        }

        /// <summary>
        /// Initializes a new instance of the HttpClientProvider class.
        /// <param name="timeout">Time to wait before the request times out</param>
        /// <param name="checkCertificateRevocationList">if set to <c>true</c> revocation status will be checked on the full certificate chain before accepting the certificate..</param>
        /// </summary>
        public HttpClientProvider(int timeout, bool checkCertificateRevocationList)
            : this(checkCertificateRevocationList)
        {
            // The integer is read as seconds, so a value of 20 gives a 20-second client timeout.
            this.Timeout = TimeSpan.FromSeconds(timeout);
        }
     
        /// <summary>
        /// Initializes a new instance of the HttpClientProvider class.
        /// </summary>
        /// <param name="baseAddress">Base address of Uri (i.e. http://127.0.0.1/) to use when sending requests</param>
        public HttpClientProvider(Uri baseAddress)
            : this(20)
        {
            // The chained constructor has already set a 20-second timeout, so this overload always
            // ends up with that timeout unless a constructor further down the chain replaces it.
            this.BaseAddress = baseAddress;
        }

        /// <summary>
        /// Initializes a new instance of the HttpClientProvider class.
        /// </summary>
        /// <param name="baseAddress">Base Address of Uri(i.e. http://127.0.0.1/) to use when sending requests</param>
        /// <param name="timeOut">Time to wait before the request timed out</param>
        public HttpClientProvider(Uri baseAddress, TimeSpan timeOut)
            : this(baseAddress)
        {
            // Replaces the 20-second timeout applied by the base-address constructor.
            this.Timeout = timeOut;
        }

        /// <summary>
        /// Initializes a new instance of the HttpClientProvider class.
        /// </summary>
        /// <param name="baseAddress">Base address of Uri (i.e. http://127.0.0.1/) to use when sending requests</param>
        /// <param name="useDataContractJSONSeralizer">Defines the serializer to use use default serializer(if set to true else the use dataContractSerialzier).</param>
        public HttpClientProvider(Uri baseAddress, bool useDataContractJSONSeralizer)
            : this(baseAddress)
        {
            // The field is readonly, so this choice holds for the instance's whole life. False
            // makes CreateStringContent and DeserializeResponseContent use Newtonsoft.Json; true
            // makes them use DataContractJsonSerializer.
            this.useDataContractJSONSeralizer = useDataContractJSONSeralizer;
        }

        /// <summary>
        /// Initializes a new instance of the HttpClientProvider class.
        /// </summary>
        /// <param name="baseAddress">Base Address of Uri(i.e. http://127.0.0.1/) to use when sending requests</param>
        /// <param name="timeOut">Time to wait before the request timed out</param>
        /// <param name="useDataContractJSONSeralizer">Defines the serializer to use use default serializer(if set to true else the use dataContractSerialzier).</param>
        public HttpClientProvider(Uri baseAddress, TimeSpan timeOut, bool useDataContractJSONSeralizer)
            : this(baseAddress, timeOut)
        {
            // Applies the same serializer switch after the chained constructors have set the base
            // address and timeout.
            this.useDataContractJSONSeralizer = useDataContractJSONSeralizer;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets an Uri that represents the base address for RESTful API calls.
        /// </summary>
        /// <returns>Uri that represents the base address</returns>
        public Uri BaseAddress
        {
            // Reads and writes go straight through to the HttpClient. The private setter is only
            // called from constructors, before any request has been sent, which is when HttpClient
            // accepts changes to these values.
            get { return this.client.BaseAddress; }
            private set { this.client.BaseAddress = value; }
        }

        /// <summary>
        /// Gets the time to wait before the request times out.
        /// </summary>
        /// <value>Timeout value</value>
        public TimeSpan Timeout
        {
            // A request that runs longer than this is cancelled by HttpClient and surfaces as
            // TaskCanceledException, which ProcessRequest turns into a
            // ServiceRequestFailureException.
            get { return this.client.Timeout; }
            private set { this.client.Timeout = value; }
        }

        #endregion


        #region Public Methods

        /// <summary>
        /// Sends a GET request to the specified Uri as an asynchronous operation.
        /// </summary>
        /// <param name="uri">The Uri to download the file.</param>
        /// <param name="cancellationToken">The cancellation token to cancel the operation </param>
        /// <returns>Task to resolve the request for the resource identified by the uri</returns> 
        public async Task DownLoadFileAsync(string uri, CancellationToken cancellationToken, string tempFileName)
        {
            // Holds the last computed progress as a double. It stays 0 when no progress handler is
            // subscribed, and that decides the completion check after the loop.
            double percentage = 0.0;
            // ResponseHeadersRead returns as soon as the headers arrive, so the body can be read
            // in chunks below instead of being buffered whole in memory.
            var response = await this.client.GetAsync(uri, HttpCompletionOption.ResponseHeadersRead, cancellationToken);

            // This status check sits before the try block, so its exception is not logged here and
            // is never turned into a cancelled event.
            if (!response.IsSuccessStatusCode)
            {
                response.Dispose();
                throw new DownloadFileException($"Downloading failed. The request to read {uri} returned with HTTP status code {response.StatusCode}");
            }

            // Null when the server sends no Content-Length header.
            long? total = response.Content.Headers.ContentLength;

            long totalRead = 0L;
            byte[] buffer = new byte[4096];

            // Percentages can't be computed without a total. So when a progress handler is
            // subscribed and the length is unknown, the method logs and returns without creating
            // the file or raising any event. With no progress handler, the download goes ahead
            // whatever the length.
            if (this.DownloadProgressEventHandler != null && !total.HasValue)
            {
                Log.LogInformation("ContentLength for {Uri} is null", uri);
                response.Dispose();
                return;
            }

            try
            {
                using (var stream = await response.Content.ReadAsStreamAsync())
                {
                    // FileMode.Create overwrites any existing file at the path, and FileShare.None
                    // keeps other handles out while writing. The last argument opens the file for
                    // asynchronous I/O to match the WriteAsync calls.
                    using (var fileStream = new FileStream(tempFileName, FileMode.Create, FileAccess.Write, System.IO.FileShare.None, 4096, true))
                    {
                        int result;
                        Task<int> task;

                        do
                        {
                            // Checked before each chunk so that a cancellation requested between
                            // reads stops the loop. The resulting OperationCanceledException is
                            // handled by the catch below.
                            cancellationToken.ThrowIfCancellationRequested();
                            task = stream.ReadAsync(buffer, 0, buffer.Length, cancellationToken);

                            // Races the read against a 10-second delay. The delay uses the same
                            // token, so cancelling also ends the wait.
                            var timeoutTask = Task.Delay(10000, cancellationToken);
                            // When the delay finishes first, the download only fails if the
                            // connectivity check reports no internet. Otherwise execution falls
                            // through and waits for the read with no further time limit.
                            if (await Task.WhenAny(task, timeoutTask) == timeoutTask)
                            {
                                // timeout logic
                                if (!RemoteServiceUtilities.IsconnectedToInternet)
                                {
                                    Log.LogInformation("Http Request exception encountered on URI {Uri} due to no internet connection.", uri);
                                    throw new DownloadFileException("Internet not available");
                                }
                            }

                            // The read has usually finished by now. If the delay won and the
                            // connectivity check passed, the await waits here for the read. A
                            // cancelled read surfaces as OperationCanceledException, and any other
                            // failed read is logged and rethrown by the general catch.
                            result = await task;
                            // A zero-byte read marks the end of the stream and ends the loop.
                            if (result > 0)
                            {
                                await fileStream.WriteAsync(buffer, 0, result, cancellationToken);

                                totalRead += result;

                                if (this.DownloadProgressEventHandler != null)
                                {   
                                    // Example: with a total of 10000 bytes and reads of 4096, 4096
                                    // and 1808, the handler receives 41, 82 and 100, because
                                    // Convert.ToInt32 rounds 40.96 and 81.92. The double is
                                    // exactly 100 only when totalRead equals the total.
                                    percentage = ((totalRead * 1d) / ((total.Value) * 1d)) * 100;
                                    this.RaiseProgress(new ProgressChangedEvent { Status = DownloadingStatus.Downloading, ReceivedBytes = totalRead, TotalBytes = total.Value, Percentage = Convert.ToInt32(percentage) });
                                }
                            }
                        }
                        while (result > 0);
                    }
                }

                // Completion is raised when the last computed percentage is exactly 100, or when
                // every announced byte was received. Without a progress handler the percentage
                // stays 0, so the byte count decides.
                if (percentage ==  maxPercentage || (total.HasValue && totalRead == total.Value))
                {
                    this.RaiseDownLoadCompleted(new ProgressChangedEvent { Status = DownloadingStatus.Downloaded });
                }
                else if (!cancellationToken.IsCancellationRequested && total.HasValue && total != totalRead)
                {
                    // Reached when the byte count differs from the announced length and no
                    // cancellation was requested. With no Content-Length this check is skipped,
                    // and the download ends without any event.
                    throw new DownloadFileException("File is partially downloaded ");
                }
            }
            catch (OperationCanceledException)
            {
                // When someone listens, cancellation is reported through the event and not
                // rethrown; otherwise it goes back to the caller. In both cases the bytes written
                // so far stay in the file.
                if (this.DownloadCanceledEventHandler != null)
                {
                    this.RaiseDownloadCancelled(new ProgressChangedEvent { Status = DownloadingStatus.Canceled });
                }
                else
                {
                    throw;
                }
            }
            catch (Exception ex)
            {
                // Every other exception, including the DownloadFileException raised inside the
                // try, is logged and rethrown unchanged.
                Log.LogError(ex);
                throw;
            }
            finally
            {
                response.Dispose();
            }
        }

        /// <summary>
        /// Sends a GET request to the specified Uri as an asynchronous operation.
        /// </summary>
        /// <returns> TResponse content returned back from the request</returns>
        public async Task<TResponse> GetAsync<TResponse>(string uri, CancellationToken cancellationToken)
        {
            // Passes an empty header dictionary so that both GET overloads share one
            // request-building path.
            var requestHeaders = GetEmptyRequestHeaders();
            return await this.GetAsync<TResponse>(uri, requestHeaders, cancellationToken);
        }

        /// <summary>
        /// Sends a GET request to the specified Uri with support for passing HTTP request headers.
        /// </summary>
        /// <typeparam name="TResponse">Expected Response Type of the REST ful request</typeparam>
        /// <param name="uri">URI pointing to the resources</param>
        /// <param name="requestHeaders">collection of key value pairs added to the request headers</param>
        /// <returns> TResponse content returned back from the request</returns>
        public async Task<TResponse> GetAsync<TResponse>(string uri, IDictionary<string, string> requestHeaders, CancellationToken cancellationToken = default)
        {
            // The await is inside the using block, so the request message is disposed only after
            // ProcessRequest has finished with it.
            using (var request = new HttpRequestMessage(HttpMethod.Get, uri))
            {
                foreach (KeyValuePair<string, string> requestHeader in requestHeaders)
                {
                    // HttpRequestHeaders.Add validates each pair and throws for content headers
                    // such as Content-Type, so those can't be passed in this dictionary. The
                    // body's content type comes from CreateStringContent instead.
                    request.Headers.Add(requestHeader.Key, requestHeader.Value);
                }

                return await this.ProcessRequest<TResponse>(request, cancellationToken);
            }
        }

        /// <summary>
        /// Sends a POST request to the specified Uri as an asynchronous operation.
        /// </summary>
        /// <typeparam name="TRequest">The request content.</typeparam>
        /// <typeparam name="TResponse">Expected Response Type of the REST ful request</typeparam>
        /// <param name="uri">URI pointing to the resources</param>
        /// <param name="requestContent">serialized content to provide while creating the resource</param>
        /// <returns> TResponse content returned back from the request</returns>
        public async Task<TResponse> PostAsync<TRequest, TResponse>(string uri, TRequest requestContent, CancellationToken cancellationToken = default)
        {
            // Uses the same empty-header delegation as the GET overload.
            var requestHeaders = GetEmptyRequestHeaders();
            return await PostAsync<TRequest, TResponse>(uri, requestContent, requestHeaders, cancellationToken);
        }

        /// <summary>
        /// Sends a POST request to the specified Uri as an asynchronous operation.
        /// Support for passing HTTP request headers.
        /// </summary>
        /// <typeparam name="TRequest">The request content.</typeparam>
        /// <typeparam name="TResponse">Expected Response Type of the REST ful request</typeparam>
        /// <param name="uri">URI pointing to the resources</param>
        /// <param name="requestContent">serialized content to provide while creating the resource</param>
        /// <param name="requestHeaders">collection of key value pairs added to the request headers</param>
        /// <returns> TResponse content returned back from the request</returns>
        public async Task<TResponse> PostAsync<TRequest, TResponse>(string uri, TRequest requestContent, IDictionary<string, string> requestHeaders, CancellationToken cancellationToken = default)
        {
            using (var request = new HttpRequestMessage(HttpMethod.Post, uri))
            {
                // The body is serialized before the headers are added, using the serializer chosen
                // at construction.
                request.Content = await CreateStringContent(requestContent);

                foreach (KeyValuePair<string, string> requestHeader in requestHeaders)
                {
                    request.Headers.Add(requestHeader.Key, requestHeader.Value);
                }

                return await ProcessRequest<TResponse>(request, cancellationToken);
            }
        }

        /// <summary>
        /// Sends a POST request to the specified Uri as an asynchronous operation.
        /// Support for passing form variables as a collection of key value pairs.
        /// </summary>
        /// <typeparam name="TResponse">Expected Response Type of the REST ful request</typeparam>
        /// <param name="uri">URI pointing to the resources</param>
        /// <param name="nameValueCollection">name value pair collection to be added to the request body</param>
        /// <returns> TResponse content returned back from the request</returns>
        public async Task<TResponse> PostAsync<TResponse>(string uri, IEnumerable<KeyValuePair<string, string>> nameValueCollection, CancellationToken cancellationToken)
        {
            using (var request = new HttpRequestMessage(HttpMethod.Post, uri))
            {
                // Encodes the pairs as application/x-www-form-urlencoded and bypasses both JSON
                // serializers. Only the response goes through deserialization.
                request.Content = new FormUrlEncodedContent(nameValueCollection);

                return await ProcessRequest<TResponse>(request, cancellationToken);
            }
        }

        /// <summary>
        /// Sends a PUT request to the specified Uri as an asynchronous operation.
        /// </summary>
        /// <typeparam name="TResponse">Expected Response Type of the REST ful request</typeparam>
        /// <param name="uri">URI pointing to the resources</param>
        /// <param name="requestHeaders">collection of key value pairs added to the request headers</param>
        /// <returns> TResponse content returned back from the request</returns>
        public async Task<TResponse> PutAsync<TResponse>(string uri, IDictionary<string, string> requestHeaders, CancellationToken cancellationToken)
        {
            // This PUT carries no body, only the given headers, yet the response is still
            // deserialized into TResponse.
            using (var request = new HttpRequestMessage(HttpMethod.Put, uri))
            {
                foreach (KeyValuePair<string, string> requestHeader in requestHeaders)
                {
                    request.Headers.Add(requestHeader.Key, requestHeader.Value);
                }

                return await this.ProcessRequest<TResponse>(request, cancellationToken);
            }
        }

        /// <summary>
        /// Sends a PUT request to the specified Uri as an asynchronous operation.
        /// </summary>
        /// <typeparam name="TRequest">The request content.</typeparam>
        /// <typeparam name="TResponse">Expected Response Type of the REST ful request</typeparam>
        /// <param name="uri">URI pointing to the resources</param>
        /// <param name="requestContent">serialized content to provide while updating the resource</param>
        /// <param name="requestHeaders">collection of key value pairs added to the request headers</param>
        /// <returns> TResponse content returned back from the request</returns>
        public async Task<TResponse> PutAsync<TRequest, TResponse>(string uri, TRequest requestContent, IDictionary<string, string> requestHeaders, CancellationToken cancellationToken)
        {
            using (var request = new HttpRequestMessage(HttpMethod.Put, uri))
            {
                // The body is built the same way as for POST, as UTF-8 JSON with the instance's
                // serializer.
                request.Content = await CreateStringContent(requestContent);

                foreach (KeyValuePair<string, string> requestHeader in requestHeaders)
                {
                    request.Headers.Add(requestHeader.Key, requestHeader.Value);
                }

                return await ProcessRequest<TResponse>(request, cancellationToken);
            }
        }

        /// <summary>
        /// Sends a DELETe request to the specified Uri as an asynchronous operation.
        /// </summary>
        /// <typeparam name="TResponse">Expected Response Type of the REST ful request</typeparam>
        /// <param name="uri">URI pointing to the resources</param>
        /// <param name="requestHeaders">collection of key value pairs added to the request headers</param>
        /// <returns> TResponse content returned back from the request</returns>
        public async Task<TResponse> DeleteAsync<TResponse>(string uri, IDictionary<string, string> requestHeaders, CancellationToken cancellationToken)
        {
            // This DELETE has no body; the response is still deserialized into TResponse.
            using (var request = new HttpRequestMessage(HttpMethod.Delete, uri))
            {
                foreach (KeyValuePair<string, string> requestHeader in requestHeaders)
                {
                    request.Headers.Add(requestHeader.Key, requestHeader.Value);
                }

                return await this.ProcessRequest<TResponse>(request, cancellationToken);
            }
        }

        /// <summary>
        /// Sends a DELETe request to the specified Uri as an asynchronous operation.
        /// </summary>
        /// <typeparam name="TRequest">The request content.</typeparam>
        /// <typeparam name="TResponse">Expected Response Type of the REST ful request</typeparam>
        /// <param name="uri">URI pointing to the resources</param>
        /// <param name="requestContent">serialized content to provide while updating the resource</param>
        /// <param name="requestHeaders">collection of key value pairs added to the request headers</param>
        /// <returns> TResponse content returned back from the request</returns>
        public async Task<TResponse> DeleteAsync<TRequest, TResponse>(string uri, TRequest requestContent, IDictionary<string, string> requestHeaders, CancellationToken cancellationToken)
        {
            using (var request = new HttpRequestMessage(HttpMethod.Delete, uri))
            {
                // Unlike the header-only overload, this DELETE carries a JSON body built the same
                // way as POST and PUT bodies.
                request.Content = await CreateStringContent(requestContent);

                foreach (KeyValuePair<string, string> requestHeader in requestHeaders)
                {
                    request.Headers.Add(requestHeader.Key, requestHeader.Value);
                }

                return await ProcessRequest<TResponse>(request, cancellationToken);
            }
        }

        #endregion 

        #region Private methods

        /// <summary>
        /// Every REST method sends through here. A non-success status becomes
        /// ServiceRequestFailureException carrying the response body and status code. Transport
        /// failures become the same exception with a failure type, and success returns the
        /// deserialized body. The response is disposed only after its content has been read.
        /// </summary>
        private async Task<TResponse> ProcessRequest<TResponse>(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            try
            {
                using (var response = await this.client.SendAsync(request, cancellationToken))
                {
                    if (!response.IsSuccessStatusCode)
                    {
                        // The log gets only the URI, status code and reason phrase; the response
                        // body goes into the exception instead.
                        string errorLog = string.Format("Http Request {0} failed.\nStatus code: {1}, ReasonPhrase: {2}", request.RequestUri, response.StatusCode, response.ReasonPhrase);
                        Log.LogError("{ErrorLog}", errorLog);
                        // The error body is read before the response is disposed, so the caller
                        // receives the server's own message text.
                        throw new ServiceRequestFailureException(await response.Content.ReadAsStringAsync(), ServiceRequestFailureType.ErrorResponse, response.StatusCode);
                    }

                    return await this.DeserializeResponseContent<TResponse>(response);
                }
            }
            catch (HttpRequestException ex)
            {
                Log.LogError(ex);
                // Connection-level failures such as name resolution or refused connections arrive
                // as HttpRequestException and are wrapped with the original kept as inner
                // exception.
                throw new ServiceRequestFailureException(ex.Message, ServiceRequestFailureType.HttpRequestException, ex);
            }
            catch (System.Net.Sockets.SocketException ex)
            {
                Log.LogError(ex);
                throw new ServiceRequestFailureException(ex.Message, ServiceRequestFailureType.SocketException, ex);
            }
            catch (TaskCanceledException ex)
            {
                // HttpClient reports both its own timeout and a cancelled token as
                // TaskCanceledException. Both are wrapped with the SocketException failure type,
                // so callers can't tell them apart by that type alone.
                Log.LogError(ex);
                throw new ServiceRequestFailureException(ex.Message, ServiceRequestFailureType.SocketException, ex);
            }
            catch (Exception ex)
            {
                // Anything else, such as a deserialization error, is logged and rethrown as is.
                Log.LogError(ex);
                throw;
            }
        }

        /// <summary>
        /// Both branches return the same UTF-8 application/json StringContent, so callers don't
        /// depend on which serializer the constructor chose.
        /// </summary>
        private async Task<StringContent> CreateStringContent<TRequest>(TRequest requestContent)
        {
            if (!this.useDataContractJSONSeralizer)
            {
                // Serializing on a thread pool thread , to prevent blocking the main thread for large payload object.
                return new StringContent(await Task.Factory.StartNew<string>(() => { return JsonConvert.SerializeObject(requestContent); }), Encoding.UTF8, RequestMediaType);
            }
            else
            {
                // DataContract serializer is expensive and has performance issue when dealing with few MB of data.
                string contentString;
                // DataContractJsonSerializer writes to a stream, so the object is written into
                // memory, rewound and read back as a string.
                using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream())
                {
                    var dcs = new DataContractJsonSerializer(typeof(TRequest));
                    dcs.WriteObject(memoryStream, requestContent);
                    // WriteObject leaves the position at the end of the stream; without the
                    // rewind, ReadToEnd would return an empty string.
                    memoryStream.Position = 0;
                    using (var reader = new System.IO.StreamReader(memoryStream))
                    {
                        contentString = reader.ReadToEnd();
                    }
                }

                return new StringContent(contentString, Encoding.UTF8, RequestMediaType);
            }
        }

        #pragma warning disable 1998
        /// <summary>
        /// Reads the whole body as a string first, then deserializes it with the same serializer
        /// choice as CreateStringContent. Requests and responses therefore follow one format per
        /// instance.
        /// </summary>
        private async Task<TResponse> DeserializeResponseContent<TResponse>(HttpResponseMessage response)
        {
            TResponse result;
            string jsonContent = await response.Content.ReadAsStringAsync();
            if (!this.useDataContractJSONSeralizer)
            {
                // Deserializing on a thread pool thread , to prevent blocking the main thread for large payload object.
                result = await Task.Factory.StartNew<TResponse>(() =>
                {
                    return JsonConvert.DeserializeObject<TResponse>(jsonContent);
                });
            }
            else
            {
                // The string is turned back into UTF-8 bytes because DataContractJsonSerializer
                // reads only from a stream.
                using (System.IO.MemoryStream ms = new System.IO.MemoryStream(Encoding.UTF8.GetBytes(jsonContent)))
                {
                    DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(TResponse));
                    ms.Position = 0;
                    // ReadObject returns object, so the cast throws if the payload maps to a type
                    // that isn't compatible with TResponse.
                    result = (TResponse)serializer.ReadObject(ms);
                }   
            }

            return result;
        }
        #pragma warning restore 1998

        /// <summary>
        /// Returns a new dictionary on every call, so no header state is shared between requests.
        /// </summary>
        private static Dictionary<string, string> GetEmptyRequestHeaders()
        {
            return new Dictionary<string, string>();
        }

        /// <summary>
        /// The handler runs synchronously on the thread executing the download loop, so a slow
        /// handler slows the download.
        /// </summary>
        private void RaiseProgress(ProgressChangedEvent info)
        {
            if (this.DownloadProgressEventHandler != null)
            {
                this.DownloadProgressEventHandler(this, info);
            }
        }

        private void RaiseDownLoadCompleted(ProgressChangedEvent info)
        {
            if (this.DownloadCompleteEventHandler != null)
            {
                this.DownloadCompleteEventHandler(this, info);
            }
        }

        private void RaiseDownloadCancelled(ProgressChangedEvent info)
        {
            if (this.DownloadCanceledEventHandler != null)
            {
                this.DownloadCanceledEventHandler(this, info);
            }
        }

        #endregion


        #region IDisposable Pattern Implementation

        /// <summary>
        /// Disposes off the managed and unmanaged resources used.
        /// </summary>
        public void Dispose()
        {
            // Dispose of unmanaged resources.
            this.Dispose(true);

            // Suppress finalization.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Called by the base class Dispose method to clear resources
        /// </summary>
        /// <param name="isDisposing">Flag to check whether the method is called from Dispose method
        /// <c>true</c> if called from Dispose else <c>false</c> - called from destructor</param>
        protected virtual void Dispose(bool isDisposing)
        {
            // The flag makes repeated Dispose calls do nothing. Only the HttpClient is released,
            // and with it the handler it owns; event subscriptions stay in place.
            if (!this.isDisposed)
            {
                this.client.Dispose();
                this.isDisposed = true;
            }
        }

        #endregion
    }
}
