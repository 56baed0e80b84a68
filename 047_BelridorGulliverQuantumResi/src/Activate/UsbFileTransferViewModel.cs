/*
 * Drives the USB sync screen for activation claim data. It watches phone attach and detach events
 * to turn the sync command on or off. On a sync request it imports claim data from the first
 * connected phone that answers, merges that data into the project, exports the project's data back
 * to the same phone and picks a result popup. Clicking sync only publishes an activation event;
 * the work itself runs in ProceedWithSync when a ProceedToSyncEvent for the ActivateDevices
 * context arrives. The USB callbacks and the sync routine share connectedDevices, isSyncInProgress
 * and CanSync, and the flag stops attach events from adding devices while a sync runs. Missing iOS
 * dependencies are checked once, and the result drives two message properties and a process-start
 * registration that clears them.
 */
namespace Belridor.Gulliver.QuantumResi.Activate
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Input;

    using Belridor.Gulliver.BLEActivation;
    using Belridor.Gulliver.CoreInfrastructure;
    using Belridor.Gulliver.CoreInfrastructure.Logging;
    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.Infrastructure.Configuration;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.QuantumResi.Common;
    using Belridor.Gulliver.UIFramework.WpfCore;
    using Belridor.Gulliver.UIFramework.WpfCore.Events;
    using Belridor.Gulliver.UIFramework.WpfCore.Utils;
    using Belridor.Gulliver.UsbCommunicationFramework;

    using Microsoft.Extensions.Logging;
    using Belridor.Gulliver.UIFramework.WpfCore.Services;
    using Belridor.Gulliver.ModelViews;

    /// <summary>
    /// View model for USB claim-data sync. It builds on BleapFileTransferViewModelBase and replaces
    /// its next-step command and previous-step handling.
    /// </summary>
    [BelridorLoggingAttribute]
    public class UsbFileTransferViewModel : BleapFileTransferViewModelBase
    {
        /// <summary>
        /// Import or Export. ExportDataToDevice switches it to Export, and every reset path puts it
        /// back to Import.
        /// </summary>
        private ClaimDataSyncStep currentClaimDataSyncStep;
        /// <summary>
        /// True only while ProceedWithSync runs. CanSyncConfigurationData, SyncConfigurationData
        /// and OnUSBAttached all read it.
        /// </summary>
        private bool isSyncInProgress;
        /// <summary>
        /// Backing field for CanSync, driven by USB attach and detach events and by the
        /// attached-device query.
        /// </summary>
        private bool canSync;
        private IUsbDeviceManager usbDeviceManager;
        private IPrerequisiteChecker prerequisiteChecker;
        /// <summary>
        /// Null until UpdateMissingDependency runs its first check. After that it stays non-null,
        /// even once cleared, so the check is never repeated. Only the AppleiOS entry is read here.
        /// </summary>
        private IDictionary<DeviceType, List<Dependency>> missingDependencies;
        /// <summary>
        /// Turns a message key such as "NoDeviceFoundForSync" into the content shown by the dynamic
        /// popups in ShowPostSyncPopup.
        /// </summary>
        private Func<string, FrameworkElement> dynamicMessageContentResolver;
        /// <summary>
        /// Number of devices that this sync's merge moved out of the unclaimed state (Unknown, what the import gives a device it did not claim).
        /// ShowPostSyncPopup reads it, and it is reset to 0 after every sync.
        /// </summary>
        private int newlyClaimedDevicesCount;
        /// <summary>
        /// Candidate phones in the order the import loop tries them. Entries come from attach
        /// events and from the scan made before each sync, and equal devices are kept only once.
        /// </summary>
        private List<IDevice> connectedDevices;
        /// <summary>
        /// The dynamic popup currently shown, kept so that ClosePopup can close it before a new one
        /// replaces it or when the view model is disposed.
        /// </summary>
        private IDynamicPopupView popup;

        public UsbFileTransferViewModel(IUsbDeviceManager usbDeviceManager, IPrerequisiteChecker prerequisiteChecker)
        {
            this.usbDeviceManager = usbDeviceManager;
            this.prerequisiteChecker = prerequisiteChecker;
            this.connectedDevices = new List<IDevice>();
        }

        /// <summary>
        /// Set from outside. Every result popup apart from the two error dialogs depends on it.
        /// </summary>
        public Func<string, FrameworkElement> DynamicMessageContentResolver
        { 
            get => dynamicMessageContentResolver;
            set => dynamicMessageContentResolver = value; 
        }

        /// <summary>
        /// Only an actual change of value raises the notification and re-evaluates the sync
        /// command's CanExecute, so repeated true or false assignments from USB events cost
        /// nothing.
        /// </summary>
        public bool CanSync
        {
            get => this.canSync;
            set 
            { 
                if(this.canSync != value)
                {
                    this.canSync = value;
                    this.RaisePropertyChangedEventAsync("CanSync");
                    ((DelegateCommand<object>)SyncConfigurationDataCommand).RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Always notifies, with no equality check, so a reset to 0 after a sync is still
        /// announced.
        /// </summary>
        public int NewlyClaimedDevicesCount
        {
            get => newlyClaimedDevicesCount;
            set
            {
                newlyClaimedDevicesCount = value;
                this.RaisePropertyChangedEventAsync("NewlyClaimedDevicesCount");
            }
        }
        /// <summary>
        /// True when any missing iOS dependency has a priority above 1. For example, missing
        /// entries with priorities [1, 2] give true here and false for
        /// ShouldShowStartiTunesMessage.
        /// </summary>
        public bool ShouldShowDownloadiTunesMessage
        {
            get
            {
                var result = false;
                if (this.missingDependencies != null && this.missingDependencies.ContainsKey(DeviceType.AppleiOS))
                {
                    result =  this.missingDependencies[DeviceType.AppleiOS].Any(d => d.DependencyType.GetPriority() > 1);
                }

                return result;
            }
        }

        /// <summary>
        /// True only when exactly one iOS dependency is missing and its priority is 1. For example,
        /// [1] gives true here and false for the download message, while [1, 2] gives false because
        /// the count is 2.
        /// </summary>
        public bool ShouldShowStartiTunesMessage
        {
            get
            {
                var result = false;
                if (this.missingDependencies != null && this.missingDependencies.ContainsKey(DeviceType.AppleiOS))
                {
                    result =  this.missingDependencies[DeviceType.AppleiOS].Count == 1 && this.missingDependencies[DeviceType.AppleiOS].Any(d => d.DependencyType.GetPriority() == 1);
                }

                return result;
            }
        }

        public ICommand SyncConfigurationDataCommand { get; private set; }

        public ICommand DownloadITunesCommand { get; set; }


        public ClaimDataSyncStep CurrentClaimDataSyncStep
        {
            get
            {
                return this.currentClaimDataSyncStep;
            }

            set
            {
                if (this.currentClaimDataSyncStep != value)
                {
                    this.currentClaimDataSyncStep = value;
                    RaisePropertyChangedEvent(nameof(CurrentClaimDataSyncStep));
                }
            }
        }

        public string BLEActivationAppName
        {
            get
            {
                return Singleton<GulliverConfigurationForBLEActivation>.Instance.BleActivationAppName;
            }
        }

        /// <summary>
        /// Sync is enabled only when CanSyncConfigurationData allows it. The base next-step command
        /// is cleared, so this screen exposes none.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            SyncConfigurationDataCommand = new DelegateCommand<object>(this.SyncConfigurationData, CanSyncConfigurationData);
            ProceedToNextStepCommand = null;
            DownloadITunesCommand = new DelegateCommand<object>(DownloadITunes);
        }

        /// <summary>
        /// The actual sync runs only when a ProceedToSyncEvent arrives whose UIContext is
        /// ActivateDevices. Events for other contexts are filtered out before ProceedWithSync is
        /// called.
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            SubscribeToUICommunicationEvent<UICommunicationEvent>(
                this.ProceedWithSync,
                QuantumResiUICommunicationType.ProceedToSyncEvent,
                args => args.UIContext == QuantumResiUIContext.ActivateDevices,
                false);
        }

        /// <summary>
        /// Opens the first missing iOS dependency's CorrectiveMessage as a URL, but only when that
        /// message is not blank. It then watches for the process of the dependency with the lowest
        /// priority value, so that DependencyInstalled clears the messages once that process
        /// starts.
        /// </summary>
        private void DownloadITunes(object obj)
        {
            if (this.missingDependencies != null && this.missingDependencies.ContainsKey(DeviceType.AppleiOS)
                && !string.IsNullOrWhiteSpace(this.missingDependencies[DeviceType.AppleiOS].First().CorrectiveMessage))
            {
                UtilityFunctions.StartProcessWithURL(this.missingDependencies[DeviceType.AppleiOS].First().CorrectiveMessage);
                this.RegisterToProcessStartEvent(this.missingDependencies[DeviceType.AppleiOS].OrderBy(d => d.DependencyType.GetPriority()).First());
            }
        }

        private void RegisterToProcessStartEvent(Dependency missingDependency)
        {
            DependencyChecker.RegisterToProcessStartEvent(missingDependency, DependencyInstalled);
        }

        private void UnregisterToProcessStartEvent()
        {
            DependencyChecker.UnregisterToProcessStartEvent();
        }

        /// <summary>
        /// Clearing the dictionary makes both message properties false, and the two notifications
        /// hide the messages in the view. The dictionary stays non-null, so UpdateMissingDependency
        /// does not check again.
        /// </summary>
        private void DependencyInstalled()
        {
            this.missingDependencies.Clear();
            RaisePropertyChangedEventAsync(nameof(this.ShouldShowDownloadiTunesMessage));
            RaisePropertyChangedEventAsync(nameof(this.ShouldShowStartiTunesMessage));
            this.UnregisterToProcessStartEvent();
        }

        /// <summary>
        /// Both conditions must hold, so the command is disabled while a sync runs even when phones
        /// are attached.
        /// </summary>
        private bool CanSyncConfigurationData(object arg)
        {
            return this.CanSync && !isSyncInProgress;
        }

        /// <summary>
        /// Setting the field to null makes repeated calls do nothing.
        /// </summary>
        private void ClosePopup()
        {
            if (this.popup != null)
            {
                this.popup.ClosePopup();
                this.popup = null;
            }
        }

        protected override void ProceedToPreviousStep(object obj)
        {
            // catch this one event here because we don't want the base logic,
            // and we don't want to much with base.ConfigureEventSubscriptions except for replacing with this specific handler.
            ClosePopup();
        }

        /// <summary>
        /// Written here (not in the first commit): the base's next step. ConfigureCommands clears
        /// the next-step command on this screen, where the sync itself is the last step, so there
        /// is no step to go to.
        /// </summary>
        protected override void ProceedToNextStep(object obj)
        {
        }

        /// <summary>
        /// Reacts only to the two activation actions this screen serves, and the CCA/CCX action
        /// also needs a selected processor link node. It then checks iOS dependencies, resets the
        /// step and the sync flag, and looks for attached phones.
        /// </summary>
        protected override void OnActivateActionChanged(UIEventArgs<ActivateAction> args)
        {
            this.CurrentActivationAction = args.Data;
            if (ActivateAction.ActivateOblaniaDevices.Equals(this.CurrentActivationAction)
                || (ActivateAction.ActivateCcaAndCcxDevices.Equals(this.CurrentActivationAction)
                    && this.SelectedProcessorLinkNode != null))
            {
                UpdateMissingDependency(DeviceType.AppleiOS);
                CurrentClaimDataSyncStep = ClaimDataSyncStep.Import;
                this.isSyncInProgress = false;
                this.CheckForConnectedUSBs();
            }
        }

        /// <summary>
        /// Both channels clear the in-progress flag, but only Auto starts listening for USB devices
        /// again. Any other channel value is ignored.
        /// </summary>
        protected override void OnOblaniaDataSyncChannelChanged(UICommunicationEventArgs obj)
        {
            BLEDataSyncChannel dataSyncChannel = (BLEDataSyncChannel)obj.Data;
            switch (dataSyncChannel)
            {
                case BLEDataSyncChannel.Auto:
                    this.isSyncInProgress = false;
                    CheckForConnectedUSBs();
                    break;
                case BLEDataSyncChannel.ManualFileTransfer:
                    this.isSyncInProgress = false;
                    break;
            }
        }

        /// <summary>
        /// The flag is reset for every CCX activation method, while the USB scan runs only for
        /// UsingUSBSync.
        /// </summary>
        protected override void OnActivationMethodForCcxChanged(UICommunicationEventArgs obj)
        {
            this.isSyncInProgress = false;
            if(((ActivationMethodForCCX)obj.Data) == ActivationMethodForCCX.UsingUSBSync)
            {
                CheckForConnectedUSBs();
            }
        }

        /// <summary>
        /// Re-scans for phones on context changes only when the current action is one of the two
        /// activation actions.
        /// </summary>
        protected override void UIContextChanged()
        {
            base.UIContextChanged();
            if (ActivateAction.IsActivateOblaniaOrActivateCcaAndCcxDevicesAction(this.CurrentActivationAction))
            {
                CheckForConnectedUSBs();
            }
        }

        protected override void ResetViewState()
        {
            CurrentClaimDataSyncStep = ClaimDataSyncStep.Import;
            this.isSyncInProgress = false;
        }

        /// <summary>
        /// Runs the dependency check only on the first call. When exactly one priority-1 iOS
        /// dependency is missing, it registers for that dependency's process start right away, so
        /// DependencyInstalled can clear the start message later.
        /// </summary>
        private void UpdateMissingDependency(DeviceType deviceType)
        {
            if (this.missingDependencies == null)
            {
                this.missingDependencies = DependencyChecker.CheckForMissingDependencies(deviceType, this.prerequisiteChecker);

                RaisePropertyChangedEventAsync("ShouldShowDownloadiTunesMessage");
                RaisePropertyChangedEventAsync("ShouldShowStartiTunesMessage");

                if (this.ShouldShowStartiTunesMessage)
                {
                    this.RegisterToProcessStartEvent(this.missingDependencies[DeviceType.AppleiOS].OrderBy(d => d.DependencyType.GetPriority()).First());
                }
            }
        }

        /// <summary>
        /// Does not sync by itself. When a device is assigned to the link, it publishes a USB-sync
        /// activation event. Otherwise it logs the reason and shows a "no claimable devices" error
        /// instead.
        /// </summary>
        private void SyncConfigurationData(object obj)
        {
			if (!this.isSyncInProgress)
			{
                if (IsLinkAssignedDevicePresent())
                {
                    UsbSyncEventData usbSyncEventData = new UsbSyncEventData
                    {
                        activationMethodForCCX = ActivationMethodForCCX.UsingUSBSync,
                        isUsbSync = true
                    };
                    UICommunicationEventArgs uIEvent = new UICommunicationEventArgs(QuantumResiUIContext.ActivateCcaAndCcxDevices, QuantumResiUICommunicationType.ActivationEvents, usbSyncEventData);
                    this.EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(uIEvent);
                }
                else
                {
                    Log.LogInformation("UsbFileTransfer : IsLinkAssignedDevicePresent()  returns false and sync event not raised");
                    this.MessageDialogService.ShowError(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.NoClaimableDevicesSKY9), false, null);
                }
			}
        }

        /// <summary>
        /// Runs one full sync: import, merge, export, then cleanup and a result popup. syncStatus
        /// collects flag bits with |=, and ShowPostSyncPopup decides from those bits.
        /// </summary>
        private async void ProceedWithSync(object obj)
        {
            // Set before any await, so USB attach events that arrive during the sync are not added
            // to connectedDevices.
            this.isSyncInProgress = true;
            UtilityFunctions.SetWaitCursor();
            IDevice validDevice = null;
            // Stays true except when a BleapException is not resolved by an override. That path
            // has already shown its own error.
            var showPostsyncMsg = true;
            var syncStatus = SyncStatus.None;
            bool overrideDataInDevice = false;
            try
            {
                try
                {
                    using (BusyAnimationIndicator.Instance)
                    {
                        BusyAnimationIndicator.BusyText = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.PreparingDevice);
                        // Read before the merge and counted after it. For example, if five devices
                        // are returned and the merge claims two of them, NewlyClaimedDevicesCount
                        // becomes 2.
                        var unclaimedDevices = QuantumResiUtilities.GetUnclaimedPegasusDevices();
                        if (this.SelectedProcessorLinkNode != null)
                        {
                            ((LinkNodeModelView)this.SelectedProcessorLinkNode).DeviceNodesOnAssignedLinkFiltered
                                                    .Select(device => device.ActivatableParentModelView).ForEach(device =>
                                                        {
                                                            // Marks every device on the selected link as running
                                                            // activation. ResetDeviceStatusForLamps in the
                                                            // finally block runs after every sync.
                                                            device.DeviceStatus = DeviceActivationStates.RunningActivate;
                                                        });
                        }

                        // Adds the currently attached iOS and valid Android phones to
                        // connectedDevices before the import loop walks it.
                        await UpdateConnectedValidDeviceForSync();

                        if (this.connectedDevices.Any())
                        {
                            CurrentClaimDataSyncStep = ClaimDataSyncStep.Import;
                            string importedData = null;
                            // The first device whose import succeeds wins. A denied connection
                            // moves on to the next device, while a lost connection or missing data
                            // ends the loop with no valid device. If every device denies,
                            // syncStatus stays None, and the finally block adds NoDeviceFound.
                            foreach ( var device in this.connectedDevices.ToList())
                            {
                                try
                                {
                                    importedData = await this.ImportDataFromDevice(device);
                                    validDevice = device;
                                    syncStatus |= SyncStatus.ImportSuccess;
                                    break;
                                }
                                catch (UsbConnectionDeniedException ex)
                                {
                                    Log.LogError(ex);
                                }
                                catch (UsbConnectionLostException ex)
                                {
                                    Log.LogError(ex);
                                    validDevice = null;
                                    syncStatus |= SyncStatus.NoDeviceFound;
                                    break;
                                }
                                catch (NoDataFoundOnConnection ex)
                                {
                                    Log.LogError(ex);
                                    validDevice = null;
                                    syncStatus |= SyncStatus.NoDataFound;
                                    break;
                                }
                            }

                            // Merge and export happen only after a successful import. A failed
                            // export leaves ExportSuccess unset, which produces one of the
                            // ConnectionLost popups.
                            if(validDevice != null)
                            {
                                MergeImportedDataIntoProject(importedData);
                                NewlyClaimedDevicesCount = unclaimedDevices.Count(d => d.SerialNumberState != SerialNumberState.Unknown);
                                if (await this.ExportDataToDevice(validDevice))
                                {
                                    syncStatus |= SyncStatus.ExportSuccess;
                                }

                                DaldeVoUtilities.LogAppCenterEvent("BLEAP USB Sync");
                            }


                        }
                    }

                }
                catch (BleapException bleapEx)
                {
                    Log.LogError(bleapEx);

                    // For the two conflict codes, the user is asked whether to overwrite the
                    // phone's data. A Yes defers a second export to after this catch. Any other
                    // answer or code resets the lamps and shows the exception message, unless
                    // ShouldOverrideDataInDevice already marked it as logged.
                    if (ShouldOverrideDataInDevice(bleapEx))
                    {
                        overrideDataInDevice = true;
                    }
                    else
                    {
                        ResetDeviceStatusForLamps();
                        if (!bleapEx.HasBeenLogged)
                        {
                            MessageDialogService.ShowError(bleapEx.Message, false);
                        }

                        showPostsyncMsg = false; //In case of bleap exceptions we should be showing a popup with reason instead
                    }

                }
                catch (Exception ex)
                {
                    // A general failure keeps validDevice, so a device that was used is still
                    // disconnected in the finally block.
                    Log.LogError(ex);
                }

                // The overwrite export runs under its own busy indicator and uses whatever device
                // validDevice holds at this point. Its failures fall to the outer catch.
                if ( overrideDataInDevice)
                {
                    using (BusyAnimationIndicator.Instance)
                    {
                        if (await this.ExportDataToDevice(validDevice))
                        {
                            syncStatus |= SyncStatus.ExportSuccess;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex);
            }
            finally
            {
                // Only the device that was used gets disconnected. With no such device,
                // NoDeviceFound is added so that the popup reports it.
                if(validDevice != null)
                {
                    validDevice.Disconnect();
                }
                else
                {
                    syncStatus |= SyncStatus.NoDeviceFound;
                }
                // Clearing the flag and then raising CanExecuteChanged re-enables the sync command
                // when phones are still attached.
                this.isSyncInProgress = false;
                CurrentClaimDataSyncStep = ClaimDataSyncStep.Import;
                ((DelegateCommand<object>)this.SyncConfigurationDataCommand).RaiseCanExecuteChanged();
                ResetDeviceStatusForLamps();

                if (showPostsyncMsg)
                {
                    ShowPostSyncPopup(syncStatus);
                }

                // Reset only after the popup has been chosen, because ShowPostSyncPopup reads the
                // count.
                this.NewlyClaimedDevicesCount = 0;
            }
        }

        /// <summary>
        /// Asks whether to overwrite only for WrongHostIdOrSubnetID and WrongRoomID, each with its
        /// own localized question that includes BleapFileValue. Marking those exceptions as logged
        /// stops ProceedWithSync from showing a second error when the user declines. Returns true
        /// only on a Yes answer.
        /// </summary>
        private bool ShouldOverrideDataInDevice(BleapException ex)
        {
            var shouldOverrideData = false;
            var message = string.Empty;
            if (ex.BleapErrorCode == BleapBusinessRunErrorCode.WrongHostIdOrSubnetID)
            {
                message = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.HostIdConflictDetected, ex.BleapFileValue);
                ex.HasBeenLogged = true;
            }
            else if (ex.BleapErrorCode == BleapBusinessRunErrorCode.WrongRoomID)
            {
                message = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.BleapCommandFileDataAlreadyExists, ex.BleapFileValue);
                ex.HasBeenLogged = true;
            }
            else
            {
                ex.HasBeenLogged = false; //So that further down stream it will be logged with a different error message.
            }

            if (!string.IsNullOrWhiteSpace(message) && this.MessageDialogService.ShowYesNo(message, CustomDialogIcons.Warning) == CustomDialogResults.Yes)
            {
                shouldOverrideData = true;
            }

            return shouldOverrideData;
        }

        /// <summary>
        /// Precedence is NoDataFound, then NoDeviceFound, then ImportSuccess, which splits by
        /// ExportSuccess and by NewlyClaimedDevicesCount. For example, ImportSuccess plus
        /// ExportSuccess with a count of 3 publishes ManualOrUSBFileTransferSuccessful and shows
        /// "SyncSuccessful".
        /// </summary>
        private void ShowPostSyncPopup(SyncStatus syncStatus)
        {
            // Any popup still open from an earlier sync is closed before a new one is created.
            this.ClosePopup();
            if ((syncStatus & SyncStatus.NoDataFound) == SyncStatus.NoDataFound)
            {
                this.MessageDialogService.ShowError(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.NoClaimedDataFoundInConnectedDeviceForSync), false);
            }
            else if ((syncStatus & SyncStatus.NoDeviceFound) == SyncStatus.NoDeviceFound)
            {
                this.popup = this.DialogService.CreatePopupForGivenContent(this.DynamicMessageContentResolver, "NoDeviceFoundForSync");
            }
            else if ((syncStatus & SyncStatus.ImportSuccess) == SyncStatus.ImportSuccess)
            {
                if ((syncStatus & SyncStatus.ExportSuccess) != SyncStatus.ExportSuccess)
                {
                    if (this.NewlyClaimedDevicesCount == 0)
                    {
                        this.popup = this.DialogService.CreatePopupForGivenContent(this.DynamicMessageContentResolver, "ConnectionLostWithNoNewlyClaimedDevice");
                    }
                    else
                    {
                        this.popup = this.DialogService.CreatePopupForGivenContent(this.DynamicMessageContentResolver, "ConnectionLostWithSomeNewlyClaimedDevice");
                    }
                }
                else
                {
                    if (this.NewlyClaimedDevicesCount == 0)
                    {
                        this.popup = this.DialogService.CreatePopupForGivenContent(this.DynamicMessageContentResolver, "SyncCompleteWithNoNewlyClaimedDevice");
                    }
                    else
                    {
                        UICommunicationEventArgs uIEvent = new UICommunicationEventArgs(QuantumResiUICommunicationType.ManualOrUSBFileTransferSuccessful);
                        this.EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(uIEvent);
                        this.popup = DialogService.CreatePopupForGivenContent(this.DynamicMessageContentResolver, "SyncSuccessful");
                    }
                }
            }
            else
            {
                this.MessageDialogService.ShowError(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.NoClaimDataFoundOrConnectionLost), false);
            }


            // The two error branches show message dialogs and leave popup null, so only the
            // dynamic-content branches reach this call.
            if (this.popup != null)
            {
                this.popup.ShowDialogPopup();
            }
        }

        /// <summary>
        /// Sends the project's current data to the phone, using the export connection string and
        /// the timeout for its device type. The bool result comes straight from IDevice.ExportData
        /// and is only logged here.
        /// </summary>
        private async Task<bool> ExportDataToDevice(IDevice validDevice)
        {
            CurrentClaimDataSyncStep = ClaimDataSyncStep.Export;

            var data = Singleton<ServiceLocator>.Instance.Get<IBleapDataConfigurator>().GetBleapData();
            Log.LogInformation("Bleap data export to device started.");


            var dataExportResult = await validDevice.ExportData(GetConnectionString(validDevice.DeviceType), data, this.GetConnectionTimout(validDevice.DeviceType));
            if (dataExportResult)
            {
                Log.LogInformation("Bleap data export to device is successful.");
            }
            else
            {
                Log.LogInformation("Bleap data export to device failed.");
            }

            return dataExportResult;
        }

        /// <summary>
        /// Blank imported data is only logged and skips the merge. In that case
        /// NewlyClaimedDevicesCount is still computed, but against a project the sync has not
        /// changed.
        /// </summary>
        private static void MergeImportedDataIntoProject(string importedData)
        {
            if (!string.IsNullOrWhiteSpace(importedData))
            {
                Log.LogInformation("Merge imported bleap data into project is started.");
                Singleton<ServiceLocator>.Instance.Get<IBleapDataConfigurator>().MergeData(importedData, false);
                Log.LogInformation("Merging imported bleap data into project is successful.");
                var configurator = Singleton<ServiceLocator>.Instance.Get<IBleapDataConfigurator>();
                // The configurator is fetched again after the merge so that the recently activated
                // devices and analytics it reports are logged.
                ActivateDevicesLogging.Instance.LogActivationActivity(configurator.GetRecentlyActivatedDevices(), configurator.GetActivatableObjectAnalytics());
            }
            else
            {
                Log.LogInformation("Bleap data imported data from App is empty.");
            }
        }

        /// <summary>
        /// Uses the import connection string, which for Android is the import path. Connection and
        /// no-data exceptions propagate to the loop in ProceedWithSync.
        /// </summary>
        private async Task<string> ImportDataFromDevice(IDevice device)
        {
            Log.LogInformation("Bleap data import from device - {DeviceName} started", device.GetName());
            var importedData = await device.ImportData(this.GetConnectionString(device.DeviceType, false),
                                                 this.GetConnectionTimout(device.DeviceType));
            Log.LogInformation("Bleap data import from device is successful.");
            return importedData;
        }

        /// <summary>
        /// Devices already in connectedDevices keep their place. New iOS devices are appended first
        /// and new valid Android devices after them, which fixes the order the import loop tries
        /// them in. Nothing happens once the manager has been disposed.
        /// </summary>
        private async Task UpdateConnectedValidDeviceForSync()
        {
            if (this.usbDeviceManager != null)
            {
                var devices = this.usbDeviceManager.GetIosDevices();
                if (devices != null)
                {
                    foreach (var device in devices.Distinct())
                    {
                        if (!this.connectedDevices.Any(d => d.Equals(device)))
                        {
                            this.connectedDevices.Add(device);
                        }
                    }
                }

                // Android phones are validated with the Android export connection string, because
                // GetConnectionString defaults to export, and with the Android timeout.
                devices = await UtilityFunctions.RunAsync(this.usbDeviceManager.GetValidAndroidDevices(GetConnectionString(DeviceType.AndroidOS), GetConnectionTimout(DeviceType.AndroidOS)));
                if (devices != null)
                {
                    foreach (var device in devices.Distinct())
                    {
                        if (!this.connectedDevices.Any(d => d.Equals(device)))
                        {
                            this.connectedDevices.Add(device);
                        }
                    }
                }

                if(this.connectedDevices.Any())
                {
                    var devicesMsg = string.Join(", ", this.connectedDevices.Select(device => device.GetName()));
                    Log.LogInformation("Current connected devices are - {DeviceNames}", devicesMsg);
                }
            }
        }

        /// <summary>
        /// Registers the attach, detach and error callbacks, then enables sync if any USB device is
        /// attached. When none is found, it blocks the calling thread for 500 ms and queries once
        /// more.
        /// </summary>
        private  void CheckForConnectedUSBs()
        {
            this.usbDeviceManager.StartListeningForDeviceAttachment(this.OnUSBAttached, this.OnUSBDetached, this.HandleException);
            CanSync = this.usbDeviceManager.GetUsbAttachedDevices().Any();
            if (!CanSync)
            {
                Log.LogInformation("Retrying to find connection USB devices to enable sync button");
                Thread.Sleep(500);
                CanSync = this.usbDeviceManager.GetUsbAttachedDevices().Any();
            }
            
        }

        /// <summary>
        /// Any earlier entry equal to this device is removed first, so the device appears only
        /// once. It is re-added only outside a sync, while CanSync becomes true either way.
        /// </summary>
        internal void OnUSBAttached(IDevice device)
        {
            this.connectedDevices.RemoveAll(d => d.Equals(device));
            if (!this.isSyncInProgress)
            {
                this.connectedDevices.Add(device);
            }
            this.CanSync = true;
        }

        /// <summary>
        /// When the last known device leaves, the attached-device query, including its single
        /// retry, decides CanSync instead of the empty list alone.
        /// </summary>
        internal void OnUSBDetached(IDevice device)
        {
            this.connectedDevices.RemoveAll(d => d.Equals(device));
            this.CanSync = this.connectedDevices.Any();
                       
            if (!this.CanSync)
            {
                this.CheckForConnectedUSBs();
            }
        }

        /// <summary>
        /// The exception itself is neither logged nor shown. A fixed prerequisites message is
        /// queued on the Dispatcher instead.
        /// </summary>
        internal void HandleException(Exception ex)
        {
            this.Dispatcher.BeginInvoke(() =>
            {
                this.MessageDialogService.ShowError(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.CheckSyncPrerequisitesBeforeSync), false);
            });
        }

        /// <summary>
        /// AppleiOS always uses the iOS port, whatever the direction. Every other device type is
        /// treated as Android and uses the export path or the import path depending on export.
        /// </summary>
        private string GetConnectionString(DeviceType deviceType, bool export = true)
        {
            var connectionString = string.Empty;
            if (deviceType == DeviceType.AppleiOS)
            {
                connectionString = Singleton<GulliverConfigurationForBLEActivation>.Instance.BleIosPort;
            }
            else
            {
                if (export)
                {
                    connectionString = Singleton<GulliverConfigurationForBLEActivation>.Instance.BleAndroidExportPath;
                }
                else
                {
                    connectionString = Singleton<GulliverConfigurationForBLEActivation>.Instance.BleAndroidImportPath;
                }

            }

            return connectionString;
        }

        /// <summary>
        /// Every device type other than AppleiOS gets the Android timeout.
        /// </summary>
        private uint GetConnectionTimout(DeviceType deviceType)
        {
            uint connectionTimeOut = 0;
            if (deviceType == DeviceType.AppleiOS)
            {
                connectionTimeOut = Singleton<GulliverConfigurationForBLEActivation>.Instance.BleiOSConnectionTimeOut;
            }
            else
            {
                connectionTimeOut = Singleton<GulliverConfigurationForBLEActivation>.Instance.BleAndroidConnectionTimeOut;
            }

            return connectionTimeOut;
        }

        /// <summary>
        /// Stops the process-start watch, disposes the device manager and sets it to null, then
        /// drops known devices and closes any open popup.
        /// </summary>
        protected override void OnDispose()
        {
            UnregisterToProcessStartEvent();
            if (this.usbDeviceManager != null)
            {
                this.usbDeviceManager.Dispose();
                this.usbDeviceManager = null;
            }

            this.connectedDevices.Clear();
            this.ClosePopup();
        }

        /// <summary>
        /// Static logger shared by every instance, including static members such as
        /// MergeImportedDataIntoProject.
        /// </summary>
        private static ILogger<UsbFileTransferViewModel> Log => BelridorLogging<UsbFileTransferViewModel>.Log;
    }
}
