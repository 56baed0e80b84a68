using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Handler;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message;
using Belridor.Gulliver.NetworkFramework;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Network
{
    /// <summary>
    /// Implements factory pattern to create different types of senders
    /// </summary>
    [BelridorLogging]
    public class SenderManagerFactory
    {
        #region Private Fields

        private static TcpSenderManager tcpSenderManager;
        private static UdpSenderManager udpSenderManager;
        private static object lockTCP = new object();
        private static object lockUDP = new object();

        #endregion Private Fields

        #region Public Method
        /// <summary>
        /// Creates a new instance of a sender manager.
        /// This factory checks the topology (based on the system id) to see what protocol should be used
        /// for this message.
        /// </summary>
        /// <param name="msg">The message to be sent</param>
        /// <returns>The sender that will process to send this message</returns>
        public static IMessageHandler GetSenderManger(NetworkMessage msg)
        {
            CommunicationProtocolType protocolType;
            try
            {
                protocolType = CommunicationManager.Instance.Topology.GetCommunicationProtocolType(msg.Header.SystemId);
            }
            catch(System.ArgumentException)
            {
               Log.LogInformation("SenderManagerFactory -> Unable to find systemid = {SystemId}", msg.Header.SystemId);
               protocolType = CommunicationProtocolTypeHelper.GetDefaultCommunicationProtocol();
            }

            if (protocolType == CommunicationProtocolType.Tcp)
            {
                return TCPSenderManagerInstance;
            }
            else
            {
                return UDPSenderManagerInstance;
            }
        }

        #endregion Public Method

        #region Private and Internal Methods

        /// <summary>
        /// Gets the TCP sender manager instance
        /// </summary>
        static private IMessageHandler TCPSenderManagerInstance
        {
            get
            {
                lock (lockTCP)
                {
                    //do not use the DCL pattern here. We must be guaranteed all items in the manager 
                    //are created before the manager can be used
                    if (tcpSenderManager == null)
                    {
                        tcpSenderManager = new TcpSenderManager();
                    }
                }
                return tcpSenderManager;
            }
        }

        /// <summary>
        /// Gets the UDP sender manager instance
        /// </summary>
        static private IMessageHandler UDPSenderManagerInstance
        {
            get
            {
                lock (lockUDP)
                {
                    //do not use the DCL pattern here. We must be guaranteed all items in the manager 
                    //are created before the manager can be used
                    if (udpSenderManager == null)
                    {
                        udpSenderManager = new UdpSenderManager();
                    }
                }
                return udpSenderManager;
            }
        }

        /// <summary>
        /// Resets this static class to its initial state for unit testing
        /// </summary>
        internal static void Reset()
        {
            if (tcpSenderManager != null)
            {
                tcpSenderManager.Dispose();
            }
            if (udpSenderManager != null)
            {
                udpSenderManager.Dispose();
            }
            tcpSenderManager = null;
            udpSenderManager = null;
        }

        internal static void ResetUdpSender()
        {
            if (udpSenderManager != null)
            {                
                udpSenderManager.Dispose();
            }
            udpSenderManager = null;
        }

        /// <summary>
        /// Gets the Belridor logger for this class using BelridorLogging
        /// </summary>
        private static ILogger<SenderManagerFactory> Log
        {
            get
            {
                return BelridorLogging<SenderManagerFactory>.Log;
            }
        }
        #endregion Private and Internal Methods
    }
}
