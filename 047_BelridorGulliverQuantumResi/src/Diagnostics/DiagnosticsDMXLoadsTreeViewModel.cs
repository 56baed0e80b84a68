/*
 * Drives the DMX loads tree. It exposes the project's processor systems that have at least one
 * DMXOutput link, as a filtered collection built on first read. It tracks the selected processor
 * system and keeps SelectedNode on that system's first DMXOutput link that is assigned to
 * something. RefreshProcessorSystem runs when the DiagnoseDMXLoads action is chosen, and again on
 * Diagnostics tab selection while that action is current. It picks the first listed system when
 * none is selected. It moves the node selection only when the current node is not a DMXOutput link.
 * Processor system selection events also re-select the first link, but only once the view model is
 * initialized.
 */
using System;
using System.Collections;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using System.Collections.Generic;
using Belridor.Gulliver.QuantumResi.Common;
using System.Linq;
using Belridor.Gulliver.QuantumResi.Main;

namespace Belridor.Gulliver.QuantumResi.Diagnostics
{
    /// <summary>
    /// ViewModel for the DiagnosticTreeView
    /// </summary>
    public class DiagnosticsDMXLoadsTreeViewModel : TreeViewModel
    {
        /// <summary>
        /// Built lazily by the ProcessorSystemCollection getter and then reused; later refreshes
        /// call UpdateProperties on this same instance instead of rebuilding it.
        /// </summary>
        private FilteredCollection<ProcessorSystemModelView> processorSystemCollection;
        private ProcessorSystemModelView selectedProcessorSystem;
        /// <summary>
        /// Last non-null action reported by the action selector. It holds no action until the first
        /// selector event, so tab selection refreshes nothing until DiagnoseDMXLoads has been
        /// chosen.
        /// </summary>
        DiagnosticsAction currentDiagnosticsAction;
        /// <summary>
        /// Gets/sets the SelectedProcessorSystem
        /// </summary>
        /// <value>The ProcessorSystemModelView object</value>
        public ProcessorSystemModelView SelectedProcessorSystem
        {
            get
            {
                return selectedProcessorSystem;
            }
            set
            {
                // Assigning the same system does nothing. A different system immediately
                // re-selects its first assigned DMXOutput link, which may clear SelectedNode to
                // null, and only then raises the notification.
                if (selectedProcessorSystem != value)
                {
                    selectedProcessorSystem = value;
                    SelectFirstLinkNode();
                    RaisePropertyChangedEvent("SelectedProcessorSystem");
                }
            }
        }

        /// <summary>
        /// Returns RootAreaModelViewService RootAreaModelView
        /// </summary>
        public AreaModelView RootAreaModelView
        {
            get
            {
                // Read through ApplicationViewModel on every get, so the RootAreaModelView
                // notification in OnProcessorSystemSelected makes bindings pick up the current
                // root area.
                return ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView;
            }
        }

        /// <summary>
        /// Gets the source collection. in this case an instance and non-templated area collection from the RootAreaModelView
        /// </summary>
        /// <value>The areas collection view.</value>
        public override ICollection SourceCollection
        {
            get
            {
                // The tree's source is the root area's instance and non-templated area collection,
                // not the processor system collection.
                return RootAreaModelView.InstanceAndNonTemplatedAreaCollection;
            }
        }
        /// <summary>
        /// Gets the processor systems collection with DMX towards device in it.
        /// </summary>
        /// <value>The processor systems collection with dmx towards device in it.</value>
        public FilteredCollection<ProcessorSystemModelView> ProcessorSystemCollection
        {
            get
            {
                // Created on the first read from all processor systems in the project; every later
                // read returns the same filtered instance.
                if (processorSystemCollection == null)
                {
                    processorSystemCollection = GetProcessorSystemCollectionWithDMXOutputLinktype();
                }
                return processorSystemCollection;
            }
        }

        /// <summary>
        /// Gets whether link node is supported
        /// </summary>
        public bool IsLinkNodeSupported
        {
            get
            {                
                // True only for a LinkNodeModelView whose LinkType is DMXOutput; a null node, or a
                // node of any other type or link type, gives false.
                LinkNodeModelView linkModelView = SelectedNode as LinkNodeModelView;
                if (linkModelView == null)
                {
                    return false;
                }
                return linkModelView.LinkType == LinkType.DMXOutput;
            }
        }
        /// <summary>
        /// on Initialize
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
        }

        /// <summary>
        /// ConfigureEventSubscriptions
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            SubscribeToEvent<ActionSelectorChangedEvent<DiagnosticsAction>, UIEventArgs<DiagnosticsAction>>(DiagnosticsActionChanged);
        }

        /// <summary>
        /// Called to handle selection change notification of model view object of interest
        /// </summary>
        /// <param name="eventArguments">event arguments</param>
        protected override void OnObjectSelected(UIEventArgs eventArguments)
        {
            // Only Application-context selections of the Diagnostics main tab trigger the DMX
            // refresh path. The base handler runs afterwards for every event, whether or not it
            // matched.
            if (eventArguments.UIContext == UIContext.Application)
            {
                // "as" yields null when Data is not an ApplicationMainTab, and the null check then
                // skips the comparison.
                ApplicationMainTab tabSelected = eventArguments.Data as ApplicationMainTab;
                if (tabSelected != null)
                {
                    if (tabSelected == ApplicationMainTab.Diagnostics)
                    {
                        OnDiagnosticsTabSelected(eventArguments);
                    }
                }
            }
            base.OnObjectSelected(eventArguments);
        }

        /// <summary>
        /// OnDispose
        /// </summary>
        protected override void OnDispose()
        {
            base.OnDispose();
        }

        /// <summary>
        /// On Processor System Selected
        /// </summary>
        /// <param name="eventArguments">UI event arguments</param>
        protected override void OnProcessorSystemSelected(UIEventArgs eventArguments)
        {
            // Bindings to the root area and the area collection view are refreshed on every
            // processor system selection, even before initialization.
            RaisePropertyChangedEvent("RootAreaModelView");
            RaisePropertyChangedEvent("AreasCollectionView");

            // Link selection waits until initialization; earlier events only refresh the area
            // bindings.
            if (Initialized)
            {
                SelectFirstLinkNode();
            }
        }

        /// <summary>
        /// On Selecting First Link Node
        /// </summary>
        private void SelectFirstLinkNode()
        {
            LinkNodeModelView linkNodeModelView = GetFirstLinkNode();
            // SelectedNode is assigned even when no link qualifies, so it is cleared to null
            // rather than left on a node from another system. IsSelected is indexed by UIContext,
            // so the flag is set only for this view's context.
            SelectedNode = linkNodeModelView;
            if (SelectedNode != null)
            {
                SelectedNode.IsSelected[UIContext] = true;
            }
        }

        /// <summary>
        /// GetFirstLinkNode
        /// </summary>
        /// <returns>first assigned DMX link node of the selected processor system</returns>
        private LinkNodeModelView GetFirstLinkNode()
        {
            LinkNodeModelView linkNodeModelView = null;
            if (SelectedProcessorSystem != null)
            {
                // Flattens every processor's link nodes in collection order and takes the first
                // DMXOutput link with a non-null LinkAssignedTo. Example: processor A has links
                // [DMXOutput unassigned, DMXOutput assigned], and processor B has [DMXOutput
                // assigned]; the result is A's second link. The result is null when no system is
                // selected or no link qualifies.
                linkNodeModelView = SelectedProcessorSystem.ProcessorModelViewCollection.SelectMany(p => p.LinkNodeModelViewCollection).Where(p => p.LinkType == LinkType.DMXOutput && p.LinkAssignedTo != null).FirstOrDefault();
            }
            return linkNodeModelView;
        }

        /// <summary>
        /// Refresh processor system collection
        /// </summary>
        private void RefreshProcessorSystem()
        {
            // The existing filtered collection is refreshed before the notifications, so bindings
            // re-read updated content.
            this.ProcessorSystemCollection.UpdateProperties();
            RaisePropertyChangedEvent("ProcessorSystemCollection");
            RaisePropertyChangedEvent("SelectedProcessorSystem");
            //if user not selected any processor then first one with DMXControlLinkModelView will be selected
            if (SelectedProcessorSystem == null)
            {
                // On an empty collection, FirstOrDefault gives null; the setter then sees no
                // change and selects nothing. A non-null result already runs SelectFirstLinkNode
                // through the setter.
                SelectedProcessorSystem = ProcessorSystemCollection.FirstOrDefault();
            }
            // A node the user has already put on a DMXOutput link is kept. Any other node, or none
            // at all, is replaced by the first assigned DMXOutput link of the selected system.
            if (!IsLinkNodeSupported)
            {
                SelectFirstLinkNode();
            }
        }
        
        /// <summary>
        /// Get ProcessorSystemCollection with DMX output link type
        /// </summary>
        /// <returns>filtered processor system collection</returns>
        private FilteredCollection<ProcessorSystemModelView> GetProcessorSystemCollectionWithDMXOutputLinktype()
        {
            // A system is kept when it has processors and one of them has a DMXOutput link. The
            // filter does not require that link to be assigned, so a listed system can still give
            // GetFirstLinkNode no result and leave SelectedNode null.
            return new FilteredCollection<ProcessorSystemModelView>(
                new Predicate<ProcessorSystemModelView>(processorSystem => (processorSystem.ProcessorModelViewCollection.Count > 0 
                    && (processorSystem.ProcessorModelViewCollection.Any(processorModelView => ((processorModelView.LinkNodeModelViewCollection).Any(linkModelView => linkModelView.LinkType == LinkType.DMXOutput)))))),
                        ProjectModelView.GetInstance.DomainModelView.AllProcessorSystemModelViewCollection);
        }

        /// <summary>
        /// when DiagnosticContentView opened, display device with DMX output if available
        /// </summary>
        /// <param name="args">ui event arguments</param>
        private void OnDiagnosticsTabSelected(UIEventArgs args)
        {
            // Tab selection refreshes only while DiagnoseDMXLoads is the last reported action; for
            // other actions the tree keeps its current state.
            if (currentDiagnosticsAction == DiagnosticsAction.DiagnoseDMXLoads)
            {
               RefreshProcessorSystem();
            }
        }


        /// <summary>
        /// Diagnostics action changed
        /// </summary>
        /// <param name="eventArgs">ui event arguments</param>
        private void DiagnosticsActionChanged(UIEventArgs<DiagnosticsAction> eventArgs)
        {
            if (eventArgs.Data != null)
            {
                // The refresh runs as soon as DiagnoseDMXLoads is chosen, without waiting for a
                // tab event.
                if (eventArgs.Data == DiagnosticsAction.DiagnoseDMXLoads)
                {
                    RefreshProcessorSystem();
                }
                    // The new action is stored after the refresh, for every non-null action, so
                    // later tab selections compare against it.
                    currentDiagnosticsAction = eventArgs.Data;
                
            }
        }
    }
}
