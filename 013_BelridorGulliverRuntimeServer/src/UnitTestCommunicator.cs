/*
 * Stands in for the processor link during tests: construction builds a network topology from the
 * processor-to-system map, initializes or reinitializes the process-wide CommunicationManager with
 * it, then swaps in the unit-test reactor. The send methods wrap system or processor ids in
 * proxies and route them all through one private SendCommand. That method performs the command
 * with its own timeout, feeds each reply back into the command, and turns any exception into a
 * failed MessageResult instead of throwing. Discovery yields nothing, and device updates always
 * report success. Disposing the instance disposes the shared CommunicationManager, which affects
 * every other user of that singleton.
 */
using System;
using System.Net;
using System.Collections.Generic;

using Belridor.Gulliver.Infrastructure.DeviceCommandFramework;
using Belridor.Gulliver.Infrastructure.CommunicationFramework;
using Belridor.Gulliver.Infrastructure.ClientServerFramework;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Proxy;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Action;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;

using Belridor.Gulliver.Infrastructure.CommunicationFramework.Reactor;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.DeviceIP;
using CommunicationManager = Belridor.Gulliver.Infrastructure.CommunicationFramework.CommunicationManager;


namespace Belridor.Gulliver.RuntimeServer
{
	public class UnitTestCommunicator : ICommunicator, IDisposable
    {
        #region Constructors
        /// <summary>
        /// Construction changes the process-wide CommunicationManager, so creating a second
        /// communicator reinitializes the state seen by the first.
        /// </summary>
        public UnitTestCommunicator()
        {
            Initialize();
        }

        public Belridor.Gulliver.Infrastructure.DeviceCommandFramework.MessageResult SendCommandToDomain(Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.Command command)
        {
            // Reads the systems from the shared topology that Initialize loaded, then copies them
            // into an array because SendCommandToSystems takes ushort[].
            IList<ushort> systemIds = CommunicationManager.Instance.Topology.GetAllSystemIds();
            ushort[] systems = new ushort[systemIds.Count];
            systemIds.CopyTo(systems, 0);
            return SendCommandToSystems(command, systems);
        }

        public Belridor.Gulliver.Infrastructure.DeviceCommandFramework.MessageResult SendCommandToSystem(Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.Command command, ushort systemId)
        {
            SystemProxy systemProxy = new SystemProxy(systemId);
            return SendCommand(systemProxy, command);
        }

        public Belridor.Gulliver.Infrastructure.DeviceCommandFramework.MessageResult SendCommandToSystems(Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.Command command, ushort[] systemIds)
        {
            // For a one-dimensional array this equals Length; an empty array yields a non-failed
            // result with no exceptions.
            int systemArrayLength = systemIds.GetLength(0);
            Belridor.Gulliver.Infrastructure.DeviceCommandFramework.MessageResult messageResult = new Belridor.Gulliver.Infrastructure.DeviceCommandFramework.MessageResult();
            messageResult.Failed = false;

            SystemProxy[] systemproxies = new SystemProxy[systemArrayLength];


            for (int i = 0; i < systemArrayLength; i++)
            {
                systemproxies[i] = new SystemProxy(systemIds[i]);
                Belridor.Gulliver.Infrastructure.DeviceCommandFramework.MessageResult systemMessageResult = SendCommand(systemproxies[i], command);
                // OR-accumulation means one failing system marks the whole result failed; with
                // systems 1, 2 and 3 where only 2 fails, Failed is true and only system 2's
                // exceptions are collected.
                messageResult.Failed |= systemMessageResult.Failed;
                if (systemMessageResult.MessageExceptions.Count > 0)
                {
                    foreach (Exception ex in systemMessageResult.MessageExceptions)
                    {
                        messageResult.AddException(ex);
                    }
                }
            }
            return messageResult;
        }

        public Belridor.Gulliver.Infrastructure.DeviceCommandFramework.MessageResult SendCommandToProcessor(Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.Command command, ushort systemId, byte processorId)
        {
            // ProcessorProxy takes the processor id first and the system id second, the reverse of
            // this method's parameters.
            ProcessorProxy processorProxy = new ProcessorProxy(processorId, systemId);
            return SendCommand(processorProxy, command);
        }

        public IList<DiscoveredDevice> SendDiscovery()
        {
            // Always a new empty list, so callers never see discovered devices.
            return new List<DiscoveredDevice>();
        }

        public string UpdateDevice(DiscoveredDevice discoveredDevice)
        {
            // Returns the same literal whatever device is passed, including null.
            return "Success";
        }

        #endregion

        #region Private Methods

        private void Initialize()
        {
            // The same default policy is used for both first-time initialization and
            // reinitialization.
            CommunicationPolicy communicationPolicy = CommunicationPolicy.DefaultPolicy();
            NetworkTopology topology = DefineNetworkTopologyFromDatabase();

            //Tell the communication manager who we are, a client
            if (CommunicationManager.Instance == null)
            {
                CommunicationManager.Initialize(topology, communicationPolicy);
            }
            else
            {
                // Reached when an earlier communicator has already created the singleton; its
                // topology and policy are replaced.
                CommunicationManager.ReInitialize(topology, communicationPolicy);
            }

            //this is the only difference in the state from a normal client
            IReactor reactor = ReactorManager.UnitTestReactor;
            // Must come after Initialize or ReInitialize, because Instance is null before the
            // first initialization.
            CommunicationManager.Instance.Reactor = reactor;
        }

        private NetworkTopology DefineNetworkTopologyFromDatabase()
        {
            // The group address, TTL, domain ids and port are fixed constants here; only systems
            // and processors come from the map.
            IPAddress groupAddress = IPAddress.Parse("224.0.37.0"); // OutOfThinAir.glv
            byte ttl = 100;
            ushort domainId = 0; // 'Get Projects' + projectID
            ushort domainProxyId = 100;
            int portNumber = 2056;

            NetworkTopology topology = new NetworkTopology(groupAddress,
                                                           ttl,
                                                           domainId,
                                                           domainProxyId,
                                                           portNumber);

            // Systems and processors are added after construction, so the fixed network settings
            // above are never overwritten.
            LoadTopologyFromDatabase(topology);
            return topology;
        }

        internal void LoadTopologyFromDatabase(NetworkTopology topology)
        {
            // Clearing first lets this internal method reload an existing topology without
            // duplicating systems or processors.
            topology.Clear();

            foreach (uint systemAddress in ProcessorToSystemMap.Instance.GetAllSystems())
            {
                // Systems with no address in the domain are skipped entirely, processors included.
                ushort? systemId = ProcessorToSystemMap.Instance.GetAddressOfSystemInDomain(systemAddress);

                if (systemId.HasValue)
                {
                    // add the system to the topology
                    topology.AddSystem(systemAddress);

                    // add the processors to the system
                    foreach (uint processorAddress in ProcessorToSystemMap.Instance.GetProcessorAddressesForSystem((uint)systemId.Value))
                    {
                        // Casting to byte keeps only the low 8 bits, so an id of 0x0102 is stored
                        // as 2.
                        topology.AddProcessorToSystem((byte)processorAddress, (byte)systemId.Value);
                    }
                }
            }
        }

        /// <summary>
        /// This is the only SendCommand with side effects since it parses the response direct to the command and updates a message result.
        /// Encapsulates the common behavior of sending a command and processing the response.
        /// </summary>
        private Belridor.Gulliver.Infrastructure.DeviceCommandFramework.MessageResult SendCommand(EmbeddedProxy proxy, Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.Command command)
        {
            Belridor.Gulliver.Infrastructure.DeviceCommandFramework.MessageResult messageResult = new Belridor.Gulliver.Infrastructure.DeviceCommandFramework.MessageResult();
            messageResult.Failed = false;

            // Stays 0xFF until a reply is parsed, so a failure before any reply uses 0xFF in the
            // system lookup below.
            byte addressOfProcessorCommandReceivedFrom = 0xFF;

            try
            {
                // The timeout comes from the command itself, so each command type sets how long
                // the proxy waits.
                ReplySet replySet = proxy.PerformWithTimeOut(command, command.GetTimeout());

                foreach (ushort systemId in replySet.Responses.Keys)
                {
                    // parse the responses
                    byte actualSystemId = (byte)systemId;
                    foreach (byte processorId in replySet.Responses[actualSystemId].Keys)
                    {
                        // Recorded before unmarshalling, so a BadResponseException thrown while
                        // parsing names the processor whose reply was bad.
                        addressOfProcessorCommandReceivedFrom = processorId;
                        command.UnmarshalResponse(replySet.Responses[actualSystemId][processorId]);
                    }
                }
            }
            catch (Exception ex)
            {
                messageResult.Failed = true;
                Exception newEx = ex;
                // need to make sure the bad reponse exception propagates up out of the communicator and fails through the process object
                if (ex is BadResponseException)
                {
                    BadResponseException bre = ex as BadResponseException;
                    ushort systemIdOfBadResponse = CommunicationManager.Instance.Topology.GetSystemId(addressOfProcessorCommandReceivedFrom);
                    // Both ids are raised by one in the new exception, so processor 4 in system 0
                    // is reported as 5 and 1; the original message is kept.
                    newEx = new BadResponseException(bre.Errorcode, bre.EnumType, I18NStringKey.Unit_Did_Not_Respond_Bad_Response,
                        addressOfProcessorCommandReceivedFrom + 1, systemIdOfBadResponse + 1, ex.Message);
                }

                // Exceptions are never rethrown; callers learn of failure only through Failed and
                // this exception list.
                messageResult.AddException(newEx);
            }

            return messageResult;
        }

        #region IDisposable implementation

        #region Implementation

        public void Dispose()
        {
            // SuppressFinalize skips finalization for this instance after the managed cleanup has
            // run.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool isDisposing)
        {
            // Only the disposing path releases anything; Dispose(false) does nothing.
            if (isDisposing)
            {
                // Disposes the shared singleton rather than anything this instance owns alone, so
                // any later use of CommunicationManager.Instance meets a disposed manager.
                CommunicationManager.Instance.Dispose();
            }
        }

        #endregion
               
        #endregion


        #endregion

    }
}
