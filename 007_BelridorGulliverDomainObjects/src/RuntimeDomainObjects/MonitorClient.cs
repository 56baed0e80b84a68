/*
 * Keeps one process-wide client that the runtime server calls back with monitor values,
 * activities, commands, alerts, status and connection changes, and passes each of these on as a
 * .NET event. GetInstance builds the object and, in online mode, pings the server; if the ping
 * fails, the object stays unmarked and the next read builds another. Subscriptions go to the
 * server's monitor service and are mirrored in two local sets, so repeats are skipped and can be
 * undone in bulk. Transfer-progress activities update DeviceComponentMap and yield one progress
 * event per batch. A disconnection clears the sets, raises its event, then drops the singleton and
 * its handlers.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;
using Microsoft.Extensions.Logging;
  
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.AlertFramework;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.ClientServerFramework;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.EventType;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.RuntimeServerProxy;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using UploadType = Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.EventType.DeviceUploadProgressEvent.UploadType;
using UploadStatus = Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.EventType.DeviceUploadProgressEvent.UploadStatus;

namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects
{
    /// <summary>
    /// Contains the underlying hooks and structure for communicating with the Runtime Server through the
    /// client/server framework.
    /// </summary>
    [BelridorLogging]
    public class MonitorClient : MonitorObserver
    {
        #region Private Members

        /// <summary>
        /// The singleton and its flag are read and written together under instaceLock in
        /// GetInstance and Reset. The flag is true only after a successful ping, or right after
        /// construction when the configured mode is not online. IsInitialized looks at instance
        /// alone and reads it without the lock, so it can be true while the flag is still false.
        /// </summary>
        private static MonitorClient instance = null;
        private static bool isInstanceInitializedWithRuntimeServerOrInOfflineMode = false;
        private static object instaceLock = new object();

        /// <summary>
        /// One locker per event or collection. The lockers for commands, monitor values, alerts and
        /// activities are held both in the event accessors and while raising, each nested inside
        /// SharedLockWithQSAddressingManager. updateMonitorLocker serializes monitor batches, and
        /// the two identifier lockers guard the subscription sets.
        /// </summary>
        private static readonly object commandReceivedLocker = new object();
        private static readonly object monitorValueReceivedLocker = new object();
        private static readonly object alertsUpdatedLocker = new object();
        private static readonly object activityReceivedLocker = new object();
        private static readonly object runtimePropertyListLocker = new object();
        private static readonly object subscribedNonWildcardMonitorIdentifiersLocker = new object();
        private static readonly object subscribedWildcardMonitorIdentifiersLocker = new object();
        private static readonly object updateMonitorLocker = new object();

        /// <summary>
        /// Set through CurrentUser, read by the logout notification and set back to null by
        /// ResetFieldsAndHandlers.
        /// </summary>
        private User currentUser;

        private List<IRegisterRuntimeProperty> runtimePropertyList = new List<IRegisterRuntimeProperty>();
        /// <summary>
        /// Identifiers this client has already subscribed with the monitor server, split by kind.
        /// Each set is touched only under its own locker, either through the helpers at the end of
        /// the class or by the direct Remove in UnregisterRuntimeProperty, which takes the same
        /// locker. Being HashSets, a second Add of an equal identifier leaves a single entry.
        /// </summary>
        private HashSet<MonitorIdentifier> subscribedNonWildcardMonitorIdentifiers = new HashSet<MonitorIdentifier>();
        private HashSet<WildcardMonitorIdentifier> subscribedWildcardMonitorIdentifiers = new HashSet<WildcardMonitorIdentifier>();

        #endregion

        #region Private Constructors

        private MonitorClient()
        {
            // subscriptionPolicy is inherited; it is built from the configured GUI delay for
            // telemetry before any subscription is made. The constructor is private, so
            // GetInstance is the only way to obtain an object.
            subscriptionPolicy = new SubscriptionPolicy(GulliverConfiguration.Instance.DelayToUpdateGUIForTelemetry, 0, true, true);
        }

        #endregion


        #region Public Static Properties

        /// <summary>
        /// Gets whether an instance of the Client Monitor has been created.
        /// </summary>
        public static bool IsInitialized()
        {
            // Reports only whether an object exists, not whether the server ping succeeded; after
            // a failed ping, instance is non-null while the ready flag is false.
            return instance != null;
        }

        /// <summary>
        /// Gets an instance of the Client Monitor.
        /// </summary>
        public static MonitorClient GetInstance
        {
            get
            {
                // The whole check-and-build runs under instaceLock, the same lock Reset takes, so
                // two callers cannot both build an object and a reset cannot interleave with a
                // build.
                lock (instaceLock)
                {
                    // A new object is built not only when none exists but also when the last
                    // attempt failed to reach the server. Every read after a failed ping therefore
                    // tries again with a fresh object and its own ping.
                    if (instance == null || !isInstanceInitializedWithRuntimeServerOrInOfflineMode)
                    {
                        try
                        {
                            instance = new MonitorClient();
                            // The mode comparison ignores case, so ONLINE and online both select
                            // the ping. Any other value skips it, and the object counts as ready
                            // straight away.
                            if (String.Compare(GulliverConfiguration.Instance.CommunicationMode, "ONLINE", StringComparison.OrdinalIgnoreCase) == 0)
                            {
                                // The new object is handed to the proxy before the flag is set. If
                                // the ping throws one of the three caught exceptions, the flag
                                // stays false and the object keeps its place in instance, emptied
                                // of subscriptions, user and handlers. Any other exception leaves
                                // the lock and reaches the caller.
                                RuntimeServerProxy.RuntimeServerProxy.GetInstance(instance).PingRuntimeServer();
                            }
                            isInstanceInitializedWithRuntimeServerOrInOfflineMode = true;
                        }
                        catch (RuntimeServerNotAvailableException)
                        {
                            isInstanceInitializedWithRuntimeServerOrInOfflineMode = false;
                            instance.ResetFieldsAndHandlers();
                        }
                        catch (TransferInProgressException)
                        {
                            isInstanceInitializedWithRuntimeServerOrInOfflineMode = false;
                            instance.ResetFieldsAndHandlers();
                        }
                        catch (ArgumentNullException)
                        {
                            // Runtime service method PingRuntimeServer() calls GetInstance() method of RuntimeServierPRoxy class in which GetInstance() requires SystemName parameter which is empty string during runtime first open time.
                            isInstanceInitializedWithRuntimeServerOrInOfflineMode = false;
                            instance.ResetFieldsAndHandlers();
                        }
                    }
                }

                // Returns the object even when it is not marked ready, so callers always get an
                // instance; whether the server answered cannot be seen from the return value.
                return instance;
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets and sets the information about the currently logged in user.
        /// </summary>
        public User CurrentUser
        {
            get
            {
                return currentUser;
            }
            set
            {
                // Storing the user always triggers a login notification to the activity server, so
                // assigning the same user twice sends two login events.
                currentUser = value;
                NotifyThatUserHasLoggedIn();
            }
        }

        /// <summary>
        /// Registers the client monitor to the activity server
        /// </summary>        
        public void RegisterMoniterClientToActivityServer()
        {
            // Registers the object GetInstance returns, not necessarily this one; that object is
            // freshly built if the last ping failed. The IsSubscribed check keeps repeated calls
            // from subscribing twice.
            IActivitySubject activitySubject = RuntimeServerProxy.RuntimeServerProxy.GetInstance(GetInstance).GetActivityServer();
            if (!activitySubject.IsSubscribed(GetInstance))
                activitySubject.Subscribe(GetInstance);
        }

        /// <summary>
        /// Unregisters the client monitor from the activity server
        /// </summary>
        public void UnregisterMoniterClientFromActivityServer()
        {
            // Mirrors the registration call: it asks about, and unsubscribes, the object
            // GetInstance returns, and does nothing when that object is not subscribed.
            IActivitySubject activitySubject = RuntimeServerProxy.RuntimeServerProxy.GetInstance(GetInstance).GetActivityServer();
            if (activitySubject.IsSubscribed(GetInstance))
                activitySubject.Unsubscribe(GetInstance);
        }

        /// <summary>
        /// Notifies the Runtime Server that the user has logged in.
        /// </summary>
        private void NotifyThatUserHasLoggedIn()
        {

            // Create an ActivityIdentifier and ActivityValue telemetry associated with
            // the Activity that says that a login has occured.
            ActivityIdentifier activityIdentifier = new ActivityIdentifier(currentUser.Id, ObjectType.UserObject, ActivityType.LoginEvent);
            // The login value carries two parameters: the current application id taken from the
            // project's runtime object, and the user's name. It is sent through the activity
            // server of the proxy built for the singleton.
            ActivityValue activityValue = new ActivityValue(activityIdentifier);
            activityValue.AddParameters(ParameterTypeInActivityParametersDictionary.ApplicationId,
                                        ((ProjectRuntimeDomainObject)Project.Fetch().RuntimeDomainObject).CurrentApplicationId);
            activityValue.AddParameters(ParameterTypeInActivityParametersDictionary.UserName, currentUser.Name);
            RuntimeServerProxy.RuntimeServerProxy.GetInstance(GetInstance).GetActivityServer().Notify(activityValue);
        }

        /// <summary>
        /// Called when the user has logged out of the system from a PC design
        /// </summary>
        public void NotifyThatUserHasLoggedOut()
        {
            // Log the user's logout.  Only if someone is logged in
            if (currentUser != null)
            {

                // Create an ActivityIdentifier and ActivityValue telemetry associated
                // with the activity that says that the user has been logged off.
                ActivityIdentifier activityIdentifier = new ActivityIdentifier(currentUser.Id, ObjectType.UserObject, ActivityType.LogoutEvent);
                // Built the same way as the login value, with LogoutEvent as the activity type.
                // currentUser is not cleared here, so the user stays set after logging out until
                // ResetFieldsAndHandlers runs.
                ActivityValue activityValue = new ActivityValue(activityIdentifier);
                activityValue.AddParameters(ParameterTypeInActivityParametersDictionary.ApplicationId,
                                            ((ProjectRuntimeDomainObject)Project.Fetch().RuntimeDomainObject).CurrentApplicationId);
                activityValue.AddParameters(ParameterTypeInActivityParametersDictionary.UserName, currentUser.Name);
                RuntimeServerProxy.RuntimeServerProxy.GetInstance(GetInstance).GetActivityServer().Notify(activityValue);
            }
        }

        /// <summary>
        /// Receives Monitor Protocol data from the Runtime Server.
        /// </summary>
        /// <param name="monitorValues">Telemetry values that are received.</param>
        public override void Update(List<MonitorValue> monitorValues)
        {
            // Only one monitor batch is applied at a time, so domain objects and
            // MonitorValueReceived listeners see batches strictly one after another.
            lock (updateMonitorLocker)
            {
                foreach (MonitorValue value in monitorValues)
                {
                    // The identifier is cast to WildcardMonitorIdentifier to read its ObjectType,
                    // and that type plus the object id pick the cached domain object.
                    IDomainObject domainObject =
                                    Cache.GetCache().Get(((WildcardMonitorIdentifier)value.MonitorIdentifier).ObjectType,
                                                         value.MonitorIdentifier.ObjectId);
                    // Values for objects missing from the cache, or without a runtime part, are
                    // skipped here but still reach listeners, because the event below is raised
                    // with the full list.
                    if (domainObject != null && domainObject.RuntimeDomainObject != null)
                    {
                        domainObject.RuntimeDomainObject.Update(value);
                    }
                }
                // Raised once per batch, after every cached object has taken its value, so a
                // listener that reads a domain object sees the new state.
                OnMonitorValuesReceived(monitorValues);
           }
        }

        /// <summary>
        /// Receives activity telemetry data from the Runtime Server.
        /// </summary>
        /// <param name="activityValues">Activity telemetry data received.</param>
        public override void Update(List<ActivityValue> activityValues)
        {
            // Create list to store Processor Upload/Device Success/Device Failure updates to send to Device Load Controller
            List<UpdateDeviceArguments> updateDeviceArgumentsList = new List<UpdateDeviceArguments>();
            // Set by any transfer-progress value in the batch, even one whose upload type or
            // status matches no case; it decides whether the progress event is raised after the
            // loop.
            bool isTransferProgressActivityUpdated = false;
            foreach (ActivityValue activityValue in activityValues)
            {
                // Handle updates to ip announcement here, because the receipt of 
                // the ip announcement does not correspond to a transfer event.
                if (activityValue.ActivityIdentifier.ActivityType == ActivityType.ProcessorIPAddressAnnouncementEvent)
                {
                    // Handled by a separate if rather than by the chain below, so the same value
                    // then also runs through that chain; unless IsQuickTestActivity claims it, it
                    // ends in OnActivityReceived as well.
                    uint objectId = activityValue.ActivityIdentifier.ObjectId;
                    ObjectType objectType = activityValue.ActivityIdentifier.ObjectType;
                    // The MAC and IP addresses arrive as byte arrays in the value's parameters and
                    // are handed on unchanged, together with the sender's object id and type.
                    ReceiveIPAnnouncementArguments arguments = new ReceiveIPAnnouncementArguments((byte[])activityValue.GetParameterValue(ParameterTypeInActivityParametersDictionary.MACAddress),
                                                                                                   (byte[])activityValue.GetParameterValue(ParameterTypeInActivityParametersDictionary.IPAddress),
                                                                                                   objectId, objectType);
                    // Raised without a lock, and only when someone listens; ResetFieldsAndHandlers
                    // leaves this handler in place.
                    if (receiveIPAnnouncementEventHandler != null)
                    {
                        receiveIPAnnouncementEventHandler(this, new ReceiveIPAnnouncementEventArgs(arguments));
                    }
                }

                // Handle only the transfer progress updates here
                if (activityValue.ActivityIdentifier.ActivityType == ActivityType.TransferProgressActivity
                    && Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.DeviceComponentMap.IsSetupForTransfer)
                {
                    // Get all the ui input parameters that were sent with the transfer progress event.
                    // That was sent in Belridor.Gulliver.Infrastructure.CommunicationFramework.ProtocolHandlers.ProcessorHandler.FillProcessorsUploadInfo() 
                    UploadType uploadType = (UploadType)activityValue.GetParameterValue(ParameterTypeInActivityParametersDictionary.ComponentTransferType);
                    // The upload type and status are read for every transfer-progress value before
                    // the switch; the component type is read only inside the cases that use it.
                    UploadStatus uploadStatus = (UploadStatus)activityValue.GetParameterValue(ParameterTypeInActivityParametersDictionary.TransferProgressStatus);
                    uint objectId = activityValue.ActivityIdentifier.ObjectId;

                    // Each case first updates DeviceComponentMap and then, for most statuses,
                    // queues an UpdateDeviceArguments entry. A status that a case does not list
                    // changes nothing but still counts as a progress update. For example, a
                    // Component value with status Retry calls ProcessComponentRetry and queues
                    // nothing, while the same status for CompressedDatabase also queues an entry.
                    switch (uploadType)
                    {
                        case UploadType.Component:
                            {
                                // Component entries carry the component type so listeners can tell
                                // which part of the device moved; Retry only updates the map.
                                ushort componentUploadType = (ushort)activityValue.GetParameterValue(ParameterTypeInActivityParametersDictionary.ComponentType);
                                switch (uploadStatus)
                                {
                                    case UploadStatus.Started:
                                        DeviceComponentMap.ProcessComponentStart(objectId, componentUploadType);
                                        updateDeviceArgumentsList.Add(new UpdateDeviceArguments(uploadStatus, uploadType, objectId, activityValue.ActivityIdentifier.ObjectType, componentUploadType));
                                        break;
                                    case UploadStatus.Retry:
                                        DeviceComponentMap.ProcessComponentRetry(objectId, componentUploadType);
                                        //Don't need to update Load Controller here.
                                        break;
                                    case UploadStatus.Completed:
                                        DeviceComponentMap.ProcessComponentFinish(objectId, componentUploadType);
                                        updateDeviceArgumentsList.Add(new UpdateDeviceArguments(uploadStatus, uploadType, objectId, activityValue.ActivityIdentifier.ObjectType, componentUploadType));
                                        break;
                                    case UploadStatus.Failed:
                                        DeviceComponentMap.ProcessComponentFailure(objectId, componentUploadType);
                                        updateDeviceArgumentsList.Add(new UpdateDeviceArguments(uploadStatus, uploadType, objectId, activityValue.ActivityIdentifier.ObjectType, componentUploadType));
                                        break;
                                }
                                break;
                            }
                        case UploadType.Device:
                            {
                                // Completed and CompletedWithWarning share one path, as do
                                // Disconnected and DisconnectedWithWarning. The queued entry keeps
                                // the exact status, so listeners can still tell the warning
                                // variants apart.
                                switch (uploadStatus)
                                {
                                    case UploadStatus.Started:
                                        DeviceComponentMap.ProcessDeviceStart(objectId);
                                        updateDeviceArgumentsList.Add(new UpdateDeviceArguments(uploadStatus, uploadType, objectId, activityValue.ActivityIdentifier.ObjectType));
                                        break;
                                    case UploadStatus.Retry:
                                        DeviceComponentMap.ProcessDeviceRetry(objectId);
                                        //Don't need to update Load Controller here.
                                        break;
                                    case UploadStatus.Completed:
                                    case UploadStatus.CompletedWithWarning:
                                        DeviceComponentMap.ProcessDeviceSuccess(objectId);
                                        updateDeviceArgumentsList.Add(new UpdateDeviceArguments(uploadStatus, uploadType, objectId, activityValue.ActivityIdentifier.ObjectType));
                                        break;
                                    case UploadStatus.Disconnected:
                                    case UploadStatus.DisconnectedWithWarning:
                                        DeviceComponentMap.ProcessDeviceDisconnected(objectId);
                                        updateDeviceArgumentsList.Add(new UpdateDeviceArguments(uploadStatus,
                                            uploadType, objectId, activityValue.ActivityIdentifier.ObjectType));
                                        break;
                                    case UploadStatus.Failed:
                                        DeviceComponentMap.ProcessDeviceFailure(objectId);
                                        updateDeviceArgumentsList.Add(new UpdateDeviceArguments(uploadStatus, uploadType, objectId, activityValue.ActivityIdentifier.ObjectType));
                                        break;
                                }
                                break;
                            }
                        case UploadType.Preset:
                            {
                                // Preset handles only Completed and Failed. The component type
                                // goes to the map but not into the queued entry. FilterTable
                                // differs: its Completed entry includes the type and its Failed
                                // entry does not.
                                ushort presetComponentType = (ushort)activityValue.GetParameterValue(ParameterTypeInActivityParametersDictionary.ComponentType);
                                switch (uploadStatus)
                                {
                                    case UploadStatus.Completed:
                                        DeviceComponentMap.ProcessPresetsSuccess(objectId, presetComponentType);
                                        updateDeviceArgumentsList.Add(new UpdateDeviceArguments(uploadStatus, uploadType, objectId, activityValue.ActivityIdentifier.ObjectType));
                                        break;
                                    case UploadStatus.Failed:
                                        DeviceComponentMap.ProcessPresetsFailure(objectId, presetComponentType);
                                        updateDeviceArgumentsList.Add(new UpdateDeviceArguments(uploadStatus, uploadType, objectId, activityValue.ActivityIdentifier.ObjectType));
                                        break;
                                }
                                break;
                            }
                        case UploadType.FilterTable:
                            {
                                ushort filterComponentType = (ushort)activityValue.GetParameterValue(ParameterTypeInActivityParametersDictionary.ComponentType);
                                switch (uploadStatus)
                                {
                                    case UploadStatus.Completed:
                                        DeviceComponentMap.ProcessFilterTableSuccess(objectId, filterComponentType);
                                        updateDeviceArgumentsList.Add(new UpdateDeviceArguments(uploadStatus, uploadType, objectId, activityValue.ActivityIdentifier.ObjectType, filterComponentType));
                                        break;
                                    case UploadStatus.Failed:
                                        DeviceComponentMap.ProcessFilterTableFailure(objectId, filterComponentType);
                                        updateDeviceArgumentsList.Add(new UpdateDeviceArguments(uploadStatus, uploadType, objectId, activityValue.ActivityIdentifier.ObjectType));
                                        break;
                                }
                                break;
                            }
                        case UploadType.Link:
                            {
                                // Link has no component type. Completed and Failed both end the
                                // link in the map through ProcessLinkFinish, and the entry records
                                // which of the two it was.
                                switch (uploadStatus)
                                {
                                    case UploadStatus.Started:
                                        DeviceComponentMap.ProcessLinkStart(objectId);
                                        updateDeviceArgumentsList.Add(new UpdateDeviceArguments(uploadStatus, uploadType, objectId, activityValue.ActivityIdentifier.ObjectType));
                                        break;
                                    case UploadStatus.Completed:
                                    case UploadStatus.Failed:
                                        DeviceComponentMap.ProcessLinkFinish(objectId);
                                        updateDeviceArgumentsList.Add(new UpdateDeviceArguments(uploadStatus, uploadType, objectId, activityValue.ActivityIdentifier.ObjectType));
                                        break;
                                }
                                break;
                            }
                        case UploadType.CompressedDatabase:
                            {
                                ushort componentUploadType = (ushort)activityValue.GetParameterValue(ParameterTypeInActivityParametersDictionary.ComponentType);
                                switch (uploadStatus)
                                {
                                    case UploadStatus.Started:
                                    case UploadStatus.InProgress:
                                        // Whether the component was already sent is read before
                                        // ProcessCompressedComponentStart records this start, so
                                        // the answer reflects the state before this value. Only a
                                        // component the map did not report as sent gets an entry.
                                        // For example, Started followed by several InProgress
                                        // values for the same object and component can queue a
                                        // single entry, while the map sees every one.
                                        bool sentBefore = DeviceComponentMap.IsComponentAlreadySent(objectId,
                                            componentUploadType);
                                        DeviceComponentMap.ProcessCompressedComponentStart(objectId, componentUploadType);
                                        if (!sentBefore)
                                            updateDeviceArgumentsList.Add(new UpdateDeviceArguments(uploadStatus,
                                                uploadType, objectId, activityValue.ActivityIdentifier.ObjectType,
                                                componentUploadType));
                                        break;
                                    case UploadStatus.Retry:
                                        // Unlike plain components, a compressed-component retry is
                                        // passed on to listeners as well as recorded in the map.
                                        DeviceComponentMap.ProcessComponentRetry(objectId, componentUploadType);
                                        updateDeviceArgumentsList.Add(new UpdateDeviceArguments(uploadStatus, uploadType, objectId, activityValue.ActivityIdentifier.ObjectType, componentUploadType));
                                        break;
                                    case UploadStatus.Completed:
                                    case UploadStatus.Failed:
                                        // Completed and Failed both end the compressed component
                                        // in the map; the entry keeps the status so listeners can
                                        // see which one happened.
                                        DeviceComponentMap.ProcessCompressedComponentFinish(objectId, componentUploadType);
                                        updateDeviceArgumentsList.Add(new UpdateDeviceArguments(uploadStatus, uploadType, objectId, activityValue.ActivityIdentifier.ObjectType, componentUploadType));
                                        break;
                                }
                                break;
                            }
                    } // switch end

                    // Reached for every transfer-progress value once setup for transfer is on,
                    // whatever the switch did.
                    isTransferProgressActivityUpdated = true;
                } // if(..activityValue.ActivityIdentifier.ActivityType == ActivityType.TransferProgressActivity end)
                else if (activityValue.ActivityIdentifier.ActivityType == ActivityType.FirmwareUpdateInfoEvent
                    || activityValue.ActivityIdentifier.ActivityType == ActivityType.FirmwareUpdateHeartbeatAckToDC)
                {
                    // Firmware values go to the first updater that is busy. The plain updater is
                    // tried first, when it is the current instance; then the device-class updater,
                    // when it is current; then the serial-number updater whenever its update is in
                    // progress, whatever the current instance is. When none is busy, the value is
                    // dropped and does not reach ActivityReceived, because this branch already
                    // matched.
                    if (FirmwareUpdaterBase.CurrentInstance is QSFirmwareUpdater && QSFirmwareUpdater.Instance.FirmwareUpdateInProgress)
                    {
                        QSFirmwareUpdater.Instance.ProcessEvent(activityValue);
                    }
                    else if (FirmwareUpdaterBase.CurrentInstance is QSFirmwareUpdaterByDeviceClass && QSFirmwareUpdaterByDeviceClass.Instance.FirmwareUpdateInProgress)
                    {
                        QSFirmwareUpdaterByDeviceClass.Instance.ProcessEvent(activityValue);
                    }
                    else if (QSFirmwareUpdaterBySerialNumber.Instance.FirmwareUpdateInProgress)
                    {
                        QSFirmwareUpdaterBySerialNumber.Instance.ProcessEvent(activityValue);
                    }
                }
                else if (activityValue.ActivityIdentifier.ActivityType == ActivityType.DeviceUploadProgrammingError
                    && Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.DeviceComponentMap.IsSetupForTransfer)
                {
                    // When DeviceComponentMap is not set up for transfer, this branch and the
                    // critical-error branch are skipped. Such values fall through to the last else
                    // and reach ActivityReceived listeners instead, unless IsQuickTestActivity
                    // claims them; transfer-progress values outside a transfer take the same
                    // route.
                    if (deviceUploadProgrammingErrorEventHandler != null)
                    {
                        // The error type is read from the parameters only when a listener exists,
                        // so with no listener the value is consumed without being inspected.
                        DeviceUploadProgrammingErrorEvent.ErrorTypes errorType = (DeviceUploadProgrammingErrorEvent.ErrorTypes)activityValue.GetParameterValue(ParameterTypeInActivityParametersDictionary.ErrorType);
                        deviceUploadProgrammingErrorEventHandler(this, new DeviceUploadProgrammingErrorEventArgs(activityValue.ActivityIdentifier.ObjectId, activityValue.ActivityIdentifier.ObjectType, errorType));
                    }
                }
                else if (activityValue.ActivityIdentifier.ActivityType == ActivityType.DeviceUploadCriticalError
                  && Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.DeviceComponentMap.IsSetupForTransfer)
                {
                    if (deviceUploadCriticalErrorEventHandler != null)
                    {
                        // Same shape as the programming-error branch, using the critical error's
                        // own enum for the error type.
                        DeviceUploadCriticalErrorEvent.ErrorTypes errorType = (DeviceUploadCriticalErrorEvent.ErrorTypes)activityValue.GetParameterValue(ParameterTypeInActivityParametersDictionary.ErrorType);
                        deviceUploadCriticalErrorEventHandler(this, new DeviceUploadCriticalErrorEventArgs(activityValue.ActivityIdentifier.ObjectId, activityValue.ActivityIdentifier.ObjectType, errorType));
                    }
                }
                else if (activityValue.ActivityIdentifier.ActivityType.IsQuickTestActivity())
                {
                    //special subscriber used only for the quick test use in runtime diagnostics
                    if (QuickTestEventHandler != null)
                        QuickTestEventHandler(activityValue);
                }
                else
                {
                    // Every value that no branch above claimed is raised one at a time, each under
                    // the shared lock and the activity locker.
                    OnActivityReceived(activityValue);
                }
            } // foreach end



            // Send updated values for Device Load Controller
            if (isTransferProgressActivityUpdated)
            {
                // One more entry, built from DeviceComponentMap.TransferProgressParameters, is
                // appended after all the per-value entries. For example, a batch with a component
                // Started, a component Retry and a device Completed yields two entries from the
                // switch plus this one, three in all, raised in a single event.
                updateDeviceArgumentsList.Add(new UpdateDeviceArguments(DeviceComponentMap.TransferProgressParameters));
                RaiseUpdateDeviceUploadProgressEvent(updateDeviceArgumentsList);
            }
            
        }

        /// <summary>
        /// Raise the UpdateDeviceUploadProgressEvent
        /// </summary>
        /// <param name="updateDeviceArguments"></param>
        public void RaiseUpdateDeviceUploadProgressEvent(List<UpdateDeviceArguments> updateDeviceArguments)
        {
            // Public, so other code can push its own list; raised without a lock and only when a
            // listener exists.
            if (updateDeviceUploadProgressEventHandler != null)
            {
                updateDeviceUploadProgressEventHandler(this, new UpdateDeviceUploadProgressEventArgs(updateDeviceArguments));
            }
        }

        /// <summary>
        /// Receives command telemetry from the Runtime Server.
        /// </summary>
        /// <param name="incomingCommandValues">Incoming command telemetry received.</param>
        public override void Update(List<IncomingCommandValue> incomingCommandValues)
        {
            // Commands are passed on as a whole list, with no processing here.
            OnCommandReceived(incomingCommandValues);
        }

        /// <summary>
        /// Registers a source within the application to receive notifications for a certain piece of
        /// Runtime Telemetry As specified in the RuntimeProperty.
        /// </summary>
        /// <param name="value">The RuntimeProperty telemetry being registered.</param>
        internal void RegisterRuntimeProperty(IRegisterRuntimeProperty runtimeProperty)
        {
            // Subscribes using the Default Tolerance of the Client Monitor
            if (runtimeProperty.UseDefaultTolerance)
            {
                // The identifier is cast to WildcardMonitorIdentifier so that exact and wildcard
                // identifiers go through the same overloads, which then split them by runtime
                // type. UseDefaultTolerance picks the overload without a tolerance; otherwise the
                // property's Tolerance, which may be null, is sent.
                SubscribeMonitorIdentifier((WildcardMonitorIdentifier)runtimeProperty.MonitorIdentifier);
            }
            // Subscribes Using the Tolerance Specified
            else
            {
                SubscribeMonitorIdentifier((WildcardMonitorIdentifier)runtimeProperty.MonitorIdentifier,
                                           runtimeProperty.Tolerance);
            }
        }

        /// <summary>
        /// Unregisters all the currently registered properties
        /// </summary>
        internal void UnregisterAllRuntimeProperties()
        {
            // Sends an unsubscribe to the server for each recorded identifier, then clears both
            // sets.
            UnsubscribeAllMonitorIdentifiers();
        }

        #endregion

        #region MonitorObserver Members

        /// <summary>
        /// Receives notification from the Runtime Server that there is a connection.
        /// </summary>
        public override void NotifyConnection()
        {
            // Raised with this object as sender.
            RaiseConnectedToServerEvent(this);
        }

        /// <summary>
        /// Receives notification from the Runtime Server that there is a disconnection.
        /// Modified to reset all the subscription and system design infrastructure.
        /// </summary>
        /// <param name="message">Message about the disconnection.</param>
        public override void NotifyDisconnection(string message)
        {
            // Inform runtime server proxy
            RuntimeServerProxy.RuntimeServerProxy.GetInstance(GetInstance).KillProxy();

            //Clear the subscription infrastructure coz the client will have to reconnect and will need to subscribe again
            ResetSubscribedMonitorIdentifierLists();

            // The event is raised before Reset so DisconnectedFromServer listeners are still
            // attached when it fires. Reset then removes the handlers and drops the singleton. The
            // next GetInstance builds and pings a new object, to which listeners must subscribe
            // again.
            RaiseDisconnectedFromServerEvent(this, message);
            // Since connection has been lost, do a proper cleanup. This will enable again the "Established Monitor Client Connection" procedure
            Reset();
        }

        ///<Summary>
        ///Receives Status notification from Runtime Server
        ///</Summary>
        public override void NotifyStatus(ServerInfo property, object value)
        {
            // The log lines before and after the raise carry the time and managed thread id, so
            // the log shows how long status listeners took and which thread they ran on.
            Log.LogInformation("MonitorClient.NotifyStatus called: {Timestamp} thread id: {ThreadId}", DateTime.Now, Thread.CurrentThread.ManagedThreadId);
            RaiseNotificationReceivedFromServerEvent(property, value);
            Log.LogInformation("Raised Notification Completed in MonitorClient.NotifyStatus: {Timestamp} thread id: {ThreadId}", DateTime.Now, Thread.CurrentThread.ManagedThreadId);
        }

        /// <summary>
        /// Status listeners receive the property and value only, with no sender.
        /// </summary>
        public delegate void StatusNotificationReceivedHandler(ServerInfo property, object value);

        private StatusNotificationReceivedHandler statusNotificationReceivedHandler;

        /// <summary>
        /// Add and remove here take no lock, unlike the command, activity, monitor-value and alert
        /// events.
        /// </summary>
        public event StatusNotificationReceivedHandler StatusNotificationReceived
        {
            add
            {
                statusNotificationReceivedHandler += value;
            }
            remove
            {
                statusNotificationReceivedHandler -= value;
            }
        }

        private void RaiseNotificationReceivedFromServerEvent(ServerInfo property, object value)
        {
            if (statusNotificationReceivedHandler != null)
            {
                statusNotificationReceivedHandler(property, value);
            }
        }

        public override void NotifyRuntimeCommandProgress(int remainingCount, int maxCount)
        {
            // The progress counts are passed through unchanged, with this object as sender.
            RaiseRuntimeCommandProgressEvent(this, remainingCount, maxCount);
        }

        // This Locker is referenced in the constructor in the IRegisterMonitorValue implementation
        public static object SharedLockWithQSAddressingManager = new object();
        #endregion

        #region Public Events

        /// <summary>
        /// Quick-test listeners receive the activity value alone, with no sender.
        /// </summary>
        public delegate void QuickTestEventDelegate(ActivityValue activityValue);

        /// <summary>
        /// Backing delegate for CommandReceived; the same locker guards changes to it and the raise
        /// in OnCommandReceived.
        /// </summary>
        private CommandReceivedEventHandler receivedHandler;

        /// <summary>
        /// Registers the CommandReceived event handler.
        /// </summary>
        public event CommandReceivedEventHandler CommandReceived
        {
            add
            {
                lock (commandReceivedLocker)
                {
                    receivedHandler += value;
                }
            }
            remove
            {
                lock (commandReceivedLocker)
                {
                    receivedHandler -= value;
                }
            }
        }

        /// <summary>
        /// Backing delegate for ActivityReceived, raised once for each activity value no branch
        /// claimed.
        /// </summary>
        private ActivityRaisedEventHandler activityHandler;

        /// <summary>
        /// Registers the ActivityReceived event handler.
        /// </summary>
        public event ActivityRaisedEventHandler ActivityReceived
        {
            add
            {
                lock (activityReceivedLocker)
                {
                    activityHandler += value;
                }
            }
            remove
            {
                lock (activityReceivedLocker)
                {
                    activityHandler -= value;
                }
            }
        }

        /// <summary>
        /// Programming-error and critical-error listeners are added and removed without a lock, and
        /// ResetFieldsAndHandlers does not remove them.
        /// </summary>
        private DeviceUploadProgrammingErrorEventDelegate deviceUploadProgrammingErrorEventHandler;

        public event DeviceUploadProgrammingErrorEventDelegate DeviceUploadProgrammingErrorEventHandler
        {
            add
            {
                deviceUploadProgrammingErrorEventHandler += value;
            }
            remove
            {
                deviceUploadProgrammingErrorEventHandler -= value;
            }
        }

        private DeviceUploadCriticalErrorEventDelegate deviceUploadCriticalErrorEventHandler;

        public event DeviceUploadCriticalErrorEventDelegate DeviceUploadCriticalErrorEventHandler
        {
            add
            {
                deviceUploadCriticalErrorEventHandler += value;
            }
            remove
            {
                deviceUploadCriticalErrorEventHandler -= value;
            }
        }
        /// <summary>
        /// A field-like event with the compiler's default accessors. It is invoked directly from
        /// the activity loop, and ResetFieldsAndHandlers leaves it in place.
        /// </summary>
        public event QuickTestEventDelegate QuickTestEventHandler;

        /// <summary>
        /// Backing delegate for MonitorValueReceived, raised once per batch after the cached
        /// objects have been updated.
        /// </summary>
        private MonitorValueEventHandler monitorValueHandler;

        /// <summary>
        /// Registers the MonitorValueReceived event handler.
        /// </summary>
        public event MonitorValueEventHandler MonitorValueReceived
        {
            add
            {
                lock (monitorValueReceivedLocker)
                {
                    monitorValueHandler += value;
                }
            }
            remove
            {
                lock (monitorValueReceivedLocker)
                {
                    monitorValueHandler -= value;
                }
            }
        }

        /// <summary>
        /// Receives the list built in the activity loop or passed to
        /// RaiseUpdateDeviceUploadProgressEvent; ResetFieldsAndHandlers clears it.
        /// </summary>
        private UpdateDeviceUploadProgressEventDelegate updateDeviceUploadProgressEventHandler;

        /// <summary>
        /// Registers the UpdatedeviceUploadProgressEvent event handler.
        /// </summary>
        public event UpdateDeviceUploadProgressEventDelegate UpdateDeviceUploadProgressEventHandler
        {
            add
            {
                updateDeviceUploadProgressEventHandler += value;
            }
            remove
            {
                updateDeviceUploadProgressEventHandler -= value;
            }
        }

        /// <summary>
        /// Raised for every IP announcement value; ResetFieldsAndHandlers does not clear it.
        /// </summary>
        private ReceiveIPAnnouncementEventDelegate receiveIPAnnouncementEventHandler;

        /// <summary>
        /// Registers the ReceiveIPAnnoucementEvent event handler
        /// </summary>
        public event ReceiveIPAnnouncementEventDelegate ReceiveIPAnnouncementEventHandler
        {
            add
            {
                receiveIPAnnouncementEventHandler += value;
            }
            remove
            {
                receiveIPAnnouncementEventHandler -= value;
            }
        }

        #endregion

        #region Internal Virtual Methods

        /// <summary>
        /// Fires off the CommandReceived event.
        /// </summary>
        /// <param name="values">Commands sent to the clients using command protocol.</param>
        internal virtual void OnCommandReceived(List<IncomingCommandValue> values)
        {
            // this is a workground to hack GUI to not be notified by monitor client when QS address manager starts
            // reading databse tables. This is required to fix deadlock problem due to GUI also trying to accesses the database table.
            lock (SharedLockWithQSAddressingManager)
            {
                // The shared lock is always taken first and the event's own locker second, in
                // every raise method, so no raise path takes the two in the opposite order.
                // Handlers run while both locks are held. A handler on the same thread may
                // subscribe or unsubscribe, since Monitor locks are reentrant, but another thread
                // doing so waits until the handlers return.
                lock (commandReceivedLocker)
                {
                    if (receivedHandler != null)
                    {
                        receivedHandler(this, new IncomingCommandEventArgs(values));
                    }
                }
            }
        }

        /// <summary>
        /// Fires off the telemetry received event.
        /// </summary>
        /// <param name="values">Telemetry received from Runtime Server.</param>
        internal virtual void OnMonitorValuesReceived(List<MonitorValue> values)
        {

            // this is a workground to hack GUI to not be notified by monitor client when QS address manager starts
            // reading databse tables. This is required to fix deadlock problem due to GUI also trying to accesses the database table.
            lock (SharedLockWithQSAddressingManager)
            {
                // Same lock order as the command raise. Here the locks are also taken inside
                // updateMonitorLocker, which Update holds before calling this method.
                lock (monitorValueReceivedLocker)
                {
                    if (monitorValueHandler != null)
                    {
                        monitorValueHandler(this, new MonitorValueEventArgs(values));
                    }
                }
            }
        }

        /// <summary>
        /// Fires off the activity telemetry received event.
        /// </summary>
        /// <param name="value">Activity telemetry data.</param>
        internal virtual void OnActivityReceived(ActivityValue value)
        {
            // this is a workground to hack GUI to not be notified by monitor client when QS address manager starts
            // reading databse tables. This is required to fix deadlock problem due to GUI also trying to accesses the database table.
            lock (SharedLockWithQSAddressingManager)
            {
                // Called once per activity value, so the two locks are taken and released per
                // value rather than per batch.
                lock (activityReceivedLocker)
                {
                    if (activityHandler != null)
                    {
                        activityHandler(this, value);
                    }
                }
            }
        }

        #endregion

        #region Public Disconnect / Connect API Events

        #region DisconnectedFromServer

        /// <summary>
        /// Backing delegate for DisconnectedFromServer; inside one loop of ResetFieldsAndHandlers,
        /// a local variable of the same name hides it.
        /// </summary>
        private DisconnectedFromServerEventHandler handler;

        /// <summary>
        /// Registers the DisconnectedFromServer event handler.
        /// </summary>
        public event DisconnectedFromServerEventHandler DisconnectedFromServer
        {
            add { handler += value; }
            remove { handler -= value; }
        }

        /// <summary>
        /// Fires off the DisconnectedFromServer event.
        /// </summary>
        /// <param name="reason">Message being sent to Runtime Server.</param>
        internal virtual void RaiseDisconnectedFromServerEvent(IMonitorObserver sender, string reason)
        {
            if (handler != null)
            {
                // The sender is the one passed in, which NotifyDisconnection sets to this object;
                // the reason text goes into the event arguments as received.
                handler(sender, new DisconnectedFromServerEventArgs(reason));
            }
        }

        #endregion

        #region Connected To Server

        private ConnectedToServerEventHandler connHandler;

        /// <summary>
        /// Registers the ConnectedToServer event handler.
        /// </summary>
        public event ConnectedToServerEventHandler ConnectedToServer
        {
            add { connHandler += value; }
            remove { connHandler -= value; }
        }

        /// <summary>
        /// Fires off the ConnectedToServer event.
        /// </summary>
        internal virtual void RaiseConnectedToServerEvent(IMonitorObserver sender)
        {
            if (connHandler != null)
            {
                connHandler(sender, new ConnectedToServerEventArgs());
            }
        }

        #endregion

        #region Runtime Command

        private RuntimeCommandProgressEventHandler progressHandler;

        /// <summary>
        /// Registers the RuntimeCommandProgress event handler.
        /// </summary>
        public event RuntimeCommandProgressEventHandler RuntimeCommandProgress
        {
            add { progressHandler += value; }
            remove { progressHandler -= value; }
        }

        /// <summary>
        /// Fires off the RuntimeCommandProgress event.
        /// </summary>
        internal virtual void RaiseRuntimeCommandProgressEvent(IMonitorObserver sender, int remainingCount, int maxCount)
        {
            if (progressHandler != null)
            {
                progressHandler(sender, new RuntimeCommandProgressEventArgs(remainingCount, maxCount));
            }
        }


        #endregion

        #endregion

        #region Alerts




        public List<AlertObject> GetActiveAlerts()
        {
            // Fetches the current alerts from the alert server, requesting them in batches of 50.
            // The proxy is looked up for this object rather than through GetInstance.
            return RuntimeServerProxy.RuntimeServerProxy.GetInstance(this).GetRuntimeAlertServer().GetActiveAlertsInBatches(50);
        }

        public AlertClientConnectionStatus GetAlertClientConnectionStatus()
        {
            // One method asks the alert server for the connection status and the next asks for its
            // cached copy; both go through the proxy for this object.
            return RuntimeServerProxy.RuntimeServerProxy.GetInstance(this).GetRuntimeAlertServer().GetAlertClientConnectionStatus();
        }

        public AlertClientConnectionStatus GetAlertClientConnectionStatusFromCache()
        {
            return RuntimeServerProxy.RuntimeServerProxy.GetInstance(this).GetRuntimeAlertServer().GetAlertClientConnectionStatusFromCache();
        }
        public void SubscribeToAlertUpdates(AlertUpdateEventHandler eventHandler)
        {
            // Subscribes this object with the alert server on every call, then adds the handler,
            // so a second call subscribes again before adding the second handler.
            RuntimeServerProxy.RuntimeServerProxy.GetInstance(this).GetRuntimeAlertServer().Subscribe(this);
            AlertUpdateReceived += eventHandler;
        }

        public void UnsubscribeFromAlertUpdates(AlertUpdateEventHandler eventHandler)
        {
            // Removes only the local handler; nothing is sent to the alert server.
            AlertUpdateReceived -= eventHandler;
        }
        public override void Update(List<AlertObject> alerts)
        {
            // Alert lists from the server go straight to AlertUpdateReceived listeners.
            OnAlertsUpdateReceived(alerts);
        }
        #endregion


        #region Alerts Receive Event
        /// <summary>
        /// Backing delegate for AlertUpdateReceived, guarded by alertsUpdatedLocker in both the
        /// accessors and OnAlertsUpdateReceived.
        /// </summary>
        private AlertUpdateEventHandler alertHandler;
        /// <summary>
        /// Registers the AlertUpdateReceived event handler.
        /// </summary>
        public event AlertUpdateEventHandler AlertUpdateReceived
        {
            add
            {
                lock (alertsUpdatedLocker)
                {
                    alertHandler += value;
                }
            }
            remove
            {
                lock (alertsUpdatedLocker)
                {
                    alertHandler -= value;
                }
            }
        }

        /// <summary>
        /// Fires off the alert update event.
        /// </summary>
        /// <param name="alerts">The alerts recieved from the Runtime Server.</param>
        internal virtual void OnAlertsUpdateReceived(List<AlertObject> alerts)
        {
            // this is a workground to hack GUI to not be notified by monitor client when QS address manager starts
            // reading databse tables. This is required to fix deadlock problem due to GUI also trying to accesses the database table.
            lock (SharedLockWithQSAddressingManager)
            {
                // Same lock order as the other raise methods, so an alert raise waits while any
                // other holder of the shared lock is inside it.
                lock (alertsUpdatedLocker)
                {
                    if (alertHandler != null)
                    {
                        alertHandler(this, new AlertEventArgs(alerts));
                    }
                }
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Clears both subscription sets and the current user. It then removes every handler of the
        /// alert, command, connected, disconnected, monitor-value, progress, status and
        /// upload-progress events. Nothing is sent to the server.
        /// </summary>
        private void ResetFieldsAndHandlers()
        {
            if (subscribedNonWildcardMonitorIdentifiers != null)
            {
                ClearNonWildcardMonitorIdentifiers();
            }

            if (subscribedWildcardMonitorIdentifiers != null)
            {
                ClearWildcardMonitorIdentifiers();
            }

            if (currentUser != null)
                currentUser = null;
            
            #region Clear Alerts
            if (alertHandler != null)
            {
                // Each handler is removed through the event's own remove accessor, so the locked
                // events take their locker once per removal. GetInvocationList returns an array,
                // so removing while iterating over it is allowed.
                foreach (AlertUpdateEventHandler ruleHandler in alertHandler.GetInvocationList())
                {
                    AlertUpdateReceived -= ruleHandler;
                }
            }
            #endregion

            #region Clear the monitor client command event listener
            if (receivedHandler != null)
            {
                foreach (CommandReceivedEventHandler ruleHandler in receivedHandler.GetInvocationList())
                {
                    CommandReceived -= ruleHandler;
                }
            }
            #endregion

            #region Clear the command client event listener
            if (connHandler != null)
            {
                foreach (ConnectedToServerEventHandler ruleHandler in connHandler.GetInvocationList())
                {
                    ConnectedToServer -= ruleHandler;
                }
            }
            #endregion

            #region Clear the command client DisconnectFromServer event listener
            if (handler != null)
            {
                foreach (DisconnectedFromServerEventHandler ruleHandler in handler.GetInvocationList())
                {
                    DisconnectedFromServer -= ruleHandler;
                }
            }

            #endregion

            #region Clear the command client MonitorValue event listener
            if (monitorValueHandler != null)
            {
                foreach (MonitorValueEventHandler ruleHandler in monitorValueHandler.GetInvocationList())
                {
                    MonitorValueReceived -= ruleHandler;
                }
            }
            #endregion

            #region Clear the command client RuntimeCommand event listener
            if (progressHandler != null)
            {
                foreach (RuntimeCommandProgressEventHandler ruleHandler in progressHandler.GetInvocationList())
                {
                    RuntimeCommandProgress -= ruleHandler;
                }
            }
            #endregion

            #region Clear the command client Notification Event Listener
            if (statusNotificationReceivedHandler != null)
            {

                // The loop variable named handler hides the field of the same name only inside
                // this loop; the disconnected-event handlers were already removed above through
                // the field itself.
                foreach (StatusNotificationReceivedHandler handler in statusNotificationReceivedHandler.GetInvocationList())
                {
                    StatusNotificationReceived -= handler;
                }
            }
            #endregion

            #region Clear the command client device Event Listener
            if (updateDeviceUploadProgressEventHandler != null)
            {

                foreach (UpdateDeviceUploadProgressEventDelegate handler in updateDeviceUploadProgressEventHandler.GetInvocationList())
                {
                    UpdateDeviceUploadProgressEventHandler -= handler;
                }
            }

            #endregion
        }

        /// <summary>
        /// Resets the singleton instance so another one can be created next time
        /// that someone tries to use it.
        /// It also resets the fields and event handlers.
        /// </summary>
        private void Reset()
        {
            // Takes the same lock as GetInstance, so a concurrent read either sees the old object
            // or waits and then builds a new one.
            lock (instaceLock)
            {
                ResetFieldsAndHandlers();
                // With instance null and the flag false, the next GetInstance builds a new object.
                // Code still holding this one keeps an object with empty sets and no handlers.
                instance = null; // so so that a new one will get created next use
                isInstanceInitializedWithRuntimeServerOrInOfflineMode = false;
            }
        }
        
        #region Subscription Infrastructure


        /// <summary>
        /// Subscribes this Monitor Observer with the Monitor Server at the Runtime Server.
        /// By subscription we mean - 
        /// 1. Process subscriptions/unsubscriptions of individual monitor-identifiers
        /// 2. Process subscriptions/unsubscriptions of wild-card monitor-identifiers
        /// 
        /// This method will process a wildcard monitor identifier.
        /// 
        /// </summary>
        /// <param name="wildcardMonitorIdentifier">Identifier for the Monitor Values to be received.</param>
        internal void SubscribeMonitorIdentifier(WildcardMonitorIdentifier wildcardMonitorIdentifier)
        {
            // An exact identifier is skipped when it, or the wildcard it belongs to, is already
            // recorded; a wildcard is skipped only when it is recorded itself. The server call
            // comes first and the record second, so when SubscribeToRuntimeServer throws, nothing
            // is recorded and a later call tries again.
            if (wildcardMonitorIdentifier is MonitorIdentifier)
            {
                // nonWildcardMonitorId item is being registered
                // Check if the MonitorIdentifier or the wildcardMonitorIdentifier iterated above is already registered
                // If so, then ignore it. Else, add it to the list of unregistered items
                if (!IsRegistered(wildcardMonitorIdentifier as MonitorIdentifier))
                {
                    SubscribeToRuntimeServer(wildcardMonitorIdentifier);
                    AddNonWildCardMonitorIdentifier(wildcardMonitorIdentifier);
                }
            }
            else
            {
                // wildcardMonitorIdentifier item is being registered
                // Check if this wildcardMonitorIdentifier is already registered
                // If so, then ignore it. Else, add it to the list of unregistered items
                if (!IsWildCardMonitorIdentifierPresent(wildcardMonitorIdentifier))
                {
                    SubscribeToRuntimeServer(wildcardMonitorIdentifier);
                    AddWildCardMonitorIdentifier(wildcardMonitorIdentifier);
                }
            }
        }


        /// <summary>
        /// Subscribes this Monitor Observer with the Monitor Server at the Runtime Server.
        /// By subscription, this method is referring to - 
        /// 1. Process subscriptions/unsubscriptions of individual monitor-identifiers
        /// 2. Process subscriptions/unsubscriptions of wild-card monitor-identifiers
        /// 
        /// This method will process a wildcard monitor identifier.
        /// 
        /// </summary>
        /// <param name="wildcardMonitorIdentifier">Identifier for the Monitor Values to be received.</param>
        /// <param name="tolerance">The tolerance desired by the done client.</param>
        internal void SubscribeMonitorIdentifier(WildcardMonitorIdentifier wildcardMonitorIdentifier, int? tolerance)
        {
            // Same decision as the overload without a tolerance. A call with a different
            // tolerance, for an identifier that is already recorded or covered by a recorded
            // wildcard, sends nothing.
            if (wildcardMonitorIdentifier is MonitorIdentifier)
            {
                // nonWildcardMonitorId item is being registered
                // Check if the MonitorIdentifier or the wildcardMonitorIdentifier iterated above is already registered
                // If so, then ignore it. Else, add it to the list of unregistered items
                if (!IsRegistered(wildcardMonitorIdentifier as MonitorIdentifier))
                {
                    SubscribeToRuntimeServer(wildcardMonitorIdentifier, tolerance);
                    AddNonWildCardMonitorIdentifier(wildcardMonitorIdentifier);
                }
            }
            else
            {
                // wildcardMonitorIdentifier item is being registered
                // Check if this wildcardMonitorIdentifier is already registered
                // If so, then ignore it. Else, add it to the list of unregistered items
                if (!IsWildCardMonitorIdentifierPresent(wildcardMonitorIdentifier))
                {
                    SubscribeToRuntimeServer(wildcardMonitorIdentifier, tolerance);
                    AddWildCardMonitorIdentifier(wildcardMonitorIdentifier);
                }
            }
        }

        private void SubscribeToRuntimeServer(WildcardMonitorIdentifier wildcardMonitorIdentifier, int? tolerance)
        {
            try
            {
                // A SocketException is reported at Notification severity and rethrown as
                // RuntimeServerNotAvailableException, the type GetInstance catches. The original
                // exception is not kept as the inner exception, and other exception types pass
                // through unchanged.
                RuntimeServerProxy.RuntimeServerProxy.GetInstance(this).GetMonitorServer().Subscribe(this, wildcardMonitorIdentifier, tolerance);
            }
            catch (SocketException e)
            {
                ExceptionProcessor.ProcessException(e, ExceptionSeverity.Notification);
                throw new RuntimeServerNotAvailableException();
            }
        }

        private void SubscribeToRuntimeServer(WildcardMonitorIdentifier wildcardMonitorIdentifier)
        {
            try
            {
                // Same exception handling as the tolerance overload; no tolerance is passed.
                RuntimeServerProxy.RuntimeServerProxy.GetInstance(this).GetMonitorServer().Subscribe(this, wildcardMonitorIdentifier);
            }
            catch (SocketException e)
            {
                ExceptionProcessor.ProcessException(e, ExceptionSeverity.Notification);
                throw new RuntimeServerNotAvailableException();
            }
        }

        private void UnsubscribeFromRuntimeServer(WildcardMonitorIdentifier wildcardMonitorIdentifier)
        {
            try
            {
                // Socket failures are reported and turned into RuntimeServerNotAvailableException,
                // just as in the subscribe calls.
                RuntimeServerProxy.RuntimeServerProxy.GetInstance(this).GetMonitorServer().UnsubscribeIfSubscribed(this, wildcardMonitorIdentifier);
            }
            catch (SocketException e)
            {
                ExceptionProcessor.ProcessException(e, ExceptionSeverity.Notification);
                throw new RuntimeServerNotAvailableException();
            }
        }

        /// <summary>
        /// Checks if the provided monitorIdentifier and its corresponding wildcard-identifier are in the collections
        /// we're maintaining for subscription. Those methods in turn check if th corresponding wildcardId and monitor-Id
        /// and if not present, return false. This is all done for a reason so that a method call to check which identifier
        /// number corresponds to the provided identifier is not left unnoticed and is performed.
        /// used within this file only.
        /// </summary>
        /// <param name="nonWildcardMonitorId"></param>
        /// <returns></returns>
        internal bool IsRegistered(MonitorIdentifier nonWildcardMonitorId)
        {
            // items were not registered before, or not registered recently as non-registration happens only when there
            // is a change in registration state.
            // So, at this point, we need to make sure that the registration is done with the runtime server.
            if (IsNonWildCardMonitorIdentifierPresent(nonWildcardMonitorId))
            {
                // True when the exact identifier is recorded, or when the wildcard it belongs to
                // is. For example, with only a wildcard recorded, every exact identifier whose
                // WildcardMonitorIdentifier equals it counts as registered, so
                // SubscribeMonitorIdentifier sends nothing for it.
                return true;
            }

            if (IsWildCardMonitorIdentifierPresent(nonWildcardMonitorId.WildcardMonitorIdentifier))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Resets all the monitor identifiers collections to being nil.
        /// </summary>
        private void ResetSubscribedMonitorIdentifierLists()
        {
            // Only the local record is cleared and no unsubscribe is sent; NotifyDisconnection
            // calls this after the proxy has been killed.
            ClearWildcardMonitorIdentifiers();
            ClearNonWildcardMonitorIdentifiers();
        }

        /// <summary>
        /// Causes all the registrations to be unsubscribed.
        /// Applicable for the nonWildcard and wildcard monitor identifiers.
        /// </summary>
        private void UnsubscribeAllMonitorIdentifiers()
        {
            // Unsubscribe individual monitor-identifiers
            // Note : We are mutating the collection.

            foreach (MonitorIdentifier nonWildcardMonitorId in new List<MonitorIdentifier>(subscribedNonWildcardMonitorIdentifiers))
            {
                // Exact identifiers are handled while the wildcard set is still full, because an
                // exact one whose wildcard is recorded is skipped and left to that wildcard's
                // unsubscribe below. Clearing the wildcards first would send one unsubscribe per
                // exact identifier. Iteration runs over a copied list. If a server call throws,
                // the exception leaves the method before the sets are cleared, so they keep their
                // entries.
                if (!IsWildCardMonitorIdentifierPresent(nonWildcardMonitorId.WildcardMonitorIdentifier))
                    if (IsNonWildCardMonitorIdentifierPresent(nonWildcardMonitorId))
                    {
                        UnsubscribeFromRuntimeServer(nonWildcardMonitorId);
                    }

            }
            // do not put Clear() in the enumeration loop above as the collection
            // is being modified during the foreach iteration
            ClearNonWildcardMonitorIdentifiers();

            // Unsubscribe wildcard values
            foreach (WildcardMonitorIdentifier wildCardMonitorId in new List<WildcardMonitorIdentifier>(subscribedWildcardMonitorIdentifiers))
            {
                // Every wildcard taken from the copy is still present unless another thread
                // removed it in the meantime, so each one normally gets a single unsubscribe.
                if (IsWildCardMonitorIdentifierPresent(wildCardMonitorId))
                {
                    UnsubscribeFromRuntimeServer(wildCardMonitorId);
                }
            }
            // do not put Clear() in the enumeration loop above as the collection
            // is being modified during the foreach iteration
            ClearWildcardMonitorIdentifiers();
        }

        /// <summary>
        /// Un-Registers a source within the application to stop receiving notifications for a certain piece of
        /// Runtime Telemetry As specified in the RuntimeProperty.
        /// </summary>
        /// <param name="value">The RuntimeProperty telemetry being unregistered.</param>
        internal void UnregisterRuntimeProperty(IRegisterRuntimeProperty runtimeProperty)
        {

            // Only exact identifiers are considered. For an identifier that is not a
            // MonitorIdentifier, or one covered only by a recorded wildcard, the check is false
            // and nothing is sent or removed. The server call comes before the removal, so when it
            // throws, the entry stays recorded.
            if (IsNonWildCardMonitorIdentifierPresent(runtimeProperty.MonitorIdentifier))
            {
                UnsubscribeFromRuntimeServer(runtimeProperty.MonitorIdentifier);
                lock (subscribedNonWildcardMonitorIdentifiersLocker)
                {
                    subscribedNonWildcardMonitorIdentifiers.Remove(runtimeProperty.MonitorIdentifier);
                }
            }
        }

        #endregion


        #region Thread Safe Collection Manipulation Infrastructure


        /// <summary>
        /// Both add helpers take object and add only when the runtime type fits; anything else is
        /// silently ignored under the lock.
        /// </summary>
        private void AddWildCardMonitorIdentifier(object Identifier)
        {
            lock (subscribedWildcardMonitorIdentifiersLocker)
            {
                if (Identifier is WildcardMonitorIdentifier)
                {
                    subscribedWildcardMonitorIdentifiers.Add((Identifier as WildcardMonitorIdentifier));
                }
            }
        }

        private void AddNonWildCardMonitorIdentifier(object Identifier)
        {
            lock (subscribedNonWildcardMonitorIdentifiersLocker)
            {
                if (Identifier is MonitorIdentifier)
                {
                    subscribedNonWildcardMonitorIdentifiers.Add((Identifier as MonitorIdentifier));
                }
            }
        }

        /// <summary>
        /// Returns false for anything that is not a MonitorIdentifier, including null.
        /// </summary>
        private bool IsNonWildCardMonitorIdentifierPresent(object Identifier)
        {
            lock (subscribedNonWildcardMonitorIdentifiersLocker)
            {
                return (Identifier is MonitorIdentifier) ? subscribedNonWildcardMonitorIdentifiers.Contains(
                    Identifier as MonitorIdentifier) : false;
            }
        }

        /// <summary>
        /// Returns false for null and for any object that is not a WildcardMonitorIdentifier.
        /// </summary>
        private bool IsWildCardMonitorIdentifierPresent(object Identifier)
        {
            lock (subscribedWildcardMonitorIdentifiersLocker)
            {
                return (Identifier is WildcardMonitorIdentifier) ? subscribedWildcardMonitorIdentifiers.Contains(
                    Identifier as WildcardMonitorIdentifier) : false;
            }
        }

        /// <summary>
        /// Each clear helper empties one set under its locker; neither contacts the server.
        /// </summary>
        private void ClearWildcardMonitorIdentifiers()
        {
            lock (subscribedWildcardMonitorIdentifiersLocker)
            {
                subscribedWildcardMonitorIdentifiers.Clear();
            }
        }

        private void ClearNonWildcardMonitorIdentifiers()
        {
            lock (subscribedNonWildcardMonitorIdentifiersLocker)
            {
                subscribedNonWildcardMonitorIdentifiers.Clear();
            }
        }

        #endregion


        #endregion

        #region logging
        /// <summary>
        /// A logger shared by all instances, taken from BelridorLogging for this type and used by
        /// NotifyStatus.
        /// </summary>
        private static ILogger<MonitorClient> Log => BelridorLogging<MonitorClient>.Log;
        #endregion logging
    }


    
}
