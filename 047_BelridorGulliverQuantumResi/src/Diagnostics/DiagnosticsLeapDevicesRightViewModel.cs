/*
 * Runs the device list for one selected controller link. When another view selects a link, any
 * running work is aborted, the link is stored and a list of per-device identify data is built from
 * it on first read. Device commands run off the UI thread and share four in-progress flags that
 * feed CanEnableOperation, so the bound buttons stay disabled while a refresh, rediscovery or
 * identify is underway. Flashing tracks one current load and a repeating timer that resends the
 * start command until it is stopped or the device stops flashing. Advanced column visibility is
 * kept as a bitmask that the grid reads.
 */
#nullable disable
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Services.Core.LAPFramework;
using Microsoft.Extensions.Logging;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Input;
using Timer = System.Timers.Timer;

namespace Belridor.Gulliver.QuantumResi.Diagnostics
{
    /// <summary>
    /// View model for a selected link's device list. Refresh, export, cancellation and busy-state
    /// members come from DiagnosticsLeapViewModelBase, since they are not declared here; this class
    /// adds identify, on/off, rediscovery and column settings.
    /// </summary>
    [BelridorLoggingAttribute]
    public class DiagnosticsLeapDevicesRightViewModel : DiagnosticsLeapViewModelBase
    {
        #region Variable Declarations
        private LinkNodeModelView selectedProcLinkNodeModelView = null;
        /// <summary>
        /// Levels that the off and on commands pass to SetZoneToLevel: cast to float for dimmed
        /// zones, to an enum for switched zones, and passed as-is for tuning zones.
        /// </summary>
        private const int offLevel = 0;
        private const int onLevel = 100;
        private bool isRediscoverDeviceOperationInProgress;
        private Timer resendStartIdentifyCommandTimer;
        /// <summary>
        /// Interval in milliseconds for the System.Timers.Timer, so a flashing device gets a fresh
        /// start identify command every 45 seconds.
        /// </summary>
        private const uint ResendStartIdentifyCommandTimerInterval = 45000;
        /// <summary>
        /// The load that is currently flashing, or null. IsIdentifyActive reads it, and it is
        /// written only through SetCurrentFlashingLoad, so the property change is always raised.
        /// </summary>
        private IIdentifyLoad currentFlashingLoad;
        /// <summary>
        /// Starts true for each instance; either do-not-show-again choice in the rediscovery dialog
        /// turns it off for the rest of this view model's life.
        /// </summary>
        private bool shouldShowDisruptDevicesAlert = true;
        private bool isStartStopIdentifyOperationInProgress;
        /// <summary>
        /// Most recent start or stop identify task, continuation included;
        /// AbortCurrentlyRunningOperations waits on it while an identify is in progress.
        /// </summary>
        private Task sendCommandTask;
        /// <summary>
        /// Cache behind LeapIdentifyDeviceDataCollection; null means the next read rebuilds it from
        /// the selected link.
        /// </summary>
        private List<LeapDeviceIdentifyData> leapIdentifyDeviceDataCollection;
        private const string CCXTroubleshootingGuideFileName = "CCX_Troubleshooting_Guide.pdf";
        /// <summary>
        /// Static accessor, so every instance logs through the shared BelridorLogging logger for
        /// this type.
        /// </summary>
        private static ILogger<DiagnosticsLeapDevicesRightViewModel> Log
        {
            get { return BelridorLogging<DiagnosticsLeapDevicesRightViewModel>.Log; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Built lazily on the first read after the link changes or the tab is selected, and stays
        /// null while no link is selected. The private setter raises a change only for a new
        /// reference, so assigning null to an already cleared cache raises nothing.
        /// </summary>
        public List<LeapDeviceIdentifyData> LeapIdentifyDeviceDataCollection
        {
            get
            {
                if (leapIdentifyDeviceDataCollection == null && SelectedProcLinkNodeModelView is not null)
                {
                    leapIdentifyDeviceDataCollection = LeapDeviceIdentifyData.CreateLeapIdentifyDeviceDataCollection(
                        SelectedProcLinkNodeModelView);
                }

                return leapIdentifyDeviceDataCollection;
            }
            private set
            {
                if (!ReferenceEquals(value, leapIdentifyDeviceDataCollection))
                {
                    leapIdentifyDeviceDataCollection = value;
                    OnPropertyChanged("LeapIdentifyDeviceDataCollection");
                }
            }
        }

        /// <summary>
        /// Changing the link drops the cached device list and raises every property derived from
        /// the link, so the grid rebuilds the list and re-reads the visibility flags on its next
        /// get.
        /// </summary>
        public LinkNodeModelView SelectedProcLinkNodeModelView
        {
            get { return selectedProcLinkNodeModelView; }
            private set
            {
                if (!ReferenceEquals(selectedProcLinkNodeModelView, value))
                {
                    selectedProcLinkNodeModelView = value;
                    leapIdentifyDeviceDataCollection = null;
                    RaisePropertyChangedEvent("SelectedProcLinkNodeModelView");
                    RaisePropertyChangedEvent("LeapIdentifyDeviceDataCollection");
                    RaisePropertyChangedEvent("HideDiscoveryInformation");
                    RaisePropertyChangedEvent("HideAdvancedDiagnosticsDetails");
                    RaisePropertyChangedEvent("ShouldHideAdvancedColumns");
                }
            }
        }

        /// <summary>
        /// Property to expose RootAreaModelView.
        /// </summary>
        public AreaModelView RootAreaModelView
        {
            get
            {
                // Reads through the application singleton on every get, so it follows whichever
                // root area is currently selected.
                return ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView;
            }
        }

        /// <summary>
        /// Property to hide discovery information in diagnostics UI base on the conditions.
        /// </summary>
        public bool HideDiscoveryInformation
        {
            // True unless some activated firmware-upgradable device on the filtered link is a
            // smart lamp whose fixture product type is KitKat. Devices that are not smart lamps
            // never make it false, and a link with no devices returns true.
            get { return !SelectedProcLinkNodeModelView.DeviceNodesOnAssignedLinkFiltered
              .Select((deviceLinkNode) => deviceLinkNode.ActivatableParentModelView)
              .OfType<IFirmwareUpgradableObject>()
              .Any(device => device.IsActivated && device is SmartLampModelView smartLampModelView &&
                     smartLampModelView.AssignedFixtureModelView.FixtureProductType == SmartLampFixtureType.KitKat); }
        }

        /// <summary>
        /// Determines whether to hide advanced diagnostics details based on feature flag and link type.
        /// </summary>
        /// <returns>true to hide advanced diagnostics details, false to show them.</returns>
        public bool HideAdvancedDiagnosticsDetails
        {
            get
            {
                // With no link selected the details are hidden without consulting the feature
                // flag.
                if (selectedProcLinkNodeModelView is null)
                {
                    return true;
                }

                bool featureFlagEnabled = Belridor.Gulliver.FeatureFlagServiceProvider.FeatureFlagType.FloorPlan.IsFeatureFlagEnabled();
                bool isPegasusLink = SelectedProcLinkNodeModelView.LinkType == LinkType.Pegasus;
                // Details show only when the FloorPlan flag is on and the link type equals
                // Pegasus (036 IsPegasus). For example, flag on with a CCx link gives shouldHide true, and
                // flag off gives true for any link.
                bool shouldHide = !(featureFlagEnabled && isPegasusLink);
                // Entries are written only when the flag is on; with the flag off the getter
                // returns silently.
                if (featureFlagEnabled)
                {
                    Log.LogInformation("HideAdvancedDiagnosticsDetails: Feature flag enabled: {FeatureFlagEnabled}, Link type is Pegasus: {IsPegasusLink}, Returning: {ShouldHide}", featureFlagEnabled, isPegasusLink, shouldHide);
                }
                return shouldHide;
            }
        }

        /// <summary>
        /// Starts false, so ShouldHideAdvancedColumns begins true.
        /// </summary>
        private bool showAdvancedColumns = false;

        /// <summary>
        /// Property to show or hide advanced diagnostics columns.
        /// </summary>
        public bool ShowAdvancedColumns
        {
            get { return showAdvancedColumns; }
            set
            {
                // Only a real change rewrites the bitmask and raises notifications;
                // ShouldHideAdvancedColumns is raised too because it derives from this value.
                if (showAdvancedColumns != value)
                {
                    showAdvancedColumns = value;
                    UpdateColumnVisibility();
                    RaisePropertyChangedEvent("ShowAdvancedColumns");
                    RaisePropertyChangedEvent("ShouldHideAdvancedColumns");
                }
            }
        }

        /// <summary>
        /// Property to determine if advanced columns should be hidden.
        /// Returns true if advanced details should be hidden by feature flag OR if advanced columns are not shown.
        /// </summary>
        public bool ShouldHideAdvancedColumns
        {
            // Example: on a Pegasus link with the flag on, HideAdvancedDiagnosticsDetails is
            // false, so the result simply tracks ShowAdvancedColumns; on any other link it stays
            // true.
            get { return HideAdvancedDiagnosticsDetails || !ShowAdvancedColumns; }
        }

        /// <summary>
        /// Set the value for a boolean to indicate Leap rediscovery operation is currently in progress.
        /// This shall eventually update the UI of the device diagnostics to reflect this state.
        /// </summary>
        public bool IsRediscoverDeviceOperationInProgress
        {
            get { return isRediscoverDeviceOperationInProgress; }
            set
            {
                // Raises even when the value is unchanged, and also raises CanEnableOperation so
                // command-enabled bindings re-evaluate.
                isRediscoverDeviceOperationInProgress = value;
                RaisePropertyChangedEvent("IsRediscoverDeviceOperationInProgress");
                RaisePropertyChangedEvent("CanEnableOperation");
            }
        }

        /// <summary>
        /// Set value to indicate the Leap Identify(Start/Stop) is in progress.
        /// This shall eventually update the UI of the device diagnostics to reflect this expected state.
        /// </summary>
        public bool IsStartStopIdentifyOperationInProgress
        {
            get { return isStartStopIdentifyOperationInProgress; }
            set
            {
                // Set from task continuations off the UI thread as well as from the UI thread.
                // Each set raises this property and CanEnableOperation whether or not the value
                // changed.
                isStartStopIdentifyOperationInProgress = value;
                RaisePropertyChangedEvent("IsStartStopIdentifyOperationInProgress");
                RaisePropertyChangedEvent("CanEnableOperation");
            }
        }

        /// <summary>
        /// Indicates whether any operation can be performed
        /// </summary>
        public override bool CanEnableOperation
        {
            // Allow to perform refresh operation only when the current running operation is not refresh and identify
            get
            {
                // Any one of the four in-progress flags disables every operation; all four are
                // false only when nothing is running, as after ResetAllOperationFlags.
                return !IsRefreshAllOperationInProgress && !IsRefreshDeviceOperationInProgress
                    && !IsStartStopIdentifyOperationInProgress && !isRediscoverDeviceOperationInProgress;
            }
        }

        /// <summary>
        /// Property to indicate whether device identify operation is taking place
        /// </summary>
        public bool IsIdentifyActive
        {
            // True from a confirmed flashing start until a stop, a failed resend or a reset clears
            // the load.
            get { return currentFlashingLoad != null; }
        }

        public bool FlashEnabledForDiagnostics
        {
            // True for any link type that IsPegasus() accepts and for CCx links. It reads
            // SelectedProcLinkNodeModelView directly, so it requires a selected link.
            get { return SelectedProcLinkNodeModelView.LinkType.IsPegasus() || SelectedProcLinkNodeModelView.LinkType == LinkType.CCxLink; }
        }

        #endregion

        #region Public commands

        public ICommand StartIdentifyCommand { get; private set; }

        public ICommand StopIdentifyCommand { get; private set; }

        public ICommand DeviceRefreshCommand { get; private set; }
        
        public ICommand DeviceRediscoverCommand { get; private set; }

        public ICommand DeviceOnCommand { get; private set; }

        public ICommand DeviceOffCommand { get; private set; }

        public ICommand ExportDevicesCommand { get; private set; }

        public ICommand OpenTroubleShootingGuideCommand { get; private set; }
        #endregion

        protected override void ConfigureCommands()
        {
            // The base configuration runs first; RefreshAllCommand and CancelCommand are assigned
            // afterwards here, so these handlers are the ones bound.
            base.ConfigureCommands();

            StartIdentifyCommand = new DelegateCommand<object>(StartIdentifyNodeCommandHandler);
            StopIdentifyCommand = new DelegateCommand<object>(StopIdentifyNodeCommandHandler);
            RefreshAllCommand = new DelegateCommand<object>(RefreshStatusForAllDevices);
            DeviceRefreshCommand = new DelegateCommand<object>(RefreshStatusForDevice);
            // Wrapped in an async lambda because RediscoverInformationForDevice returns a Task and
            // the delegate command takes a void handler.
            DeviceRediscoverCommand = new DelegateCommand<object>(async (selectedDevice) =>
            {
                await RediscoverInformationForDevice(selectedDevice);
            });
            DeviceOnCommand = new DelegateCommand<object>(SendOnCommandToDevice);
            DeviceOffCommand = new DelegateCommand<object>(SendOffCommandToDevice);
            ExportDevicesCommand = new DelegateCommand<object>(ExportDevicesToFile);
            CancelCommand = new DelegateCommand<object>(OnCancelRefreshOperation);
            OpenTroubleShootingGuideCommand = new DelegateCommand<object>(OpenTroubleShootingGuide);
        }

        private void OpenTroubleShootingGuide(object obj)
        {
            // Opens the guide from the read-only application folder; the file name is fixed, so
            // the same PDF opens for every link type.
            QuantumResiUtilities.LaunchSelectedFile(Path.Combine(GulliverCoreConfiguration.Instance.ApplicationFolderPathForReadOnlyFiles, CCXTroubleshootingGuideFileName), true);
        }

        protected override void OnObjectSelected(UIEventArgs args)
        {
            base.OnObjectSelected(args);

            // Only selections from the left diagnostics devices view change the link. Pending
            // refreshes and identify work are aborted first, so nothing keeps running against the
            // previous link.
            if (args.UIContext == QuantumResiUIContext.DiagnosticsLeapDevicesLeftView)
            {
                AbortCurrentlyRunningOperations();
                SelectedProcLinkNodeModelView = args.Data as LinkNodeModelView;
            }
        }

        #region Device Commands

        private async void SendOffCommandToDevice(object obj)
        {
            // The command parameter must be a LeapDeviceIdentifyData; its LinkNode's activatable
            // parent is the device whose zone gets level 0.
            await SetLevelForDevice((obj as LeapDeviceIdentifyData).LinkNode, offLevel);
        }

        private async void SendOnCommandToDevice(object obj)
        {
            // Same path as the off command, with level 100.
            await SetLevelForDevice((obj as LeapDeviceIdentifyData).LinkNode, onLevel);
        }

        private async Task SetLevelForDevice(LinkNodeModelView linkNodeModelView, double level)
        {
            // Does nothing when the controller reports another command in progress on this link.
            // No message is shown in that case.
            if (!IsAnyOtherCommandInProgress() && null != SelectedProcLinkNodeModelView)
            {
                try
                {
                    // The UI is disabled before the busy indicator starts and re-enabled in
                    // finally, so a throwing SetZoneToLevel still leaves the panel enabled. The
                    // zone call itself runs on a worker thread through Task.Run.
                    DisableUI();

                    BusyAnimationIndicator.BusyText = string.Empty;
                    using (BusyAnimationIndicator.Instance)
                    {
                        await Task.Run(() => SetZoneToLevel(linkNodeModelView.ActivatableParentModelView,
                            level));
                    }

                }
                finally
                {
                    EnableUI();
                }
            }
        }

        /// <summary>
        /// Builds the argument for spectrum and white-tuning requests, pairing the zone id with the
        /// raw level.
        /// </summary>
        private TuningLevelArgs GetTuningLevelParameters(ZoneModelView zone, double level)
        {
            return new TuningLevelArgs() { ZoneId = zone.Id, Level = level };
        }

        internal LeapCommandResponse SetZoneToLevel(IActivatableObjectModelView activatableObject,
            double level)
        {
            // Smart lamps use their emitter's associated zone; other devices use their first
            // non-shade zone. A device with none, or any other object type, leaves the zone null.
            ZoneModelView zoneModelView = null;

            if (activatableObject is SmartLampModelView deviceModelView1)
            {
                zoneModelView = deviceModelView1.EmitterModelView.AssociatedZone;
            }
            else if (activatableObject is DeviceModelViewBase activatableObject1)
            {
                zoneModelView = activatableObject1.AssignedNonShadeZones.FirstOrDefault();
            }

            LeapCommandResponse response = null;
            // The zone's control type picks the request. A null zone, or a control type not
            // listed, falls through with the response still null. Example: a dimmed zone at
            // onLevel sends GoToDimmedLevelCommand with 100f.
            switch (zoneModelView?.ControlType)
            {
                case ControlType.Spectrum:
                    var zoneRequestHandler1 = new ZoneRequestHandler();
                    response = zoneRequestHandler1.GoToSpectrumTuningLevelCommand(SelectedProcLinkNodeModelView.ControllingProcessor,
                        GetTuningLevelParameters(zoneModelView, level));
                    break;
                case ControlType.Switched:
                    var zoneRequestHandler2 = new ZoneRequestHandler();
                    response = zoneRequestHandler2.GoToSwitchedLevelCommand(
                        SelectedProcLinkNodeModelView.ControllingProcessor, zoneModelView.Id,
                        ((LevelValuesForSwitchedControlType)(int)level).ToString());
                    break;
                case ControlType.Dimmed:
                    var zoneRequestHandler3 = new ZoneRequestHandler();
                    response = zoneRequestHandler3.GoToDimmedLevelCommand(SelectedProcLinkNodeModelView.ControllingProcessor,
                       zoneModelView.Id, (float)level);
                    break;
                // Tunable, AC and Sun zones share the white tuning request and its
                // TuningLevelArgs.
                case ControlType.Tunable:
                case ControlType.AC:
                case ControlType.Sun:
                    var zoneRequestHandler6 = new ZoneRequestHandler();
                    response = zoneRequestHandler6.GoToWhiteTuningLevelCommand(SelectedProcLinkNodeModelView.ControllingProcessor,
                        GetTuningLevelParameters(zoneModelView, level));
                    break;
            }

            return response;
        }

        private bool IsAnyOtherCommandInProgress()
        {
            // Passes the selected link's processor and link number, so the answer concerns
            // commands on this link.
            return Singleton<AddressCommunicationsProcessorManager>.Instance.IsAnyOtherCommandInProgress(
                SelectedProcLinkNodeModelView.ControllingProcessor.Processor,
                SelectedProcLinkNodeModelView.LinkNumber);
        }

        private async Task RediscoverInformationForDevice(object selectedDevice)
        {
            bool shouldPerformOperation = true;
            // The warning appears until the user picks a do-not-show-again option. After that,
            // every later rediscovery on this instance proceeds without asking, even if the chosen
            // option was Cancel.
            if (shouldShowDisruptDevicesAlert)
            {
                switch (MessageDialogService.ShowCustomContinueCancelShowAgainMessageBox(
                    languageManager.GetString(I18NStringKey.DiagnosticsDevicesEnterReDiscoveryMessagePart2),
                    languageManager.GetString(I18NStringKey.SmartLampsAreYouSureTitle),
                    languageManager.GetString(I18NStringKey.DiagnosticsDevicesEnterReDiscoveryMessagePart1),
                    languageManager.GetString(I18NStringKey.Proceed),
                    CustomDialogIcons.Warning,
                    CustomDialogProminentButton.Cancel,
                    550,
                    true))
                {
                    // User clicked Proceed-don't show not show again dialog in future
                    case ContinueCancelShowAgainResult.ContinueDontShowAgain:
                        shouldShowDisruptDevicesAlert = false;  // don't show again dialog in future
                        break;
                    // User clicked Proceed-show again dialog in future
                    case ContinueCancelShowAgainResult.ContinueShowAgain:
                        shouldShowDisruptDevicesAlert = true;  // show again dialog in future
                        break;
                    // User clicked Cancel-don't show not show again dialog in future
                    case ContinueCancelShowAgainResult.CancelDontShowAgain:
                        shouldPerformOperation = false;
                        shouldShowDisruptDevicesAlert = false;  // don't show again dialog in future
                        break;
                    // User clicked Cancel-show again dialog in future
                    case ContinueCancelShowAgainResult.CancelShowAgain:
                        shouldPerformOperation = false;
                        shouldShowDisruptDevicesAlert = true;  // show again dialog in future
                        break;
                }
            }

            // Any dialog result not handled above leaves shouldPerformOperation true, so the
            // rediscovery runs.
            if (shouldPerformOperation)
            {
                IsRediscoverDeviceOperationInProgress = true;
                // The parameter is cast directly, so it must implement
                // IDiscoverableLinkDeviceIdentifyData.
                IDiscoverableLinkDeviceIdentifyData selectedDeviceIdentifyData = (IDiscoverableLinkDeviceIdentifyData)selectedDevice;
                try
                {
                    // Old results are cleared and the per-device discovery flag is raised before
                    // discovery runs on a worker thread, so the row shows progress rather than
                    // stale counts.
                    selectedDeviceIdentifyData.ResetData();
                    selectedDeviceIdentifyData.IsDiscoveryInProgress = true;
                    await Task.Run(() => DeviceDiagnosticsDataReader.StartDevicesDiscovery(SelectedProcLinkNodeModelView.ControllingProcessor, selectedDeviceIdentifyData));
                }
                catch (Exception ex)
                {
                    // Failures are only logged; the finally block still clears both flags and
                    // records the analytics events.
                    Log.LogError(ex, "An error occurred while starting discovery on smart lamp");
                }
                finally
                {
                    selectedDeviceIdentifyData.IsDiscoveryInProgress = false;
                    IsRediscoverDeviceOperationInProgress = false;
                    DaldeVoUtilities.LogAppCenterEvent("X96 Rediscovery Operation Performed");

                    // Counts are read after discovery ends. Zero discovered lights and a
                    // discovered count differing from the communicating count each log their own
                    // event; equal nonzero counts log only the general event. Example: 5
                    // discovered and 4 communicating logs the mismatch event with both numbers.
                    if (selectedDeviceIdentifyData.DiscoveredLightsCount == 0)
                    {
                        DaldeVoUtilities.LogAppCenterEvent("X96 Rediscovery Operation Completed With 0 discovered devices");
                    }
                    else if (selectedDeviceIdentifyData.DiscoveredLightsCount != selectedDeviceIdentifyData.CommunicatingLightsCount)
                    {
                        DaldeVoUtilities.LogAppCenterEvent("X96 Rediscovery Operation Completed With Device Count Mismatch",
                                        new Dictionary<string, string>() { { "Discovered Lights Count", selectedDeviceIdentifyData.DiscoveredLightsCount.ToString() },
                                            { "Communicating Lights Count", selectedDeviceIdentifyData.CommunicatingLightsCount.ToString() } });
                    }
                }
            }
        }

        private void RefreshStatusForDevice(object selectedDevice)
        {
            // Wraps the one device in a single-element collection for the shared RefreshStatus
            // routine; the callback raises the list change so the grid re-reads the updated
            // status.
            LeapDeviceIdentifyData leapDeviceIdentifyData = (LeapDeviceIdentifyData)selectedDevice;
            RefreshStatus(SelectedProcLinkNodeModelView, SelectedProcLinkNodeModelView.ControllingProcessor,
                [leapDeviceIdentifyData], (IEnumerable<IFirmwareUpgradableObject> activatedDevices) =>
                {
                    RaisePropertyChangedEvent("LeapIdentifyDeviceDataCollection");
                });
        }

        private void RefreshStatusForAllDevices(object obj)
        {
            // Passes null where the single-device refresh passes a one-element list, and uses the
            // same list-change callback.
            RefreshStatus(SelectedProcLinkNodeModelView, SelectedProcLinkNodeModelView.ControllingProcessor,
              null, (IEnumerable<IFirmwareUpgradableObject> activatedDevices) => { RaisePropertyChangedEvent("LeapIdentifyDeviceDataCollection"); });

        }
        protected override void LogRefreshEvent(bool isRefreshAll, ProcessorModelView processor, LinkNodeModelView linkNode)
        {
            // isRefreshAll picks which analytics event name is used. The link fields fall back to
            // "Unknown" when no link node is given, while processor must not be null.
            string event_Action = isRefreshAll ? BelridorDesignerAnalyticsConstants.Event_Diagnostics_RefreshDevices : BelridorDesignerAnalyticsConstants.Event_Diagnostics_RefreshDevice;
            var LeaprefreshAllData = new Dictionary<string, string>()
            {
                { "Processor Id", processor.Id.ToString()},
                { "LinkType", linkNode?.LinkType.ToString() ?? "Unknown"},
                { "Link Number On Processor", linkNode?.LinkNumber.ToString() ?? "Unknown"},
                { "IsRemotelyConnected", IsProcessorRemotelyConnected.ToString() }
            };

            DaldeVoUtilities.LogAppCenterEvent(event_Action, LeaprefreshAllData);
        }

        private List<IFirmwareUpgradableObject> GetActivatedDevices()
        {
            // Keeps activated firmware-upgradable devices on the filtered link, dropping only
            // DeviceModelViewBase devices marked one-way; objects of other types pass the second
            // filter unchanged.
            return SelectedProcLinkNodeModelView
                    .DeviceNodesOnAssignedLinkFiltered
                    .Select((deviceLinkNode) => deviceLinkNode.ActivatableParentModelView)
                    .OfType<IFirmwareUpgradableObject>()
                    .Where(device => device.IsActivated)
                    .Where ( device => device is not DeviceModelViewBase activationReleaseDevice || !activationReleaseDevice.IsOneWayDevice)
                    .ToList();
        }

        private void ExportDevicesToFile(object param)
        {
            // Reading LeapIdentifyDeviceDataCollection here rebuilds the list if the cache was
            // cleared, so the exporter gets data for the current link together with the selected
            // status filters.
            var deviceToFileExporter = new DeviceDiagnosticDataExporter(SelectedProcLinkNodeModelView, SelectedStatusFilters, LeapIdentifyDeviceDataCollection);

            ExportToFile(deviceToFileExporter);
        }

        private void SetCurrentFlashingLoad(IIdentifyLoad identifyLoad)
        {
            // Every write to currentFlashingLoad goes through here, so IsIdentifyActive bindings
            // are always notified.
            currentFlashingLoad = identifyLoad;
            RaisePropertyChangedEvent("IsIdentifyActive");
        }

        private void StartIdentifyNodeCommandHandler(object obj)
        {
            LeapDeviceIdentifyData identifyDataNode;
            try
            {
                // A parameter that is not a LeapDeviceIdentifyData becomes null and the next
                // access throws. That exception and the explicit throw both reach the outer catch,
                // which shows the unassigned-load message. A zero ControllableObjectId is accepted
                // only for devices that identify without a load.
                identifyDataNode = obj as LeapDeviceIdentifyData;
                // identificationWithoutLoad is supported with ccx platform starting from v1.0
                // it uses DeviceId in Avid as control object id which is guaranteed > 0
                if (!identifyDataNode.DeviceSupportIdentificationWithoutLoad && identifyDataNode.ControllableObjectId == 0)
                {
                    //If control object is missing then throw NotImplementedException
                    throw new System.NotImplementedException("Leap identify data has invalid controllable object.");
                }


                try
                {
                    // The flag is raised before the analytics event and the task are created. It
                    // is cleared in the continuation, or in the inner catch if scheduling fails.
                    IsStartStopIdentifyOperationInProgress = true;
                    DaldeVoUtilities.LogAppCenterEvent(BelridorDesignerAnalyticsConstants.Event_Diagnostics_IdentifyDevice,
                        new Dictionary<string, string>() { { "Processor Id", SelectedProcLinkNodeModelView.ControllingProcessor.Id.ToString() }, { "LinkType", SelectedProcLinkNodeModelView.LinkType.ToString() }, { "Link Number On Processor", SelectedProcLinkNodeModelView.LinkNumber.ToString() }, { "IsRemotelyConnected", IsProcessorRemotelyConnected.ToString() } });
                    // On a worker thread, any load already flashing is stopped first, together
                    // with its resend timer, so only one device flashes at a time.
                    sendCommandTask = Task.Run(() =>
                    {
                        StopFlashingLoad();
                        identifyDataNode.StartIdentify();
                    }).ContinueWith((result) =>
                    {
                        // The continuation runs whether or not StartIdentify threw, and decides by
                        // IdentifyState alone. Flashing starts the resend timer and records the
                        // load; any other state logs, shows the communication error and clears the
                        // load.
                        if (identifyDataNode.IdentifyState == LoadIdentificationState.Flashing)
                        {
                            StartPeriodicIdentifyTimer();
                            SetCurrentFlashingLoad(identifyDataNode);
                        }
                        else
                        {
                            Log.LogError("Error occured while starting identification for ccx device: {Device}", identifyDataNode.LinkNode.ActivatableParentModelView.ToString());
                            ShowCommunicationErrorMessage();
                            SetCurrentFlashingLoad(null);
                        }
                        // Cleared in both branches on the continuation's thread, which re-enables
                        // operations.
                        IsStartStopIdentifyOperationInProgress = false;
                    });
                }
                catch (Exception ex)
                {
                    // Exceptions thrown inside the task body do not reach this catch; it covers
                    // only failures while building the event data or scheduling the task.
                    Log.LogError(ex);
                    IsStartStopIdentifyOperationInProgress = false;
                }
            }
            catch (Exception exception)
            {
                // Reached for an invalid controllable object or a wrongly typed parameter; the
                // user sees the unassigned-load error on the dispatcher.
                Log.LogError(exception);
                ShowUnassignedLoadErrorMessage();
            }
        }

        private void StartPeriodicIdentifyTimer()
        {
            // A new timer is built on every successful start. AutoReset true makes it fire every
            // 45 seconds until StopPeriodicIdentifyTimer stops it.
            resendStartIdentifyCommandTimer = new Timer(ResendStartIdentifyCommandTimerInterval)
            {
                // Initiate periodic timer for to resend start identify command to the device to keep it flashing 
                AutoReset = true
            };
            resendStartIdentifyCommandTimer.Elapsed += ResendStartIdentifyCommandTimer_Elapsed;
            resendStartIdentifyCommandTimer.Start();
        }

        /// <summary>
        /// Runs on a thread-pool thread raised by System.Timers.Timer, not on the UI thread, which
        /// is why the error dialog goes through the dispatcher.
        /// </summary>
        private void ResendStartIdentifyCommandTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // send startIdentify command again
            currentFlashingLoad.StartIdentify();
            // The state is checked right after the resend, so one failed resend ends flashing. The
            // cast holds because only LeapDeviceIdentifyData instances are ever recorded as the
            // flashing load.
            if (currentFlashingLoad.IdentifyState != LoadIdentificationState.Flashing)
            {
                StopPeriodicIdentifyTimer();
                Log.LogError("Error occured while re-sending identification for ccx device: {Device}", ((currentFlashingLoad as LeapDeviceIdentifyData).LinkNode.ActivatableParentModelView).ToString());
                ShowCommunicationErrorMessage();
                SetCurrentFlashingLoad(null);
            }
        }

        private void StopPeriodicIdentifyTimer()
        {
            // Only an enabled timer is stopped and unhooked; a null or already stopped timer is
            // left as it is.
            if (resendStartIdentifyCommandTimer != null && resendStartIdentifyCommandTimer.Enabled)
            {
                resendStartIdentifyCommandTimer.Stop();
                resendStartIdentifyCommandTimer.Elapsed -= ResendStartIdentifyCommandTimer_Elapsed;
            }
        }

        private void StopFlashingLoad()
        {
            // Nothing happens when no load is flashing. Otherwise the resend timer is stopped
            // before StopIdentify is sent to the device.
            if (currentFlashingLoad != null)
            {
                try
                {
                    StopPeriodicIdentifyTimer();
                    currentFlashingLoad.StopIdentify();
                }
                catch (Exception exception)
                {
                    Log.LogError(exception, "Error occurred while stopping identification for ccx device: {Device}", (currentFlashingLoad as LeapDeviceIdentifyData)?.LinkNode.ActivatableParentModelView?.ToString());
                    ShowCommunicationErrorMessage();
                }
                finally
                {
                    // The load is cleared even if stopping failed, so IsIdentifyActive turns false
                    // either way.
                    SetCurrentFlashingLoad(null);
                }
            }
        }

        private void ShowCommunicationErrorMessage()
        {
            // Marshalled to the UI dispatcher because callers include timer callbacks and task
            // continuations that run off the UI thread.
            Dispatcher.BeginInvoke(() =>
            {
                MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.CcxCommunicationError));
            });
        }

        private void ShowUnassignedLoadErrorMessage()
        {
            Dispatcher.BeginInvoke(() =>
            {
                MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.SmartLampsAssignButtonErrorNotAssignedMessage));
            });
        }

        /// <summary>
        /// Runs StopFlashingLoad on a worker thread; the continuation clears the in-progress flag
        /// whether or not stopping succeeded. The parameter is ignored, so
        /// AbortCurrentlyRunningOperations can call it with null.
        /// </summary>
        private void StopIdentifyNodeCommandHandler(object obj)
        {
            try
            {
                IsStartStopIdentifyOperationInProgress = true;
                sendCommandTask = Task.Run(StopFlashingLoad).ContinueWith((result) =>
                {
                    IsStartStopIdentifyOperationInProgress = false;
                });
            }
            catch (Exception exception)
            {
                Log.LogError(exception);
                IsStartStopIdentifyOperationInProgress = false;
            }
        }

        protected override void OnDiagnosticsTabSelected(UIEventArgs args)
        {
            // Marks the tab as selected and clears the cached list through the setter, so the grid
            // is notified and its next read rebuilds the list from the current link.
            isDiagnosticsTabSelected = true;
            LeapIdentifyDeviceDataCollection = null;
        }

        protected override void OnCancelRefreshOperation(object obj)
        {
            // Cancel shares the abort path used when the link changes.
            AbortCurrentlyRunningOperations();
        }

        protected override void AbortCurrentlyRunningOperations()
        {
            // For a running refresh, the busy text switches to the interrupt message, the token is
            // cancelled, and the calling thread blocks on refreshTask until the refresh ends.
            if (IsRefreshAllOperationInProgress || IsRefreshDeviceOperationInProgress)
            {
                if (cancellationTokenSource != null && cancellationTokenSource.Token.CanBeCanceled)
                {
                    BusyAnimationIndicator.BusyText = VisualIdManager.GetManager().GetString(
                        I18NStringKey.RefreshingInterrupt);

                    using (BusyAnimationIndicator.Instance)
                    {
                        // The flags are checked again inside the busy scope, because the refresh
                        // may have finished after the outer check.
                        if (IsRefreshAllOperationInProgress || IsRefreshDeviceOperationInProgress)
                        {
                            cancellationTokenSource.Cancel();
                            refreshTask.Wait();
                        }
                    }
                }
            }

            if (IsStartStopIdentifyOperationInProgress || currentFlashingLoad != null)
            {
                // A pending start or stop is waited out first, so the next check sees the load it
                // left behind. A load that is still flashing is then sent through the normal stop
                // handler.
                if (IsStartStopIdentifyOperationInProgress)
                {
                    sendCommandTask.WaitWithPumping();
                }

                if (currentFlashingLoad != null)
                {
                    StopIdentifyNodeCommandHandler(null);
                    sendCommandTask.WaitWithPumping();
                }
            }

            // All four flags and the flashing load are reset at the end regardless of what was
            // running, so CanEnableOperation becomes true.
            ResetAllOperationFlags();
        }

        private void ResetAllOperationFlags()
        {
            IsRefreshAllOperationInProgress = false;
            IsRefreshDeviceOperationInProgress = false;
            IsStartStopIdentifyOperationInProgress = false;
            IsRediscoverDeviceOperationInProgress = false;

            SetCurrentFlashingLoad(null);
        }

        #endregion

        #region Processor Utility methods
        /// <summary>
        /// True only when the controlling processor has a communication client and that client type
        /// is MQTTCommunicationClient (remote); the is var pattern just binds the processor to a local name.
        /// </summary>
        private bool IsProcessorRemotelyConnected => SelectedProcLinkNodeModelView.ControllingProcessor is var processor
            && processor.DoesCommunicationClientExist && processor.CommunicationClientType == CommunicationClientType.MQTTCommunicationClient;
        #endregion

        #region Device Grid Column Visibility Properties

        /// <summary>
        /// Bit n set means the column at display index n is visible. It starts at 0 until the
        /// property or UpdateColumnVisibility writes it.
        /// </summary>
        private long visibleColumns;

        /// <summary>
        /// Bitmask representing which columns are visible in LeapDeviceGrid.
        /// Uses bitwise operations for performance.
        /// Each bit represents a column used in DataTrigger property name in LeapDeviceIdentification
        /// This is easier to stay as xaml setter blocks won't work.
        /// </summary>
        public long LeapDeviceGridVisibleColumns
        {
            get { return visibleColumns; }
            set
            {
                // Raises only on change, so writing the same mask again is silent.
                if (visibleColumns != value)
                {
                    visibleColumns = value;
                    RaisePropertyChangedEvent(nameof(LeapDeviceGridVisibleColumns));
                }
            }
        }

        /// <summary>
        /// Gets the zero-based index of the Location column (Column 3 in XAML, index 2).
        /// Used for bitmask operations on LeapDeviceGridVisibleColumns.
        /// </summary>
        private const int displayIndexOfLocation = 2;

        /// <summary>
        /// Gets the zero-based index of the Firmware Version column (Column 5 in XAML, index 4).
        /// Used for bitmask operations on LeapDeviceGridVisibleColumns.
        /// </summary>
        private const int displayIndexOfFirmware = 4;

        /// <summary>
        /// Updates the visibility of advanced columns (Location and Firmware) based on ShowAdvancedColumns setting.
        /// </summary>
        private void UpdateColumnVisibility()
        {
            // Only the Location and Firmware bits change; every other bit keeps its value.
            // Example: starting from 31 (bits 0 to 4 set) with ShowAdvancedColumns false, clearing
            // bit 2 gives 27 and clearing bit 4 gives 11. With it true, starting from 0 gives 4
            // and then 20.
            long columns = visibleColumns;

            if (!ShowAdvancedColumns)
            {
                // Hide Location and Firmware columns
                columns = HideColumnAtPosition(columns, displayIndexOfLocation);
                columns = HideColumnAtPosition(columns, displayIndexOfFirmware);
            }
            else
            {
                // Show Location and Firmware columns
                columns = ShowColumnAtPosition(columns, displayIndexOfLocation);
                columns = ShowColumnAtPosition(columns, displayIndexOfFirmware);
            }

            LeapDeviceGridVisibleColumns = columns;
        }

        /// <summary>
        /// Sets a column's visibility bit to false (hide) using bitwise operations.
        /// </summary>
        private static long HideColumnAtPosition(long visibleColumns, int bitPosition)
        {
            // Example: position 4 gives mask 16. For 27 the bit is set, so 27 & ~16 = 11 is
            // returned; 11 would come back unchanged.
            long columnMask = 1L << bitPosition;
            return (visibleColumns & columnMask) != 0 ? visibleColumns & ~columnMask : visibleColumns;
        }

        /// <summary>
        /// Sets a column's visibility bit to true (show) using bitwise operations.
        /// </summary>
        private static long ShowColumnAtPosition(long visibleColumns, int bitPosition)
        {
            // Example: position 2 gives mask 4. For 0 the bit is clear, so 0 | 4 = 4 is returned;
            // a value that already has the bit, such as 27, comes back unchanged.
            long columnMask = 1L << bitPosition;
            return (visibleColumns & columnMask) == 0 ? visibleColumns | columnMask : visibleColumns;
        }

        #endregion
    }
}
