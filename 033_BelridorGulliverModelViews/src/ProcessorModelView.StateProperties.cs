/*
 * Presents one lighting-system processor to the design UI and keeps the state the rest of the tool
 * binds to. Firmware-upgrade flags spread to child link nodes and the parent enclosure. Network
 * settings read and write straight through to the Processor domain object. Load checks limit how
 * many devices of each kind can be assigned. Status checks open a LEAP connection on a pool
 * thread, write PostClaimingStatus there, and then post the final status through a task
 * continuation that reads it, so that write must come before the task completes. When TLS reports
 * a certificate error, a separate LAP connection works out the claiming state, and
 * SetMissingLOOBKey uses two LAP connections in a fixed order to install a key.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.ModelViews.Utilities;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.CommunicationFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System.ComponentModel;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Services.Core.LAPFramework;
using System.Security.Cryptography.X509Certificates;
using Belridor.Services.Core.LeapClientFramework;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Microsoft.Win32;
using System.IO;
using System.CodeDom.Compiler;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Services.Core.MQTTFramework;
using Belridor.Gulliver.MyProjectsImportExport;
using Belridor.Gulliver.CommonServices;
using System.Windows.Controls;

namespace Belridor.Gulliver.ModelViews
{
    public partial class ProcessorModelView : EnclosureDeviceModelView, 
                                      IFirmwareUpgradeSupport,
                                      IPoEPortConnectableModelView
    {
        /// <summary>
        /// Nullable so a third, undecided state can be shown. The setter acts only when the value
        /// changes, so setting the same value again neither notifies nor propagates.
        /// </summary>
        public bool? IsDeviceFirmwareUpgradeRequested
        {
            get
            {
                return isDeviceFirmwareUpgradeRequested;
            }

            set
            {
                if(isDeviceFirmwareUpgradeRequested != value)
                {
                    isDeviceFirmwareUpgradeRequested = value;
                    OnPropertyChanged("IsDeviceFirmwareUpgradeRequested");
                    // Notifies first, then pushes the same value down to the child link nodes and
                    // then up to the parent enclosure.
                    UpdateDeviceFirmwareUpgradeCheckedForChildLinkNodes(value);
                    UpdateParentEnclosureDeviceFirmwareUpgradeChecked(value);
                }
            }
        }

        /// <summary>
        /// An alias for Name that raises a change only under the ProcessorName key.
        /// </summary>
        public string ProcessorName
        {
            get 
            { 
                return Name; 
            }

            set 
            { 
                Name = value;
                OnPropertyChanged("ProcessorName");
            }
        }

        public bool ForceUpdateFirmware
        {
            get
            {
                return forceUpdateFirmware;
            }
            set
            {
                if (forceUpdateFirmware != value)
                {
                    forceUpdateFirmware = value;
                    OnPropertyChanged(nameof(ForceUpdateFirmware));
                }
            }
        }
        /// <summary>
        /// Setting this to true also turns on ForceUpdateFirmware. Setting it to false leaves
        /// ForceUpdateFirmware as it is. Unlike the other setters, it notifies on every set, even
        /// when the value does not change.
        /// </summary>
        public bool ForceBootUpdate
        {
            get
            {
                return forceBootUpdate;
            }
            set
            {
                forceBootUpdate = value;
                if (forceBootUpdate)
                {
                    ForceUpdateFirmware = true;
                }
                OnPropertyChanged(nameof(ForceBootUpdate));
            }
        }

        public bool IsVingCardProgrammingSupported
        {
            get
            {
                return Processor.IsVingCardProgrammingSupported;
            }
        }

        /// <summary>
        /// Reads and writes pass straight to the Processor domain object, and no change
        /// notification is raised here.
        /// </summary>
        public IPAddress DefaultGateway
        {
            get
            {
                return Processor.DefaultGateway;
            }
            set
            {
                Processor.DefaultGateway = value;
            }
        }

        public IPAddress SubnetMask
        {
            get
            {
                return Processor.SubnetMask;
            }
            set
            {
                Processor.SubnetMask = value;
            }
        }

        /// <summary>
        /// While SecurityStatus is ReactivationRequired, the getter returns a localized
        /// reactivation prompt instead of the stored message. The stored value is kept and is
        /// returned again once the status changes.
        /// </summary>
        public string StatusToolTipMessage
        {
            get
            {
                string result = statusToolTipMessage;
                if (SecurityStatus == ProcessorSecurityStatus.ReactivationRequired)
                {
                    result = ProjectModelView.GetI18NString(I18NStringKey.tidPleaseActivateCloudProjectProcessorAfterCompletingCloudProjectActivationAndSyncProject);
                }
                return result;
            }
            set
            {
                statusToolTipMessage = value;
                OnPropertyChanged(nameof(StatusToolTipMessage));
            }
        }

        /// <summary>
        /// Runs once per type before first use and fills the statics shared by every processor
        /// instance.
        /// </summary>
        static ProcessorModelView()
        {
            // Resolved to an absolute path under the configured firmware folder.
            OLD_BOOT_FIRMWARE_UPDATE_FILE_PATH = Path.GetFullPath(Path.Combine(GulliverCoreConfiguration.Instance.FirmwareFolderPath, @"RadioRA2\radiora2_proc_os_latest\radiora2_os_boot.lfw"));
            stringToPercentMap = new Dictionary<string, int>();
            FirstIPLFirmwareUpdateSupportedBootVersion = new System.Version(3, 0, 3);
            // IsFirmwareFetchFailed matches against these strings exactly, with the set's default
            // case-sensitive comparer, so a status text that differs in spacing or case is not
            // counted as a failure.
            FailedResponseStatus = new HashSet<string> { "404 NotFound", "500 InternalServerError", "405 MethodNotAllowed", "400 Bad Request", "403 Forbidden" };
            // Fills the dictionary created two lines up, so that assignment must come first.
            InitializeStringToPercentMap();
            // A single lock object shared by all instances, not one per processor.
            findProcessorOnNetworkWriteLock = new object(); 
        }

        /// <summary>
        /// A fixed limit of 5, whatever the processor's state.
        /// </summary>
        public uint MaxNumberOfThirdPartyDevicesCanBeAssigned
        {
            get
            {
                return 5; 
            }
        }

        public bool IsFirstProcessor
        {
            get
            {
                return Processor.IsFirstProcessor;
            }
        }

        /// <summary>
        /// Rebuilt by GetEthernetAssignedItems on every read, so each read returns a fresh list
        /// rather than a cached one.
        /// </summary>
        public System.Collections.IList EthernetAssignedItems
        {
            get
            {
                return GetEthernetAssignedItems();
            }
        }

        /// <summary>
        /// Runs the base initialization before the device counts are set up, then creates a
        /// cancellable worker that StopSearchProcessorInBackground relies on.
        /// </summary>
        protected override void InitializeMyself(DomainObjectBase domainObject)
        {
            base.InitializeMyself(domainObject);
            InitializeAssignedDevicesCount();
            InitializeActivatedDevicesCount();
            backgroundWorker = new BackgroundWorker();
            backgroundWorker.WorkerSupportsCancellation = true;
        }

        /// <summary>
        /// Only asks for cancellation and returns at once. The running work has to notice
        /// CancellationPending itself, and an idle worker is left alone.
        /// </summary>
        public void StopSearchProcessorInBackground()
        {
            if (backgroundWorker.IsBusy)
            {
                backgroundWorker.CancelAsync();
            }
        }

        /// <summary>
        /// AuxRepeater and CommandPoint control stations count as AuxRepeater, and wireless
        /// thermistor sensors count as TempSensor. Everything else, including models with no
        /// ControlStationDeviceInfo, counts as Device.
        /// </summary>
        private static ProcessorLoadConsiderationType GetProcessorLoadConsiderationType(ModelInfo modelInfo)
        {
            if (modelInfo.ControlStationDeviceInfo != null)
            {
                if (modelInfo.ControlStationDeviceInfo.ControlStationDeviceType == InfoObjects.ModelInfo.ControlStationDeviceType.AuxRepeater ||
                    modelInfo.ControlStationDeviceInfo.ControlStationDeviceType == InfoObjects.ModelInfo.ControlStationDeviceType.CommandPoint)
                {
                    return ProcessorLoadConsiderationType.AuxRepeater;
                }
                if (modelInfo.ControlStationDeviceInfo.ControlStationDeviceType == InfoObjects.ModelInfo.ControlStationDeviceType.WirelessThermistorSensor)
                {
                    return ProcessorLoadConsiderationType.TempSensor;
                }
            }
            return ProcessorLoadConsiderationType.Device;
        }

        /// <summary>
        /// A load of zero or less is always accepted. Aux repeaters are capped at 4 on their own
        /// and do not count toward the non-repeater limit. For example, with 3 assigned and a load
        /// of 2, 3 + 2 = 5 &gt; 4, so the answer is false. Temperature sensors must stay within 5
        /// both on this processor alone and when the sensors attached on a different processor are
        /// added in: with 3 assigned, 2 elsewhere and a load of 1, the total is 6 &gt; 5, so the
        /// answer is false. Sensors also count toward MaximumNonRepeaterDevicesAllowed.
        /// </summary>
        private bool CanAddLoad(int loadCount, ProcessorLoadConsiderationType processorLoadConsiderationType)
        {
            bool canAddLoad = true;
            if (loadCount > 0)
            {
                if (processorLoadConsiderationType == ProcessorLoadConsiderationType.AuxRepeater)
                {
                    if (AssignedAuxRepeatersCount + loadCount > 4)
                    {
                        canAddLoad = false;
                    }
                }
                else
                {
                    if (processorLoadConsiderationType == ProcessorLoadConsiderationType.TempSensor)
                    {
                        if (AssignedTempSensorsCount + loadCount > 5)
                        {
                            canAddLoad = false;
                        }
                        if (AssignedTempSensorsCount + AttachedTempSensorsOnADifferentProcessorCount + loadCount > 5)
                        {
                            canAddLoad = false;
                        }
                    }
                    if (AssignedNonRepeaterDevicesCount + loadCount > MaximumNonRepeaterDevicesAllowed)
                    {
                        canAddLoad = false;
                    }
                }
            }
            return canAddLoad;
        }

        /// <summary>
        /// The model's link load is used as the amount being added.
        /// </summary>
        public bool CanAddLoad(ModelInfo modelInfo)
        {
            int linkLoad = modelInfo.GetLinkLoad();
            ProcessorLoadConsiderationType processorLoadConsiderationType = GetProcessorLoadConsiderationType(modelInfo);
            return CanAddLoad(linkLoad, processorLoadConsiderationType);
        }

        /// <summary>
        /// Load is counted only when the group's area is already assigned to a different processor.
        /// If the area is unassigned or assigned here, linkLoad stays 0 and the answer is always
        /// true. The category comes from the first device alone, so a mixed group is judged by its
        /// first member, and an empty group adds nothing.
        /// </summary>
        public bool CanAddLoad(DeviceGroupModelViewBase deviceGroupModelView)
        {
            int linkLoad = 0;
            ProcessorLoadConsiderationType processorLoadConsiderationType = ProcessorLoadConsiderationType.Device;
            if(deviceGroupModelView.AreaModelView.AssignedProcessorModelView != null && deviceGroupModelView.AreaModelView.AssignedProcessorModelView != this)
            {
                foreach (DeviceModelViewBase deviceModelView in deviceGroupModelView.DeviceModelViewCollection)
                {
                    linkLoad += deviceModelView.ModelInfo.GetLinkLoad();
                }
                if (deviceGroupModelView.DeviceModelViewCollection.Count > 0)
                {
                    processorLoadConsiderationType = GetProcessorLoadConsiderationType(deviceGroupModelView.DeviceModelViewCollection[0].ModelInfo);
                }
            }
            return CanAddLoad(linkLoad, processorLoadConsiderationType);
        }

        /// <summary>
        /// Reports false without connecting when the processor is not activated.
        /// </summary>
        public  Task<bool> IsConnectedViaLeapConnection(CancellationTokenSource cancellationTokenSource, TaskScheduler taskScheduler = null)
        {
            if (taskScheduler == null)
            {
                // A plain SynchronizationContext posts work to the thread pool. This call also
                // makes it the calling thread's current context.
                SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
                taskScheduler = TaskScheduler.FromCurrentSynchronizationContext();
            }

            return Task.Run(() =>
            {
                bool status = false;
                if (IsActivated)
                {
                    try
                    {
                        // The client is opened only to read IsConnected and is disposed right
                        // away.
                        using (ProcessorLeapClient leapClient = CreateLeapConnection(cancellationTokenSource.Token))
                        {
                            status = leapClient.IsConnected;
                        }
                    }
                    catch (OperationCanceledException)
                    {
                        // do nothing. This is handled by whoever signalled the cancellation token.
                    }
                }
                return status;
            }, UtilityFunctions.GetCancellationToken(cancellationTokenSource));
        }
        public ProcessorConnectionStatus ConnectionStatus
        {
            get
            {
                return connectionStatus;
            }

            set
            {
                if (connectionStatus != value)
                {
                    connectionStatus = value;
                    OnPropertyChanged(nameof(ConnectionStatus));
                }
            }
        }
        /// <summary>
        /// Sets the status to Updating synchronously on the caller's thread, before any background
        /// work starts.
        /// </summary>
        public Task CheckProcessorStatus(CancellationTokenSource cancellationTokenSource, TaskScheduler taskScheduler = null)
        {
            UpdateProcessorStatus(ProcessorStatus.Updating);

            // Without a scheduler from the caller, the continuations below run on pool threads
            // through a plain SynchronizationContext, not on the UI thread. Pass the UI scheduler
            // when the status update must happen there.
            if (taskScheduler == null)
            {
                SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
                taskScheduler = TaskScheduler.FromCurrentSynchronizationContext();
            }

            var task = Task.Run(() =>
            {
                ProcessorStatus status = ProcessorStatus.NotResponding;
                ProcessorLeapClient processorLeapClient = null;
                try
                {
                    processorLeapClient = CreateLeapConnection(cancellationTokenSource.Token);
                    Log.LogInformation("ProcessorModelView: CheckProcessorStatus(): leapClient hashcode {LeapClientHashCode} and status is {IsConnected} and IPAddress is {IPAddress}", processorLeapClient.GetHashCode(), processorLeapClient.IsConnected, this.IPAddress);
                    // With CertificatelessClaiming on, the status only reflects whether the
                    // connection opened. Otherwise UpdateNetworkSettings decides it.
                    if (FeatureFlagTypeExtentionMethods.IsFeatureFlagEnabled(FeatureFlagType.CertificatelessClaiming))
                    {
                        status = processorLeapClient.IsConnected ? ProcessorStatus.Ok : ProcessorStatus.NotResponding;
                    }
                    else
                    {
                        // Passed by ref, so the method can hand back a different client. The
                        // finally block disposes whichever client the variable holds at the end.
                        status = UpdateNetworkSettings(ref processorLeapClient, cancellationTokenSource.Token);
                    }
                    // PostClaimingStatus is written here, on the pool thread, before the task
                    // completes. The completion continuation reads it, so this step must stay
                    // inside the task.
                    UpdatePostClaimingStatus(processorLeapClient.SSLConnectionStatus);
                }
                catch (OperationCanceledException)
                {
                    // do nothing. This is handled by whoever signalled the cancellation token.
                }
                finally
                {
                    processorLeapClient?.Dispose();
                }
                return status;
            }, UtilityFunctions.GetCancellationToken(cancellationTokenSource));

            task.ContinueWith(
                (status) =>
                {
                    Log.LogInformation("ProcessorModelView: CheckProcessorStatus() and IPAddress is {IPAddress}: PostClaimingStatus = {PostClaimingStatus}", this.IPAddress, this.PostClaimingStatus.ToString());
                    // Combines the raw connection status with the claiming state to get the status
                    // that is shown.
                    UpdateProcessorStatus(status.Result.GetProcessorStatus(this.PostClaimingStatus));
                },
                UtilityFunctions.GetCancellationToken(cancellationTokenSource),
                TaskContinuationOptions.OnlyOnRanToCompletion,
                taskScheduler);

            // Runs only if the task faulted. It logs the exception and marks the processor Failed.
            task.ContinueWith(
                (status) =>
                {
                    Log.LogInformation("ProcessorModelView: CheckProcessorStatus(): unexpected error has occurred and IPAddress is {IPAddress}", this.IPAddress);
                    Log.LogError(status.Exception);
                    UpdateProcessorStatus(ProcessorStatus.Failed);
                },
                UtilityFunctions.GetCancellationToken(cancellationTokenSource),
                TaskContinuationOptions.OnlyOnFaulted,
                taskScheduler);

            // Returns the background task itself, not its continuations, so awaiting it does not
            // wait for the final status update.
            return task;
        }

        /// <summary>
        /// Returns null when the LAP connection, checked by VerifyLAPConnection, does not open.
        /// </summary>
        public X509Certificate2 ReadSubsytemCertificate()
        {
            X509Certificate2 certificate = null;
            using (var lapClient = LapConnectionHelper.CreateLAPConnection(this.IPAddress, VerifyLAPConnection))
            {
                if (lapClient.IsConnected)
                {
                    certificate = lapClient.ReadSubsystemCertificate();
                }
            }
            return certificate;
        }

        /// <summary>
        /// Does nothing when a LoobKey is already present. Cancellation is passed on to the caller,
        /// while any other error is logged and swallowed, which leaves LoobKey null so a later call
        /// can try again.
        /// </summary>
        public void SetMissingLOOBKey(CancellationToken cancellationToken = default)
        {
            if(LoobKey == null)
            {
                try
                {
                    string loobKeyHref = string.Empty;
                    // The first connection presents no client certificate and only fetches the
                    // href where the key is to be sent. If the connection does not open, the href
                    // stays empty.
                    using (var lapClient = LapConnectionHelper.CreateLAPConnection(this.IPAddress, VerifyLAPConnection, cancellationToken))
                    {
                        if (lapClient.IsConnected)
                        {
                            cancellationToken.ThrowIfCancellationRequested();
                            loobKeyHref = lapClient.GetLoobKeyHref();
                        }
                    }

                    if (!string.IsNullOrEmpty(loobKeyHref))
                    {
                        // Must run before SendLOOBKey below, which sends the ProcessorSystem's V2
                        // certificate and V2 private key.
                        AssignedProcessorSystemModelView.ProcessorSystem.GenerateSubSystemCertificateV2();
                        // This second connection authenticates with the processor's existing
                        // SubSystemCertificate, not the V2 one.
                        using (var lapClient = LapConnectionHelper.CreateLAPConnection(this.IPAddress, this.Processor.SubSystemCertificate, VerifyLAPConnection, cancellationToken))
                        {
                            if (lapClient.IsConnected)
                            {
                                cancellationToken.ThrowIfCancellationRequested();
                                X509Certificate2 loobKey = lapClient.SendLOOBKey(AssignedProcessorSystemModelView.ProcessorSystem.SubSystemCertificateV2, AssignedProcessorSystemModelView.ProcessorSystem.SubSystemPrivateKeyV2, loobKeyHref);
                                if (loobKey != null )
                                {
                                    LoobKey = loobKey;
                                    // Switching to the V2 certificate makes SignatureAlgorithm
                                    // return ECC from now on.
                                    IsUsingV2Certificate = true;
                                    Log.LogInformation("LoobKey set successfully for processor {IPAddress}", IPAddress);
                                }
                                else
                                {
                                    Log.LogError("Error in setting LoobKey for processor {IPAddress}", IPAddress);
                                }
                            }
                        }
                    }
                    else
                    {
                        Log.LogInformation("LoobKey couldn't be set for processor {IPAddress} as loobKeyHref is empty" , IPAddress);
                    }
                   
                }
                catch (OperationCanceledException)
                {
                    throw;
                }
                catch (Exception e)
                {
                    Log.LogError(e, "An error occured while setting LoobKey for processor {IPAddress}", IPAddress);
                }
            }
        }
        /// <summary>
        /// SHA256 while the older certificate is in use, and ECC once IsUsingV2Certificate is set.
        /// </summary>
        private SignatureAlgorithm SignatureAlgorithm
        {
            get
            {
                return !IsUsingV2Certificate ? SignatureAlgorithm.SHA256 : SignatureAlgorithm.ECC;
            }
        }

        public FirmwareImage ProcessorFirmwareImage
        {
            get
            {
                return processorFirmwareImage;
            }
            // Only code in the same assembly can assign this, and a change notification is raised
            // only when the reference changes.
            internal set
            {
                if (processorFirmwareImage != value)
                {
                    processorFirmwareImage = value;
                    OnPropertyChanged(nameof(ProcessorFirmwareImage));
                }
            }
        }

        public DeviceFirmwarePackage DeviceFirmwarePackage
        {
            get
            {
                return deviceFirmwarePackage;
            }
            internal set
            {
                if (deviceFirmwarePackage != value)
                {
                    deviceFirmwarePackage = value;
                    OnPropertyChanged(nameof(DeviceFirmwarePackage));
                }
            }
        }

        public string DeviceFirmwareRequestStatus
        {
            get
            {
                return deviceFirmwareRequestStatus;
            }
            set
            {
                if (deviceFirmwareRequestStatus != value)
                {
                    deviceFirmwareRequestStatus = value;
                    OnPropertyChanged(nameof(DeviceFirmwareRequestStatus));
                }
            }
        }

        /// <summary>
        /// True only when all three hold: the processor is activated, it is responding as Active,
        /// and the request status is one of the failure strings. For example, activated, Active and
        /// "404 NotFound" gives true. A null status never matches, so it gives false.
        /// </summary>
        public bool IsFirmwareFetchFailed()
        {
            return IsActivated && ProcessorResponseState == DeviceResponseStateEnum.Active && FailedResponseStatus.Contains(DeviceFirmwareRequestStatus);
        }

        public FirmwareUpgradeProgressStatus FirmwareUpgradeProgressStatus
        {
            get
            {
                return firmwareUpgradeProgressStatus;
            }
            set
            {
              if(firmwareUpgradeProgressStatus != value)
                {
                    firmwareUpgradeProgressStatus = value;
                    OnPropertyChanged(nameof(FirmwareUpgradeProgressStatus));
                }
            }
        }

        public DeviceResponseStateEnum ProcessorResponseState
        {
            get
            {
                return processorResponseState;
            }
            set
            {
                if (processorResponseState != value)
                {
                    processorResponseState = value;
                    OnPropertyChanged(nameof(ProcessorResponseState));
                    // Also raises changes for the two properties below, so bindings to them
                    // refresh when the response state changes.
                    OnPropertyChanged(nameof(DoesCommunicationClientExist));
                    OnPropertyChanged(nameof(CommunicationClientType));
                }
            }
        }

        public CountDownTimer CountDownTimer
        {
            get
            { 
                return countDownTimer;
            }
        }

        /// <summary>
        /// True only for a connected client of type LeapCommunicationClient (local). Any exception from fetching or
        /// reading the client is logged and reported as false, so a binding to this property never
        /// throws.
        /// </summary>
        public bool IsConnectedLocally
        {
            get
            {
                bool isConnectedLocally = false;
                try
                {
                    ICommunicationClient client = GetCommunicationClient();
                    isConnectedLocally = client != null && client.IsConnected && client.CommunicationClientType == CommunicationClientType.LeapCommunicationClient;
                }
                catch (Exception ex)
                {
                    Log.LogError(ex, "Exception in ProcessorModelView for Processor: {IPAddress}", new object[] { this.IPAddress });
                }
                return isConnectedLocally;
            }
        }

        /// <summary>
        /// Checks one processor found on the network. It always builds its scheduler from a new
        /// plain SynchronizationContext, so both continuations run on pool threads.
        /// </summary>
        internal void UpdateProcessorStatus(DiscoveredProcessorModelView discoveredProcessor, CancellationTokenSource cancellationTokenSource)
        {
            UpdateProcessorStatus(ProcessorStatus.Updating, discoveredProcessor);

            SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
            TaskScheduler taskscheduler = TaskScheduler.FromCurrentSynchronizationContext();

            var task = Task.Run(() =>
            {
                ProcessorStatus status = ProcessorStatus.NotResponding;
                ProcessorLeapClient processorLeapClient = null;
                try
                {
                    processorLeapClient = CreateLeapConnection(discoveredProcessor.IPAddress, cancellationTokenSource.Token);
                    if (processorLeapClient.IsConnected)
                    {
                        // Queued to the dispatcher without waiting. When DHCP is enabled, this
                        // adopts the address the processor was discovered at.
                        Dispatcher.BeginInvoke(new Action(() =>
                        {
                            if (DHCPEnabled)
                            {
                                IPAddress = discoveredProcessor.IPAddress;
                            }
                        }), System.Windows.Threading.DispatcherPriority.Send);
                    }

                    // When the address has been edited, only reachability counts. Otherwise
                    // UpdateNetworkSettings runs only for a connected processor found at a
                    // different address. In every other case the raw status stays NotResponding,
                    // and the shown status comes from combining it with the claiming state.
                    if (IsIpAddressEdited)
                    {
                        status = processorLeapClient.IsConnected ? ProcessorStatus.Ok : ProcessorStatus.NotResponding;
                    }
                    else if (processorLeapClient.IsConnected && discoveredProcessor.IPAddress != this.IPAddress)
                    {
                        status = UpdateNetworkSettings(ref processorLeapClient, cancellationTokenSource.Token);
                    }
                    // Runs on the pool thread before the task completes, because the continuation
                    // below reads PostClaimingStatus to decide whether to adopt this processor.
                    UpdatePostClaimingStatus(discoveredProcessor, processorLeapClient.SSLConnectionStatus);
                }
                catch (OperationCanceledException)
                {
                    // do nothing. This is handled by whoever signalled the cancellation token.
                }
                finally
                {
                    processorLeapClient?.Dispose();
                }
                return status;
            }, UtilityFunctions.GetCancellationToken(cancellationTokenSource));

            task.ContinueWith(
                (status) =>
                {
                    // PhysicallyClaimed, ClaimedButUnknownError and Unknown all link the
                    // discovered processor to this model view. Unclaimed, other-project and
                    // missing-key outcomes do not.
                    if (PostClaimingStatus == PostClaimingStatus.PhysicallyClaimed || PostClaimingStatus == PostClaimingStatus.ClaimedButUnknownError || PostClaimingStatus == PostClaimingStatus.Unknown)
                    {
                        // If the device is physically claimed, we can add the whole processor as an activated processor.
                        discoveredProcessor.ActivatedProcessorModelView = this;
                    }
                    UpdateProcessorStatus(status.Result.GetProcessorStatus(PostClaimingStatus), discoveredProcessor);
                },
                UtilityFunctions.GetCancellationToken(cancellationTokenSource),
                TaskContinuationOptions.OnlyOnRanToCompletion,
                taskscheduler);

            task.ContinueWith(
                (status) =>
                {
                    Log.LogError(status.Exception);
                    // Marks this processor Failed, and the discovered processor as well.
                    UpdateProcessorStatus(ProcessorStatus.Failed, discoveredProcessor);
                },
                UtilityFunctions.GetCancellationToken(cancellationTokenSource),
                TaskContinuationOptions.OnlyOnFaulted,
                taskscheduler);
        }

        /// <summary>
        /// Every result other than CertificateError counts as PhysicallyClaimed, including
        /// connection failures and timeouts. The discovery overload below treats those cases
        /// differently.
        /// </summary>
        private void UpdatePostClaimingStatus(Belridor.Gulliver.Infrastructure.CommunicationFramework.SSLConnectionStatusTypes sslConnectionStatus)
        {
            if (sslConnectionStatus == SSLConnectionStatusTypes.CertificateError)
            {
                PostClaimingStatus = GetPostClaimingStatusOnCertificateError(this.IPAddress, sslConnectionStatus);
            }
            else
            {
                PostClaimingStatus = PostClaimingStatus.PhysicallyClaimed;
            }
            Log.LogInformation("ProcessorModelView: UpdatePostClaimingStatus() and IPAddress is {IPAddress}: PostClaimingStatus {PostClaimingStatus}", this.IPAddress, this.PostClaimingStatus.ToString());
        }

        /// <summary>
        /// Success means PhysicallyClaimed, and a failed, timed-out or reset connection means
        /// Unknown. CertificateError leads to the certificate check. Any other result leaves
        /// PostClaimingStatus unchanged.
        /// </summary>
        private void UpdatePostClaimingStatus(DiscoveredProcessorModelView discoveredProcessorModelView, Belridor.Gulliver.Infrastructure.CommunicationFramework.SSLConnectionStatusTypes sslConnectionStatus)
        {
            if (sslConnectionStatus == SSLConnectionStatusTypes.Success)
            {
                PostClaimingStatus = PostClaimingStatus.PhysicallyClaimed;
            }
            else if (sslConnectionStatus == SSLConnectionStatusTypes.ConnectionFailed ||
                sslConnectionStatus == SSLConnectionStatusTypes.Timeout ||
                sslConnectionStatus == SSLConnectionStatusTypes.ConnectionReset)
            {
                PostClaimingStatus = PostClaimingStatus.Unknown;
            }
            else if (sslConnectionStatus == SSLConnectionStatusTypes.CertificateError)
            {
                PostClaimingStatus = GetPostClaimingStatusOnCertificateError(discoveredProcessorModelView.IPAddress, sslConnectionStatus);
            }
        }

        /// <summary>
        /// This overloaded method checks whether the physical processor is claimed and updates the <see cref="Gulliver.ModelViews.PostClaimingStatus"/> accordingly.
        /// This includes the ECC registry check and also the LAP connection to check the claiming by reading the Root/Subsystem certificate
        /// </summary>
        /// <param name="processorIPAddress">IP address of the physical processor that is being physically checked</param>
        /// <param name="sslConnectionStatus">The SSL status acquired pre-call</param>
        private PostClaimingStatus GetPostClaimingStatusOnCertificateError(IPAddress processorIPAddress, SSLConnectionStatusTypes sslConnectionStatus)
        {
            // Starts from the current value, so any path that sets nothing returns the status
            // unchanged.
            var postClaimingStatus = PostClaimingStatus;
            if (sslConnectionStatus == SSLConnectionStatusTypes.CertificateError)
            {
                // A missing ECC curve in the registry is reported at once, and no connection is
                // attempted.
                if (IsEccCurveMissingInRegistry())
                {
                    Log.LogInformation("ProcessorModelView: GetPostClaimingStatusOnCertificateError(): IsEccCurveMissingInRegistry and IPAddress is {IPAddress}", this.IPAddress);
                    postClaimingStatus = Gulliver.ModelViews.PostClaimingStatus.RegistryKeyMissing;
                }
                else
                {
                    bool isAnsweringProcessorIdentified = true;
                    try
                    {
                        // This validator rejects a peer whose device certificate is not this
                        // processor's and records the mismatch for the diagnosis further down. Any
                        // other peer is checked by VerifyLAPConnection.
                        using (var lapClient = LapConnectionHelper.CreateLAPConnection(processorIPAddress, (sender, certificate, chain, sslPolicyErrors) =>
                        {
                            if (!this.IsDeviceCertificateOfThisProcessor(certificate))
                            {
                                isAnsweringProcessorIdentified = false;
                                Log.LogWarning("Processor MacAddress: {MacAddress} is recorded at {IPAddress}, but the processor answering there presented a different device certificate, so its claiming status cannot be read from that address.",
                                    this.MacAddress, sender.RemoteIpAddress);
                                return false;
                            }
                            return VerifyLAPConnection(sender, certificate, chain, sslPolicyErrors);
                        }))
                        {
                            if (lapClient.IsConnected)
                            {
                                // Null means the processor has no subsystem certificate, so it is
                                // unclaimed. A thumbprint that differs from this project's means
                                // another project claimed it. A matching thumbprint means it is
                                // claimed here even though the earlier TLS check failed.
                                var subsytemCert = lapClient.ReadSubsystemCertificate();
                                if (subsytemCert == null)
                                {
                                    postClaimingStatus = Gulliver.ModelViews.PostClaimingStatus.PhysicallyUnclaimed;
                                }
                                else if (subsytemCert.Thumbprint != this.SubSystemCertificate.Thumbprint)
                                {
                                    postClaimingStatus = Gulliver.ModelViews.PostClaimingStatus.ClaimedInAnotherProject;
                                    Log.LogInformation("Processor ({IPAddress})'s subsystem certificate: {SubsystemCertificate}", IPAddress, subsytemCert.ToString(true));
                                    Log.LogInformation("GUI subsystem certificate for Processor ({IPAddress}) is: {GUISubsystemCertificate}", IPAddress, SubSystemCertificate.ToString(true));
                                }
                                else
                                {
                                    postClaimingStatus = Gulliver.ModelViews.PostClaimingStatus.ClaimedButUnknownError;
                                    Log.LogInformation("Processor ({IPAddress})'s subsystem certificate: {SubsystemCertificate}", IPAddress, subsytemCert.ToString(true));
                                }
                            }
                            else if (lapClient.SSLConnectionStatus == SSLConnectionStatusTypes.CertificateError)
                            {
                                // Causes are tried in this order: missing root certificate, then
                                // missing algorithm registry entry, then an answering processor
                                // that is not this one. If none applies, the status stays as it
                                // was.
                                if (LapConnectionHelper.IsRootCertificateMising())
                                {
                                    postClaimingStatus = Gulliver.ModelViews.PostClaimingStatus.RootCertificateMissing;
                                }
                                else if (IsAlgorithmFunctionMissingInRegistry())
                                {
                                    postClaimingStatus = Gulliver.ModelViews.PostClaimingStatus.RegistryKeyMissing;
                                }
                                else if (!isAnsweringProcessorIdentified)
                                {
                                    postClaimingStatus = Gulliver.ModelViews.PostClaimingStatus.Unknown;
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        //Exceptions thrown in certificate parsing may indicate a physical processor certificate set improperly, which indicates claimed status.
                        if (ex is BelridorNoResponseException ||
                            ex is System.Security.Cryptography.CryptographicException ||
                            ex is System.FormatException)
                        {
                            postClaimingStatus = Gulliver.ModelViews.PostClaimingStatus.ClaimedButUnknownError;
                        }
                        else
                        {
                            postClaimingStatus = Gulliver.ModelViews.PostClaimingStatus.PhysicallyClaimed;
                        }
                        Log.LogError(ex, "Exception occurs on updating PostClaimingStatus: {PostClaimingStatus} of Processor: {ProcessorIPAddress} | Current PostClaimingStatus: {CurrentPostClaimingStatus}", new object[] { postClaimingStatus, processorIPAddress, postClaimingStatus });
                    }
                }
            }
            return postClaimingStatus;
        }
    }
}
