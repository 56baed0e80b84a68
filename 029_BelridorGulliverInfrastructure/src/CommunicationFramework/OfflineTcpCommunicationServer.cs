/*
 * Implements ITcpCommunicationServer with members that return at once, so a caller can hold a
 * server that opens, closes and re-addresses no connections. Dispose only records that it
 * happened, since there is nothing to release.
 */
using System;
using System.Net;
using Belridor.Gulliver.Infrastructure.ClientServerFramework;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework
{
    public class OfflineTcpCommunicationServer : MarshalByRefObject, ITcpCommunicationServer
    {
        protected bool disposed;

        #region ITcpCommunicationServer Members

        public void CloseConnection(ushort systemId)
        {
        }

        public void Reconnect(IPEndPoint endPoint, ushort systemID)
        {
        }

        public void UpdateSystemAddress(ushort oldProcessorSystemAddress, ushort newProcessorSystemAddress)
        {
        }
        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Sets the flag only; a second call finds it already set and does nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                disposed = true;
            }
        }

        #endregion
    }
}
