/*
 * Keeps a concurrent map from system address to SystemDefVO, and each of those keeps its own map
 * from processor id to ProcessorDefVO, alongside the local LMC's system id, processor id, domain
 * id, port and IPv4 address prefix. Systems are registered first with AddSystem or
 * AddProcessorSystem, and only then can AddProcessorToSystem attach processors, since it refuses
 * unknown systems. Queries resolve addresses, protocols and which processors should answer a
 * request, while the responding setters keep each processor's liveness flag current. The domain id
 * is read as a pseudo system meaning every system, and processor id 255 as every processor.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Utilities;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.NetworkFramework;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework
{
    /// <summary>
    /// Instance of this class represents a Network Topology on which our control systems are LAN wired.
    ///
    /// A Network Topology nominally consists of a set of
    /// Systems and each System consists of a set of Processors.
    /// This class was originally designed to support a single Domain
    /// that runs over a network of multiple interconnected subnets, with
    /// each subnet mapped to a single System and with each individual device
    /// on each subnet mapped to a single Processor inside that System. Therefore,
    /// the original version of this class made an assumption that all Systems are
    /// connected to the same Domain. However, with the introduction of Options Integration
    /// (treated by Gulliver as distinct domains on the same network), that is no longer
    /// the case. Therefore, a change was made to include a member of network topology
    /// for each domain that allows us to generate determinate broadcast responses and also to
    /// do some limited checking that a packet targeting information for a
    /// specific domain should in fact be addressed to that domain and we are
    /// not missing the address match because of limitations in our UDP addressing scheme.
    /// </summary>
    [BelridorLoggingAttribute]
    public sealed class NetworkTopology : IDisposable
    {
        #region Private declarations

        // This class defines System VOs

        // Key = System's Id, Value = System VO
        private ConcurrentDictionary<ushort, SystemDefVO> systems;

        //The domainId in which our higher-level control systems reside (generally 1)
        private ushort domainId;

        //port
        private int port;

        /// <summary>
        /// The IPaddress name of our LAN / great-great-great... grandmother to which we must prepend to identify our Processor
        /// </summary>
        private IPAddress addressPrefix;

        /// <summary>
        /// The Processor Id of this LMC
        /// </summary>
        private byte localProcessorId;

        /// <summary>
        /// The SystemId of this LMC
        /// </summary>
        private ushort localSystemId;

        /// <summary>
        /// Set by CleanUp so the systems map is cleared at most once, however often Dispose is
        /// called.
        /// </summary>
        private bool disposed;

        #endregion

        #region Public Methods

        /// <summary>
        /// A pretty useful constructor that initializes all of the infrastructure needed in our topology under
        /// the assumption that our LMC is globally addressable (publically-addressable on the Internet).
        /// </summary>
        /// <param name="localSystemId"></param>
        /// <param name="domainId"></param>
        /// <param name="port"></param>
        public NetworkTopology(ushort localSystemId, ushort domainId, int port)
        {
            // Only the host's first IPv4 address is used, since the prefix and processor id are IPv4 bytes.  Also, grabbing the last byte makes no sense since it is getting wiped
            // out a second later.
            var bytes = (byte[])Dns.GetHostEntry(Dns.GetHostName()).AddressList.First(a => a.AddressFamily == AddressFamily.InterNetwork).GetAddressBytes().Clone();
            var value = bytes[3];
            bytes[3] = 0;

            IPAddress localAddressPrefix = new IPAddress(bytes);

            // End of IPv4 prefix code

            Log.LogDebug($"Topology {localAddressPrefix} {value} {port}");

            // Both constructors end in CtorSupport, the only place the fields and the empty
            // systems map are set.
            CtorSupport(localAddressPrefix, value, localSystemId, domainId, port);
        }

        /// <summary>
        /// A Constructor that allows us to provide an addressPrefix (useful when we have an
        /// address that is not Internet-accessible or not a YAIL v4 address. This constructor
        /// is only traditionally used for testing purposes but may be useful in the future if
        /// we connect LMCs to non-public IPv4 networks or IPv6 networks.
        /// </summary>
        /// <param name="addressPrefix">Non-public network domain address of the LMC</param>
        /// <param name="localProcessorId">processor id for this LMC</param>
        /// <param name="localSystemId">system id for this LMC</param>
        /// <param name="domainId"></param>
        /// <param name="port"></param>
        public NetworkTopology(IPAddress addressPrefix, byte localProcessorId, ushort localSystemId, ushort domainId, int port)
        {
            CtorSupport(addressPrefix, localProcessorId, localSystemId, domainId, port);
        }

        /// <summary>
        /// Only stores the values and creates an empty systems map; no system or processor is
        /// registered for the local ids, so the local system must be added like any other before
        /// processors can be attached to it.
        /// </summary>
        private void CtorSupport(IPAddress addressPrefix, byte localProcessorId, ushort localSystemId, ushort domainId, int port)
        {
            // This Init method takes in the local processor's Id and the local system's id and creates a system and a processor VOs for them
            this.port = port;
            this.addressPrefix = addressPrefix;
            this.localProcessorId = localProcessorId;
            this.localSystemId = localSystemId;
            this.domainId = domainId;
            systems = new ConcurrentDictionary<ushort, SystemDefVO>();
        }

        public byte LocalProcessorId
        {
            get { return localProcessorId; }
        }

        public ushort LocalSystemId
        {
            get { return localSystemId; }
        }

        public ushort DomainId
        {
            get { return domainId; }
        }

        public int Port
        {
            get { return port; }
        }

        public void AddSystem(ushort systemId, byte multicastAddress)
        {
            AddSystem(systemId, MakeAddress(multicastAddress), IPAddress.Any, 0, false);
            Log.LogDebug($"New System Added : {systemId}");
        }

        /// <summary>
        /// Takes the multicast address from ProcessorToSystemMap and registers a UDP-only system.
        /// </summary>
        public void AddSystem(uint systemId)
        {
            var multicastAddress = ProcessorToSystemMap.Instance.GetMulticastAddressForSystem(systemId);
            AddSystem(systemId, multicastAddress, IPAddress.Any, 0, false);
        }

        /// <summary>
        /// Same multicast lookup, but also records a TCP address and port; useTcpConnection true
        /// makes the system's protocol Tls.
        /// </summary>
        public void AddSystem(uint systemId, IPAddress tcpAddress, int tcpPort, bool useTcpConnection)
        {
            var multicastAddress = ProcessorToSystemMap.Instance.GetMulticastAddressForSystem(systemId);
            AddSystem(systemId, multicastAddress, tcpAddress, tcpPort, useTcpConnection);
        }

        /// <summary>
        /// The map key is the address ProcessorToSystemMap gives for systemId inside the domain,
        /// not systemId itself, so every later lookup in this class must use that address.
        /// </summary>
        public void AddSystem(uint systemId, IPAddress multicastAddress, IPAddress tcpAddress, int tcpPort, bool useTcpConnection)
        {
            ushort systemAddress = ProcessorToSystemMap.Instance.GetAddressOfSystemInDomain(systemId).Value;

            AddProcessorSystem(systemAddress, multicastAddress, tcpAddress, tcpPort, useTcpConnection);
        }

        /// <summary>
        /// Unlike the AddSystem overloads, systemAddress becomes the key exactly as given with no
        /// ProcessorToSystemMap lookup, and MakeAddress builds the UDP address.
        /// </summary>
        public void AddProcessorSystem(ushort systemAddress, byte multicastAddress)
        {
            // This function takes the system's identifier and it's multicast address that is exclusive to the Gulliver Network
            // It creates a system VO from this - not processors are attached to the system yet
            AddProcessorSystem(systemAddress, MakeAddress(multicastAddress), IPAddress.Any, 0, false);
        }

        /// <summary>
        /// TryAdd keeps the first entry when the address is already registered, so adding a system
        /// again never replaces its addresses or processors.
        /// </summary>
        private void AddProcessorSystem(ushort systemAddress, IPAddress multicastAddress, IPAddress tcpAddress, int tcpPort, bool useTcpConnection)
        {
            // This function takes the system's identifier and it's multicast address that is exclusive to the Gulliver Network
            // It creates a system VO from this - not processors are attached to the system yet. It is now overridden to allow a system to
            // have a separate TCP address and port.
            systems.TryAdd(systemAddress, new SystemDefVO(multicastAddress, tcpAddress, tcpPort, useTcpConnection));
            Log.LogDebug($"New System Added : {systemAddress}");
            Log.LogDebug("NetworkTopology: new system added with address: {SystemAddress}, useTcpConnection: {UseTcpConnection}",
                systemAddress, useTcpConnection);
        }

        /// <summary>
        /// New processors start as responding with address Any until SetProcessorIPAddress records
        /// the real one; invalid or duplicate requests are dropped after ValidateProcIdAndSystemId
        /// logs them, with no exception.
        /// </summary>
        public void AddProcessorToSystem(byte processorId, ushort systemId)
        {
            Log.LogDebug("Adding ProcessorId : {ProcessorId} to System :{SystemId} for Domain:{DomainId}",
                processorId, systemId, domainId);

            if (ValidateProcIdAndSystemId(processorId, systemId))
            {
                systems[systemId].Processors.TryAdd(processorId, new ProcessorDefVO(IPAddress.Any, true));
                Log.LogDebug("NetworkTopology: New Processor with id : {ProcessorId} Added to system: {SystemId}", processorId, systemId);
            }
        }

        /// <summary>
        /// Refuses, for example, processor 130 (top bit set), the domain id used as a system id, a
        /// system not yet added and a processor already in that system, so duplicates are caught
        /// here rather than by TryAdd.
        /// </summary>
        private bool ValidateProcIdAndSystemId(byte processorId, ushort systemId)
        {
            if (!IsValidProcessorId(processorId) || (systemId == domainId) ||
                !systems.ContainsKey(systemId) || systems[systemId].Processors.ContainsKey(processorId))
            {
                Log.LogInformation("Validation failed for ProcessorId:{ProcessorId} to SystemId:{SystemId} for domain:{DomainId}",
                  processorId, systemId, domainId);
                return false;
            }
            return true;
        }

        public bool IsSystem(ushort systemId)
        {
            return systems.ContainsKey(systemId);
        }

        /// <summary>
        /// An unknown system gives false rather than throwing.
        /// </summary>
        public bool IsProcessor(byte processorId, ushort systemId)
        {
            return systems.ContainsKey(systemId) && systems[systemId].Processors.ContainsKey(processorId);
        }

        /// <summary>
        /// When systemId is the domain id, processorId is read as a system id: with domain 1,
        /// IsValid(5, 1) is true if system 5 exists and IsValid(255, 1) is always true. Otherwise
        /// 255 matches any known system and any other id must be one of that system's processors.
        /// </summary>
        public bool IsValid(byte processorId, ushort systemId)
        {
            if (systemId == domainId)
            {
                if ((processorId == 255) || systems.ContainsKey(processorId))
                {
                    return true;
                }
                return false;
            }
            return systems.ContainsKey(systemId) && ((processorId == 255) || systems[systemId].Processors.ContainsKey(processorId));
        }

        /// <summary>
        /// Throws KeyNotFoundException for an unregistered system; a system added without TCP gives
        /// Any here and 0 from GetTcpPort.
        /// </summary>
        public IPAddress GetTcpAddress(ushort systemId)
        {
            return systems[systemId].TcpAddress;
        }

        public int GetTcpPort(ushort systemId)
        {
            return systems[systemId].TcpPort;
        }

        public IPAddress MakeAddress(byte lowByte)
        {
            var addressBytes = CopyAddressPrefixBytes();

            addressBytes[3] = lowByte;                       //overwrite 4th byte to target system's LAN via UDP polite broadcast

            return new IPAddress(addressBytes);
        }

        /// <summary>
        /// For the domain id this returns every system key cast to byte, treating the domain's
        /// systems as its processors; otherwise it copies that system's processor ids and throws
        /// KeyNotFoundException for an unknown system.
        /// </summary>
        public IList<byte> GetAllProcessorIds(ushort systemId)
        {
            if (systemId == domainId)
            {
                var list = new List<byte>();

                foreach (ushort key in systems.Keys)
                {
                    list.Add((byte)key);
                }

                return list;
            }

            return new List<byte>(systems[systemId].Processors.Keys);
        }

        /// <summary>
        /// Returns a copy, so later adds or a Clear leave the returned list unchanged.
        /// </summary>
        public IList<ushort> GetAllSystemIds()
        {
            var list = new List<ushort>();

            foreach (var systemId in systems.Keys)
                list.Add((ushort)systemId);

            return list;
        }

        /// <summary>
        /// ProtocolType is fixed when a system is added: Tls if it was registered with
        /// useTcpConnection, otherwise UDP.
        /// </summary>
        public IList<ushort> GetAllSystemIdsForProtocol(CommunicationProtocolType protocolType)
        {
            var systemList = new List<ushort>();

            foreach (var systemId in systems.Keys)
            {
                if (systems[systemId].ProtocolType == protocolType)
                {
                    systemList.Add(systemId);
                }
            }

            return systemList;
        }

        /// <summary>
        /// Unknown systems and processors count as not responding, so callers need not call
        /// IsProcessor first.
        /// </summary>
        public Boolean IsProcessorResponding(byte processorAddressInSystem, ushort systemAddressInDomain)
        {
            return systems.ContainsKey(systemAddressInDomain) && systems[systemAddressInDomain].Processors.ContainsKey(processorAddressInSystem) &&
                   systems[systemAddressInDomain].Processors[processorAddressInSystem].IsResponding;
        }

        /// <summary>
        /// Only systems with at least one attached processor are listed.
        /// </summary>
        public IList<ushort> GetAllSystemIdsWithProcessors()
        {
            var list = new List<ushort>();

            foreach (var systemId in systems.Keys)
            {
                if (systems[systemId].Processors.Count > 0)
                    list.Add(systemId);
            }

            return list;
        }

        /// <summary>
        /// Scans systems in the map's enumeration order and returns the first holding processorId,
        /// so if several systems share the id, which one is returned is not fixed; BelridorException
        /// is thrown when none holds it.
        /// </summary>
        public ushort GetSystemId(byte processorId)
        {
            foreach (var systemId in systems.Keys)
            {
                if (systems[systemId].Processors.ContainsKey(processorId))
                {
                    return systemId;
                }
            }
            //unexpected
            throw new BelridorException(I18NStringKey.CommunicationFramework_PROCESSORDOESNOTBELONGTOSYSTEM);
        }

        // ReSharper disable once UnusedMember.Global - Used in ReceivedMessageQueue
        public ushort GetSystemId(IPAddress ipAddress, CommunicationProtocolType protocolType)
        {
            // Compares against the address the system uses for protocolType: its UDP address for
            // UDP, its TCP address for Tls.
            foreach (var systemkey in systems)
            {
                if (systemkey.Value.GetAddress(protocolType).Equals(ipAddress))
                {
                    return systemkey.Key;
                }
            }

            // Byte.MaxValue, 255, is the no-match result, so callers have to treat 255 as not
            // found.
            return Byte.MaxValue;
        }

        /// <summary>
        /// Maps each system to the processors that should answer a request sent to (processorId,
        /// systemId). With domain 1, system 10 holding 3 (responding) and 4 (not) and system 11
        /// holding 3: (255, 1) gives {10:[3], 11:[3]}, or {10:[3,4], 11:[3]} with
        /// includeNonRespondingProcs; (3, 1) gives systems 10 and 11 with a list built from 3;
        /// (255, 10) gives {10:[3]}; and (4, 10) gives an empty map unless the flag is set.
        /// </summary>
        public Dictionary<ushort, List<byte>> GetExpectedResponseIds(byte processorId, ushort systemId, bool includeNonRespondingProcs = false)
        {
            var responseIdsBySystem = new Dictionary<ushort, List<byte>>();

            if (systemId == domainId)
            {
                if (processorId == 255)
                {
                    // Unclear: processorId == 255 means systemId == domainId (see above). What
                    // does it mean for both to be true at the same time?
                    // It means when an IdentifyRequest is sent to a domain, not to a system or processor (which could also be 255, effectively meaning the same).
                    // In this case, send a response request to ALL systems (domainId = the list of all systems).

                    foreach (var key in systems.Keys)
                    {
                        responseIdsBySystem.Add(key, new List<byte>());
                        var procDefVOs = systems[key].Processors;
                        foreach (byte procId in procDefVOs.Keys)
                        {
                            if (includeNonRespondingProcs || procDefVOs[procId].IsResponding)
                            {
                                responseIdsBySystem[key].Add(procId);
                            };
                        }
                    }

                    return responseIdsBySystem;
                }

                // Search systems for a proccessor with the matching id and use its system Id
                foreach (var key in systems.Keys.Where(k => systems[k].Processors.ContainsKey(processorId)))
                {
                    // The responding flag is not consulted in this branch, and every system
                    // containing the id gets its own list.
                    responseIdsBySystem.Add(key, (List<byte>)ListCopier<byte>.CopyList(processorId));
                }

                return responseIdsBySystem;
            }

            if (processorId == 255)
            {
                // processorId == 255 and systemId != domainId
                // The other scenario is when processorId is specified; do nothing special at that point.

                // Get all processors within that system (systemId)
                responseIdsBySystem.Add(systemId, new List<byte>());

                // Throws KeyNotFoundException when systemId is neither the domain id nor a
                // registered system.
                var procDefVOs = systems[systemId].Processors;
                foreach (byte procId in procDefVOs.Keys)
                {
                    if (includeNonRespondingProcs || procDefVOs[procId].IsResponding)
                    {
                        responseIdsBySystem[systemId].Add(procId);
                    }
                }

                return responseIdsBySystem;
            }

            // processorId != 255 and systemId != domainId => most of the use cases include this condition
            if (includeNonRespondingProcs || systems[systemId].Processors[processorId].IsResponding)
            {
                // Reached only when the flag check above passes; an unknown system or processor
                // has already thrown KeyNotFoundException in that check.
                responseIdsBySystem.Add(systemId, (List<byte>)ListCopier<byte>.CopyList(processorId));
            }

            return responseIdsBySystem;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Returns an array containing the byte representation of this LMCs base network address
        /// </summary>
        /// <returns></returns>
        private byte[] CopyAddressPrefixBytes()
        {
            // GetAddressBytes hands back a new array, so MakeAddress can overwrite a byte without
            // changing addressPrefix.
            return addressPrefix.GetAddressBytes();
        }

        private static bool IsValidProcessorId(byte id)
        {
            // Accepts only 0 to 127; any id with the top bit set, including 255, is refused when
            // adding processors.
            return ((0x80 & id) == 0);
        }

        /// <summary>
        /// Removes every system and with it every processor, while the local ids, prefix and port
        /// stay set, so systems can be registered again afterwards.
        /// </summary>
        public void Clear()
        {
            // clears all systems, but not this instance of the topology
            systems.Clear();
            Log.LogInformation("NetworkTopology: systems dictionary cleared");
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Unlike the direct lookups, an unknown system raises ArgumentException naming the id; a
        /// protocol type other than UDP or Tls yields null from SystemDefVO.GetAddress.
        /// </summary>
        public IPAddress GetAddress(ushort systemId, CommunicationProtocolType communicationProtocolType)
        {
            if (!systems.ContainsKey(systemId))
            {
                throw new ArgumentException("System id " + systemId + " not found in topology");
            }
            return systems[systemId].GetAddress(communicationProtocolType);
        }

        internal CommunicationProtocolType GetCommunicationProtocolType(ushort systemId)
        {
            if (!systems.ContainsKey(systemId))
            {
                throw new ArgumentException("System id " + systemId + " not found in topology");
            }
            return systems[systemId].ProtocolType;
        }

        /// <summary>
        /// Throws KeyNotFoundException for an unknown system or processor; gives Any until
        /// SetProcessorIPAddress has run.
        /// </summary>
        public IPAddress GetProcessorIPAddress(byte processorId, ushort systemId)
        {
            return systems[systemId].Processors[processorId].IPAddr;
        }

        // This method sets the IPAddress of a processor in the network topology.
        // ReSharper disable once UnusedMember.Global - Used in ReceivedMessageQueue
        public void SetProcessorIPAddress(byte processorId, ushort systemId, IPAddress processorIPAddress)
        {
            // Quietly does nothing for an unknown system or processor.
            if (systems.ContainsKey(systemId) && systems[systemId].Processors.ContainsKey(processorId))
            {
                systems[systemId].Processors[processorId].IPAddr = processorIPAddress;
            }
        }

        public void SetAllProcessorsRespondingStatus(Boolean isResponding)
        {
            // Flattens every system's processor map and sets the same flag on each processor.
            foreach (var processor in systems.Keys.SelectMany(key => systems[key].Processors))
            {
                processor.Value.IsResponding = isResponding;
            }
        }

        # region Getters and Setters for Port and IP
        /// <summary>
        /// Does nothing for an unknown processor or one already marked not responding.
        /// </summary>
        public void SetProcessorAsNotResponding(byte processorId, ushort systemId)
        {
            // To set a processor as not responding in the network topology
            if (systems.ContainsKey(systemId) && systems[systemId].Processors.ContainsKey(processorId) &&
                systems[systemId].Processors[processorId].IsResponding)
            {
                systems[systemId].Processors[processorId].IsResponding = false;
            }
        }

        /// <summary>
        /// Does nothing for an unknown processor or one already marked responding.
        /// </summary>
        public void SetProcessorAsResponding(byte processorId, ushort systemId)
        {
            // To set a processor as responding in the network topology
            if (systems.ContainsKey(systemId) && systems[systemId].Processors.ContainsKey(processorId)
                && !systems[systemId].Processors[processorId].IsResponding)
            {
                systems[systemId].Processors[processorId].IsResponding = true;
            }
        }
        #endregion

        /// <summary>
        /// Dispose() calls Dispose(true)
        /// </summary>
        public void Dispose()
        {
            // CleanUp(true) clears the systems map on the first call only; afterwards every lookup
            // sees an empty topology.
            CleanUp(true);
            // Take yourself off the Finalization queue
            // to prevent finalization code for this object
            // from executing a second time.
            GC.SuppressFinalize(this);
        }
        //
        // If disposing equals true, the method has been called directly
        // or indirectly by a user's code. Managed and unmanaged resources
        // can be disposed.
        //
        private void CleanUp(bool disposing)
        {
            // Check to see if Dispose has already been called.
            if (!this.disposed)
            {
                // If disposing equals true, dispose all managed
                // and unmanaged resources.
                if (disposing)
                {
                    // Dispose managed resources.
                    Clear();
                }

            }
            disposed = true;
        }

        #endregion
        /// <summary>
        /// Creates a log object
        /// </summary>
        private static ILogger<NetworkTopology> Log => BelridorLogging<NetworkTopology>.Log;
    }
}
