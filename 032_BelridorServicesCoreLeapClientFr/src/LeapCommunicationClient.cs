/*
 * Keeps one TLS connection to a processor and exchanges newline-terminated JSON messages over it.
 * When the base class is already connected at construction, two loops are scheduled on the work
 * sequencer. A reader pulls lines, trims anything before the first brace and enqueues them. A
 * publisher waits on a shared pending-task signal, dequeues replies one at a time and raises
 * ResponseReceived. The queue lock keeps the enqueue-and-signal step and the empty-check-and-reset
 * step from interleaving, sends are serialized by a semaphore and restart a two-minute inactivity
 * timer, and Dispose cancels both loops and waits for them before releasing the token and timer.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.CommunicationFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Services.Core.LAPFramework;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System.Collections.Concurrent;
using System.Net;
using System.IO;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Timers;

namespace Belridor.Services.Core.LeapClientFramework
{
    /// <summary>
    /// Adds the ICommunicationClient contract on top of the TlsClient transport, and each instance
    /// talks to a single remote address.
    /// </summary>
    [BelridorLoggingAttribute]
    public class LeapCommunicationClient : TlsClient, ICommunicationClient
    {
        /// <summary>
        /// Raised from the publisher loop on a background task, not on the sender's thread, once
        /// per non-empty sanitized line.
        /// </summary>
        public event EventHandler<ResponseReceivedEventArgs> ResponseReceived;
        protected IWorkSequencer WorkSequencer { get; }

        /// <summary>
        /// Single-permit gate, so only one SendRequest writes to the stream at a time.
        /// </summary>
        private readonly SemaphoreSlim semaphoreSlim = new SemaphoreSlim(1, 1);
        /// <summary>
        /// A token source despite the name; it is cancelled only in Dispose, which is what ends
        /// both loops.
        /// </summary>
        private readonly CancellationTokenSource cancellationToken = new CancellationTokenSource();
        /// <summary>
        /// Static, so this lock and the queue lock below are shared by every client instance in the
        /// process, not just this connection.
        /// </summary>
        private static readonly object responseReceivedLocker = new object();
        private static readonly object responseQueueLocker = new object();
        private readonly ConcurrentQueue<string> responseQueue = new ConcurrentQueue<string>();
        /// <summary>
        /// Created once and reused as a wake-up signal: AddResponseToQueue completes it and the
        /// publisher resets it once the queue is drained.
        /// </summary>
        private readonly IPendingTask responseWaitHandle;
        private Task? readTask;
        private Task? publishTask;
        /// <summary>
        /// Stays null when not connected at construction or when the version check fails, and
        /// becomes null again after it elapses or on Dispose.
        /// </summary>
        private System.Timers.Timer? connectionActivityTimer;
        /// <summary>
        /// Created lazily by GetLAPStreamReader and then reused by both sending and reading.
        /// </summary>
        private LAPStreamReader? lapStreamReader;

        private static ILogger<LeapCommunicationClient> Log => BelridorLogging<LeapCommunicationClient>.Log;

        public LeapCommunicationClient(IPAddress ipAddress, int portNumber, X509Certificate2 certificate,
                        TlsCertificateValidationCallback certificateValidationCallback, IWorkSequencer workSequencer = null,
                         int? tcpConnectionTimeout = null) : base(ipAddress, portNumber, certificate,
                        certificateValidationCallback, tcpConnectionTimeout)
        {
            // The default sequencer is bound to the dispatcher of the thread that constructs the
            // client.
            WorkSequencer = workSequencer ?? CreateDispatcherWorkSequencer();

            responseWaitHandle = WorkSequencer.CreatePendingTask();
            // IsConnected is checked only here, so a client that was not connected at construction
            // never gets loops or a timer.
            if (IsConnected)
            {
                // Both loops are already running before the version check below is made.
                readTask = StartTask(ReadResponse);
                Log.LogDebug("Read task created for processor:{IPAddress} with taskid{TaskId}", IPAddress, readTask.Id);
                publishTask = StartTask(PublishResponse);
                Log.LogDebug("Publish task created for processor:{IPAddress} with taskid{TaskId}", IPAddress, publishTask.Id);
                // Start activity timer only if the leap version is successfully updated
                if (LeapVersionUpdater.IsVersionUpdated(this, WorkSequencer))
                {
                    // 120 * 1000 ms is two minutes, and the Elapsed handler disposes the timer on
                    // its first fire.
                    connectionActivityTimer = new System.Timers.Timer(120 * 1000);
                    connectionActivityTimer.Elapsed += ConnectionActivityTimer_Elapsed;
                    connectionActivityTimer.Start();
                }
                else
                {
                    // The loops started above keep running: the reader stops once IsConnected is
                    // false, and the publisher keeps waiting until Dispose cancels it.
                    CloseConnection();
                }
            }
        }

        /// <summary>
        /// Returns false when not connected or when serializing or sending throws; such exceptions
        /// are logged and not rethrown.
        /// </summary>
        public virtual bool SendRequest(LeapCommandRequest request)
        {
            bool result = false;
            if (IsConnected)
            {
                // Blocking wait, so a caller on a dispatcher thread stalls until a concurrent send
                // finishes.
                semaphoreSlim.Wait();
                try
                {
                    // Frames each request as one line, e.g. a request serializing to {"A":1} is
                    // written as {"A":1}\r\n.
                    string jsonRequest = $"{JsonConvert.SerializeObject(request, LocalAssociationProtocolHelper.JsonSerializerSettings)}\r\n";
                    Log.LogDebug("LeapCommunicationClient | Sending request : ({Request}) to processor | IP Address : {IpAddress}", request, RemoteIpAddress);
                    GetLAPStreamReader()?.SendRequest(jsonRequest);
                    result = true;
                    // Only successful sends restart the timer; incoming replies never do, so a
                    // connection that only receives is still closed after two minutes.
                    OnConnectionActivity();
                }
                catch (Exception ex)
                {
                    Log.LogError(ex, "LeapCommunicationClient | Error in sending request : ({Request}) to processor | IP Address: {IpAddress}", request, RemoteIpAddress);
                }
                finally
                {
                    semaphoreSlim.Release();
                }
            }
            return result;
        }

        // Out of line, so that the constructor compiles where WPF's WindowsBase is absent.
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static IWorkSequencer CreateDispatcherWorkSequencer() => new DefaultWorkSequencer(System.Windows.Threading.Dispatcher.CurrentDispatcher);

        private LAPStreamReader? GetLAPStreamReader()
        {
            // Applies a 25000 ms read timeout on every call, including each iteration of
            // ReadResponse.
            return GetLAPStreamReader(25000);
        }

        private LAPStreamReader? GetLAPStreamReader(int timeout)
        {
            // Until both the socket stream and the remote address exist, this returns null and
            // callers skip the operation.
            if (lapStreamReader == null && clientSocketStream != null && RemoteIpAddress != null)
            {
                lapStreamReader = new LAPStreamReader(clientSocketStream, RemoteIpAddress);
            }

            if (lapStreamReader != null)
            {
                // Reassigned on every call, so the last caller's timeout applies to the shared
                // stream.
                lapStreamReader.BaseStream.ReadTimeout = timeout;
            }

            return lapStreamReader;
        }

        private void OnResponseReceived(string response)
        {
            lock (responseReceivedLocker)
            {
                // Invoked inside a static lock, so a slow handler delays delivery for every client
                // instance.
                ResponseReceived?.Invoke(this, new ResponseReceivedEventArgs(response));
            }
        }

        private Task StartTask(Func<Task> action)
        {
            return WorkSequencer.ScheduleBackgroundWork(action);
        }

        private void FinishTask(ref Task? task)
        {
            if (task != null)
            {
                try
                {
                    // Blocks until the loop exits, and any exception from the task is swallowed so
                    // disposal carries on.
                    task.Wait();
                }
                catch (Exception) { }
                task.Dispose();
                // Clearing through ref resets the caller's field, so a second FinishTask does
                // nothing.
                task = null;
            }
        }

        protected virtual async Task ReadResponse()
        {
            try
            {
                // Each pass reads one line, and the loop stops on cancellation or when the
                // connection reports closed.
                while (!cancellationToken.IsCancellationRequested && IsConnected)
                {
                    // wait for response from processor.
                    string receivedMessage = string.Empty;
                    try
                    {
                        LAPStreamReader? lapStreamReader = GetLAPStreamReader();
                        if (lapStreamReader != null)
                        {
                            // A timeout leaves receivedMessage empty, so nothing is queued and the
                            // loop simply reads again.
                            receivedMessage = await lapStreamReader.ReadLineAsync();
                        }
                    }
                    catch (IOException ex) when (ex.InnerException is SocketException socketException)
                    {
                        // Log the exception if it is not a timeout exception: Time out exception is Still thrown when we use ReadLineAsync
                        if (socketException.SocketErrorCode != SocketError.TimedOut)
                        {
                            // Non-timeout socket errors mark the connection terminated, and the
                            // loop then depends on IsConnected turning false to stop.
                            sslConnectionStatus = SSLConnectionStatusTypes.ConnectionTerminated;
                            Log.LogError(ex, "LeapCommunicationClient | Error while reading data from stream for processor : {IpAddress}." +
                                    " Aborting connection. Socket Error Code : {SocketErrorCode}", RemoteIpAddress, socketException.SocketErrorCode.ToString());
                        }
                    }
                    catch (Exception ex)
                    {
                        // Other failures set status Unknown, and the loop retries while
                        // IsConnected stays true.
                        sslConnectionStatus = SSLConnectionStatusTypes.Unknown;
                        Log.LogError(ex, "LeapCommunicationClient | Error while reading data from stream for processor : {IpAddress}. Aborting connection.", RemoteIpAddress);
                    }

                    // End of message received,  process message.
                    AddResponseToQueue(SanitizeResponse(receivedMessage));
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "LeapCommunicationClient | Error while reading response from processor : {IpAddress}", RemoteIpAddress);
            }
        }

        private async Task PublishResponse()
        {
            try
            {
                // Only cancellation ends this loop, so a closed connection alone leaves it
                // waiting.
                while (!cancellationToken.IsCancellationRequested)
                {
                    try
                    {
                        string response = string.Empty;
                        Log.LogDebug("LeapCommunicationClient | PublishResponse | responseWaitHandle wait for server:{RemoteIpAddress}", RemoteIpAddress);
                        // On Dispose this throws OperationCanceledException; the inner catch logs
                        // it and the loop condition then exits.
                        await responseWaitHandle.Task.WaitAsync(cancellationToken.Token);
                        Log.LogDebug("LeapCommunicationClient | PublishResponse | responseWaitHandle resume for server: {RemoteIpAddress}", RemoteIpAddress);
                        // Takes one message per wake, and if more remain the signal stays
                        // completed so the next await returns at once.
                        if (responseQueue.TryDequeue(out response) == true)
                        {
                            // Response message from processor.
                            Log.LogDebug("LeapCommunicationClient | PublishResponse message for processor {RemoteIpAddress}:{Response}", RemoteIpAddress, response);
                            if (!string.IsNullOrEmpty(response))
                            {
                                OnResponseReceived(response);
                            }
                        }
                        // Shares the enqueue lock; without it, a reply queued between the IsEmpty
                        // check and Reset would lose its signal until the next reply arrived.
                        lock (responseQueueLocker)
                        {
                            if (responseQueue.IsEmpty)
                            {
                                responseWaitHandle.Reset();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.LogError(ex, "LeapCommunicationClient | Error while publishing response from queue for processor : {IpAddress}", RemoteIpAddress);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "LeapCommunicationClient | Error while publishing response from queue for processor : {IpAddress}", RemoteIpAddress);
            }
            Log.LogDebug("LeapCommunicationClient | PublishResponse | thread stop for server:{RemoteIpAddress}", RemoteIpAddress);
        }

        /// <summary>
        /// Drops empty strings, so timeouts, read errors and lines without a brace never wake the
        /// publisher.
        /// </summary>
        protected void AddResponseToQueue(string receivedMessage)
        {
            if (!string.IsNullOrEmpty(receivedMessage))
            {
                Log.LogInformation("LeapCommunicationClient | Response received from server {IpAddress}: {ReceivedMessage}", RemoteIpAddress, receivedMessage);
                lock (responseQueueLocker)
                {
                    responseQueue.Enqueue(receivedMessage);
                    Log.LogDebug("LeapCommunicationClient | AddResponseToQueue | responseWaitHandle set for server: {RemoteIpAddress}", RemoteIpAddress);
                    responseWaitHandle.Complete();
                }
            }
        }

        /// <summary>
        /// Only text before the first brace is removed: "xx{\"A\":1}" becomes "{\"A\":1}", while
        /// "abc" or an empty input become empty.
        /// </summary>
        private string SanitizeResponse(string response)
        {
            // Note: response can contain invalid messages before actual response in some cases.
            // This code is written to graceful way to handle such cases
            string result = string.Empty;
            if (!string.IsNullOrEmpty(response))
            {
                int index = response.IndexOf('{');
                if (index >= 0)
                {
                    result = response.Substring(index);
                }
            }
            return result;
        }

        /// <summary>
        /// Runs on a thread-pool thread; the timer is disposed right after closing, so it never
        /// fires a second time.
        /// </summary>
        private void ConnectionActivityTimer_Elapsed(object? sender, ElapsedEventArgs e)
        {
            CloseConnection();
            CloseTimer(ref connectionActivityTimer);
        }

        private void OnConnectionActivity()
        {
            if (connectionActivityTimer != null)
            {
                // Stopping and then starting the timer restarts the full 120-second interval
                // instead of continuing the old one.
                connectionActivityTimer.Stop();
                // Activity for 120sec once current timer elapsed conencation needs to be closed
                connectionActivityTimer.Start();
            }
        }

        private void CloseTimer(ref System.Timers.Timer? timer)
        {
            if (timer != null)
            {
                timer.Stop();
                timer.Dispose();
                // Clearing through ref makes OnConnectionActivity and later CloseTimer calls see
                // null.
                timer = null;
            }
        }

        protected override void CloseConnection()
        {
            // The reader is closed but kept, so GetLAPStreamReader goes on returning this same
            // instance.
            lapStreamReader?.Close();
            base.CloseConnection();
        }

        #region ICommunicationClient Implementation

        public CommunicationClientType CommunicationClientType => CommunicationClientType.LeapCommunicationClient;

        public IPAddress? IPAddress => RemoteIpAddress;

        #endregion

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    // Cancels first so both loops can leave their conditions before FinishTask
                    // waits on them.
                    if (cancellationToken != null && !cancellationToken.IsCancellationRequested)
                    {
                        cancellationToken.Cancel();
                    }

                    // The reader may still be inside a read here and leaves only after it returns
                    // or hits the 25000 ms timeout.
                    base.Dispose(disposing);

                    FinishTask(ref readTask);
                    FinishTask(ref publishTask);

                    if (cancellationToken != null)
                    {
                        // Disposed only after both tasks have finished, because the publisher's
                        // WaitAsync uses this token.
                        cancellationToken.Dispose();
                    }

                    CloseTimer(ref connectionActivityTimer);
                }
            }
        }

        #endregion Dispose
    }
}
