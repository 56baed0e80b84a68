/*
 * Sends requests to a processor through a swappable communication client and matches incoming
 * replies to the one request in flight by URL. A sender takes the send lock, records the expected
 * URL, sends with up to three delayed resends, then waits on a pending task, which the response
 * handler resets once a reply with that URL arrives; other replies are raised through
 * ResponseReceived. If the wait times out and the client is missing or disconnected, the client
 * manager supplies a new client and the request is sent once more. An optional loop pings the
 * processor every minute and is restarted whenever the client is swapped.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.Utilities;
using Microsoft.Extensions.Logging;
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace Belridor.Services.Core.LAPFramework
{
    [BelridorLogging]
    public class LeapCommunicationManager : IDisposable, ILeapRequestSender
    {
        public delegate void ResponseReceivedEventHandler(LeapCommandResponse response);

        /// <summary>
        /// Capacity one; LockAsync waits on it before every request exchange, so at most one
        /// exchange holds it at a time.
        /// </summary>
        readonly SemaphoreSlim sendRequestSemaphore = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Same pattern for incoming replies: LockAsync waits on it before a reply is handled. Both
        /// semaphores are disposed in Dispose, after which waiting on them throws
        /// ObjectDisposedException.
        /// </summary>
        readonly SemaphoreSlim responseReceivedSemaphore = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Set only by the constructors that take it; when true, a ping loop runs and is restarted
        /// each time the client is replaced.
        /// </summary>
        private readonly bool keepConnectionAlive;
        /// <summary>
        /// Raw text of the last reply whose URL matched expectedResponseUrl; written by the
        /// response handler and parsed by the sender after its wait succeeds.
        /// </summary>
        private string responseString = string.Empty;
        /// <summary>
        /// URL of the request currently waiting for a reply. It is empty while no request is in
        /// flight, so any reply with a non-empty URL is then routed to ResponseReceived.
        /// </summary>
        private string expectedResponseUrl = string.Empty;
        /// <summary>
        /// Default reply wait in milliseconds, read from configuration when the instance is
        /// created.
        /// </summary>
        private int ResponseWaitTimeout = GulliverConfiguration.Instance.LeapCommunicationResponseWaitTimeout;
        /// <summary>
        /// First delay before a resend in SendRequest; it is doubled after each failed attempt.
        /// </summary>
        private readonly int RequestResendTimeout = 2000;
        private ICommunicationClient communicationClient;
        private readonly IClientManager clientManager;
        /// <summary>
        /// Monitor shared by ReconnectToClient and Dispose, so a client swap and disposal never
        /// interleave.
        /// </summary>
        private readonly object resetCommunicationlock = new object();
        /// <summary>
        /// Chooses which GetCommunicationClient overload ReconnectToClient calls; it is set only by
        /// the constructors that take a client type.
        /// </summary>
        private readonly CommunicationClientType clientType;
        private bool isDisposed;
        private static ILogger<LeapCommunicationManager> Log => BelridorLogging<LeapCommunicationManager>.Log;

        /// <summary>
        /// Pending tasks created by SetupPendingTasks and completed at once. LockAsync returns
        /// their Use handles, and the ResponseReceived accessors lock on responseReceivedLocker.
        /// </summary>
        private IPendingTask responseReceivedLocker;
        private IPendingTask sendRequestLocker;

        /// <summary>
        /// Created on the constructing thread's dispatcher; a WorkSequencer init value replaces it
        /// and rebuilds the pending tasks.
        /// </summary>
        IWorkSequencer workSequencer = OperatingSystem.IsWindows() ? CreateDispatcherWorkSequencer() : null;

        /// <summary>
        /// The WPF Dispatcher exists on Windows only; elsewhere a WorkSequencer must be handed in.
        /// Kept out of line so that the constructors compile where WindowsBase is absent.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static IWorkSequencer CreateDispatcherWorkSequencer() => new DefaultWorkSequencer(Dispatcher.CurrentDispatcher);
        /// <summary>
        /// Pending task a sender awaits for its reply; SetupPendingTasks leaves it incomplete, and
        /// the response handler resets it when a matching reply arrives.
        /// </summary>
        private IPendingTask responseWaitHandle;

        /// <summary>
        /// Cancels the ping loop; StopPing cancels, disposes and clears it, while RestartPing and
        /// StartPing create fresh ones.
        /// </summary>
        private CancellationTokenSource cancellationToken;
        private Task pingTask;
        /// <summary>
        /// Resend limit after the first refused send. With the default 2000 ms the waits are 2000,
        /// 4000 and 8000 ms, 14 s in all.
        /// </summary>
        private const int MaxRequestResendAttempts = 3;
        private const int ResendTimeoutMultiplyFactor = 2;
        /// <summary>
        /// How long Dispose waits for the ping task before disposing it.
        /// </summary>
        private const int WaitForPingTaskTimeout = 3000;

        /// <summary>
        /// 60 000 ms between pings, half of ProcessorIdleConnectionTimeout (120 000 ms).
        /// </summary>
        public const int PingInterval = 60 * 1000;
        public const int ProcessorIdleConnectionTimeout = 2 * 60 * 1000;
        public bool IsConnected => communicationClient?.IsConnected == true;

        /// <summary>
        /// True only when the current client is the MQTT type; false when there is no client.
        /// </summary>
        public bool IsRemoteConnection => communicationClient?.CommunicationClientType == CommunicationClientType.MQTTCommunicationClient;

        private event ResponseReceivedEventHandler receivedHandler;

        /// <summary>
        /// Handlers are combined and removed under a lock on responseReceivedLocker;
        /// OnCommandReceived invokes them for replies that are not the one a sender awaits.
        /// </summary>
        public event ResponseReceivedEventHandler ResponseReceived
        {
            add
            {
                lock (this.responseReceivedLocker)
                {
                    this.receivedHandler = (ResponseReceivedEventHandler)Delegate.Combine(this.receivedHandler, value);
                }
            }
            remove
            {
                lock (this.responseReceivedLocker)
                {
                    this.receivedHandler = (ResponseReceivedEventHandler)Delegate.Remove(this.receivedHandler, value);
                }
            }
        }

        /// <summary>
        /// This event is triggered before the processor for a request is reconnected.
        /// </summary>
        public event Action<LeapCommandRequest> ProcessorReconnectEvent;

        /// <summary>
        /// Init-only. Object initializers run after the constructor, so setting this discards the
        /// pending tasks the constructor created and makes new ones on this sequencer.
        /// </summary>
        public IWorkSequencer WorkSequencer
        {
            get { return workSequencer; }
            init
            {
                workSequencer = value;
                SetupPendingTasks();
            }
        }

        /// <summary>
        /// SetupPendingTasks runs before the first client is attached, so a reply arriving at once
        /// finds the lockers in place.
        /// </summary>
        public LeapCommunicationManager(IClientManager clientManager)
        {
            this.clientManager = clientManager;
            SetupPendingTasks();
            this.UpdateCommunicationClient(clientManager.GetCommunicationClient());
        }

        /// <summary>
        /// The chained constructor attaches the client while keepConnectionAlive is still false, so
        /// no ping starts there; the ping is started here once the flag is set.
        /// </summary>
        public LeapCommunicationManager(IClientManager clientManager, bool keepConnectionAlive, [CallerFilePath] string callerFilePath = "") : this(clientManager)
        {
            Log.LogDebug("LeapCommunicationManager:{HashCode} is created by {CallerFile}", GetHashCode(), Path.GetFileNameWithoutExtension(callerFilePath));
            this.keepConnectionAlive = keepConnectionAlive;
            if (keepConnectionAlive) StartPing();
        }

        /// <summary>
        /// tcpCommunicationTimeout reaches the client manager only for this first client;
        /// reconnects ask for the client type without it.
        /// </summary>
        public LeapCommunicationManager(IClientManager clientManager, CommunicationClientType clientType, int? tcpCommunicationTimeout = null)
        {
            this.clientManager = clientManager;
            SetupPendingTasks();
            this.clientType = clientType;

            this.UpdateCommunicationClient(clientManager.GetCommunicationClient(clientType, tcpCommunicationTimeout));
        }

        // This constructor will take communication client which can be tcp or mqtt, see the CommunicationClientType argument
        public LeapCommunicationManager(IClientManager clientManager, CommunicationClientType clientType, bool keepConnectionAlive, [CallerFilePath] string callerFilePath = "") :
            this(clientManager, clientType)
        {
            Log.LogDebug("LeapCommunicationManager:{HashCode} is created by {CallerFile}", GetHashCode(), Path.GetFileNameWithoutExtension(callerFilePath));
            this.keepConnectionAlive = keepConnectionAlive;
            if (keepConnectionAlive) StartPing();
        }

        /// <summary>
        /// Wraps a given client with no client manager, so ReconnectToClient leaves the client
        /// unchanged. The client is attached before SetupPendingTasks runs.
        /// </summary>
        public LeapCommunicationManager(ICommunicationClient communicationClient, int requestResendTimeout = 2000)
        {
            UpdateCommunicationClient(communicationClient);
            this.SetupPendingTasks();
            this.RequestResendTimeout = requestResendTimeout;
        }

        /// <summary>
        /// Waits the configured ResponseWaitTimeout.
        /// </summary>
        public T SendRequestAndGetBackResponse<T>(LeapCommandRequest request) where T : LeapCommandResponse
        {
            return SendRequestAndGetBackResponse<T>(request, ResponseWaitTimeout);
        }

        /// <summary>
        /// Blocks on the async path with .Result. It returns null when the send fails, when the
        /// wait times out with no successful retry, or when an error is logged.
        /// </summary>
        public T SendRequestAndGetBackResponse<T>(LeapCommandRequest request, int responseWaitTimeOut) where T : LeapCommandResponse
        {
            return SendRequestAndGetBackResponseAsync<T>(request, responseWaitTimeOut).Result;
        }

        public LeapCommandResponse SendRequestAndGetBackResponse(LeapCommandRequest request)
        {
            return SendRequestAndGetBackResponseAsync(request).Result;
        }

        public Task<T> SendRequestAndGetBackResponseAsync<T>(LeapCommandRequest request, int responseWaitTimeOut) where T : LeapCommandResponse
        {
            return SendRequestAndGetBackResponseInternalAsync<T>(request, responseWaitTimeOut, ResponseParsingHelper.ParseResponse<T>);
        }

        /// <summary>
        /// Parses with the non-generic ParseResponse and waits the configured ResponseWaitTimeout.
        /// </summary>
        public Task<LeapCommandResponse> SendRequestAndGetBackResponseAsync(LeapCommandRequest request)
        {
            Func<string, LeapCommandResponse> responseParserHandler = (responseString) => ResponseParsingHelper.ParseResponse(responseString);
            return SendRequestAndGetBackResponseInternalAsync(request, ResponseWaitTimeout, responseParserHandler);
        }

        public T SendRequestAndGetBack2PartResponse<T>(LeapCommandRequest request, int responseWaitTimeOut, string statusToIgnore) where T : LeapCommandResponse
        {
            return SendRequestAndGetBack2PartResponseAsync<T>(request, responseWaitTimeOut, statusToIgnore).Result;
        }

        /// <summary>
        /// For requests answered in two parts: if the first reply's status code equals
        /// statusToIgnore, that reply is skipped. The next matching reply, awaited with the same
        /// timeout, is returned instead.
        /// </summary>
        public Task<T> SendRequestAndGetBack2PartResponseAsync<T>(LeapCommandRequest request, int responseWaitTimeOut, string statusToIgnore) where T : LeapCommandResponse
        {
            T responseParserHandler(string s) => ResponseParsingHelper.ParseResponse<T>(s);

            return SendRequestAndGetBackResponseInternalAsync<T>(request, responseWaitTimeOut, responseParserHandler, statusToIgnore);
        }

        /// <summary>
        /// Waits on the semaphore, then takes locker.Use(); when the caller's using block disposes
        /// the returned handle, the locker is completed and the semaphore released for the next.
        /// </summary>
        private async Task<IDisposable> LockAsync(SemaphoreSlim semaphore, IPendingTask locker)
        {
            await semaphore.WaitAsync();
            IDisposable use = locker.Use();
            return new DisposableHandle(() => { use.Dispose(); semaphore.Release(); });
        }

        private async Task<T> SendRequestAndGetBackResponseInternalAsync<T>(LeapCommandRequest request,
            int responseWaitTimeOut, Func<string, T> responseParserHandler, string statusToIgnore = null) where T : LeapCommandResponse
        {
            TimeSpan timeout = TimeSpan.FromMilliseconds(responseWaitTimeOut);
            T responseMessage = null;

            using (await LockAsync(sendRequestSemaphore, sendRequestLocker))
            {
                // After disposal the exchange is skipped and null is returned.
                if (isDisposed) return responseMessage;

                // Set before sending so the response handler can recognise the reply; cleared in
                // finally so later replies go to ResponseReceived.
                expectedResponseUrl = request.Header.Url;

                try
                {
                    // Taken before the send, so the wait is on the task that was current when the
                    // request left, even if the reply comes before the wait starts.
                    Task responseReceived = responseWaitHandle.Task;

                    // A failed send returns null at once, without waiting.
                    if (SendRequest(request))
                    {
                        // False when no matching reply arrives within the timeout.
                        bool responseHandled = await workSequencer.TryWaitAsync(responseReceived, timeout);

                        responseMessage = await GetResponseMessage(request, responseParserHandler, statusToIgnore, timeout, responseHandled);
                    }
                }
                catch (Exception e)
                {
                    // Any exception, including one from parsing, is logged, and null is returned.
                    Log.LogError(e, "LeapCommunicationManager: {HashCode} | Error while sending request to processor: {IPAddress} and waiting for response for URL: {ExpectedResponseUrl}",
                        GetHashCode(), communicationClient?.IPAddress, expectedResponseUrl);
                }
                finally
                {
                    expectedResponseUrl = string.Empty;
                }
            }

            return responseMessage;
        }

        /// <summary>
        /// Trace with statusToIgnore set to S: the first reply has status S, so a second wait
        /// starts. If a second reply arrives, it is parsed and returned. Otherwise the first-part
        /// message goes to RetryGetResponse, which returns it unchanged when the client is still
        /// connected.
        /// </summary>
        private async Task<T> GetResponseMessage<T>(LeapCommandRequest request, Func<string, T> responseParserHandler, string statusToIgnore, TimeSpan timeout, bool responseHandled) where T : LeapCommandResponse
        {
            T responseMessage = null;

            if (responseHandled)
            {
                responseMessage = responseParserHandler(responseString);

                // With statusToIgnore null, as in the one-part overloads, the first reply is
                // always the result.
                if (statusToIgnore != null
                        && responseMessage.Header.StatusCode != null
                        && responseMessage.Header.StatusCode == statusToIgnore)
                {
                    // Reads responseWaitHandle.Task again, after the handler's Reset for the first
                    // reply.
                    responseHandled = await workSequencer.TryWaitAsync(responseWaitHandle.Task, timeout);
                    if (responseHandled)
                    {
                        responseMessage = responseParserHandler(responseString);
                    }
                }
            }

            if (!responseHandled)
            {
                responseMessage = await RetryGetResponse(request, responseParserHandler, timeout, responseMessage);
            }

            return responseMessage;
        }

        /// <summary>
        /// Retries only when the client is missing or disconnected. A timeout on a live connection
        /// returns responseMessage as passed in: null, or the first part of a two-part reply.
        /// </summary>
        private async Task<T> RetryGetResponse<T>(LeapCommandRequest request, Func<string, T> responseParserHandler, TimeSpan timeout, T responseMessage) where T : LeapCommandResponse
        {
            Log.LogDebug("LeapCommunicationManager: {HashCode} | Timed out while waiting for response URL: {ExpectedResponseUrl} from processor: {IPAddress}",
                                 GetHashCode(), expectedResponseUrl, communicationClient?.IPAddress);

            if (communicationClient == null || communicationClient.IsConnected == false)
            {
                Log.LogDebug("LeapCommunicationManager: {HashCode} | Reconnecting to processor: {IPAddress} to retry request: {Request}", GetHashCode(), communicationClient?.IPAddress, request);

                // Listeners hear about the reconnect before the client is replaced.
                ProcessorReconnectEvent?.Invoke(request);
                ReconnectToClient();

                Task responseReceived = responseWaitHandle.Task;

                // Resends only if the new client is connected; SendRequest itself may reconnect
                // and resend up to three more times.
                bool responseReceivedAfterRetry =
                    communicationClient != null && communicationClient.IsConnected
                    && SendRequest(request);

                if (responseReceivedAfterRetry)
                {
                    responseReceivedAfterRetry = await workSequencer.TryWaitAsync(responseReceived, timeout);
                }

                if (responseReceivedAfterRetry)
                {
                    responseMessage = responseParserHandler(responseString);
                }
                else
                {
                    Log.LogDebug("LeapCommunicationManager: {HashCode} | Reconnection to processor: {IPAddress} failed.", GetHashCode(), communicationClient?.IPAddress);
                }
            }

            return responseMessage;
        }

        /// <summary>
        /// Sends without waiting for a reply and returns whether the client accepted the request.
        /// It reconnects first if needed. After a refused send it sleeps, reconnects and resends up
        /// to three times, stopping early when the reconnected client is still down. Exceptions are
        /// logged and give false.
        /// </summary>
        public bool SendRequest(LeapCommandRequest request)
        {
            bool sendRequestStatus = false;
            try
            {
                this.ReconnectToClientIfNotConnected(request);
                if (communicationClient != null && communicationClient.IsConnected)
                {
                    Log.LogDebug("LeapCommunicationManager: {HashCode} | Sending request with URL: {Url} to processor: {IPAddress}",
                                         GetHashCode(), request.Header.Url, communicationClient.IPAddress);
                    sendRequestStatus = communicationClient.SendRequest(request);
                    if (!sendRequestStatus)
                    {
                        // Giving only 3 attempts while sending the request because only if the request has not been sent after the current attempt.
                        int attempt = 1;
                        int resendTimeout = this.RequestResendTimeout;

                        while (attempt <= MaxRequestResendAttempts)
                        {
                            // Thread.Sleep blocks the calling thread for the whole backoff,
                            // including callers on the async request path.
                            Thread.Sleep(resendTimeout); //before retrying , wait for sometime

                            Log.LogDebug("LeapCommunicationManager: {HashCode} | Resending request with URL: {Url} | Attempt: {ResendAttempt} | Wait timeout: {ResendTimeout}ms to processor {IPAddress}",
                                         GetHashCode(), request.Header.Url, attempt, resendTimeout, communicationClient.IPAddress);

                            this.ReconnectToClientIfNotConnected(request);
                            if (communicationClient?.IsConnected == false) break;

                            sendRequestStatus = communicationClient.SendRequest(request);
                            if (sendRequestStatus) break;

                            attempt++;
                            resendTimeout *= ResendTimeoutMultiplyFactor;
                        }

                        if (!sendRequestStatus)
                        {
                            Log.LogDebug("LeapCommunicationManager: {HashCode} | Sending request failed: {Request} to processor: {IPAddress}",
                                    GetHashCode(), request, communicationClient.IPAddress);
                        }
                    }
                }
                else
                {
                    Log.LogDebug("LeapCommunicationManager: {HashCode} | Connection to client failed for request: {Request} to processor: {IPAddress}",
                                GetHashCode(), request, communicationClient?.IPAddress);
                }
            }
            catch (Exception e)
            {
                Log.LogError(e, "LeapCommunicationManager: {HashCode} | Error while sending request: {Request} to processor: {IPAddress}",
                        GetHashCode(), request, communicationClient?.IPAddress);
            }

            return sendRequestStatus;
        }

        /// <summary>
        /// Raises ProcessorReconnectEvent and asks for a new client when there is none or it is
        /// disconnected.
        /// </summary>
        private void ReconnectToClientIfNotConnected(LeapCommandRequest request)
        {
            if (communicationClient == null || communicationClient.IsConnected == false)
            {
                Log.LogDebug("LeapCommunicationManager: {HashCode} | Reconnecting to client before sending request: {Request} to processor: {IPAddress}",
                   GetHashCode(), request, communicationClient?.IPAddress?.ToString() ?? "NULL");

                ProcessorReconnectEvent?.Invoke(request);
                // For the ping request the swap goes through UpdateCommunicationClientAsync, so
                // the ping loop does not run RestartPing, which stops the ping, inline.
                ReconnectToClient(request.Header.Url == "/server/status/ping");
            }
        }

        /// <summary>
        /// Raises ResponseReceived; with no handlers, nothing happens.
        /// </summary>
        private void OnCommandReceived(LeapCommandResponse response)
        {
            if (this.receivedHandler != null)
            {
                this.receivedHandler(response);
            }
        }

        /// <summary>
        /// Runs for every reply from the current client. It is async void, so all failures are
        /// caught here. After Dispose the disposed semaphore throws ObjectDisposedException, which
        /// is logged at debug level.
        /// </summary>
        async void CommunicationClient_ResponseReceived(object sender, ResponseReceivedEventArgs e)
        {
            if (!string.IsNullOrEmpty(e.Response))
            {
                try
                {
                    using (await LockAsync(responseReceivedSemaphore, responseReceivedLocker))
                    {
                        if (isDisposed) return;

                        // Parsed once as the base type to read the URL; unmatched replies are
                        // parsed again with the non-generic parser before being raised.
                        LeapCommandResponse response = ResponseParsingHelper.ParseResponse<LeapCommandResponse>(e.Response);
                        var communicationClient = sender as ICommunicationClient;
                        if (response.Header.Url.Equals(expectedResponseUrl))
                        {
                            Log.LogDebug("LeapCommunicationManager: {HashCode} | CommunicationClient_ResponseReceived responseWaitHandle.Set() response Header Url: {Url} from processor: {IPAddress}",
                                         GetHashCode(), response.Header.Url, communicationClient?.IPAddress);
                            // Stored before Reset, so the sender can read this text once its wait
                            // ends.
                            responseString = e.Response;
                            responseWaitHandle.Reset();
                            // The 200 ms delay runs while the reply lock is held. The next reply,
                            // such as the second part of a two-part response, is handled no sooner
                            // than 200 ms later and cannot overwrite responseString before then.
                            await workSequencer.Delay(200);
                        }
                        else
                        {
                            Log.LogDebug("LeapCommunicationManager: {HashCode} | CommunicationClient_ResponseReceived calling OnCommandReceived() response Header Url: {Url} from processor: {IPAddress}",
                                 GetHashCode(), response.Header.Url, communicationClient?.IPAddress);
                            OnCommandReceived(ResponseParsingHelper.ParseResponse(e.Response));
                        }
                    }
                }
                catch (ObjectDisposedException)
                {
                    Log.LogDebug("LeapCommunicationManager: {HashCode} | Response received after disposal, ignoring response", GetHashCode());
                }
                catch (Exception ex)
                {
                    Log.LogError(ex, "LeapCommunicationManager: {HashCode} | Error processing response", GetHashCode());
                }
            }
        }

        /// <summary>
        /// Detaches from the old client and attaches the new one through RestartPing,
        /// synchronously.
        /// </summary>
        private void UpdateCommunicationClient(ICommunicationClient client)
        {
            UnsubscribeFromClientResponse();
            this.RestartPing(client);
        }

        /// <summary>
        /// Detaches at once, then attaches the new client on a thread-pool task; it is async void,
        /// so the caller does not wait.
        /// </summary>
        private async void UpdateCommunicationClientAsync(ICommunicationClient client)
        {
            UnsubscribeFromClientResponse();
            await Task.Run(() => this.RestartPing(client));
        }
        /// <summary>
        /// The ping is stopped before the client field changes and the handler is subscribed again
        /// afterwards; StartPing then replaces the token source created here.
        /// </summary>
        private void RestartPing(ICommunicationClient client)
        {
            this.StopPing();

            cancellationToken = new CancellationTokenSource();
            communicationClient = client;

            this.SubscribeToClientResponse();
            if (keepConnectionAlive) StartPing();
        }

        /// <summary>
        /// Stops any earlier loop first; does nothing without a client.
        /// </summary>
        private void StartPing()
        {
            StopPing();

            if (communicationClient != null)
            {
                cancellationToken = new CancellationTokenSource();
                // Ping is async void, so this Task.Run task completes when Ping reaches its first
                // await; the loop itself ends only when cancellationToken is cancelled.
                pingTask = StartTask(Ping);
                Log.LogDebug("LeapCommunicationManager:{HashCode} | Ping started in background for IPAddress: {IPAddress}", GetHashCode(), communicationClient.IPAddress);
            }
        }

        /// <summary>
        /// Every PingInterval it sends a ping through SendRequest without awaiting a reply.
        /// Cancellation makes Task.Delay throw, and the catch logs that as an error.
        /// </summary>
        async void Ping()
        {
            try
            {
                while (!cancellationToken.IsCancellationRequested)
                {
                    await Task.Delay(PingInterval, cancellationToken.Token);

                    PingCommandRequest request = new PingCommandRequest();
                    Log.LogDebug("LeapCommunicationManager:{HashCode} | PingHandler | Sending Ping command to Processor: {IPAddress} | {Request}",
                                    GetHashCode(), communicationClient.IPAddress, request);

                    this.SendRequest(request);
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "LeapCommunicationManager:{HashCode} | Error while sending ping command to processor: {IPAddress}",
                    GetHashCode(), communicationClient.IPAddress);
            }
        }

        void StopPing()
        {
            if (cancellationToken != null && !cancellationToken.IsCancellationRequested)
                cancellationToken.Cancel();

            // Waits without a time limit and ignores exceptions from the task.
            FinishTask(ref pingTask);

            if (cancellationToken != null)
            {
                cancellationToken.Dispose();
                cancellationToken = null;
            }
        }

        private Task StartTask(Action action)
        {
            // The token only keeps the action from starting if it is already cancelled.
            return Task.Run(action, cancellationToken.Token);
        }

        private void FinishTask(ref Task task)
        {
            if (task != null)
            {
                try
                {
                    task.Wait();
                    task.Dispose();
                }
                catch (Exception) { }

                task = null;
            }
        }

        /// <summary>
        /// Called before the client field changes, so replies from the old client no longer reach
        /// this manager.
        /// </summary>
        private void UnsubscribeFromClientResponse()
        {
            if (communicationClient != null)
                this.communicationClient.ResponseReceived -= CommunicationClient_ResponseReceived;
        }

        /// <summary>
        /// Removing the handler before adding it keeps it attached once, even if the same client is
        /// subscribed twice.
        /// </summary>
        private void SubscribeToClientResponse()
        {
            if (this.communicationClient != null)
            {
                this.communicationClient.ResponseReceived -= CommunicationClient_ResponseReceived;
                this.communicationClient.ResponseReceived += CommunicationClient_ResponseReceived;
            }
        }

        /// <summary>
        /// Holds resetCommunicationlock, so it cannot overlap Dispose. It does nothing without a
        /// client manager or after disposal, and keeps the current client when the manager returns
        /// null.
        /// </summary>
        private void ReconnectToClient(bool updateClientOnTask = false)
        {
            lock (resetCommunicationlock)
            {
                if (clientManager != null && !isDisposed)
                {
                    Log.LogDebug("LeapCommunicationManager: {HashCode} | Creating new client IPAddress {IPAddress}", GetHashCode(), communicationClient?.IPAddress);

                    ICommunicationClient client = this.clientType switch
                    {
                        CommunicationClientType.LeapCommunicationClient =>
                                        clientManager.GetCommunicationClient(),
                        _ => clientManager.GetCommunicationClient(this.clientType),
                    };

                    Log.LogDebug("LeapCommunicationManager: {HashCode} | Created new client of type: {ClientType} for IPAddress {IPAddress}", GetHashCode(), this.clientType, client?.IPAddress);

                    if (client != null)
                    {
                        if (updateClientOnTask)
                        {
                            UpdateCommunicationClientAsync(client);
                        }
                        else
                        {
                            UpdateCommunicationClient(client);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The response wait handle starts incomplete; both lockers are completed at once.
        /// </summary>
        private void SetupPendingTasks()
        {
            this.responseWaitHandle = workSequencer?.CreatePendingTask() ?? new PendingTask();
            this.responseReceivedLocker = workSequencer?.CreatePendingTask() ?? new PendingTask();
            this.sendRequestLocker = workSequencer?.CreatePendingTask() ?? new PendingTask();

            this.responseReceivedLocker.Complete();
            this.sendRequestLocker.Complete();
        }

        #region IDisposable Implementation

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Runs under resetCommunicationlock, so it cannot overlap a reconnect. The semaphores are
        /// disposed first, making later lock attempts throw ObjectDisposedException. Then the
        /// handler is detached, reconnect listeners are cleared, and the ping is cancelled and
        /// awaited for up to WaitForPingTaskTimeout. isDisposed is set on every call, so later
        /// calls only log.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            lock (resetCommunicationlock)
            {
                Log.LogDebug("Disposing LeapCommunicationManager: {HashCode} for Processor:{IPAddress}", GetHashCode(), communicationClient?.IPAddress);
                if (!isDisposed)
                {
                    if (disposing)
                    {
                        // Dispose other managed resources.
                        this.sendRequestSemaphore.Dispose();
                        this.responseReceivedSemaphore.Dispose();

                        // Dispose managed resources.

                        try
                        {
                            this.UnsubscribeFromClientResponse();
                            this.ProcessorReconnectEvent = null;

                            if (this.cancellationToken != null && !this.cancellationToken.IsCancellationRequested)
                            {
                                this.cancellationToken.Cancel();
                            }

                            if (this.pingTask != null)
                            {
                                this.pingTask.Wait(WaitForPingTaskTimeout);
                                Log.LogDebug("Disposing ping task:{PingTaskId}", this.pingTask.Id);
                                this.pingTask.Dispose();
                                this.pingTask = null;
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                isDisposed = true;
            }
        }
        #endregion
    }
}
