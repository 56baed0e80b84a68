/*
 * Drives the left pane of the diagnostics screen. It keeps a sorted, filtered list of processor
 * systems that have a link node supporting the newer protocol, picks one, selects its first
 * assigned supporting link node in the area tree, and refreshes processor response states through
 * a background sequencer. Selecting a system runs SelectFirstLinkNode and then
 * RefreshProcessorResponseStatus, which cancels any earlier refresh before scheduling a new one
 * with a fresh CancellationTokenSource. That source is the state shared with the background work,
 * and tab deselection, project close and disposal cancel it. The system list is re-read when the
 * ClearConnect action is chosen, or when the Diagnostics tab is shown while that action is active.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Main;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.Diagnostics
{
    public class DiagnosticsLeapDevicesLeftViewModel : TreeViewModel
    {
        /// <summary>
        /// Cancels the current response-state refresh. It is replaced on each refresh and set to
        /// null by CancelToken after cancelling.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource;
        private FilteredCollection<ProcessorSystemModelView> processorSystemCollection;
        private ProcessorSystemModelView selectedProcessorSystem;
        private bool isNoProcessorAvailable;
        /// <summary>
        /// Holds a combination of DeviceStatus flags. Initialize sets all five of them.
        /// </summary>
        private DeviceStatus selectedStatusFilters;
        /// <summary>
        /// Remembered so that showing the Diagnostics tab again refreshes only while the
        /// ClearConnect action is the current one.
        /// </summary>
        private DiagnosticsAction currentDiagnosticsAction;
        private readonly IWorkSequencer sequencer;

        public DiagnosticsLeapDevicesLeftViewModel(IWorkSequencer sequencer)
        {
            // When no sequencer is injected, it falls back to a DefaultWorkSequencer built on this
            // view model's Dispatcher.
            this.sequencer = sequencer ?? new DefaultWorkSequencer(Dispatcher);
        }

        public FilteredCollection<ProcessorSystemModelView> ProcessorSystemCollection
        {
            get
            {
                // Created on first read and then kept. RefreshProcessorSystem later calls
                // UpdateProperties on this same instance.
                if (processorSystemCollection == null)
                {
                    // A system passes only if it has processors and one of them has a link node
                    // for which IsLinkNodeSupportsLEAP is true. Passing systems are sorted with
                    // ProcessorSystemAlphaNumericComparer, and the source is the domain's
                    // AllProcessorSystemModelViewCollection.
                    processorSystemCollection = new FilteredCollection<ProcessorSystemModelView>
                        (processorSystem => processorSystem.ProcessorModelViewCollection.Count > 0 && processorSystem.ProcessorModelViewCollection.Any(processorModelView => processorModelView.LinkNodeModelViewCollection.Any(linkModelView => linkModelView.IsLinkNodeSupportsLEAP()))
                        , list => list.Sort(new ProcessorSystemAlphaNumericComparer()), ProjectModelView.GetInstance.DomainModelView.AllProcessorSystemModelViewCollection);
                }

                return processorSystemCollection;
            }
        }

        public bool IsNoProcessorAvailable
        {
            get { return isNoProcessorAvailable; }
            set
            {
                // There is no equality guard, so every assignment raises a change notification,
                // even when the value is unchanged.
                isNoProcessorAvailable = value;
                RaisePropertyChangedEvent(nameof(IsNoProcessorAvailable));
            }
        }

        public ProcessorSystemModelView SelectedProcessorSystem
        {
            get { return selectedProcessorSystem; }
            set
            {
                // Assigning the same system again does nothing. RefreshProcessorSystem relies on
                // this by calling RefreshProcessorResponseStatus itself when a system is already
                // selected.
                if (selectedProcessorSystem != value)
                {
                    selectedProcessorSystem = value;
                    // The field is set before the follow-up work, because SelectFirstLinkNode and
                    // the background refresh both read it.
                    OnSelectedProcessorSystemChanged();
                    RaisePropertyChangedEvent(nameof(SelectedProcessorSystem));
                }
            }
        }

        public AreaModelView RootAreaModelView
        {
            get
            {
                // Read from the application view model on every access, so it follows whichever
                // root area is selected there.
                return ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView;
            }
        }

        public override System.Collections.ICollection SourceCollection
        {
            get
            {
                // The tree's items are the instance and non-templated areas of the current root
                // area.
                return RootAreaModelView.InstanceAndNonTemplatedAreaCollection;
            }
        }

        public DeviceStatus SelectedStatusFilters
        {
            get { return selectedStatusFilters; }
            set
            {
                if (selectedStatusFilters != value)
                {
                    selectedStatusFilters = value;
                    // Each real change is published as a SelectedStatusForClearConnectDevices UI
                    // communication event carrying the flags. That event is how other views learn
                    // the filter, since this view model does not apply it itself.
                    var args = new UICommunicationEventArgs(QuantumResiUICommunicationType.SelectedStatusForClearConnectDevices, selectedStatusFilters);
                    EventMessenger.PublishUICommunicationEvent(args);
                }
            }
        }
        public bool ShowCCXNetwokStrengthDetails
        {
            get
            {
                // True only when the NetworkStrengthAndChannel feature flag is on and the selected
                // tree node is a PegasusLinkNodeModelView.
                return (FeatureFlagServiceProvider.FeatureFlagTypeExtentionMethods.IsFeatureFlagEnabled(FeatureFlagType.NetworkStrengthAndChannel) && SelectedNode is PegasusLinkNodeModelView);
            }
        }

        public override void Initialize()
        {
            base.Initialize();
            // Starts with every status shown. As long as this combination differs from the field's
            // default value, the assignment also publishes the initial filter.
            SelectedStatusFilters = DeviceStatus.NotActivated | DeviceStatus.NotConnected | DeviceStatus.Connected | DeviceStatus.Unknown | DeviceStatus.RequireFirmwareUpdate;
        }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // Only application-level close project events cancel the refresh.
            SubscribeToEvent<CloseProjectEvent, CloseProjectEventArgs>(OnCloseProject, (args) => args.UIContext == Gulliver.UIFramework.WpfCore.UIContext.Application);
            SubscribeToEvent<ActionSelectorChangedEvent<DiagnosticsAction>, UIEventArgs<DiagnosticsAction>>(DiagnosticsActionChanged);
            // Delivered asynchronously and without a filter. When a ClearConnect refresh
            // completes, SelectedProcessorSystem is re-announced so bindings read it again.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnClearConnectTypeXRefreshOperationCompleted, QuantumResiUICommunicationType.ClearConnectTypeXRefreshOperationCompleted, null, runOnUIThread: true);
        }

        protected override void OnObjectSelected(UIEventArgs eventArguments)
        {
            // A link node picked in the processor view is mirrored into this tree, while selecting
            // the Diagnostics main tab may reload the system list. In both cases the base handler
            // runs last.
            if (eventArguments.UIContext == QuantumResiUIContext.DiagnosticsProcessorView && eventArguments.Data is ModelViews.LinkNodeModelView)
            {
                OnLinkNodeSelect(eventArguments);
            }
            else if (eventArguments.UIContext == Gulliver.UIFramework.WpfCore.UIContext.Application)
            {
                ApplicationMainTab applicationMainTab = eventArguments.Data as ApplicationMainTab;

                if (applicationMainTab != null && applicationMainTab == ApplicationMainTab.Diagnostics)
                {
                    OnDiagnosticsTabSelected(eventArguments);
                }
            }

            base.OnObjectSelected(eventArguments);
        }

        protected override void OnObjectDeSelected(UIEventArgs eventArguments)
        {
            // Here the base handler runs first, and then leaving the Diagnostics tab cancels any
            // pending refresh.
            base.OnObjectDeSelected(eventArguments);

            if (eventArguments.UIContext == Gulliver.UIFramework.WpfCore.UIContext.Application)
            {
                ApplicationMainTab applicationMainTab = eventArguments.Data as ApplicationMainTab;

                if (applicationMainTab != null && applicationMainTab == ApplicationMainTab.Diagnostics)
                {
                    OnDiagnosticsTabDeSelected(eventArguments);
                }
            }
        }

        private void OnClearConnectTypeXRefreshOperationCompleted(UICommunicationEventArgs obj)
        {
            RaisePropertyChangedEvent(nameof(SelectedProcessorSystem));
        }

        protected override void OnDispose()
        {
            // Cancelling before base disposal lets a running refresh see the cancellation at its
            // next check.
            CancelToken();
            base.OnDispose();
        }

        protected override void SelectedItemChanged(object parameter)
        {
            base.SelectedItemChanged(parameter);
            // ShowCCXNetwokStrengthDetails depends on SelectedNode, so it is re-announced whenever
            // the tree selection changes.
            RaisePropertyChangedEvent(nameof(ShowCCXNetwokStrengthDetails));
        }

        private void DiagnosticsActionChanged(UIEventArgs<DiagnosticsAction> eventArgs)
        {
            // Only the ClearConnect action reloads the system list and logs an analytics event.
            // The action is stored afterwards in every case, for OnDiagnosticsTabSelected to check
            // later.
            if (eventArgs.Data == DiagnosticsAction.DiagnoseClearConnectTypeXLoads)
            {
                RefreshProcessorSystem();
                DaldeVoUtilities.LogAppCenterEvent(BelridorDesignerAnalyticsConstants.Event_Diagnostics_ClearConnectDevices);
            }
            currentDiagnosticsAction = eventArgs.Data;
        }

        private void OnLinkNodeSelect(UIEventArgs args)
        {
            LinkNodeModelView selectedLinkNode = args.Data as LinkNodeModelView;
            // OnObjectSelected calls this only after testing that Data is a LinkNodeModelView, so
            // the cast yields a node. The node is marked selected for this view's UI context.
            selectedLinkNode.IsSelected[this.UIContext] = true;
            SelectedNode = selectedLinkNode;
        }

        private void OnDiagnosticsTabSelected(UIEventArgs args)
        {
            if (currentDiagnosticsAction == DiagnosticsAction.DiagnoseClearConnectTypeXLoads)
            {
                RefreshProcessorSystem();
            }
        }

        private void OnSelectedProcessorSystemChanged()
        {
            // The tree selection is set first, and then the background refresh is scheduled.
            SelectFirstLinkNode();
            RefreshProcessorResponseStatus();
        }

        private void RefreshProcessorResponseStatus()
        {
            // Any earlier refresh is cancelled before a new source replaces it, so only the newest
            // refresh holds an uncancelled source.
            CancelToken();
            CancellationTokenSource tokenSource = new CancellationTokenSource();
            cancellationTokenSource = tokenSource;

            // The lambda uses the source created for this refresh, captured when it is scheduled.
            sequencer.ScheduleBackgroundWork(() => RefreshProcessorResponseState(tokenSource), TaskCreationOptions.None);
        }

        private void OnDiagnosticsTabDeSelected(UIEventArgs args)
        {
            // Leaving the tab only cancels the refresh. The list and the selection are kept.
            CancelToken();
        }

        private void OnCloseProject(UICommunicationEventArgs args)
        {
            CancelToken();
        }

        private void RefreshProcessorResponseState(CancellationTokenSource cancellationTokenSource)
        {
            try
            {
                // Returns at once when communication is not online, when cancellation was already
                // requested, or when there is no root area.
                if (!GulliverConfiguration.Instance.IsCommunicationModeOnline || cancellationTokenSource.IsCancellationRequested || RootAreaModelView == null)
                {
                    return;
                }

                ProcessorModelViewCollection processorModelViewCollection = selectedProcessorSystem.ProcessorModelViewCollection;
                List<ProcessorModelView> activatedProcessors = new List<ProcessorModelView>();
                // Each processor is marked Visible if activated and Unknown otherwise, with a
                // cancellation check per processor. For example, three processors with two
                // activated give two Visible, one Unknown, and a list of two that is passed on
                // below.
                processorModelViewCollection.ForEach(proc =>
                {
                    cancellationTokenSource.Token.ThrowIfCancellationRequested();
                    proc.ProcessorResponseState = proc.IsActivated ? DeviceResponseStateEnum.Visible : DeviceResponseStateEnum.Unknown;
                    if (proc.IsActivated)
                    {
                        activatedProcessors.Add(proc);
                    }
                });

                // Skips the state query for the activated processors and the change notification
                // if cancellation arrived after the loop.
                if (!cancellationTokenSource.IsCancellationRequested)
                {
                    ProjectModelView.GetInstance.SelectedDomainModelView.GetProcessorResponseState(activatedProcessors, true);
                    RaisePropertyChangedEvent(nameof(SelectedProcessorSystem));
                }
            }
            catch (OperationCanceledException)
            {
                // Exception will be thrown if the task is cancelled.
                //Hence, the exception is being ignored.
            }
        }

        private void RefreshProcessorSystem()
        {
            // UpdateProperties runs on the collection before the change notification, so bindings
            // read the updated collection.
            ProcessorSystemCollection.UpdateProperties();
            RaisePropertyChangedEvent(nameof(ProcessorSystemCollection));

            // With no system selected, the first one in sorted order is chosen, and its setter
            // selects a link node and starts a refresh. An empty list leaves the selection null
            // and sets IsNoProcessorAvailable. With a system already selected, only the response
            // states are refreshed.
            if (SelectedProcessorSystem == null)
            {
                SelectedProcessorSystem = ProcessorSystemCollection.FirstOrDefault();
                IsNoProcessorAvailable = (SelectedProcessorSystem == null);
            }
            else
            {
                RefreshProcessorResponseStatus();
            }
        }

        private void SelectFirstLinkNode()
        {
            LinkNodeModelView firstLinkNode = GetFirstLinkNode();

            if (firstLinkNode != null)
            {
                firstLinkNode.IsSelected[this.UIContext] = true;
                SelectedNode = firstLinkNode;
            }
            else
            {
                // Also reached when the selected system has no assigned link node supporting the
                // protocol, or when no system is selected.
                IsNoProcessorAvailable = true;
            }
        }

        private LinkNodeModelView GetFirstLinkNode()
        {
            LinkNodeModelView firstLinkNode = null;

            if (SelectedProcessorSystem != null)
            {
                // Walks processors in order and then their link nodes in order. It keeps the first
                // link node that has LinkAssignedTo set and supports the protocol.
                firstLinkNode = SelectedProcessorSystem.ProcessorModelViewCollection
                    .SelectMany(p => p.LinkNodeModelViewCollection)
                    .Where(p => p.LinkAssignedTo != null && p.IsLinkNodeSupportsLEAP())
                    .FirstOrDefault();
            }

            return firstLinkNode;
        }

        private void CancelToken()
        {
            // Does nothing when there is no source or when it is already cancelled. Otherwise it
            // cancels the source and drops the reference.
            if (cancellationTokenSource != null && !cancellationTokenSource.IsCancellationRequested)
            {
                cancellationTokenSource.Cancel();
                cancellationTokenSource = null;
            }
        }
    }
}
