/*
 * Drives a tree of areas, gateway enclosures and link nodes on an activation screen, and keeps one
 * selected link node and one selected area in step with the view through property-change
 * notifications. Tree filtering goes through FilterAreas, which switches on the current top-view
 * state. App-based and link-by-link modes keep areas that hold activation-capable devices,
 * narrowed in link-by-link mode to the selected link's devices. Other states keep areas with
 * clear-connect gateways whose link nodes are all assigned. Selecting a Pegasus link node
 * schedules a background status fetch on a work sequencer, and setting SelectedCcxChannel sends a
 * channel change for that link. The static GetAllDevices overload builds an area's device list,
 * publishes it as an activation event, and in link-by-link mode writes a count message and sets
 * the static flag behind HideWhyLink.
 */
using Belridor.AppMonitorServices.Utilities;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.Quote.Common;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Main;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using AreaModelView = Belridor.Gulliver.ModelViews.AreaModelView;
using ObjectType = Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    /// <summary>
    /// SelectedNode, FilteredAreasCollectionView, ShowActivationRequiringLinks and the listener
    /// helpers used here are inherited from ActivateTreeViewModel.
    /// </summary>
    public class ActivateOblaniaDevicesTreeViewModel : ActivateTreeViewModel
    {
        #region Constructor

        /// <summary>
        /// Runs the base setup first. When the new activation screen flag is on, it then expands
        /// every non-leaf area in this UI context. Last, it creates the sequencer on the
        /// dispatcher; SelectedItemChanged recreates the sequencer if it is later found null.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            if (IsNewCcaCcxDeviceActivationScreenEnabled)
            {
                ProjectModelView.GetInstance.RootAreaModelView.AllNonLeafAreas.ForEach(area => area.IsExpanded[UIContext] = true);
            }
            Sequencer = new DefaultWorkSequencer(Dispatcher);
        }

        /// <summary>
        /// Schedules background work for status fetches and channel changes. It is settable, so
        /// another sequencer can be put in after Initialize.
        /// </summary>
        public IWorkSequencer Sequencer { get; set; }
        /// <summary>
        /// Built on first access of CcxChannelChangeViewModel, so no adapter or view model exists
        /// until a channel property or status fetch needs one.
        /// </summary>
        private readonly Lazy<CcxChannelChangeViewModel> ccxChannelChangeViewModel =
            new Lazy<CcxChannelChangeViewModel>(() => new CcxChannelChangeViewModel(new AppMonitorAdapter()));

        /// <summary>
        /// True only when the selected node is a PegasusLinkNodeModelView whose LinkType is
        /// Pegasus; any other node type gives null and so false.
        /// </summary>
        public bool IsPegasusLinkSelected => (SelectedNode as PegasusLinkNodeModelView)?.LinkType == LinkType.Pegasus;

        public CcxChannelChangeViewModel CcxChannelChangeViewModel => ccxChannelChangeViewModel.Value;

        /// <summary>
        /// Reads the channel of the PegasusLinkModelView assigned to the selected link node, or
        /// null when no such link is selected.
        /// </summary>
        public byte? SelectedCcxChannel
        {
            get => (SelectedNode as PegasusLinkNodeModelView)?.LinkAssignedTo is PegasusLinkModelView m ? m.Channel : null;
            set
            {
                var currentValue = SelectedCcxChannel;

                // The setter does nothing when the value is unchanged or no Pegasus link is
                // selected.
                if (currentValue != value)
                {
                    if ((SelectedNode as PegasusLinkNodeModelView)?.LinkAssignedTo is PegasusLinkModelView link)
                    {
                        // A cleared value sends no change, and the notification lets the view
                        // read the channel back. Otherwise the notification follows the change.
                        if (value.HasValue)
                        {
                            ApplyCcxChannel(link, value);
                        }
                        else
                        {
                            RaisePropertyChangedEvent("SelectedCcxChannel");
                        }
                    }
                }
            }
        }

        #endregion Constructor

        /// <summary>
        /// Waits for the channel change, then raises SelectedCcxChannel so the view reads the
        /// stored channel. A failure is reported as a channel-change exception, and the
        /// notification is still raised.
        /// </summary>
        private async void ApplyCcxChannel(PegasusLinkModelView link, byte? value)
        {
            try
            {
                await SetCCXChannelForSelectedLink(link, value);
            }
            catch (Exception ex)
            {
                CcxChannelChangeInteractionHandler.OnChannelChangeException($"CCX channel change FAILED for LinkId:{link.Id} Channel:{value} Error:{ex.Message}", ex, new AppMonitorAdapter());
            }
            RaisePropertyChangedEvent("SelectedCcxChannel");
        }

        /// <summary>
        /// Builds a new CcxChannelChangeManager on each call, sharing this view model's sequencer.
        /// It passes the link, the channel and the strategy currently chosen in
        /// CcxChannelChangeViewModel. selectedValue must hold a value, since .Value is read.
        /// </summary>
        private async Task SetCCXChannelForSelectedLink(PegasusLinkModelView pegasusLinkModelView, byte? selectedValue)
        {
            var ccxChangeManager = new CcxChannelChangeManager(UIContext, new AppMonitorAdapter(), Sequencer);
            await ccxChangeManager.UpdateChannel(pegasusLinkModelView.PegasusLink,
                selectedValue!.Value,
                CcxChannelChangeViewModel.ChannelChangeStrategy);
        }

        #region Properties

        private AreaModelView selectedArea;
        /// <summary>
        /// Backing field for ToolTipForWhyMessage, written when a link node is selected in the CCA
        /// and CCX context.
        /// </summary>
        private string toolTipForWhyMessage;

        /// <summary>
        /// Reading this property while nothing is selected calls SelectFirstLeafArea, which goes
        /// through the setter. A read can therefore publish selection events and raise change
        /// notifications.
        /// </summary>
        public AreaModelView SelectedArea
        {
            get
            {
                if (selectedArea == null)
                {
                    SelectFirstLeafArea();
                }

                return selectedArea;
            }

            set
            {
                // Deselects and unhooks the old area before storing the new one, so listeners
                // never stay on an area that is no longer selected. A null value clears the
                // selection without publishing ObjectSelectedEvent.
                if (value != selectedArea)
                {
                    if (selectedArea != null)
                    {
                        selectedArea.IsSelected[UIContext] = false;
                        UIEventArgs uiEventArgs = new UIEventArgs(UIContext, selectedArea);
                        EventMessenger.PublishEvent<ObjectDeSelectedEvent, UIEventArgs>(uiEventArgs);
                        RemoveEventListeners(selectedArea);
                    }

                    selectedArea = value;

                    if (selectedArea != null)
                    {
                        selectedArea.IsSelected[UIContext] = true;
                        UIEventArgs uiEventArgs = new UIEventArgs(UIContext, selectedArea);
                        EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(uiEventArgs);
                        AddEventListeners(selectedArea);
                    }

                    RaisePropertyChangedEvent("SelectedArea");
                    // HideWhyLink is raised again because its value comes from a static flag that
                    // is set while device lists are built for an area.
                    RaisePropertyChangedEvent(nameof(HideWhyLink));
                }
            }
        }

        /// <summary>
        /// Watches the area for IsDeleted changes and its ProgrammableDeviceCollection for adds and
        /// removes. RemoveEventListeners must get the same area to unhook both.
        /// </summary>
        private void AddEventListeners(AreaModelView areaModelView)
        {
            AddPropertyChangeListener(areaModelView, SelectedArea_PropertyChanged);
            AddCollectionChangeListener(GetDeviceGroupCollection(areaModelView),
                DeviceGroupModelViewCollection_CollectionChanged);
        }

        private void RemoveEventListeners(AreaModelView areaModelView)
        {
            RemovePropertyChangeListener(areaModelView, SelectedArea_PropertyChanged);
            RemoveCollectionChangeListener(GetDeviceGroupCollection(areaModelView),
                DeviceGroupModelViewCollection_CollectionChanged);
        }

        /// <summary>
        /// When the selected area is deleted, moves the selection to the first leaf area that is
        /// neither deleted nor a template. Other property names are ignored.
        /// </summary>
        private void SelectedArea_PropertyChanged(PropertyChangeEventArgs eventArgs)
        {
            if (eventArgs.Value.PropertyName == "IsDeleted")
            {
                if (SelectedArea != null && SelectedArea.IsDeleted)
                {
                    SelectFirstLeafArea();
                }
            }
        }

        /// <summary>
        /// Starts from the root area of the application's selected root parent and takes the first
        /// non-deleted, non-template leaf. With no root or no such leaf, SelectedArea becomes null.
        /// Because the getter calls this whenever the field is null, a project with no eligible
        /// leaf repeats the search on every read.
        /// </summary>
        protected void SelectFirstLeafArea()
        {
            var rootAreaModelView = ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView;
            if (rootAreaModelView != null)
            {
                rootAreaModelView = rootAreaModelView.GetAllLeafAreas()
                    .FirstOrDefault(area => !area.IsDeleted && !area.IsTemplateArea);
            }
            SelectedArea = rootAreaModelView;
        }

        private void DeviceGroupModelViewCollection_CollectionChanged(CollectionChangeEventArgs eventArgs)
        {
            // Only Add and Remove raise SelectedArea again, so bound views re-read the area's
            // devices; Replace, Move and Reset are ignored.
            if (eventArgs.Value.Action == NotifyCollectionChangedAction.Add ||
                eventArgs.Value.Action == NotifyCollectionChangedAction.Remove)
            {
                RaisePropertyChangedEvent("SelectedArea");
            }
        }

        /// <summary>
        /// Filter for the processor tree. Areas pass by FilterAreas, and enclosures pass when any
        /// of their processors is a clear-connect gateway. Every other object type is rejected.
        /// </summary>
        public Predicate<object> IsPegasusProcessorAvailable
        {
            get
            {
                return (modelView) =>
                {
                    switch ((modelView as DomainObjectModelViewBase).ObjectType)
                    {
                        case ObjectType.Area:
                            return FilterAreas(modelView as AreaModelView);
                        case ObjectType.Enclosure:
                            return (modelView as EnclosureModelView).ProcessorModelViewCollection.Any(x => x.EnclosureDeviceType.IsClearConnectGateway());
                        default:
                            return false;
                    }
                };
            }
        }

        /// <summary>
        /// Filter for the device tree: only areas pass, and only when FilterAreas accepts them for
        /// the current top-view state.
        /// </summary>
        public Predicate<object> IsDeviceAvailable
        {
            get
            {
                return (modelView) =>
                {
                    return (modelView as DomainObjectModelViewBase).ObjectType == ObjectType.Area && FilterAreas(modelView as AreaModelView);
                };
            }
        }

        /// <summary>
        /// Maps the selected node to the item the tree shows as selected. A link node under a
        /// processor is replaced by that processor, and a processor is replaced by its parent. Any
        /// other node is returned as is.
        /// </summary>
        public DomainObjectModelViewBase SelectedNodePath
        {
            get
            {
                DomainObjectModelViewBase selectedNodePath = SelectedNode;
                if (SelectedNode is LinkNodeModelView)
                {
                    if (SelectedNode.ParentModelView is ProcessorModelView)
                    {
                        selectedNodePath = SelectedNode.ParentModelView;
                    }
                }
                else if (SelectedNode is ProcessorModelView)
                {
                    selectedNodePath = SelectedNode.ParentModelView;
                }

                return selectedNodePath;
            }
        }

        public string ToolTipForWhyMessage
        {
            get { return toolTipForWhyMessage; }
            set
            {
                // A change notification is raised only when the text actually differs.
                if (toolTipForWhyMessage != value)
                {
                    toolTipForWhyMessage = value;
                    RaisePropertyChangedEvent(nameof(ToolTipForWhyMessage));
                }
            }
        }

        /// <summary>
        /// Returns the static flag written by the static GetAllDevices in link-by-link mode.
        /// Because it is static, every instance of this view model shares it.
        /// </summary>
        public bool HideWhyLink
        {
            get { return hideWhyLink; }
        }
        #endregion Properties

        #region Private Functions

        /// <summary>
        /// Adds three subscriptions after the base ones: activate-action changes, activation events
        /// for the Oblania details view, and application tab-change requests. The filter on
        /// activation events lets only an ActivateOblaniaDevicesTopViewState through, so
        /// OnActivationStateChanged can cast Data directly.
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();

            SubscribeToEvent<ActionSelectorChangedEvent<ActivateAction>, UIEventArgs<ActivateAction>>(OnActivateActionChanged);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnActivationStateChanged,
                        (UICommunicationType)QuantumResiUICommunicationType.ActivationEvents, args => args.UIContext == QuantumResiUIContext.ActivateOblaniaDevicesDetailsView && args.Data is ActivateOblaniaDevicesTopViewState);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnTabChangeRequested,
                        (UICommunicationType)QuantumResiUICommunicationType.ApplicationTabChageRequested, args => args.UIContext == UIFramework.WpfCore.UIContext.Application);
        }

        protected override void OnObjectSelected(UIEventArgs eventArguments)
        {
            base.OnObjectSelected(eventArguments);
            // Only selections in the CCA and CCX devices context reach OnSelectedLinkNodeChanged.
            // A null Data is passed on as well, so that selectedLink is cleared.
            if (eventArguments.UIContext == QuantumResiUIContext.ActivateCcaAndCcxDevices)
            {
                if (eventArguments.Data == null || eventArguments.Data is LinkNodeModelView)
                {
                    OnSelectedLinkNodeChanged(eventArguments);
                }
            }
        }

        /// <summary>
        /// HideWhyLink is raised first, so the why link reflects the flag as it stands when the tab
        /// switch arrives.
        /// </summary>
        private void OnTabChangeRequested(UICommunicationEventArgs args)
        {
            RaisePropertyChangedEvent(nameof(HideWhyLink));
            UIContextChanged(args);
        }
        /// <summary>
        /// The link node last selected in the CCA and CCX context. FilterAreasOnAssignedDevices
        /// reads its filtered device nodes in link-by-link mode.
        /// </summary>
        private LinkNodeModelView selectedLink = null;



        /// <summary>
        /// Static, so a value set by the static GetAllDevices reaches whichever instance reads
        /// HideWhyLink.
        /// </summary>
        private static bool hideWhyLink = false;


        /// <summary>
        /// Picks help text by link kind. Pegasus link nodes get the Pegasus explanation, and any
        /// other non-null link node gets the connecting-to-Pegasus text. A null selection stores
        /// null and leaves the tooltip unchanged.
        /// </summary>
        private void OnSelectedLinkNodeChanged(UIEventArgs obj)
        {
            selectedLink = obj.Data as LinkNodeModelView;

            if (selectedLink is PegasusLinkNodeModelView)
            {
                ToolTipForWhyMessage = languageManager.GetString(I18NStringKey.HelpToolTipForActivationPegasusWhy);
                RaisePropertyChangedEvent(nameof(HideWhyLink));
            }
            else if (selectedLink is not null)
            {
                ToolTipForWhyMessage = languageManager.GetString(I18NStringKey.HelpToolTipForActivationConnectingToPegasusLinkWhy);
                RaisePropertyChangedEvent(nameof(HideWhyLink));
            }
        }
        private void OnActivationStateChanged(UICommunicationEventArgs obj)
        {
            // The stored state decides which branch FilterAreas takes for later filtering.
            ActivateOblaniaDevicesCurrentState = (ActivateOblaniaDevicesTopViewState)obj.Data;
            RaisePropertyChangedEvent(nameof(HideWhyLink));
        }
        ActivateOblaniaDevicesTopViewState activateOblaniaDevicesCurrentState;

        /// <summary>
        /// Switching to Oblania activation refreshes AreasCollectionView and selects the first
        /// Pegasus link node. Switching to CCA and CCX activation only raises SelectedArea and
        /// HideWhyLink again. Any other action is ignored.
        /// </summary>
        private void OnActivateActionChanged(UIEventArgs<ActivateAction> args)
        {
            if (args.Data.Equals(ActivateAction.ActivateOblaniaDevices))
            {
                RaisePropertyChangedEvent("AreasCollectionView");
                SelectFirstPegasusLinkNode();
            }
            else if (args.Data.Equals(ActivateAction.ActivateCcaAndCcxDevices))
            {
                OnActivateActionForCcaCCxDevices(args);
            }
        }

        private void OnActivateActionForCcaCCxDevices(UIEventArgs<ActivateAction> args)
        {
            RaisePropertyChangedEvent("SelectedArea");
            RaisePropertyChangedEvent(nameof(HideWhyLink));
        }

        /// <summary>
        /// Acts only when this view model has a UI context, the request was not cancelled, and the
        /// data array has at least two entries with the Activate tab second.
        /// </summary>
        private void UIContextChanged(UICommunicationEventArgs args)
        {
            if (UIContext != null)
            {
                var uiArgsArray = args.Data as object[];
                if (!args.Cancel && uiArgsArray != null && uiArgsArray.Length > 1)
                {
                    if ((uiArgsArray[1] as ApplicationMainTab) == ApplicationMainTab.Activate)
                    {
                        // An empty filtered view with nothing selected is rebuilt first, so
                        // SelectFirstPegasusLinkNode has areas to search.
                        if (SelectedNode == null && FilteredAreasCollectionView.Count == 0)
                        {
                            ResetFilteredAreasCollectionView();
                        }

                        SelectFirstPegasusLinkNode();
                    }
                }
            }
        }

        /// <summary>
        /// Only PegasusLinkNodeModelView nodes get this listener in SelectedItemChanged, so only
        /// they are unhooked here.
        /// </summary>
        private void RemoveListenersForSelectedLinkNode()
        {
            if (SelectedNode != null && SelectedNode is PegasusLinkNodeModelView)
            {
                RemovePropertyChangeListener(SelectedNode, SelectedNode_PropertyChanged);
            }
        }

        private ObservableCollection<DomainObjectModelViewBase> GetDeviceGroupCollection(AreaModelView area)
        {
            return area.ProgrammableDeviceCollection;
        }

        /// <summary>
        /// Deselects and unhooks the old node, then passes the base only a
        /// PegasusLinkNodeModelView.
        /// </summary>
        protected override void SelectedItemChanged(object parameter)
        {
            if (SelectedNode != null && SelectedNode != parameter)
            {
                SelectedNode.IsSelected[QuantumResiUIContext.ActivateOblaniaDevices] = false;
                RemoveListenersForSelectedLinkNode();
            }

            DomainObjectModelViewBase prevSelectedNode = SelectedNode;

            // Any parameter that is not a PegasusLinkNodeModelView becomes null here.
            base.SelectedItemChanged(parameter as PegasusLinkNodeModelView);

            // Example: clicking an area while a link is selected gives the base a null, so the
            // previous link is selected again unless it was deleted.
            if (SelectedNode == null && prevSelectedNode != null && !prevSelectedNode.IsDeleted)
            {
                base.SelectedItemChanged(prevSelectedNode);
            }

            if (SelectedNode is PegasusLinkNodeModelView linkNodeModelView)
            {
                // Removing before adding keeps exactly one subscription, even when the same node
                // is selected again.
                RemovePropertyChangeListener(SelectedNode, SelectedNode_PropertyChanged);                
                AddPropertyChangeListener(SelectedNode, SelectedNode_PropertyChanged);
                SelectedNode.IsSelected[QuantumResiUIContext.ActivateOblaniaDevices] = true;
                if (Sequencer == null)
                {
                    Sequencer =new DefaultWorkSequencer(Dispatcher);
                }
                // The status fetch runs as background work on the sequencer and is not awaited, so
                // this method returns at once. WaitAsync with CancellationToken.None adds no
                // cancellation.
                if (IsPegasusLinkSelected)
                {
                    var linkMV = (PegasusLinkModelView)linkNodeModelView.LinkAssignedTo;

                    Sequencer.ScheduleBackgroundWork(() =>
                       CcxChannelChangeViewModel.StartFetchingProcStatus(linkMV)
                    .WaitAsync(System.Threading.CancellationToken.None)
                    );
                }
            }

            // These three notifications are raised on every call, even when the selection did not
            // change.
            RaisePropertyChangedEvent("SelectedNodePath");
            RaisePropertyChangedEvent("SelectedCcxChannel");
            RaisePropertyChangedEvent("IsPegasusLinkSelected");
        }

        /// <summary>
        /// When filtered areas exist and no Pegasus link node is selected, selects the first one
        /// found. Otherwise it passes null to SelectedItemChanged. That deselects the current node
        /// and then selects it again if it still exists, which re-attaches its listener and
        /// schedules a new status fetch.
        /// </summary>
        private void SelectFirstPegasusLinkNode()
        {
            if (FilteredAreasCollectionView.Count > 0)
            {
                if (SelectedNode == null || !(SelectedNode is PegasusLinkNodeModelView))
                {
                    SelectedItemChanged(GetFirstPegasusLinkNode());
                    return;
                }
            }

            SelectedItemChanged(null);
        }

        public ActivateOblaniaDevicesTopViewState ActivateOblaniaDevicesCurrentState
        {
            get => activateOblaniaDevicesCurrentState;
            set
            {
                // A change notification is raised only on an actual change;
                // OnActivationStateChanged writes through here.
                if (activateOblaniaDevicesCurrentState != value)
                {
                    activateOblaniaDevicesCurrentState = value;
                    RaisePropertyChangedEvent("ActivateOblaniaDevicesCurrentState");
                }
            }
        }

        /// <summary>
        /// Once the base has chosen a node, SelectFirstPegasusLinkNode runs whenever the
        /// links-needing-activation filter is off. With the filter on, it runs when no Pegasus link
        /// node is selected, or when the selected link has no filtered device with an unactivated
        /// activatable parent. Example: filter on and all of the selected link's devices activated
        /// means SelectFirstPegasusLinkNode runs, but an already selected link node is kept rather
        /// than replaced.
        /// </summary>
        protected override void SelectFirstNode()
        {
            base.SelectFirstNode();
            var selectedNode = SelectedNode as PegasusLinkNodeModelView;

            if (!ShowActivationRequiringLinks && selectedNode == null)
            {
                SelectFirstPegasusLinkNode();
            }
            else if (selectedNode == null || !ShowActivationRequiringLinks || !selectedNode.DeviceNodesOnAssignedLinkFiltered.Any() || !selectedNode.DeviceNodesOnAssignedLinkFiltered.Any(device => device.ActivatableParentModelView != null && !device.ActivatableParentModelView.IsActivated))
            {
                SelectFirstPegasusLinkNode();
            }
        }
        #endregion

        #region Get First PegasusProcessor on Selected Area
        /// <summary>
        /// Fetches the first Pegasus link node present in the project areas
        /// </summary>
        /// <returns>LinkNodeModelView</returns>
        private LinkNodeModelView GetFirstPegasusLinkNode()
        {
            //This condition is used here to display the only unactivated Pegasus links.
            return RootAreaModelView.InstanceAndNonTemplatedAreaCollection
                .Where(p => p.IsLeaf).ToList()
                .Union(RootAreaModelView.InstanceAndNonTemplatedAreaCollection.Where(p => !p.IsLeaf).SelectMany(p => p.ChildLeafAreaModelViewList.Where(areaModelview => !areaModelview.IsTemplateArea)))
                .SelectMany(p => p.EnclosureModelViewCollection)
                .SelectMany(p => p.ProcessorModelViewCollection)
                .SelectMany(p => p.LinkNodeModelViewCollection).FirstOrDefault(p => p.LinkType.IsPegasus() &&
                (!ShowActivationRequiringLinks || !p.ActivatableParentModelView.IsActivated));
        }

        #endregion // #region Get First PegasusProcessor on Selected Area

        // listen to on PropertyChanged to monitor selected link node selection. if we get IsDeleted property changed and SelectedNode is empty
        // that mean selected PegasusLinkNodeModelView is delete and we will forcefully make SelectedNode = null;
        void SelectedNode_PropertyChanged(PropertyChangeEventArgs eventArgs)
        {
            if (eventArgs.Value.PropertyName == "IsDeleted")
            {
                if (SelectedNode != null && SelectedNode.IsDeleted)
                {
                    // A null selection drops the deleted node; since it is deleted,
                    // SelectedItemChanged does not select it again.
                    SelectedItemChanged(null);
                }
            }
        }

        protected override bool FilterAreas(AreaModelView areaModelView)
        {
            bool filteredAreas = false;
            // App-based and link-by-link states keep areas with matching activation-capable
            // devices; any other state value uses the gateway-based test.
            if (activateOblaniaDevicesCurrentState == ActivateOblaniaDevicesTopViewState.AppBasedActivation || activateOblaniaDevicesCurrentState == ActivateOblaniaDevicesTopViewState.LinkByLinkActivation)
            {
                filteredAreas = FilterAreasOnAssignedDevices(areaModelView);
            }
            else
            {
                filteredAreas = FilterAreaOnPegasusLink(areaModelView);
            }

            return filteredAreas;
        }

        private bool FilterAreaOnPegasusLink(AreaModelView areaModelView)
        {
            bool filterareas = false;
            // Considers only clear-connect gateway processors whose link nodes all have an
            // assigned link.
            var processors = areaModelView.Area.GetAllProcessors().Where(proc => proc.EnclosureDeviceType.IsClearConnectGateway() && proc.GetLinkNodes().All(linkNode => linkNode.LinkAssignedTo != null));

            // With ShowActivationRequiringLinks on, the area passes only if some activatable
            // assigned to those links has an Unassigned serial number. With it off, any such
            // processor is enough.
            if (ShowActivationRequiringLinks)
            {
                filterareas = processors.Any(p => p.GetLinksAssignedTo().Any(link => link.GetAssignedActivatables().Any(activatable => activatable.SerialNumberState == DomainObjects.SerialNumberState.UnAssigned)));
            }
            else
            {
                filterareas = processors.Any();
            }

            return filterareas;
        }

        private bool FilterAreasOnAssignedDevices(AreaModelView areaModelView)
        {
            // Passes showOnlyUnactivatedDevices as false, so activated devices also count. In
            // link-by-link mode with no selected link, the link list is null, nothing survives the
            // intersection, and the area is rejected.
            return IsAnyDeviceAssignOnAreaAndSelectedLink(areaModelView, false, selectedLink?.DeviceNodesOnAssignedLinkFiltered, ActivateOblaniaDevicesCurrentState);
        }

        /// <summary>
        /// An area passes when at least one device survives. In app-based mode that means any of
        /// the area's devices; in link-by-link mode only those also on the selected link. A null
        /// area gives an empty list and so false.
        /// </summary>
        private bool IsAnyDeviceAssignOnAreaAndSelectedLink(AreaModelView areaModelView, bool? showOnlyUnactivatedDevices, ObservableCollection<LinkNodeModelView> linkNodeModelViewsFromSelectedLink, ActivateOblaniaDevicesTopViewState? topViewState)
        {
            List<LinkNodeModelView> allDevicesOnSelectedAreaAndSelectedLink = new List<LinkNodeModelView>();
            if (areaModelView is not null)
            {
                allDevicesOnSelectedAreaAndSelectedLink = GetAllDevices(areaModelView, showOnlyUnactivatedDevices);
                if (topViewState == ActivateOblaniaDevicesTopViewState.LinkByLinkActivation)
                {
                    allDevicesOnSelectedAreaAndSelectedLink = GetAllDevicesByLink(allDevicesOnSelectedAreaAndSelectedLink, showOnlyUnactivatedDevices, linkNodeModelViewsFromSelectedLink);
                }
            }
            return allDevicesOnSelectedAreaAndSelectedLink.Any();
        }

        /// <summary>
        /// Collects link nodes of non-processor CCA or CCX devices and adds smart-lamp link nodes.
        /// Union removes duplicates, and the result is sorted by full path without the root area.
        /// </summary>
        static List<LinkNodeModelView> GetAllDevices(AreaModelView areaModelView, bool? showOnlyUnactivatedDevices)
        {
            List<LinkNodeModelView> allDevicesOnSelectedArea = new List<LinkNodeModelView>();
            if (areaModelView is not null)
            {
                List<LinkNodeModelView> linkNodeModelViews = new List<LinkNodeModelView>();
                // Devices are read only when AllDevices is a List<DeviceModelViewBase>; any other
                // collection type contributes no devices.
                if (areaModelView.AllDevices is List<DeviceModelViewBase> allDevices)
                {
                    var linkNodeModelViewCollections = allDevices.Where(deviceModelView => !deviceModelView.IsProcessor && deviceModelView.ModelInfo.IsCcxOrCcaDevice)
                                                            .Select(deviceModelView => deviceModelView.LinkNodeModelViewCollection);
                    linkNodeModelViews = GetLinkNodeModelViews(showOnlyUnactivatedDevices, linkNodeModelViewCollections);
                }

                var smartlapLinkNodeModelViews = GetSmartLampLinkNodeModelViews(showOnlyUnactivatedDevices, areaModelView);
                allDevicesOnSelectedArea = linkNodeModelViews.Union(smartlapLinkNodeModelViews).OrderBy(p => p.GetFullPathWithoutRootArea()).ToList();
            }

            return allDevicesOnSelectedArea;
        }

        /// <summary>
        /// Keeps only the area devices that also appear among the selected link's non-owner nodes.
        /// A null link list or a null flag gives an empty list, so the result is empty. Intersect
        /// also drops duplicates and keeps the area list's order.
        /// </summary>
        private static List<LinkNodeModelView> GetAllDevicesByLink(List<LinkNodeModelView> allDevicesLinkNodeModelViews, bool? showOnlyUnactivatedDevices, ObservableCollection<LinkNodeModelView> linkNodeModelViewsFromSelectedLink)
        {
            List<LinkNodeModelView> linkNodeModelViews = new List<LinkNodeModelView>();
            if (linkNodeModelViewsFromSelectedLink != null && showOnlyUnactivatedDevices.HasValue)
            {
                linkNodeModelViews = GetAllDevicesOrderedList(linkNodeModelViewsFromSelectedLink, showOnlyUnactivatedDevices.Value);
            }

            allDevicesLinkNodeModelViews = allDevicesLinkNodeModelViews.Intersect(linkNodeModelViews).ToList();
            return allDevicesLinkNodeModelViews;
        }

        /// <summary>
        /// Builds the area's device list and, in app-based or link-by-link mode, publishes it as an
        /// activation event in the CCA and CCX context. In link-by-link mode it first narrows the
        /// list to the selected link, then sets the area's message and the hideWhyLink flag.
        /// </summary>
        public static List<LinkNodeModelView> GetAllDevices(AreaModelView selectedArea, bool? showOnlyUnactivatedDevices, ObservableCollection<LinkNodeModelView> linkNodeModelViewsFromSelectedLink, ActivateOblaniaDevicesTopViewState? topViewState)
        {
            List<LinkNodeModelView> allDevicesOnSelectedArea = new();

            if (selectedArea is not null)
            {
                allDevicesOnSelectedArea = GetAllDevices(selectedArea, showOnlyUnactivatedDevices);

                if (topViewState == ActivateOblaniaDevicesTopViewState.AppBasedActivation)
                {
                    UICommunicationEventArgs uiCommunicationEventArgs = new UICommunicationEventArgs(QuantumResiUIContext.ActivateCcaAndCcxDevices, (UICommunicationType)QuantumResiUICommunicationType.ActivationEvents, allDevicesOnSelectedArea);
                    ServiceLocator.Instance.GetEventMessenger().PublishUICommunicationEvent<UICommunicationEvent>(uiCommunicationEventArgs);
                }

                if (topViewState == ActivateOblaniaDevicesTopViewState.LinkByLinkActivation)
                {
                    // The area total is captured before narrowing to the link, so the message can
                    // show both counts.
                    int allDevicesOnSelectedAreacnt = allDevicesOnSelectedArea.Count;
                    allDevicesOnSelectedArea = GetAllDevicesByLink(allDevicesOnSelectedArea, showOnlyUnactivatedDevices, linkNodeModelViewsFromSelectedLink);
                    UICommunicationEventArgs uiCommunicationEventArgs = new UICommunicationEventArgs(QuantumResiUIContext.ActivateCcaAndCcxDevices, (UICommunicationType)QuantumResiUICommunicationType.ActivationEvents, allDevicesOnSelectedArea);
                    ServiceLocator.Instance.GetEventMessenger().PublishUICommunicationEvent<UICommunicationEvent>(uiCommunicationEventArgs);
                    var allDevicesCountFromSelectedLink = allDevicesOnSelectedArea.Count;
                    // Example: 3 of an area's 7 devices on the selected link gives the argument
                    // "3", then the localized HelpToolTipForLoad text, then "7", joined by spaces.
                    selectedArea.MessageForDevicesInSelectedArea = languageManager.GetString(I18NStringKey.MessageForAllPressedDevicesInSelectedAreaByLink, allDevicesCountFromSelectedLink.ToString() + " " + languageManager.GetString(I18NStringKey.HelpToolTipForLoad) + " " + allDevicesOnSelectedAreacnt);
                    hideWhyLink = false;
                    // The why link is hidden only when every area device is on the selected link;
                    // with both counts zero the message is also cleared. Example: 7 and 7 hides
                    // it, 3 and 7 shows it.
                    if (allDevicesOnSelectedAreacnt == allDevicesCountFromSelectedLink)
                    {
                        if (allDevicesOnSelectedAreacnt == 0)
                        {
                            selectedArea.MessageForDevicesInSelectedArea = string.Empty;
                        }
                        hideWhyLink = true;
                    }
                }
            }

            // An empty result is returned as null, not as an empty list, so callers must check for
            // null.
            if (!allDevicesOnSelectedArea.Any())
            {
                return null;
            }

            return allDevicesOnSelectedArea;
        }
        /// <summary>
        /// Returns smart lamp link nodes that support activation and are not deleted. When
        /// showOnlyUnactivatedDevices is false, activated ones are kept too. When it is true or
        /// null, only unactivated ones pass. A null SmartLampModelViews gives an empty list.
        /// </summary>
        private static List<LinkNodeModelView> GetSmartLampLinkNodeModelViews(bool? showOnlyUnactivatedDevices, AreaModelView selectedArea)
        {
            if (selectedArea.SmartLampModelViews is not null)
            {
                return selectedArea.SmartLampModelViews.Select(modelViewCollection => modelViewCollection
                                                                        .LinkNodeModelView)
                                                                        .ToList()
                                                                        .Where(linkNodeModelView => linkNodeModelView.ActivatableParentModelView.IsActivationSupported && !linkNodeModelView.IsDeleted && (showOnlyUnactivatedDevices.HasValue &&
                               !showOnlyUnactivatedDevices.Value || !linkNodeModelView.ActivatableParentModelView.IsActivated))
                                                                        .ToList<LinkNodeModelView>();
            }
            return new List<LinkNodeModelView>();
        }
        /// <summary>
        /// Applies the same activation rule as the smart lamp method to every link node of the
        /// given devices, flattening them into one list.
        /// </summary>
        private static List<LinkNodeModelView> GetLinkNodeModelViews(bool? showOnlyUnactivatedDevices, IEnumerable<LinkNodeModelViewCollection> linkNodeModelViewCollections)
        {
            return linkNodeModelViewCollections.SelectMany(linkNodeModelViewCollection => linkNodeModelViewCollection.Where(linkNodeModelView => linkNodeModelView.ActivatableParentModelView.IsActivationSupported && (showOnlyUnactivatedDevices.HasValue &&
                               !showOnlyUnactivatedDevices.Value || !linkNodeModelView.ActivatableParentModelView.IsActivated)))
                                                                                     .ToList();
        }

        /// <summary>
        /// Drops link-owner nodes, drops nodes whose activatable parent is activated when the flag
        /// is set, and sorts by the parent's full path. The sort does not carry into
        /// GetAllDevicesByLink, because Intersect keeps the area list's order.
        /// </summary>
        private static List<LinkNodeModelView> GetAllDevicesOrderedList(ObservableCollection<LinkNodeModelView> linkNodeModelViews, bool onlyUnactivateDevices)
        {
            if (onlyUnactivateDevices)
            {
                return linkNodeModelViews.OfType<LinkNodeModelView>().Where(linkNode => !linkNode.IsLinkOwner).Where(p => !p.ActivatableParentModelView.IsActivated).OrderBy(p => p.ParentModelView.GetFullPath()).ToList();
            }

            return linkNodeModelViews.OfType<LinkNodeModelView>().Where(linkNode => !linkNode.IsLinkOwner).OrderBy(p => p.ParentModelView.GetFullPath()).ToList();
        }
    }
}
