using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

using Belridor.Gulliver.Infrastructure.CommunicationFramework.Utilities;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Handler;
using Belridor.Gulliver.Infrastructure.Diagnostics;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Network;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.NetworkFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.Configuration;

using System.Threading;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Message
{
    /// <summary>
    /// This queue blocks callbacks from the Network thread and has consumer threads
    /// to dispatch messages to their Handlers.
    /// </summary>
    public class ByteArraySystemMessageBlockingQueue : ReaderWriterQueue<KeyValuePair<ushort, byte[]>>, IMessageDispatcher, IByteArraySystemMessageHandler
    {
        /// <summary>
        /// The handlers for this guy to dispatch to.
        /// </summary>
        private List<IMessageHandler> handlers;
        private object handlersLock;

        /// <summary>
        /// The lock for locking around the abort variable
        /// </summary>
        private object abortLock = new object();

        /// <summary>
        /// Whether or not we're in the midst of aborting the threads,
        /// accessing the queue, etc...
        /// </summary>
        private bool isAbort;

        private ManualResetEvent canAbort = new ManualResetEvent(true);

        /// <summary>
        /// Whether or not we're disposing.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// Cancellation Token Source and Token, for canceling the workers.
        /// </summary>
        protected readonly CancellationTokenSource cancelTokenSource = new CancellationTokenSource();

        /// <summary>
        /// Worker counter.
        /// </summary>
        private uint workerCount;

        /// <summary>
        /// Used to control access to the worker thread counter.
        /// </summary>
        private object counterLock = new object();

        /// <summary>
        /// Counter for messages dispatched
        /// </summary>
        private IncidentCounter messagesDispatchedCounter;

        /// <summary>
        /// counter for the number of header parsing errors.
        /// </summary>
        private IncidentCounter headerParserErrorsCounter;

        /// <summary>
        /// counter for the number of messages received, but not deemed to be for this
        /// instance of the SI (by CommunicationManager)
        /// </summary>
        private IncidentCounter messagesNotForMeCounter;

        /// <summary>
        /// Constructor.
        /// </summary>
        public ByteArraySystemMessageBlockingQueue()
        {
            handlers = new List<IMessageHandler>();
            handlersLock = new object();

            this.messagesDispatchedCounter = DiagnosticDataManager.RegisterIncidentCounter(
                "ByteArrayMessageQueue for System", "Messages dispatched by ByteArrayMessageQueue for System");
            this.headerParserErrorsCounter = DiagnosticDataManager.RegisterIncidentCounter(
                "ByteArrayMessageQueue for System", "Headers parser errors in ByteArrayMessageQueue for System");
            this.messagesNotForMeCounter = DiagnosticDataManager.RegisterIncidentCounter(
                "ByteArrayMessageQueue for System", "Messages deemed not for me by ByteArrayMessageQueue for System");

            this.HighWaterMarkTracker = DiagnosticDataManager.RegisterHighWaterMarkTracker<int>("ByteArrayMessageQueue for System", "ByteArrayMessageQueue for System high water mark");
        }

        private bool IsAbort
        {
            get
            {
                lock (abortLock)
                {
                    return isAbort;
                }
            }
            set
            {
                lock (abortLock)
                {
                    isAbort = value;
                }
            }
        }

        /// <summary>
        /// Manages the worker counter.
        /// </summary>
        private void AddWorker()
        {
            lock (counterLock)
            {
                workerCount++;
            }
            Task.Run(() => WaitForMessage());
        }

        /// <summary>
        /// Manages the worker counter.
        /// </summary>
        private void RemoveWorker()
        {
            lock (counterLock)
            {
                workerCount--;
                if (workerCount == 0)
                {
                    this.canAbort.Set();
                }
            }
        }

        #region IMessageDispatcher Members

        /// <summary>
        /// Adds a handler.
        /// Nop if already in the collection.
        /// </summary>
        /// <param name="handler"></param>
        public void AddHandler(IMessageHandler handler)
        {
            lock (handlersLock)
            {
                if (!handlers.Contains(handler))
                {
                    handlers.Add(handler);
                }
            }
        }

        /// <summary>
        /// Removes a handler.
        /// Nop if not contained.
        /// </summary>
        /// <param name="handler"></param>
        public void RemoveHandler(IMessageHandler handler)
        {
            lock (handlersLock)
            {
                if (handlers.Contains(handler))
                {
                    handlers.Remove(handler);
                }
            }
        }

        /// <summary>
        /// Dispatches a message to all handlers.
        /// </summary>
        /// <param name="msg">The message to dispatch.</param>
        public void DispatchMessage(NetworkMessage msg)
        {
            messagesDispatchedCounter++;

            lock (handlersLock)
            {
                foreach (IMessageHandler msgHandler in handlers)
                {
                    msgHandler.HandleMessage(msg, default(System.Threading.CancellationToken));
                }
            }
        }

        #endregion

        #region IByteArraySystemMessageHandler Members

        /// <summary>
        /// Appends a message to the queue.
        /// It doesn't need to be parsed or anything before being put on the queue.
        /// </summary>
        /// <param name="systemMessage">The message from the SC systemId.</param>
        public void HandleMessage(KeyValuePair<ushort, byte[]> systemMessage)
        {
            Enqueue(systemMessage);
        }

        #endregion

        #region IMessageService Members

        /// <summary>
        /// Spawns the worker threads to start processing messages.
        /// </summary>
        public void Start()
        {
            //Scale up  the worker threads by the number of systems
            uint uiNumOfSystems = (uint)CommunicationManager.Instance.Topology.GetAllSystemIds().Count;
            uint uiHandlerThreadsCount = (uint)(uiNumOfSystems > 1 ? GulliverConfiguration.Instance.MessageQueueScaleFactor : 1);
            canAbort.Reset();

            for (uint uiIdx = 0; uiIdx < uiHandlerThreadsCount; ++uiIdx)
            {
                AddWorker();
            }
        }

        /// <summary>
        /// Wait for a new message to arrive (dequeue... even if blocked).
        /// </summary>
        private void WaitForMessage()
        {
            try
            {
                while (!cancelTokenSource.IsCancellationRequested)
                {
                    KeyValuePair<ushort, byte[]> messageBytes = Dequeue();
                    cancelTokenSource.Token.ThrowIfCancellationRequested();

                    //Check to make sure we didn't just dequeue a default/null byte list on a timeout
                    if (messageBytes.Value == null || messageBytes.Value.Length == 0)
                    {
                        continue;
                    }

                    byte[] rawMessageBytes = messageBytes.Value;
                    //Create a stream to give to the message creation ...
                    CLBuffer buffer = new CLBuffer(rawMessageBytes);
                    MemoryStream stream = new MemoryStream(rawMessageBytes, 0, rawMessageBytes.Length, false, true);

                    //get information from the header
                    MessageHeader header = null;
                    try
                    {
                        try
                        {
                            header = MessageHeader.ReadFrom(messageBytes.Key, stream);
                        }
                        catch (ProtocolException e)
                        {
                            headerParserErrorsCounter++;
                            throw new NetworkException(MessageKey.NetworkProtocolError, e);
                        }

                        CrossValidations(header);
                    }
                    catch (NetworkException e)
                    {
                        //A malformed frame is reported and skipped; the worker keeps serving the queue
                        ExceptionProcessor.ProcessException(e, ExceptionSeverity.Debug);
                        continue;
                    }

                    //Do we need to dispatch this message to somebody?
                    bool toBeDispatched = true;

                    if (toBeDispatched)
                    {
                        NetworkMessage networkMessage = MessageFactory.Instance.CreateMessage(header, buffer, stream);
                        //Dispatch the message to the various handlers
                        DispatchMessage(networkMessage);
                    }
                    else
                    {
                        messagesNotForMeCounter++;
                    }
                }
            }
            catch (OperationCanceledException)
            {
                //User cancelled wait -- can't do anything but exit as a result of the cancellation
            }
            catch (OutOfMemoryException)
            {
                //Can't hanlde this -- rethrow the exception
                throw;
            }
            catch (StackOverflowException)
            {
                //Can't hanlde this -- rethrow the exception
                throw;
            }
            catch (BelridorCommunicationTimeoutOccurredException e)
            {
                //This exception indicates we must run validation cycle to update status,
                //rewind the exception because we need this done central to communication manager
                ExceptionProcessor.ProcessException(e, ExceptionSeverity.Error);
                if (!cancelTokenSource.IsCancellationRequested)
                {
                    AddWorker();
                }
            }
            catch (Exception e)
            {
                ExceptionProcessor.ProcessException(e, ExceptionSeverity.Debug);
                if (!cancelTokenSource.IsCancellationRequested)
                {
                    AddWorker();
                }
            }
            finally
            {
                RemoveWorker();
            }
        }

        /// <summary>
        /// Cross validations on the message header.
        /// </summary>
        /// <param name="header"></param>
        private static void CrossValidations(MessageHeader header)
        {
            if (header.ReceiverProcessing == CommunicationManager.ReceiverProcessing.Normal &&
                header.MessageType != CommunicationManager.MessageType.Event &&
                header.MessageType != CommunicationManager.MessageType.Response)
            {
                throw new NetworkException(MessageKey.NetworkMessageInvalidComms);
            }

            if (header.Attempt == CommunicationManager.MessageAttempt.Resend &&
                header.MessageType != CommunicationManager.MessageType.Event &&
                header.MessageType != CommunicationManager.MessageType.Response)
            {
                throw new NetworkException(MessageKey.NetworkMessageInvalidResend);
            }
        }

        /// <summary>
        /// Validate whether this SI should dispatch the message or not -- based on
        /// comm manager's topology.
        /// </summary>
        /// <param name="header">Header.</param>
        /// <returns>Whether it should be dispatched or not.</returns>
        private static bool ValidateDelivery(MessageHeader header)
        {
            bool toBeDispatched = false;
            IList<ushort> systemIds = CommunicationManager.Instance.Topology.GetAllSystemIds();

            //Communication networks are always supposed be cumulative. e.g. If an SC talks to an SI through
            //basnet, then all messages for that SI on that SC,
            //will come in on systemId of BAS.
            if (systemIds.Contains(header.SystemId))
            {
                toBeDispatched = true;
            }

            return toBeDispatched;
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Cancels the workers, waits for them to finish and clears the handlers.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    //Flag the abort
                    IsAbort = true;

                    //Now we cancel the token
                    if (!cancelTokenSource.IsCancellationRequested)
                    {
                        cancelTokenSource.Cancel(); 
                    }

                    //Let the base cleanup the queue
                    base.Dispose(disposing);

                    this.canAbort.WaitOne();

                    //We're done here
                    handlers.Clear();

                    this.canAbort.Dispose();
                    cancelTokenSource.Dispose();
                }
            }
            disposed = true;
        }

        #endregion

    }
}
