/*
 * Backs the diagnostics tree for the selected root area. It filters which activated zones and
 * shade groups count as available, and it sends light levels, shade scenes, motor directions and
 * identify (flash/wiggle) toggles to the nodes. It also tracks whether any activated processor
 * answers a ping. Selecting the Diagnostics tab, or switching the diagnostics action to individual
 * loads, starts a BackgroundWorker that pings the activated processors and publishes
 * IsAnyProcessorResponding and IsWaitingForResponse; leaving either one stops checking and turns
 * flashing off. Each send first turns flashing off, then checks the node's own processor state and
 * shows an error dialog instead of sending when that processor is not responding.
 */
namespace Belridor.Gulliver.QuantumResi.Diagnostics
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Input;
    using System.Windows.Threading;

    using Belridor.Gulliver.Infrastructure.Configuration;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
    using Belridor.Gulliver.InfoObjects.ReferenceInfo;
    using Belridor.Gulliver.ModelViews;
    using Belridor.Gulliver.QuantumResi.Common;
    using Belridor.Gulliver.QuantumResi.Main;
    using Belridor.Gulliver.QuantumResi.Transfer;
    using Belridor.Gulliver.UIFramework;
    using Belridor.Gulliver.UIFramework.WpfCore;
    using Belridor.Gulliver.UIFramework.WpfCore.Events;

    /// <summary>
    /// Selection, commands and event wiring come from the TreeViewModel base. Initialize,
    /// ConfigureCommands and ConfigureEventSubscriptions each call the base first, so its setup is
    /// in place before this class adds its own.
    /// </summary>
    public class DiagnosticsZoneTreeViewModel : TreeViewModel
    {
        /// <summary>
        /// Starts at All in Initialize; changing it re-evaluates
        /// IsActivatedZonesOrShadeGroupAvailable.
        /// </summary>
        private DiagnosticTreeFilterOption selectedDiagnosticTreeFilterOption;
        /// <summary>
        /// Written by the send setters and StartVerifyingCommunicationToProcessors on the calling
        /// thread, and by VerifyCommunicationToProcessors on the worker thread.
        /// </summary>
        private bool isAnyProcessorResponding;
        /// <summary>
        /// Created once in Initialize and reused for every check; only
        /// StartVerifyingCommunicationToProcessors calls RunWorkerAsync.
        /// </summary>
        private BackgroundWorker processorFinder;
        /// <summary>
        /// Set true when a check starts and cleared by the completion handler.
        /// </summary>
        private bool isWaitingForResponse;
        /// <summary>
        /// Lets an action change start or stop checking only while the Diagnostics tab is shown.
        /// </summary>
        private bool isDiagnosticsTabSelected;
        /// <summary>
        /// The last action received; the tab select and deselect handlers read it to decide whether
        /// checking applies.
        /// </summary>
        private DiagnosticsAction currentDiagnosticsAction;
        /// <summary>
        /// Flag set read by IsExecutingTestCases; when that flag is set, the background ping and
        /// its cancellation are skipped.
        /// </summary>
        internal static DummyOptions dummyOptions;
        /// <summary>
        /// Filled on first read of MotorStates and then kept for the life of the view model.
        /// </summary>
        private List<AssignmentCommandType> motorStates;

        public DiagnosticsZoneTreeViewModel()
        {
        }

        /// <summary>
        /// Must run before the start and stop methods are used, because it creates the worker and
        /// attaches its DoWork and RunWorkerCompleted handlers.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            this.selectedDiagnosticTreeFilterOption = DiagnosticTreeFilterOption.All;
            this.processorFinder = new BackgroundWorker();
            this.processorFinder.WorkerSupportsCancellation = true;
            this.processorFinder.DoWork += this.processorFinder_DoWork;
            this.processorFinder.RunWorkerCompleted += this.processorFinder_RunWorkerCompleted;
        }

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            // The command passes a tree node as its parameter; IdentifyNode ignores nodes that are
            // neither zones nor shade groups.
            this.IdentifyCommand = new DelegateCommand<AssignableObjectModelViewBase>(IdentifyNode);
        }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();

            // Changes to the action selector decide whether processor checking runs.
            this.SubscribeToEvent<ActionSelectorChangedEvent<DiagnosticsAction>, UIEventArgs<DiagnosticsAction>>(
                DiagnosticsActionChanged);
            // The predicate lets through only events whose context is Application, so changes from
            // other contexts never reach OnCommunicationModeChange.
            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(
                this.OnCommunicationModeChange,
                (UICommunicationType)QuantumResiUICommunicationType.CommunicationModePropertyChanged,
                args => ((UIEventArgs<object>)args).UIContext == UIContext.Application);
        }
        
        /// <summary>
        /// Catches application-level tab selection before the base handles it. The 'as' cast gives
        /// null for data that is not a tab, and the null check filters that out.
        /// </summary>
        protected override void OnObjectSelected(UIEventArgs eventArguments)
        {
            if (((UIEventArgs<object>)eventArguments).UIContext == UIContext.Application)
            {
                ApplicationMainTab selectedTab = ((UIEventArgs<object>)eventArguments).Data as ApplicationMainTab;
                if (selectedTab != null && selectedTab == ApplicationMainTab.Diagnostics)
                {
                    this.OnDiagnosticsTabSelected(eventArguments);
                }
            }
            
            base.OnObjectSelected(eventArguments);
        }

        /// <summary>
        /// Mirrors OnObjectSelected, except that the base runs first; checking then stops when the
        /// Diagnostics tab is left.
        /// </summary>
        protected override void OnObjectDeSelected(UIEventArgs eventArguments)
        {
            base.OnObjectDeSelected(eventArguments);

            if (((UIEventArgs<object>)eventArguments).UIContext == UIContext.Application)
            {
                ApplicationMainTab selectedTab = ((UIEventArgs<object>)eventArguments).Data as ApplicationMainTab;
                if (selectedTab != null && selectedTab == ApplicationMainTab.Diagnostics)
                {
                    this.OnDiagnosticsTabDeSelected(eventArguments);
                }
            }
        }

        /// <summary>
        /// The order matters. The listener is removed and flashing turned off while SelectedNode
        /// still refers to the old node; then the base changes the selection and the listener is
        /// added to the new node. Reversing these steps would leave a listener on the old node and
        /// the old device still flashing.
        /// </summary>
        protected override void SelectedItemChanged(object parameter)
        {
            this.RemovePropertyChangeListenerForSelectedNode();
            this.TurnFlashingWigglingOff();
            base.SelectedItemChanged(parameter);
            this.AddPropertyChangeListenerForSelectedNode();
        }

        private void RemovePropertyChangeListenerForSelectedNode()
        {
            if (this.SelectedNode != null)
            {
                this.SelectedNode.PropertyChanged -= Handle_PropertyChanged;
            }
        }

        private void AddPropertyChangeListenerForSelectedNode()
        {
            if (this.SelectedNode != null)
            {
                this.SelectedNode.PropertyChanged += Handle_PropertyChanged;
            }
        }

        /// <summary>
        /// Maps node property names to this view model's wrapper names, so bindings on
        /// SelectedZoneLightLevel or SelectedShadeGroupScene refresh when the node's value changes
        /// underneath. Other senders and other property names are ignored.
        /// </summary>
        private void Handle_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (sender is ZoneModelView)
            {
                if (e.PropertyName == "ZoneLightLevel")
                {
                    this.OnPropertyChanged("SelectedZoneLightLevel");
                }
                return;
            }

            if (sender is ShadeGroupModelView)
            {
                if (e.PropertyName == "ShadeGroupScene")
                {
                    this.OnPropertyChanged("SelectedShadeGroupScene");
                }
                return;
            }
        }

        /// <summary>
        /// Called before every send and on each selection change, so only the node now being used
        /// can be left flashing. Only a node in FlashWiggle is switched to Off. An
        /// InvalidOperationException from the Identify setter is swallowed so the caller's own
        /// action still goes ahead.
        /// </summary>
        private void TurnFlashingWigglingOff()
        {
            try
            {
                if (this.SelectedNode is ZoneModelView)
                {
                    if (((ZoneModelView)this.SelectedNode).Identify == DeviceComponentIdentifyEnum.FlashWiggle)
                    {
                        ((ZoneModelView)this.SelectedNode).Identify = DeviceComponentIdentifyEnum.Off;

                        // Wait for some time to make the command reach the processor as the commands are sent asynchronously
                        System.Threading.Thread.Sleep(400);
                    }

                    return;
                }

                if (this.SelectedNode is ShadeGroupModelView)
                {
                    if (((ShadeGroupModelView)this.SelectedNode).Identify == DeviceComponentIdentifyEnum.FlashWiggle)
                    {
                        ((ShadeGroupModelView)this.SelectedNode).Identify = DeviceComponentIdentifyEnum.Off;
                    }

                    return;
                }
            }
            catch (InvalidOperationException)
            {
                // Ignore it, the Command will be dealt separately
            }
        }

        /// <summary>
        /// Compares the configured communication mode text with the Offline name, ignoring case;
        /// for example 'offline' and 'OFFLINE' both count as offline. OnCommunicationModeChange
        /// re-raises it.
        /// </summary>
        public bool IsCommunicationModeOffline
        {
            get
            {
                return string.Compare(
                    GulliverConfiguration.Instance.CommunicationMode,
                    TransferMode.Offline.ToString(),
                    StringComparison.OrdinalIgnoreCase) == 0;
            }
        }

        /// <summary>
        /// Read-only for bindings; the send setters, StartVerifyingCommunicationToProcessors and
        /// the background check change the backing field and raise the notification themselves.
        /// </summary>
        public bool IsAnyProcessorResponding
        {
            get { return this.isAnyProcessorResponding; }
        }

        public bool IsWaitingForResponse
        {
            get { return this.isWaitingForResponse; }
        }

        public ParameterValueDisplayObject SelectedZoneLightLevel
        {
            get { return (this.SelectedNode as ZoneModelView).ZoneLightLevel; }

            // A null value sends nothing and only queues a refresh, so the control re-reads the
            // node's level. A value whose DisplayValue equals the current level is also ignored,
            // so choosing the same level again sends nothing.
            set
            {
                this.TurnFlashingWigglingOff();

                if (value != null)
                {
                    ZoneModelView selectedZone = this.SelectedNode as ZoneModelView;
                    if (selectedZone.ZoneLightLevel == null || selectedZone.ZoneLightLevel.DisplayValue != value.DisplayValue)
                    {
                        // Neochroma loads get a copy of the value tagged with
                        // SwitchedLevelChangeRequest instead of the value itself; all other loads
                        // take the value as given.
                        if (selectedZone.AssignedLoadType == AssignLoadType.Neochroma)
                        {
                            selectedZone.ZoneLightLevel = new ParameterValueDisplayObject(value.DisplayString, value.DisplayValue, AssignmentCommandType.SwitchedLevelChangeRequest);
                        }
                        else
                        {
                            selectedZone.ZoneLightLevel = value;
                        }

                        // The level has already been written to the node before this check, and
                        // the check uses the node's own responding flag. A responding node also
                        // marks the whole screen as responding.
                        if (selectedZone.IsProcessorResponding)
                        {
                            this.isAnyProcessorResponding = true;
                            this.OnPropertyChanged("IsAnyProcessorResponding");
                            this.RaisePropertyChangedEvent("SelectedZoneLightLevel");
                        }
                        else
                        {
                            // When the processor is not responding, the user sees an error and a
                            // change notification is queued at Render priority, so the control
                            // re-reads the getter after the current update.
                            this.MessageDialogService.ShowError(
                                message: languageManager.GetString(I18NStringKey.LAP_CannotSendCommand_ProcessorNotResponding));
                            this.RaisePropertyChangedEventAsync("SelectedZoneLightLevel", DispatcherPriority.Render);
                        }
                    }
                }
                else
                {
                    this.RaisePropertyChangedEventAsync("SelectedZoneLightLevel", DispatcherPriority.Render);
                }
            }
        }

        public ParameterValueDisplayObject SelectedShadeGroupScene
        {
            get { return (this.SelectedNode as ShadeGroupModelView).ShadeGroupScene; }

            set
            {
                // Same flow as SelectedZoneLightLevel, but with no null guard and no type-specific
                // wrapper. The value must be non-null whenever the node already has a scene,
                // because value.DisplayValue is compared.
                this.TurnFlashingWigglingOff();
                ShadeGroupModelView shadeGroup = this.SelectedNode as ShadeGroupModelView;
                if (shadeGroup.ShadeGroupScene == null || shadeGroup.ShadeGroupScene.DisplayValue != value.DisplayValue)
                {
                    shadeGroup.ShadeGroupScene = value;
                    if (shadeGroup.IsProcessorResponding)
                    {
                        this.isAnyProcessorResponding = true;
                        this.OnPropertyChanged("IsAnyProcessorResponding");
                    }
                    else
                    {
                        this.MessageDialogService.ShowError(
                            message: languageManager.GetString(I18NStringKey.LAP_CannotSendCommand_ProcessorNotResponding));
                        this.RaisePropertyChangedEventAsync("SelectedShadeGroupScene", DispatcherPriority.Render);
                    }
                }
            }
        }
        
        /// <summary>
        /// Re-raised when the filter changes, when the tab is selected and when the action switches
        /// to DiagnoseIndividualLoads.
        /// </summary>
        public bool IsActivatedZonesOrShadeGroupAvailable
        {
            get
            {
                return CheckForActivatedZonesAndShadeGroups();
            }
        }

        /// <summary>
        /// Reads the descendant activated count that matches the filter and returns true when it is
        /// above zero. For example, All with 2 shade groups and 0 zones gives 2 + 0 &gt; 0, so
        /// true; Fan with no fan zones gives false. Any filter value not listed falls through to
        /// false.
        /// </summary>
        private bool CheckForActivatedZonesAndShadeGroups()
        {
            var selectedRootArea = ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView;
            switch (this.SelectedDiagnosticTreeFilterOption)
            {
                case DiagnosticTreeFilterOption.All:
                    if ((selectedRootArea.DescendantActivatedShadeGroupsCount + selectedRootArea.DescendantActivatedZonesCount) > 0)
                    {
                        return true;
                    }

                    break;
                case DiagnosticTreeFilterOption.Lights:
                    if (selectedRootArea.DescendantActivatedLightingZonesCount > 0)
                    {
                        return true;
                    }

                    break;
                case DiagnosticTreeFilterOption.Shades:
                    if (selectedRootArea.DescendantActivatedShadeGroupsCount > 0)
                    {
                        return true;
                    }

                    break;
                case DiagnosticTreeFilterOption.Integration:
                    if (selectedRootArea.DescendantActivatedIntegrationZonesCount > 0)
                    {
                        return true;
                    }

                    break;
                case DiagnosticTreeFilterOption.Motor:
                    if (selectedRootArea.DescendantActivatedMotorZonesCount > 0)
                    {
                        return true;
                    }

                    break;
                case DiagnosticTreeFilterOption.CCOMaintained:
                    if (selectedRootArea.DescendantActivatedCCOMaintainedZonesCount > 0)
                    {
                        return true;
                    }

                    break;
                case DiagnosticTreeFilterOption.Fan:
                    if (selectedRootArea.DescendantActivatedFanZonesCount > 0)
                    {
                        return true;
                    }

                    break;
                default:
                    break;
            }

            return false;
        }

        /// <summary>
        /// Tree items are the areas of the currently selected root area, looked up again on every
        /// access.
        /// </summary>
        public override ICollection SourceCollection
        {
            get { return ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView.AreaModelViewCollection; }
        }

        /// <summary>
        /// Every declared filter value, in enum order, for the filter picker.
        /// </summary>
        public Array AllDiagnosticTreeFilterOptions
        {
            get { return Enum.GetValues(typeof(DiagnosticTreeFilterOption)); }
        }

        /// <summary>
        /// Raises notifications only when the value actually changes. Availability is raised as
        /// well, because the count it checks depends on the filter.
        /// </summary>
        public DiagnosticTreeFilterOption SelectedDiagnosticTreeFilterOption
        {
            get { return this.selectedDiagnosticTreeFilterOption; }

            set
            {
                if (this.selectedDiagnosticTreeFilterOption != value)
                {
                    this.selectedDiagnosticTreeFilterOption = value;
                    this.RaisePropertyChangedEvent("SelectedDiagnosticTreeFilterOption");
                    this.RaisePropertyChangedEvent("IsActivatedZonesOrShadeGroupAvailable");
                }
            }
        }

        /// <summary>
        /// Builds the motor direction choices from the reference table for OpenCloseStop controls in
        /// the MotorLimit group, with SingleActivate removed. List.Remove drops only the first
        /// occurrence and does nothing if the item is absent. Callers get a read-only wrapper over
        /// the cached list.
        /// </summary>
        public ReadOnlyCollection<AssignmentCommandType> MotorStates
        {
            get
            {
                if (this.motorStates == null)
                {
                    this.motorStates = new List<AssignmentCommandType>(
                        ControlTypeCommandTypeParameterTypeReference.Instance.GetAssignmentCommandTypeList(
                            controlType: ControlType.OpenCloseStop,
                            assignmentCommandGroup: AssignmentCommandGroup.MotorLimit));
                    this.motorStates.Remove(AssignmentCommandType.SingleActivate);
                }

                return this.motorStates.AsReadOnly();
            }
        }

        /// <summary>
        /// The getter always returns Raise; the setter sends the chosen direction to the selected
        /// zone. Selections that are not zones are ignored. Unlike the level and scene setters, the
        /// value is written to the zone only when its processor is responding.
        /// </summary>
        public AssignmentCommandType MotorDirectionValue
        {
            get
            {
                return AssignmentCommandType.Raise;
            }

            set
            {
                this.TurnFlashingWigglingOff();
                ZoneModelView selectedZone = this.SelectedNode as ZoneModelView;
                if (selectedZone != null)
                {
                    if (selectedZone.IsProcessorResponding)
                    {
                        selectedZone.MotorDirectionValue = value;
                        this.isAnyProcessorResponding = true;
                        this.OnPropertyChanged("IsAnyProcessorResponding");
                    }
                    else
                    {
                        this.MessageDialogService.ShowError(
                            message: languageManager.GetString(I18NStringKey.LAP_CannotSendCommand_ProcessorNotResponding));
                    }
                }
            }
        }

        public ICommand IdentifyCommand { get; private set; }

        /// <summary>
        /// Toggles the node passed by the command, which need not be the selected node. Off becomes
        /// FlashWiggle, and any other Identify value becomes Off. An InvalidOperationException
        /// during the toggle shows an error specific to flash/wiggle instead of propagating.
        /// </summary>
        private void IdentifyNode(AssignableObjectModelViewBase node)
        {
            try
            {
                if (node is ZoneModelView)
                {
                    ZoneModelView zone = node as ZoneModelView;
                    if (zone.IsProcessorResponding)
                    {
                        if (zone.Identify == DeviceComponentIdentifyEnum.Off)
                        {
                            zone.Identify = DeviceComponentIdentifyEnum.FlashWiggle;
                        }
                        else
                        {
                            zone.Identify = DeviceComponentIdentifyEnum.Off;
                        }
                    }
                    else
                    {
                        this.MessageDialogService.ShowError(
                            message: languageManager.GetString(I18NStringKey.LAP_CannotSendCommand_ProcessorNotResponding));
                    }

                    return;
                }

                if (node is ShadeGroupModelView)
                {
                    ShadeGroupModelView shadeGroup = node as ShadeGroupModelView;
                    if (shadeGroup.IsProcessorResponding)
                    {
                        if (shadeGroup.Identify == DeviceComponentIdentifyEnum.Off)
                        {
                            shadeGroup.Identify = DeviceComponentIdentifyEnum.FlashWiggle;
                        }
                        else
                        {
                            shadeGroup.Identify = DeviceComponentIdentifyEnum.Off;
                        }
                    }
                    else
                    {
                        this.MessageDialogService.ShowError(
                            message: languageManager.GetString(I18NStringKey.LAP_CannotSendCommand_ProcessorNotResponding));
                    }

                    return;
                }
            }
            catch (InvalidOperationException)
            {
                this.MessageDialogService.ShowError(
                    message: languageManager.GetString(I18NStringKey.LAP_CannotSendCommand_ProcessorNotResponding_Flashwiggle));
            }
        }

        /// <summary>
        /// Checking starts only when the current action is DiagnoseIndividualLoads. The filter, the
        /// availability and each area's counts are then re-raised so bindings re-read them.
        /// </summary>
        private void OnDiagnosticsTabSelected(UIEventArgs args)
        {
            this.isDiagnosticsTabSelected = true;

            if (this.currentDiagnosticsAction == DiagnosticsAction.DiagnoseIndividualLoads)
            {
                this.StartVerifyingCommunicationToProcessors();
                this.RaisePropertyChangedEvent("SelectedDiagnosticTreeFilterOption");
                this.RaisePropertyChangedEvent("IsActivatedZonesOrShadeGroupAvailable");
                this.RaisePropertyChangeForAreaDescendants();
            }
        }

        /// <summary>
        /// Re-raises each area's descendant activated counts in AreasCollectionView so any bindings
        /// on those counts re-read them.
        /// </summary>
        private void RaisePropertyChangeForAreaDescendants()
        {
            foreach (AreaModelView area in AreasCollectionView)
            {
                area.OnPropertyChanged("DescendantActivatedZonesCount");
                area.OnPropertyChanged("DescendantActivatedLightingZonesCount");
                area.OnPropertyChanged("DescendantActivatedShadeGroupsCount");
                area.OnPropertyChanged("DescendantActivatedMotorZonesCount");
                area.OnPropertyChanged("DescendantActivatedCCOMaintainedZonesCount");
                area.OnPropertyChanged("DescendantActivatedFanZonesCount");
                area.OnPropertyChanged("DescendantActivatedIntegrationZonesCount");
            }
        }

        /// <summary>
        /// Stops checking only under the same action that would have started it.
        /// </summary>
        private void OnDiagnosticsTabDeSelected(UIEventArgs args)
        {
            this.isDiagnosticsTabSelected = false;
            if (this.currentDiagnosticsAction == DiagnosticsAction.DiagnoseIndividualLoads)
            {
                this.StopVeriifyingCommunicationToProcessors();
            }
        }

        /// <summary>
        /// A null argument is ignored; otherwise the offline flag is re-raised for bindings.
        /// </summary>
        private void OnCommunicationModeChange(UIEventArgs args)
        {
            if (args != null)
            {
                this.RaisePropertyChangedEvent("IsCommunicationModeOffline");
            }
        }
        
        /// <summary>
        /// The action is stored after the start or stop decision. While the tab is hidden, a change
        /// is only recorded here and is acted on later in OnDiagnosticsTabSelected. Switching to
        /// any other action stops checking.
        /// </summary>
        private void DiagnosticsActionChanged(UIEventArgs<DiagnosticsAction> eventArgs)
        {
            if (this.isDiagnosticsTabSelected)
            {
                if (eventArgs.Data == DiagnosticsAction.DiagnoseIndividualLoads)
                {
                    this.StartVerifyingCommunicationToProcessors();
                    this.RaisePropertyChangedEvent("IsActivatedZonesOrShadeGroupAvailable");
                    this.RaisePropertyChangeForAreaDescendants();
                }
                else
                {
                    this.StopVeriifyingCommunicationToProcessors();
                }
            }
            
            this.currentDiagnosticsAction = eventArgs.Data;
        }

        /// <summary>
        /// Clears the waiting flag unless the run reports that it was cancelled.
        /// </summary>
        private void processorFinder_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            if (e.Cancelled == false)
            {
                this.isWaitingForResponse = false;
                this.OnPropertyChanged("IsWaitingForResponse");
            }
        }

        /// <summary>
        /// Runs on the worker thread; the whole ping happens here, and its result is written to the
        /// shared field.
        /// </summary>
        private void processorFinder_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            this.VerifyCommunicationToProcessors();
        }

        /// <summary>
        /// Shows waiting and assumes a processor is responding until the ping says otherwise, so
        /// sends are not blocked meanwhile. During test execution the worker is not started, so the
        /// waiting flag stays true.
        /// </summary>
        private void StartVerifyingCommunicationToProcessors()
        {
            this.isWaitingForResponse = true;
            this.OnPropertyChanged("IsWaitingForResponse");
            this.isAnyProcessorResponding = true;
            this.OnPropertyChanged("IsAnyProcessorResponding");
            if (!IsExecutingTestCases && !this.processorFinder.IsBusy)
            {
                this.processorFinder.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Turns flashing off and requests cancellation if a run is active. CancelAsync only sets a
        /// request, and a ping already in progress still runs to its end.
        /// </summary>
        private void StopVeriifyingCommunicationToProcessors()
        {
            if (!IsExecutingTestCases)
            {
                this.TurnFlashingWigglingOff();

                var worker = this.processorFinder;
                if (worker != null && worker.IsBusy)
                {
                    worker.CancelAsync();
                }
            }
        }

        /// <summary>
        /// Sets the flag to false first, so with no activated processors it ends false without any
        /// ping. Processors from every system are flattened and kept only if IsActivated;
        /// communication is reset if required, then one ping covers all of them.
        /// </summary>
        private void VerifyCommunicationToProcessors()
        {
            this.isAnyProcessorResponding = false;

            // Loop through the checked processors and check if they are reachable 
            // If atleast one processor is responding, update the state
            var checkedProcessors = ProjectModelView.GetInstance.DomainModelView.AllProcessorSystemModelViewCollection
                .SelectMany(system => system.ProcessorModelViewCollection,
                (system, processor) => new { system, processor })
                .Where(a => a.processor.IsActivated)
                .Select(a => a.processor)
                .ToList();
            if (checkedProcessors.Count > 0)
            {
                // Reset communication before sending verify command.
                QuantumResi.CommunicationHelper.ResetCommunicationIfRequired();
                var processorResponse = ProjectModelView.GetInstance.DomainModelView.PingWithResponseState(checkedProcessors).ProcessorResponseStateEnum;
                // Errors, NoResponse and any state not listed count as not responding; a full or
                // partial reply (007's ProcessorsResponse: ResponseReceived, PartialResponse),
                // CompletedWithNoTargetResponding and PingCompleted count as responding.
                switch (processorResponse)
                {
                    case DeviceResponseStateEnum.Errors:
                        this.isAnyProcessorResponding = false;
                        break;
                    case DeviceResponseStateEnum.ResponseReceived:
                    case DeviceResponseStateEnum.PartialResponse:
                    case DeviceResponseStateEnum.CompletedWithNoTargetResponding:
                    case DeviceResponseStateEnum.PingCompleted:
                        this.isAnyProcessorResponding = true;
                        break;
                    case DeviceResponseStateEnum.NoResponse:
                    default:
                        this.isAnyProcessorResponding = false;
                        break;
                }               
            }

            // Raised in every case, including when there are no processors, so bindings pick up
            // the final value.
            this.OnPropertyChanged("IsAnyProcessorResponding");
        }
        
        /// <summary>
        /// True whenever the IsExecutingTestCases bit of dummyOptions is set, whatever other bits
        /// are set, because masking with that bit leaves exactly that bit.
        /// </summary>
        private static bool IsExecutingTestCases
        {
            get
            {
                return (dummyOptions & DummyOptions.IsExecutingTestCases) == DummyOptions.IsExecutingTestCases;
            }
        }
    }
}
