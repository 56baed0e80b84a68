/*
 * Gives callers one shared access point for managing the TCP links from the server machine to the
 * processors. Instance creates the single object on first use under a lock. Each link operation
 * passes its system id or endpoint straight on to TCPClientManager.Instance. Dispose and Reset
 * only clear the stored instance, so the next Instance access builds a new one; the TCP links are
 * left as they are.
 */
using System;
using System.Linq;
using Belridor.Gulliver.Infrastructure.ClientServerFramework;
using Belridor.Gulliver.Infrastructure.CommunicationFramework;
using System.Net;

namespace Belridor.Gulliver.RuntimeServer
{
    /// <summary>
    /// This class is responsible for handling the TCP connection between the server machine and the coprocessors
    /// </summary>
    public class TcpCommunicationServer : MarshalByRefObject, ITcpCommunicationServer, IDisposable
    {
        #region Private members

        /// <summary>
        /// Holds the one shared object; Dispose sets it back to null.
        /// </summary>
        private static TcpCommunicationServer instance;
        /// <summary>
        /// Lock object that serialises the null check and creation in Instance, so concurrent first
        /// calls create only one object.
        /// </summary>
        private static object instanceLocker = new object();

        #endregion

        #region Constructors

        /// <summary>
        /// Private so that objects are obtained only through Instance.
        /// </summary>
        private TcpCommunicationServer()
        {
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Public interface to access the singleton instance
        /// </summary>
        public static TcpCommunicationServer Instance
        {
            get
            {
                // The lock is taken on every read, including after the object exists.
                lock (instanceLocker)
                {
                    if (TcpCommunicationServer.instance == null)
                    {
                        TcpCommunicationServer.instance = new TcpCommunicationServer();
                    }
                    return TcpCommunicationServer.instance;
                }
            }
        }

        #endregion


        ///<summary>
        ///When this method is overridden in a derived class, it should free 
        ///any unmanaged resources and perform other cleanup operations before garbage 
        ///collector reclaims the current object.
        ///</summary>
        public void Dispose()
        {
            this.Dispose(true);
            // Finalization is suppressed because all the cleanup is done here.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Method to supend dispose.
        /// </summary>
        /// <param name="isDisposing">Bool isDisposing to indicate instance.</param>
        private void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                // Only the static reference is cleared; objects already handed out remain usable.
                TcpCommunicationServer.instance = null;
            }
        }

        /// <summary>
        /// Used to reset the useless private member objects and instance
        /// which are generated during the unit test execution.
        /// </summary>
        /// <remarks>This method is used to reprensent an awkward scenario where 
        /// it fails when tried to delegate it to the Client server.This static method
        /// resets the private members.</remarks>
        internal static void Reset()
        {
            // Dispose the instances if they are currently initialized.
            if (TcpCommunicationServer.instance != null)
            {
                // After this the instance field is null, and the next Instance access creates a
                // fresh object.
                TcpCommunicationServer.instance.Dispose();
            }
        }

        #region ITcpCommunicationServer Members
        /// <summary>
        /// This method is responsible for closing the tcp connection between the server machine and the coprocessors.
        /// Client server, in-turn calls the TCPClientManager's closed connection based on SystemID</summary>
        /// <param name="systemId"> SystemID is a unique id, which is assigned to each coprocessor</param>
        public void CloseConnection(ushort systemId)
        {
            // Closing by system id is left entirely to TCPClientManager.
            TCPClientManager.Instance.CloseConnection(systemId);
        }

        /// <summary>
        /// This method is responsible for resetting the TCP connection between the server machine and the coprocessors.
        /// Client server, in-turn calls the TCPClientManager's reconnect based on SystemID</summary>
        /// <param name="endPoint">Endpoint cotains the destination ip address and the port information.</param>
        /// <param name="systemID">SystemID is a unique id, which is assigned to each coprocessor</param>
        public void Reconnect(IPEndPoint endPoint, ushort systemID)
        {
            // The endpoint and system id are passed through unchanged.
            TCPClientManager.Instance.Reconnect(endPoint, systemID);
        }

        /// <summary>
        /// Updates the systemaddress on Server side TCPClientManager if it system address is changed in database.
        /// </summary>
        /// <param name="oldProcessorSystemAddress">system address used on client side.</param>
        /// <param name="newProcessorSystemAddress">system address for which individual msgs are comming from ClientServer.</param>
        public void UpdateSystemAddress(ushort oldProcessorSystemAddress, ushort newProcessorSystemAddress)
        {
            // Lets TCPClientManager replace the old processor address with the new one so that
            // later messages reach the right link.
            TCPClientManager.Instance.UpdateNewSystemAddress(oldProcessorSystemAddress, newProcessorSystemAddress);
        }
        #endregion
    }
}
