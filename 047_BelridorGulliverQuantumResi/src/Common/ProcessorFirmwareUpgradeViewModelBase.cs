/*
 * Drives a firmware-upgrade screen through a state machine kept in UpgradeFirmwareViewState, whose
 * values are BeforeUpgrade, RefreshingProcessorStatus, UpgradeInProgress and AfterUpgrade. Each
 * command's can-execute check reads that state, so every state change re-raises CanExecuteChanged
 * and publishes the new state to other UI parts. Status refreshes and upgrades start on the UI
 * thread, switch state, run on the thread pool, and always return to the dispatcher to notify
 * bindings, move to the next state and rebuild Message. Processor-system selection and expansion
 * are stored per UIContext through the IsSelected and IsExpanded indexers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Data;
using System.Windows.Input;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.FirmwareUpgrade;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.RuntimeServer;

namespace Belridor.Gulliver.QuantumResi.Common
{
    [BelridorLogging]
    public class ProcessorFirmwareUpgradeViewModelBase : ViewModelBase
    {
        #region Properties

        protected ProcessorSystemModelView selectedProcessorSystem;
        /// <summary>
        /// Assigned here only when the value differs. Initialize writes the backing field directly,
        /// so the first system is chosen without raising a change notification.
        /// </summary>
        public ProcessorSystemModelView SelectedProcessorSystem
        {
            get { return selectedProcessorSystem; }
            set
            {
                if (selectedProcessorSystem != value)
                {
                    selectedProcessorSystem = value;
                    RaisePropertyChangedEvent("SelectedProcessorSystem");
                }
            }
        }

        private ObservableCollectionView processorSystemCollectionView;
        /// <summary>
        /// Built once on the first get over every processor system and sorted by
        /// ProcessorSystemAlphaNumericComparer; Name is added to the tracked property descriptions.
        /// Later gets return the same View.
        /// </summary>
        public ListCollectionView ProcessorSystemModelViewCollection
        {
            get
            {
                if (processorSystemCollectionView == null)
                {
                    processorSystemCollectionView = new ObservableCollectionView(ProjectModelView.GetInstance.DomainModelView.AllProcessorSystemModelViewCollection);
                    processorSystemCollectionView.PropertyChangedDescriptions.Add(nameof(DomainObjectModelViewBase.Name));
                    processorSystemCollectionView.CustomSort = new ProcessorSystemAlphaNumericComparer();
                }
                return processorSystemCollectionView.View;
            }
        }

        public bool IsActivatedProcessorInProject
        {
            get
            {
                // The IsProjectNull check runs first and short-circuits, so with no project open
                // the result is false and GetInstance is never read.
                return !ProjectModelView.IsProjectNull && ProjectModelView.GetInstance.IsAnyProcessorActivated;
            }
        }

        protected UpgradeFirmwareViewState upgradeFirmwareViewState;
        /// <summary>
        /// Every command predicate below reads this state, so the setter must re-raise
        /// CanExecuteChanged for all six commands or their enabled state goes stale. Nothing is
        /// raised when the value is unchanged.
        /// </summary>
        public UpgradeFirmwareViewState UpgradeFirmwareViewState
        {
            get { return upgradeFirmwareViewState; }
            set
            {
                if (upgradeFirmwareViewState != value)
                {
                    upgradeFirmwareViewState = value;
                    RaiseCanExecuteChanged<ProcessorSystemModelView>(ToggleProcessorSystemSelectionCommand);
                    RaiseCanExecuteChanged(SelectAllCommand);
                    RaiseCanExecuteChanged(DeselectAllCommand);
                    RaiseCanExecuteChanged(ExpandAllCommand);
                    RaiseCanExecuteChanged(CollapseAllCommand);
                    RaiseCanExecuteChanged(RefreshProcessorFirmwareStatusCommand);
                    //When UpgradeFirmwareViewState changes Main Menu Buttons needs to be disabled or enabled accordingly
                    var eventArgs = new UICommunicationEventArgs(UIContext, QuantumResiUICommunicationType.FirmwareUpgradeViewStateChanged, upgradeFirmwareViewState);
                    EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(eventArgs);
                    OnPropertyChanged(nameof(UpgradeFirmwareViewState));
                }
            }
        }

        /// <summary>
        /// Read fresh from the package information on every get; bindings re-read it when
        /// OnUpgradeProcessorFirmwareViewLoaded or the package listener raises the property name.
        /// </summary>
        public string Version
        {
            get
            {
                return FirmwareFileProvider.Instance.FirmwarePackageInformation.Version;
            }
        }

        public string DownloadDate
        {
            get
            {
                // ToShortDateString formats with the current culture.
                return FirmwareFileProvider.Instance.FirmwarePackageInformation.DownloadDate.ToShortDateString();
            }
        }

        private string message;
        /// <summary>
        /// Status text for the screen; only UpdateMessage assigns it, based on the current view
        /// state.
        /// </summary>
        public string Message
        {
            get { return message; }
            set
            {
                if (message != value)
                {
                    message = value;
                    OnPropertyChanged("Message");
                }
            }
        }

        #region Commands
        /// <summary>
        /// Defaults to ForcefulUpgrade. Selection commands are enabled only in that mode, and
        /// UpdateFirmwareStatus uses UpgradeDuringPegasusFirmwareUpgrade to pick device-image
        /// statuses.
        /// </summary>
        protected ProcessorFirmwareUpgradeMode processorFirmwareUpgradeMode    = ProcessorFirmwareUpgradeMode.ForcefulUpgrade;
        public ICommand RefreshProcessorFirmwareStatusCommand { get; private set; }
        public ICommand SelectAllCommand { get; private set; }
        public ICommand DeselectAllCommand { get; private set; }
        public ICommand ExpandAllCommand { get; private set; }
        public ICommand CollapseAllCommand { get; private set; }
        public ICommand ToggleProcessorSystemSelectionCommand { get; private set; }

        #endregion Commands
        #endregion Properties

        #region Methods

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            RefreshProcessorFirmwareStatusCommand = new DelegateCommand<object>(RefreshProcessorFirmwareStatus, CanRefreshProcessorFirmwareStatus);
            SelectAllCommand = new DelegateCommand<object>(SelectAll, CanSelectDeselectProcessorSystem);
            DeselectAllCommand = new DelegateCommand<object>(DeselectAll, CanSelectDeselectProcessorSystem);
            ExpandAllCommand = new DelegateCommand<object>(ExpandAllState, CanExpandCollapseProcessorSystems);
            CollapseAllCommand = new DelegateCommand<object>(CollapseAllState, CanExpandCollapseProcessorSystems);
            // The toggle command takes a typed ProcessorSystemModelView parameter; the others
            // ignore theirs.
            ToggleProcessorSystemSelectionCommand = new DelegateCommand<ProcessorSystemModelView>(ToggleProcessorSystemSelection, CanSelectDeselectProcessorSystem);
        }



        private void RefreshProcessorFirmwareStatus(object args)
        {
            // Collects every processor of every system, ignoring selection, so a manual refresh
            // always covers the whole project.
            var processors = (from subSystem in ProjectModelView.GetInstance.DomainModelView.AllProcessorSystemModelViewCollection
                              from proc in subSystem.ProcessorModelViewCollection
                              select proc).ToList();
            RefreshProcessorFirmwareStatus(processors);
        }

        private void SelectAll(object args)
        {
            // Marks every system selected for this UIContext, then publishes the can-upgrade event
            // so the upgrade command re-checks the new selection.
            ToggleSelectDeselectState(true);
            RaiseCanUpgradeProcessorFirmware();
        }

        private void DeselectAll(object args)
        {
            ToggleSelectDeselectState(false);
            RaiseCanUpgradeProcessorFirmware();
        }

        private void ExpandAllState(object args)
        {
            ToggleExpandCollapseState(true);
        }

        private void CollapseAllState(object args)
        {
            ToggleExpandCollapseState(false);
        }

        private void ToggleProcessorSystemSelection(ProcessorSystemModelView processorSystemModelView)
        {
            // Does not change the selection itself; it only publishes the can-upgrade event after
            // the selection has changed.
            RaiseCanUpgradeProcessorFirmware();
        }       

        private bool CanRefreshProcessorFirmwareStatus(object sender)
        {
            // Refresh is allowed only while idle, either before or after an upgrade. It is blocked
            // while a refresh or an upgrade is running.
            return (UpgradeFirmwareViewState == UpgradeFirmwareViewState.BeforeUpgrade || UpgradeFirmwareViewState == UpgradeFirmwareViewState.AfterUpgrade);
        }

        private bool CanSelectDeselectProcessorSystem(object sender)
        {
            // Selection can change only before an upgrade starts and only in ForcefulUpgrade mode.
            return UpgradeFirmwareViewState == UpgradeFirmwareViewState.BeforeUpgrade && processorFirmwareUpgradeMode == ProcessorFirmwareUpgradeMode.ForcefulUpgrade;
        }

        private bool CanExpandCollapseProcessorSystems(object sender)
        {
            return UpgradeFirmwareViewState == UpgradeFirmwareViewState.BeforeUpgrade || UpgradeFirmwareViewState == UpgradeFirmwareViewState.AfterUpgrade;
        }

        protected virtual void OnUpgradeProcessorFirmwareViewLoaded(UICommunicationEventArgs args)
        {
            // Re-raised on every load because the project and the downloaded package may have
            // changed since the view was last shown.
            OnPropertyChanged(nameof(IsActivatedProcessorInProject));
            OnPropertyChanged(nameof(Version));
            OnPropertyChanged(nameof(DownloadDate));
        }

        protected void ResetProperties(List<ProcessorModelView> processors)
        {
            // The state must be set before UpdateMessage runs, because the message depends on the
            // state; here it yields the BeforeUpgrade text.
            UpgradeFirmwareViewState = UpgradeFirmwareViewState.BeforeUpgrade;
            UpdateMessage(processors);
        }

        protected void SetProcessorSystemState(IEnumerable<ProcessorSystemModelView> selectedProcessorSytems)
        {
            // Clears every system first, so afterwards exactly the given systems are selected in
            // this UIContext.
            ToggleSelectDeselectState(false);
            selectedProcessorSytems.ForEach(procSystem =>
            {
                procSystem.IsSelected[UIContext] = true;
            });
        }

        protected void ExecuteProcessorFirwareUpgradeCommand(object parameter)
        {
            // Runs before the state change and before the processors are collected.
            ProcIPLConnectionValidator.Instance.Clean();
            // Switching to UpgradeInProgress disables selection, expand/collapse and refresh while
            // the upgrade runs.
            UpgradeFirmwareViewState = UpgradeFirmwareViewState.UpgradeInProgress;
            // ContainsContext is checked before the indexer, so systems never selected in this
            // context are skipped without reading a missing entry. Example: two selected systems
            // with 3 and 2 processors, of which 4 are available for upgrade, give a list of 4.
            var processors = (from processorSystem in ProjectModelView.GetInstance.DomainModelView.AllProcessorSystemModelViewCollection
                where processorSystem.IsSelected.ContainsContext(UIContext) && processorSystem.IsSelected[UIContext]
                from proc in processorSystem.ProcessorModelViewCollection
                where proc.IsAvailableForUpgrade()
                select proc).ToList();   
            if (GulliverConfiguration.Instance.LogCPUAndMemoryUsage)
            {
                CPUAndMemoryUtilizationLogger.Instance.LogCPUAndMemoryUsage();
            }
            // The state is already UpgradeInProgress, so the message shows this list's count and
            // the package version.
            UpdateMessage(processors);
            
            // The upgrade runs on the thread pool and the command returns at once; UpgradeFirmware
            // reports completion back through the dispatcher.
            Task.Run(() =>
            {
                UpgradeFirmware(processors);
            });
        }
        
        /// <summary>
        /// Runs off the UI thread. The finally block always queues OnFirmwareUpgradeCompleted, so
        /// the view leaves UpgradeInProgress even when an exception is thrown.
        /// </summary>
        internal void UpgradeFirmware(List<ProcessorModelView> processors)
        {
            try
            {
                // Each processor is mapped once to a manager from the factory, and the list is kept.
                // The flag tells the factory whether a device firmware package is being upgraded.
                var processorFirmwareUpgradeManagers = (from proc in processors
                    select CoreInfrastructure.Singleton<ProcessorFirmwareUpgradeManagerFactoryProvider>
                        .Instance
                        .GetProcessorFirmwareUpgradeFactory()
                        .GetProcessorFirmwareUpgradeManager(proc, IsUpgradingDeviceFirmwareUpgradePackage())).ToList().AsEnumerable();
                // An empty list skips both parallel passes and logs an error, but completion is
                // still reported through finally.
                if (processorFirmwareUpgradeManagers.Any())
                {
                    // First pass: managers whose processor has no firmware image yet refresh their
                    // status before any upgrade starts.
                    Parallel.ForEach(processorFirmwareUpgradeManagers, pm =>
                    {
                        if (pm.Processor.ProcessorFirmwareImage == null)
                        {
                            pm.RefreshProcessorFirmwareStatus();
                        }
                    });
                    var remoteProcFwUpgradeManagers = processorFirmwareUpgradeManagers.OfType<RemoteProcessorFirmwareUpgradeManager>();
                    // Remote managers are only usable if the shared metadata file downloads.
                    // Result blocks this background thread until the download task finishes.
                    if (remoteProcFwUpgradeManagers.Any() && !RemoteProcessorFirmwareUpgradeManager.DownloadFirmwareMetaDataFile().Result)
                    {
                        foreach (var remoteProcFWUpgradeManager in remoteProcFwUpgradeManagers)
                        {
                            // Each remote processor is marked Failed with a localized message, so
                            // the UI shows why it was skipped.
                            remoteProcFWUpgradeManager.UpdateFirmwareUpgradeProgressStatus(ProcessorFirmwareStatus.UpgradeFailed, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.SystemUpgradeRemoteProcFirmwareMetaDataFileMissing));
                        }

                        Log.LogInformation("Excluding remote procs as we were unable to download firmware metadata file.");
                        // From here on only local managers take part, which drops every remote one
                        // from the upgrade pass.
                        processorFirmwareUpgradeManagers = processorFirmwareUpgradeManagers.OfType<LocalProcessorFirmwareUpgradeManagerBase>();
                    }


                    Log.LogInformation("Total number of processor for firmware upgrade : {ProcessorCount}",processorFirmwareUpgradeManagers.Count());
                    // Parallel.ForEach returns only after every body finishes. Exceptions thrown
                    // by bodies arrive as an AggregateException, which the catch below logs.
                    var parallelResult = Parallel.ForEach(processorFirmwareUpgradeManagers, pm => { pm.UpgradeFirmware(); });
                    Log.LogInformation($"Processor firmware upgrade parallel execution completed with ParallelLoopResult.IsCompleted : {parallelResult.IsCompleted}");
                    // Runs once, after all upgrades have ended.
                    DeviceCommandServer.Instance.ResetTCPCommunication();
                    Log.LogInformation("Reset TCP (IPL) communication after processor upgrade");
                }
                else
                {
                    Log.LogError("Processor firmware upgrade failed, Processor not responding or IsRemoteProcFirmwareUpgradeSupported featureflag not set.");
                }
            }
            catch (AggregateException ae)
            {
                // Flatten unwraps nested AggregateExceptions so that each inner error is logged on
                // its own.
                foreach (var e in ae.Flatten().InnerExceptions) Log.LogError(e);
            }
            catch (Exception e)
            {
                Log.LogError(e);
            }
            finally
            {
                // BeginInvoke queues the work without waiting. The completion handler then runs on
                // the UI thread, where bindings and command state may be touched.
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    Log.LogInformation("Updating UI on Processor firmware upgrade completion from ExecuteProcessorFirwareUpgradeCommand");
                    OnFirmwareUpgradeCompleted(processors);
                }));
            }       
        }

        /// <summary>
        /// The base returns false. An override returning true makes the factory build managers for
        /// a device firmware package upgrade, in both the upgrade and the refresh paths.
        /// </summary>
        public virtual bool IsUpgradingDeviceFirmwareUpgradePackage()
        {
            return false;
        }

        protected virtual void OnFirmwareUpgradeCompleted(List<ProcessorModelView> processors)
        {
            // Bindings are notified first, then the state moves to AfterUpgrade, and only then is
            // the message built, so it shows the after-upgrade success count.
            OnProcessorCommunicationCompleted(processors);
            UpgradeFirmwareViewState = UpgradeFirmwareViewState.AfterUpgrade;
            UpdateMessage(processors);
        }

        public override void Initialize()
        {
            base.Initialize();
            // The listener forwards package property names, so Version and DownloadDate bindings
            // can refresh when the package information changes.
            AddPropertyChangeListener(FirmwareFileProvider.Instance.FirmwarePackageInformation, FirmwarePackageInformation_PropertyChanged);
            // Setting this raises CanExecuteChanged and publishes the state event even on first
            // initialization.
            UpgradeFirmwareViewState = UpgradeFirmwareViewState.BeforeUpgrade;
            // First throws on an empty collection, so at least one processor system must exist
            // when Initialize runs.
            selectedProcessorSystem = ProjectModelView.GetInstance.DomainModelView.AllProcessorSystemModelViewCollection.First();
        }
        private void FirmwarePackageInformation_PropertyChanged(PropertyChangeEventArgs e)
        {
            // Re-raises the same property name on this view model.
            OnPropertyChanged(e.Value.PropertyName);
        }

        protected void SelectRequiredProcessorSystem()
        {
            // Selects the first system in the current UIContext and then re-checks whether upgrade
            // is possible.
            ProjectModelView.GetInstance.DomainModelView.AllProcessorSystemModelViewCollection.FirstOrDefault().IsSelected[UIContext] = true;
            RaiseCanUpgradeProcessorFirmware();
        }

        protected void RefreshProcessorFirmwareStatus(List<ProcessorModelView> processors)
        {
            // Re-entry guard: a second request while a refresh is running is ignored.
            if (upgradeFirmwareViewState != UpgradeFirmwareViewState.RefreshingProcessorStatus)
            {
                UpgradeFirmwareViewState = UpgradeFirmwareViewState.RefreshingProcessorStatus;
                Task.Run(() =>
                {
                    try
                    {
                        // Broker provisioning is waited on synchronously so that it finishes
                        // before the firmware status refresh begins on the same background thread.
                        BrokerProvisioningManager.Instance.ValidateAndProvisionBrokersAsync(processors,CancellationToken.None).Wait();
                        RefreshFirmwareStatus(processors);
                    }
                    catch (AggregateException ae)
                    {
                        // Inner exceptions are logged without flattening.
                        foreach (var e in ae.InnerExceptions) Log.LogError(e);
                    }
                    catch (Exception e)
                    {
                        Log.LogError(e);
                    }
                    finally
                    {
                        // Queued on the UI thread whatever the outcome: each processor's status is
                        // recomputed, its bindings are notified, and ResetProperties returns the
                        // view to BeforeUpgrade with a new message.
                        Dispatcher.BeginInvoke(new Action(() =>
                        {
                            foreach (var proc in processors)
                            {
                                UpdateFirmwareStatus(proc);
                            }
                            OnProcessorCommunicationCompleted(processors);
                            ResetProperties(processors);
                        }));
                    }
                });
            }
        }

        public void RefreshFirmwareStatus(List<ProcessorModelView> processors)
        {
            // Only activated processors are considered. Each gets a manager; a null manager marks
            // the processor Unreachable and is filtered out, and the rest are refreshed in
            // parallel. Example: 3 activated processors where one manager is null give 1
            // Unreachable and 2 refreshed.
            Parallel.ForEach(processors.Where(proc => proc.IsActivated)
            .AsParallel().Select(proc =>
            {
                ProcessorFirmwareUpgradeManagerBase procUpgradeMgr = CoreInfrastructure.Singleton<ProcessorFirmwareUpgradeManagerFactoryProvider>
                .Instance
                .GetProcessorFirmwareUpgradeFactory()
                .GetProcessorFirmwareUpgradeManager(proc, IsUpgradingDeviceFirmwareUpgradePackage());

                // The response state is set here, during manager creation, before any refresh
                // call.
                proc.ProcessorResponseState = (procUpgradeMgr == null ? DeviceResponseStateEnum.Unreachable : DeviceResponseStateEnum.Responsive);

                return procUpgradeMgr;
            }).Where(pm => pm != null), pm =>
            {
                pm.RefreshProcessorFirmwareStatus();
            });
        }

        private void ToggleExpandCollapseState(bool newState)
        {
            foreach (ProcessorSystemModelView procSystem in ProjectModelView.GetInstance.DomainModelView.AllProcessorSystemModelViewCollection)
            {
                // Expansion is stored per UIContext, so other contexts keep their own expanded
                // state.
                procSystem.IsExpanded[UIContext] = newState;
            }
        }

        protected void ToggleSelectDeselectState(bool newState)
        {
            foreach (ProcessorSystemModelView procSystem in ProjectModelView.GetInstance.DomainModelView.AllProcessorSystemModelViewCollection)
            {
                procSystem.IsSelected[UIContext] = newState;
            }
        }

        /// <summary>
        /// The background work writes these two properties, so raising them here on the UI thread
        /// makes the bindings re-read the new values.
        /// </summary>
        private void OnProcessorCommunicationCompleted(IEnumerable<ProcessorModelView> processors)
        {
            foreach (var processor in processors)
            {
                processor.OnPropertyChanged(nameof(ProcessorModelView.ProcessorResponseState));
                processor.OnPropertyChanged(nameof(ProcessorModelView.ProcessorFirmwareImage));
            }
        }

        private void RaiseCanUpgradeProcessorFirmware()
        {
            // The event carries no payload; it only signals that the upgrade command's
            // availability should be re-evaluated.
            var syncArgs = new UICommunicationEventArgs(UIContext, QuantumResiUICommunicationType.RaiseCanUpgradeProcessorFirmware);
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(syncArgs);
        }

        protected virtual void UpdateFirmwareStatus(ProcessorModelView processor)
        {
            // Cleared first, so a processor that fails any of the checks below ends with no status
            // at all.
            processor.FirmwareUpgradeProgressStatus = null;
            if (processor.IsActivated && processor.ProcessorResponseState == DeviceResponseStateEnum.Responsive && processor.ProcessorFirmwareImage != null && processor.ProcessorFirmwareImage.Firmware != null)
            {
                // FirmwareUpgradeNeeded when the processor's firmware can be upgraded. Otherwise the status
                // depends on the mode and on whether package information lists device firmware.
                if (processor.CanUpgradeFirmware())
                {
                    processor.UpdateFirmwareUpgradeProgressStatus(ProcessorFirmwareStatus.FirmwareUpgradeNeeded);
                }
                else
                {
                    if (processorFirmwareUpgradeMode == ProcessorFirmwareUpgradeMode.UpgradeDuringPegasusFirmwareUpgrade && FirmwareFileProvider.Instance.FirmwarePackageInformation.DeviceFirmwarePackageInformation != null)
                    {
                        
                        // In the device-package mode, a processor whose main firmware is current
                        // gets NotAvailableForDeviceUpgrade if it reported no device package or
                        // if its device package can be upgraded. Otherwise it gets AlreadyUptoDate.
                        if (processor.DeviceFirmwarePackage == null)
                        {
                            Log.LogInformation("Processor {ProcessorFullPath} is upto date but failed to report device firmware package, hence marking it as not available for device upgrade", processor.FullPathWithoutRootArea);
                            processor.UpdateFirmwareUpgradeProgressStatus(ProcessorFirmwareStatus.NotAvailableForDeviceUpgrade);
                        }
                        else if (processor.CanUpgradeDeviceFirmwarePackage())
                        {
                            Log.LogInformation("Processor is {ProcessorFullPath} upto date but device firmware package reported by it is not upto date, hence marking it as not available for device upgrade", processor.FullPathWithoutRootArea);
                            processor.UpdateFirmwareUpgradeProgressStatus(ProcessorFirmwareStatus.NotAvailableForDeviceUpgrade);
                        }
                        else
                        {
                            processor.UpdateFirmwareUpgradeProgressStatus(ProcessorFirmwareStatus.AlreadyUptoDate);
                        }
                    }
                    else
                    {
                        processor.UpdateFirmwareUpgradeProgressStatus(ProcessorFirmwareStatus.AlreadyUptoDate);
                    }
                }
            }
        }

        protected virtual void UpdateMessage(List<ProcessorModelView> processors)
        {
            // Only BeforeUpgrade, UpgradeInProgress and AfterUpgrade set a message; in
            // RefreshingProcessorStatus the previous text is kept.
            if (UpgradeFirmwareViewState == UpgradeFirmwareViewState.BeforeUpgrade)
            {
                // All returns true on an empty sequence, so a list with no activated processors
                // also shows the no-processor-reachable message.
                if (processors.Where((pro) => pro.IsActivated).All(proc => proc.ProcessorResponseState == DeviceResponseStateEnum.Unreachable))
                {
                    Message = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.NoProcessorReachable);
                }
                else if(processors.Any(proc => proc.IsFirmwareFetchFailed()))
                {
                    Message = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ProcessorFirmwareFetchFailed);
                }
                else
                {
                    // The overall status message with version and download date appears only when
                    // at least one processor is available for upgrade.
                    Message = processors.Any(proc => proc.IsAvailableForUpgrade()) ? BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.OverallProcessorFirmwareStatus, Version, DownloadDate) : BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.NoProcessorAvailableforFirmwareUpgrade);
                }
            }
            else if (UpgradeFirmwareViewState == UpgradeFirmwareViewState.UpgradeInProgress)
            {
                Message = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.FirmwareUpgradeInProgress, processors.Count, Version);
            }
            else if (UpgradeFirmwareViewState == UpgradeFirmwareViewState.AfterUpgrade)
            {
                // Counts only processors whose status is UpgradeSuccess. Example: 5 processors with 3 at
                // UpgradeSuccess and 2 at Failed or null give 3.
                Message = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.FirmwareUpgradeCompleted, processors.Count(proc => proc.FirmwareUpgradeProgressStatus != null && proc.FirmwareUpgradeProgressStatus.Status == ProcessorFirmwareStatus.UpgradeSuccess), Version);
            }
        }

        #endregion Methods
        
        /// <summary>
        /// Each read returns the shared logger for this type.
        /// </summary>
        private static ILogger<ProcessorFirmwareUpgradeViewModelBase> Log => BelridorLogging<ProcessorFirmwareUpgradeViewModelBase>.Log;
    }
}
