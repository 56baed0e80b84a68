/*
 * Builds the firmware query summary shown for the controllers selected in the firmware-upgrade
 * wizard, and turns it into a wizard state and an optional CSV of unreachable devices. When the
 * device upgrade view opens, it caches the activated processors that have activated devices. When
 * the query result page is selected, it first refreshes the response and firmware state of each
 * selected processor and its devices, clears it on unselected ones, then recounts and publishes
 * the resulting view state. The export and the counts both read that cached list, so the upgrade
 * view event must arrive before the result page, or both see an empty list.
 */
using Belridor.Gulliver.Infrastructure.FirmwareUpgrade;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.InfoObjects;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Belridor.Gulliver.ModelViews.Utilities;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Text;
using System.Windows.Input;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;

namespace Belridor.Gulliver.QuantumResi.Common
{
    /// <summary>
    /// View model behind the firmware query result page; its counters are bindable and raise change
    /// notifications only when a value actually changes.
    /// </summary>
    [BelridorLogging]
    public class PegasusFirmwareQueryResultViewModel : ViewModelBase
    {
        #region Private Variables

        private int totalDevicesUptoDate;
        private int totalDevicesToUpgrade;
        private bool anyDeviceMissingFirmwareUpgradeInformation;
        /// <summary>
        /// Devices marked NotResponding that are not on a not-responding or not-available
        /// processor; derived by subtraction in RefreshCountAndPegasusFirmwareUpgradeViewState.
        /// </summary>
        private int notRespondingDevicesCount;
        private int notRespondingProcessorsCount = 0;
        /// <summary>
        /// Every activated device on a not-responding processor, whatever the device's own state.
        /// </summary>
        private int devicesOnNotRespondingProcessorCount;
        private int processorsNotAvailableForDeviceUpgradeCount = 0;
        /// <summary>
        /// Every activated device on a processor whose progress status is
        /// NotAvailableForDeviceUpgrade.
        /// </summary>
        private int devicesOnProcessorsNotAvailableForDeviceUpgradeCount;
        private int totalDevicesWithMultipleUpdates;
        private const string FileFilter = "Firmware Query Results (.csv)|*.csv";
        private const string DefaultFirmwareQueryWarningsFileName = "Firmware Query Warnings";
        /// <summary>
        /// Cache of candidate processors, replaced whole by
        /// OnPegasusDevicesFirmwareUpgradeViewLoaded and read by the reset, count and export paths;
        /// it stays empty until that event has fired.
        /// </summary>
        private List<ProcessorModelView> activatedClearConnectProcessorsWithActivatedDevices = new List<ProcessorModelView>();

        /// <summary>
        /// Reads the shared logger on every access rather than storing it per instance.
        /// </summary>
        private static ILogger<PegasusFirmwareQueryResultViewModel> Log => BelridorLogging<PegasusFirmwareQueryResultViewModel>.Log;
        #endregion

        #region Properties

        public int TotalDevicesUptoDate
        {
            get { return totalDevicesUptoDate; }
            set
            {
                // Skipping equal values keeps bound views from being notified when a refresh
                // recomputes the same count.
                if (totalDevicesUptoDate != value)
                {
                    totalDevicesUptoDate = value;
                    OnPropertyChanged(nameof(TotalDevicesUptoDate));
                }
            }
        }
        public int TotalDevicesWithMultipleUpdates
        {
            get { return totalDevicesWithMultipleUpdates; }
            set
            {
                if (totalDevicesWithMultipleUpdates != value)
                {
                    totalDevicesWithMultipleUpdates = value;
                    OnPropertyChanged(nameof(TotalDevicesWithMultipleUpdates));
                }
            }
        }
        public int TotalDevicesToUpgrade
        {
            get { return totalDevicesToUpgrade; }
            set
            {
                if (totalDevicesToUpgrade != value)
                {
                    totalDevicesToUpgrade = value;
                    OnPropertyChanged(nameof(TotalDevicesToUpgrade));
                }
            }
        }
        public bool AnyDeviceMissingFirmwareUpgradeInformation
        {
            get { return anyDeviceMissingFirmwareUpgradeInformation; }
            set
            {
                if (value != anyDeviceMissingFirmwareUpgradeInformation)
                {
                    anyDeviceMissingFirmwareUpgradeInformation = value;
                    OnPropertyChanged(nameof(AnyDeviceMissingFirmwareUpgradeInformation));
                }
            }
        }
        /// <summary>
        /// Computed on every read from the estimate held by the shared update manager, with 59
        /// seconds added; an estimate of 61 seconds gives 2:00 and an estimate of 0 gives 0:59. It
        /// has no setter, so the refresh raises its change notification explicitly.
        /// </summary>
        public TimeSpan EstimatedTimeRemaining => TimeSpan.FromSeconds(Singleton<LeapDeviceUpdateManager>.Instance.EstimatedTimeRemainingInSeconds + 59);
        /// <summary>
        /// Only counts devices that fail on an otherwise usable processor, so the three
        /// not-responding figures do not overlap in the usual case.
        /// </summary>
        public int NotRespondingDevicesCount
        {
            get => notRespondingDevicesCount;
            set
            {
                if (notRespondingDevicesCount != value)
                {
                    notRespondingDevicesCount = value;
                    OnPropertyChanged(nameof(NotRespondingDevicesCount));
                }
            }
        }
        public int NotRespondingProcessorsCount
        {
            get => notRespondingProcessorsCount;
            set
            {
                if (notRespondingProcessorsCount != value)
                {
                    notRespondingProcessorsCount = value;
                    OnPropertyChanged(nameof(NotRespondingProcessorsCount));
                }
            }
        }
        public int DevicesOnNotRespondingProcessorCount
        {
            get => devicesOnNotRespondingProcessorCount;
            set
            {
                if (devicesOnNotRespondingProcessorCount != value)
                {
                    devicesOnNotRespondingProcessorCount = value;
                    OnPropertyChanged(nameof(DevicesOnNotRespondingProcessorCount));
                }
            }
        }

        public int ProcessorsNotAvailableForDeviceUpgradeCount
        {
            get => processorsNotAvailableForDeviceUpgradeCount;
            set
            {
                if (processorsNotAvailableForDeviceUpgradeCount != value)
                {
                    processorsNotAvailableForDeviceUpgradeCount = value;
                    OnPropertyChanged(nameof(ProcessorsNotAvailableForDeviceUpgradeCount));
                }
            }
        }

        public int DevicesOnProcessorsNotAvailableForDeviceUpgradeCount
        {
            get => devicesOnProcessorsNotAvailableForDeviceUpgradeCount;
            set
            {
                if (devicesOnProcessorsNotAvailableForDeviceUpgradeCount != value)
                {
                    devicesOnProcessorsNotAvailableForDeviceUpgradeCount = value;
                    OnPropertyChanged(nameof(DevicesOnProcessorsNotAvailableForDeviceUpgradeCount));
                }
            }
        }

        public ICommand ExportReportCommand { get; set; }
        public ICommand OpenEmailWindowCommand { get; private set; }
        #endregion

        #region Override Functions
        /// <summary>
        /// Two subscriptions: one fills the processor cache when the device upgrade view opens, the
        /// other recomputes everything when this result page is selected.
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // The filter runs only for the FirmwareUpgrade context and checks that the payload is
            // a PageInfo before casting it, so other pages and payload types are ignored; the view
            // name must match exactly.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(
                FirmwareQueryResultViewLoaded,
                QuantumResiUICommunicationType.WizardPageSelected,
                args =>
                       args.UIContext == QuantumResiUIContext.FirmwareUpgrade
                       && args.Data is Wizard.PageInfo
                       && ((Wizard.PageInfo)args.Data).ViewName.Equals("PegasusFirmwareQueryResultView"));

            // Unfiltered, so every open of the device upgrade view rebuilds the cache from the
            // current project.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnPegasusDevicesFirmwareUpgradeViewLoaded, QuantumResiUICommunicationType.OpenPegasusDevicesFirmwareUpgradeView);
        }

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            // Both commands ignore their parameter and are created without a can-execute check, so
            // they are always enabled.
            this.ExportReportCommand = new DelegateCommand<object>(this.ExportReport);
            this.OpenEmailWindowCommand = new DelegateCommand<object>(this.OpenEmailWindow);
        }

        #endregion Override Functions

        #region Private fuctions
        /// <summary>
        /// Asks for a target .csv path; an empty path, such as a cancelled dialog, does nothing. A
        /// folder without write access shows the returned message and stops before the wait cursor
        /// is set.
        /// </summary>
        private void ExportReport(object obj)
        {
            string filePath = UtilityFunctions.GetFileNameFromFileService(FileFilter, DefaultFirmwareQueryWarningsFileName, true, ".csv");
            if (!string.IsNullOrEmpty(filePath))
            {
                ActionResult<bool> hasWriteAccess = UtilityFunctions.HasWriteAccessToFolder(filePath, false);
                if (!hasWriteAccess.Result)
                {
                    MessageDialogService.ShowError(hasWriteAccess.Message);
                    return;
                }
                // The cursor is switched back only after the CSV text is built and written.
                UtilityFunctions.SetWaitCursor();
                ExportNotRespondingProcAndDevices(filePath);
                UtilityFunctions.SetDefaultCursor();
            }
        }
        private void ExportNotRespondingProcAndDevices(string filePath)
        {
            ImportExportCsvUtility.ExportCSVFile(GetNotRespondingProcAndDevicesCSVData(), filePath);
        }

        /// <summary>
        /// Builds the report text: the project name line, a title line with the current time, a
        /// line of processor name and IP address labels, two blank lines, then a four-column device
        /// table. Rows come in three groups, each device once: devices that do not respond on
        /// usable processors, every device on a not-responding processor, and every device on a
        /// not-available processor.
        /// </summary>
        private string GetNotRespondingProcAndDevicesCSVData()
        {
            var orCreate = BelridorI18NReader.GetReader().GetInstance();
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append(Project.Fetch().Name);
            stringBuilder.AppendLine();
            stringBuilder.Append(orCreate.GetString(I18NStringKey.Abp_Message_Label_Device_Not_Responding));
            stringBuilder.Append(',');
            // Month/day/year with a 12-hour clock and AM/PM marker, formatted with the report
            // culture rather than the user's culture.
            stringBuilder.Append(DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss tt", ReportUtilities.ReportCultureInfo));
            stringBuilder.AppendLine();
            stringBuilder.Append(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Abp_Message_Label_ProcessorName));
            stringBuilder.Append(',');
            stringBuilder.Append(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Abp_Message_Label_IPAddress));
            stringBuilder.AppendLine();
            // ContainsContext is checked before the indexer so processors never selected in this
            // wizard context are treated as unselected. This must match the selection filter used
            // for the on-screen counts, or the export and the counts disagree.
            IEnumerable<ProcessorModelView> selectedActivatedClearConnectProcessors = activatedClearConnectProcessorsWithActivatedDevices.Where(proc => proc.IsSelected.ContainsContext(QuantumResiUIContext.PegasusFirmwareUpgradeProcessorSelection) && proc.IsSelected[QuantumResiUIContext.PegasusFirmwareUpgradeProcessorSelection]);
            List<ProcessorModelView> selectedActAndNoRspProcessors = selectedActivatedClearConnectProcessors.Where(proc => proc.ProcessorResponseState == DeviceResponseStateEnum.NotResponding).ToList();
            IEnumerable<IPegasusFirmwareUpgradableObject> devicesOnNotRespondingProcessor = selectedActAndNoRspProcessors.SelectMany(proc => proc.GetAssignedActivatedPegasusDevices());
            List<ProcessorModelView> selectedActAndNotAvailableForDeviceUpgradeProcessors = selectedActivatedClearConnectProcessors.Where(proc => proc.FirmwareUpgradeProgressStatus != null && proc.FirmwareUpgradeProgressStatus.Status == ProcessorFirmwareStatus.NotAvailableForDeviceUpgrade).ToList();
            IEnumerable<IPegasusFirmwareUpgradableObject> devicesOnNotAvailableForDeviceUpgradeProcessor = selectedActAndNotAvailableForDeviceUpgradeProcessors.SelectMany(proc => proc.GetAssignedActivatedPegasusDevices());
            // The Except calls drop devices that the two processor groups below will list anyway,
            // so no device is written twice; Except also yields each remaining device only once.
            // These sequences are lazy and are re-evaluated against current state when enumerated.
            IEnumerable<IPegasusFirmwareUpgradableObject> devicesOnOtherProcessor = selectedActivatedClearConnectProcessors.SelectMany(proc => proc.GetAssignedActivatedPegasusDevices()).Where(x=> x.DeviceResponseState == DeviceResponseStateEnum.NotResponding).Except(devicesOnNotRespondingProcessor).Except(devicesOnNotAvailableForDeviceUpgradeProcessor);
            stringBuilder.AppendLine();
            stringBuilder.AppendLine();
            stringBuilder.Append(orCreate.GetString(I18NStringKey.Abp_Label_Device));
            stringBuilder.Append(',');
            stringBuilder.Append(orCreate.GetString(I18NStringKey.String_Assigned_Area));
            stringBuilder.Append(',');
            stringBuilder.Append(orCreate.GetString(I18NStringKey.Abp_Property_Link));
            stringBuilder.Append(',');
            stringBuilder.Append(orCreate.GetString(I18NStringKey.Abp_Message_Label_Reason));
            if (devicesOnOtherProcessor.Any())
            {
                foreach (var device in devicesOnOtherProcessor)
                {
                    stringBuilder.AppendLine();
                    string fullName = DomainObjectImporter.MakeValueCsvFriendly(GetFullName(device));
                    stringBuilder.Append(fullName);
                    stringBuilder.Append(',');
                    // Rows in this group take the path of the device's own controlling processor;
                    // the other two groups use the processor they iterate.
                    stringBuilder.Append(DomainObjectImporter.MakeValueCsvFriendly(device.ControllingProcessor.FullPathWithoutAreaWithAngleSeparator));
                    stringBuilder.Append(',');
                    stringBuilder.Append(DomainObjectImporter.MakeValueCsvFriendly(device.PegasusLinkNode.LinkAssignedTo.Name));
                    stringBuilder.Append(',');
                    stringBuilder.Append(orCreate.GetString(I18NStringKey.Abp_Message_No_Response));
                }
            }
            // Every activated device on these processors is listed, even if the device itself was
            // never queried, with the processor-not-responding reason.
            if (selectedActAndNoRspProcessors.Any())
            {
                foreach (var noResponseProcessor in selectedActAndNoRspProcessors)
                {
                    foreach (var device in noResponseProcessor.GetAssignedActivatedPegasusDevices())
                    {
                        stringBuilder.AppendLine();
                        string fullName = DomainObjectImporter.MakeValueCsvFriendly(GetFullName(device));
                        stringBuilder.Append(fullName);
                        stringBuilder.Append(',');
                        stringBuilder.Append(DomainObjectImporter.MakeValueCsvFriendly(noResponseProcessor.FullPathWithoutAreaWithAngleSeparator));
                        stringBuilder.Append(',');
                        stringBuilder.Append(DomainObjectImporter.MakeValueCsvFriendly(device.PegasusLinkNode.LinkAssignedTo.Name));
                        stringBuilder.Append(',');
                        stringBuilder.Append(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DialogText_ProcessorNotResponding));
                    }
                }
            }
            // Same layout as the previous group, with the not-available-for-device-upgrade reason.
            if (selectedActAndNotAvailableForDeviceUpgradeProcessors.Any())
            {
                foreach (var noResponseProcessor in selectedActAndNotAvailableForDeviceUpgradeProcessors)
                {
                    foreach (var device in noResponseProcessor.GetAssignedActivatedPegasusDevices())
                    {
                        stringBuilder.AppendLine();
                        string fullName = DomainObjectImporter.MakeValueCsvFriendly(GetFullName(device));
                        stringBuilder.Append(fullName);
                        stringBuilder.Append(',');
                        stringBuilder.Append(DomainObjectImporter.MakeValueCsvFriendly(noResponseProcessor.FullPathWithoutAreaWithAngleSeparator));
                        stringBuilder.Append(',');
                        stringBuilder.Append(DomainObjectImporter.MakeValueCsvFriendly(device.PegasusLinkNode.LinkAssignedTo.Name));
                        stringBuilder.Append(',');
                        stringBuilder.Append(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Abp_Message_NotAvailableForDeviceUpgrade));
                    }
                }
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Flattens every processor system into one list and keeps only processors that pass
        /// IsActivatedClearConnectProcessorWithActivatedDevices; ToList fixes the set until the
        /// next time this view opens.
        /// </summary>
        private void OnPegasusDevicesFirmwareUpgradeViewLoaded(UICommunicationEventArgs args)
        {
            activatedClearConnectProcessorsWithActivatedDevices = ProjectModelView.GetInstance.DomainModelView.AllProcessorSystemModelViewCollection
                .SelectMany(procSystem => procSystem.ProcessorModelViewCollection)
                .Where(proc => proc.IsActivatedClearConnectProcessorWithActivatedDevices())
                .ToList();
        }
        /// <summary>
        /// Reset must run first, because the counting step only reads the response and firmware
        /// states that the reset writes.
        /// </summary>
        private void FirmwareQueryResultViewLoaded(UICommunicationEventArgs args)
        {
            ResetProperties();
            RefreshCountAndPegasusFirmwareUpgradeViewState();
        }

        /// <summary>
        /// Selected processors get fresh response and firmware status. Unselected ones lose any
        /// earlier results, so a processor deselected after a previous query is not counted or
        /// reported with stale values.
        /// </summary>
        private void ResetProperties()
        {
            activatedClearConnectProcessorsWithActivatedDevices.ForEach(proc =>
            {
                if (proc.IsSelected.ContainsContext(QuantumResiUIContext.PegasusFirmwareUpgradeProcessorSelection) &&
                    proc.IsSelected[QuantumResiUIContext.PegasusFirmwareUpgradeProcessorSelection])
                {
                    RefreshResponseStateAndFirmwareStatus(proc);
                }
                else
                {
                    // Clearing the progress status and setting devices to Unknown and None leaves
                    // nothing for the counts to pick up.
                    proc.FirmwareUpgradeProgressStatus = null;
                    proc.GetAssignedActivatedPegasusDevices().ForEach(device =>
                    {
                        device.DeviceResponseState = DeviceResponseStateEnum.Unknown;
                        device.DeviceFirmwareStatus = DeviceFirmwareStatusEnum.Unknown;
                        device.DeviceFirmwareUpgradeType = DeviceFirmwareUpgradeType.None;
                    });
                }
            });
        }

        /// <summary>
        /// Recomputes every counter from the selected processors and publishes at most one view
        /// state. The checks run in order and the first match wins; if none match, no state event
        /// is sent. With no processor selected, both counts are 0, so the first check matches and
        /// ProcessorsNotConnectedWarning is raised.
        /// </summary>
        private void RefreshCountAndPegasusFirmwareUpgradeViewState()
        {
            IEnumerable<ProcessorModelView> selectedActivatedClearConnectProcessors = activatedClearConnectProcessorsWithActivatedDevices.Where(proc => proc.IsSelected.ContainsContext(QuantumResiUIContext.PegasusFirmwareUpgradeProcessorSelection) && proc.IsSelected[QuantumResiUIContext.PegasusFirmwareUpgradeProcessorSelection]);
            // Lazy, so each Count below re-walks the devices of the selected processors.
            IEnumerable<IPegasusFirmwareUpgradableObject> deviceSelectedForUpgrade = selectedActivatedClearConnectProcessors.SelectMany(proc => proc.GetAssignedActivatedPegasusDevices());
            TotalDevicesUptoDate = deviceSelectedForUpgrade.Count(device => device.DeviceFirmwareStatus == DeviceFirmwareStatusEnum.DeviceVersionUptodate);
            TotalDevicesWithMultipleUpdates = GetDevicesCountWithMultipleUpdates(deviceSelectedForUpgrade);
            IEnumerable<IPegasusFirmwareUpgradableObject> deviceWithFirmwareUpgradeAvailable = deviceSelectedForUpgrade.Where(device => device.DeviceFirmwareStatus == DeviceFirmwareStatusEnum.StableVersionAvailable);
            TotalDevicesToUpgrade = deviceWithFirmwareUpgradeAvailable.Count();
            // Only devices with an available stable version are checked against the manifest;
            // up-to-date devices never set this flag.
            AnyDeviceMissingFirmwareUpgradeInformation = deviceWithFirmwareUpgradeAvailable.Any(device => !LeapDeviceUpdateManager.ManifestHasDeviceInfo(device));
            // The estimate lives in the shared update manager, and EstimatedTimeRemaining reads it
            // from there, so the notification on the next line must follow this assignment.
            Singleton<LeapDeviceUpdateManager>.Instance.EstimatedTimeRemainingInSeconds = Singleton<LeapDeviceUpdateManager>.Instance.GetEstimatedTimeForUpload(deviceWithFirmwareUpgradeAvailable);
            OnPropertyChanged(nameof(EstimatedTimeRemaining));

            // Matches only the NotResponding state; processors in other non-Active states are not
            // counted here.
            IEnumerable<ProcessorModelView> noResponsePopulatedProcessors = selectedActivatedClearConnectProcessors.Where(proc => proc.ProcessorResponseState == DeviceResponseStateEnum.NotResponding);
            NotRespondingProcessorsCount = noResponsePopulatedProcessors.Count();
            DevicesOnNotRespondingProcessorCount = noResponsePopulatedProcessors.SelectMany(proc => proc.GetAssignedActivatedPegasusDevices()).Count();
            IEnumerable<ProcessorModelView> notAvailableForUpgradePopulatedProcessors = selectedActivatedClearConnectProcessors.Where(proc => proc.FirmwareUpgradeProgressStatus != null && proc.FirmwareUpgradeProgressStatus.Status == ProcessorFirmwareStatus.NotAvailableForDeviceUpgrade); ;
            ProcessorsNotAvailableForDeviceUpgradeCount = notAvailableForUpgradePopulatedProcessors.Count();
            DevicesOnProcessorsNotAvailableForDeviceUpgradeCount = notAvailableForUpgradePopulatedProcessors.SelectMany(proc => proc.GetAssignedActivatedPegasusDevices()).Count();
            // Despite its name, this holds the number of devices in the NotResponding state.
            // UpdateDeviceResponseStatus marks every device on an unavailable processor that way,
            // hence the subtraction that follows.
            var respondingDevices = deviceSelectedForUpgrade.Count(device => device.DeviceResponseState == DeviceResponseStateEnum.NotResponding);
            // Example: 10 selected devices, 5 NotResponding, 4 of them on a not-responding
            // processor and none on a not-available one, gives 5 - (4 + 0) = 1.
            NotRespondingDevicesCount = respondingDevices - (DevicesOnNotRespondingProcessorCount + DevicesOnProcessorsNotAvailableForDeviceUpgradeCount);
            // Continuing the example with 3 selected processors and 1 not responding: 1 is not 3,
            // 0 is not 3, and 5 is not 10. If some devices are neither up to date nor upgradable,
            // and no device has a stable version available, only the last check matches.
            if (NotRespondingProcessorsCount == selectedActivatedClearConnectProcessors.Count())
            {
                RaisePegasusFirmwareUpgradeViewStateChanged(PegasusFirmwareUpgradeViewState.ProcessorsNotConnectedWarning);
            }
            else if (ProcessorsNotAvailableForDeviceUpgradeCount == selectedActivatedClearConnectProcessors.Count())
            {
                // When every selected processor is not available for device upgrade, the raised
                // state is AllDevicesUpToDate, the same state as when every device is current.
                RaisePegasusFirmwareUpgradeViewStateChanged(PegasusFirmwareUpgradeViewState.AllDevicesUpToDate);
            }
            else if (respondingDevices == deviceSelectedForUpgrade.Count())
            {
                RaisePegasusFirmwareUpgradeViewStateChanged(PegasusFirmwareUpgradeViewState.NoRespondingDeviceWarning);
            }
            else if (TotalDevicesUptoDate == deviceSelectedForUpgrade.Count())
            {
                RaisePegasusFirmwareUpgradeViewStateChanged(PegasusFirmwareUpgradeViewState.AllDevicesUpToDate);
            }
            else if (TotalDevicesToUpgrade == 0)
            {
                RaisePegasusFirmwareUpgradeViewStateChanged(PegasusFirmwareUpgradeViewState.AllRespondingDevicesUptoDate);
            }
        }

        /// <summary>
        /// Counts devices that need more than a single plain update. A device counts if its own
        /// upgrade type has both image flags (All), or it has its own upgrade plus at least one
        /// external download, or more than one external download is not None, or exactly one is and
        /// an external value has both image flags. Example: own None with two non-None external
        /// values counts, while own non-None without both images and no externals does not.
        /// </summary>
        private int GetDevicesCountWithMultipleUpdates(IEnumerable<IPegasusFirmwareUpgradableObject> deviceSelectedForUpgrade)
        {
            int deviceCount = 0;
            foreach (var device in deviceSelectedForUpgrade)
            {
                var downloadsCount = 0;
                // A null external map counts as zero downloads.
                if (device.DeviceExternalFirmwareUpgradeType != null)
                {
                    downloadsCount = device.DeviceExternalFirmwareUpgradeType.Values.Count(t => t != DeviceFirmwareUpgradeType.None);
                }
                if (device.DeviceFirmwareUpgradeType.HasFlag(DeviceFirmwareUpgradeType.All))
                {
                    deviceCount++;
                }
                else if (!device.DeviceFirmwareUpgradeType.Equals(DeviceFirmwareUpgradeType.None) && downloadsCount > 0)
                {
                    deviceCount++;
                }
                else if (downloadsCount > 1)
                {
                    deviceCount++;
                }
                else if (downloadsCount > 0)
                {
                    // Reached only when downloadsCount is positive, which means the map is not
                    // null here.
                    if (device.DeviceExternalFirmwareUpgradeType.Values.Any(t => t.HasFlag(DeviceFirmwareUpgradeType.All)))
                    {
                        deviceCount++;
                    }
                }
            }
            return deviceCount;
        }

        /// <summary>
        /// Publishes the state under this view model's own UI context as the event data; the wizard
        /// listens for FirmwareUpgradeViewStateChanged.
        /// </summary>
        private void RaisePegasusFirmwareUpgradeViewStateChanged(PegasusFirmwareUpgradeViewState pegasusFirmwareUpgradeViewState)
        {
            UICommunicationEventArgs args = new UICommunicationEventArgs(UIContext,
                QuantumResiUICommunicationType.FirmwareUpgradeViewStateChanged,
                pegasusFirmwareUpgradeViewState);
            EventMessenger.PublishUICommunicationEvent(args);
        }

        private void OpenEmailWindow(object obj)
        {
            // Hands the support address from QuantumResiUtilities to StartProcessWithURL.
            QuantumResiUtilities.StartProcessWithURL(QuantumResiUtilities.GetSupportEmailAddress(true));
        }

        /// <summary>
        /// Order matters: the processor status is set first because both device steps call
        /// IsProcessorAvailableForDeviceUpgrade, which reads it. For each device, the response
        /// state is set before the firmware status because the firmware step reads it.
        /// </summary>
        private void RefreshResponseStateAndFirmwareStatus(ProcessorModelView processorModelView)
        {
            // With a device package already uploaded, the processor's own
            // UpdateFirmwareStatusIfDevicePackageUploded decides the status instead of the checks
            // in UpdateFirmwareStatus.
            if (FirmwareFileProvider.Instance.IsDevicePackageUploaded)
            {
                processorModelView.UpdateFirmwareStatusIfDevicePackageUploded();
            }
            else
            {
                UpdateFirmwareStatus(processorModelView);
            }
            processorModelView.GetAssignedActivatedPegasusDevices().ForEach(device =>
            {
                UpdateDeviceResponseStatus(device, processorModelView);
                UpdateFirmwareStatus(device, processorModelView);
            });
        }
        /// <summary>
        /// Resets the device to Unknown and None first, so devices that do not respond or sit on an
        /// unavailable processor end up Unknown rather than keeping an earlier result. Only Active
        /// devices on available processors are looked up in the update manager.
        /// </summary>
        private void UpdateFirmwareStatus(IPegasusFirmwareUpgradableObject device, ProcessorModelView processorModelView)
        {
            device.DeviceFirmwareStatus = DeviceFirmwareStatusEnum.Unknown;
            device.DeviceFirmwareUpgradeType = DeviceFirmwareUpgradeType.None;
            if (device.DeviceResponseState == DeviceResponseStateEnum.Active && IsProcessorAvailableForDeviceUpgrade(processorModelView))
            {
                Singleton<LeapDeviceUpdateManager>.Instance.UpdateDeviceFirmwareStatus(device);
            }
        }

        /// <summary>
        /// Clears the status, then sets one only for an activated, Active processor with a firmware
        /// image and device package information present; otherwise the status stays null, which
        /// IsProcessorAvailableForDeviceUpgrade still treats as available if the processor is
        /// Active.
        /// </summary>
        private void UpdateFirmwareStatus(ProcessorModelView processorModelView)
        {
            processorModelView.FirmwareUpgradeProgressStatus = null;
            if (processorModelView.IsActivated && processorModelView.ProcessorResponseState == DeviceResponseStateEnum.Active && processorModelView.ProcessorFirmwareImage != null && processorModelView.ProcessorFirmwareImage.Firmware != null
                && FirmwareFileProvider.Instance.FirmwarePackageInformation.DeviceFirmwarePackageInformation != null)
            {
                // FirmwareUpgradeNeeded when the processor itself can be upgraded. Otherwise a missing or
                // upgradable device package makes it NotAvailableForDeviceUpgrade, and anything
                // else is AlreadyUptoDate.
                if (processorModelView.CanUpgradeFirmware())
                {
                    processorModelView.UpdateFirmwareUpgradeProgressStatus(ProcessorFirmwareStatus.FirmwareUpgradeNeeded);
                }
                else if (processorModelView.DeviceFirmwarePackage == null)
                {
                    Log.LogInformation("Processor {ProcessorFullPath} is upto date but failed to report device firmware package, hence marking it as not available for device upgrade", processorModelView.FullPathWithoutRootArea);
                    processorModelView.UpdateFirmwareUpgradeProgressStatus(ProcessorFirmwareStatus.NotAvailableForDeviceUpgrade);
                }
                else if (processorModelView.CanUpgradeDeviceFirmwarePackage())
                {
                    Log.LogInformation("Processor is {ProcessorFullPath} upto date but device firmware package reported by it is not upto date, hence marking it as not available for device upgrade", processorModelView.FullPathWithoutRootArea);
                    processorModelView.UpdateFirmwareUpgradeProgressStatus(ProcessorFirmwareStatus.NotAvailableForDeviceUpgrade);
                }
                else
                {
                    processorModelView.UpdateFirmwareUpgradeProgressStatus(ProcessorFirmwareStatus.AlreadyUptoDate);
                }
            }
        }

        /// <summary>
        /// A device counts as Active only when it has FirmwareContent with a Boot or OS part and
        /// its processor is available. Every device on an unavailable processor becomes
        /// NotResponding, whatever its content.
        /// </summary>
        private void UpdateDeviceResponseStatus(IPegasusFirmwareUpgradableObject device, ProcessorModelView processorModelView)
        {
            if (device.FirmwareContent == null || (device.FirmwareContent.Boot == null && device.FirmwareContent.OS == null)
                 || !IsProcessorAvailableForDeviceUpgrade(processorModelView))
            {
                device.DeviceResponseState = DeviceResponseStateEnum.NotResponding;
            }
            else
            {
                device.DeviceResponseState = DeviceResponseStateEnum.Active;
            }
            // Logged once per device, keyed by the processor's IP address.
            Log.LogInformation("Processor {ProcessorIPAddress} DeviceResponseState : {DeviceResponseState}", processorModelView.IPAddress, device.DeviceResponseState);
        }

        /// <summary>
        /// True only for an Active processor whose status is null or anything other than
        /// NotAvailableForDeviceUpgrade, so Pending and UpToDate processors both count as
        /// available.
        /// </summary>
        private bool IsProcessorAvailableForDeviceUpgrade(ProcessorModelView processorModelView)
        {
            return processorModelView.ProcessorResponseState == DeviceResponseStateEnum.Active &&
                (processorModelView.FirmwareUpgradeProgressStatus == null || processorModelView.FirmwareUpgradeProgressStatus.Status != ProcessorFirmwareStatus.NotAvailableForDeviceUpgrade);
        }
        /// <summary>
        /// Smart lamps are named by their emitter's zone path followed by the lamp name in
        /// parentheses; all other devices use FullPathWithoutRootArea.
        /// </summary>
        private string GetFullName(IPegasusFirmwareUpgradableObject device)
        {
            if (device.ObjectType == ObjectType.SmartLamp)
            {
                var smartLamp = device as SmartLampModelView;
                return string.Format("{0} ({1})", smartLamp.EmitterModelView.AssociatedZone.FullPathWithoutAreaWithAngleSeparator, smartLamp.Name);
            }
            return device.FullPathWithoutRootArea;
        }
        #endregion Private fuctions
    }
}
