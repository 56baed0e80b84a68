using System;
using System.Threading;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message;
using Belridor.Gulliver.NetworkFramework;
using System.Net.Sockets;
using System.Net;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using System.Collections.Generic;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Network
{
    /// <summary>
    /// Sender for mock messages
    /// </summary>
    public class MockUdpSender : ISender
    {
        #region Private Fields
        private IPEndPoint endPoint;
        private bool disposed;
        private List<byte[]> buffers = new List<byte[]>(); //buffers used for the last sent messages
        #endregion Private Fields

        #region Constructors
        public MockUdpSender(IPAddress destinationIp, int port)
        {
            endPoint = new IPEndPoint(destinationIp, port);
        }

        public  byte[] LastBufferToSend
        {
            get
            {
                //return last buffer
                return buffers[buffers.Count - 1];
            }
        }

        public List<byte[]> BuffersToSend
        {
            get
            {
                return buffers;
            }
        }
        #endregion Constructors

        #region ISender Members

        public void SendMessage(CLBuffer buffer, CancellationToken cancellationToken=default(CancellationToken)) 
        {
            byte[] bufferToSend = new Byte[buffer.Length()];
            for (uint i = 0; i < buffer.Length(); i++)
            {
                bufferToSend[i] = buffer.Buffer[buffer.First + i];
            }

            //add buffer to list of sent buffers
            buffers.Add(bufferToSend);
        }
            
        #endregion ISender Members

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
            if (!disposed)
            {
                if (disposing)
                {
                    //free managed resources
                    buffers = null;
                }
                disposed = true;

            }
        }
        #endregion
    }
}
