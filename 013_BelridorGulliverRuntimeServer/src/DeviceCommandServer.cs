/*
 * Turns client device commands and data-transfer requests into protocol commands and sends them
 * through a shared communicator to one processor, a set of systems, or the whole domain. Device
 * commands are routed by the value provider of their monitor identifier. Processor-backed monitors
 * become runtime or configuration commands, addressed through the processor-to-system map, while
 * alert-server and formula monitors are answered locally. Data-transfer commands are mapped by
 * enum to a concrete command and a target. The communicator is the one piece of shared state: it
 * is guarded by a static reader-writer lock and rebuilt whenever the database's system and
 * processor layout no longer matches the network topology. A database transfer runs BeginTransfer
 * first, then AfterTransfer or CancelTransfer.
 */
namespace Belridor.Gulliver.RuntimeServer
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Net;
    using System.Threading;
    using Belridor.Gulliver.CoreInfrastructure;
    using Belridor.Gulliver.CoreInfrastructure.Logging;
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.ClientServerFramework;
    using Belridor.Gulliver.Infrastructure.CommunicationFramework;
    using Belridor.Gulliver.Infrastructure.CommunicationFramework.Action;
    using Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.RetrofitCommand;
    using Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType;
    using Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.EventType;
    using Belridor.Gulliver.Infrastructure.Configuration;
    using Belridor.Gulliver.Infrastructure.DeviceCommandFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
    using Belridor.Gulliver.Infrastructure.ExceptionFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.Infrastructure.ProcessorInformation;
    using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.Utilities;
    using Belridor.Gulliver.NetworkFramework;
    using Microsoft.Extensions.Logging;

    /// <summary>
    /// This is the main class the Runtime Server. This receives requests from all Client Applications
    /// and responds.
    /// </summary>
    [BelridorLogging]
    public class DeviceCommandServer : MarshalByRefObject, IDeviceCommandServer, IDisposable, IExtendedDeviceCommandServer
    {
        #region Private Fields
        /// <summary>
        /// Serializes the Instance getter, so building the singleton and validating its
        /// communicator never overlap between threads.
        /// </summary>
        private static object instanceLocker = new object();
        /// <summary>
        /// The single server object. Dispose sets it back to null, so the next Instance access
        /// builds a fresh server and communicator.
        /// </summary>
        private static DeviceCommandServer instance;
        /// <summary>
        /// Guards the communicator field. The Communicator property reads it under the read lock,
        /// and ResetCommunicator replaces it under the write lock. The lock is created with the
        /// default no-recursion policy, which is why the acquire helpers check whether this thread
        /// already holds it.
        /// </summary>
        private static ReaderWriterLockSlim communicatorLock = new ReaderWriterLockSlim();

        /// <summary>
        /// Communicator used for communication
        /// </summary>
        private ICommunicator communicator;
        #endregion

        #region Private Locks

        /// <summary>
        /// Makes ResetCommunicatorIfNeeded atomic, so the map reset, the topology comparison and a
        /// possible rebuild run as one step per caller. ResetCommunicator itself is protected only
        /// by the writer lock.
        /// </summary>
        private static object resetCommunicatorLocker = new object();

        #endregion

        #region Private Constructor
        /// <summary>
        /// Default constructor of DeviceCommandServer
        /// </summary>
        private DeviceCommandServer()
        {
            // If no database is present, we will not start.
            if (!DatabaseFileServer.Instance.DatabaseExist()
                && !ProcessorToSystemMap.Instance.IsNonDatabaseMode)
            {
                // The exception escapes the Instance getter before anything is assigned, so
                // instance stays null and every later access tries construction again.
                // Non-database mode is the only way to start without a database file.
                throw new BelridorException(I18NStringKey.Server_NoDatabaseError);
            }

            // The map is reset before the communicator is built, so every address lookup made
            // after construction starts from the map's freshly reset state.
            ProcessorToSystemMap.Instance.Reset();
            // Any exception from building the communicator propagates out of the constructor, so
            // no half-built server is ever stored in instance.
            this.ResetCommunicator();
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets an instance of <see cref="DeviceCommandServer"/>
        /// </summary>
        public static DeviceCommandServer Instance
        {
            // The first call constructs the server. Later calls check the existing communicator
            // and rebuild it if it has become invalid, so callers always get a usable communicator
            // at the moment of the call.
            get
            {
                lock (instanceLocker)
                {
                    if (instance == null)
                    {
                        instance = new DeviceCommandServer();
                    }
                    else
                    {
                        // Validation runs under instanceLocker on every access after the first, so
                        // two threads cannot rebuild the communicator at the same time through
                        // this path.
                        ValidateCommunicationEntity();
                    }

                    return instance;
                }
            }
        }

        #region ICommunicator

        /// <summary>
        /// Gets an instance of <see cref="ICommunicator"/> encapsulating low level dependencies
        /// </summary> 
        internal ICommunicator Communicator
        {
            get
            {
                // The read lock covers only the read of the field. Callers keep using the returned
                // reference after the lock has been released. If this thread already holds either
                // lock, for example inside ResetCommunicator, the field is read without entering
                // the lock again.
                using (AcquireCommunicatorReadLock())
                {
                    return communicator;
                }
            }
        }

        #endregion
        #endregion

        #region Public Methods

        /// <summary>
        /// This method starts the transfer process.
        /// </summary>
        /// <param name="client">Client to keep</param>
        public void BeginTransfer(IMonitorObserver client)
        {
            try
            {
                // Before starting establish we wait until subscriptions are done. This is to sync operation of declaring subscription and establishing clients.
                Log.LogDebug("Transfer Started");
                // Blocks until the subscription signal is set, so no client is disconnected and no
                // cache is cleared while a subscription is still being declared.
                MonitorServer.Instance.SubscriptionInProgress.WaitOne();

                // The map is reloaded and the communicator rebuilt before the status changes, so
                // the transfer starts on a communicator that matches the current database layout.
                ResetCommunicatorIfNeeded();
                // Once the status is Transferring, every monitor client except the caller is
                // disconnected with a localized message. The aggregated data and the monitor cache
                // are then cleared and the cache crawlers stopped, and the tolerator is disposed.
                // AfterTransfer restarts the crawlers later.
                ServiceLocator.Instance.ServerStatus = ServerStatus.TransferInProgress;
                ServiceLocator.Instance.DisconnectAllMonitorClientsExceptTheSpecifiedClient(client, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Server_Disconnect_Client_Message));
                Aggregator.Instance.Clear();
                Singleton<MonitorCache>.Instance.ClearCacheAndStopCrawlers();
                Tolerator.Instance.Dispose();
            }
            catch (ObjectDisposedException ex)
            {
                // Only ObjectDisposedException is swallowed here, and the steps after the failing
                // one are skipped. Any other exception reaches the caller.
                Log.LogError(ex);
            }
        }

        /// <summary>
        /// Sets the server status.
        /// </summary>
        /// <param name="serverStatus">Server Status</param>
        public void BeginOperation(ServerStatus serverStatus)
        {
            // Only the status changes. No cache, client or communicator work is done.
            ServiceLocator.Instance.ServerStatus = serverStatus;
        }

        /// <summary>
        /// Method that is called after everything is transferred
        /// </summary>
        public void AfterTransfer()
        {
            // The maps are reloaded from the new database before the crawlers restart, so the
            // crawlers resolve objects against the new data. The status then returns to
            // Operational.
            ControlTypeMap.Reset();
            ObjectToProcessorMap.Reset();
            SwitchLegControllerToPowerLookupFunctionMap.Load();
            Singleton<MonitorCache>.Instance.StartCrawlers();
            ServiceLocator.Instance.ServerStatus = ServerStatus.Operational;

            // The runtime object manager is reset only after the status is Operational.
            ServiceLocator.Instance.RuntimeObjectManager.Reset();

            // Every cached TCP connection is closed last, so later sends to TCP-connected systems
            // do not reuse a connection opened before the transfer.
            this.ResetTCPCommunication();
        }

        /// <summary>
        /// Method to cancel transfer
        /// </summary>
        public void CancelTransfer()
        {
            // The status goes back to Operational only if some monitor client is still connected,
            // and otherwise to Startup. Crawlers stopped by BeginTransfer are not restarted here.
            if (ServiceLocator.Instance.MonitorClients.Count > 0)
            {
                ServiceLocator.Instance.ServerStatus = ServerStatus.Operational;
            }
            else
            {
                ServiceLocator.Instance.ServerStatus = ServerStatus.Startup;
            }
        }

        /// <summary>
        /// This method implements sending of commands.
        /// </summary>
        /// <param name="deviceCommand">A device command to send</param>
        /// <param name="cancellationToken">A mechanism for signalling cancel</param>
        /// <returns>Message result for the specified query</returns>
        public MessageResult Execute(IDeviceCommand deviceCommand, CancellationToken cancellationToken = default(CancellationToken))
        {
            // A null monitor identifier takes the processor path, the same as a ControlProcessor
            // provider.
            LeafMonitorIdentifier monitorIdentifier = deviceCommand.MonitorIdentifier;
            MessageResult messageResult = null;

            if (monitorIdentifier == null
                || monitorIdentifier.ValueProviderType == PropertyValueProviderType.Processor)
            {
                // Get the runtime action.
                Command command = this.GetRuntimeServerCommand(deviceCommand, cancellationToken);
                // Only the object's master processor is used. If it has none, both addresses stay
                // null and nothing is sent.
                uint? processorId = ObjectToProcessorMap.GetMasterProcessorId(deviceCommand.ObjectId);

                uint? address = null;
                uint? systemAddress = null;
                if (processorId != null)
                {
                    // The processor's address inside its system serves only as a presence check.
                    // The command itself goes to the whole system, identified by its system
                    // address.
                    address = ProcessorToSystemMap.Instance.GetAddressOfProcessorInSystem(
                        processorId.Value);
                    systemAddress = ProcessorToSystemMap.Instance.GetSystemAddressForProcessorId(
                        processorId.Value);
                }

                // Send it using the communicator.
                if (command != null && address != null && systemAddress != null)
                {
                    messageResult = this.Communicator.SendCommandToSystem(
                        command, (ushort)systemAddress);
                }

                // The result is whatever the communicator returned for the single target system.
                return messageResult;
            }
            else if (monitorIdentifier.ValueProviderType == PropertyValueProviderType.AlertServer)
            {
                // Only the request to the alert server is reported. The returned result carries no
                // value, just failure information.
                return this.GetFromAlertServer(monitorIdentifier);
            }
            else if (monitorIdentifier.ValueProviderType == PropertyValueProviderType.Database)
            {
                // handle command for formula tolerator
                if (deviceCommand.DeviceCommandType == DeviceCommandType.SetRuntimeProperty)
                {
                    RuntimeTelemetry rtTelemetry = new RuntimeTelemetry((MonitorIdentifier)monitorIdentifier, deviceCommand.Value);
                    Tolerator.Instance.HandleTelemetry(rtTelemetry);
                }
                else if (deviceCommand.DeviceCommandType == DeviceCommandType.GetRuntimeProperty)
                {
                    GetFromDatabase(monitorIdentifier);
                }
            }

            return messageResult;
        }

        /// <summary>
        /// Get the previously received value of the specified monitor from the alert server
        /// </summary>
        /// <param name="monitorIdentifier">The <see cref="LeafMonitorIdentifier"/> to send the message to.</param>
        /// <returns>Message result for the specified query</returns>
        internal MessageResult GetFromAlertServer(LeafMonitorIdentifier monitorIdentifier)
        {
            // Starts as a non-failed result. Only an exception thrown while the alert moderator
            // handles the request turns it into a failure.
            MessageResult messageResult = new MessageResult();
            try
            {
                //DMX Alert Server related code starts
                AlertModerator.Instance.GetFromAlertServer(monitorIdentifier);
                //DMX Alert Server related code ends
            }
            catch (OutOfMemoryException)
            {
                // Out-of-memory and stack-overflow exceptions are rethrown rather than recorded.
                // Every other exception becomes part of the result.
                throw;
            }
            catch (StackOverflowException)
            {
                throw;
            }
            catch (Exception ex)
            {
                messageResult.Failed = true;
                messageResult.AddException(ex);
            }

            return messageResult;
        }

        /// <summary>
        /// Get the previously received value of the specified monitor from the Database
        /// </summary>
        /// <param name="monitorIdentifier">The <see cref="LeafMonitorIdentifier"/> to send the message to.</param>
        /// <returns>Message result for the specified query</returns>
        internal MessageResult GetFromDatabase(LeafMonitorIdentifier monitorIdentifier)
        {
            // The value comes from the monitor cache when one exists, and otherwise from the area
            // size of the runtime object. Either way it is handed to the tolerator, and the result
            // reports only failure.
            MessageResult messageResult = new MessageResult();
            try
            {
                // The cached entry is used only when both the entry and its ParameterValue are
                // non-null. Otherwise the method falls back to the runtime object manager.
                if (Singleton<MonitorCache>.Instance.GetLastUpdatedValue(monitorIdentifier) != null &&
                      Singleton<MonitorCache>.Instance.GetLastUpdatedValue(monitorIdentifier).ParameterValue != null)
                {
                    // The boxed value is unboxed as uint?. A cached value of any other boxed type
                    // throws InvalidCastException, which the catch below records as a failure.
                    uint? lastValue = (uint?)Singleton<MonitorCache>.Instance.GetLastUpdatedValue(monitorIdentifier).ParameterValue;

                    RuntimeTelemetry rtTelemetry = new RuntimeTelemetry((MonitorIdentifier)monitorIdentifier, lastValue);
                    Tolerator.Instance.HandleTelemetry(rtTelemetry);
                }
                else
                {
                    // Fallback when no cached value exists: the object's area size in square feet,
                    // taken from the object id of the monitor identifier.
                    uint? value = ServiceLocator.Instance.RuntimeObjectManager.GetAreaSquareFeet(
                                    ((MonitorIdentifier)monitorIdentifier).ObjectId);

                    RuntimeTelemetry rtTelemetry = new RuntimeTelemetry((MonitorIdentifier)monitorIdentifier, value);
                    Tolerator.Instance.HandleTelemetry(rtTelemetry);
                }
            }
            catch (Exception ex)
            {
                // Unlike GetFromAlertServer, every exception type is caught and recorded in the
                // result.
                messageResult.Failed = true;
                messageResult.AddException(ex);
            }

            return messageResult;
        }

        /// <summary>
        /// This method sends a command to systems in domain. In case of no system id specified, it is broadcasted to domain.
        /// </summary>
        /// <param name="deviceCommand">The <see cref="ISystemCommand"/> to send the message to.</param>
        /// <param name="sendToAllSystems">If set to <c>True</c>, it sends to all system within domain.</param>
        /// <param name="cancellationToken">A mechanism for signalling cancel</param>
        /// <returns>Message result for the specified command</returns>
        public MessageResult Execute(IDeviceCommand deviceCommand, bool sendToAllSystems, CancellationToken cancellationToken)
        {
            // Stays null when no target is found, so callers can get null back.
            MessageResult messageResult = null;

            if (sendToAllSystems)
            {
                // Every processor that holds the object is mapped to its system address, so a
                // command for an object spread over several systems reaches each of them once.
                ReadOnlyCollection<uint> processorIds = ObjectToProcessorMap.GetProcessorIds(deviceCommand.ObjectId);
                ushort[] systemAddresses = ProcessorToSystemMap.Instance.GetSystemAddressesForProcessorIds(processorIds);
                // The command is built before the address check. With no systems found,
                // GetRuntimeServerCommand still validates the command type and may throw.
                Command runtimeServerCommand = this.GetRuntimeServerCommand(
                    deviceCommand, cancellationToken);

                if (systemAddresses.Length > 0)
                {
                    messageResult = this.Communicator.SendCommandToSystems(
                        runtimeServerCommand, systemAddresses);
                }
            }
            else
            {
                // When false, the call falls back to routing through the master processor.
                messageResult = Execute(deviceCommand, cancellationToken);
            }

            return messageResult;
        }

        /// <summary>
        /// This method sends a command to specified systemIDs. If no system IDs are specified, the command is executed the default way.
        /// </summary>
        /// <param name="deviceCommand">The command to be executed on specified systemsIDs</param>
        /// <param name="systemIDs">The list of systemIDs to send</param>
        /// <param name="cancellationToken">A mechanism for signalling cancel</param>
        public MessageResult Execute(IDeviceCommand deviceCommand, List<ushort> systemIDs, CancellationToken cancellationToken)
        {
            // The ids in systemIDs are sent as system addresses directly, without the map lookup
            // that Execute(Command, ReadOnlyCollection<uint>) applies to its ids.
            MessageResult messageResult = null;

            if (systemIDs != null && systemIDs.Count > 0)
            {
                ushort[] systemAddresses = systemIDs.ToArray();
                Command runtimeServerCommand = this.GetRuntimeServerCommand(
                   deviceCommand, cancellationToken);

                if (systemAddresses.Length > 0)
                {
                    messageResult = this.Communicator.SendCommandToSystems(runtimeServerCommand, systemAddresses);
                }
            }
            else
            {
                // A null or empty list falls back to routing through the master processor instead
                // of broadcasting.
                messageResult = Execute(deviceCommand, cancellationToken);
            }

            return messageResult;
        }

        #region Data Transfer Commands

        /// <summary>
        /// This method sends a command to specified systemIDs on in case of no system ids specified, it broadcasts it to domain
        /// </summary>
        /// <param name="dataTransferCommand">The command to be executed on specified systemsIDs</param>
        /// <param name="cancellationToken">A mechanism for signalling cancel</param>
        public MessageResult Execute(IDataTransferCommand dataTransferCommand, CancellationToken cancellationToken)
        {
            // Each case picks a command type and a target. SystemIds cases go through Execute,
            // which broadcasts to the domain when the list is null or empty, or through
            // ExecuteSystemCommand, which sends nothing in that case. ProcessorIds[0] cases use
            // only the first processor, so they need at least one processor id, and a null or
            // empty list throws.
            switch (dataTransferCommand.DataTransferCommandType)
            {
                case DataTransferCommandType.SetDateTime:
                    return this.Execute(new GulliverCommandProcessorSetDateTime(), dataTransferCommand.SystemIds);
                case DataTransferCommandType.ClearFileSystem:
                    return this.Execute(new ClearFileSystemCommand(), dataTransferCommand.SystemIds);
                case DataTransferCommandType.Ping:        // sends ping command to all systems
                    // This is to make sure that transfer database was over and new system has been configured with appropriate systemId.
                    this.ResetCommunicatorIfNeeded(false);
                    // Exactly one processor id pings that processor. Any other count, including
                    // none, pings the listed systems, or the whole domain when no systems are
                    // listed.
                    if (dataTransferCommand.ProcessorIds != null && dataTransferCommand.ProcessorIds.Count == 1)
                    {
                        return this.ExecuteProcessorCommand(new PingCommand(cancellationToken), dataTransferCommand.ProcessorIds[0]);
                    }
                    else
                    {
                        return this.Execute(new PingCommand(cancellationToken), dataTransferCommand.SystemIds);
                    }
                case DataTransferCommandType.UploadFirmwareFiles:        // sends flash update command to master
                    // Sends the file in three phases: announce, blocks, completion.
                    return this.ExecuteUploadFilesCommand(dataTransferCommand);
                case DataTransferCommandType.UpdateDeviceFirmware:
                    return this.ExecuteProcessorCommand(new UpdateDeviceFirmwareCommand(dataTransferCommand.DataBuffer), dataTransferCommand.ProcessorIds[0]);
                case DataTransferCommandType.DevOrLinkInitialize:
                    return this.ExecuteProcessorCommand(new DevOrLinkInitializeCommand(dataTransferCommand.DataBuffer), dataTransferCommand.ProcessorIds[0]);
                case DataTransferCommandType.DevOrLinkRequestPresentStatus:
                    return this.ExecuteProcessorCommand(new DevOrLinkRequestPresentStatusCommand(dataTransferCommand.DataBuffer), dataTransferCommand.ProcessorIds[0]);
                case DataTransferCommandType.TimeclockSetEnableState:
                    // Checks that the listed systems exist, then sends the command to the whole
                    // domain.
                    return this.ExecuteTimeclockSetEnableStateCommand(dataTransferCommand);
                case DataTransferCommandType.DeviceAssignComponentAddress:
                    return this.ExecuteProcessorCommand(new DeviceAssignComponentAddressCommand(dataTransferCommand.DataBuffer), dataTransferCommand.ProcessorIds[0]);
                case DataTransferCommandType.DeviceAssignLinkAddress:
                    return this.ExecuteProcessorCommand(new DeviceAssignLinkAddressCommand(dataTransferCommand.DataBuffer), dataTransferCommand.ProcessorIds[0]);
                case DataTransferCommandType.DeviceLinkAddressingMode:
                    return this.ExecuteProcessorCommand(new DeviceLinkAddressingModeCommand(dataTransferCommand.DataBuffer), dataTransferCommand.ProcessorIds[0]);
                case DataTransferCommandType.DeviceOrComponentFinalizeAddressingMode:
                    return this.ExecuteProcessorCommand(new DeviceOrComponentFinalizeAddressingModeCommand(dataTransferCommand.DataBuffer), dataTransferCommand.ProcessorIds[0]);
                case DataTransferCommandType.DeviceSetIdentifyState:
                    return this.ExecuteProcessorCommand(new DeviceSetIdentifyStateCommand(dataTransferCommand.DataBuffer), dataTransferCommand.ProcessorIds[0]);
                case DataTransferCommandType.DeviceSetOutputLevel:
                    return this.ExecuteProcessorCommand(new DeviceSetOutputLevelCommand(dataTransferCommand.DataBuffer), dataTransferCommand.ProcessorIds[0]);
                case DataTransferCommandType.FactoryResetDevice:
                    return this.ExecuteProcessorCommand(new FactoryResetDeviceCommand(dataTransferCommand.DataBuffer), dataTransferCommand.ProcessorIds[0]);
                case DataTransferCommandType.DaliEmergencyTestStop:
                    // We never know if a DALI item is disconnected, we need to send it to everyone, and hope the processors behind it
                    // ignore this command
                    return this.Execute(new DaliEmergencyStopCommand(dataTransferCommand.DataBuffer), dataTransferCommand.SystemIds);
                case DataTransferCommandType.IdentifyState:
                    // ExecuteSystemCommand returns null without sending when no system ids are
                    // given, so this command is never broadcast to the domain.
                    return this.ExecuteSystemCommand(new IdentifyCommand(dataTransferCommand.DataBuffer), dataTransferCommand.SystemIds);
                case DataTransferCommandType.DeviceFirmwareUpgradeMode:
                    return this.ExecuteProcessorCommand(new DeviceFirmwareUpgradeModeCommand(dataTransferCommand.DataBuffer), dataTransferCommand.ProcessorIds[0]);
                case DataTransferCommandType.RemoteLimitSetMode:
                    return this.ExecuteProcessorCommand(new RemoteLimitSetModeCommand(dataTransferCommand.DataBuffer), dataTransferCommand.ProcessorIds[0]);
                case DataTransferCommandType.GoToLevel:
                    return this.ExecuteProcessorCommand(new GoToLevelCommand(dataTransferCommand.DataBuffer), dataTransferCommand.ProcessorIds[0]);
                case DataTransferCommandType.PresetGoToLiftAndTiltLevels:
                    return this.ExecuteProcessorCommand(new PresetGoToLiftAndTiltLevelsCommand(dataTransferCommand.DataBuffer), dataTransferCommand.ProcessorIds[0]);
                case DataTransferCommandType.RemoteLimitSetRaiseLower:
                    return this.ExecuteProcessorCommand(new RemoteLimitSetRaiseLowerCommand(dataTransferCommand.DataBuffer), dataTransferCommand.ProcessorIds[0]);
                case DataTransferCommandType.RemoteLimitSetRaiseLowerStop:
                    return this.ExecuteProcessorCommand(new RemoteLimitSetRaiseLowerStopCommand(dataTransferCommand.DataBuffer), dataTransferCommand.ProcessorIds[0]);
                case DataTransferCommandType.RemoteLimitSetAssignOpenCloseLimit:
                    return this.ExecuteProcessorCommand(new RemoteLimitSetAssignOpenCloseLimitCommand(dataTransferCommand.DataBuffer), dataTransferCommand.ProcessorIds[0]);
                case DataTransferCommandType.PingLinkDevice:
                    return this.ExecuteProcessorCommand(new PingLinkDeviceCommand(dataTransferCommand.DataBuffer), dataTransferCommand.ProcessorIds[0]);
                case DataTransferCommandType.DeviceLinkSetConfigProperty:
                    return this.ExecuteProcessorCommand(new DeviceLinkSetConfigPropertyCommand(dataTransferCommand.DataBuffer), dataTransferCommand.ProcessorIds[0]);
                case DataTransferCommandType.ShadeIdentifyOnInterfaceAddress:
                    return this.Execute(new ShadeIdentifyOnInterfaceAddressCommand(dataTransferCommand.DataBuffer), dataTransferCommand.SystemIds);
                case DataTransferCommandType.QueryBallastProperty:
                    return this.ExecuteProcessorCommand(new QueryBallastPropertyCommand(dataTransferCommand.DataBuffer), dataTransferCommand.ProcessorIds[0]);
                case DataTransferCommandType.SetBallastProperty:
                    return this.ExecuteProcessorCommand(new SetBallastPropertyCommand(dataTransferCommand.DataBuffer), dataTransferCommand.ProcessorIds[0]);
                case DataTransferCommandType.DMXOutputFlashLevel:
                    return this.ExecuteProcessorCommand(new DMXOutputFlashCommand(dataTransferCommand.DataBuffer), dataTransferCommand.ProcessorIds[0]);
                case DataTransferCommandType.DMXVerifyLinkWiring:
                    return this.ExecuteProcessorCommand(new DMXVerifyLinkWiringCommand(dataTransferCommand.DataBuffer), dataTransferCommand.ProcessorIds[0]);
                case DataTransferCommandType.RequestDeviceNotInDatabase:
                    // The cancellation token goes into the command itself, as it does for the ping
                    // commands.
                    return this.ExecuteSystemCommand(new RequestDeviceNotInDatabaseCommand(dataTransferCommand.DataBuffer, cancellationToken), dataTransferCommand.SystemIds);
                case DataTransferCommandType.GoToLoadState:
                    // The same command type goes either to the listed systems or to the first
                    // processor, depending on the target type the client asked for.
                    if (dataTransferCommand.CommandTargetType == DeviceCommandTargetType.ProcessorSystem)
                    {
                        return this.ExecuteSystemCommand(new GoToLoadStateCommand(dataTransferCommand.DataBuffer), dataTransferCommand.SystemIds);
                    }
                    else
                    {
                        return this.ExecuteProcessorCommand(new GoToLoadStateCommand(dataTransferCommand.DataBuffer), dataTransferCommand.ProcessorIds[0]);
                    }

                default:
                    // Any unmapped command type is rejected, and the type's name goes into the
                    // localized message.
                    throw new BelridorInvalidArgumentException(I18NStringKey.Server_BadParameters, dataTransferCommand.DataTransferCommandType.ToString());
            }
        }

        #endregion

        /// <summary>
        /// Reset Communication layer
        /// </summary>
        /// <param name="macAddress">Mac address of processor used to gather ip address for processor communication</param>
        /// <param name="validateIPForProcCommunication">Flag to force refresh of ip address for processor communication</param>
        /// <returns>True if communication was reset</returns>
        public bool ResetCommunication(string macAddress, bool validateIPForProcCommunication)
        {
            // True only when a new communicator was actually built during this call.
            bool resetCommunicationResult = false;

            // The IP address before any rediscovery is kept so it can be compared with the address
            // afterwards.
            IPAddress processorCommunicationIP = GulliverConfiguration.Instance.LocalIPAddressForProcessorCommunications;

            // Discovery runs through the given MAC address when no local IP has been chosen yet,
            // or when the caller forces a refresh.
            if (processorCommunicationIP == null || validateIPForProcCommunication)
            {
                Infrastructure.ProcessorInformation.ProcessorDiscoverer.UpdateIPAddressForProcessorCommunications(macAddress);
            }

            IPAddress updatedProcessorCommunicationIP = GulliverConfiguration.Instance.LocalIPAddressForProcessorCommunications;

            // The communicator is rebuilt when no IP was known before, when discovery changed the
            // IP, or when no communicator exists. In every case an IP must be known now, so a
            // failed discovery leaves everything unchanged and returns false.
            if (processorCommunicationIP == null ||
                !processorCommunicationIP.Equals(updatedProcessorCommunicationIP) ||
                this.communicator == null)
            {
                if (updatedProcessorCommunicationIP != null)
                {
                    this.ResetCommunicator();
                    resetCommunicationResult = true;
                }
            }

            return resetCommunicationResult;
        }

        /// <summary>
        /// Reset Communication layer
        /// </summary>
        public void ResetCommunication()
        {
            // Rebuilds unconditionally, without resetting the processor-to-system map and without
            // taking resetCommunicatorLocker.
            this.ResetCommunicator();
        }

        /// <summary>
        /// Reset Communicator when topology is different
        /// </summary>
        /// <param name="resetSystemMap">Flag indicating whether ProcessorToSystemMap should be reset</param>
        public void ResetCommunicatorIfNeeded(bool resetSystemMap = true)
        {
            lock (resetCommunicatorLocker)
            {
                if (resetSystemMap)
                {
                    // Reloading the map first makes the comparison below use the current database
                    // instead of stale assignments.
                    ProcessorToSystemMap.Instance.Reset();
                }

                // A rebuild happens only when some system, address or processor assignment
                // differs. Otherwise the existing communicator and its connections are kept.
                if (this.IsTopologyDifferent())
                {
                    this.ResetCommunicator();
                }
                else if (ProcessorToSystemMap.InstanceWithoutLoad.IsNonDatabaseMode)
                {
                    // In non-database mode with an unchanged topology, every processor is marked
                    // as responding.
                    CommunicationManager.Instance.Topology.SetAllProcessorsRespondingStatus(true);
                }
            }
        }

        /// <summary>
        /// Reset TCP communication after activation of scene(s).
        /// </summary>
        /// <remarks>
        /// This fixes an oddity with LTDEV1119. That is, when a scene is
        /// turned on, we start to see TIMEOUT_ERROR messages when talking to
        /// TCP-connected systems. Forcing a disconnect after scene transition
        /// corrects the issue.
        /// </remarks>
        public void ResetTCPCommunication()
        {
            // Only connections are closed here. The topology and the communicator stay as they
            // are.
            IEnumerable<ushort> systemIdList = CommunicationManager.Instance.Topology.GetAllSystemIds();

            foreach (ushort systemId in systemIdList)
            {
                TCPClientManager.Instance.CloseConnection(systemId);
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Validate the state of CommunicationEvent class
        /// <list type ="bullet">
        /// <item>If communication entity becomes invalid, will rebirth the communication entity</item>
        /// <item>Called only when Gulliver is not a server, but a web client which hosts runtime server</item>
        /// </list>
    /// </summary>
        private static void ValidateCommunicationEntity()
        {
            // Only a CommunicationEntity is checked, so a null communicator or the test
            // communicator is never rebuilt here. Each Communicator read takes and releases the
            // read lock on its own, so no read lock is still held when ResetCommunicator takes the
            // writer lock.
            if (instance.Communicator != null &&
                instance.Communicator is CommunicationEntity &&
                !(instance.Communicator as CommunicationEntity).IsValid)
            {
                // The map is reset before the rebuild, just as in the constructor.
                ProcessorToSystemMap.Instance.Reset();
                instance.ResetCommunicator();
            }
        }

        /// <summary>
        /// Check whether the system address assignment of processors is different from what is stored in CommunicationTopology of communication layer
        /// </summary>
        /// <returns></returns>
        private bool IsTopologyDifferent()
        {
            // Returns true at the first difference between the database's layout and the
            // communication topology, checking in this order: system count, multicast base, then
            // for each system its presence, TCP address, UDP address and processor set.
            NetworkTopology topology = CommunicationManager.Instance.Topology;

            ReadOnlyCollection<uint> systemIds = ProcessorToSystemMap.Instance.GetAllSystems();

            // The topology's system ids are cast to List<ushort> so Contains can be used on them
            // below.
            List<ushort> committedSystemIds = (List<ushort>)topology.GetAllSystemIds();

            //Check if the communication manager is in Sync with the Database
            if (systemIds.Count != committedSystemIds.Count)
            {
                return true;
            }

            // With no system on either side there is nothing more to compare; the code below reads
            // systemIds[0].
            if (systemIds.Count == 0)
            {
                return false;
            }

            //Check if the multicast address is same as system Id
            byte[] multicastAddress = topology.MakeAddress(0).GetAddressBytes();
            byte[] systemMulticastAddress = ProcessorToSystemMap.Instance.GetMulticastAddressForSystem(systemIds[0])
                .GetAddressBytes();

            systemMulticastAddress[3] = Convert.ToByte(0x00);

            for (int i = 0; i < 4; i++)
            {
                if (multicastAddress[i] != systemMulticastAddress[i])
                {
                    return true;
                }
            }

            foreach (uint systemId in systemIds)
            {
                // The database system id is mapped to its address in the domain. A null lookup
                // goes through Convert.ToUInt16(object) and becomes 0.
                ushort systemAddress = Convert.ToUInt16(ProcessorToSystemMap.Instance.GetAddressOfSystemInDomain(systemId));

                //Check if a system present in database is not present in communication manager
                if (!committedSystemIds.Contains(systemAddress))
                {
                    return true;
                }

                //Check if the System has the same TCP address
                IPAddress systemTCPAddress = ProcessorToSystemMap.Instance.GetAddressForSystemBasedOnProtocol(
                    systemId, CommunicationProtocolType.Tcp);

                // The topology's TCP address for this system must equal the address derived from
                // the database.
                if (!topology.GetAddress(systemAddress, CommunicationProtocolType.Tcp).Equals(systemTCPAddress))
                {
                    return true;
                }

                //Check if the System has the same UDP address
                IPAddress systemUDPAddress = ProcessorToSystemMap.Instance.GetAddressForSystemBasedOnProtocol(
                    systemId, CommunicationProtocolType.Udp);

                if (!topology.GetAddress(systemAddress, CommunicationProtocolType.Udp).Equals(systemUDPAddress))
                {
                    return true;
                }

                // Check if the processor Ids are in sync
                ReadOnlyCollection<uint> processorIds = ProcessorToSystemMap.Instance.GetProcessorAddressesForSystem((uint)systemAddress);

                // The topology stores processor ids as bytes, so the database ids are narrowed to
                // byte before the membership test below.
                List<byte> addressAssignments = (List<byte>)topology.GetAllProcessorIds(systemAddress);

                // Equal counts together with every database id being present below means the two
                // sets match, provided neither list holds duplicates.
                if (addressAssignments.Count != processorIds.Count)
                {
                    return true;
                }

                foreach (uint tempProcessorId in processorIds)
                {
                    // Only the low byte is kept, so a database id of 257 is compared as 1.
                    byte processorId = (byte)tempProcessorId;
                    if (!addressAssignments.Contains(processorId))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Execute Timeclock SetEnable State command.
        /// </summary>
        /// <param name="dataTransferCommand">Data contract holding systemIds and command parameters</param>
        /// <returns>Message result for the specified command</returns>
        private MessageResult ExecuteTimeclockSetEnableStateCommand(IDataTransferCommand dataTransferCommand)
        {
            // The listed system ids are used only to check that at least one of them is known. An
            // empty or unknown list throws, and a valid list still leads to a send to the whole
            // domain.
            if (this.GetAddressesOfSystemsToTransferTo(dataTransferCommand.SystemIds).Length == 0)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.Server_NoSystemsToDownloadException);
            }

            return this.Communicator.SendCommandToDomain(new TimeclockSetEnableStateCommand(dataTransferCommand.DataBuffer));
        }

        /// <summary>
        /// Send one or more files to one or all systems.
        /// </summary>
        /// <param name="dataTransferCommand">Data contract holding systemIds and the data to send</param>
        /// <returns>Message result for the specified command</returns>
        private MessageResult ExecuteUploadFilesCommand(IDataTransferCommand dataTransferCommand)
        {
            // Stops at the first failed phase and returns that result. The completion command goes
            // out only after the announcement and every block succeeded.
            MessageResult messageResult = null;

            byte[] dataArray = dataTransferCommand.DataBuffer;
            ReadOnlyCollection<uint> processorIds = dataTransferCommand.ProcessorIds;

            // A system id of 0 means no system was chosen. Only the first system id is used, and
            // the others are ignored.
            uint systemAddress = 0u;
            if (dataTransferCommand.SystemIds != null && dataTransferCommand.SystemIds.Count > 0)
            {
                systemAddress = dataTransferCommand.SystemIds[0];
            }

            ushort[] systemAddresses = new ushort[0];
            if (systemAddress != 0)
            {
                // An unknown system id leaves the address list empty, which leads to the exception
                // below.
                ushort? tempSystemAddress = ProcessorToSystemMap.Instance.GetAddressOfSystemInDomain(systemAddress);

                if (tempSystemAddress != null)
                {
                    systemAddresses = new ushort[] { tempSystemAddress.Value };
                }
            }
            else
            {
                // Without a system id, the targets are the systems hosting the listed processors.
                systemAddresses = ProcessorToSystemMap.Instance.GetSystemAddressesForProcessorIds(processorIds);
            }

            if (systemAddresses.Length == 0)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.Server_NoSystemsToDownloadException);
            }

            // The announcement carries the file name and the total byte count. The completion
            // command repeats the byte count.
            SendSystemFileCommand sendFilesCommand = new SendSystemFileCommand(dataTransferCommand.FileName, (uint)dataArray.GetLength(0));
            messageResult = Communicator.SendCommandToSystems(sendFilesCommand, systemAddresses);
            if (messageResult.Failed)
            {
                return messageResult;
            }

            // Peform Flash Transfer
            messageResult = this.TransferDataFileBlocks(dataArray, systemAddresses);
            if (messageResult.Failed)
            {
                return messageResult;
            }

            GulliverCommandDataFileTransferComplete dataFileTransferComplete = new GulliverCommandDataFileTransferComplete((uint)dataArray.GetLength(0));

            messageResult = this.Communicator.SendCommandToSystems(dataFileTransferComplete, systemAddresses);

            return messageResult;
        }

        /// <summary>
        /// This method sends a command to specified systemIDs
        /// </summary>
        /// <param name="command">The command to send</param>
        /// <param name="systemIds">A list of system(s) to send the command to</param>
        /// <returns>Message result for the specified command</returns>
        public MessageResult Execute(Command command, ReadOnlyCollection<uint> systemIds)
        {
            // Null or empty system ids broadcast to the whole domain. Otherwise each id is
            // translated to a domain address and unknown ids are dropped.
            MessageResult messageResult = null;

            if (systemIds == null || systemIds.Count == 0)
            {
                messageResult = this.Communicator.SendCommandToDomain(command);
            }
            else
            {
                ushort[] systemAddresses = this.GetAddressesOfSystemsToTransferTo(systemIds);

                if (systemAddresses.Length == 0)
                {
                    // When ids were given but none of them is known, the method throws instead of
                    // sending nothing.
                    throw new BelridorInvalidArgumentException(I18NStringKey.Server_NoSystemsToDownloadException);
                }

                messageResult = this.Communicator.SendCommandToSystems(
                    command, systemAddresses);
            }

            return messageResult;
        }

        /// <summary>
        /// Executes System Command.(not to intended to use otherr than executing system command.)
        /// </summary>
        /// <param name="command">Command to be executed on systems.</param>
        /// <param name="systemIds">Systems' identifier on which command needs to be executed.</param>
        /// <returns>MessageResult for the command executed.</returns>
        public MessageResult ExecuteSystemCommand(Command command, ReadOnlyCollection<uint> systemIds)
        {
            // Unlike Execute, no ids means nothing is sent, and the method returns null instead of
            // broadcasting to the domain.
            if (systemIds == null || systemIds.Count == 0)
            {
                return null;
            }

            MessageResult messageResult = null;

            messageResult = this.Execute(command, systemIds);
            return messageResult;
        }

        /// <summary>
        /// This method sends a command to a specified processorId
        /// </summary>
        /// <param name="command">The command to send</param>
        /// <param name="processorId">The system to send the command to</param>
        /// <returns>Message result for the specified command</returns>
        public MessageResult ExecuteProcessorCommand(Command command, uint processorId)
        {
            // Starts as failed, so a failed lookup returns a failure result without calling the
            // communicator.
            MessageResult messageResult = new MessageResult();
            messageResult.Failed = true;
            uint? processorAddress = ProcessorToSystemMap.Instance.GetAddressOfProcessorInSystem(processorId);
            ushort? systemAddress = (ushort?)ProcessorToSystemMap.Instance.GetSystemAddressForProcessorId(processorId);

            if (processorAddress != null && systemAddress != null)
            {
                // The processor's in-system address is narrowed to a byte for the protocol,
                // keeping only its low 8 bits.
                messageResult = this.Communicator.SendCommandToProcessor(
                    command,
                    systemAddress.Value,
                    (byte)processorAddress.Value);
            }
            else
            {
                // Each string is empty when its lookup succeeded and "not " when it returned null.
                // The two strings fill the localized message.
                string srcSystemAdd = processorAddress != null ? string.Empty : "not ";
                string srcProcessorAdd = systemAddress != null ? string.Empty : "not ";
                Exception sendCommandException = new BadResponseException(
                       17,
                       typeof(UpdateDeviceFirmwareErrorType),
                       I18NStringKey.RuntimeServer_ProcessorSystemAddNotFound,
                       srcSystemAdd,
                       srcProcessorAdd);
                // The processor id is logged so the failed lookup can be traced. The exception is
                // then attached to the returned failure result.
                Log.LogError(
                    sendCommandException,
                    "ExecuteProcessorCommand() : processorId for systemAddress and processorAddress lookup: {ProcessorId}",
                    processorId);
                messageResult.AddException(sendCommandException);
            }

            return messageResult;
        }

        /// <summary>
        /// Finds the address of all the systems in the domain which are present from the system ids.
        /// </summary>
        /// <param name="systemIds">List of systemIds</param>
        /// <returns>List of System addresses</returns>
        private ushort[] GetAddressesOfSystemsToTransferTo(ReadOnlyCollection<uint> systemIds)
        {
            // Ids with no domain address are skipped, and duplicates are kept. The result can be
            // empty, and callers decide what an empty list means.
            List<ushort> systemAddresses = new List<ushort>();

            foreach (uint systemId in systemIds)
            {
                ushort? systemAddress = ProcessorToSystemMap.Instance.GetAddressOfSystemInDomain(systemId);

                if (systemAddress != null)
                {
                    systemAddresses.Add(systemAddress.Value);
                }
            }

            return systemAddresses.ToArray();
        }

        /// <summary>
        /// Method to get the runtime action and validate the input for it.
        /// </summary>
        /// <param name="deviceCommand">Command that the runtime could send</param>
        /// <param name="cancellationToken">A mechanism for signalling cancel</param>
        /// <returns>Command to be sent to the processor</returns>
        private Command GetRuntimeServerCommand(IDeviceCommand deviceCommand, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Create a get command or a set command depending on what the DeviceCommand type is.
            switch (deviceCommand.DeviceCommandType)
            {
                case DeviceCommandType.GetRuntimeProperty:
                    return new GetRuntimePropertyCommand(deviceCommand.MonitorIdentifier, cancellationToken);
                case DeviceCommandType.SetRuntimeProperty:
                    // The Set command carries the value and the flag for updating immediately.
                    return new SetRuntimePropertyCommand(
                        deviceCommand.MonitorIdentifier,
                        deviceCommand.Value,
                        deviceCommand.UpdateImmediately);
                case DeviceCommandType.GetConfigurationProperty:
                    if (deviceCommand.MonitorIdentifier != null)
                    {
                        return new GetConfigurationPropertyCommand((MonitorIdentifier)deviceCommand.MonitorIdentifier, cancellationToken);
                    }
                    else
                    {
                        return new GetConfigurationPropertyCommand(deviceCommand.MultiPropertyMonitorValue, cancellationToken);
                    }
                case DeviceCommandType.SetConfigurationProperty:
                    if (deviceCommand.MonitorIdentifier != null)
                    {
                        return new SetConfigurationPropertyCommand(
                        (MonitorIdentifier)deviceCommand.MonitorIdentifier, deviceCommand.Value);
                    }
                    else
                    {
                        return new SetConfigurationPropertyCommand(deviceCommand.MultiPropertyMonitorValue);
                    }

                default:
                    // Any other command type is rejected, and the type's name goes into the
                    // localized message.
                    throw new BelridorInvalidArgumentException(I18NStringKey.Server_BadParameters, deviceCommand.DeviceCommandType.ToString());
            }
        }

        /// <summary>
        /// Transfers the block of data by slicing through them
        /// </summary>
        /// <param name="dataArray">Array containing data to be sent</param>
        /// <param name="systemAddresses">List of system addresses to send it to</param>
        /// <returns>The result of the flash transfer operation</returns>
        private MessageResult TransferDataFileBlocks(byte[] dataArray, ushort[] systemAddresses)
        {
            // Splits the buffer into ceil(length / MaxPacketSizeInBytes) blocks, each numbered by
            // its index. For example, 2500 bytes with a 1024-byte limit give blocks 0 and 1 of
            // 1024 bytes and block 2 of 452 bytes. The first failed send stops the loop. With an
            // empty buffer the loop never runs and null is returned.
            int startIndex = 0;
            int endIndex = 0;
            MessageResult currentResult = null;

            // for all the packets to be sent
            for (int counter = 0; counter < Math.Ceiling((double)dataArray.GetLength(0) / CommunicationManager.Instance.Policy.MaxPacketSizeInBytes); counter++)
            {
                // The block's start offset is its index times the maximum packet size, read fresh
                // from the policy on each pass.
                startIndex = counter * (int)CommunicationManager.Instance.Policy.MaxPacketSizeInBytes;
                byte[] tempBuffer;

                // if its the last packet, copy whatever remains in the original buffer
                if (counter == Math.Ceiling((double)dataArray.GetLength(0) / CommunicationManager.Instance.Policy.MaxPacketSizeInBytes) - 1)
                {
                    // The last block runs to the end of the buffer and is sized to the remaining
                    // bytes, so it may be shorter than the others.
                    endIndex = dataArray.GetLength(0);
                    tempBuffer = new byte[endIndex - startIndex];
                }
                else
                {
                    // A block that is not the last one is always exactly the maximum packet size.
                    endIndex = (counter + 1) * (int)CommunicationManager.Instance.Policy.MaxPacketSizeInBytes;
                    tempBuffer = new byte[CommunicationManager.Instance.Policy.MaxPacketSizeInBytes];
                }

                Array.Copy(dataArray, startIndex, tempBuffer, 0, endIndex - startIndex);
                // The block index goes with the data, so each packet carries its place in the
                // file.
                GulliverCommandDataFileTransferBlock dataFileTransferBlock = new GulliverCommandDataFileTransferBlock(tempBuffer, (uint)counter);

                currentResult = this.Communicator.SendCommandToSystems(dataFileTransferBlock, systemAddresses);

                if (currentResult.Failed)
                {
                    return currentResult;
                }
            }

            return currentResult;
        }

        /// <summary>
        /// Constructs Low level Communication objects
        /// </summary>
        private void ResetCommunicator()
        {
            // The writer lock keeps every reader from fetching the field while it is being
            // replaced.
            using (AcquireCommunicatorWriterLock())
            {
                // The old communicator is disposed and cleared before the new one is created. A
                // failed creation therefore leaves the field null, and ResetCommunication, which
                // rebuilds when no communicator exists, can try again.
                if (this.communicator != null)
                {
                    this.communicator.Dispose();
                    this.communicator = null;
                }

                try
                {
                    // Test mode gets a test communicator instead of a real one.
                    if (CoreInfrastructureUtilities.IsInTestMode)
                    {
                        this.communicator = new UnitTestCommunicator();
                    }
                    else
                    {
                        this.communicator = new CommunicationEntity();
                    }
                }
                catch (System.Net.Sockets.SocketException sockEx)
                {
                    // An address that is not available or already in use is reported as a
                    // diagnostic. Every socket error is then logged and rethrown to the caller.
                    if (sockEx.SocketErrorCode == System.Net.Sockets.SocketError.AddressNotAvailable)
                    {
                        ExceptionProcessor.ProcessException(sockEx, ExceptionSeverity.Debug);
                        this.communicator = null;
                    }
                    else if (sockEx.SocketErrorCode == System.Net.Sockets.SocketError.AddressAlreadyInUse)
                    {
                        ExceptionProcessor.ProcessException(sockEx, ExceptionSeverity.Debug);
                    }

                    Log.LogError(sockEx);
                    throw;
                }
                catch (Exception ex)
                {
                    // Any other failure is logged and rethrown, leaving the field null.
                    Log.LogError(ex);
                    throw;
                }
            }
        }

        #endregion

        #region IDisposable methods

        /// <summary>
        /// Public dispose method
        /// </summary>
        public void Dispose()
        {
            // Finalization is suppressed because disposal has already run.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Dispose the <see cref="CommunicationEntity"/> instance used by RuntimeServer
        /// </summary>
        /// <param name="isDisposing">Flag indicating if we are called from inside dispose method</param>
        private void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                // The communicator and the map singleton are both disposed. Clearing instance
                // makes the next Instance access build a fresh server.
                if (this.communicator != null)
                {
                    this.communicator.Dispose();
                }

                ProcessorToSystemMap.DisposeInstance();
                instance = null;
            }
        }
        #endregion

        #region Internal methods

        /// <summary>
        /// Resets runtime server state
        /// </summary>
        internal static void Reset()
        {
            // Does nothing when no server has been built yet.
            if (instance != null)
            {
                instance.Dispose();
            }
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Acquire read lock over communicator if not already aquired.
        /// To be used within "using" statement to enfoce the dispose of unmanaged components.
        /// </summary>
        /// <returns>An disposable object that will release the lock when of agruiment</returns>
        static DisposableHandle AcquireCommunicatorReadLock()
        {
            // A thread that already holds either lock gets a handle that releases nothing.
            // Re-entering a no-recursion ReaderWriterLockSlim would throw LockRecursionException,
            // for example when Communicator is read while ResetCommunicator holds the writer lock.
            if (!communicatorLock.IsReadLockHeld && !communicatorLock.IsWriteLockHeld)
            {
                communicatorLock.EnterReadLock();
                // The flag given to the handle tells the release method whether this call actually
                // entered the lock.
                return DisposableHandle.Create(ReleaseCommunicatorReadLock, true);
            }

            return DisposableHandle.Create(ReleaseCommunicatorReadLock, false);

        }

        /// <summary>
        /// Releases read lock over communicator if apllicable.
        /// </summary>
        /// <param name="releaseLock">Inidicates whether to release read lock</param>
        private static void ReleaseCommunicatorReadLock(bool releaseLock)
        {
            if (releaseLock)
            {
                // Runs only for handles that entered the lock themselves.
                communicatorLock.ExitReadLock();
            }
        }

        /// <summary>
        /// Acquire writer lock over communicator if not already aquired.
        /// To be used within "using" statement to enfoce the dispose of unmanaged components.
        /// </summary>
        /// <returns>An disposable object that will release the lock when of agruiment.</returns>
        static DisposableHandle AcquireCommunicatorWriterLock()
        {
            // If this thread already holds the read lock, the writer lock is not entered, and the
            // returned handle releases nothing.
            if (!communicatorLock.IsReadLockHeld && !communicatorLock.IsWriteLockHeld)
            {
                communicatorLock.EnterWriteLock();
                return DisposableHandle.Create(ReleaseCommunicatorWriterLock, true);
            }

            return DisposableHandle.Create(ReleaseCommunicatorWriterLock, false);

        }

        /// <summary>
        /// Releases write lock over communicator if apllicable.
        /// </summary>
        /// <param name="releaseLock">Inidicates whether to release write lock</param>
        private static void ReleaseCommunicatorWriterLock(bool releaseLock)
        {
            if (releaseLock)
            {
                // Runs only for handles that entered the lock themselves.
                communicatorLock.ExitWriteLock();
            }
        }

        #endregion

        #region Logging

        /// <summary>
        /// Every log call in this class uses this shared logger.
        /// </summary>
        private static Microsoft.Extensions.Logging.ILogger<DeviceCommandServer> Log => BelridorLogging<DeviceCommandServer>.Log;

        #endregion
    }
}
