/*
 * Drives the firmware-check wizard page: it lists the processor systems that hold eligible
 * processors, tracks which of them are selected, and reads the firmware of the selected
 * processors' devices. Selection and expansion are stored per UIContext on model views shared with
 * the whole project. The view-loaded event must arrive first, because it fills
 * allProcessorSystems, the list every command and check works from. A check event first refreshes
 * each selected processor's response state in parallel and asks the user what to do if some are
 * not responding. It then runs the per-processor firmware reads in parallel on a background
 * thread, sharing one cancellation source. Progress comes from the LeapDeviceUpdateManager
 * counter, and state changes are broadcast as UI communication events.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.FirmwareUpgrade;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.ModelViews.Utilities;
using Belridor.Gulliver.QuantumResi.Common.Wizard;
using Belridor.Gulliver.QuantumResi;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Microsoft.Extensions.Logging;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;


namespace Belridor.Gulliver.QuantumResi.Common
{
    /// <summary>
    /// Every selection and expansion read or write goes through UIContext, so the shared model
    /// views can hold other contexts' values without this page disturbing them.
    /// </summary>
    [BelridorLogging]
    public class PegasusFirmwareUpgradeProcessorSelectionViewModel : ViewModelBase
    {
        #region Field
        /// <summary>
        /// Replaced with a new list, not modified in place, each time the view loads. Until then it
        /// is empty, so the commands and checks find nothing to act on.
        /// </summary>
        private List<ProcessorSystemModelView> allProcessorSystems = new List<ProcessorSystemModelView>();
        /// <summary>
        /// Number of devices queued in the latest firmware read; it is the denominator of
        /// ProgressStatusText.
        /// </summary>
        private int totalDeviceSelectedForFirmwareRead;
        /// <summary>
        /// Created anew for each firmware read on the calling thread and handed to every parallel
        /// per-processor read, so one Cancel reaches all of them.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource;
        private PegasusFirmwareUpgradeViewState pegasusFirmwareUpgradeViewState;
        #endregion
        
        #region Properties
        /// <summary>
        /// Exposes the list as a non-generic ICollection. The list is swapped rather than changed,
        /// so callers must raise this property's change themselves.
        /// </summary>
        public ICollection ProcessorSystemModelViewCollection
        {
            get
            {
                return allProcessorSystems;
            }
        }

        /// <summary>
        /// Has no backing field and reads the singleton's counter directly. The view learns of
        /// changes through LeapDeviceUpdateManager_PropertyChanged.
        /// </summary>
        public int DevicesProcessedForFirmwareRead
        {
            get
            {
                return LeapDeviceUpdateManager.Instance.DevicesProcessedForFirmwareRead;
            }
        }

        /// <summary>
        /// Raises a change only when the value differs; the firmware-read task assigns it from a
        /// worker thread.
        /// </summary>
        public int TotalDeviceSelectedForFirmwareRead
        {
            get
            {
                return totalDeviceSelectedForFirmwareRead;
            }
            set
            {
                if (totalDeviceSelectedForFirmwareRead != value)
                {
                    totalDeviceSelectedForFirmwareRead = value;
                    OnPropertyChanged("TotalDeviceSelectedForFirmwareRead");
                }
            }
        }

        /// <summary>
        /// Integer percentage with the multiplication done first to keep precision. For example, 7
        /// of 20 gives 700 / 20 = 35, shown as "35%". Integer division truncates, so 1 of 3 gives
        /// "33%".
        /// </summary>
        public string ProgressStatusText
        {
            get
            {
                return TotalDeviceSelectedForFirmwareRead == 0 ? "0%" : $"{DevicesProcessedForFirmwareRead * 100 / TotalDeviceSelectedForFirmwareRead}%";
            }
        }

        /// <summary>
        /// Refreshed in the view when DeviceFirmwarePackageInformation changes; see
        /// FirmwarePackageInformation_PropertyChanged.
        /// </summary>
        public string Version
        {
            get
            {
                return FirmwareFileProvider.Instance.FirmwarePackageInformation.DeviceFirmwarePackageInformation.FirmwarePackageVersion;
            }
        }

        private static ILogger<PegasusFirmwareUpgradeProcessorSelectionViewModel> Log
        {
            get { return BelridorLogging<PegasusFirmwareUpgradeProcessorSelectionViewModel>.Log; }
        }
        /// <summary>
        /// Publishes the state event before raising the property change. Because both happen only
        /// on a real change, setting the same state twice broadcasts nothing.
        /// </summary>
        public PegasusFirmwareUpgradeViewState PegasusFirmwareUpgradeViewState
        {
            get { return pegasusFirmwareUpgradeViewState; }
            set 
            {
                if (pegasusFirmwareUpgradeViewState != value)
                {
                    pegasusFirmwareUpgradeViewState = value;
                    RaisePegasusFirmwareUpgradeViewStateChanged(pegasusFirmwareUpgradeViewState);
                    OnPropertyChanged("PegasusFirmwareUpgradeViewState");
                }
            }
        }
        #endregion Properties

        #region Region Commands
        /// <summary>
        /// This and the other commands below are assigned once in ConfigureCommands.
        /// </summary>
        public ICommand SelectAllCommand
        {
            get;
            private set;
        }

        public ICommand DeselectAllCommand
        {
            get;
            private set;
        }

        public ICommand ExpandAllCommand
        {
            get;
            private set;
        }

        public ICommand CollapseAllCommand
        {
            get;
            private set;
        }

        public ICommand ToggleProcessorSelectionCommand
        {
            get;
            private set;
        }

        public ICommand ToggleProcessorSystemSelectionCommand
        {
            get;
            private set;
        }
        #endregion

        #region Public Region
        /// <summary>
        /// Hooks the two singletons so that changes to the progress counter and to the package
        /// information reach this view model's bindings.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            AddPropertyChangeListener(LeapDeviceUpdateManager.Instance, LeapDeviceUpdateManager_PropertyChanged);
            AddPropertyChangeListener(FirmwareFileProvider.Instance.FirmwarePackageInformation, FirmwarePackageInformation_PropertyChanged);
        }

        /// <summary>
        /// The refresh, check and cancel handlers run only for the FirmwareUpgrade context. The
        /// open-view event is taken from any context.
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();

            SubscribeToUICommunicationEvent(RefreshOblaniaFirmwareVersion, (UICommunicationType)QuantumResiUICommunicationType.RefreshPegasusFirmwareVersion, args => args.UIContext == QuantumResiUIContext.FirmwareUpgrade);
            SubscribeToUICommunicationEvent(ExecuteCheckForFirmwareVersionCommand, (UICommunicationType)QuantumResiUICommunicationType.CheckForPegasusDeviceFirmware, args => args.UIContext == QuantumResiUIContext.FirmwareUpgrade);
            SubscribeToUICommunicationEvent(CancelFirmwareReadQuery, (UICommunicationType)QuantumResiUICommunicationType.CancelFirmwareReadQuery, args => args.UIContext == QuantumResiUIContext.FirmwareUpgrade);
            SubscribeToUICommunicationEvent(OnPegasusDevicesFirmwareUpgradeViewLoaded, (UICommunicationType)QuantumResiUICommunicationType.OpenPegasusDevicesFirmwareUpgradeView);
            
            // WizardPageSelected is raised for every wizard page, so the filter also matches the
            // page's ViewName to react only when this page is shown.
            SubscribeToUICommunicationEvent(
                OnPegasusFirmwareUpgradeProcessorSelectionViewLoaded,
                (UICommunicationType)QuantumResiUICommunicationType.WizardPageSelected,
                args => args.UIContext == QuantumResiUIContext.FirmwareUpgrade && args.Data is PageInfo && ((PageInfo)args.Data).ViewName.Equals("PegasusFirmwareUpgradeProcessorSelectionView"));
        }
        /// <summary>
        /// The two toggle commands take typed parameters, so the view must bind them with a
        /// ProcessorModelView or a ProcessorSystemModelView respectively.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            this.SelectAllCommand = new DelegateCommand<object>(SelectAll);
            this.DeselectAllCommand = new DelegateCommand<object>(DeselectAll);
            this.ExpandAllCommand = new DelegateCommand<object>(ExpandAllState);
            this.CollapseAllCommand = new DelegateCommand<object>(CollapseAllState);
            this.ToggleProcessorSelectionCommand = new DelegateCommand<ProcessorModelView>(ToggleProcessorSelection);
            this.ToggleProcessorSystemSelectionCommand = new DelegateCommand<ProcessorSystemModelView>(ToggleProcessorSystemSelection);
        }
        #endregion
        
        #region Private Region
        /// <summary>
        /// Clears old selections across the whole project, then keeps only systems with at least
        /// one processor that passes IsActivatedClearConnectProcessorWithActivatedDevices. It
        /// expands all of them so their processors are visible at once.
        /// </summary>
        private void OnPegasusDevicesFirmwareUpgradeViewLoaded(UICommunicationEventArgs obj)
        {
            ClearSelectionForProcessorsInProject();

            allProcessorSystems = ProjectModelView.GetInstance.DomainModelView.AllProcessorSystemModelViewCollection.Where(procSystem => 
                                  procSystem.ProcessorModelViewCollection.Any(proc => proc.IsActivatedClearConnectProcessorWithActivatedDevices()))
                                  .ToList();
            allProcessorSystems.ForEach((subSystem) => subSystem.IsExpanded[UIContext] = true);
            // Needed because the list was replaced and the binding still holds the old one.
            OnPropertyChanged(nameof(ProcessorSystemModelViewCollection));
        }

        /// <summary>
        /// Resets expansion and selection for every processor system in the project, not only the
        /// displayed ones. At processor level it clears only processors whose EnclosureDeviceType
        /// is a ClearConnect gateway.
        /// </summary>
        private void ClearSelectionForProcessorsInProject()
        {
            ProjectModelView.GetInstance.DomainModelView.AllProcessorSystemModelViewCollection
                          .ForEach(procSystem => {
                              procSystem.IsSelected[UIContext] = false;
                              procSystem.IsExpanded[UIContext] = false;
                              procSystem.ProcessorModelViewCollection
                                  .Where(proc => proc.EnclosureDeviceType.IsClearConnectGateway())
                                  .ForEach(proc => proc.IsSelected[UIContext] = false);
                          });
        }

        /// <summary>
        /// Reruns the firmware read limited to devices whose status shows an upgrade that succeeded
        /// or failed.
        /// </summary>
        private void RefreshOblaniaFirmwareVersion(UICommunicationEventArgs obj)
        {
            RefreshDeviceFirmwarePackageAndFirmwareVersion(IsSelectedForUpgrade);
        }

        /// <summary>
        /// Resets the shared counter so progress starts at 0%, then republishes the can-check event
        /// so the wizard re-evaluates its buttons for the current selection.
        /// </summary>
        private void OnPegasusFirmwareUpgradeProcessorSelectionViewLoaded(UICommunicationEventArgs obj)
        {
            LeapDeviceUpdateManager.Instance.DevicesProcessedForFirmwareRead = 0;
            RaiseCanCheckForOblaniaFirmwareVersion();
        }        

        /// <summary>
        /// Filter for re-reads: a device is kept only when its status reports an upgrade outcome,
        /// either success or failure.
        /// </summary>
        private bool IsSelectedForUpgrade(IPegasusFirmwareUpgradableObject device)
        {
            return device.DeviceFirmwareStatus.IsUpgradeSuccessful() 
                   || device.DeviceFirmwareStatus.IsUpgradeFailed();
        }

        /// <summary>
        /// The guard ignores a request when no read has started or cancellation is already pending.
        /// The view state changes to CancellingUpgrade before Cancel is called.
        /// </summary>
        private void CancelFirmwareReadQuery(object parameter)
        {
            if (cancellationTokenSource != null && !cancellationTokenSource.IsCancellationRequested)
            {
                PegasusFirmwareUpgradeViewState = PegasusFirmwareUpgradeViewState.CancellingUpgrade;
                cancellationTokenSource.Cancel();
            }
        }

        /// <summary>
        /// Builds the processor-to-devices map on the calling thread, then does the blocking reads
        /// on a pool thread. Completion is always reported back on the dispatcher.
        /// </summary>
        private void RefreshDeviceFirmwarePackageAndFirmwareVersion(Predicate<IPegasusFirmwareUpgradableObject> filter)
        {
            Log.LogInformation("Pegasus Firmware Upgrade | class: PegasusFirmwareUpgradeProcessorSelectionViewModel | method: RefreshDeviceFirmwarePackageAndFirmwareVersion started");

            var procToDeviceMap = new Dictionary<ProcessorModelView, List<IPegasusFirmwareUpgradableObject>>();

            // Each selected processor gets one entry; a null filter keeps all assigned activated
            // devices. Dictionary.Add throws on a repeated key, so each processor must appear in
            // only one system.
            foreach (var proc in allProcessorSystems.SelectMany(procSystem => procSystem.ProcessorModelViewCollection).Where(proc => IsProcessorSelected(proc)))
            {
                procToDeviceMap.Add(proc, proc.GetAssignedActivatedPegasusDevices().Where((device) => filter == null || filter(device)).ToList());
            }

            cancellationTokenSource = new CancellationTokenSource();
            // Set on the calling thread before the task starts, so the view shows the checking
            // state right away.
            PegasusFirmwareUpgradeViewState = PegasusFirmwareUpgradeViewState.CheckingDeviceFirmwareVersion;
            Task.Run(() =>
            {
                try
                {
                    LeapDeviceUpdateManager.Instance.DevicesProcessedForFirmwareRead = 0;
                    // Counts devices across all processors; for example, 3 devices on one
                    // processor and 5 on another give 8.
                    TotalDeviceSelectedForFirmwareRead = procToDeviceMap.Values.SelectMany(devices=>devices).Count();

                    // Runs one read per processor concurrently. Each read gets the same token
                    // source, so cancelling stops every processor's read.
                    Parallel.ForEach(procToDeviceMap, (proc) =>
                    {
                        LeapDeviceUpdateManager.Instance.RefreshDeviceFirmwarePackageAndFirmwareVersion(
                                                        proc.Key,
                                                        proc.Value,
                                                        3,
                                                        cancellationTokenSource);
                    });
                }
                catch (Exception ex) { Log.LogError(ex); }
                finally
                {
                    // The finally block runs after success, an exception or cancellation, and
                    // moves the state reset and result publishing back to the UI thread.
                    Dispatcher.BeginInvoke(() =>
                    {
                        this.PegasusFirmwareUpgradeViewState = PegasusFirmwareUpgradeViewState.Unknown;
                        // cancellationTokenSource would be cancelled if it is cancelled externally
                        if (!cancellationTokenSource.IsCancellationRequested)
                        {
                            // The result event is published only when the read was not cancelled.
                            EventMessenger.PublishUICommunicationEvent(new UICommunicationEventArgs(UIContext, (UICommunicationType)QuantumResiUICommunicationType.FirmwareQueryResult));
                        }
                        Log.LogInformation("Pegasus Firmware Upgrade | class: PegasusFirmwareUpgradeProcessorSelectionViewModel | method: RefreshDeviceFirmwarePackageAndFirmwareVersion ended");
                    });
                }
            });
        }
        /// <summary>
        /// Step one of a check: it refreshes response states, and depending on how many processors
        /// answer, either stops or starts the firmware read.
        /// </summary>
        private void ExecuteCheckForFirmwareVersionCommand(UICommunicationEventArgs obj)
        {
            Log.LogInformation("Pegasus Firmware Upgrade | class: PegasusFirmwareUpgradeProcessorSelectionViewModel | method: ExecuteCheckForFirmwareVersionCommand started");
            // A deferred query, evaluated again by the parallel loop and by each Count. Changing
            // the selection before the dispatcher callback runs therefore changes the counts.
            IEnumerable<ProcessorModelView> selectedProcessors = allProcessorSystems.SelectMany(procSystem => procSystem.ProcessorModelViewCollection).Where(proc => IsProcessorSelected(proc));
            PegasusFirmwareUpgradeViewState = PegasusFirmwareUpgradeViewState.CheckingProcessorResponseState;
            Task.Run(() =>
            {
                try
                {
                    // Each call updates that processor's ProcessorResponseState, which the
                    // dispatcher callback reads afterwards.
                    Parallel.ForEach(selectedProcessors, proc =>
                    {
                        proc.RefreshProcessorLEAPResponseState();
                    });                
                }
                catch (Exception ex) { Log.LogError(ex); }
                finally
                {
                    Dispatcher.BeginInvoke(() =>
                    {
                        // Runs on the UI thread once every refresh has finished.
                        int notResponding = selectedProcessors.Count(proc => proc.ProcessorResponseState == DeviceResponseStateEnum.NotResponding);
                        if (notResponding > 0)
                        {
                            int totalProcessor = selectedProcessors.Count();
                            // If all are offline, the user is told and nothing is read. If some
                            // are offline, the user is asked whether to go on; for example, 2 of 5
                            // not responding shows the yes/no box. If none are offline, the read
                            // starts directly.
                            if (notResponding == totalProcessor)
                            {
                                MessageDialogService.ShowInformation(
                                VisualIdManager.GetManager().GetString(UrcLanguageData.DEVICESINTERNETCONNSTATE_ALLCONNOFFLINE_MSG, notResponding, totalProcessor),
                                 VisualIdManager.GetManager().GetString(UrcLanguageData.UIN_STR_DEVICE_INTERNET_CONNECTION_STATUS_CAPTION2), true);
                                this.PegasusFirmwareUpgradeViewState = PegasusFirmwareUpgradeViewState.Unknown;
                            }
                            else if (MessageDialogService.ShowDualStateMessageBox(
                               VisualIdManager.GetManager().GetString(UrcLanguageData.UIN_STR_DEVICE_INTERNET_CONNECTION_STATUS_CAPTION1, notResponding, totalProcessor),
                               VisualIdManager.GetManager().GetString(UrcLanguageData.UIN_STR_DEVICE_INTERNET_CONNECTION_STATUS_CAPTION2),
                               VisualIdManager.GetManager().GetString(UrcLanguageData.UIN_STR_YES),
                               VisualIdManager.GetManager().GetString(UrcLanguageData.UIN_STR_NO), CustomDialogIcons.Warning) == DualStateDialogResult.Button1)
                            {
                                // Proceeds with every selected processor, including the ones not
                                // responding, because the map is built from selection only.
                                RefreshDeviceFirmwarePackageAndFirmwareVersion(null);
                            }
                            else
                            {
                                this.PegasusFirmwareUpgradeViewState = PegasusFirmwareUpgradeViewState.Unknown;
                            }
                        }
                        else
                        {
                            RefreshDeviceFirmwarePackageAndFirmwareVersion(null);
                        }
                        Log.LogInformation("Pegasus Firmware Upgrade | class: PegasusFirmwareUpgradeProcessorSelectionViewModel | method: ExecuteCheckForFirmwareVersionCommand ended");
                    });
                }
            });
        }
        
        /// <summary>
        /// After changing the selection, both SelectAll and DeselectAll publish the can-check event
        /// so the wizard can enable or disable checking.
        /// </summary>
        private void SelectAll(object args)
        {
            ToggleSelectDeselectState(true);
            RaiseCanCheckForOblaniaFirmwareVersion();
        }

        private void DeselectAll(object args)
        {
            ToggleSelectDeselectState(false);
            RaiseCanCheckForOblaniaFirmwareVersion();
        }

        private void ExpandAllState(object args)
        {
            ToggleExpandCollapseState(true);
        }

        private void CollapseAllState(object args)
        {
            ToggleExpandCollapseState(false);
        }

        /// <summary>
        /// Leaves the processor's own flag unchanged and only recomputes its parent: the system
        /// counts as selected when any of its processors is selected.
        /// </summary>
        private void ToggleProcessorSelection(ProcessorModelView processorModelView)
        {
            ProcessorSystemModelView parentProcessorSystem = processorModelView.AssignedProcessorSystemModelView;
            if (parentProcessorSystem != null)
            {
                // ContainsContext is checked first so that a processor with no entry for this
                // context counts as unselected.
                parentProcessorSystem.IsSelected[UIContext] = parentProcessorSystem.ProcessorModelViewCollection.Any(proc => proc.IsSelected.ContainsContext(UIContext) && proc.IsSelected[UIContext]);
            }

            RaiseCanCheckForOblaniaFirmwareVersion();
        }

        private void ToggleProcessorSystemSelection(ProcessorSystemModelView processorSystemModelView)
        {
            // Copies the system's current flag down to its processors.
            ToggleSelectionForDescendant(processorSystemModelView);

            RaiseCanCheckForOblaniaFirmwareVersion();
        }

        /// <summary>
        /// Only eligible processors take the system's flag; the others keep whatever value they
        /// had.
        /// </summary>
        private void ToggleSelectionForDescendant(ProcessorSystemModelView processorSystemModelView)
        {
            processorSystemModelView.ProcessorModelViewCollection.Where(proc => proc.IsActivatedClearConnectProcessorWithActivatedDevices())
                                                                 .ForEach(processor =>
                                                                 {
                                                                     processor.IsSelected[UIContext] = processorSystemModelView.IsSelected[UIContext];
                                                                 });
        }

        /// <summary>
        /// Works on the displayed systems only; individual processors are not expanded.
        /// </summary>
        private void ToggleExpandCollapseState(bool newState)
        {
            // In case of Pegasus Firmware Upgrade expansion and collapse will trigger on processor system only 
            foreach (var procSys in allProcessorSystems)
            {
                procSys.IsExpanded[UIContext] = newState;
            }
        }

        /// <summary>
        /// Sets each system first, then pushes the flag down, because ToggleSelectionForDescendant
        /// copies from the system's flag.
        /// </summary>
        private void ToggleSelectDeselectState(bool newState)
        {
            // In case of Pegasus Firmware Upgrade selection and deselection will trigger on processor system only 
            foreach (var procSys in allProcessorSystems)
            {
                procSys.IsSelected[UIContext] = newState;
                ToggleSelectionForDescendant(procSys);
            }
        }

        /// <summary>
        /// A processor with no entry for UIContext counts as not selected.
        /// </summary>
        private bool IsProcessorSelected(ProcessorModelView processorModelView)
        {
            return processorModelView.IsSelected.ContainsContext(UIContext) && processorModelView.IsSelected[UIContext];

        }

        /// <summary>
        /// Forwards only the package-information change that affects Version.
        /// </summary>
        private void FirmwarePackageInformation_PropertyChanged(PropertyChangeEventArgs e)
        {
            if (e.Value.PropertyName == "DeviceFirmwarePackageInformation")
            {
                OnPropertyChanged(nameof(Version));
            }
        }

        /// <summary>
        /// The counter lives on the singleton, so this view model raises both the counter and the
        /// percentage text derived from it.
        /// </summary>
        private void LeapDeviceUpdateManager_PropertyChanged(PropertyChangeEventArgs e)
        {
            if (e.Value.PropertyName == nameof(DevicesProcessedForFirmwareRead))
            {
                OnPropertyChanged(e.Value.PropertyName);
                OnPropertyChanged(nameof(ProgressStatusText));
            }
        }

        /// <summary>
        /// Publishes a request for the wizard to re-evaluate whether checking firmware is allowed;
        /// it carries no data.
        /// </summary>
        private void RaiseCanCheckForOblaniaFirmwareVersion()
        {
            UICommunicationEventArgs eventArgs = new UICommunicationEventArgs(UIContext, (UICommunicationType)QuantumResiUICommunicationType.RaiseCanCheckForPegasusFirmwareVersion);
            EventMessenger.PublishUICommunicationEvent(eventArgs);
        }

        /// <summary>
        /// Sends the new state as the event payload so other parts of the wizard can follow this
        /// page's progress.
        /// </summary>
        private void RaisePegasusFirmwareUpgradeViewStateChanged(PegasusFirmwareUpgradeViewState pegasusFirmwareUpgradeViewState)
        {
            UICommunicationEventArgs eventArgs = new UICommunicationEventArgs(UIContext, (UICommunicationType)QuantumResiUICommunicationType.FirmwareUpgradeViewStateChanged, pegasusFirmwareUpgradeViewState);
            EventMessenger.PublishUICommunicationEvent(eventArgs);
        }
        #endregion Private Region
    }
}
