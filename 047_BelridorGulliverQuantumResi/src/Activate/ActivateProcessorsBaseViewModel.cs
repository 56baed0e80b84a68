/*
 * Shared view-model logic for screens that activate the processors of the selected processor
 * system. A new selection goes through the SelectedProcessorSystem setter into the overridable
 * SetSelectedProcessorSystem, and AddListenersForSystem/RemoveListenersForSystem attach or detach
 * per-processor and collection handlers that derived classes fill in. Domain-wide collection
 * listening starts the first time the Activate tab is selected and is torn down in OnDispose,
 * along with the selected system's listeners and the discovered-processor list. A lazily created
 * cancellation source is cancelled and dropped by CancelProcessorUpdate, which also resets
 * progress on processors still updating. ActivateAllProcessors marks the system Activated when
 * every processor is ready.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Linq;
using System.Threading;

using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Main;
using Belridor.Gulliver.QuantumResi.Transfer;
using Belridor.Gulliver.RealisticControls;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;

using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    /// <summary>
    /// This will be base class for roughing
    /// Common code needed by both activation and roughing can be in this
    /// </summary>
    [BelridorLogging]
    public class ActivateProcessorsBaseViewModel : WhereProgrammedAwareViewModelBase
    {
        /// <summary>
        /// Backing field created on the first read of DiscoveredProcessorModelViewCollection;
        /// ClearDiscoveredProcessorsList reads the field directly, so clearing never forces the
        /// list to be created.
        /// </summary>
        private ObservableCollection<DiscoveredProcessorModelView> discoveredProcessorModelViewCollection;

        /// <summary>
        /// Protected so derived classes can store the selection; the base setter itself never
        /// assigns this field.
        /// </summary>
        protected ProcessorSystemModelView selectedProcessorSystem;
        public ProcessorSystemModelView SelectedProcessorSystem
        {
            get
            {
                return this.selectedProcessorSystem;
            }
            set
            {
                // Only a different reference reaches SetSelectedProcessorSystem, which is empty in
                // this class, so a derived override must write selectedProcessorSystem for the
                // getter to return the new value.
                if (this.selectedProcessorSystem != value)
                {
                    this.SetSelectedProcessorSystem(value);
                }
            }
        }

        public Processor MasterProcessor
        {
            get
            {
                // The master is the first assigned processor; with no processors assigned the
                // property returns null. GetAssignedProcessors is called once for the count and
                // again for the item.
                if (this.selectedProcessorSystem.ProcessorSystem.GetAssignedProcessors().Count > 0)
                {
                    return this.selectedProcessorSystem.ProcessorSystem.GetAssignedProcessors()[0];
                }

                return null;
            }
        }

        /// <summary>
        /// Property added so that Processor System model is not updated again, during tab switch from 
        /// activate tab when it has not selected from the combobox.
        /// </summary>
        protected bool IsActivateTabClickedForFirstTime { get; set; }

        public static DomainModelView DomainModelView
        {
            get
            {
                // Static shortcut to the project singleton's domain model view, the same source
                // the listening methods read.
                return ProjectModelView.GetInstance.DomainModelView;
            }
        }

        /// <summary>
        /// ActivateAllProcessors sets this true and resets it in a finally block, so the flag does
        /// not stay true after that method returns early or throws.
        /// </summary>
        private bool areAllProcessorBeingActivated;
        public bool AreAllProcessorBeingActivated
        {
            get
            {
                return this.areAllProcessorBeingActivated;
            }
            set
            {
                // PropertyChanged is raised only on a real change, so setting true twice notifies
                // bindings once.
                if (this.areAllProcessorBeingActivated != value)
                {
                    this.areAllProcessorBeingActivated = value;
                    OnPropertyChanged(nameof(AreAllProcessorBeingActivated));
                }
            }
        }

        public ObservableCollection<DiscoveredProcessorModelView> DiscoveredProcessorModelViewCollection
        {
            get
            {
                if (discoveredProcessorModelViewCollection is null)
                {
                    discoveredProcessorModelViewCollection = [];
                }

                return discoveredProcessorModelViewCollection;
            }
        }

        /// <summary>
        /// Markers stored as dictionary values in ActivateAllProcessors and counted to decide the
        /// system's activation status.
        /// </summary>
        private const string GOOD = "Good";
        private const string NOCHANGE = "NoChange";

        private CancellationTokenSource cancellationTokenSource;
        protected CancellationTokenSource CancellationTokenSource
        {
            get
            {
                // Created on demand; CancelProcessorUpdate sets the field to null after
                // cancelling, so the next read yields a fresh, uncancelled source for the next
                // update.
                cancellationTokenSource ??= new CancellationTokenSource();
                return cancellationTokenSource;
            }
        }

        #region Public Properties
        public string NetworkingGuideLink
        {
            get { return QuantumResiUtilities.NetworkingGuideLink(); }
        }
        #endregion

        private static ILogger<ActivateProcessorsBaseViewModel> Log
        {
            get { return BelridorLogging<ActivateProcessorsBaseViewModel>.Log; }
        }

        protected override void OnDispose()
        {
            // Handlers are detached and discovered processors cleared before the base class
            // disposes.
            this.StopListeningToRequiredCollectionChanges();
            this.RemoveListenersForSystem(this.SelectedProcessorSystem);
            this.ClearDiscoveredProcessorsList();
            base.OnDispose();
        }

        public override void Initialize()
        {
            base.Initialize();

            // Processor-system-based products take the system selected in the application's root
            // area; the cast yields null when that selection is another type, and the setter then
            // receives null. Other products use the first entry of the domain's
            // ProcessorSystemModelViewCollection.
            if (GulliverConfiguration.Instance.ProductType.IsProcessorSystemBasedHierarchy())
            {
                this.SelectedProcessorSystem = ApplicationViewModel.Instance.SelectedRootAreaParentModelView as ProcessorSystemModelView;
            }
            else
            {
                this.SelectedProcessorSystem = ProjectModelView.GetInstance.DomainModelView.ProcessorSystemModelViewCollection[0];
            }
        }

        protected void StartListeningToRequiredCollectionChanges()
        {
            DomainModelView domainModelView = ProjectModelView.GetInstance.DomainModelView;
            // Every system's processor collection gets the device-availability handler, and the
            // system collection itself gets a handler so systems added later are hooked and
            // removed ones unhooked.
            foreach (ProcessorSystemModelView processorSystemModelView in domainModelView.AllProcessorSystemModelViewCollection)
            {
                this.AddCollectionChangeListener(processorSystemModelView.ProcessorModelViewCollection, this.ProcessorModelViewCollection_CollectionChangedForMakingDeviceAvailable);
            }
            this.AddCollectionChangeListener(domainModelView.AllProcessorSystemModelViewCollection, this.ProcessorSystemModelViewCollection_CollectionChanged);
        }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // Both tab events are filtered inside their handlers; the communication-mode event is
            // filtered by the predicate to Application-context events before
            // OnCommunicationModeChange runs.
            this.SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(this.OnObjectSelected, null, false);
            this.SubscribeToEvent<ObjectDeSelectedEvent, UIEventArgs>(this.OnObjectDeselected, null, false);
            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(OnCommunicationModeChange, (UICommunicationType)QuantumResiUICommunicationType.CommunicationModePropertyChanged, args => ((UIEventArgs<object>)args).UIContext == UIContext.Application, false);
        }

        protected virtual void OnObjectDeselected(UIEventArgs args)
        {
            if (((UIEventArgs<object>)args).UIContext == UIContext.Application)
            {
                if (((UIEventArgs<object>)args).Data is ApplicationMainTab mainTab)
                {
                    if (mainTab == ApplicationMainTab.Activate)
                    {
                        // Deselection work is queued onto the UI thread asynchronously, whereas
                        // selection calls OnActivateTabSelected directly on the publishing thread.
                        this.RunOnUIThreadAsync(() => this.OnActivateTabDeSelected(args));
                    }
                }
            }
        }

        /// <summary>
        /// Empty hook for derived classes, run on the UI thread when the Activate tab loses
        /// selection.
        /// </summary>
        protected virtual void OnActivateTabDeSelected(UIEventArgs args)
        {

        }

        protected void CancelProcessorUpdate()
        {
            // Nothing happens when no source was ever created or it is already cancelled, so a
            // second call does nothing.
            if (this.cancellationTokenSource is not null && !this.cancellationTokenSource.IsCancellationRequested)
            {
                try
                {
                    Log.LogDebug("CancelProcessor update pre-cancellation");
                    this.cancellationTokenSource.Cancel();
                }
                catch (Exception ex)
                {
                    Log.LogError(ex);
                }
                finally
                {
                    // Dropping the field in finally, even when Cancel throws, makes the property
                    // getter build a new source for the next update.
                    this.cancellationTokenSource = null;

                    // Reset Progress UI back to zero for all processors that are still updating.
                    foreach (ProcessorModelView processorModelView in this.SelectedProcessorSystem.ProcessorModelViewCollection.Where(proc => proc.Status == ProcessorStatus.Updating))
                    {
                        processorModelView.ResetUpdateStatus();
                    }

                    Log.LogDebug("CancelProcessor update post-cancellation");
                }
            }
        }

        /// <summary>
        /// This method will be called before discover starts Otherwise we cannot disable All Status bar Application Tab buttons
        /// </summary>
        /// <param name="isEnabled"></param>
        protected void UpdateApplicationState(bool isEnabled)
        {
            // All five main tabs are enabled or disabled together, then ProcessorStatusChanged is
            // published in this view model's UI context so listeners can refresh.
            ApplicationMainTab.Design.IsEnabled = isEnabled;
            ApplicationMainTab.Program.IsEnabled = isEnabled;
            ApplicationMainTab.Activate.IsEnabled = isEnabled;
            ApplicationMainTab.Transfer.IsEnabled = isEnabled;
            ApplicationMainTab.Diagnostics.IsEnabled = isEnabled;

            UICommunicationEventArgs uiCommmunicationArgs = new(UIContext, (UICommunicationType)QuantumResiUICommunicationType.ProcessorStatusChanged);
            this.EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(uiCommmunicationArgs);
        }


        protected virtual void AddListenersForProcessor(ProcessorModelView processor)
        {
            // Removing before adding keeps at most one processor_PropertyChanged registration when
            // the same processor arrives twice, for example through AddListenersForSystem and then
            // through a collection Add event.
            this.RemovePropertyChangeListener(processor, this.processor_PropertyChanged);
            this.AddPropertyChangeListener(processor, this.processor_PropertyChanged);
        }

        public bool IsCommunicationModeOffline
        {
            get
            {
                // Offline when the configured mode string equals the name of TransferMode.Offline,
                // ignoring case ordinally, so "offline" and "OFFLINE" both match.
                var offlineMode = string.Compare(GulliverConfiguration.Instance.CommunicationMode, TransferMode.Offline.ToString(), StringComparison.OrdinalIgnoreCase) == 0;
                return offlineMode;
            }
        }

        private void OnCommunicationModeChange(UIEventArgs args)
        {
            // Any non-null event args count as a change; the getter re-reads configuration, so
            // bindings see the new mode.
            var communicationModehanged = args != null;

            if (communicationModehanged)
                RaisePropertyChangedEvent(nameof(IsCommunicationModeOffline));
        }

        protected virtual void RemoveListenersForProcessor(ProcessorModelView processor)
        {
            this.RemovePropertyChangeListener(processor, this.processor_PropertyChanged);
        }

        protected virtual void ProcessorModelViewCollection_CollectionChanged(CollectionChangeEventArgs eventArgs)
        {
            // Add and Remove act on the first item of the change; other actions leave listeners as
            // they are.
            switch (eventArgs.Value.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    this.AddListenersForProcessor(eventArgs.Value.NewItems[0] as ProcessorModelView);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    this.RemoveListenersForProcessor(eventArgs.Value.OldItems[0] as ProcessorModelView);
                    break;
            }
        }

        protected virtual void processor_PropertyChanged(PropertyChangeEventArgs eventArgs)
        {
        }

        /// <summary>
        /// Hook attached to every system's processor collection by
        /// StartListeningToRequiredCollectionChanges; empty here.
        /// </summary>
        protected virtual void ProcessorModelViewCollection_CollectionChangedForMakingDeviceAvailable(CollectionChangeEventArgs eventArgs)
        {
        }

        protected virtual void OnObjectSelected(UIEventArgs args)
        {
            if (((UIEventArgs<object>)args).UIContext == UIContext.Application)
            {
                if (((UIEventArgs<object>)args).Data is ApplicationMainTab mainTab)
                {
                    if (mainTab == ApplicationMainTab.Activate)
                    {
                        this.OnActivateTabSelected(args);
                    }
                }
            }
        }

        protected virtual void OnActivateTabSelected(UIEventArgs args)
        {
            // The flag makes domain-wide listening start only on the first selection of the
            // Activate tab; later selections leave the subscriptions alone until OnDispose removes
            // them.
            if (!this.IsActivateTabClickedForFirstTime)
            {
                this.StartListeningToRequiredCollectionChanges();
                this.IsActivateTabClickedForFirstTime = true;
            }
        }

        /// <summary>
        /// This is called when the combo changes
        /// </summary>
        /// <param name="processorSystemModelView"></param>
        protected void AddListenersForSystem(ProcessorSystemModelView processorSystemModelView)
        {
            // A null system or an uninitialized view model attaches nothing.
            if (processorSystemModelView is null || !this.Initialized)
                return;

            foreach (ProcessorModelView processorModelView in processorSystemModelView.ProcessorModelViewCollection)
            {
                this.AddListenersForProcessor(processorModelView);
            }

            this.AddCollectionChangeListener(processorSystemModelView.ProcessorModelViewCollection, this.ProcessorModelViewCollection_CollectionChanged);
        }

        /// <summary>
        /// This is called when a new combo is selected
        /// </summary>
        /// <param name="processorSystemModelView"></param>
        protected void RemoveListenersForSystem(ProcessorSystemModelView processorSystemModelView)
        {
            // Same guard as AddListenersForSystem, so a matching pair of calls for one system
            // leaves none of its handlers behind.
            if (processorSystemModelView is null || !this.Initialized)
                return;

            foreach (ProcessorModelView processorModelView in processorSystemModelView.ProcessorModelViewCollection)
            {
                this.RemoveListenersForProcessor(processorModelView);
            }

            this.RemoveCollectionChangeListener(processorSystemModelView.ProcessorModelViewCollection, this.ProcessorModelViewCollection_CollectionChanged);
        }

        private void StopListeningToRequiredCollectionChanges()
        {
            DomainModelView domainModelView = ProjectModelView.GetInstance.DomainModelView;
            // Undoes StartListeningToRequiredCollectionChanges for the systems present at this
            // moment.
            foreach (ProcessorSystemModelView processorSystemModelView in domainModelView.AllProcessorSystemModelViewCollection)
            {
                this.RemoveCollectionChangeListener(processorSystemModelView.ProcessorModelViewCollection, this.ProcessorModelViewCollection_CollectionChangedForMakingDeviceAvailable);
            }
            this.RemoveCollectionChangeListener(domainModelView.AllProcessorSystemModelViewCollection, this.ProcessorSystemModelViewCollection_CollectionChanged);
        }

        private void ProcessorSystemModelViewCollection_CollectionChanged(CollectionChangeEventArgs eventArgs)
        {
            switch (eventArgs.Value.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    this.AddCollectionChangeListener(((ProcessorSystemModelView)eventArgs.Value.NewItems[0]).ProcessorModelViewCollection, this.ProcessorModelViewCollection_CollectionChangedForMakingDeviceAvailable);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    this.RemoveCollectionChangeListener(((ProcessorSystemModelView)eventArgs.Value.OldItems[0]).ProcessorModelViewCollection, this.ProcessorModelViewCollection_CollectionChangedForMakingDeviceAvailable);
                    // Reselection happens when the removed system was the current selection or
                    // nothing was selected.
                    if (this.SelectedProcessorSystem is null || eventArgs.Value.OldItems[0] == this.SelectedProcessorSystem)
                    {
                        // Snapshot of the systems that remain after the removal.
                        ReadOnlyCollection<ProcessorSystemModelView> psmvCollection = new(ProjectModelView.GetInstance.DomainModelView.AllProcessorSystemModelViewCollection);
                        // The removed index picks the replacement: with four systems and index 1
                        // removed, three remain and index 1 now holds the former third, which is
                        // selected; removing index 3 leaves Count 3, equal to the old index, so
                        // the new last item at index 2 is selected; removing the only system makes
                        // the selection null.
                        if (psmvCollection.Count == 0)
                        {
                            this.SelectedProcessorSystem = null;
                        }
                        else if (eventArgs.Value.OldStartingIndex == psmvCollection.Count)
                        {
                            this.SelectedProcessorSystem = psmvCollection[psmvCollection.Count - 1];
                        }
                        else
                        {
                            this.SelectedProcessorSystem = psmvCollection[eventArgs.Value.OldStartingIndex];
                        }
                    }
                    break;
            }
        }

        protected override void OpenTroubleshootingLink(object parameter)
        {
#pragma warning disable CA1416 // This call site is reachable on all platforms. 'Process.Start(string, string)' is unsupported on: 'ios', 'maccatalyst', 'tvos'
            QuantumResiUtilities.StartProcessWithURL(this.NetworkingGuideLink, null);
#pragma warning restore CA1416 // This call site is reachable on all platforms. 'Process.Start(string, string)' is unsupported on: 'ios', 'maccatalyst', 'tvos'
        }

        /// <summary>
        /// Called by the setter only when the value differs; the base does nothing, so storing the
        /// value and rewiring listeners is left to overrides.
        /// </summary>
        protected virtual void SetSelectedProcessorSystem(ProcessorSystemModelView value)
        {

        }

        protected void ActivateAllProcessors(object parameter)
        {
            try
            {
                // When activation is already in progress the user is warned, and choosing Cancel
                // ends the method; the finally block still resets AreAllProcessorBeingActivated.
                if (selectedProcessorSystem.SubsystemActivationStatus == ProcessorSystemActivationStatus.ActivationInProgress &&
                    CustomDialogResults.Cancel == MessageDialogService.ShowOkCancel(VisualIdManager.GetManager().GetString(QuantumResiStringKey.ActivationInProgressWarningMessage), CustomDialogIcons.Warning, VisualIdManager.GetManager().GetString(QuantumResiStringKey.ActivationInProgressWarningTitle)))
                    return;

                AreAllProcessorBeingActivated = true;

                Dictionary<ProcessorModelView, string> processorModelViewResponse = new();

                // Every processor in ReadyForActivation status is recorded with the GOOD marker.
                var activatableProcessors = selectedProcessorSystem.ProcessorModelViewCollection.Where(proc => proc.Status == ProcessorStatus.ReadyForActivation);

                foreach (ProcessorModelView proc in activatableProcessors)
                {
                    processorModelViewResponse.Add(proc, GOOD);
                }

                // The system becomes Activated when the success count equals the size of its
                // processor collection: with 3 processors all ready, 3 equals 3; with 2 of 3
                // ready, the status is left unchanged.
                var processorInSuccessStatus = processorModelViewResponse.Count(processorModelView => processorModelView.Value.Equals(GOOD));
                if (processorModelViewResponse.Count(processorModelView => processorModelView.Value.Equals(NOCHANGE)) > 0)
                {
                    SelectedProcessorSystem.SubsystemActivationStatus = ProcessorSystemActivationStatus.Inactive;
                }
                else if (processorInSuccessStatus == selectedProcessorSystem.ProcessorModelViewCollection.Count)
                {
                    // If everything is successful, set the system to Activated
                    SelectedProcessorSystem.SubsystemActivationStatus = ProcessorSystemActivationStatus.Activated;
                }
            }
            finally
            {
                // Reset button text to activate
                AreAllProcessorBeingActivated = false;
            }
        }

        protected void ClearDiscoveredProcessorsList()
        {
            if (discoveredProcessorModelViewCollection != null)
            {
                // Handlers are removed from each item before Clear, while the items are still
                // reachable through the list.
                discoveredProcessorModelViewCollection.ForEach(dp => dp.RemoveProcessorPropertyChangeHandler());
                discoveredProcessorModelViewCollection.Clear();
            }
        }
    }
}
