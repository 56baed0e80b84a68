/*
 * Runs a firmware upgrade wizard for wireless devices behind gateway processors, steering the flow
 * through one view state that also locks close and disables controls. Loading the view resets
 * processor and device status, captures the activated processors and devices, and starts a
 * background resync. Selecting devices and continuing first sends any processor systems that need
 * it to a separate processor wizard over the event messenger, then upgrades devices on a worker
 * task. A manual reset event and a per-job cancellation source make each new job cancel and wait
 * for the previous one, and results are tallied on the dispatcher by area.
 */
using Belridor.Gulliver.Infrastructure.Diagnostics;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.Infrastructure.FirmwareUpgrade;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.ModelViews.Utilities;
using Belridor.Gulliver.QuantumResi.Common.Wizard;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.QuantumResi.Common
{
    /// <summary>
    /// Keeps all wizard state in instance fields, so one instance serves repeated openings of the
    /// wizard. Initialize and OnPegasusDevicesFirmwareUpgradeViewLoaded reset that state. OnDispose
    /// tears down the wait handle that UpgradeDevices checks for null.
    /// </summary>
    [BelridorLogging]
    public class PegasusFirmwareUpgradeWizardViewModel : WizardViewModel
    {
        #region private fields
        /// <summary>
        /// Set on the worker task just before a resync or upgrade call and cleared when that call
        /// ends. ReSyncDeviceUpgrade and UpgradeDevices read it to decide whether to cancel the
        /// running job before starting another.
        /// </summary>
        private bool isUpgradeInProgress = false;
        /// <summary>
        /// Length of the countdown that follows a partial processor failure.
        /// OnProcessorUpgradeFailed counts RemainingTimeToWaitForUserInput down from this value
        /// once per timer tick and starts the device upgrade when it reaches zero.
        /// </summary>
        private const int TotalTimeToWaitForUserInput = 30;  // seconds
        private ProcessorFirmwareUpgradeStatus processorFirmwareUpgradeStatus;
        /// <summary>
        /// Backing field for the single state that drives page content, CanClose, IsEnabled, the
        /// status toggle and the enablement of the check and back commands.
        /// </summary>
        private PegasusFirmwareUpgradeViewState pegasusFirmwareUpgradeViewState;
        private bool isUpgradeStatusToggleButtonChecked;
        private bool canClose;
        private bool isEnabled;
        /// <summary>
        /// Signalled while no job runs. Each job resets it on its worker task and sets it again
        /// when it ends, so a caller's WaitOne waits for the previous job to finish. Initialize
        /// replaces it in the signalled state, and OnDispose disposes it and sets it to null.
        /// </summary>
        private EventWaitHandle upgradeInProgressWaitHandle = new ManualResetEvent(true);
        /// <summary>
        /// Seconds left in the partial-failure countdown. CancelUpgrade sets it to zero so the
        /// timer condition turns false without starting the device upgrade.
        /// </summary>
        private int remainingTimeToWaitForUserInput;
        /// <summary>
        /// True when the last finished job was a resync that the manager reported as
        /// UpgradeComplete, rather than an upgrade started from this wizard.
        /// </summary>
        private bool isResyncResult;
        /// <summary>
        /// Devices the next upgrade acts on and that completion tallies count. Selection changes,
        /// firmware query results and resync reassign the whole list rather than editing it.
        /// </summary>
        private List<IPegasusFirmwareUpgradableObject> devicesToUpgrade = new List<IPegasusFirmwareUpgradableObject>();
        /// <summary>
        /// Distinct processor systems of the considered processors that report
        /// IsAvailableForUpgrade. After a processor upgrade it is narrowed to the systems that
        /// still hold a failed processor.
        /// </summary>
        private List<ProcessorSystemModelView> processorSystemsThatNeedUpgrade = new List<ProcessorSystemModelView>();
        /// <summary>
        /// True only while the last firmware file download event reported InProgress. Moving to
        /// the next page and starting the upgrade are both blocked while it is set.
        /// </summary>
        private bool isDownloadingFirmwareFile;
        private int totalDevicesToUpgrade;
        private int failedDevicesCount;
        private int failedProcessorCount;
        private int successfullyUpgradedDevicesCount;
        private int validationTimedOutDeviceCount;
        /// <summary>
        /// Created fresh for each resync (on the worker task) or upgrade (on the calling thread).
        /// CancelDeviceUpgradeInProgress cancels it once, and checking IsCancellationRequested
        /// first makes a repeated cancel do nothing.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource;
        /// <summary>
        /// Filled on view load with the gateway processors that are activated and have activated
        /// devices. Every check, resync and processor lookup in this class works from this set.
        /// </summary>
        private IEnumerable<ProcessorModelView> activatedClearConnectProcessorsWithActivatedDevices = new List<ProcessorModelView>();
        /// <summary>
        /// Devices offered for selection and the source every devicesToUpgrade list is filtered
        /// from.
        /// </summary>
        private IEnumerable<IPegasusFirmwareUpgradableObject> activatedDevices = new List<IPegasusFirmwareUpgradableObject>();
        #endregion private fields

        #region Properties
        /// <summary>
        /// Expression-bodied, so every use reads the shared generic logger for this type again.
        /// </summary>
        private static ILogger<PegasusFirmwareUpgradeWizardViewModel> Log => BelridorLogging<PegasusFirmwareUpgradeWizardViewModel>.Log;

        /// <summary>
        /// Areas that contain failed devices. OnFirmwareUpgradeCompleted and Device_PropertyChanged
        /// add each area only once, and ResetProperties clears the collection.
        /// </summary>
        public ObservableCollection<DomainObjectModelViewBase> AreasWithFailedDevices { get; private set; }

        /// <summary>
        /// Areas holding devices whose validation timed out. Devices without an area ancestor are
        /// skipped.
        /// </summary>
        public ObservableCollection<DomainObjectModelViewBase> AreasWithNonValidatedDevices { get; private set; }

        /// <summary>
        /// Processor systems that still had a failed processor when a processor upgrade finished.
        /// Each completion appends to it, and only ResetProperties empties it.
        /// </summary>
        public ObservableList<ProcessorSystemModelView> ProcessorSystemsWithFailedProcessors { get; private set; }

        protected ProcessorSystemModelView selectedProcessorSystem;
        /// <summary>
        /// Set on view load to the project's first processor system, or to null when the project
        /// has none.
        /// </summary>
        public ProcessorSystemModelView SelectedProcessorSystem
        {
            get
            {
                return selectedProcessorSystem;
            }
            set
            {
                if (selectedProcessorSystem != value)
                {
                    selectedProcessorSystem = value;
                    RaisePropertyChangedEvent(nameof(SelectedProcessorSystem));
                }
            }
        }

        /// <summary>
        /// Outcome of the processor stage. It is UpgradeFailedForAll or UpgradeFailedForSome after
        /// failures, UpgradeSucceededForAll after success, RetryingUpgrade while RetryUpgrade runs,
        /// and Unknown after ResetProperties.
        /// </summary>
        public ProcessorFirmwareUpgradeStatus ProcessorFirmwareUpgradeStatus
        {
            get { return processorFirmwareUpgradeStatus; }
            set
            {
                if (processorFirmwareUpgradeStatus != value)
                {
                    processorFirmwareUpgradeStatus = value;
                    OnPropertyChanged("ProcessorFirmwareUpgradeStatus");
                }
            }
        }

        public PegasusFirmwareUpgradeViewState PegasusFirmwareUpgradeViewState
        {
            get { return pegasusFirmwareUpgradeViewState; }
            set
            {
                if (pegasusFirmwareUpgradeViewState != value)
                {
                    // Every state change unchecks the status toggle, so each new state starts with
                    // it off.
                    IsUpgradeStatusToggleButtonChecked = false;

                    pegasusFirmwareUpgradeViewState = value;
                    // Both commands' CanExecute results depend on the checking states, so they are
                    // re-queried here. CanClose and IsEnabled are recomputed only after the new
                    // value is stored, because both switch on this property.
                    RaiseCanExecuteChanged(CheckForFirmwareVersionCommand);
                    RaiseCanExecuteChanged(MovePreviousCommand);
                    OnPropertyChanged("PegasusFirmwareUpgradeViewState");
                    UpdateCanCloseProperty();
                    UpdateIsEnabledProperty();
                }
            }
        }

        /// <summary>
        /// Normally derived from the view state by UpdateCanCloseProperty.
        /// OnFirmwareQueryResultCompleted also forces it to true directly.
        /// </summary>
        public bool CanClose
        {
            get { return canClose; }
            set
            {
                if (canClose != value)
                {
                    canClose = value;
                    OnPropertyChanged("CanClose");
                }
            }
        }

        /// <summary>
        /// Derived from the view state by UpdateIsEnabledProperty.
        /// </summary>
        public bool IsEnabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled != value)
                {
                    isEnabled = value;
                    OnPropertyChanged("IsEnabled");
                }
            }
        }

        /// <summary>
        /// Set from devicesToUpgrade.Count by OnPegasusDeviceSelectionChanged and
        /// OnFirmwareQueryResultCompleted.
        /// </summary>
        public int TotalDevicesToUpgrade
        {
            get { return totalDevicesToUpgrade; }
            set
            {
                if (totalDevicesToUpgrade != value)
                {
                    totalDevicesToUpgrade = value;
                    OnPropertyChanged("TotalDevicesToUpgrade");
                }
            }
        }

        /// <summary>
        /// Reads through to the firmware file provider. FirmwareFileDevicePackage_PropertyChanged
        /// raises this property's change notification when the provider's flag changes.
        /// </summary>
        public bool IsDeviceFirmwarePackageUploaded => FirmwareFileProvider.Instance.IsDevicePackageUploaded;

        public bool IsUpgradeStatusToggleButtonChecked
        {
            get
            {
                return isUpgradeStatusToggleButtonChecked;
            }
            set
            {
                if (isUpgradeStatusToggleButtonChecked != value)
                {
                    isUpgradeStatusToggleButtonChecked = value;
                    OnPropertyChanged("IsUpgradeStatusToggleButtonChecked");
                }
            }
        }

        /// <summary>
        /// Number of processors that failed in the systems sent for upgrade. It is set when a
        /// processor upgrade completes and cleared by ResetProperties and
        /// UpgradeMoreOnSameProcessors.
        /// </summary>
        public int FailedProcessorCount
        {
            get
            {
                return failedProcessorCount;
            }
            set
            {
                if (failedProcessorCount != value)
                {
                    failedProcessorCount = value;
                    OnPropertyChanged("FailedProcessorCount");
                }
            }
        }

        /// <summary>
        /// Updated live by Device_PropertyChanged during an on-demand upgrade and recounted from
        /// devicesToUpgrade when the run completes.
        /// </summary>
        public int FailedDevicesCount
        {
            get
            {
                return failedDevicesCount;
            }
            set
            {
                if (failedDevicesCount != value)
                {
                    failedDevicesCount = value;
                    OnPropertyChanged("FailedDevicesCount");
                }
            }
        }

        /// <summary>
        /// Counted like FailedDevicesCount but with IsUpgradeSuccessful.
        /// UpgradeMoreOnSameProcessors leaves it unchanged.
        /// </summary>
        public int SuccessfullyUpgradedDevicesCount
        {
            get
            {
                return successfullyUpgradedDevicesCount;
            }
            set
            {
                if (successfullyUpgradedDevicesCount != value)
                {
                    successfullyUpgradedDevicesCount = value;
                    OnPropertyChanged("SuccessfullyUpgradedDevicesCount");
                }
            }
        }

        /// <summary>
        /// Set only when a run completes and cleared by the resets. Device_PropertyChanged does not
        /// update it live.
        /// </summary>
        public int ValidationTimedOutDeviceCount
        {
            get
            {
                return validationTimedOutDeviceCount;
            }
            set
            {
                if (validationTimedOutDeviceCount != value)
                {
                    validationTimedOutDeviceCount = value;
                    OnPropertyChanged(nameof(ValidationTimedOutDeviceCount));
                }
            }
        }

        /// <summary>
        /// Drives both the countdown display and the timer: the timer condition reads it, and the
        /// tick action decrements it.
        /// </summary>
        public int RemainingTimeToWaitForUserInput
        {
            get { return remainingTimeToWaitForUserInput; }
            set
            {
                if (remainingTimeToWaitForUserInput != value)
                {
                    remainingTimeToWaitForUserInput = value;
                    OnPropertyChanged("RemainingTimeToWaitForUserInput");
                }
            }
        }

        /// <summary>
        /// Reads through to the update manager singleton. OnPegasusDeviceSelectionChanged sets the
        /// estimate from the selected devices, and PegasusDeviceUpdateManager_PropertyChanged
        /// raises this property's change when the manager's value changes.
        /// </summary>
        public double EstimatedTimeRemaining => Singleton<LeapDeviceUpdateManager>.Instance.EstimatedTimeRemainingInSeconds;

        public bool IsResyncResult
        {
            get { return isResyncResult; }
            set
            {
                if (isResyncResult != value)
                {
                    isResyncResult = value;
                    OnPropertyChanged("IsResyncResult");
                }
            }
        }

        /// <summary>
        /// All assigned in ConfigureCommands. Only this command and CheckForFirmwareVersionCommand
        /// get a CanExecute predicate there, so only these two are re-queried through
        /// RaiseCanExecuteChanged.
        /// </summary>
        public ICommand UpgradePegasusFirmwareCommand { get; private set; }
        public ICommand ContinueWithUpgradeCommand { get; private set; }
        public ICommand CancelUpgradeCommand { get; private set; }
        public ICommand CancelFirmwareReadQueryCommand { get; private set; }
        public ICommand RetryUpgradeCommand { get; private set; }
        public ICommand CheckForFirmwareVersionCommand { get; private set; }
        public ICommand FinishUpgradeCommand { get; private set; } 
        public ICommand ShowHideUpgradeStatusCommand { get; private set; }
        public ICommand UpgradeMoreOnSameProcessorsCommand { get; private set; }
        #endregion Properties

        #region override methods
        /// <summary>
        /// Recreates the wait handle and the result collections, then subscribes to the update
        /// manager and the firmware file provider so their property changes reach this view model.
        /// ResetProperties and the completion methods use these collections, so this must run
        /// before the view is loaded.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            isUpgradeInProgress = false;
            // Created signalled so the first job's WaitOne returns at once. A handle created
            // unsignalled would make that first wait last until some job set it.
            upgradeInProgressWaitHandle = new ManualResetEvent(true);

            AreasWithFailedDevices = new ObservableCollection<DomainObjectModelViewBase>();
            AreasWithNonValidatedDevices = new ObservableCollection<DomainObjectModelViewBase>();
            ProcessorSystemsWithFailedProcessors = new ObservableList<ProcessorSystemModelView>();
            AddPropertyChangeListener(Singleton<LeapDeviceUpdateManager>.Instance, PegasusDeviceUpdateManager_PropertyChanged);
            AddPropertyChangeListener(FirmwareFileProvider.Instance, FirmwareFileDevicePackage_PropertyChanged);
        }

        /// <summary>
        /// Wires each command to its handler. The upgrade and check commands take predicates that
        /// depend on the download flag, the device list and the view state.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            this.UpgradePegasusFirmwareCommand = new DelegateCommand<Object>(this.UpgradePegasusFirmware, this.CanUpgradePegasusFirmware);
            this.ContinueWithUpgradeCommand = new DelegateCommand<Object>(this.ContinueWithUpgrade);
            this.CancelUpgradeCommand = new DelegateCommand<Object>(this.CancelUpgrade);
            this.CancelFirmwareReadQueryCommand = new DelegateCommand<Object>(this.CancelFirmwareReadQuery);
            this.RetryUpgradeCommand = new DelegateCommand<Object>(this.RetryUpgrade);
            this.ShowHideUpgradeStatusCommand = new DelegateCommand<Object>(this.ShowHideUpgradeStatus);
            this.CheckForFirmwareVersionCommand = new DelegateCommand<Object>(CheckForFirmwareVersion, CanExecuteCheckForFirmwareVersionCommand);
            this.UpgradeMoreOnSameProcessorsCommand = new DelegateCommand<Object>(UpgradeMoreOnSameProcessors);
        }

        /// <summary>
        /// When a device firmware package has been uploaded, this refreshes each selected processor
        /// first and may stop early, either to upgrade processors or to report that none can be
        /// upgraded. Otherwise it publishes the device firmware query request.
        /// </summary>
        private void CheckForFirmwareVersion(object obj)
        {
            if (IsDeviceFirmwarePackageUploaded)
            {
                // Selection is stored per UI context, so a processor counts only if it has an
                // entry for the processor-selection context and that entry is true. The query is
                // deferred and is enumerated again by each later use.
                var selectedProcessors = activatedClearConnectProcessorsWithActivatedDevices.Where(proc => proc.IsSelected.ContainsContext(QuantumResiUIContext.PegasusFirmwareUpgradeProcessorSelection)
                                        && proc.IsSelected[QuantumResiUIContext.PegasusFirmwareUpgradeProcessorSelection]);

                selectedProcessors.ForEach(proc =>
                {
                    // Each call gets an empty device list, the literal 3 and a new cancellation
                    // source that is not kept anywhere, so nothing in this class can cancel this
                    // refresh.
                    Singleton<LeapDeviceUpdateManager>.Instance.RefreshDeviceFirmwarePackageAndFirmwareVersion(proc, new List<IPegasusFirmwareUpgradableObject>(), 3, new CancellationTokenSource());
                    proc.UpdateFirmwareStatusIfDevicePackageUploded();
                });

                // Uses the processors' status as the refresh loop above left it.
                SetProcessorSystemsThatNeedUpgrade(selectedProcessors);

                // True when some selected processor has CheckNotRequired status and is Responding.
                // If no processor system needs an upgrade and this is false, the flow stops in a
                // not-available state instead of querying devices.
                bool isAnyProcRVD = selectedProcessors.Any(proc => proc.FirmwareUpgradeProgressStatus.Status == ProcessorFirmwareStatus.CheckNotRequired && proc.ProcessorResponseState == DeviceResponseStateEnum.Responding);
                if (processorSystemsThatNeedUpgrade.Any())
                {
                    // Shows the processor warning and opens the processor wizard with the list of
                    // systems. This wizard picks up the result in
                    // OnProcessorFirmwareUpgradeCompleted when the
                    // ProcessorFirmwareUpgradeCompleted event arrives.
                    PegasusFirmwareUpgradeViewState = PegasusFirmwareUpgradeViewState.ProcessorUpgradeNeededWarning;
                    EventMessenger.PublishUICommunicationEvent(new UICommunicationEventArgs(UIContext,
                      QuantumResiUICommunicationType.OpenProcessorFirmwareUpgradeWizard, processorSystemsThatNeedUpgrade));
                    return;
                }

                if (!isAnyProcRVD)
                {
                    PegasusFirmwareUpgradeViewState = PegasusFirmwareUpgradeViewState.ProcessorsNotAvailableForFirmwareUpgrade;
                    return;
                }
            }

            // Reached when no package is uploaded, or when a package is uploaded, no processor
            // system needs an upgrade and some processor is responding without needing a check.
            var args = new UICommunicationEventArgs(UIContext, QuantumResiUICommunicationType.CheckForPegasusDeviceFirmware);
            EventMessenger.PublishUICommunicationEvent(args);
        }

        /// <summary>
        /// Clears the processor, failed and unvalidated counts, returns to page index 1 and asks
        /// for a fresh firmware version read. The area collections, the failed-system list and the
        /// success count are left as they are.
        /// </summary>
        private void UpgradeMoreOnSameProcessors(object obj)
        {
            FailedProcessorCount = 0;
            FailedDevicesCount = 0;
            ValidationTimedOutDeviceCount = 0;
            CurrentPageIndex = 1;
            UICommunicationEventArgs uICommunicationEventArgs = new UICommunicationEventArgs(UIContext,
                                    QuantumResiUICommunicationType.RefreshPegasusFirmwareVersion);
            EventMessenger.PublishUICommunicationEvent(uICommunicationEventArgs);
        }

        /// <summary>
        /// The filters run before the handlers, so handlers can cast args.Data directly. Download
        /// events pass only with a DownloadStatus payload, and view-state events pass only with a
        /// view-state payload from the two listed contexts.
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();

            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnPegasusDevicesFirmwareUpgradeViewLoaded,
                QuantumResiUICommunicationType.OpenPegasusDevicesFirmwareUpgradeView);

            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnPegasusDeviceSelectionChanged,
                QuantumResiUICommunicationType.PegasusDeviceFirmwareUpgradeSelectionChanged,
                args => args.UIContext == QuantumResiUIContext.PegasusFirmwareUpgradeDeviceSelection);

            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnProcessorFirmwareUpgradeCompleted,
                QuantumResiUICommunicationType.ProcessorFirmwareUpgradeCompleted);

            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnFirmwareFileDownloadStatusChanged,
                QuantumResiUICommunicationType.FirmwareFileDownloadEvent,
                args => args.Data is DownloadStatus);

            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnFirmwareQueryResultCompleted,
                QuantumResiUICommunicationType.FirmwareQueryResult,
                args => args.UIContext == QuantumResiUIContext.PegasusFirmwareUpgradeProcessorSelection);

            SubscribeToUICommunicationEvent<UICommunicationEvent>(RaiseCanCheckForPegasusFirmwareVersion,
                QuantumResiUICommunicationType.RaiseCanCheckForPegasusFirmwareVersion);

            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnPegasusFirmwareUpgradeViewStateChanged,
                QuantumResiUICommunicationType.FirmwareUpgradeViewStateChanged,
                args => (args.UIContext == QuantumResiUIContext.FirmwareUpgrade
                || args.UIContext == QuantumResiUIContext.PegasusFirmwareUpgradeProcessorSelection)
                && args.Data is PegasusFirmwareUpgradeViewState);

            // Any modal dialog clear raises this event, and the handler acts only when the payload
            // is this wizard's context.
            SubscribeToUICommunicationEvent<ModalDialogOpenClose>(OnPegasusFirmwareUpgradeWizardViewClosed,
                UICommunicationType.ClearModalDialog);
        }

        /// <summary>
        /// If the wizard closes during a device upgrade, shows a warning first. In every case it
        /// then cancels any running job without changing the view state and resets the firmware
        /// file provider. Each step has its own try block, so an exception in the cancel still lets
        /// the provider reset.
        /// </summary>
        private void OnPegasusFirmwareUpgradeWizardViewClosed(UICommunicationEventArgs obj)
        {
            if (obj.Data == null || !obj.Data.Equals(QuantumResiUIContext.PegasusFirmwareUpgradeWizardView))
            {
                return;
            }

            if (isUpgradeInProgress && PegasusFirmwareUpgradeViewState == PegasusFirmwareUpgradeViewState.UpgradingDevices)
            {
                MessageDialogService.ShowWarning(VisualIdManager.GetManager().GetString(I18NStringKey.PegasusFirmwareUpgradeErrorCloseWizardDuringUpgradeProcess),
                       hideCloseButton: false);
                EventMessenger.PublishUICommunicationEvent(new UICommunicationEventArgs(UICommunicationType.ClearModalDialog));
            }

            try
            {
                // Passing false keeps the current view state. Passing true would switch it to
                // CancellingUpgrade.
                CancelDeviceUpgradeInProgress(false);
            }
            catch (Exception ex)
            {
                Log.LogError(ex);
            }

            try
            {
                FirmwareFileProvider.Instance.ResetProperties();
            }
            catch (Exception ex)
            {
                Log.LogError(ex);
            }
        }

        /// <summary>
        /// Lets other views ask this wizard to re-query the check command, for example after the
        /// processor selection changes.
        /// </summary>
        private void RaiseCanCheckForPegasusFirmwareVersion(UICommunicationEventArgs args)
        {
            RaiseCanExecuteChanged(CheckForFirmwareVersionCommand);
        }

        /// <summary>
        /// Disabled while a processor-response check or a device-version check is running.
        /// Otherwise enabled when any processor in any of the project's processor systems is
        /// selected in the processor-selection context, not only processors in the activated
        /// gateway list.
        /// </summary>
        bool CanExecuteCheckForFirmwareVersionCommand(object arg)
        {
            if (PegasusFirmwareUpgradeViewState != PegasusFirmwareUpgradeViewState.CheckingProcessorResponseState
                && PegasusFirmwareUpgradeViewState != PegasusFirmwareUpgradeViewState.CheckingDeviceFirmwareVersion)
            {
                return ProjectModelView.GetInstance.DomainModelView.AllProcessorSystemModelViewCollection.Any(
                    processorSystem => processorSystem.ProcessorModelViewCollection.Any(proc => proc.IsSelected.ContainsContext(QuantumResiUIContext.PegasusFirmwareUpgradeProcessorSelection)
                        && proc.IsSelected[QuantumResiUIContext.PegasusFirmwareUpgradeProcessorSelection]));
            }

            return false;
        }

        /// <summary>
        /// The same checking states block going back, on top of the base wizard's own rule.
        /// </summary>
        protected override bool CanMoveToPreviousPage(object sender)
        {
            return PegasusFirmwareUpgradeViewState != PegasusFirmwareUpgradeViewState.CheckingProcessorResponseState
                && PegasusFirmwareUpgradeViewState != PegasusFirmwareUpgradeViewState.CheckingDeviceFirmwareVersion
                && base.CanMoveToPreviousPage(sender);
        }

        /// <summary>
        /// Advances one page when allowed, then rebuilds devicesToUpgrade from the activated
        /// devices whose status is UpgradeRequired, replacing any earlier selection. CanClose is
        /// forced to true even when the page did not advance.
        /// </summary>
        private void OnFirmwareQueryResultCompleted(UICommunicationEventArgs obj)
        {
            if (MoveNextCommand.CanExecute(null))
            {
                MoveNextCommand.Execute(null);
            }

            CanClose = true;
            devicesToUpgrade = activatedDevices.Where(device => device.DeviceFirmwareStatus == DeviceFirmwareStatusEnum.UpgradeRequired).ToList();
            TotalDevicesToUpgrade = devicesToUpgrade.Count;

        }

        /// <summary>
        /// The subscription filter guarantees the payload type, so this cast cannot fail here.
        /// </summary>
        private void OnPegasusFirmwareUpgradeViewStateChanged(UICommunicationEventArgs args)
        {
            PegasusFirmwareUpgradeViewState = (PegasusFirmwareUpgradeViewState)args.Data;
        }

        /// <summary>
        /// Resetting to Unknown before the page change clears any warning or result state. Because
        /// Unknown falls to the default branch of both switches, close is unlocked and controls are
        /// enabled on the new page.
        /// </summary>
        protected override void MoveToNextPage(object parameter)
        {
            PegasusFirmwareUpgradeViewState = PegasusFirmwareUpgradeViewState.Unknown;
            base.MoveToNextPage(parameter);
        }

        protected override void MoveToPreviousPage(object parameter)
        {
            PegasusFirmwareUpgradeViewState = PegasusFirmwareUpgradeViewState.Unknown;
            base.MoveToPreviousPage(parameter);
        }

        /// <summary>
        /// Returns to the first page before closing, so a reopened wizard starts there.
        /// </summary>
        protected override void Finish(object parameter)
        {
            base.Finish(parameter);
            CurrentPageIndex = 0;
            ClosePopupView(QuantumResiUIContext.PegasusFirmwareUpgradeWizardView);
        }

        /// <summary>
        /// Blocked while a firmware file download is running.
        /// </summary>
        protected override bool CanMoveToNextPage(object sender)
        {
            return isDownloadingFirmwareFile == false && base.CanMoveToNextPage(sender);
        }

        #endregion override methods

        #region command methods
        private void ShowHideUpgradeStatus(object parameter)
        {
            IsUpgradeStatusToggleButtonChecked = !IsUpgradeStatusToggleButtonChecked;
        }

        /// <summary>
        /// Any status other than InProgress clears the flag and unblocks navigation.
        /// </summary>
        private void OnFirmwareFileDownloadStatusChanged(UICommunicationEventArgs args)
        {
            var downloadStatus = (DownloadStatus)args.Data;

            isDownloadingFirmwareFile = downloadStatus == DownloadStatus.InProgress;
            RaiseCanExecuteChanged(MoveNextCommand);
        }

        /// <summary>
        /// Resets every gateway processor and its assigned devices to Unknown, including processors
        /// that are not activated. It then captures the activated subset, resets the update manager
        /// and this view model's results, returns to the first page and starts a resync.
        /// </summary>
        private void OnPegasusDevicesFirmwareUpgradeViewLoaded(UICommunicationEventArgs args)
        {
            // Deferred query: the ForEach below and the ToList further down each enumerate the
            // project's processor systems again.
            var clearConnectProcs = ProjectModelView.GetInstance.DomainModelView.AllProcessorSystemModelViewCollection
                                    .SelectMany(procSystem => procSystem.ProcessorModelViewCollection)
                                    .Where(proc => proc.EnclosureDeviceType.IsClearConnectGateway());

            clearConnectProcs.ForEach(proc =>
            {
                proc.ProcessorResponseState = DeviceResponseStateEnum.Unknown;
                // A null progress status is later treated as not failed by
                // OnProcessorFirmwareUpgradeCompleted.
                proc.FirmwareUpgradeProgressStatus = null;

                proc.GetAssignedPegasusDevices().ForEach(device =>
                 {
                     device.DeviceResponseState = DeviceResponseStateEnum.Unknown;
                     device.DeviceFirmwareStatus = DeviceFirmwareStatusEnum.Unknown;
                     device.DeviceFirmwareUpgradeType = DeviceFirmwareUpgradeType.None;
                     device.DeviceExternalFirmwareUpgradeType = null;
                 });
            });

            SelectedProcessorSystem = ProjectModelView.GetInstance.DomainModelView.AllProcessorSystemModelViewCollection.FirstOrDefault();

            // Materialised, so the set stays fixed for this wizard session even if the project's
            // processors change.
            activatedClearConnectProcessorsWithActivatedDevices = clearConnectProcs
                                                                    .Where(proc => proc.IsActivatedClearConnectProcessorWithActivatedDevices()).ToList();

            // Not materialised, so every enumeration calls GetAssignedActivatedPegasusDevices
            // again on each processor in the fixed list.
            activatedDevices = activatedClearConnectProcessorsWithActivatedDevices.SelectMany(proc => proc.GetAssignedActivatedPegasusDevices());

            // ResetProperties clears collections that Initialize creates, and the resync that
            // follows immediately sets RefreshingStatus and may cancel and wait for a running job.
            Singleton<LeapDeviceUpdateManager>.Instance.ResetProperties();
            CurrentPageIndex = 0;
            ResetProperties();
            ReSyncDeviceUpgrade();
        }

        /// <summary>
        /// Keeps only the activated devices that are context-aware and selected in the
        /// device-selection context. A device without that interface never enters the list. It then
        /// sets the manager's time estimate from the list and re-queries the upgrade command.
        /// </summary>
        private void OnPegasusDeviceSelectionChanged(UICommunicationEventArgs args)
        {
            devicesToUpgrade = activatedDevices.Where(device => device is IContextAware deviceContext
                                                      && deviceContext.IsSelected.ContainsContext(QuantumResiUIContext.PegasusFirmwareUpgradeDeviceSelection)
                                                      && deviceContext.IsSelected[QuantumResiUIContext.PegasusFirmwareUpgradeDeviceSelection]).ToList();
            TotalDevicesToUpgrade = devicesToUpgrade.Count;
            Singleton<LeapDeviceUpdateManager>.Instance.EstimatedTimeRemainingInSeconds = Singleton<LeapDeviceUpdateManager>.Instance.GetEstimatedTimeForUpload(devicesToUpgrade);
            RaiseCanExecuteChanged(UpgradePegasusFirmwareCommand);
        }

        /// <summary>
        /// Does not start anything. It only shows the busy warning, and ContinueWithUpgrade
        /// proceeds from that state.
        /// </summary>
        private void UpgradePegasusFirmware(object parameter)
        {
            PegasusFirmwareUpgradeViewState = PegasusFirmwareUpgradeViewState.SystemBusyWarning;
        }

        private bool CanUpgradePegasusFirmware(object parameter)
        {
            // False for an empty or null device list, and false while a download is running.
            return isDownloadingFirmwareFile == false && devicesToUpgrade != null && devicesToUpgrade.Any();
        }

        /// <summary>
        /// The same Continue command answers two prompts. From the busy warning it checks
        /// processors, and from the processor warning it starts the processor upgrade. In any other
        /// state it does nothing.
        /// </summary>
        private void ContinueWithUpgrade(object parameter)
        {
            if (PegasusFirmwareUpgradeViewState == PegasusFirmwareUpgradeViewState.SystemBusyWarning)
            {
                CheckIfProcessorsNeedUpgradeOrProceedWithUpgrade();
            }
            else if (PegasusFirmwareUpgradeViewState == PegasusFirmwareUpgradeViewState.ProcessorUpgradeNeededWarning)
            {
                UpgradeProcessors();
            }
        }

        /// <summary>
        /// Only publishes the start request. The outcome comes back through
        /// OnProcessorFirmwareUpgradeCompleted.
        /// </summary>
        private void UpgradeProcessors()
        {
            PegasusFirmwareUpgradeViewState = PegasusFirmwareUpgradeViewState.UpgradingProcessors;
            var args = new UICommunicationEventArgs(UIContext, QuantumResiUICommunicationType.StartProcessorFirmwareUpgrade);
            EventMessenger.PublishUICommunicationEvent(args);
        }

        /// <summary>
        /// Considers only processors that own at least one device in devicesToUpgrade. Example:
        /// with processor A owning devices 1 and 2, processor B owning device 3, and only device 1
        /// selected, only A's system can raise the processor warning.
        /// </summary>
        private void CheckIfProcessorsNeedUpgradeOrProceedWithUpgrade()
        {
            var allSelectedProcessors = activatedClearConnectProcessorsWithActivatedDevices.Where(proc => proc.GetAssignedActivatedPegasusDevices()
                                                                                                    .Any(device => devicesToUpgrade.Contains(device)));
            SetProcessorSystemsThatNeedUpgrade(allSelectedProcessors);
            
            if (processorSystemsThatNeedUpgrade.Any())
            {
                PegasusFirmwareUpgradeViewState = PegasusFirmwareUpgradeViewState.ProcessorUpgradeNeededWarning;
                EventMessenger.PublishUICommunicationEvent(new UICommunicationEventArgs(UIContext,
                    QuantumResiUICommunicationType.OpenProcessorFirmwareUpgradeWizard, processorSystemsThatNeedUpgrade));
            }
            else
            {
                UpgradeDevices();
            }
        }

        /// <summary>
        /// Looks only at processors inside the systems sent for upgrade, and a null progress status
        /// counts as not failed. Example: two systems with three processors in total, one of which
        /// failed, give FailedProcessorCount 1, and the list is narrowed to that processor's
        /// system.
        /// </summary>
        private void OnProcessorFirmwareUpgradeCompleted(UICommunicationEventArgs obj)
        {
            var unSuccesfulProcessors = processorSystemsThatNeedUpgrade.SelectMany(procSystem => procSystem.ProcessorModelViewCollection)
                                                                .Where(proc => proc.FirmwareUpgradeProgressStatus != null 
                                                                        && proc.FirmwareUpgradeProgressStatus.Status == ProcessorFirmwareStatus.UpgradeFailed);

            FailedProcessorCount = unSuccesfulProcessors.Count();
            // Replaces the list of systems to upgrade with only those that still hold a failed
            // processor, without duplicates. OnProcessorUpgradeFailed then counts processors
            // within this narrowed list.
            processorSystemsThatNeedUpgrade = unSuccesfulProcessors.Select(processor => processor.AssignedProcessorSystemModelView).Distinct().ToList();
            ProcessorSystemsWithFailedProcessors.AddRange(processorSystemsThatNeedUpgrade);

            if (FailedProcessorCount > 0)
            {
                OnProcessorUpgradeFailed();
            }
            else
            {
                OnProcessorUpgradeSucceeded();
            }
        }

        /// <summary>
        /// Compares the processors in the narrowed systems with the failed count. Example: narrowed
        /// systems holding 4 processors with 4 failed give UpgradeFailedForAll and no timer.
        /// Narrowed systems holding 4 processors with 1 failed start a countdown from 30 and give
        /// UpgradeFailedForSome.
        /// </summary>
        private void OnProcessorUpgradeFailed()
        {
            PegasusFirmwareUpgradeViewState = PegasusFirmwareUpgradeViewState.ProcessorUpgradeFailedWarning;

            if (processorSystemsThatNeedUpgrade.SelectMany(procSystem => procSystem.ProcessorModelViewCollection).Count() == FailedProcessorCount)
            {
                ProcessorFirmwareUpgradeStatus = ProcessorFirmwareUpgradeStatus.UpgradeFailedForAll;
            }
            else
            {
                RemainingTimeToWaitForUserInput = TotalTimeToWaitForUserInput;
                // The condition is true while seconds remain. The tick decrements the counter and
                // starts the device upgrade only when it reaches exactly zero, so if a tick runs
                // after CancelUpgrade has set zero, the counter becomes -1 and nothing starts.
                Func<bool> checkTimerInitializedCondition = () =>
                {
                    return RemainingTimeToWaitForUserInput > 0;
                };

                Action doSomethingWhenTimerFinished = () =>
                {
                    if (--RemainingTimeToWaitForUserInput == 0)
                    {
                        UpgradeDevices();
                    }
                };

                TimerUtility.InitializeTimer(doSomethingWhenTimerFinished, checkTimerInitializedCondition);
                ProcessorFirmwareUpgradeStatus = ProcessorFirmwareUpgradeStatus.UpgradeFailedForSome;
            }
        }

        /// <summary>
        /// With a device package uploaded, publishes the device firmware query again instead of
        /// upgrading; the query result then rebuilds devicesToUpgrade. Without a package, upgrades
        /// the current devicesToUpgrade directly.
        /// </summary>
        private void OnProcessorUpgradeSucceeded()
        {
            ProcessorFirmwareUpgradeStatus = ProcessorFirmwareUpgradeStatus.UpgradeSucceededForAll;

            if (IsDeviceFirmwarePackageUploaded)
            {
                var args = new UICommunicationEventArgs(UIContext, QuantumResiUICommunicationType.CheckForPegasusDeviceFirmware);
                EventMessenger.PublishUICommunicationEvent(args);
            }
            else
            {
                UpgradeDevices();
            }
        }

        /// <summary>
        /// During a device upgrade, flags the manager and cancels the token while showing the
        /// cancelling state. Otherwise it dismisses the current prompt back to Unknown, first
        /// zeroing the countdown when the partial-failure timer is running.
        /// </summary>
        private void CancelUpgrade(object parameter)
        {
            if (PegasusFirmwareUpgradeViewState == PegasusFirmwareUpgradeViewState.UpgradingDevices)
            {
                Singleton<LeapDeviceUpdateManager>.Instance.IsCancellationRequested = true;
                CancelDeviceUpgradeInProgress(true);
            }
            else
            {
                if (PegasusFirmwareUpgradeViewState == PegasusFirmwareUpgradeViewState.ProcessorUpgradeFailedWarning &&
                    ProcessorFirmwareUpgradeStatus == ProcessorFirmwareUpgradeStatus.UpgradeFailedForSome)
                {
                    RemainingTimeToWaitForUserInput = 0;
                }

                PegasusFirmwareUpgradeViewState = PegasusFirmwareUpgradeViewState.Unknown;
            }
        }

        /// <summary>
        /// Only publishes the cancel request. The query's owner decides what happens to the running
        /// read.
        /// </summary>
        private void CancelFirmwareReadQuery(object parameter)
        {
            EventMessenger.PublishUICommunicationEvent(new UICommunicationEventArgs(UIContext, QuantumResiUICommunicationType.CancelFirmwareReadQuery));
        }

        /// <summary>
        /// Marks the status as retrying, then reuses the processor upgrade path. The counts and the
        /// failed-system list are not reset here.
        /// </summary>
        private void RetryUpgrade(object parameter)
        {
            ProcessorFirmwareUpgradeStatus = ProcessorFirmwareUpgradeStatus.RetryingUpgrade;
            UpgradeProcessors();
        }

        /// <summary>
        /// Cancels the device upgrade or resync that is in progress.
        /// </summary>
        /// <param name="showStateOnUI">Whether the cancelling state is shown on the UI.</param>
        private void CancelDeviceUpgradeInProgress(bool showStateOnUI)
        {
            // Does nothing when no job has started or the token is already cancelled, so repeated
            // cancels do not re-enter the cancelling state.
            if (cancellationTokenSource != null && !cancellationTokenSource.IsCancellationRequested)
            {
                if (showStateOnUI)
                {
                    PegasusFirmwareUpgradeViewState = PegasusFirmwareUpgradeViewState.CancellingUpgrade;
                }
                // Cancelling only signals the token. The job's finally block later sets the wait
                // handle and runs the completion step on the dispatcher.
                cancellationTokenSource.Cancel();
            }
        }

        /// <summary>
        /// Shows RefreshingStatus and cancels and waits for any running job. It then resets every
        /// activated device's status and listens to each device while the manager resyncs all
        /// activated processors on a worker task.
        /// </summary>
        private void ReSyncDeviceUpgrade()
        {
            PegasusFirmwareUpgradeViewState = PegasusFirmwareUpgradeViewState.RefreshingStatus;

            if (isUpgradeInProgress)
            {
                CancelDeviceUpgradeInProgress(false);
            }
            // Waits on the calling thread until the previous job's handle is set.
            upgradeInProgressWaitHandle.WaitOne();
            Log.LogInformation($"Pegasus Firmware Upgrade | class: {nameof(PegasusFirmwareUpgradeWizardViewModel)} | method: {nameof(ReSyncDeviceUpgrade)} started");
            // The resync covers every activated device, so completion tallies count all of them,
            // not just a user selection.
            devicesToUpgrade = activatedDevices.ToList();

            devicesToUpgrade.ForEach(device =>
            {
                device.DeviceFirmwareStatus = DeviceFirmwareStatusEnum.Unknown;
                device.DeviceFirmwareUpgradeType = DeviceFirmwareUpgradeType.None;
                // Removing before adding keeps repeated runs from attaching the handler to the
                // same device more than once.
                RemovePropertyChangeListener(device, Device_PropertyChanged);
                AddPropertyChangeListener(device, Device_PropertyChanged);
            });

            Task.Run(() =>
            {
                try
                {
                    Singleton<LeapDeviceUpdateManager>.Instance.IsCancellationRequested = false;
                    // A new token source per job means a cancel aimed at an earlier job does not
                    // reach this one.
                    cancellationTokenSource = new CancellationTokenSource();
                    isUpgradeInProgress = true;
                    upgradeInProgressWaitHandle.Reset();
                    Singleton<LeapDeviceUpdateManager>.Instance.ReSyncDeviceUpgrade(activatedClearConnectProcessorsWithActivatedDevices, cancellationTokenSource);
                }
                catch (Exception ex)
                {
                    Log.LogError(ex);
                }
                finally
                {
                    // Detaches the handlers and queues the completion step to the dispatcher
                    // before setting the handle. A waiting caller can therefore resume before
                    // OnResyncDeviceUpgradeCompleted has run.
                    devicesToUpgrade.ForEach(device =>
                    {
                        RemovePropertyChangeListener(device, Device_PropertyChanged);
                    });
                    Dispatcher.BeginInvoke(new Action(OnResyncDeviceUpgradeCompleted));
                    isUpgradeInProgress = false;
                    upgradeInProgressWaitHandle.Set();
                }
            });
        }

        /// <summary>
        /// When the manager reports UpgradeComplete, the resync is tallied like a finished upgrade
        /// with IsResyncResult true. Any other manager state returns the view to Unknown without
        /// tallying.
        /// </summary>
        private void OnResyncDeviceUpgradeCompleted()
        {
            if (Singleton<LeapDeviceUpdateManager>.Instance.DeviceFirmwareUpgradeState == DeviceFirmwareUpgradeState.UpgradeComplete)
            {
                Log.LogInformation($"Pegasus Firmware Upgrade | class: {nameof(PegasusFirmwareUpgradeWizardViewModel)} | method: {nameof(ReSyncDeviceUpgrade)}, resync complete, refreshing UI");
                IsResyncResult = true;
                OnFirmwareUpgradeCompleted();
            }
            else
            {
                Log.LogInformation($"Pegasus Firmware Upgrade | class: {nameof(PegasusFirmwareUpgradeWizardViewModel)} | method: {nameof(ReSyncDeviceUpgrade)}, resync not required, refreshing UI");
                IsResyncResult = false;
                PegasusFirmwareUpgradeViewState = PegasusFirmwareUpgradeViewState.Unknown;
            }
        }

        /// <summary>
        /// Returns without doing anything once OnDispose has nulled the handle, for example when a
        /// countdown tick arrives after the wizard is gone.
        /// </summary>
        private void UpgradeDevices()
        {
            if (upgradeInProgressWaitHandle == null)
            {
                Log.LogInformation($"Pegasus Firmware Upgrade | class: {nameof(PegasusFirmwareUpgradeWizardViewModel)} | method: {nameof(UpgradeDevices)} called after Dispose");
                return;
            }

            Log.LogInformation($"Pegasus Firmware Upgrade | class: {nameof(PegasusFirmwareUpgradeWizardViewModel)} | method: {nameof(UpgradeDevices)} started");
            if (isUpgradeInProgress)
            {
                CancelDeviceUpgradeInProgress(false);
            }
            upgradeInProgressWaitHandle.WaitOne();
            // Marks the run as on-demand. OnFirmwareUpgradeCompleted and Device_PropertyChanged
            // skip their work when the manager reports Background instead.
            Singleton<LeapDeviceUpdateManager>.Instance.UpgradePriority = DeviceUpgradeCategory.OnDemandUpgrade;
            // Set before the cancel button is offered, so a cancel pressed at once reaches this run.
            Singleton<LeapDeviceUpdateManager>.Instance.IsCancellationRequested = false;
            cancellationTokenSource = new CancellationTokenSource();
            PegasusFirmwareUpgradeViewState = PegasusFirmwareUpgradeViewState.UpgradingDevices;

            devicesToUpgrade.ForEach(device =>
            {
                RemovePropertyChangeListener(device, Device_PropertyChanged);
                AddPropertyChangeListener(device, Device_PropertyChanged);
            });

            Task.Run(() =>
            {
                try
                {
                    isUpgradeInProgress = true;
                    upgradeInProgressWaitHandle.Reset();
                    Singleton<LeapDeviceUpdateManager>.Instance.UpgradeDevices(devicesToUpgrade, cancellationTokenSource);
                }
                catch (Exception ex)
                {
                    Log.LogError(ex);
                }
                finally
                {
                    // As with the resync, the handler removal, the progress flag and the handle
                    // set run here, and only the completion tally runs on the dispatcher. A
                    // waiting caller can therefore resume before the results have been recorded.
                    devicesToUpgrade.ForEach(device =>
                    {
                        RemovePropertyChangeListener(device, Device_PropertyChanged);
                    });
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        IsResyncResult = false;
                        Log.LogInformation($"Pegasus Firmware Upgrade | class: {nameof(PegasusFirmwareUpgradeWizardViewModel)} | method: {nameof(UpgradeDevices)}, upgrade complete, refreshing UI");
                        OnFirmwareUpgradeCompleted();
                    }));
                    isUpgradeInProgress = false;
                    upgradeInProgressWaitHandle.Set();
                }
            });
        }

        /// <summary>
        /// Skipped entirely when the manager has switched to background priority. Otherwise it
        /// turns a pending cancel into CancelUpgrade, gathers areas and counts from
        /// devicesToUpgrade and picks the result state unless the run was cancelled. Example: 2
        /// failed and 1 timed out give UpgradeFailedAndNotValidated, 0 failed and 1 timed out give
        /// UpgradeNotValidated, and 0 and 0 give DevicesUpgradedSuccessfully.
        /// </summary>
        private void OnFirmwareUpgradeCompleted()
        {
            Log.LogInformation("OnFirmwareUpgradeCompleted | Pegasus View State and Upgrade Priority: {ViewState}, {UpgradePriority}",
                PegasusFirmwareUpgradeViewState.ToString(), Singleton<LeapDeviceUpdateManager>.Instance.UpgradePriority.ToString());
            if (!Singleton<LeapDeviceUpdateManager>.Instance.UpgradePriority.Equals(DeviceUpgradeCategory.Background))
            {
                if (PegasusFirmwareUpgradeViewState == PegasusFirmwareUpgradeViewState.CancellingUpgrade)
                {
                    PegasusFirmwareUpgradeViewState = PegasusFirmwareUpgradeViewState.CancelUpgrade;
                }
                // Deferred query, enumerated by the loop and again by Count.
                var failedDevice = devicesToUpgrade.Where(device => device.DeviceFirmwareStatus.IsUpgradeFailed());
                foreach (var device in failedDevice)
                {
                    AreaModelView failedArea = GetParentArea(device);
                    if (failedArea != null && !AreasWithFailedDevices.Contains(failedArea))
                    {
                        AreasWithFailedDevices.Add(failedArea);
                    }
                }
                FailedDevicesCount = failedDevice.Count();

                // Devices whose area ancestor is missing still count toward the total but add no
                // area.
                var notValidatedDevice = devicesToUpgrade.Where(device => device.DeviceFirmwareStatus.IsValidationTimedOut());
                foreach (var device in notValidatedDevice)
                {
                    AreaModelView areaModelView = GetParentArea(device);
                    if (areaModelView != null && !AreasWithNonValidatedDevices.Contains(areaModelView))
                    {
                        AreasWithNonValidatedDevices.Add(areaModelView);
                    }
                }
                ValidationTimedOutDeviceCount = notValidatedDevice.Count();
                SuccessfullyUpgradedDevicesCount = devicesToUpgrade.Count(device => device.DeviceFirmwareStatus.IsUpgradeSuccessful());

                // A cancelled run keeps the CancelUpgrade state and only refreshes counts and
                // areas.
                if (PegasusFirmwareUpgradeViewState != PegasusFirmwareUpgradeViewState.CancelUpgrade)
                {
                    if (FailedDevicesCount > 0 && ValidationTimedOutDeviceCount > 0)
                    {
                        PegasusFirmwareUpgradeViewState = PegasusFirmwareUpgradeViewState.UpgradeFailedAndNotValidated;
                    }
                    else if (FailedDevicesCount > 0)
                    {
                        PegasusFirmwareUpgradeViewState = PegasusFirmwareUpgradeViewState.UpgradeFailed;
                    }
                    else if (ValidationTimedOutDeviceCount > 0)
                    {
                        PegasusFirmwareUpgradeViewState = PegasusFirmwareUpgradeViewState.UpgradeNotValidated;
                    }
                    else
                    {
                        PegasusFirmwareUpgradeViewState = PegasusFirmwareUpgradeViewState.DevicesUpgradedSuccessfully;
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when the device has no area ancestor or that ancestor is not an area model
        /// view.
        /// </summary>
        private AreaModelView GetParentArea(IPegasusFirmwareUpgradableObject device)
        {
            return device.GetAncestorObject(ObjectType.Area) as AreaModelView;
        }

        /// <summary>
        /// Keeps processors that report IsAvailableForUpgrade, maps them to their owning systems
        /// and drops duplicates. Example: two available processors in system S and one unavailable
        /// processor in system T give the list [S].
        /// </summary>
        private void SetProcessorSystemsThatNeedUpgrade(IEnumerable<ProcessorModelView> allSelectedProcessor)
        {
            processorSystemsThatNeedUpgrade = allSelectedProcessor.Where(proc => proc.IsAvailableForUpgrade()).Select(proc => proc.AssignedProcessorSystemModelView).Distinct().ToList();
        }

        #endregion command methods

        #region Private Methods

        /// <summary>
        /// Reacts only to DeviceFirmwareStatus changes while the manager is not in background
        /// priority. Events can come from the worker task, so the updates are queued to the
        /// dispatcher.
        /// </summary>
        private void Device_PropertyChanged(PropertyChangeEventArgs e)
        {
            if (e.Value.PropertyName == nameof(IPegasusFirmwareUpgradableObject.DeviceFirmwareStatus))
            {
                if (!Singleton<LeapDeviceUpdateManager>.Instance.UpgradePriority.Equals(DeviceUpgradeCategory.Background))
                {
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // Recounts the whole list instead of adding one, so a device that reports
                        // the same status twice is not counted twice.
                        FailedDevicesCount = devicesToUpgrade.Count(device => device.DeviceFirmwareStatus.IsUpgradeFailed());
                        SuccessfullyUpgradedDevicesCount = devicesToUpgrade.Count(device => device.DeviceFirmwareStatus.IsUpgradeSuccessful());
                        if (e.Sender is IPegasusFirmwareUpgradableObject device && device.DeviceFirmwareStatus.IsUpgradeFailed())
                        {
                            AreaModelView areaModelView = GetParentArea(device);
                            if (areaModelView != null && !AreasWithFailedDevices.Contains(areaModelView))
                            {
                                AreasWithFailedDevices.Add(areaModelView);
                            }
                        }
                    }));
                }
            }
        }

        /// <summary>
        /// Close is locked while status refreshes, processors upgrade, devices finalize or a check
        /// runs. UpgradingDevices is not listed, so close stays allowed then, and the closing
        /// handler warns and cancels instead.
        /// </summary>
        private void UpdateCanCloseProperty()
        {
            switch (PegasusFirmwareUpgradeViewState)
            {
                case PegasusFirmwareUpgradeViewState.RefreshingStatus:
                case PegasusFirmwareUpgradeViewState.UpgradingProcessors:
                case PegasusFirmwareUpgradeViewState.FinalizingDeviceUpgrade:
                case PegasusFirmwareUpgradeViewState.CheckingProcessorResponseState:
                case PegasusFirmwareUpgradeViewState.CheckingDeviceFirmwareVersion:
                    CanClose = false;
                    break;
                default:
                    CanClose = true;
                    break;
            }
        }

        /// <summary>
        /// Controls are disabled in every busy, warning and result state listed here. States not
        /// listed, such as Unknown, CancellingUpgrade, CancelUpgrade, PrioritizeBackgroundUpgrade
        /// and ProcessorsNotAvailableForFirmwareUpgrade, enable them.
        /// </summary>
        private void UpdateIsEnabledProperty()
        {
            switch (PegasusFirmwareUpgradeViewState)
            {
                case PegasusFirmwareUpgradeViewState.RefreshingStatus:
                case PegasusFirmwareUpgradeViewState.SystemBusyWarning:
                case PegasusFirmwareUpgradeViewState.ProcessorUpgradeNeededWarning:
                case PegasusFirmwareUpgradeViewState.UpgradingProcessors:
                case PegasusFirmwareUpgradeViewState.ProcessorUpgradeFailedWarning:
                case PegasusFirmwareUpgradeViewState.UpgradingDevices:
                case PegasusFirmwareUpgradeViewState.FinalizingDeviceUpgrade:
                case PegasusFirmwareUpgradeViewState.DevicesUpgradedSuccessfully:
                case PegasusFirmwareUpgradeViewState.UpgradeFailed:
                case PegasusFirmwareUpgradeViewState.CheckingProcessorResponseState:
                case PegasusFirmwareUpgradeViewState.CheckingDeviceFirmwareVersion:
                case PegasusFirmwareUpgradeViewState.UpgradeNotValidated:
                case PegasusFirmwareUpgradeViewState.UpgradeFailedAndNotValidated:
                    IsEnabled = false;
                    break;
                default:
                    IsEnabled = true;
                    break;
            }
        }

        /// <summary>
        /// Relays the provider's upload flag as this view model's IsDeviceFirmwarePackageUploaded
        /// change.
        /// </summary>
        private void FirmwareFileDevicePackage_PropertyChanged(PropertyChangeEventArgs e)
        {
            if (e.Value.PropertyName == nameof(FirmwareFileProvider.IsDevicePackageUploaded))
            {
                OnPropertyChanged(nameof(IsDeviceFirmwarePackageUploaded));
            }
        }

        /// <summary>
        /// Re-raises every manager property name on this view model so bindings to same-named
        /// properties refresh. It then maps specific changes: ReSyncing shows UpgradingDevices,
        /// Finalizing shows FinalizingDeviceUpgrade, and a switch to background priority shows
        /// PrioritizeBackgroundUpgrade.
        /// </summary>
        private void PegasusDeviceUpdateManager_PropertyChanged(PropertyChangeEventArgs e)
        {
            OnPropertyChanged(e.Value.PropertyName);
            if (e.Value.PropertyName == nameof(Singleton<LeapDeviceUpdateManager>.Instance.EstimatedTimeRemainingInSeconds))
            {
                OnPropertyChanged(nameof(EstimatedTimeRemaining));
            }
            else if (e.Value.PropertyName == nameof(Singleton<LeapDeviceUpdateManager>.Instance.DeviceFirmwareUpgradeState))
            {
                if (Singleton<LeapDeviceUpdateManager>.Instance.DeviceFirmwareUpgradeState == DeviceFirmwareUpgradeState.ReSyncing)
                {
                    PegasusFirmwareUpgradeViewState = PegasusFirmwareUpgradeViewState.UpgradingDevices;
                }
                else if (Singleton<LeapDeviceUpdateManager>.Instance.DeviceFirmwareUpgradeState == DeviceFirmwareUpgradeState.Finalizing)
                {
                    PegasusFirmwareUpgradeViewState = PegasusFirmwareUpgradeViewState.FinalizingDeviceUpgrade;
                }
            }
            else if (e.Value.PropertyName == nameof(Singleton<LeapDeviceUpdateManager>.Instance.UpgradePriority))
            {
                Log.LogInformation("PegasusDeviceUpdateManager_PropertyChanged | Pegasus View State: {UpgradePriority}"
                , Singleton<LeapDeviceUpdateManager>.Instance.UpgradePriority.ToString());
                if (Singleton<LeapDeviceUpdateManager>.Instance.UpgradePriority.Equals(DeviceUpgradeCategory.Background))
                {
                    PegasusFirmwareUpgradeViewState = PegasusFirmwareUpgradeViewState.PrioritizeBackgroundUpgrade;
                }
            }
        }

        /// <summary>
        /// Clears counts, results and collections, but leaves devicesToUpgrade,
        /// TotalDevicesToUpgrade and the view state as they are. It needs the collections that
        /// Initialize creates.
        /// </summary>
        private void ResetProperties()
        {
            IsResyncResult = false;
            FailedProcessorCount = 0;
            FailedDevicesCount = 0;
            ValidationTimedOutDeviceCount = 0;
            SuccessfullyUpgradedDevicesCount = 0;
            processorSystemsThatNeedUpgrade = new List<ProcessorSystemModelView>();
            ProcessorFirmwareUpgradeStatus = ProcessorFirmwareUpgradeStatus.Unknown;
            AreasWithFailedDevices.Clear();
            AreasWithNonValidatedDevices.Clear();
            ProcessorSystemsWithFailedProcessors.Clear();
        }

        /// <summary>
        /// Nulling the handle after disposing it is what the guard at the start of UpgradeDevices
        /// checks.
        /// </summary>
        protected override void OnDispose()
        {
            base.OnDispose();
            isUpgradeInProgress = false;
            upgradeInProgressWaitHandle.Dispose();
            upgradeInProgressWaitHandle = null;
        }
        #endregion Private Methods
    }
}
