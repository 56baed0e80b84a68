/*
 * Holds one system's UDP address, TCP address and port, the protocol chosen for it and a
 * concurrent map of its processors keyed by processor id. The shorter constructors chain to the
 * four-argument one with TCP address Any, port 0 and UDP as defaults, so the protocol is fixed at
 * construction and GetAddress uses it to pick which address a caller sees.
 */
using System;
using System.Collections.Concurrent;
using System.Net;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.NetworkFramework;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework
{
    // This class defines the System VO
    [BelridorLoggingAttribute]
    public class SystemDefVO
    {
        #region Private declarations

        /// <summary>
        /// The UDP address; NetworkTopology fills it with the system's multicast address.
        /// </summary>
        public readonly IPAddress IPAddr;

        // This hash table contains a list of processors for each System VO object.
        // Key = Processor's Id Value = Processor VO
        public readonly ConcurrentDictionary<byte, ProcessorDefVO> Processors;

        public readonly IPAddress TcpAddress;

        public readonly int TcpPort;

        #endregion
        #region Constructor

        public SystemDefVO(IPAddress ipAddr) : this(ipAddr, IPAddress.Any, 0)
        {
        }

        /// <summary>
        /// This constructor allows TCP address and port to be set
        /// </summary>
        /// <param name="ipAddr"></param>
        /// <param name="addressforTcp"></param>
        /// <param name="portForTcp"></param>
        public SystemDefVO(IPAddress ipAddr, IPAddress addressforTcp, int portForTcp)
            : this(ipAddr, addressforTcp, portForTcp, false)
        {

        }

        /// <summary>
        /// This constructor allows the protocol to be set to TCP or UDP
        /// </summary>
        /// <param name="ipAddr"></param>
        /// <param name="addressforTcp"></param>
        /// <param name="portForTcp"></param>
        /// <param name="useTcpConnection"></param>
        public SystemDefVO(IPAddress ipAddr, IPAddress addressforTcp, int portForTcp, bool useTcpConnection)
        {
            IPAddr = ipAddr;
            TcpAddress = addressforTcp;
            TcpPort = portForTcp;
            // The readonly field fixes only which map is used; its contents change as
            // NetworkTopology adds processors or clears systems.
            Processors = new ConcurrentDictionary<byte, ProcessorDefVO>();
            // useTcpConnection selects Tls; false leaves the system on UDP even when a TCP address
            // and port are given.
            ProtocolType = useTcpConnection ? CommunicationProtocolType.Tcp : CommunicationProtocolType.Udp;

            Log.LogInformation("Add SystemDefVO; IPAddr = {IpAddress}, TcpAddr = {TcpAddress}, TcpPort = {TcpPort}, ProtocolType = {UseTcpConnection}",
                ipAddr, addressforTcp, portForTcp, useTcpConnection);
            // Every construction also logs the current call stack at debug level, showing which
            // caller registered the system.
            Log.LogDebug("{StackTrace}", Environment.StackTrace);
        }

        #endregion
        #region Properties

        public CommunicationProtocolType ProtocolType { get; private set; }

        #endregion
        #region Method(s)

        /// <summary>
        /// Returns null for any protocol type other than UDP and Tls, so callers comparing the
        /// result must allow for null.
        /// </summary>
        internal IPAddress GetAddress(CommunicationProtocolType protocolType)
        {
            switch (protocolType)
            {
                case CommunicationProtocolType.Udp:
                    return IPAddr;
                case CommunicationProtocolType.Tcp:
                    return TcpAddress;
            }

            return null;
        }
        #endregion
        /// <summary>
        /// Creates a log object
        /// </summary>
        private static ILogger<SystemDefVO> Log => BelridorLogging<SystemDefVO>.Log;
    }
}
