/*
 * Handles the end of a processor transfer and what follows it: it maps the raw end state onto a
 * final CurrentTransferState, marks transferred processor systems active when online, and
 * publishes transfer events to other UI subscribers. ShouldTransferToComponents walks every
 * selected processor's links to decide whether there are activated devices worth programming.
 * MatchProcAndGUIMasterDeviceList compares each processor's device list with the one built from
 * the project. Tab and view change handlers save the project and dispose of the shared transfer
 * progress bar. The remaining helpers build analytics events, and most of them send only when the
 * communication mode is online.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CommunicationFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.ProcessorTransfer;
using Microsoft.Extensions.Logging;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.PrerequisiteInstallation;
using System.Threading.Channels;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.QuantumResi.Main;
using Belridor.Services.Core.LAPFramework;

namespace Belridor.Gulliver.QuantumResi.Transfer.TransferDetails {
    public partial class TransferDetailsViewModel : OSUpgradeBase {
        /// <summary>
        /// Handles the package-upload result, logs a final activity at 100% and closes the dialog
        /// named "OnPremPackageDialog" on both success and failure.
        /// </summary>
        private void OnPackageUploadCompleted(UICommunicationEventArgs args) {
            // Unsubscribes before it inspects the payload, so the handler runs at most once per
            // subscription; a payload of any other type is ignored but still ends the
            // subscription.
            EventMessenger.UnsubscribeToUICommunicationEvent(this, (UICommunicationType)QuantumResiUICommunicationType.OnPremPackageUploadCompleted);
            if (args.Data is PCDesigner.OnPremSupport.OnPremPackageCreateResult result) {
                if (result.IsSuccess) {
                    var msg = languageManager.GetString(I18NStringKey.uploadToDeviceLibrarySuccessful);
                    LogMajorActivity(msg, 100, ActivityTaskStatus.Succeeded);
                    // Success adds a second, informational activity line after the success
                    // message, and both are marked Succeeded.
                    LogMajorActivity(languageManager.GetString("transfer.serverModeUpload.dashboardPopulationDelayInfo"), 100, ActivityTaskStatus.Succeeded);
           
                    CloseDialog("OnPremPackageDialog");
        
                } else {
                    var msg = languageManager.GetString(I18NStringKey.uploadToDeviceLibraryFailed);
                    LogMajorActivity(msg, 100, ActivityTaskStatus.Failed);
                    CloseDialog("OnPremPackageDialog");
                }
            }
        }

        /// <summary>
        /// Removes the transfer progress bar from the application-level view model; tab and view
        /// change handlers use this when the transfer screen is left.
        /// </summary>
        private void DisposeApplicationProgressBarForTransfer() {
            ApplicationViewModel.Instance.DisposeProgressBar(ApplicationProgressBarForTransfer);
        }

        /// <summary>
        /// Turns the state reported at the end of a transfer into the final CurrentTransferState;
        /// any state not listed here leaves CurrentTransferState unchanged.
        /// </summary>
        private void SetCurrentTransferStateOnTransferEnd(TransferState transferState, TransferMessageType transferMessageType) {
            switch (transferState) {
                case TransferState.Finish:
                case TransferState.ComponentTransferFinished:
                    if (GulliverConfiguration.Instance.IsCommunicationModeOnline) {
                        // Example: an online finish with ComponentToTransferErrorCount 2 becomes
                        // SystemDevicesFailure, with 0 errors it becomes SuccessfulOnline, and
                        // offline it is always SuccessfulOffline whatever the error count.
                        CurrentTransferState = ComponentToTransferErrorCount > 0 ? TransferState.SystemDevicesFailure : TransferState.SuccessfulOnline;
                    }
                    else { CurrentTransferState = TransferState.SuccessfulOffline; }
                    break;
                case TransferState.FinishWithNoComponentToTransfer:
                    CurrentTransferState = TransferState.FinishWithNoComponentToTransfer;
                    break;
                case TransferState.Fail:
                    // A failure is classified by the stage CurrentTransferState still holds when
                    // Fail arrives, so this must run before anything else overwrites that stage.
                    switch (CurrentTransferState) {
                        case TransferState.PreCompile:
                        case TransferState.Compile:
                        case TransferState.PostTransferOffline:
                            CurrentTransferState = TransferState.PCFailure;
                            break;

                        case TransferState.ProcessorValidation:
                        case TransferState.OSUpdate:
                        case TransferState.CleanMem:
                        case TransferState.SendFiles:
                        case TransferState.ExtractPersistentObject:
                        case TransferState.CompleteDatabaseTransfer:
                        case TransferState.WriteFile:
                        case TransferState.TweakAndSync:
                            // Example: a failure during SendFiles becomes PCSystemFailure, and the
                            // progress bar keeps its value while its text gets " - " plus the
                            // failure text appended.
                            CurrentTransferState = TransferState.PCSystemFailure;
                            ApplicationProgressBarForTransfer.Update(ApplicationProgressBarForTransfer.StatusText + " - " + textTransferFailureStatusBar,
                                ApplicationProgressBarForTransfer.Value);
                            break;

                        case TransferState.PostTransferOnline:
                            // In the online post-transfer stage only an incompatible-database
                            // message counts as a system failure; any other failure there is
                            // blamed on the system devices.
                            if (transferMessageType == TransferMessageType.TransferIncompatibleDatabaseError) {
                                CurrentTransferState = TransferState.PCSystemFailure;
                                ApplicationProgressBarForTransfer.Update($"{textDatabaseLinking} - {textTransferFailureStatusBar}",
                                    ApplicationProgressBarForTransfer.Value);
                            } else {
                                CurrentTransferState = TransferState.SystemDevicesFailure;
                            }
                            break;
                        // Failures in stages not listed keep the current state as it is.
                        default:
                            break;
                    }
                    break;
                case TransferState.SystemDevicesFailure:
                // These two states are copied through unchanged.
                case TransferState.ComponentTransfer:
                    CurrentTransferState = transferState;
                    break;
            }
        }

        /// <summary>
        /// Used to verify if QS Shade and Palladiom keypad are installed on the ablink for the current project.
        /// </summary>
        /// <returns>True is QS Shade and Palladiom keypad are installed<returns>
        public bool AreQSShadeAndPalladiumKeypadPresentOnSameLink() {
            // Checks every link under the project's root area parent and returns on the first link
            // that qualifies.
            foreach (Link link in Project.Fetch().GetRootAreaParent().GetLinks()) {
                if (link.LinkInfo.LinkType.IsProcessorQSLinkType()) {
                    // Both device kinds must sit on the same processor QS-type link; a shade
                    // enclosure on one link and a keypad on another does not count.
                    if (link.DevicesOnLink.Any(device => ((device is EnclosureDevice) && ((Enclosure)device.BelridorParent).IsQsShade))) {
                        if (link.DevicesOnLink.Any(device => ((device is ControlStationDevice) && device.ModelInfo.IsPalladiomKeypad()))) {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Only the three successful end states change activation, and only in online mode; offline
        /// transfers and failures leave activation as it was.
        /// </summary>
        private void UpdateActivationStateOfProcessorSystem(TransferState transferState) {
            switch (transferState) {
                case TransferState.Finish:
                case TransferState.ComponentTransferFinished:
                case TransferState.FinishWithNoComponentToTransfer:
                    if (GulliverConfiguration.Instance.IsCommunicationModeOnline) {
                        foreach (ProcessorSystemModelView processorSystemModelView in TransferInputObject.ProcessorSystemsToTransferTo) {
                            processorSystemModelView.UpdateActivationStateOfTransferredSystem(ObjectActivationState.Active);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Counts a processor as responding when a communication client exists for it; the
        /// processor itself is not queried.
        /// </summary>
        internal override bool IsResponding(ProcessorModelView processor) {
            return processor.DoesCommunicationClientExist;
        }

        /// <summary>
        /// Publishes the bare TransferState as the event payload, unlike
        /// PublishTransferEventWithPublishType, which sends a two-item list.
        /// </summary>
        private void PublishTransferEvent(TransferState transferState) {
            UICommunicationEventArgs uICommunicationEventArgs = new UICommunicationEventArgs(UIContext, (UICommunicationType)QuantumResiUICommunicationType.TransferEvents, transferState);
            EventMessenger.PublishUICommunicationEvent(uICommunicationEventArgs);
        }

        /// <summary>
        /// Builds a PublishType flag set from the three publish flags and sends it with the state
        /// as a two-item list [transferState, publishType].
        /// </summary>
        private void PublishTransferEventWithPublishType(TransferState transferState) {
            List<object> parameters = new List<object>();
            PublishType publishType = PublishType.None;

            if (isDatabasePublishRequired) {
                publishType |= PublishType.PublishDatabase;
            }
            if (isFloorplanPublishRequired) {
                // The two floorplan flags exclude each other. Example: database, floorplan and
                // transform all required gives PublishDatabase | PublishFloorplanWithTransform;
                // with no flags set the payload carries PublishType.None.
                if (isTransformationRequired) {
                    publishType |= PublishType.PublishFloorplanWithTransform;
                } else {
                    publishType |= PublishType.PublishFloorplanWithoutTransform;
                }
            }

            parameters.Add(transferState);
            parameters.Add(publishType);

            // Ring#803848
            // Before switching to landing page, we should perform initial Publish operation to avoid race condition in
            // next subscriber 'Save Project operation'.
            // Transfer command does not perform any DB transaction after Publish and that's why we are explicitly not awaiting this task
            // NOTE: Begin and EndTransaction is performed at deepest item being published in DB table. So if Publish call
            // is going into threading path then 'save project' is also going in
            // threading path, means transaction[Project] has started before its parent transtaion[Database] and  that will lead to crash.
            // So making Task.Run here will have no impact in Save functionality.
            Task.Run(() => {
                UICommunicationEventArgs uICommunicationEventArgs = new UICommunicationEventArgs(UIContext, (UICommunicationType)QuantumResiUICommunicationType.TransferEvents, parameters);
                EventMessenger.PublishUICommunicationEvent(uICommunicationEventArgs);
            });
        }

        /// <summary>
        /// Records a new in-progress activity as the latest command message and appends it to the
        /// full activity log.
        /// </summary>
        private void LogCommand(string message,
                           double progressBarValue) {
            var activity = new ActivityMessage(message, progressBarValue) {
                TaskStatus = ActivityTaskStatus.InProgress
            };

            LastCommandActivityMessage = activity;

            ActivityMessageCollection.Add(activity);
            // Replaces the filtered collection with a new one over the updated log instead of
            // changing the existing one, so anything bound to the property picks up the new entry.
            FilteredActivityMessageCollection = new ObservableFilteredCollection<ActivityMessage>(FilteredLogs, ActivityMessageCollection);
        }

        private void OnApplicationMainTabChanged(UIEventArgs args) {
            // Entering the Transfer tab first publishes a SaveProject request and then shows the
            // preparing text. Ready is set only when no transfer is running, so an active transfer
            // is not reset.
            if ((ApplicationMainTab)args.Data == ApplicationMainTab.Transfer) {
                UICommunicationEventArgs uICommunicationEventArgs = new UICommunicationEventArgs(UICommunicationType.SaveProject);
                EventMessenger.PublishUICommunicationEvent(uICommunicationEventArgs);
                MajorProgressBarText = languageManager.GetString(I18NStringKey.preparingForTransferText, I18NManager.CurrentUICulture);
                if (!IsTransferInProgress) {
                    IsReadyToTransfer = true;
                }
            } else if (!isTransferInProgress && !IsTransferringToComponents) {
                DisposeApplicationProgressBarForTransfer();
            }
        }

        /// <summary>
        /// Any change of application view disposes of the transfer progress bar, whatever the
        /// transfer state.
        /// </summary>
        private void OnApplicationViewChanged(UIEventArgs args) {
            ApplicationViewModel.Instance.DisposeProgressBar(ApplicationProgressBarForTransfer);
        }

        /// <summary>
        /// Splits the link's activated-device counts into repeaters and everything else. Example:
        /// {Repeater: 2, Dimmer: 3, Keypad: 1} gives 2 repeaters and 4 devices.
        /// </summary>
        private void GetNumberOfActiveRepeatersAndDevicesForLink(LinkNodeModelView linkNodeModelView, out int numberOfActiveRepeaters, out int numberOfActiveDevices) {
            numberOfActiveRepeaters = 0;
            numberOfActiveDevices = 0;
            ObservableDictionary<DeviceTypesForActivationSummary, int> activatedDeviceCountOnLink = linkNodeModelView.LinkAssignedTo.NumberOfDifferentTypesOfActivatedDevicesDictionary;

            foreach (DeviceTypesForActivationSummary deviceType in activatedDeviceCountOnLink.Keys) {
                if (deviceType == DeviceTypesForActivationSummary.Repeaters) {
                    // The repeater entry is assigned rather than added, so the dictionary supplies
                    // a single repeater count.
                    numberOfActiveRepeaters = activatedDeviceCountOnLink[deviceType];
                } else {
                    numberOfActiveDevices += activatedDeviceCountOnLink[deviceType];
                }
            }

            // At least one repeater must be active on a Quantum Janus Processor.
            if (linkNodeModelView.ParentModelView is ProcessorModelView processorModelView) {
                // When the link belongs to a processor, that processor's activated-repeater count
                // is added to the repeaters from the dictionary.
                numberOfActiveRepeaters += processorModelView.GetActivedRepeatersCountOnJanusProcessor();
            }
        }

        /// <summary>
        /// Returns true as soon as any selected processor of any system to transfer has a link that
        /// qualifies; it returns false when device programming is not intended or when nothing
        /// qualifies.
        /// </summary>
        private bool ShouldTransferToComponents() {
            if (IsTransferToComponentsIntended()) {
                foreach (ProcessorSystemModelView processorSystem in TransferInputObject.ProcessorSystemsToTransferTo) {
                    foreach (ProcessorModelView processor in processorSystem.SelectedProcessorsForTransfer) {
                        foreach (LinkNodeModelView linkNode in processor.LinkNodeModelViewCollection) {
                            // Quantum link, RF Phase link or Belridor Bridge Link
                            if (linkNode.LinkType == LinkType.QuantumProcessorLink
                                || linkNode.LinkType == LinkType.QuantumRFLPhaseProcessorLink
                                || linkNode.LinkType == LinkType.BelridorBridgeLink) {
                                // On these three link types any assigned device is enough to
                                // qualify, whatever its activation state.
                                if (linkNode.LinkAssignedTo.NumberOfAssignedDevices > 0) {
                                    return true;
                                }
                            }

                            // The counters are reset for every link, so the totals never carry
                            // over from one link to the next.
                            int numberOfActiveRepeaters = 0;
                            int numberOfActiveDevices = 0;

                            // H48 link and has some activated device(s) on the other end of the link
                            if (linkNode.LinkType == LinkType.H48) {
                                // An H48 link has no count of its own; the counts are summed over
                                // the H48-capable links of every device at the other end of the
                                // link.
                                foreach (LinkNodeModelView deviceNode in linkNode.DeviceNodesOnAssignedLink) {
                                    foreach (LinkNodeModelView h48LinkSupportedDeviceNode in deviceNode.DeviceModelView.LinkNodeModelViewCollection.Where(linkNode => linkNode.IsH48LinkSupportedDevice)) {
                                        int numberOfRepeaters, numberOfDevices;
                                        GetNumberOfActiveRepeatersAndDevicesForLink(h48LinkSupportedDeviceNode, out numberOfRepeaters, out numberOfDevices);
                                        numberOfActiveRepeaters += numberOfRepeaters;
                                        numberOfActiveDevices += numberOfDevices;
                                    }
                                }
                            } else {
                                GetNumberOfActiveRepeatersAndDevicesForLink(linkNode, out numberOfActiveRepeaters, out numberOfActiveDevices);
                            }

                            //#376901 - Software should not consider RF repeaters as activated objects to start the transfer to component process.
                            if (numberOfActiveRepeaters > 0 && numberOfActiveDevices > 0) {
                                if (CommunicationManager.Instance != null) {
                                    // If QuantumProcessor has no activated device and the only activated device is a repeater
                                    // on a non-Quantum link then the processor device update (SendAllDataRequest) fails.
                                    // So returning false.
                                    if (CommunicationManager.Instance.Topology.IsProcessorResponding((byte)(processor.AddressOfProcessorInSystemOneBased - 1), (ushort)(processor.AssignedProcessorSystemModelView.AddressOfSystemInDomainOneBased - 1))) {
                                        return true;
                                    }
                                    else {
                                        // When the processor is not responding the loop goes on to
                                        // the next link instead of returning false.
                                        Log.LogWarning("Processor {ProcessorPath} not responding.",
                                                        processor.GetFullPath());
                                    }
                                }
                                else {
                                    //100765054 Crash Report: Log information
                                    Log.LogInformation("CommunicationManager.Instance is null");
                                }
                            }
                            else if (!linkNode.LinkType.IsRFLink() && numberOfActiveDevices > 0) {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns true when every checked processor matches or when there is nothing to check,
        /// false on the first mismatch and null when a comparison could not be made; the loop stops
        /// at the first false or null.
        /// </summary>
        private bool? MatchProcAndGUIMasterDeviceList() {
            Log.LogInformation("DB Transfer: Started matching master device list of processors.");
            bool? masterDeviceListMatching = true;
            // Only processors that are both valid for a master-device-list update and selected for
            // transfer are compared.
            List<ProcessorModelView> processors = TransferInputObject.ProcessorSystemsToTransferTo.SelectMany(system => system.ProcessorModelViewCollection
                .Where(proc => proc.IsValidForMasterDeviceListUpdate && proc.IsSelectedForTransfer)).ToList();
            if (processors.Any()) {
                Dictionary<ProcessorSystemModelView, MasterDeviceList> processorSystemMasterDeviceLists = new Dictionary<ProcessorSystemModelView, MasterDeviceList>();
                foreach (var processor in processors) {
                    // The project-side list is built only once for each processor system and
                    // reused for that system's other processors.
                    if (!processorSystemMasterDeviceLists.ContainsKey(processor.AssignedProcessorSystemModelView)) {
                        processorSystemMasterDeviceLists.Add(processor.AssignedProcessorSystemModelView, processor.AssignedProcessorSystemModelView.GetMasterDeviceList(true, false));
                    }

                    var procGUIMasterDeviceList = processorSystemMasterDeviceLists[processor.AssignedProcessorSystemModelView];
                    // When the project-side list is null the comparison is skipped and the result
                    // from the earlier processor, or the initial true, is kept.
                    if (procGUIMasterDeviceList != null) {
                        masterDeviceListMatching = processor.MatchProcAndGUIMasterDeviceList(procGUIMasterDeviceList);
                    }
                    if (masterDeviceListMatching == false) {
                        Log.LogInformation("Master device list of processor does not match. Id: {ProcessorId}", processor.IPAddress);
                        break;
                    } else if (masterDeviceListMatching == null) {
                        Log.LogInformation("We could not match master device list of processor. Id: {ProcessorId}", processor.IPAddress);
                        break;
                    }
                }
                if (masterDeviceListMatching == true) {
                    Log.LogInformation("Master device list of all processors matched.");
                }
            }
            else {
                Log.LogInformation("No valid processors found to match the master device list.");
            }
            return masterDeviceListMatching;
        }

        /// <summary>
        /// Finds smart lamps whose fixture is the outdoor fixture product type checked here and
        /// whose emitter high end differs from the default for the fixture's load type, and reports
        /// them only if at least one is found.
        /// </summary>
        private void LogCoastalSourcesNonDefaultHighEndTrimEvent() {
            var smartLampsWithNonDefaultHighEndTrim = Project.Instance.GetRootArea().GetAllSmartLamps().OfType<SmartLamp>()
                .Where(sl => sl.AssignedFixture != null
                    && sl.AssignedFixture.FixtureProductType == SmartLampFixtureType.CoastalSourcesOutdoorFixture
                    && sl.Emitter.HighEnd != LoadTypeDefaultValues.GetHighEnd(sl.AssignedFixture.LoadType));
            if (!smartLampsWithNonDefaultHighEndTrim.Any()) {
                return; // No non-default high end trim found
            }
            // Create a comma-separated string of load types and their high end trim values
            string loadtypesWithNonDefualtHighEnd = string.Join(", ", smartLampsWithNonDefaultHighEndTrim.Select(sl => $"{sl.AssignedFixture.LoadType}={sl.Emitter.HighEnd}"));
            LogEventForOnlineMode(
                "Coastal Sources | Non-Default High End Intensity Trim",
                new Dictionary<string, string>
                {
                    { "Count", smartLampsWithNonDefaultHighEndTrim.Count().ToString() },
                    { "LoadType High End values", loadtypesWithNonDefualtHighEnd }
                });
        }

        /// <summary>
        /// Sends analytics on how the processors being transferred communicate, with the first
        /// system's processors as the device set.
        /// </summary>
        private void LogProcessorCommunicationDetails(IEnumerable<ProcessorModelView> processorsToTransfer) {
            try {
                // With no system to transfer, index 0 throws, and that exception is logged as an
                // error by the catch below instead of escaping the transfer.
                var devices = TransferInputObject.ProcessorSystemsToTransferTo[0].ProcessorModelViewCollection;
                Dictionary<string, string> properties = TransferCommunicationAnalyticsHelper.GetAnalyticsProperties(processorsToTransfer, devices);
                LogEventForOnlineMode("Transfer | Communication Details", properties);
            }
            catch (Exception ex) {
                Log.LogError(ex, "Exception occurred while logging the {EventName} event.", "Transfer | Communication Details");
            }
        }

        /// <summary>
        /// The completion status is read from CurrentTransferState at call time, so calling this
        /// after SetCurrentTransferStateOnTransferEnd reports the mapped state, such as
        /// PCSystemFailure, rather than the raw Fail.
        /// </summary>
        private void LogTransferEndEvent(TransferState transferState) {
            try {
                var eventProperties = new Dictionary<string, string>
                {
                    { "Completion Status", CurrentTransferState.ToString() },
                    { "Error Count", ComponentToTransferErrorCount.ToString() },
                    { "Warning Count", TransferWarningCount.ToString() }
                };

                // The extra property is added only for a failed transfer where the time-mismatch
                // warning was accepted.
                if (transferState == TransferState.Fail && proceedsFurtherAfterTimeMismatchWarningMessage) {
                    eventProperties.Add("Proc vs Pc Timemismatch | warning displayed, User opted to proceeded further", CurrentTransferState.ToString());
                }

                // A component transfer that finishes is reported as a device-transfer end; every
                // other state is reported as a general transfer end.
                string eventName = transferState == TransferState.ComponentTransferFinished ? "Device Transfer | Ended" : "Transfer | Ended";
                LogEventForOnlineMode(eventName, eventProperties);

            }
            catch (Exception ex) {
                Log.LogError(ex, "Exception occurred while logging the {EventName} event.", "Transfer | Ended");
            }
        }

        /// <summary>
        /// Records whether the device transfer targets only the devices that failed before.
        /// </summary>
        private void LogDeviceTransferStartEvent(bool transferToFailedDevices) {
            LogEventForOnlineMode("Device Transfer | Started", new Dictionary<string, string> { { "Failed Devices Only", transferToFailedDevices.ToString() } });
        }

        private void LogNLOProgrammingOffsetEvent() {
            // Groups the first domain's natural light shows by whether they keep the default
            // direct-sun adjustments.
            var nloShows = Project.Instance.GetDomains()[0].ObservableNaturalLightOptimizerShows
                .GroupBy(show => show.HasDefaultDirectSunAdjustments);

            // This event goes straight to the analytics logger, so unlike the other events it is
            // sent in offline mode too.
            DaldeVoUtilities.LogAppCenterEvent(
                "Natural Light Optimization Used",
                new Dictionary<string, string> {
                        { "Project GUID", Project.Instance.Guid.ToString() },
                        { "Default Offsets Used", nloShows.Count(grouping => grouping.Key).ToString() },
                        { "Non Default Offsets Used", nloShows.Count(grouping => !grouping.Key).ToString() }
                });
        }

        /// <summary>
        /// Applies only to the LightingQuantum product type, and only reports in online mode.
        /// </summary>
        private void LogLoadShedProgrammingCorruptionEvent() {
            if (GulliverConfiguration.Instance.ProductType == ProductType.LightingQuantum) {
                // Searches every preset of each system's load-shedding programming model for a
                // child assignment whose type is a load-shed profile and whose command group is
                // occupancy/vacancy; the first match sends the event with no properties.
                if (TransferInputObject.ProcessorSystemsToTransferTo.Select(processorsSystem => processorsSystem.LoadShedding)
                    .Select(loadShed => loadShed.ProgrammingModel)
                    .SelectMany(model => model.ObservablePresets)
                    .SelectMany(preset => preset.GetChildPresetAssignments())
                    .Any(presetAssignment => presetAssignment.AssignableObjectType == AssignObjectType.LoadShedProfile &&
                    presetAssignment.AssignmentCommandGroup == AssignmentCommandGroup.OccupancyState)) {
                    LogEventForOnlineMode("LoadshedProgrammingCorrupted", null);
                }
            }
        }

        /// <summary>
        /// The single gate for online-only analytics: in offline mode the event is dropped without
        /// any log entry.
        /// </summary>
        private void LogEventForOnlineMode(string eventName, IDictionary<string, string> properties = null) {
            if (GulliverConfiguration.Instance.IsCommunicationModeOnline) {
                DaldeVoUtilities.LogAppCenterEvent(eventName, properties);
            }
        }
    }
}
