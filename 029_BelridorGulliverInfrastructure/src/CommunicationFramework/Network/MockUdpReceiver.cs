/*
 * Stands in for a UDP receiver with no socket. A caller passes a raw buffer to
 * ReceivedMockMessage, which parses the header, builds a message through MessageFactory, and then
 * hands the untouched bytes to every registered handler. The handler list is shared by AddHandler,
 * RemoveHandler and DispatchMessage, and all three guard it with handlersLock. Start, Stop and the
 * protocol-specific AddHandler throw NotSupportedException, so handlers can only be registered
 * through the plain AddHandler.
 */
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message;
using Belridor.Gulliver.NetworkFramework;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;


namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Network
{
    public class MockUdpReceiver : ISystemMessageReceiver
    {
        #region Private Fields

        private IPAddress addressToIgnore;
        private IPAddress addressToJoin;

        List<IByteArraySystemMessageHandler> handlers;
        Object handlersLock;
        private bool disposed;
        #endregion Private Fields

        #region Constructors

        public MockUdpReceiver(IPAddress addressToIgnore, IPAddress addressToJoin, int port)
        {
            this.addressToIgnore = addressToIgnore;
            this.addressToJoin = addressToJoin;
            handlers = new List<IByteArraySystemMessageHandler>();
            handlersLock = new Object();
        }

        #endregion Constructors

        #region Public Methods
        public void ReceivedMockMessage(byte[] bufferReceived)
        {
            // The stream cannot be written to, and GetBuffer is allowed on it.
            using (MemoryStream ms = new MemoryStream(bufferReceived, 0, bufferReceived.Length, false,true))
            {
                // The header is read from the start of the same stream that is then passed to
                // CreateMessage.
                MessageHeader msgHeader = MessageHeader.ReadFrom((byte)0,ms);
                MessageFactory.Instance.CreateMessage(msgHeader, new CLBuffer(bufferReceived), ms);
                // The key is always 1, whatever system id the header holds, and handlers get the
                // original array rather than a copy.
                DispatchMessage(new KeyValuePair<ushort, byte[]>(1, bufferReceived));
            }
        }

        #endregion Public Methods

        #region IDisposable Members
        /// <summary>
        /// Performs the details required to free the unmanaged resources
        /// employed by this instance.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Performs the details required to free this instance's resources.
        /// </summary>
        /// <param name="disposing">True to indicate we are freeing managed
        /// resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Only the flag is set, because this class holds nothing to release.
            if (!disposed)
            {
                disposed = true;
            }
        }
        #endregion

        #region IReceiver Members

        public void AddHandler(IByteArraySystemMessageHandler handler)
        {
            Trace.Assert(handler != null, "handler != null");
            // The lock is held while DispatchMessage walks the list. A handler that adds or
            // removes handlers from inside HandleMessage re-enters the lock on the same thread and
            // changes the list during enumeration.
            lock (handlersLock)
            {
                // Registering the same handler twice keeps a single entry, so it is called once
                // per message.
                if (!(handlers.Contains(handler)))
                {
                    handlers.Add(handler);
                }
            }
                       
        }

        public void RemoveHandler(IByteArraySystemMessageHandler handler)
        {
            lock (handlersLock)
            {
                if (handlers.Contains(handler))
                {
                    handlers.Remove(handler);
                }
            }
        }

        public void DispatchMessage(KeyValuePair<ushort, byte[]> systemMessage)
        {
            // A null byte array trips the assertion before any handler sees it.
            Trace.Assert(systemMessage.Value != null, "systemMessage.Value != null");
            lock (handlersLock)
            {
                // Handlers run in registration order on the caller's thread, one at a time, while
                // the lock is held.
                foreach (IByteArraySystemMessageHandler handler in handlers)
                {
                    handler.HandleMessage(systemMessage);
                }
            }
        }

        public void AddHandler(BelridorProtocol protocol, IByteArraySystemMessageHandler handler)
        {
            throw new NotSupportedException();
        }

        public void Start()
        {
            throw new NotSupportedException();
        }

        public void Stop()
        {
            throw new NotSupportedException();
        }
        #endregion
    }
}
