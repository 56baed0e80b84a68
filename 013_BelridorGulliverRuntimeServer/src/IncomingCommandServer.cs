/*
 * Keeps one process-wide registry of monitoring clients, keyed by observer id, and passes incoming
 * processor commands out to them through per-client proxies. Subscribe creates a proxy chosen by
 * the client's subscription policy. On the first subscription it also registers the shared
 * instance with the servant factory for one-way messages, which is how Execute later gets called.
 * Execute turns the header's operation id into a command, unmarshals its value and hands it to
 * Notify, which gives it to every proxy, while pull clients get their data when RequestData is
 * called. All access to the map goes through lockHandle, and every unsubscribe path disposes the
 * proxy it removes.
 */
using Belridor.Gulliver.Infrastructure.ClientServerFramework;
using Belridor.Gulliver.Infrastructure.CommunicationFramework;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Action;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.RetrofitCommand;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using System;
using System.Collections.Generic;
using System.Net.Sockets;

namespace Belridor.Gulliver.RuntimeServer
{
    public class IncomingCommandServer : MarshalByRefObject, IIncomingCommandSubject, IDisposable, IServant
    {
        // The reason for doing this is singleton object created across 
        // the app domain will not work. When singleton object is marshalled by
        // reference it actually does a remoting call. This violates the doctine of 
        // singleton which says that there is alway only 1 ever accessible instance
        // since singleton is accessed in both apps we need to avoid the remoting call
        // hence this approach.  Advantage of getting a single instance accessed by both
        // the app domains
        private static object instanceLocker = new object();

        /// <summary>
        /// Private, so Instance is the only way to get an object; every later member relies on the
        /// map and the lock being created here.
        /// </summary>
        private IncomingCommandServer()
        {
            clientIdToClientProxyMapping = new Dictionary<MonitorObserverId, IIncomingCommandClientProxy>();
            lockHandle = new object();
        }

        public static IncomingCommandServer Instance
        {
            get
            {
                // The null check and the creation both happen under instanceLocker, so two threads
                // asking at once cannot each build an instance; after that the same object is
                // always returned, and Reset does not replace it.
                lock (instanceLocker)
                {
                    if (instance == null)
                    {
                        instance = new IncomingCommandServer();
                    }
                    return instance;
                }
            }
        }

        public void Subscribe(IMonitorObserver client)
        {
            lock (lockHandle)
            {
                try
                {
                    // A client whose identifier is already mapped is ignored, so a repeat
                    // subscription keeps the existing proxy and the policy it was created with.
                    if (!clientIdToClientProxyMapping.ContainsKey(client.Identifier))
                    {
                        // Registration happens once and uses the static instance rather than this,
                        // so the processor's Command messages reach Execute only after some client has subscribed;
                        // if the registration throws a SocketException the flag stays false and
                        // the next Subscribe tries again.
                        if (!isRegisteredToServantFactory)
                        {
                            ServantFactory.Instance.AddNonOperationFactory(CommunicationManager.MessageType.Command, instance);
                            isRegisteredToServantFactory = true;
                        }

                        // If CreateClientProxy throws a SocketException, nothing is added and the
                        // catch below leaves the client unsubscribed without telling the caller.
                        clientIdToClientProxyMapping.Add(client.Identifier, CreateClientProxy(client));
                    }
                }
                catch (SocketException)
                {
                    // Failed to subscribe, no exception need to be thrown, log would be shown with this exception already
                }
            }
        }

        public bool IsSubscribed(IMonitorObserver client)
        {
            lock (lockHandle)
            {
                if (clientIdToClientProxyMapping.ContainsKey(client.Identifier))
                    return true;
                else
                    return false;
            }
        }

        // This method is called when you just set the ShouldPublish property to false
        // for a client.
        public void Unsubscribe(IMonitorObserver client)
        {
            Unsubscribe(client.Identifier);
        }

        public void Unsubscribe(MonitorObserverId monitorObserverId)
        {
            // If this method is called repeatedly for the same client, it can get called
            // after we've unsubscribed, in which case it's already been disposed.
            // Hence the "if".
            lock (lockHandle)
            {
                if (clientIdToClientProxyMapping.ContainsKey(monitorObserverId))
                {
                    ((IDisposable)clientIdToClientProxyMapping[monitorObserverId]).Dispose();
                    // Disposal and removal both happen inside the lock, so Notify, which takes the
                    // same lock, never reaches a disposed proxy that is still in the map.
                    clientIdToClientProxyMapping.Remove(monitorObserverId);
                }
            }
        }

        internal void UnsubscribeIfSubscribed(IMonitorObserver monitorClient)
        {
            UnsubscribeIfSubscribed(monitorClient.Identifier);
        }
        
        internal void UnsubscribeIfSubscribed(MonitorObserverId monitorObserverId)
        {
            bool unsubscribe;
            lock (lockHandle)
            {
                // The check runs under the lock, and the lock is released before calling
                // Unsubscribe, which takes it again and checks once more, so a client removed in
                // between is simply skipped.
                unsubscribe = clientIdToClientProxyMapping.ContainsKey(monitorObserverId);
            }
            if (unsubscribe)
                Unsubscribe(monitorObserverId);
        }


        public void RequestData(IMonitorObserver client)
        {
            try
            {
                PullTypeIncomingCommandClientProxy pullTypeClientProxy = null;
                lock (lockHandle)
                {
                    // An unknown client raises ClientNotSubscribedException; only SocketException
                    // is caught below, so this exception reaches the caller.
                    if (clientIdToClientProxyMapping.ContainsKey(client.Identifier))
                    {
                        // Push proxies fail the as cast and leave pullTypeClientProxy null, which
                        // makes the call a no-op for them.
                        pullTypeClientProxy = clientIdToClientProxyMapping[client.Identifier] as PullTypeIncomingCommandClientProxy;
                    }
                    else
                    {
                        throw new ClientNotSubscribedException(I18NStringKey.ClientNotSubscribedException);
                    }
                }
                if (pullTypeClientProxy != null)
                {
                    // The pull proxy delivers its data after the lock is released, so a slow
                    // client does not hold up other users of the map; a SocketException from it is
                    // swallowed.
                    pullTypeClientProxy.UpdateRealClient();
                }
            }
            catch (SocketException)
            {
            }
        }

        public void Notify(IncomingCommandValue commandValue)
        {
            lock (lockHandle)
            {
                // The whole fan-out runs under lockHandle, so the set of proxies cannot change
                // mid-loop, and concurrent Notify calls reach the proxies one after another in the
                // order they acquire the lock.
                foreach (IIncomingCommandClientProxy clientProxy in clientIdToClientProxyMapping.Values)
                {
                    ((IncomingCommandClientProxy)clientProxy).OnIncomingCommand(commandValue);
                }
            }
        }

        #region Cleanup
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the isDisposing path does any work: every client is unsubscribed one at a time, and
        /// each unsubscribe disposes that client's proxy.
        /// </summary>
        private void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                // The Unsubscribe operation modifies the IClientProxy mapping, so we can't do while iterating it.
                int clientCount;

                // Lock the handle only for minimal amount of time
                lock (lockHandle)
                {
                    clientCount = clientIdToClientProxyMapping.Count;
                }

                if (clientCount > 0)
                {
                    List<MonitorObserverId> currentClients;
                    // Lock the handle only for minimal amount of time
                    lock (lockHandle)
                    {
                        // Copying the keys lets Unsubscribe remove entries without changing the
                        // collection being iterated; clients added after the copy stay subscribed.
                        currentClients = new List<MonitorObserverId>(clientIdToClientProxyMapping.Keys);
                    }

                    // Need to do this outside the above lock to avoid a deadlock with the MCS side.
                    foreach (MonitorObserverId id in currentClients)
                    {
                        Unsubscribe(id);
                    }
                }
            }
        }

        /// <summary>
        /// Used for unit test only
        /// </summary>
        internal static void Reset()
        {
            // Disposes the current instance but keeps it as the singleton, with an empty map and
            // isRegisteredToServantFactory still true, so the next Subscribe does not register
            // again.
            if (instance != null)
            {
                instance.Dispose();
            }
        }
        #endregion
        
        private static IIncomingCommandClientProxy CreateClientProxy(IMonitorObserver client)
        {
            // The policy decides the proxy type: push with a zero timer interval gets the plain
            // IncomingCommandClientProxy, push with any other interval gets the timed push proxy,
            // and pull gets the pull proxy.
            SubscriptionPolicy policy = client.GetSubscriptionPolicy();
            switch (policy.CurrentUpdateMechanisum)
            {
                case SubscriptionPolicy.UpdateMechanisum.Push:
                    if (policy.PushTimerInterval == 0)
                        return new IncomingCommandClientProxy(client);
                    return new PushTypeIncomingCommandClientProxy(client);
                case SubscriptionPolicy.UpdateMechanisum.Pull:
                    return new PullTypeIncomingCommandClientProxy(client);
            }
            // Any other update mechanism yields null.
            return null;
        }

        public IAction Execute(Belridor.Gulliver.Infrastructure.CommunicationFramework.Message.MessageHeader header, GulliverProtocolReader reader)
        {
            Command command = null;

            // The header's operation id picks which command type reads the message body; each case
            // only creates an empty command, and UnmarshalData below does the reading.
            switch ((Command.Operation)header.OperationId)
            {
                case Command.Operation.DeviceComponentPresent:
                    command = new DeviceComponentPresentCommand();
                    break;
                case Command.Operation.DeviceOrLinkCommandStatus:
                    command = new DeviceOrLinkCommandStatusCommand();
                    break;
                case Command.Operation.DevicePresent:
                    command = new DevicePresentCommand();
                    break;
                case Command.Operation.DiagnosticBeacon:
                    command = new DiagnosticBeaconCommand();
                    break;
                case Command.Operation.ProcessorFirmwareUpdateStatus:
                    command = new ProcessorFirmwareUpdateStatusCommand();
                    break;
                case Command.Operation.DeviceLinkRFComponentSelfIdentify:
                    command = new DeviceLinkRFComponentSelfIdentifyCommand();
                    break;
                case Command.Operation.ConfigurationProperty:
                    command = new ConfigurationPropertyCommand();
                    break;
                case Command.Operation.EndConfigurationProperty:
                    command = new EndConfigurationPropertyCommand();
                    break;
                case Command.Operation.RemoteLimitSetCommandStatus:
                    command = new RemoteLimitSetCommandStatusCommand();
                    break;
                case Command.Operation.PingLinkDeviceStatus:
                    command = new PingLinkDeviceStatusCommand();
                    break;
                case Command.Operation.DataFileTransferBlock:
                    command = new GulliverCommandDataFileTransferBlock();
                    break;
                case Command.Operation.DataFileTransferComplete:
                    command = new GulliverCommandDataFileTransferComplete();
                    break;
                case Command.Operation.VerifyLowEndTrim:
                    command = new VerifyLowEndTrimCommand();
                    break;
                case Command.Operation.SendDeviceToLowEndTrim:
                    command = new SendDeviceToLowEndTrimCommand();
                    break;
                case Command.Operation.RaiseRelativeLowEndTrim:
                    command = new RaiseRelativeLowEndTrimCommand();
                    break;
                case Command.Operation.StopRaiseRelativeLowEndTrim:
                    command = new StopRaiseRelativeLowEndTrimCommand();
                    break;
                case Command.Operation.SaveLowEndTrim:
                    command = new SaveLowEndTrimCommand();
                    break;
                case Command.Operation.CancelLowEndTrimSession:
                    command = new CancelLowEndTrimSessionCommand();
                    break;
                case Command.Operation.StartTweakedDataExtraction:
                    command = new StartTweakedDataExtractionCommand();
                    break;
                case Command.Operation.TweakedObjectDataBlock:
                    command = new TweakedObjectDataBlockCommand();
                    break;
                case Command.Operation.EndTweakedDataExtraction:
                    command = new EndTweakedDataExtractionCommand();
                    break;
                case Command.Operation.ResponseForInterfaceCommand:
                    command = new ResponseForInterfaceCommand();
                    break;
                case Command.Operation.QueryBallastPropertyResponse:
                    command = new QueryBallastPropertyResponseCommand();
                    break;
                case Command.Operation.DuplicateBallastAddressResponseCommand:
                    command = new DuplicateBallastAddressResponseCommand();
                    break;
                case Command.Operation.FirmwareUpgradeError:
                    command = new FirmwareUpgradeErrorCommand();
                    break;
                case Command.Operation.RequestTelnetDiagnosticUser:
                    command = new RequestTelnetDiagnosticUserCommand();
                    break;
                case Command.Operation.DatabaseUri:
                    command = new DatabaseUriCommand();
                    break;
                case Command.Operation.DatabaseTransferStatus:
                    command = new DatabaseTransferStatusCommand();
                    break;
                case Command.Operation.ReportIPLProtocolVersion:
                    command = new ReportIPLProtocolVersionCommand();
                    break;
                case Command.Operation.ReportSchemaVersion:
                    command = new ReportSchemaVersionCommand();
                    break;
                case Command.Operation.ReportDeviceTransferStatus:
                    command = new ReportDeviceTransferStatusCommand();
                    break;
                case Command.Operation.ReportDatabaseSyncInfo:
                    command = new ReportDatabaseSyncInfoCommand();
                    break;
                case Command.Operation.DatabaseSyncUri:
                    command = new DatabaseSyncUriCommand();
                    break;
                case Command.Operation.ReportDeviceNotInDatabase:
                    command = new ReportDeviceNotInDatabaseCommand();
                    break;
                // An unrecognised operation produces no command, so no client is notified, but a
                // two-way message is still acknowledged below.
                default:
                    command = null;
                    break;
            }

            // If its a valid command, notify the monitors
            if (command != null)
            {
                // UnmarshalData is given the header and reader and builds the value, which Notify
                // then passes to every subscribed proxy.
                IncomingCommandValue value = command.UnmarshalData(header, reader);
                Notify(value);
            }

            // acknowledge accordingly
            if (header.ReceiverProcessing == CommunicationManager.ReceiverProcessing.Normal)
            {
                // Only two-way messages get an Acknowledgement, which carries the incoming message
                // id; one-way messages return null.
                return new Acknowledgement(header.MessageId);
            }

            return null;
        }

        internal void ValidateClients()
        {
            lock (lockHandle)
            {
                // Iterates a copy of the keys while holding the lock for every ping, so no client
                // can subscribe or unsubscribe until all clients have been checked.
                foreach (MonitorObserverId monitorObserverId in new List<MonitorObserverId>(clientIdToClientProxyMapping.Keys))
                {
                    try
                    {
                        ((IPingable)clientIdToClientProxyMapping[monitorObserverId].RealClient).Ping();
                        // A client is marked valid only when its ping returns; a SocketException
                        // marks it invalid and the loop moves on to the next client, while any
                        // other exception leaves the loop.
                        MonitorClientLifeManager.Instance.MarkAsValid(monitorObserverId);
                    }
                    catch (SocketException)
                    {
                        MonitorClientLifeManager.Instance.MarkAsInvalid(monitorObserverId);
                    }
                }
            }
        }

        /// <summary>
        /// Used by Instance, by the registration in Subscribe and by Reset; once set, it is never
        /// cleared.
        /// </summary>
        private static IncomingCommandServer instance;

        /// <summary>
        /// Read and set only under lockHandle in Subscribe, and never reset to false.
        /// </summary>
        private bool isRegisteredToServantFactory;

        /// <summary>
        /// Holds one proxy per observer id; all writes to it, and Notify, happen under lockHandle.
        /// </summary>
        private Dictionary<MonitorObserverId, IIncomingCommandClientProxy> clientIdToClientProxyMapping;
        private readonly object lockHandle;
    }
}
