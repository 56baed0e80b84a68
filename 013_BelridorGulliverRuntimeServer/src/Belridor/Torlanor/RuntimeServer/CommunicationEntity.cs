/*
 * Wraps the process-wide CommunicationManager to send Commands to processors and turn their
 * replies into a MessageResult. Construction reads systems and processors from
 * ProcessorToSystemMap to build a NetworkTopology. It then initializes or reinitializes the
 * manager and registers DeviceStateUpdater for unsolicited state messages. Every send path ends in
 * SendCommand, which calls the proxy, unmarshals each reply, marks processors that did not answer
 * in MonitorCache and the topology, and records failures in the result instead of throwing.
 * Sending to several systems fans out to thread-pool work items that append to a shared, locked
 * list and signal events the caller waits on before merging. A disconnection or timeout clears the
 * validity flag, after which every send fails at once.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net;
using System.Threading;

using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.ClientServerFramework;
using Belridor.Gulliver.Infrastructure.CommunicationFramework;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Action;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Network;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Proxy;
using Belridor.Gulliver.Infrastructure.DeviceCommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;

using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
using CommunicationManager = Belridor.Gulliver.Infrastructure.CommunicationFramework.CommunicationManager;
using CoreLoggingAttribute = Belridor.Gulliver.CoreInfrastructure.Logging.BelridorLoggingAttribute;

namespace Belridor.Gulliver.RuntimeServer
{
    #region CommunicationEntity
    /// <summary>
    /// Class used for communicating with Panels. This is a wrapper on the Torlanor framework provided by the legacy code.
    /// </summary>
    [CoreLogging]
    public class CommunicationEntity : ICommunicator, IDisposable
    {
        /// <summary>
        /// Passed as the domain id of every NetworkTopology built here.
        /// </summary>
        private const int DOMAINID_DEFAULT = 1000;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <exception cref="SystemFrameworkException">A system exception occurred.</exception>
		public CommunicationEntity()
		{
			// Database reads and manager setup run here, so a failure while reading the topology
			// propagates out of the constructor.
			Initialize();
		}

        /// <summary>
        /// This is the communication policy, which is a list of information that is not necessarly
        /// associated with the network topology. We can query this structure for information like
        /// timeouts, retries and wait times.
        /// </summary>
        public CommunicationPolicy CommunicationPolicy
		{
            get
            {
                // Null while the manager singleton has not been initialized, for example before
                // any CommunicationEntity has been constructed.
                if (CommunicationManager.Instance != null)
                {
                    return CommunicationManager.Instance.Policy;
                }
                else
                {
                    return null;
                }
            }
		}

		/// <summary>
		/// Set to true only by Initialize and cleared on disconnection or timeout in SendCommand,
		/// so once it is false it stays false for this instance.
		/// </summary>
		private bool isValidState;
        /// <summary>
        /// This indicates whether or not we think the communication is working
        /// </summary>
        public bool IsValid
        {
            get
            {
                // All three must hold: this instance has seen no failure, the manager has a
                // reactor, and that reactor reports itself valid.
                return isValidState && CommunicationManager.Instance.Reactor != null && CommunicationManager.Instance.Reactor.IsValid;
            }
            private set
            {
                isValidState = value;
            }
        }

        /// <summary>
        /// This method iterates through each processor in the network topology and sets the state to NoResoponse
        /// in the Monitor Cache. It will also set the topology's processors to be not responding.
        /// </summary>
        private void SetAllProcessorsAsNotResponding()
        {
            // Walks every system and processor in the topology, not only those with processors,
            // and writes NoResponse for each into the monitor cache.
            foreach (ushort systemId in CommunicationManager.Instance.Topology.GetAllSystemIds())
            {
                foreach (byte processorId in CommunicationManager.Instance.Topology.GetAllProcessorIds(systemId))
                {
                    Singleton<MonitorCache>.Instance.UpdateProcessorState(processorId, systemId, DeviceResponseStateEnum.NotResponding);
                }
            }
            // After the per-processor cache updates, the topology's own responding flags are
            // cleared in one call.
            CommunicationManager.Instance.Topology.SetAllProcessorsRespondingStatus(false);
        }       
       
        /// <summary>
        ///  Method to send command to all systems.
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        public MessageResult SendCommandToDomain(Command command)
        {
            // Get from CommunicationManager systemId's iterate through array and send to each send command to system...
            IList<ushort> systemIds = CommunicationManager.Instance.Topology.GetAllSystemIdsWithProcessors();
            // Only systems that have processors are included, and they are copied into an array
            // because SendCommandToSystems takes an array.
            ushort[] idArray = new ushort[systemIds.Count];
            systemIds.CopyTo(idArray, 0);

            return SendCommandToSystems(command, idArray);
        }

        /// <summary>
        /// Send command to all processors is system identified.  
        /// </summary>
        /// <param name="command"></param>
        /// <param name="systemId"></param>
        /// <returns></returns>
        public MessageResult SendCommandToSystem(Command command, ushort systemId)
        {
            // Returns a failed result without building a proxy once the link is invalid;
            // SendCommand repeats the same check.
            if (IsValid)
            {
                SystemProxy proxy = new SystemProxy(systemId);
                return SendCommand(proxy, command);
            }
            else
            {
                return new MessageResult() { Failed = true };
            }
        }

        /// <summary>
        /// Calls thru to Command Manager
        /// </summary>
        /// <param name="command"></param>
        /// <param name="systemIds">The system id's to send message to</param>
        /// <returns></returns>
        public MessageResult SendCommandToSystems(Command command, ushort[] systemIds)
        {
            MessageResult returnValue;
            // For a one-dimensional array this is its length; an empty array takes the
            // multi-system branch and returns a non-failed result with no responses.
            int numSystems = systemIds.GetLength(0);
            // A single system is sent to on the calling thread; its response keys are used as
            // returned, without GetUniqueKeyForProcessor.
            if (numSystems == 1) // only one system to send message to
            {
                // Send message to the system single threaded mode.
                returnValue = SendCommand(new SystemProxy(systemIds[0]), command);
            }
            else // More than one system to send message to.
            {
                // One event per system; each worker sets its event in a finally block, and the
                // wait below has no timeout, so it returns only after every worker has finished.
                ManualResetEvent[] manualResetEvents = new ManualResetEvent[numSystems];
                // List<T> is not synchronized, so every worker takes this lock before appending
                // its result.
                Object listLock = new object();
                List<MessageResult> resultList = new List<MessageResult>();

                for (int i = 0; i < numSystems; i++)
                {
                    manualResetEvents[i] = new ManualResetEvent(false);
                    WorkerThreadData workerThreadData =
                        new WorkerThreadData(manualResetEvents[i], listLock, resultList, command, new SystemProxy(systemIds[i]));
                    // Queue the threads.
                    ThreadPool.QueueUserWorkItem(new WaitCallback(WorkerThreadSendCommand), workerThreadData);
                }

                foreach (ManualResetEvent manualResetEvent in manualResetEvents)
                {
                    manualResetEvent.WaitOne();
                    manualResetEvent.Close();
                }

                // The merge runs only after all events are set, so the list is no longer being
                // written when it is read here without the lock.
                returnValue = new MessageResult();
                returnValue.Failed = false;
                foreach (MessageResult result in resultList)
                {
                    // Failures are ORed: one failed system marks the whole result failed, while
                    // responses and exceptions from the other systems are still merged.
                    returnValue.Failed = returnValue.Failed | result.Failed;
                    foreach (KeyValuePair<uint, Object> processorResponse in result.Responses)
                    {
                        // Keys may be remapped before merging; see GetUniqueKeyForProcessor.
                        returnValue.AddResponse(GetUniqueKeyForProcessor(command, processorResponse), processorResponse.Value);
                    }

                    foreach (Exception responseException in result.MessageExceptions)
                    {
                        returnValue.AddException(responseException);
                    }
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Calls through to Command Manager, and passes the message result
        /// back to the calling application
        /// </summary>
        /// <param name="command"></param>
        /// <param name="systemId"></param>
        /// <param name="processorId"></param>
        /// <returns></returns>
        public MessageResult SendCommandToProcessor(Command command, ushort systemId, byte processorId)
        {
            if (IsValid)
            {
                ProcessorProxy proxy = new ProcessorProxy(processorId, systemId);
                return SendCommand(proxy, command);
            }
            else
            {
                return new MessageResult() { Failed = true };
            }
        }

        /// <summary>
        /// Returns the response key unchanged except in non-database mode for ping replies that
        /// carry a serial number. There the key is the first four bytes of that serial read by
        /// BitConverter in machine byte order, which throws if the array has fewer than four bytes.
        /// </summary>
        private uint GetUniqueKeyForProcessor(Command command, KeyValuePair<uint, Object> response)
        {
            uint uniqueKey = response.Key;
            if (ProcessorToSystemMap.Instance.IsNonDatabaseMode)
            {
                if (command is Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType.PingCommand)
                {
                    ProcessorFirmwareInfo info = response.Value as ProcessorFirmwareInfo;
                    if (info != null && info.DeviceInfoForFirmwareUpdate != null && info.DeviceInfoForFirmwareUpdate.DeviceTypeSerailNumber != null)
                    {
                        uniqueKey = BitConverter.ToUInt32(info.DeviceInfoForFirmwareUpdate.DeviceTypeSerailNumber, 0);
                    }
                }
            }
            return uniqueKey;
        }

        /// <summary>
        /// Initializes the Communication Manager using the network configurations from the DB.
        /// </summary>
        /// <exception cref="SystemDataViolationException">The system data received violates the
        /// system requirements.</exception>
        private void Initialize()
        {
            // Set before registration so that a DisconnectionException below can clear it and
            // leave the constructor to finish.
            IsValid = true;
            NetworkTopology networkTopology = DefineNetworkTopologyFromDatabase();

            CommunicationPolicy policy = CommunicationPolicy.DefaultPolicy();

            // The manager is a singleton: the first instance initializes it and any later
            // construction reinitializes it with the freshly read topology and the default policy.
            if (CommunicationManager.Instance == null)
            {
                CommunicationManager.Initialize(networkTopology, policy);
            }
            else
            {
                CommunicationManager.ReInitialize(networkTopology, policy);
            }

            // DeviceStateUpdater is registered for each unsolicited state message type. The
            // reactor is attached last, so if registration throws, IsValid is false and the
            // reactor is left as it was.
            try
            {
                // Register a servant to handle non-solicited responses.
                ServantFactory.Instance.AddNonOperationFactory(CommunicationManager.MessageType.StateRequest, DeviceStateUpdater.Instance);

                // The DeviceStateUpdater class will handle all non-solicited StateRequest, StateAck
                // and MulticastStateRequest, and MulticastStateAck responses.
                ServantFactory.Instance.AddNonOperationFactory(CommunicationManager.MessageType.StateAck, DeviceStateUpdater.Instance);
                ServantFactory.Instance.AddNonOperationFactory(CommunicationManager.MessageType.MulticastStateAck, DeviceStateUpdater.Instance);
                ServantFactory.Instance.AddNonOperationFactory(CommunicationManager.MessageType.MulticastStateRequest, DeviceStateUpdater.Instance);
                ServantFactory.Instance.AddNonOperationFactory(CommunicationManager.MessageType.ActiveStateRequest, DeviceStateUpdater.Instance);
                CommunicationManager.Instance.Reactor = Belridor.Gulliver.Infrastructure.CommunicationFramework.Reactor.ReactorManager.Instance;
            }
            catch (DisconnectionException)                    
            {
                // Do not allow this to prevent the system from starting up.
                IsValid = false;
            }
        }

        /// <summary>
        /// Builds the network topology from the database.
        /// </summary>
        private NetworkTopology DefineNetworkTopologyFromDatabase()
        {

            // Default multicast address, used as it stands when ProcessorToSystemMap returns no
            // systems.
            IPAddress multicastAddress = IPAddress.Parse("224.0.37.0");
            byte multicastTtl = 100; // this number comes from optimistic testing

            ushort multicastPort = 0;
            ushort domainId = DOMAINID_DEFAULT;

            // TCP port handed to NetworkTopology; per-system ports are read separately in
            // GetTcpPort.
            int tcpPort = 2056;
            ReadOnlyCollection<uint> allSystems = ProcessorToSystemMap.Instance.GetAllSystems();
            if (allSystems.Count > 0)
            {
                //Get multicast ip address from the first system.
                uint systemId = allSystems[0];
                // Only the first system's multicast address is used. Its last byte is zeroed, so
                // an address whose last byte is 5 becomes the same address ending in 0.
                byte[] newIPBytes = ProcessorToSystemMap.Instance.GetMulticastAddressForSystem(systemId).GetAddressBytes();
                newIPBytes[3] = Convert.ToByte(0);
                multicastAddress = new IPAddress(newIPBytes);
            }
            
            NetworkTopology networkTopology = new NetworkTopology(multicastAddress, multicastTtl,
                                                                  multicastPort, domainId, tcpPort);
            // The topology is created first with the network settings, then filled with systems
            // and processors.
            LoadTopologyFromDatabase(networkTopology, allSystems);
            return networkTopology;
        }

        /// <summary>
        /// This loads the topology based on the TcpEnabled flag for all systems.
        /// </summary>
        internal void LoadTopologyFromDatabase(NetworkTopology topology, ReadOnlyCollection<uint> allSystems)
        {
            // Cleared first so that loading replaces any existing entries rather than adding to
            // them.
            topology.Clear();

            foreach (uint systemId in allSystems)
            {
                // Systems without an address in the domain are skipped entirely, along with their
                // processors.
                uint? systemAddress = ProcessorToSystemMap.Instance.GetAddressOfSystemInDomain(systemId);
                if (systemAddress != null)
                {
                    // The system is added under its id, but its processors are looked up and added
                    // below under its domain address cast to ushort.
                    topology.AddSystem(systemId, ProcessorToSystemMap.Instance.GetTcpIpAddress(systemId), GetTcpPort(systemId), GetUseTcpValue(systemId));

                    foreach (uint processorAddress in ProcessorToSystemMap.Instance.GetProcessorAddressesForSystem((uint)systemAddress))
                    {
                        topology.AddProcessorToSystem((byte)processorAddress, (ushort)systemAddress);
                    }
                }
            }
        }

        /// <summary>
        /// A system with no configured TCP port gets port 0.
        /// </summary>
        private int GetTcpPort(uint systemId)
        {
            int? port = ProcessorToSystemMap.Instance.GetTcpPortForSystem(systemId);
            int portNumber = 0;

            if (port != null)
            {
                portNumber = (int)port;
            }
            return portNumber;
        }

        private bool GetUseTcpValue(uint systemId)
        {
            bool useTcp = ProcessorToSystemMap.Instance.GetUseTcpValueSystem(systemId);

            return useTcp;
        }

        /// <summary>
        /// Builds one MessageResult for a single proxy and never lets a communication error escape:
        /// every exception except OutOfMemoryException and StackOverflowException ends up in the
        /// result, which is marked Failed.
        /// </summary>
        private MessageResult SendCommand(EmbeddedProxy proxy, Command command)
        {
            MessageResult returnValue = new MessageResult();

            returnValue.Failed = false;
            if (IsValid)
            {
                ReplySet replySet = null;
                try
                {
                    try
                    {
                        // Each command supplies its own timeout.
                        replySet = proxy.PerformWithTimeOut(command, command.GetTimeout());
                    }
                    catch (DisconnectionException de)
                    {
                        // On disconnection every known processor is marked unresponsive and the
                        // instance becomes invalid. replySet stays null, so the response step
                        // below also marks the result failed.
                        SetAllProcessorsAsNotResponding();
                        IsValid = false;
                        returnValue.Failed = true;
                        returnValue.AddException(de);
                    }
                    catch (NoReplyException nre)
                    {
                        // One or more devices failed to respond to some communications, this catch handles a situation where
                        // we were unable to get back a valid response from at least one device
                        Dictionary<ushort, List<byte>> failedProcessors = new Dictionary<ushort, List<byte>>();
                        // The exception may carry the replies that did arrive; those are still
                        // unmarshalled below, while the listed non-responders are marked
                        // NoResponse.
                        replySet = nre.ReplySet;
                        if (replySet != null)
                        {
                            failedProcessors = replySet.NoResponseSystems;
                        }
                        foreach (ushort systemId in failedProcessors.Keys)
                        {
                            foreach (byte processorId in failedProcessors[systemId])
                            {
                                Singleton<MonitorCache>.Instance.UpdateProcessorState(processorId, systemId, DeviceResponseStateEnum.NotResponding);
                                CommunicationManager.Instance.Topology.SetProcessorAsNotResponding(processorId, systemId);
                            }
                        }
                        Log.LogDebug(nre, "Failed ack");
                        returnValue.Failed = true;
                        returnValue.AddException(nre);
                    }
                    catch (BelridorCommunicationTimeoutOccurredException lctoe)
                    {
                        // a communication timeout has occurred meaning that we did not receive
                        // a full set of responses back
                        Dictionary<ushort, List<byte>> failedProcessors = new Dictionary<ushort, List<byte>>();
                        // Processors are marked only when the timeout names both a system and a
                        // processor; otherwise none are marked, but the instance is still
                        // invalidated below.
                        if (lctoe.SystemId != null)
                        {
                            if (lctoe.ProcessorId != null)
                            {
                                failedProcessors = CommunicationManager.Instance.Topology.GetExpectedResponseIds((byte)lctoe.ProcessorId, (ushort)lctoe.SystemId, false);
                            }
                        }

                        foreach (ushort systemId in failedProcessors.Keys)
                        {
                            foreach (byte processorId in failedProcessors[systemId])
                            {
                                Singleton<MonitorCache>.Instance.UpdateProcessorState(processorId, systemId, DeviceResponseStateEnum.NotResponding);
                                CommunicationManager.Instance.Topology.SetProcessorAsNotResponding(processorId, systemId);
                            }
                        }

                        Log.LogDebug(lctoe, "Failed ack");

                        // Unlike a NoReplyException, a timeout makes later sends on this instance
                        // fail immediately.
                        IsValid = false; // This is potentially a failure in the serial communication
                        returnValue.Failed = true;
                        returnValue.AddException(lctoe);
                    }

                    // We received a full communication response
                    if (replySet != null && replySet.Responses != null)
                    {
                        // given a complete list of all the responses from each of the systems, process each individual response
                        // by taking the low level packets and converting them into structures that can be manipulated (see action directory)
                        foreach (ushort systemId in replySet.Responses.Keys)
                        {
                            // Each reply is unmarshalled separately, so one bad response fails the
                            // result without stopping the rest.
                            foreach (byte processorId in replySet.Responses[systemId].Keys)
                            {
                                object unmarshalledResponse = null;
                                try
                                {
                                    // A BadResponseException is rewrapped with a localized message
                                    // using 1-based numbers: processor address 0 on system 2 is
                                    // reported as processor 1 on system 3.
                                    unmarshalledResponse = command.UnmarshalResponse(replySet.Responses[systemId][processorId]);
                                }
                                catch (BadResponseException bre)
                                {
                                    Exception belridorException = new BadResponseException(bre.Errorcode, bre.EnumType, I18NStringKey.InvalidResponseReceivedFromDevice, (processorId + 1), (systemId + 1), bre.Message);
                                    returnValue.Failed = true;
                                    returnValue.AddException(belridorException);
                                }
                                finally
                                {
                                    // The reply is keyed by the processor id found for its
                                    // address. A reply is added only when that lookup succeeds and
                                    // unmarshalling produced a value, so a bad response adds an
                                    // exception but no entry.
                                    uint? processorAddress = ProcessorToSystemMap.Instance.GetProcessorIdFromItsAddress(processorId, systemId);
                                    if (processorAddress != null && unmarshalledResponse != null)
                                    {
                                        returnValue.AddResponse((uint)processorAddress, unmarshalledResponse);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // No reply set at all, for example after a disconnection, counts as a
                        // failure.
                        returnValue.Failed = true;
                    }
                }
                catch (OutOfMemoryException)
                {
                    // These two are rethrown rather than folded into the result; every other
                    // exception becomes a failed result.
                    throw;
                }
                catch (StackOverflowException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    returnValue.Failed = true;
                    returnValue.AddException(ex);
                }
            }
            else
            {
                // An invalid link fails at once without contacting any device.
                returnValue.Failed = true;
            }return returnValue;
        }

        /// <summary>
        /// Using multi-threads for using system and processors to send commands for 
        /// system with large networks.
        /// </summary>
        class WorkerThreadData
        {
            /// <summary>
            /// Carries everything one pool work item needs. Every instance built by
            /// SendCommandToSystems shares the same lock and result list, and each has its own
            /// event.
            /// </summary>
            public WorkerThreadData(ManualResetEvent manualResetEvent, Object listLock,
                List<MessageResult> resultList, Command command, SystemProxy proxy)
            {
                this.manualResetEvent = manualResetEvent;
                this.listLock = listLock;
                this.resultList = resultList;
                this.command = command;
                this.proxy = proxy;
                // Puts the event in the unsignalled state so the caller's WaitOne blocks until the
                // worker sets it.
                manualResetEvent.Reset();
            }

            private ManualResetEvent manualResetEvent;
            /// <summary>
            /// Command property.
            /// </summary>
            public Command Command
            {
                get { return command; }
            }

            private Command command;
            /// <summary>
            /// ManualResetEvent property.
            /// </summary>
            public ManualResetEvent ManualResetEvent
            {
                get { return manualResetEvent; }
            }

            private Object listLock;
            /// <summary>
            /// Lock object for the result list.
            /// </summary>
            public Object ListLock
            {
                get { return listLock; }
            }

            private List<MessageResult> resultList;
            /// <summary>
            /// Result list property.
            /// </summary>
            public List<MessageResult> ResultList
            {
                get { return resultList; }
            }
            private EmbeddedProxy proxy;
            /// <summary>
            /// Proxy object.
            /// </summary>
            public EmbeddedProxy Proxy
            {
                get { return proxy; }
            }
        }

        /// <summary>
        /// Thread method to send message for the systems.
        /// Calls the CommunicationManager object to communicate with the system.
        /// Processor id is used to determine for which controller the system it to
        /// be used for.
        /// </summary>
        /// <param name="stateInfo"></param>
        private void WorkerThreadSendCommand(Object stateInfo)
        {
            // Each work item adds exactly one result to the shared list, a failed one if
            // SendCommand throws, and always sets its event in finally so the waiting caller
            // cannot be left blocked.
            WorkerThreadData workerThreadData = (WorkerThreadData)stateInfo;
            try
            {
                // For the system make a communication call.
                MessageResult messageResult = SendCommand(workerThreadData.Proxy, workerThreadData.Command);

                lock (workerThreadData.ListLock)
                {
                    workerThreadData.ResultList.Add(messageResult);
                }
            }
            catch (OutOfMemoryException)
            {
                throw;
            }
            catch (StackOverflowException)
            {
                throw;
            }
            catch (Exception ex)
            {
                MessageResult messageResult = new MessageResult();
                messageResult.Failed = true;
                messageResult.AddException(ex);
                lock (workerThreadData.ListLock)
                {
                    workerThreadData.ResultList.Add(messageResult);
                }
            }
            finally
            {
                // Allow main thread to continue.
                workerThreadData.ManualResetEvent.Set();
            }
        }

		#region ICommunicator Members
		/// <summary>
		/// Disposes the process-wide CommunicationManager instance, not just this wrapper, so every
		/// other user of that singleton is affected.
		/// </summary>
		public void Dispose()
		{
            Dispose(true);
			GC.SuppressFinalize(this);
        }
        #endregion

        private bool disposed = false;
        private void Dispose(bool disposing)
        {
			// Repeated calls do nothing after the first.
			if (!disposed)
			{
				if (disposing)
				{
					// Dispose managed resources.
					CommunicationManager.Instance.Dispose();
				}
			}

			// Note disposing has been done.
			disposed = true;
        }
        #region Private Loggers

        /// <summary>
        /// Logger used for the debug entries written when devices fail to acknowledge.
        /// </summary>
        private static ILogger<CommunicationEntity> Log
        {
            get
    {
        return BelridorLogging<CommunicationEntity>.Log;
    }
        }
        #endregion
    }
    #endregion
}
