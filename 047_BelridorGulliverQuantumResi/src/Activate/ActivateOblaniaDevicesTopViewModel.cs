/*
 * Drives the top part of the wireless activation screen. It filters the area tree to areas and
 * enclosures whose processors carry non-QS links, and picks the first Pegasus or CCA link node
 * when the activate action or the Activate tab becomes current. Every selection change goes
 * through SelectedItemChanged, which keeps the IsSelected flags, a deletion listener and
 * IsCCXNodeSelected in step. Other screens learn of changes through ObjectSelectedEvent and UI
 * communication events. These carry the selected node, whether link-by-link mode is on, the top
 * view state and the CCX activation method.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Main;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    /// <summary>
    /// SelectedNode, RootAreaModelView, EventMessenger, ShowActivationRequiringLinks and the
    /// filtered collection view are inherited, not declared here.
    /// </summary>
    public class ActivateOblaniaDevicesTopViewModel : ActivateTreeViewModel
    {


        #region Fields

        /// <summary>
        /// Set only by OnActivateActionChanged; it also gates the reselection done on tab changes.
        /// </summary>
        private bool showTopView;
        private bool isCCXNodeSelected;
        private ActivationMethodForCCA currentActivationMethodForCCA;
        /// <summary>
        /// Nullable so SwitchToLinkByLinkActivation can tell that no CCX method was ever chosen and
        /// default it only then.
        /// </summary>
        private ActivationMethodForCCX? currentActivationMethodForCCX;
        #endregion

        #region Public Props

        public bool ShowTopView
        {
            get => this.showTopView;
            set
            {
                if (this.showTopView != value)
                {
                    this.showTopView = value;
                    this.RaisePropertyChangedEvent(nameof(this.ShowTopView));
                }
            }
        }

        public bool IsCCXNodeSelected
        {
            get => this.isCCXNodeSelected;
            private set
            {
                if (this.isCCXNodeSelected != value)
                {
                    this.isCCXNodeSelected = value;
                    this.RaisePropertyChangedEvent(nameof(this.IsCCXNodeSelected));
                }
            }
        }

        /// <summary>
        /// A link node under a processor, or a processor itself, is replaced by its parent; any
        /// other node, or null, is returned unchanged.
        /// </summary>
        public DomainObjectModelViewBase SelectedNodePath
        {
            get
            {
                var sNode = this.SelectedNode;
                if ((this.SelectedNode is LinkNodeModelView && this.SelectedNode.ParentModelView is ProcessorModelView)
                    || this.SelectedNode is ProcessorModelView)
                {
                    sNode = this.SelectedNode.ParentModelView;
                }

                return sNode;
            }
        }

        private ActivateOblaniaDevicesTopViewState topViewState = ActivateOblaniaDevicesTopViewState.AppBasedActivation;

        public ActivateOblaniaDevicesTopViewState TopViewState
        {
            get => this.topViewState;

            set
            {
                if (this.topViewState != value)
                {
                    this.topViewState = value;

                    this.RaisePropertyChangedEvent(nameof(this.TopViewState));

                    // In link-by-link mode the current node is republished before the toggle
                    // below, so listeners get a node first. App-based mode sends only the toggle.
                    if (this.topViewState == ActivateOblaniaDevicesTopViewState.LinkByLinkActivation && this.SelectedNode != null)
                    {
                        var uiEventArgs = new Belridor.Gulliver.UIFramework.WpfCore.Events.UIEventArgs(QuantumResiUIContext.ActivateCcaAndCcxDevices, this.SelectedNode);
                        this.EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(uiEventArgs);
                    }
                    // notify listeners to toggle front panel view in the link by link screen
                    var eventArgs = new Belridor.Gulliver.UIFramework.WpfCore.Events.UIEventArgs(QuantumResiUIContext.ActivateCcaAndCcxDevices, this.topViewState == ActivateOblaniaDevicesTopViewState.LinkByLinkActivation);
                    this.EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(eventArgs);
                }
            }
        }

        /// <summary>
        /// Builds a new list in enum declaration order on every read.
        /// </summary>
        public List<ActivationMethodForCCA> ActivationMethodsForCCA =>
            Enum.GetValues(typeof(ActivationMethodForCCA)).Cast<ActivationMethodForCCA>().ToList();

        public List<ActivationMethodForCCX> ActivationMethodsForCCX =>
            Enum.GetValues(typeof(ActivationMethodForCCX)).Cast<ActivationMethodForCCX>().ToList();

        public ActivationMethodForCCA CurrentActivationMethodForCCA
        {
            get => this.currentActivationMethodForCCA;
            set
            {
                // Unlike the CCX method, a CCA change raises only PropertyChanged and publishes no
                // event.
                if (this.currentActivationMethodForCCA != value)
                {
                    this.currentActivationMethodForCCA = value;
                    this.RaisePropertyChangedEvent(nameof(this.CurrentActivationMethodForCCA));
                }
            }
        }

        public ActivationMethodForCCX? CurrentActivationMethodForCCX
        {
            get => this.currentActivationMethodForCCX;
            set
            {
                // Null counts as a distinct value, so clearing a chosen method also publishes. The
                // event uses the ActivateCcaAndCcxDevices context, which tells it apart from the
                // ActivationEvents message sent by PublishTopViewState.
                if (this.currentActivationMethodForCCX != value)
                {
                    this.currentActivationMethodForCCX = value;
                    this.RaisePropertyChangedEvent(nameof(this.CurrentActivationMethodForCCX));

                    this.EventMessenger.PublishUICommunicationEvent(new UICommunicationEventArgs(QuantumResiUIContext.ActivateCcaAndCcxDevices,
                        QuantumResiUICommunicationType.ActivationEvents, this.currentActivationMethodForCCX));
                }
            }
        }
        #endregion

        #region Configuration
        /// <inheritdoc />
        protected override void ConfigureEventSubscriptions()
        {
            // The filter drops null Data, so OnActivateActionChanged can call Data.Equals without
            // a null check.
            base.SubscribeToEvent<Belridor.Gulliver.UIFramework.WpfCore.Events.ActionSelectorChangedEvent<ActivateAction>, Belridor.Gulliver.UIFramework.WpfCore.Events.UIEventArgs<ActivateAction>>(
                OnActivateActionChanged, args => args.Data != null);

            // The type test runs before the cast, so a non-tab value in Data[1] is filtered out
            // instead of throwing.
            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(OnTabChangeRequested,
                QuantumResiUICommunicationType.ApplicationTabChageRequested,
                args => args.UIContext == Belridor.Gulliver.UIFramework.WpfCore.UIContext.Application
                        && (args.Data as object[])?[1] is ApplicationMainTab && (ApplicationMainTab)(args.Data as object[])[1] == ApplicationMainTab.Activate);

            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(
                this.SwitchToLinkByLinkActivation,
                QuantumResiUICommunicationType.ChangeActivationScreenLinkByLink,
                args => args.UIContext == QuantumResiUIContext.ActivateCcaAndCcxDevices);

            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(this.GoBackToAppBasedActivation,
                QuantumResiUICommunicationType.ChangeActivationScreenAppBasedActivation,
                args => args.UIContext == QuantumResiUIContext.ActivateCcaAndCcxDevices);
        }
        #endregion

        #region Overrides of SelectableServiceGroupsModelViewBase

        /// <inheritdoc />
        protected override void SelectedItemChanged(object parameter)
        {
            // When a different object arrives, the old node loses its IsSelected flag for this
            // view and its deletion listener.
            if (this.SelectedNode != null && this.SelectedNode != parameter)
            {
                ((ModelViewBase)this.SelectedNode).IsSelected[QuantumResiUIContext.ActivateOblaniaDevicesTopView] = false;
                this.RemoveListenersForSelectedLinkNode();
            }

            var oldParent = this.SelectedNode;
            // Published whenever the incoming object differs from the current one, null included.
            if(parameter != this.SelectedNode)
            {
                EventMessenger.PublishUICommunicationEvent(new UICommunicationEventArgs(UIContext, QuantumResiUICommunicationType.LinkNodeChanged));
            }

            base.SelectedItemChanged(parameter as LinkNodeModelView);
            if (SelectedNode == null && oldParent != null && oldParent.IsDeleted == false)
            {
                base.SelectedItemChanged(oldParent);
            }

            if (this.SelectedNode is LinkNodeModelView)
            {
                // Removing before adding keeps the listener from being attached twice when the
                // same node is selected again.
                this.RemovePropertyChangeListener(this.SelectedNode as INotifyPropertyChanged, this.SelectedNode_PropertyChanged);
                this.AddPropertyChangeListener(this.SelectedNode as INotifyPropertyChanged, this.SelectedNode_PropertyChanged);
                ((ModelViewBase)this.SelectedNode).IsSelected[QuantumResiUIContext.ActivateOblaniaDevicesTopView] = true;
                this.IsCCXNodeSelected = false;
            }
            // Runs after the link-node check, so for a Pegasus node it has the last word on
            // IsCCXNodeSelected. When the selection becomes null, neither branch runs and the flag
            // keeps its old value.
            if(this.SelectedNode is PegasusLinkNodeModelView)
            {
                this.IsCCXNodeSelected = true;
            }

            // SelectedNodePath is derived from SelectedNode, so its change must be raised by hand.
            this.RaisePropertyChangedEvent(nameof(SelectedNodePath));

            if (this.TopViewState == ActivateOblaniaDevicesTopViewState.LinkByLinkActivation)
            {
                // notify listeners of the new selected node.
                var eventArgs = new Belridor.Gulliver.UIFramework.WpfCore.Events.UIEventArgs(QuantumResiUIContext.ActivateCcaAndCcxDevices, this.SelectedNode);
                this.EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(eventArgs);
            }
        }

        private void RemoveListenersForSelectedLinkNode()
        {
            // Detaches the listener only when the current node is a LinkModelView.
            if (this.SelectedNode != null && this.SelectedNode is LinkModelView)
            {
                this.RemovePropertyChangeListener(this.SelectedNode as INotifyPropertyChanged, this.SelectedNode_PropertyChanged);
            }
        }

        private void OnActivateActionChanged(UIEventArgs<ActivateAction> obj)
        {
            // Visible only when the new CCA/CCX screen is enabled and that action is chosen.
            this.ShowTopView = this.IsNewCcaCcxDeviceActivationScreenEnabled && obj.Data.Equals(ActivateAction.ActivateCcaAndCcxDevices);
            if (this.ShowTopView)
            {
                // The filter is refreshed before selecting, because SelectFirstCCAorCCXLinkNode
                // reads the filtered view's Count.
                this.ResetFilteredAreasCollectionView();
                this.SelectFirstCCAorCCXLinkNode();
            }
        }
        private void OnTabChangeRequested(UICommunicationEventArgs obj)
        {
            // Refreshes only when the top view is already visible.
            if (this.ShowTopView)
            {
                this.ResetFilteredAreasCollectionView();
                this.SelectFirstCCAorCCXLinkNode();
            }
        }

        private void SelectFirstCCAorCCXLinkNode()
        {
            if (((CollectionView)this.FilteredAreasCollectionView).Count > 0)
            {
                // A new link is picked only when nothing is selected or the selected link is
                // neither Pegasus nor CCA. A suitable link, or a non-link node, falls through to
                // the null call below.
                if(this.SelectedNode == null || (this.SelectedNode is LinkNodeModelView &&
                                                 !((LinkNodeModelView)this.SelectedNode).LinkType.IsPegasusOrCCALinkType()))
                {
                    this.SelectedItemChanged(this.GetFirstCCAorCCXLinkNode());
                    return;
                }
            }

            // Null does not always clear the selection: SelectedItemChanged restores the previous
            // node unless it was deleted. So a suitable link stays selected even when the filtered
            // view is empty. If GetFirstCCAorCCXLinkNode finds nothing, the same fallback applies.
            this.SelectedItemChanged(null);
        }

        private LinkNodeModelView GetFirstCCAorCCXLinkNode()
        {
            // Walks top-level leaf areas, then the non-template leaf children of non-leaf areas.
            // Union drops duplicates and keeps that order. Because && binds tighter than ||,
            // Pegasus links always qualify. CCA links are skipped only when activation-requiring
            // links are shown and their activatable parent is already activated. Returns null when
            // no link qualifies.
            return this.RootAreaModelView.InstanceAndNonTemplatedAreaCollection.Where(p => p.IsLeaf)
                .Union(this.RootAreaModelView.InstanceAndNonTemplatedAreaCollection.Where(p => !p.IsLeaf)
                    .SelectMany(p => p.ChildLeafAreaModelViewList.Where(areaModelview => !areaModelview.IsTemplateArea)))
                .SelectMany(p => p.EnclosureModelViewCollection)
                .SelectMany(p => p.ProcessorModelViewCollection)
                .SelectMany(p => p.LinkNodeModelViewCollection).FirstOrDefault(p=> p.LinkType.IsPegasus() || p.LinkType.IsCcaLinkConnection() 
                    && !(this.ShowActivationRequiringLinks && p.ActivatableParentModelView.IsActivated));
        }

        public Predicate<object> IsCCAOrCCXLinkTypeProcessorAvailable
        {
            get
            {
                return modelView =>
                {
                    // Areas defer to FilterAreas. Enclosures pass when a processor is a
                    // ClearConnect gateway or has any non-QS link. Every other type, processors
                    // and links included, is hidden.
                    switch ((modelView as DomainObjectModelViewBase).ObjectType)
                    {
                        case ObjectType.Area:
                            return FilterAreas(modelView as AreaModelView);
                        case ObjectType.Enclosure:
                            {
                                return (modelView as EnclosureModelView).ProcessorModelViewCollection.Any(proc => proc.EnclosureDeviceType.IsClearConnectGateway()
                                                         || proc.LinkNodeModelViewCollection.Any(x => !x.LinkType.IsQSLinkType()));
                            }
                        default:
                            return false;
                    }
                };
            }
        }

        protected override bool FilterAreas(AreaModelView areaModelView)
        {
            // A candidate processor has at least one non-QS link node, and every one of its link
            // nodes has LinkAssignedTo set.
            var procs = areaModelView.Area.GetAllProcessors().Where(proc => proc.ObservableLinkNodes.Any(x => !x.LinkType.IsQSLinkType()) &&
                                   proc.GetLinkNodes().All(linkNode => linkNode.LinkAssignedTo != null));

            // The stricter test, at least one assigned activatable whose serial number is
            // Required, applies only when activation-requiring links are shown. In a Quantum
            // product it is also skipped while nothing is selected, so any candidate processor
            // keeps the area.
            if (this.ShowActivationRequiringLinks
                && (!GulliverConfiguration.Instance.ProductType.IsQuantumProduct() || this.SelectedNode != null))
            {
                return procs.Any(p => p.GetLinksAssignedTo().Any(link => link.GetAssignedActivatables().Any(activatable => activatable.SerialNumberState == SerialNumberState.Required)));
            }
            else
            {
                return procs.Any();
            }
        }


        #endregion

        #region private methods

        private void SelectedNode_PropertyChanged(PropertyChangeEventArgs eventArgs)
        {
            // Reacts only to IsDeleted turning true on the node still selected. Passing null then
            // lets SelectedItemChanged clear the selection, because the old node is deleted and
            // will not be restored.
            if (eventArgs.Value.PropertyName == nameof(DomainObjectModelViewBase.IsDeleted)
                && this.SelectedNode != null && this.SelectedNode.IsDeleted)
            {
                this.SelectedItemChanged(null);
            }
        }

        private void SwitchToLinkByLinkActivation(object parameter)
        {
            // The TopViewState setter publishes the selection and toggle events only on a real
            // change. PublishTopViewState always sends, even when the state was already
            // link-by-link.
            this.TopViewState = ActivateOblaniaDevicesTopViewState.LinkByLinkActivation;
            this.PublishTopViewState();

            // An earlier CCX choice is kept, while the CCA method is reset to FromThePC on every
            // switch.
            if(this.CurrentActivationMethodForCCX == null)
            {
                this.CurrentActivationMethodForCCX = ActivationMethodForCCX.UsingUSBSync;
            }

            this.CurrentActivationMethodForCCA = ActivationMethodForCCA.FromThePC;
        }

        private void GoBackToAppBasedActivation(object parameter)
        {
            this.TopViewState = ActivateOblaniaDevicesTopViewState.AppBasedActivation;
            this.PublishTopViewState();
        }
        /// <summary>
        /// Sent in the ActivateOblaniaDevicesTopView context, so subscribers can tell it apart from
        /// the CCX method message, which shares the ActivationEvents type.
        /// </summary>
        private void PublishTopViewState()
        {
            var commArgs =
                new UICommunicationEventArgs(QuantumResiUIContext.ActivateOblaniaDevicesTopView,
                        QuantumResiUICommunicationType.ActivationEvents,
                        this.topViewState);

            this.EventMessenger.PublishUICommunicationEvent(commArgs);
        }
        #endregion
    }
}
