/*
 * Passes the processor's runtime response state down to its links, ballast loops and
 * ballast-controlling devices. It does this in three separate flavours (all devices, without
 * ballasts, ballasts only), each started by property-change notifications from the processor
 * domain object. It also builds the display path and forwards address edits to the domain
 * Processor. Firmware upgrade eligibility comes from comparing uploaded version strings against
 * what a LEAP client reports, combined with the response state and progress status held on this
 * model view. The signed master device list is pushed to the processor on a background task and
 * can be read back and compared with the GUI's copy.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CommunicationFramework;
using Belridor.Gulliver.Infrastructure.FirmwareUpgrade;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Belridor.Services.Core.LAPFramework;

namespace Belridor.Gulliver.ModelViews
{
    public partial class ProcessorModelView : EnclosureDeviceModelView, IFirmwareUpgradeSupport, IPoEPortConnectableModelView
    {
        /// <summary>
        /// Updates the status for processor.
        /// </summary>
        public void UpdateStatusForProcessor()
        {
            // Own state is recomputed first so the processor's status is current before the links
            // are touched; the link pass that follows depends only on ResponseRecieved.
            UpdateStatus();
            // Good asks each link to recompute its own state, BadRocError forces every link to
            // NotResponding, and any other value leaves the links exactly as they were.
            if (ProcessorRuntimeDomainObject.ResponseRecieved == DeviceResponseStateEnum.Good)
            {
                var linkNodes = this.LinkNodeModelViewCollection;
                // State is pushed downward by asking each link to recompute from its own devices,
                // not by copying the processor's value onto it.
                foreach (LinkNodeModelView ln in linkNodes)
                {
                    ((LinkModelView)ln.LinkAssignedTo)?.UpdateDeviceResponseState();
                }
            }
            else if (ProcessorRuntimeDomainObject.ResponseRecieved == DeviceResponseStateEnum.BadRocError)
            {
                // When the processor answers with BadRocError, every link is marked NotResponding
                // directly without consulting its devices.
                var childDevices = this.LinkNodeModelViewCollection;
                foreach (LinkNodeModelView ld in childDevices)
                {
                    ((LinkModelView)ld.LinkAssignedTo)?.DeviceResponseState = DeviceResponseStateEnum.NotResponding;
                }
            }
        }

        /// <summary>
        /// Updates the status for processor without ballasts.
        /// </summary>
        public void UpdateStatusForProcessorWithoutBallasts()
        {
            // Same two-branch scheme as UpdateStatusForProcessor, applied to the WithoutBallasts
            // state, which is stored apart from the full state on the processor and on each link.
            UpdateStatusWithoutBallasts();
            if (ProcessorRuntimeDomainObject.ResponseRecieved == DeviceResponseStateEnum.Good)
            {
                var linkNodes = this.LinkNodeModelViewCollection;
                foreach (LinkNodeModelView ln in linkNodes)
                {
                    ((LinkModelView)ln.LinkAssignedTo)?.UpdateDeviceResponseStateWithoutBallasts();
                }
            }
            else if (ProcessorRuntimeDomainObject.ResponseRecieved == DeviceResponseStateEnum.BadRocError)
            {
                var childDevices = this.LinkNodeModelViewCollection;
                foreach (LinkNodeModelView ld in childDevices)
                {
                    ((LinkModelView)ld.LinkAssignedTo)?.DeviceResponseStateWithoutBallasts = DeviceResponseStateEnum.NotResponding;
                }
            }
        }

        /// <summary>
        /// Refreshes only the processor's own ballast-free state and then the parent enclosure's
        /// firmware status; the link pass from UpdateStatusForProcessorWithoutBallasts is not run
        /// here.
        /// </summary>
        internal void UpdateStatusForDeviceFirmware()
        {
            UpdateStatusWithoutBallasts();
            EnclosureModelView.UpdateStatusForDeviceFirmware();
        }

        /// <summary>
        /// Updates the status for processor for ballasts.
        /// </summary>
        public void UpdateStatusForProcessorForBallasts()
        {
            // Ballast variant: besides the processor's links it also reaches the ballast loops on
            // devices attached to those links and the ballast-controlling devices themselves, in
            // that order.
            UpdateStatusForBallasts();
            if (ProcessorRuntimeDomainObject.ResponseRecieved == DeviceResponseStateEnum.Good)
            {
                var linkNodeModelViews = LinkNodeModelViewCollection;

                foreach (LinkNodeModelView linkNodeModelView in linkNodeModelViews)
                {
                    // Unlike the other two passes there is no cast to LinkModelView; the call goes
                    // through the type of LinkAssignedTo directly.
                    linkNodeModelView.LinkAssignedTo?.UpdateDeviceResponseStateForBallasts();
                }

                // Loop links are updated after the processor's own links; each loop belongs to a
                // device found on one of those links.
                foreach (LinkNodeModelView linkNodeModelView in GetLoopNodes(linkNodeModelViews))
                {
                    linkNodeModelView.LinkAssignedTo.UpdateDeviceResponseStateForBallasts();
                }

                // Only enclosure devices whose type is ballast-controlling reach this loop, as
                // selected by GetBallastControllingDevices.
                foreach (EnclosureDeviceModelView device in GetBallastControllingDevices(linkNodeModelViews))
                {
                    device.UpdateDeviceResponseStateForBallasts();
                }
            }
            else if (ProcessorRuntimeDomainObject.ResponseRecieved == DeviceResponseStateEnum.BadRocError)
            {
                // On BadRocError the same three groups are forced to NotResponding, in the same
                // order, instead of being recomputed.
                var linkNodeModelViews = LinkNodeModelViewCollection;

                foreach (LinkNodeModelView linkNodeModelView in linkNodeModelViews)
                {
                    linkNodeModelView.LinkAssignedTo?.DeviceResponseStateForBallasts = DeviceResponseStateEnum.NotResponding;
                }

                foreach (LinkNodeModelView linkNodeModelView in GetLoopNodes(linkNodeModelViews))
                {
                    linkNodeModelView.LinkAssignedTo.DeviceResponseStateForBallasts = DeviceResponseStateEnum.NotResponding;
                }

                foreach (EnclosureDeviceModelView device in GetBallastControllingDevices(linkNodeModelViews))
                {
                    device.DeviceResponseStateForBallasts = DeviceResponseStateEnum.NotResponding;
                }
            }  
        }

        /// <summary>
        /// Flattens two levels: for each processor link node take the device nodes on its assigned
        /// link, drop those without a DeviceModelView, then take every link node of each device and
        /// keep the ballast-type ones. Example: two processor links, each carrying one device that
        /// has one ballast loop and one other link, yield two loop nodes.
        /// </summary>
        private static List<LinkNodeModelView> GetLoopNodes(LinkNodeModelViewCollection linkNodeModelViewList)
        {
            return linkNodeModelViewList.SelectMany((linkNode) => linkNode.DeviceNodesOnAssignedLink)
                .Where(ln => ln.DeviceModelView != null)
                .SelectMany(r => r.DeviceModelView.LinkNodeModelViewCollection).Where(loop => loop.IsLinkTypeBallast).ToList();
        }

        /// <summary>
        /// Collects device model views on the processor's links that are EnclosureDeviceModelView
        /// instances with non-null EnclosureDeviceInfo and a ballast-controlling type; OfType also
        /// removes null model views. No de-duplication is done, so a device reached through two
        /// links appears twice.
        /// </summary>
        private static List<EnclosureDeviceModelView> GetBallastControllingDevices(LinkNodeModelViewCollection linkNodeModelViewList)
        {
            return linkNodeModelViewList.SelectMany(p => p.DeviceNodesOnAssignedLink).Select(p => p.DeviceModelView).OfType<EnclosureDeviceModelView>()
                .Where(d => d.EnclosureDeviceInfo != null && d.EnclosureDeviceInfo.EnclosureDeviceType.IsBallastControllingDevice()).ToList();
        }

        /// <summary>
        /// Handles the PropertyChanged event of the DomainObject control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs" /> instance containing the event data.</param>
        protected override void DomainObject_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Property names are matched as literal strings and must equal the runtime domain
            // object's names exactly, including ResponseRecieved as written.
            switch (e.PropertyName)
            {
                case "ResponseRecieved":
                    // After this refresh the three passes run in a fixed order: full, without
                    // ballasts, then ballasts only, each recomputing its own state and pushing it
                    // to the links.
                    UpdateNotInDatabaseCountOnProcessorStatusChange();
                    this.UpdateStatusForProcessor();
                    this.UpdateStatusForProcessorWithoutBallasts();
                    this.UpdateStatusForProcessorForBallasts();
                    // Zone real-time status is refreshed only while real-time mode is on and the
                    // processor is no longer Good; ResponseReceived is read through this model
                    // view, not the runtime object.
                    if (ProjectModelView.GetInstance.IsRealTimeModeEnabled &&
                        ResponseReceived != DeviceResponseStateEnum.Good)
                    {
                        UpdateRealTimeStatusForAllAssociatedZones();
                    }

                    break;
                // Each aggregate connected-device notification reruns just the matching pass and
                // leaves the other two states untouched.
                case "ResponseRecievedForAllConnectedDevices":
                    this.UpdateStatusForProcessor();
                    break;
                case "ResponseReceivedForAllConnectedDevicesWithoutBallasts":
                    this.UpdateStatusForProcessorWithoutBallasts();
                    break;
                case "ResponseReceivedForAllConnectedBallasts":
                    this.UpdateStatusForProcessorForBallasts();
                    break;
                case "NumberOfDeviceFailure":
                    // Copies the runtime object's failure count into the cached field on every
                    // notification of this name.
                    this.numberOfDeviceFailure = ProcessorRuntimeDomainObject.NumberOfDeviceFailure;
                    break;
                case "IsDeleted":
                    // Deletion of the processor stops its background work.
                    backgroundWorker.CancelAsync();
                    break;
                case "ProcessorSystemAssignedTo":
                    OnPropertyChanged("AssignedProcessorSystemModelView");
                    break;
                case "AddressOfProcessorInSystemOneBased":
                    // Nothing is raised when the processor has no assigned system; otherwise every
                    // processor in that system, this one included, re-raises the three dependent
                    // properties. ToList takes a snapshot so the raised notifications cannot
                    // disturb the iteration.
                    if (AssignedProcessorSystemModelView != null)
                    {
                        AssignedProcessorSystemModelView.ProcessorModelViewCollection.ToList().ForEach(processor =>
                        {
                            processor.OnPropertyChanged("EthernetAssignedItems");
                            processor.OnPropertyChanged("MaxNumberOfThirdPartyDevicesCanBeAssigned");
                            processor.OnPropertyChanged("IsFirstProcessor");
                        });
                    }

                    break;
                case "Name":
                    OnPropertyChanged("ProcessorName");
                    break;
                case "SerialNumber":
                    OnPropertyChanged("IsSerialNumberSelected");
                    break;
            }
            // The base handler always runs afterwards, for matched and unmatched names alike, so
            // base-level properties keep updating.
            base.DomainObject_PropertyChanged(sender, e);
        }

        /// <summary>
        /// Updates the Device Status.
        /// </summary>
        protected override void UpdateStatus()
        {
            // The base state is computed first and then overridden: any not-in-database device
            // turns the processor state into NotInDatabase whatever the base chose.
            base.UpdateStatus();

            if (NotInDatabaseDevicesCount > 0)
            {
                DeviceResponseState = DeviceResponseStateEnum.NotInDatabase;
            }
        }

        /// <summary>
        /// Updates the status without ballasts.
        /// </summary>
        protected override void UpdateStatusWithoutBallasts()
        {
            base.UpdateStatusWithoutBallasts();

            // Two overrides apply in order, so UnassignedDeviceExist on any link wins over
            // NotInDatabaseWhenNoBallast when both hold; link nodes with no assigned link are
            // skipped.
            if (NotInDatabaseDevicesCount > 0)
            {
                DeviceResponseStateWithoutBallasts = DeviceResponseStateEnum.NotInDatabaseWhenNoBallast;
            }

            if (LinkNodeModelViewCollection.Any((LinkNodeModelView linkNode) => linkNode.LinkAssignedTo != null && linkNode.LinkAssignedTo.DeviceResponseStateWithoutBallasts == DeviceResponseStateEnum.UnassignedDeviceExist))
            {
                DeviceResponseStateWithoutBallasts = DeviceResponseStateEnum.UnassignedDeviceExist;
            }
        }

        public List<LinkNodeModelView> GetChildLinkNodesBasedOnLinkType()
        {
            // Keeps the link nodes that pass DomainModelViewCollectionFilter, in collection order.
            return LinkNodeModelViewCollection
                .Where(linkNode => DomainModelViewCollectionFilter(linkNode)).ToList();
        }

        public override string GetFullPath()
        {
            string path = string.Empty;
            // ParentModelView must be an EnclosureModelView with at least one family category,
            // since only the first is read. A HomeWorks area controller's path ends at the
            // enclosure name; any other appends the separator and ProcessorName. Example: prefix
            // P, enclosure E, processor X gives PE, or PE + Separator + X.
            if ((this.ParentModelView as EnclosureModelView).ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.AreaController && (this.ParentModelView as EnclosureModelView).ModelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.HomeWorks)
            {
                path = this.Device.DisplayPathWithoutDeviceNameWithAreaNumber + this.ParentModelView.Name;
            }
            else
            {
                path = this.Device.DisplayPathWithoutDeviceNameWithAreaNumber + this.ParentModelView.Name + PathProvider.Separator + this.ProcessorName;
            }
            return path;
        }

        /// <summary>
        /// Edits the ip address.
        /// </summary>
        /// <param name="ipAddress">The ip address.</param>
        public void EditIPAddress(IPAddress ipAddress)
        {
            // Only forwards; the domain Processor performs the address change.
            Processor.EditIPAddress(ipAddress);
        }

        /// <summary>
        /// Rollbacks the address of processor.
        /// </summary>
        /// <param name="oldAddress">The old address.</param>
        public void RollbackAddressOfProcessor(uint oldAddress)
        {
            // Only forwards the previous address to the domain Processor, which restores it.
            Processor.RollbackAddressOfProcessor(oldAddress);
        }

        /// <summary>
        /// Generates the static IP address.
        /// </summary>
        /// <returns></returns>
        public IPAddress GenerateStaticIPAddress()
        {
            // Returns the address the domain Processor generates; nothing is assigned to this
            // model view here.
            return Processor.GenerateStaticIPAddress();
        }
      
        /// <summary>
        /// This method returns true if ClearConnect Processor is activated and at least one assigned device is activated on the processor
        /// </summary>
        /// <returns></returns>
        public bool IsActivatedClearConnectProcessorWithActivatedDevices()
        {
            // Short-circuits: the device query runs only for an activated ClearConnect gateway,
            // and Any stops at the first activated device found.
            return this.IsActivated && EnclosureDeviceType.IsClearConnectGateway() && GetAssignedActivatedPegasusDevices().Any();
        }
        /// <summary>
        /// This method return enumerable of pegasus device which is activated and assigned
        /// </summary>
        /// <returns></returns>
        public IEnumerable<IPegasusFirmwareUpgradableObject> GetAssignedActivatedPegasusDevices()
        {
            return GetAssignedPegasusDevices().Where(device => device.IsActivated);
        }
        /// <summary>
        /// This method return enumerable of pegasus device which is assigned
        /// </summary>
        /// <returns></returns>
        public IEnumerable<IPegasusFirmwareUpgradableObject> GetAssignedPegasusDevices()
        {
            // Walks sorted Pegasus link nodes, their filtered device nodes and each node's
            // ActivatableParentModelView, keeping those implementing
            // IPegasusFirmwareUpgradableObject; OfType also drops nulls. The query is lazy and is
            // re-evaluated on every enumeration.
            return this.SortedLinkNodeModelViewCollection.OfType<PegasusLinkNodeModelView>().SelectMany(linkNode => linkNode.DeviceNodesOnAssignedLinkFiltered).Select(deviceLinkNode => deviceLinkNode.ActivatableParentModelView).OfType<IPegasusFirmwareUpgradableObject>();
        }
        /// <summary>
        /// This method returns enumarable of Assigned Domain Object Model Views 
        /// </summary>
        /// <returns></returns>
        public IEnumerable<DomainObjectModelViewBase> GetAssignedDevices()
        {
            // For each assigned link, takes its link nodes that are not link owners and yields
            // their parent model views; nulls are filtered at each step, and the query stays lazy.
            return this.LinkNodeModelViewCollection.Select(linkNode => linkNode.LinkAssignedTo).Where(link => link is not null).SelectMany(link => link.LinkNodeModelViewCollection)
                  .Where(linkNode => linkNode is not null && linkNode.IsLinkOwner == false)
                  .Select(linkNode => linkNode.ParentModelView).Where(device => device is not null);
        }

        internal void RefreshProcessorFirmwareStatus(ProcessorLeapClient processorLeapClient)
        {
            // Definitions are read by the processor's serial number and only the first is used; an
            // empty result clears both values, so CanUpgradeFirmware then returns false.
            DeviceDefinition deviceDefinition = processorLeapClient.ReadDeviceDefinitions(SerialNumber.ToString()).FirstOrDefault();

            if (deviceDefinition is not null)
            {
                this.DeviceFirmwarePackage = deviceDefinition.DeviceFirmwarePackage;
                this.ProcessorFirmwareImage = deviceDefinition.FirmwareImage;
            }
            else
            {
                this.DeviceFirmwarePackage = null;
                this.ProcessorFirmwareImage = null;
            }
        }

        /// <summary>
        /// Refreshes processor response state on achieving activation or log in
        /// </summary>
        /// <param name="cancellationToken">Cancellation token</param>
        public void RefreshProcessorResponseState(CancellationToken? cancellationToken)
        {
            // Every exception, cancellation included, is logged and swallowed, so a cancelled call
            // returns normally with ProcessorResponseState unchanged.
            try
            {
                // A processor that is not activated keeps its previous response state.
                if (this.IsActivated)
                {
                    // Cancellation is checked on either side of GetCommunicationClient, before any
                    // state is written.
                    cancellationToken?.ThrowIfCancellationRequested();
                    var communicationClient = GetCommunicationClient();
                    cancellationToken?.ThrowIfCancellationRequested();
                    // A missing client counts the same as a disconnected one and gives
                    // BadRocError.
                    this.ProcessorResponseState = (communicationClient is not null &&
                                                   communicationClient.IsConnected)
                        ? DeviceResponseStateEnum.Good
                        : DeviceResponseStateEnum.BadRocError;
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Exception in ProcessorModelView for Processor: {IPAddress}", IPAddress);
            }
        }

        /// <summary>
        /// refreshs processor response state on achieving activation or log in with lap connection
        /// </summary>
        public void RefreshProcessorLEAPResponseState()
        {
            try
            {
                if (IsActivated)
                {
                    // The LEAP connection is opened only to test connectivity and is disposed at
                    // once.
                    using (var leapClient = CreateLeapConnection())
                    {
                        ProcessorResponseState = (leapClient.IsConnected)
                            ? DeviceResponseStateEnum.Good
                            : DeviceResponseStateEnum.BadRocError;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Exception in ProcessorModelView for Processor: {IPAddress}", IPAddress);
            }
        }

        /// <summary>
        /// Determines whether the uploaded firmware is newer than the processor firmware.
        /// </summary>
        public bool CanUpgradeFirmware()
        {
            // Both versions are logged before deciding. Upgrade is allowed only when the processor
            // reports a firmware image and CompareFirmwareVersions(uploaded, processor) is
            // positive; an equal or older upload returns false.
            Log.LogInformation("Processor {IPAddress} upgrade firmware: ProcessorVersion- {ProcessorVersion} UploadedVersion - {UploadedVersion}", this.IPAddress, this.ProcessorFirmwareImage?.Firmware?.DisplayName, FirmwareFileProvider.Instance.FirmwarePackageInformation?.Version);
            return FirmwareFileProvider.Instance.FirmwarePackageInformation is not null &&
                   this.ProcessorFirmwareImage is not null &&
                   this.ProcessorFirmwareImage.Firmware is not null &&
                   FirmwareFileProvider.Instance.CompareFirmwareVersions(FirmwareFileProvider.Instance.FirmwarePackageInformation.Version, this.ProcessorFirmwareImage.Firmware.DisplayName) > 0;
        }
        /// <summary>
        /// Determines whether the uploaded device firmware package is newer than the one on the processor.
        /// </summary>
        public bool CanUpgradeDeviceFirmwarePackage()
        {
            // Same rule for the device firmware package, with every link of both the uploaded
            // information and the processor's package null-checked; any missing part yields false.
            Log.LogInformation("Processor {IPAddress} Device upgrade firmware: ProcessorVersion- {ProcessorDeviceVersion} UploadedVersion - {UploadedDeviceVersion}", this.IPAddress, this.DeviceFirmwarePackage?.Package?.DisplayName, FirmwareFileProvider.Instance.FirmwarePackageInformation?.DeviceFirmwarePackageInformation);
            return FirmwareFileProvider.Instance.FirmwarePackageInformation is not null
                   && FirmwareFileProvider.Instance.FirmwarePackageInformation.DeviceFirmwarePackageInformation is not null
                   && this.DeviceFirmwarePackage is not null
                   && this.DeviceFirmwarePackage.Package is not null
                   && FirmwareFileProvider.Instance.CompareFirmwareVersions(FirmwareFileProvider.Instance.FirmwarePackageInformation.DeviceFirmwarePackageInformation.FirmwarePackageVersion, this.DeviceFirmwarePackage.Package.DisplayName) > 0;
        }


        /// <summary>
        /// Determines whether the device firmware package on the processor matches the uploaded one.
        /// </summary>
        public bool IsDeviceFirmwarePackageSameWithUploadedFile()
        {
            // Uses an exact, case-sensitive ordinal string comparison of the two version texts
            // rather than CompareFirmwareVersions.
            return FirmwareFileProvider.Instance.FirmwarePackageInformation is not null
                   && FirmwareFileProvider.Instance.FirmwarePackageInformation.DeviceFirmwarePackageInformation is not null
                   && this.DeviceFirmwarePackage is not null
                   && this.DeviceFirmwarePackage.Package is not null
                   && string.Equals(FirmwareFileProvider.Instance.FirmwarePackageInformation.DeviceFirmwarePackageInformation.FirmwarePackageVersion, this.DeviceFirmwarePackage.Package.DisplayName);
        }


        /// <summary>
        /// Determines whether this instance [can upgrade firmware].
        /// Check for the available of Processor to Upgrade.
        /// </summary>
        /// <returns></returns>
        public bool IsAvailableForUpgrade()
        {
            // Requires activation, a Good response state and a progress status of
            // FirmwareUpgradeNeeded or UpgradeFailed; with no progress status object yet the
            // processor is never available, so UpdateFirmwareUpgradeProgressStatus must have run
            // first.
            return this.IsActivated == true && this.ProcessorResponseState == DeviceResponseStateEnum.Good &&
                   this.FirmwareUpgradeProgressStatus is not null &&
                   (this.FirmwareUpgradeProgressStatus.Status == ProcessorFirmwareStatus.FirmwareUpgradeNeeded ||
                    this.FirmwareUpgradeProgressStatus.Status == ProcessorFirmwareStatus.UpgradeFailed);
        }

        /// <summary>
        /// Keeps the connection alive with a ping every 60 seconds while reading until a response
        /// carries the expected client tag. The read budget shrinks by elapsed time: with timeOut
        /// 10000 and 4000 ms spent, the next read gets 6000 ms. The loop ends on a null response, a
        /// matching tag or an exhausted budget; in the last case the last non-matching response is
        /// returned.
        /// </summary>
        private T PingAndGetResponse<T>(ProcessorLeapClient leapClient, string commandClientTag, int timeOut) where T : LeapCommandResponse
        {
            TimeSpan pingInterval = TimeSpan.FromMilliseconds(60000);
            CancellationTokenSource communicationCancellationTokenSource = new CancellationTokenSource();
            Task pingTask = leapClient.StartPeriodicPingAsync(pingInterval, communicationCancellationTokenSource.Token);
            pingTask.ConfigureAwait(false);

            Stopwatch timer = Stopwatch.StartNew();
            int readTimeout = timeOut;
            T response = null;

            StringBuilder responseBuilder = new StringBuilder();
            try
            {
                do
                {
                    // Result blocks the calling thread for the whole of each read.
                    response = ProcessorLeapClient.DeserializeResponse<T>(leapClient.ReadResponseAsync(responseBuilder, readTimeout).Result);
                    readTimeout = (int)(timeOut - timer.ElapsedMilliseconds);
                } while (response is not null && response.Header.ClientTag != commandClientTag && readTimeout > 0);
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Error in reading response from processor | IP Address: {IPAddress}", this.IPAddress);
            }
            finally
            {
                // The ping loop is stopped after reading, even after a read error, by cancelling
                // its token and waiting; an exception from that wait is only logged.
                try
                {
                    if (pingTask is not null)
                    {
                        communicationCancellationTokenSource.Cancel();
                        pingTask.Wait();
                    }
                }
                catch (Exception ex)
                {
                    Log.LogError(ex, "{ExceptionType} exception occurred while stopping ping operation for processor: {IPAddress} after receiving response for SupportFile command", ex.GetType().ToString(), this.IPAddress);
                }
            }

            // Null when the first read threw or deserialized to nothing.
            return response;
        }
        /// <summary>
        /// Updates the firmware upgrade progress status.
        /// </summary>
        /// <param name="status">The status object which contains status message and percentage.</param>
        /// <param name="message">The message for the current status.</param>
        public void UpdateFirmwareUpgradeProgressStatus(ProcessorFirmwareStatus status, string message = null)
        {
            // The status holder is created on first use; later calls overwrite Status and Message
            // on the same instance.
            if (this.FirmwareUpgradeProgressStatus is null)
            {
                this.FirmwareUpgradeProgressStatus = new FirmwareUpgradeProgressStatus();
            }
            this.FirmwareUpgradeProgressStatus.Status = status;
            this.FirmwareUpgradeProgressStatus.Message = message;
        }

        public Task<LeapCommandResponseStatus> UpdateMasterDeviceList(MasterDeviceList masterDeviceList, CancellationTokenSource cancellationTokenSource)
        {
            // An already-completed task with a default status is returned when the processor is
            // not valid for an update, so callers can always await a result.
            var updateMasterDeviceListTask = Task.FromResult(new LeapCommandResponseStatus());
            if (IsValidForMasterDeviceListUpdate)
            {
                // If the token from UtilityFunctions.GetCancellationToken is already cancelled,
                // the delegate never runs and the returned task ends cancelled.
                updateMasterDeviceListTask = Task.Run(() =>
                {
                    LeapCommandResponseStatus status = new LeapCommandResponseStatus();
                    // Cancellation inside the delegate is caught, so the task completes with the
                    // default status; any other exception faults the task.
                    try
                    {
                        // The connection uses the caller's token and is disposed inside the task
                        // whether or not the update is sent.
                        using (var leapClient = CreateLeapConnection(cancellationTokenSource.Token))
                        {
                            // The update is sent only when SetLeapVersion reports Good; any other
                            // status returns the default status object.
                            ProcessorStatus processorStatus = SetLeapVersion(leapClient);
                            cancellationTokenSource.Token.ThrowIfCancellationRequested();
                            if (processorStatus == ProcessorStatus.Good)
                            {
                                status = leapClient.UpdateMasterDeviceList(masterDeviceList);
                            }
                        }
                    }
                    catch (OperationCanceledException)
                    {
                        // Ignoring cancellation exception
                    }

                    
                    return status;
                }, UtilityFunctions.GetCancellationToken(cancellationTokenSource));

                // The logging continuation runs only on fault; the original task, not the
                // continuation, is returned to the caller.
                updateMasterDeviceListTask.ContinueWith(task => Log.LogError(task.Exception),
                    TaskContinuationOptions.OnlyOnFaulted);
            }
            return updateMasterDeviceListTask;
        }
        /// <summary>
        /// Returns null when the read fails, the status is not 200 OK or the comparison throws;
        /// false when the processor has no list; otherwise true only if both the list and the
        /// signed payload match.
        /// </summary>
        public bool? MatchProcAndGUIMasterDeviceList(MasterDeviceList uiMasterDeviceList)
        {
            bool? matchResult = null;
            var response = new PostActivationSettingsRequestHandler().ReadMasterDeviceList(this);
            // The status code is compared as the exact text 200 OK.
            if (response is not null && response.Header.StatusCode == "200 OK")
            {
                MasterDeviceList processorMasterDeviceList = response.Body.MasterDeviceList;
                if (processorMasterDeviceList is null)
                {
                    return false;
                }

                try
                {
                    GetWhiteListPublicKey();
                    // The signature and the network-specific fields are left out of the list
                    // comparison; the signature is checked separately below through its payload.
                    string[] excludedProperties =
                        {"SignedWhiteList", "MACAddress", "SubnetMask", "Gateway", "DNS1", "DNS2", "DNS3"};
                    bool masterDeviceListCompareResult =  ObjectsComparer.CompareObjects(uiMasterDeviceList, processorMasterDeviceList, excludedProperties);
                    if (!masterDeviceListCompareResult)
                    {
                        Log.LogInformation("Master device list does not match");
                        Log.LogInformation("Master device list of GUI: {UIMasterDeviceList}", uiMasterDeviceList);
                        Log.LogInformation("Master device list of Proc {ProcessorIPAddress}: {ProcessorMasterDeviceList}", IPAddress, processorMasterDeviceList);
                    }

                    // Payloads are compared with iat excluded, so the same list signed at a
                    // different time still matches.
                    bool jwtCompareResult =
                        ObjectsComparer.CompareObjects(
                            uiMasterDeviceList.SignedWhiteList.JWT.GetPayload<WhiteListSignatureJWTPayload>(),
                            processorMasterDeviceList.SignedWhiteList.JWT.GetPayload<WhiteListSignatureJWTPayload>(),
                            new string[] {"iat"});
                    if (!jwtCompareResult)
                    {
                        Log.LogInformation("JWT does not match");
                        Log.LogInformation("Signed white list of Processor {ProcessorIPAddress}: {ProcessorWhiteList}", IPAddress, processorMasterDeviceList.SignedWhiteList.JWT.GetPayload<WhiteListSignatureJWTPayload>());
                        Log.LogInformation("Signed white list of GUI: {GUIWhiteList}", uiMasterDeviceList.SignedWhiteList.JWT.GetPayload<WhiteListSignatureJWTPayload>());
                    }

                    // Both comparisons have already run, so each mismatch is logged before the
                    // results are combined.
                    matchResult = masterDeviceListCompareResult & jwtCompareResult;
                    
                }
                catch (Exception ex)
                {
                    Log.LogError(ex, "Exception occurred while matching white list data of processor: {ProcessorId}", Id);
                }

            }
            return matchResult;
        }

        public DeviceDataForMasterDeviceList GetDeviceDataForMasterDeviceList()
        {
            // Only processors valid for a master list update yield data; otherwise
            // InvalidOperationException is thrown, so callers check
            // IsValidForMasterDeviceListUpdate first.
            if (IsValidForMasterDeviceListUpdate)
            {
                // The processor ID uses the zero-based system address, and the entry carries
                // exactly one network interface.
                return new DeviceDataForMasterDeviceList
                {
                    IPL = new Services.Core.LAPFramework.IPL
                    {
                        ProcessorID = Processor.AddressOfProcessorInSystemZeroBased
                    },
                    SerialNumber = this.SerialNumber, 
                    NetworkInterfaces = new List<Services.Core.LAPFramework.NetworkInterface>
                    {
                        GetNetworkInterfaceData()
                    }
                };
            }
            throw new InvalidOperationException("Can't generate master device data for un-activated processor.");
        }
    }
}
