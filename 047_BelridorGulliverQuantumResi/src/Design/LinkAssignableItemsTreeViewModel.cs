/*
 * Drives the link-assignment tree on the design screen. It tracks which area, link node, link or
 * Ethernet node is selected, derives the selected link and a matching item filter from that
 * selection, and toggles devices, smart lamps, zones and DMX loads on or off that link. Selection
 * arrives through ObjectSelected and UI communication events and flows through the
 * SelectedModelView and SelectedLinkModelView setters. Those setters in turn drive FilterOptions,
 * the QS device sub-filter and the link's channel and subnet bindings. Assignment paths collect
 * PreValidationException errors into a list, show them once through ShowErrorMessages, and
 * broadcast success or failure to other views through EventMessenger. Background work for Pegasus
 * links runs on a work sequencer supplied by the constructor or by OverrideWorkSequencer.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Common.ItemAssignmentHelper;
using Belridor.Gulliver.QuantumResi.Main;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using System.Threading;
using Belridor.AppMonitorServices.Utilities;
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.TemplateProjectFramework;
using DaldeVoUtilities = Belridor.Gulliver.DomainObjects.DaldeVoUtilities;
using StandAloneQSTemplateButtonGroupGroupType = Belridor.Gulliver.QuantumResi.Design.StandAloneQSTemplateButtonGroup;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public class LinkAssignableItemsTreeViewModel : TreeViewModel
    {
        #region Public Methods

        /// <summary>
        /// Fills the link-type-to-QS-device-type table before ReInitializeSettings runs, because
        /// resetting SelectedFilterOption calls ShowHideQSDeviceFilter, which looks the new filter
        /// up in that table. The project listener lets FilterOptions be rebuilt when the HWI keypad
        /// feature flag changes.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
           
            PopulateQSDeviceTypeOptions();
            ReInitializeSettings();
            AddPropertyChangeListener(ProjectModelView.GetInstance, Project_PropertyChanged);
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Creates the QS device filter collection and binds every command to its handler. Only
        /// OpenAssignmentView, UnassignZone and RemoveLoad carry a can-execute check.
        /// UnassignZone's check is re-evaluated through RaiseCanExecuteZoneCommands whenever the
        /// selected placeholder or its zone changes.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            qsDeviceFilterOptions = new System.Collections.ObjectModel.ObservableCollection<QSDeviceType>();

            AssignUnAssignItemFromLinkCommand = new DelegateCommand<DomainControlModelViewBase>(AssignUnAssignItemFromLink);
            DisplayLinkTypesCommand = new DelegateCommand<object>(DisplayLinkTypes);
            ChangeLinkTypeCommand = new DelegateCommand<object>(ChangeLinkType);
            NavigateToLinkCommand = new DelegateCommand<object>(NavigateToLink);

            ExpandAllCommand = new DelegateCommand<object>(ToggleExpandAllState);
            CollapseAllCommand = new DelegateCommand<object>(ToggleCollapseAllState);

            AssignUnassignEthernetDevicesCommand = new DelegateCommand<DomainObjectModelViewBase>(AssignUnassignEthernetDevcies);
            OpenAssignmentViewCommand = new DelegateCommand<object>(ViewAssignmentsInternal, CanExecuteViewAssignment);

            AssignZoneCommand = new DelegateCommand<object>(AssignZone);
            UnassignZoneCommand = new DelegateCommand<object>(UnassignZone, CanExecuteUassignZone);
            RemoveLoadCommand = new DelegateCommand<object>(RemoveLoad, CanRemoveLoad);

            OutputGridModifiedCommand = new DelegateCommand<DataGridCellArgs>(OutputGridModified);
        }

        /// <summary>
        /// Enables RemoveLoad only for a switch-leg controller that currently holds a switch leg; a
        /// null parameter gives false.
        /// </summary>
        private bool CanRemoveLoad(object parameter)
        {
            bool val = false;
            if (parameter != null && (parameter as SwitchLegControllerModelView).AssignedSwitchLeg != null)
            {
                val = true;
            }
            return val;
        }

        /// <summary>
        /// Unassigns the load held by the given switch-leg controller, then tells the tree and the
        /// assignment views that the filter changed. If the unassignment raises a
        /// PreValidationException, the rule message is shown and the events after it are skipped.
        /// </summary>
        private void RemoveLoad(object parameter)
        {
			bool shouldShowClearHoldAndScenesWarning = false;
            SwitchLegControllerModelView swlcMV = parameter as SwitchLegControllerModelView;
            try
            {
                if (swlcMV != null)
                {
                    if (swlcMV.DeviceModelView != null && swlcMV.AssignedSwitchLeg != null)
                    {
                        // The emergency flag is read before unassignment, while the switch leg is
                        // still on the controller. The matching warning event is published only at
                        // the end, after the filter refresh.
                        if (swlcMV.AssignedSwitchLeg.EmergencyModeType)
                            shouldShowClearHoldAndScenesWarning = true;

                        // Kept in a local so that the ItemUnassignedSuccessfully event can still
                        // carry the switch leg after UnAssignObject has detached it from the
                        // controller.
                        SwitchLegModelView deletedAssignedSwitchLeg = swlcMV.AssignedSwitchLeg;
                        ApplicationViewModel.UnAssignObject(deletedAssignedSwitchLeg);

						UICommunicationEventArgs args = new UICommunicationEventArgs(QuantumResiUIContext.LinkAssignmentTree,
                            QuantumResiUICommunicationType.ItemUnassignedSuccessfully,
                            deletedAssignedSwitchLeg);
                        EventMessenger.PublishUICommunicationEvent(args);
                    }
                    // Published even when the controller held nothing, so the assignment list
                    // always refreshes. The second event carries whether the controller still has
                    // a switch leg once the unassignment is done.
                    UICommunicationEventArgs filterChangedEventArgs = new UICommunicationEventArgs(QuantumResiUIContext.LinkAssignment, QuantumResiUICommunicationType.FilterCriteriaChanged, swlcMV);
                    EventMessenger.PublishUICommunicationEvent(filterChangedEventArgs);
                    FireFilterChangedEvent(swlcMV.AssignedSwitchLeg != null, QuantumResiUIContext.LinkAssignment);
					if (shouldShowClearHoldAndScenesWarning)
					{
						UICommunicationEventArgs args = new UICommunicationEventArgs(QuantumResiUICommunicationType.EmergencyLoadAssignedOnDevice);
						EventMessenger.PublishUICommunicationEvent(args);
					}
                }
            }
            catch (PreValidationException bre)
            {
                MessageDialogService.ShowError(bre.Message, false, null); 
            }  
        }

        /// <summary>
        /// Publishes FilterCriteriaChanged in the given context with a yes/no payload. It then asks
        /// the selected link to re-raise its channel property so that channel-dependent bindings
        /// refresh; with no link selected, only the event goes out.
        /// </summary>
        private void FireFilterChangedEvent(bool value, UIContext linkAssignment)
        {
            UICommunicationEventArgs filterChangedEventArgs = new UICommunicationEventArgs(linkAssignment, QuantumResiUICommunicationType.FilterCriteriaChanged, value);
            EventMessenger.PublishUICommunicationEvent(filterChangedEventArgs);

            if (SelectedLinkModelView != null)
            {
                selectedLinkModelView.RaiseChannelPropertyChange();
            }
        } 

        /// <summary>
        /// Each subscription is filtered by UI context, so the same event type raised for another
        /// screen is ignored here. The CCX live channel change pair disables this view when a
        /// change starts and enables it when the change finishes, and both react only to events in
        /// this view's own context.
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();

            SubscribeToUICommunicationEvent(OnShadeAdded, QuantumResiUICommunicationType.ShadeAdded, args => args.UIContext == QuantumResiUIContext.LinkAssignment, false);
            SubscribeToUICommunicationEvent(AssignSelecteditems, QuantumResiUICommunicationType.AssignSelectedItems, args => args.UIContext == QuantumResiUIContext.LinkAssignment, false);

            SubscribeToUICommunicationEvent(OnCloseAssignmentViewPopup, QuantumResiUICommunicationType.CloseAssignmentViewPopup,
                args => args.UIContext == QuantumResiUIContext.AssignmentPopUp, false);

            SubscribeToEvent<ActionSelectorChangedEvent<DesignAction>, UIEventArgs<DesignAction>>(
                OnLinkAssignmentSelected, args => args.UIContext == UIContext.Design, false);

            SubscribeToUICommunicationEvent(ViewAssignments, QuantumResiUICommunicationType.OpenAssignmentViewPopup,
                args => args.UIContext == QuantumResiUIContext.LinkAssignmentTree, false);
            SubscribeToUICommunicationEvent(OnUnassigningDMXoutputLoad, QuantumResiUICommunicationType.UnassignDMXoutputLoad,
                args => args.UIContext == QuantumResiUIContext.LinkAssignment, false);
            SubscribeToUICommunicationEvent(args => DisableUI(), Belridor.Gulliver.UIFramework.WpfCore.Events.UICommunicationType.CcxLiveChannelChangeStarted,
                args => args.UIContext == UIContext,
                false);
            SubscribeToUICommunicationEvent(args => EnableUI(), Belridor.Gulliver.UIFramework.WpfCore.Events.UICommunicationType.CcxLiveChannelChangeFinished,
                args => args.UIContext == UIContext,
                false);
        }

        /// <summary>
        /// In the LinkAssignment context, only areas, enclosures, processors, link nodes, links,
        /// Ethernet nodes and domain model views become the current selection; anything else is
        /// ignored. In the Application context, switching to the Design main tab refreshes the
        /// channel and subnet bindings. The base handler always runs last, whatever branch was
        /// taken.
        /// </summary>
        protected override void OnObjectSelected(UIEventArgs eventArguments)
        {
            bool result = eventArguments.UIContext == QuantumResiUIContext.LinkAssignment;
            if (result)
            {
                Object obj = eventArguments.Data;
                if ((obj is AreaModelView)
                    || (obj is EnclosureModelView)   
                    || (obj is ProcessorModelView)
                    || (obj is LinkNodeModelView)
                    || (obj is LinkModelView)
                    || (obj is EthernetModelView)
                    || (obj is DomainModelView))
                {
                    result = true; 
                }
                else
                {
                    result = false;
                }
            }

            if (result)
            {
                SetCurrentlySelectedItem(eventArguments);
            }
            else if (eventArguments.UIContext == UIContext.Application)   
            {
                if (eventArguments.Data is ApplicationMainTab)
                {
                    ApplicationMainTab tab = eventArguments.Data as ApplicationMainTab;

                    if (tab != null && tab == ApplicationMainTab.Design)
                    {
                        OnLinkAssignmentTabSelected(eventArguments);
                    }
                }
            }

            base.OnObjectSelected(eventArguments);
        }

        #endregion

        #region Private Members

        /// <summary>
        /// Popup flags start true, meaning no popup is open. ViewAssignments sets the assignment
        /// flag to false and OnCloseAssignmentViewPopup sets it back.
        /// </summary>
        private bool isAssignmentViewPopupClosed = true;
        private bool isAssignMoveLoadsPopupClosed = true;
        /// <summary>
        /// Built on the first read of CcxChannelChangeViewModel, so its app monitor adapter is
        /// created only when a CCX link or its channel view needs it.
        /// </summary>
        private readonly Lazy<CcxChannelChangeViewModel> ccxChannelChangeViewModel = new(() =>
            new CcxChannelChangeViewModel(new AppMonitorAdapter()));

        private bool areAssignedItemsShown;
        private DomainObjectModelViewBase selectedModelView = null;
        private LinkModelView selectedLinkModelView = null;
        private LinkAssignableItemType selectedFilterOption;
        private QSDeviceType selectedQSDeviceFilterOption;
        private bool isQSFilterSelected;
        private System.Collections.ObjectModel.ObservableCollection<QSDeviceType> qsDeviceFilterOptions;
        private LinkEditMode linkEditMode;
        /// <summary>
        /// Set by the assignment paths; its setter notifies bindings only when the value becomes
        /// true.
        /// </summary>
        private bool isAssignmentFailure = false;
        /// <summary>
        /// Maps the RF and QS item filters to the device sub-filters offered with them; filled once
        /// by PopulateQSDeviceTypeOptions.
        /// </summary>
        private Dictionary<LinkAssignableItemType, List<QSDeviceType>> linkAssignableItemTypeToQSDeviceTypeDictionary;
        /// <summary>
        /// Holds the last list built by FilterOptions; Project_PropertyChanged checks it to know
        /// whether HWI devices were being offered.
        /// </summary>
        private List<LinkAssignableItemType> linkAssignableItemTypeList;
        private ZoneControlUIPlaceHolder selectedZoneControlUIPlaceHolder;
        private ChannelSwitchLegControllerModelView selectedChannelSwitchLegControllerModelView;
        private ZoneModelView selectedZone;
        /// <summary>
        /// Reset to true before a batch zone assignment. AssignZone clears it when a zone fails
        /// during a filtered multi-zone assignment, so that AssignSelecteditems can show one
        /// summary error instead of one dialog per zone.
        /// </summary>
        private bool areAllObjectsAssigned;
        /// <summary>
        /// True while the Design action selector is on DefineLinkAssignment; it gates the binding
        /// refresh done when the Design tab is reselected.
        /// </summary>
        private bool isCurrentViewSelected = false;
        /// <summary>
        /// The tree item last reported by SelectedItemChanged; the SelectedPanelLink setter moves
        /// this device between panel links.
        /// </summary>
        private DeviceModelViewBase selectedDevice;
        private LinkModelView selectedPanelLink;
        /// <summary>
        /// Runs background work such as the CCX processor status fetch; it can be replaced through
        /// OverrideWorkSequencer.
        /// </summary>
        private IWorkSequencer sequencer;
        private INotifyPropertyChanged listenedProcessorSystem;
        /// <summary>
        /// Without a sequencer argument, a DefaultWorkSequencer bound to this view model's
        /// Dispatcher is used.
        /// </summary>
        public LinkAssignableItemsTreeViewModel(IWorkSequencer workSequencer = null)
        {
            workSequencer ??= new DefaultWorkSequencer(Dispatcher);
            sequencer = workSequencer;
        }

        public CcxChannelChangeViewModel CcxChannelChangeViewModel => ccxChannelChangeViewModel.Value;

        public LinkEditMode LinkEditMode
        {
            get { return linkEditMode; }
            private set
            {
                if (linkEditMode != value)
                {
                    linkEditMode = value;
                    RaisePropertyChangedEvent("LinkEditMode");
                }
            }
        }

        /// <summary>
        /// Resolved on every read from the currently selected root area parent, so it follows
        /// processor-system changes without any caching.
        /// </summary>
        public AreaModelView RootAreaModelView
        {
            get
            {
                return ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView;
            }
        }

        /// <summary>
        /// True when any enclosure device under the root area is an RA2 or RadioRa3 processor. It
        /// is re-raised whenever the selected link changes or link assignment is opened.
        /// </summary>
        public bool HasNonQSLegacyPanel
        {
            get { return RootAreaModelView.AllEnclosureDevices.Any(ed => ed.EnclosureDeviceType == EnclosureDeviceType.RA2Processor || ed.EnclosureDeviceType == EnclosureDeviceType.RadioRa3Processor); }
        }

        /// <summary>
        /// Channel selection in design is allowed unless the project is opened on a template
        /// database.
        /// </summary>
        public bool IsCCXChannelSelectionAllowInDesign
        {
            get { return !TemplatedProjectServicesContainer.GetProjectTemplateDBService().IsTemplateDB; }
        }

        /// <summary>
        /// Walks from the selected link's owner link node two parents up. The result is true only
        /// when that ancestor is an Enclosure whose model's toolbox platform is RadioRA3, and false
        /// whenever any step on the way is null.
        /// </summary>
        public bool IsSelectedLinkAthenaQSLinkNode => (SelectedLinkModelView?.OwnerLinkNode?.LinkNode?.BelridorParent?.BelridorParent as Enclosure)?.ModelInfo.ToolboxPlatformTypes == ToolboxPlatformTypes.Athena;

        /// <summary>
        /// These product flags default to false. Derived screens override them to switch the
        /// area-assignment and navigation branches in this class.
        /// </summary>
        public virtual bool IsHomeWorksProduct
        {
            get { return false; }
        }

        public virtual bool IsStandAloneProduct
        {
            get { return false; }
        }

        public virtual bool IsQuantumProduct
        {
            get { return false; }
        }

        /// <summary>
        /// Changing the selection moves the property listener to the new object and derives the
        /// selected link from it. A link node gives the link it is assigned to and a link gives
        /// itself. An Ethernet node clears the link and selects the Ethernet filter, and anything
        /// else clears the link and selects All. Edit mode always returns to View, so an open
        /// link-type chooser closes on any reselection.
        /// </summary>
        public DomainObjectModelViewBase SelectedModelView
        {
            get
            {
                return selectedModelView;
            }
            private set
            {
                if (selectedModelView != value)
                {
                    if (selectedModelView != null)
                    {
                        RemovePropertyChangeListener(selectedModelView, selectedModelView_PropertyChanged);
                    }

                    selectedModelView = value;

                    if (selectedModelView != null)
                    {
                        AddPropertyChangeListener(selectedModelView, selectedModelView_PropertyChanged);
                    }

                    if (selectedModelView is LinkNodeModelView)
                    {
                        this.SelectedLinkModelView = (selectedModelView as LinkNodeModelView).LinkAssignedTo;
                    }
                    else if (selectedModelView is LinkModelView)
                    {
                        this.SelectedLinkModelView = selectedModelView as LinkModelView;
                    }
                    else if (selectedModelView is EthernetModelView)
                    {
                        this.SelectedLinkModelView = null;
                        this.SelectedFilterOption = LinkAssignableItemType.EthernetDevices;
                    }
                    else
                    {
                        this.SelectedLinkModelView = null;
                        this.SelectedFilterOption = LinkAssignableItemType.All;
                    }

                    // FilterOptions is re-raised because several of its options depend on whether
                    // a link node or an Ethernet node is selected.
                    RaisePropertyChangedEvent("SelectedModelView");
                    RaisePropertyChangedEvent("FilterOptions");
                    LinkEditMode = LinkEditMode.View;
                }
            }
        }
                        
        /// <summary>
        /// Recomputed on every read; it is null unless a link node is selected.
        /// </summary>
        public List<LinkType> LinkTypeList
        {
            get { return this.LoadLinkTypes(); }
        }

        /// <summary>
        /// When true, unassigning all of an area's devices first asks for confirmation through
        /// CanProceed; the base value is false.
        /// </summary>
        public virtual bool IsOutOfBoxRequired
        {
            get { return false; }
        }

        /// <summary>
        /// Swapping the link moves the listener and picks the default item filter for the new link
        /// type. For a Pegasus link, the CCX processor status fetch is scheduled on the sequencer;
        /// for any other link, the CCX channel change strategy is cleared. Clearing the link resets
        /// the filter to All. Channel and subnet notifications are queued at background priority,
        /// so they reach the view after the other bindings have updated.
        /// </summary>
        public LinkModelView SelectedLinkModelView
        {
            get
            {
                return selectedLinkModelView;
            }
            private set
            {
                if (selectedLinkModelView != value)
                {
                    if (selectedLinkModelView != null)
                    {
                        RemovePropertyChangeListener(selectedLinkModelView, SelectedLinkModelView_PropertyChanged);
                    }

                    selectedLinkModelView = value;

                    if (selectedLinkModelView != null)
                    {
                        AddPropertyChangeListener(selectedLinkModelView, SelectedLinkModelView_PropertyChanged);
                        SetSelectedFilterOptionForLinkType(selectedLinkModelView.LinkType);

                        // The status fetch runs as background work on the sequencer, and this
                        // setter does not wait for it to finish.
                        if (SelectedLinkModelView is PegasusLinkModelView pegasusLinkModelView)
                        {
                            sequencer.ScheduleBackgroundWork(() =>
                                    CcxChannelChangeViewModel.StartFetchingProcStatus(pegasusLinkModelView).WaitAsync(CancellationToken.None)
                            );
                        }
                        else
                        {
                            CcxChannelChangeViewModel.ChannelChangeStrategy = null;
                        }
                    }
                    else
                    {
                        this.SelectedFilterOption = LinkAssignableItemType.All;
                    }

                    RaisePropertyChangedEvent("SelectedLinkModelView");
                    RaisePropertyChangedEventAsync("SystemRFChannel", DispatcherPriority.Background);
                    RaisePropertyChangedEventAsync("SubnetAddress", DispatcherPriority.Background);
                    RaisePropertyChangedEvent("LinkTypeList");
                    RaisePropertyChangedEvent("FilterOptions");
                    RaisePropertyChangedEvent("SelectedCcxChannel");
                    RaisePropertyChangedEvent("HasNonQSLegacyPanel");
                    RaisePropertyChangedEvent("IsSelectedLinkAthenaQSLinkNode");
                }
            }
        }

        /// <summary>
        /// Only Pegasus links have a CCX channel: for other links the getter returns null and the
        /// setter does nothing. A null or unchanged value is also ignored.
        /// </summary>
        public byte? SelectedCcxChannel
        {
            get
            {
                return (SelectedLinkModelView as PegasusLinkModelView)?.Channel;
            }
            set
            {
                if (SelectedCcxChannel != value && value != null && SelectedLinkModelView is PegasusLinkModelView pegasusLinkModelView)
                {
                    ChangeCcxChannel(value, pegasusLinkModelView);
                }
            }
        }

        /// <summary>
        /// Starts the channel update through a new CcxChannelChangeManager. In test mode the call
        /// blocks until the task completes, so tests see the finished change; otherwise the UI
        /// thread is not held. The channel binding is then re-raised at background priority, so the
        /// view re-reads the link's channel.
        /// </summary>
        private void ChangeCcxChannel(byte? value, PegasusLinkModelView pegasusLinkModelView)
        {
            var changeManager = new CcxChannelChangeManager(UIContext, new AppMonitorAdapter(), sequencer);
            var channelChangeTask = changeManager.UpdateChannel(pegasusLinkModelView.PegasusLink, value.Value, null);

            if (Belridor.Gulliver.UIFramework.WpfCore.Utils.UtilityFunctions.IsInTestMode)
            {
                channelChangeTask.Wait();
            }
            else
            {
                channelChangeTask.WaitAsync(CancellationToken.None);
            }

            RaisePropertyChangedEventAsync("SelectedCcxChannel", DispatcherPriority.Background);
        }

        /// <summary>
        /// Lists the link types that the selected link node supports, keeping only those that
        /// ShouldLinkTypeVisible allows for the current product and project.
        /// </summary>
        private List<LinkType> LoadLinkTypes()
        {
            List<LinkType> linkTypeList = null;
            
            if (this.SelectedModelView is LinkNodeModelView)
            {
                LinkNodeModelView linkNodeMV = (LinkNodeModelView)this.SelectedModelView;
                linkTypeList = new List<LinkType>();
                var productType = GulliverConfiguration.Instance.ProductType;
                foreach (LinkInfo linkInfo in linkNodeMV.LinkNodeInfo.LinkInfoList)
                {
                    if (ShouldLinkTypeVisible(linkInfo.LinkType))
                        linkTypeList.Add(linkInfo.LinkType);
                }
            }

            return linkTypeList;
        }

        /// <summary>
        /// Types not named in the switch stay visible. CommLink and MAXSPLBasicLink follow the
        /// product and circuit-selector rule. PowPak, serial RA2, adaptive and stand-alone QS links
        /// are hidden for Quantum and myRoom products. HWI and gateway links appear when their
        /// feature flag is on or a link of that type already exists in the project.
        /// DMXTrackViewPortSerial is always hidden.
        /// </summary>
        private bool ShouldLinkTypeVisible(LinkType linkType)
        {
            var result = true;
            switch (linkType)
            {
                case LinkType.CommLink:
                case LinkType.MAXSPLBasicLink:
                    result = LinkTypeVisibilityBasedOnProductAndPreference();
                    break;

                case LinkType.PowPakSingle:
                case LinkType.SerialRA2:
                case LinkType.MAXSPLAdaptiveLink:
                case LinkType.StandAloneQS:
                    result = !ProductTypeExtensionMethods.IsQuantumOrMyRoomProduct(GulliverConfiguration.Instance.ProductType);
                    break;
				   
				case LinkType.ExternalPort:
                    // Reads the selected link node's grandparent as an enclosure; external ports
                    // are listed only when that enclosure is HomeWorksQP.
                    result = ((SelectedModelView.ParentModelView.ParentModelView as EnclosureModelView).EnclosureType) == EnclosureType.HomeWorksQP;
                    break;

                case LinkType.BelridorEdgePlatform:
                    result = ApplicationViewModel.Instance.IsVingCardLinkTypePresent;
                    break;

                case LinkType.MODBUS:
                    result = ProductTypeExtensionMethods.IsQuantumResiOrRadioRa3(GulliverConfiguration.Instance.ProductType);
                    break;

                case LinkType.HWIDriver:
                    result = ProjectModelView.GetInstance.IsHWIKeypadsFeatureEnabled || ApplicationViewModel.Instance.IsLinkTypePresent(LinkType.HWIDriver);
                    break;

                case LinkType.GatewayLink:
                    result = ProjectModelView.GetInstance.IsGRXAndGXIFeatureEnabled || ApplicationViewModel.Instance.IsLinkTypePresent(LinkType.GatewayLink);
                    break;

                case LinkType.DMXTrackViewPortSerial:
                    result = false;
                    break;

                // BACnet types keep the default value true.
                case LinkType.BACnetIP:
                case LinkType.BACnetMSTP: 
                    break;
            }

            return result;
        }

        /// <summary>
        /// Always visible for Quantum and myRoom products. For QuantumResi and RadioRa3, visible
        /// only when the circuit selector panel is enabled or a CommLink already exists. Hidden for
        /// any other product.
        /// </summary>
        private static bool LinkTypeVisibilityBasedOnProductAndPreference()
        {
            var result = false;
            if (ProductTypeExtensionMethods.IsQuantumOrMyRoomProduct(GulliverConfiguration.Instance.ProductType))
            {
                result = true;
            }
            else if (ProductTypeExtensionMethods.IsQuantumResiOrRadioRa3(GulliverConfiguration.Instance.ProductType))
            {
                if (ProjectModelView.GetInstance.IsCircuitSelectorPanelEnabled || ApplicationViewModel.Instance.IsLinkTypePresent(LinkType.CommLink))
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Passed to the device and smart-lamp filter helpers when an area is toggled, so the area
        /// toggle acts on the same items the tree is showing.
        /// </summary>
        public bool AreAssignedItemsShown
        {
            get { return areAssignedItemsShown; }
            set
            {
                areAssignedItemsShown = value;
                RaisePropertyChangedEvent("AreAssignedItemsShown");
            }
        }

        /// <summary>
        /// True only for the HWQS RF, RA2 RF and QS device filters, which are the filters that have
        /// a device sub-filter; set by ShowHideQSDeviceFilter.
        /// </summary>
        public bool IsQSFilterSelected
        {
            get
            {
                return isQSFilterSelected;
            }
            private set
            {
                if (isQSFilterSelected != value)
                {
                    isQSFilterSelected = value;
                    RaisePropertyChangedEvent("IsQSFilterSelected");
                }
            }
        }

        /// <summary>
        /// Every change rebuilds the QS device sub-filter before notifying, so bindings see the new
        /// options together with the new filter.
        /// </summary>
        public LinkAssignableItemType SelectedFilterOption
        {
            get
            {
                return selectedFilterOption;
            }
            set
            {
                if (selectedFilterOption != value)
                {
                    selectedFilterOption = value;
                    ShowHideQSDeviceFilter();
                    RaisePropertyChangedEvent("SelectedFilterOption");
                }
            }
        }

        /// <summary>
        /// Notifies on every assignment, even when the value is unchanged.
        /// </summary>
        public QSDeviceType SelectedQSDeviceFilterOption
        {
            get
            {
                return selectedQSDeviceFilterOption;
            }
            set
            {
                selectedQSDeviceFilterOption = value;
                RaisePropertyChangedEvent("SelectedQSDeviceFilterOption");
            }
        }

        /// <summary>
        /// Rebuilt on every read. It walks each LinkAssignableItemType value, drops values whose
        /// ValidProductTypes attribute excludes the current product, then keeps the rest only where
        /// the current selection supports them. Options that depend on a link node are dropped when
        /// the selection is not a link node. The resulting list is also stored in
        /// linkAssignableItemTypeList.
        /// </summary>
        public Array FilterOptions
        {
            get
            {
                linkAssignableItemTypeList = new List<LinkAssignableItemType>();
                foreach (LinkAssignableItemType assignableItemType in Enum.GetValues(typeof(LinkAssignableItemType)))
                {
                    // Reads the enum member by the value's name so that its attributes can be
                    // checked against the current product type.
                    if (ValidProductTypesAttribute.IsValidForCurrentProductType(typeof(LinkAssignableItemType).GetMember(assignableItemType.ToString())[0]))
                    {
                        LinkNodeModelView selectedLinkNode = SelectedModelView as LinkNodeModelView;

                        switch (assignableItemType)
                        {
                            // All is offered for every selection except an Ethernet node or a
                            // Pegasus link node.
                            case LinkAssignableItemType.All:
                                if ((SelectedModelView is EthernetModelView) || (SelectedModelView is PegasusLinkNodeModelView))
                                {
                                    break;
                                }
                                linkAssignableItemTypeList.Add(assignableItemType);
                                break;

                            case LinkAssignableItemType.HWQSRFDevices:
                                if ((selectedLinkNode != null) &&
                                    (selectedLinkNode.IsCompatibleWithLinkType(LinkType.MultiProcCommLinkNode) ||
                                     selectedLinkNode.IsCompatibleWithLinkType(LinkType.AthenaCCALink) ||
                                     selectedLinkNode.IsCompatibleWithLinkType(LinkType.RadioRa3CCALink)))
                                {
                                    linkAssignableItemTypeList.Add(assignableItemType);
                                }
                                break;

                            case LinkAssignableItemType.QSDevices:
                                if ((selectedLinkNode != null) &&
                                    (selectedLinkNode.IsCompatibleWithLinkType(LinkType.SerialLegacy) ||
                                     selectedLinkNode.IsCompatibleWithLinkType(LinkType.AthenaQSLink) ||
                                     selectedLinkNode.IsCompatibleWithLinkType(LinkType.RadioRa3QSLink)))
                                {
                                    linkAssignableItemTypeList.Add(assignableItemType);
                                }
                                break;

                            case LinkAssignableItemType.H48Devices:
                                if ((selectedLinkNode != null) &&
                                    (selectedLinkNode.IsCompatibleWithLinkType(LinkType.MAXSPLAdaptiveNodesLink)))
                                {
                                    linkAssignableItemTypeList.Add(assignableItemType);
                                }
                                break;

                            case LinkAssignableItemType.PowerPanel:
                                if ((selectedLinkNode != null) &&
                                    (selectedLinkNode.IsCompatibleWithLinkType(LinkType.CommLink)))
                                {
                                    linkAssignableItemTypeList.Add(assignableItemType);
                                }
                                break;

                            case LinkAssignableItemType.HwqsPowerPanel:
                                if ((selectedLinkNode != null) &&
                                    (selectedLinkNode.IsCompatibleWithLinkType(LinkType.MultiProcCommLink)))
                                {
                                    linkAssignableItemTypeList.Add(assignableItemType);
                                }
                                break;

                            case LinkAssignableItemType.MODBUSDevices:
                                if ((selectedLinkNode != null) &&
                                    (selectedLinkNode.IsCompatibleWithLinkType(LinkType.MODBUS)))
                                {
                                    linkAssignableItemTypeList.Add(assignableItemType);
                                }
                                break;

                            // HWI and GRX devices also need their project feature flag on or an
                            // existing link of that type, the same rule ShouldLinkTypeVisible
                            // applies to the link types.
                            case LinkAssignableItemType.HWIDevices:
                                if ((ProjectModelView.GetInstance.IsHWIKeypadsFeatureEnabled || ApplicationViewModel.Instance.IsLinkTypePresent(LinkType.HWIDriver)) &&
                                    (selectedLinkNode != null) &&
                                    (selectedLinkNode.IsCompatibleWithLinkType(LinkType.HWIDriver)))
                                {
                                    linkAssignableItemTypeList.Add(assignableItemType);
                                }
                                break;

                            case LinkAssignableItemType.GRXDevices:
                                if ((ProjectModelView.GetInstance.IsGRXAndGXIFeatureEnabled || ApplicationViewModel.Instance.IsLinkTypePresent(LinkType.GatewayLink)) &&
                                    (selectedLinkNode != null) &&
                                    (selectedLinkNode.IsCompatibleWithLinkType(LinkType.GatewayLink)))
                                {
                                    linkAssignableItemTypeList.Add(assignableItemType);
                                }
                                break;

                            // DBI is skipped only when the selection's grandparent is an enclosure
                            // that is not HomeWorksQP. With no selection, no parent, or a
                            // grandparent that is not an enclosure, DBI is still offered. The
                            // continue statement moves to the next enum value without adding
                            // anything.
                            case LinkAssignableItemType.DBI:
                                if (SelectedModelView != null &&
                                    SelectedModelView.ParentModelView != null)   
                                {
                                    EnclosureModelView enclosureModelView = SelectedModelView.ParentModelView.ParentModelView as EnclosureModelView;
                                    if(enclosureModelView != null)
                                    {
                                        if(enclosureModelView.EnclosureType != EnclosureType.HomeWorksQP)
                                        {
                                            continue;
                                        }
                                    }
                                }
                                linkAssignableItemTypeList.Add(assignableItemType);
                                break;

                            // Ethernet devices are offered only while an Ethernet node is
                            // selected.
                            case LinkAssignableItemType.EthernetDevices:
                                if (this.SelectedModelView is not EthernetModelView)
                                {
                                    continue;
                                }
                                linkAssignableItemTypeList.Add(assignableItemType);
                                break;

                            case LinkAssignableItemType.WirelessPegasus:
                                if(selectedLinkNode != null)
                                {
                                    if(selectedLinkNode.IsCompatibleWithLinkType(LinkType.WirelessPegasus))
                                    {
                                        linkAssignableItemTypeList.Add(assignableItemType);
                                    }
                                }
                                break;

                            default:
                                break;
                        }
                    }
                }

                return linkAssignableItemTypeList.ToArray();
            }
        }

        public System.Collections.ObjectModel.ObservableCollection<QSDeviceType> QSDeviceFilterOptions
        {
            get { return qsDeviceFilterOptions; }
        }

        /// <summary>
        /// The setter notifies when the value is true or changes back to false. Callers that need a
        /// refresh after a declined prompt raise IsAssignmentFailure themselves.
        /// </summary>
        public bool IsAssignmentFailure
        {
            get { return isAssignmentFailure; }

            private set
            {
                bool changed = isAssignmentFailure != value;
                isAssignmentFailure = value;
                
                if (isAssignmentFailure == true || changed)
                {
                    RaisePropertyChangedEvent("IsAssignmentFailure");
                }
            }
        }

        /// <summary>
        /// The getter always returns true; the ValidProductTypes attribute lists the stand-alone
        /// product types the property belongs to.
        /// </summary>
        [ValidProductTypes(ProductTypes = new ProductType[] { ProductType.StandaloneQS, ProductType.StandAloneRadioRa3 })]
        public bool ShowAssignDevicesLoadsLink
        {
            get { return true; }
        }

        public bool IsAssignmentViewPopupClosed 
        {
            get
            {
                return isAssignmentViewPopupClosed;
            }
            set
            {
                if (isAssignmentViewPopupClosed != value)
                {
                    isAssignmentViewPopupClosed = value;
                    RaisePropertyChangedEvent("IsAssignmentViewPopupClosed");
                }
            }
        }

        public bool IsAssignMoveLoadsPopupClosed
        {
            get
            {
                return isAssignMoveLoadsPopupClosed;
            }
            set
            {
                if (IsAssignMoveLoadsPopupClosed != value)
                {
                    isAssignMoveLoadsPopupClosed = value;
                    RaisePropertyChangedEvent("IsAssignMoveLoadsPopupClosed");
                }
            }
        }

        public ChannelSwitchLegControllerModelView SelectedChannelSwitchLegController
        {
            get
            {
                return selectedChannelSwitchLegControllerModelView;
            }
            set
            {
                if (selectedChannelSwitchLegControllerModelView != value)
                {
                    selectedChannelSwitchLegControllerModelView = value;
                    RaisePropertyChangedEvent("SelectedChannelSwitchLegController");
                }
            }
        }

        /// <summary>
        /// Selection is mirrored into the per-context IsSelected flags of both the placeholder and
        /// its zone control, clearing the old pair before setting the new one. When a placeholder
        /// is selected, the unassign command is re-evaluated and two filter events go out: one
        /// carrying the zone control and one saying whether it already holds a zone.
        /// </summary>
        public ZoneControlUIPlaceHolder SelectedZoneControlUIPlaceHolder
        {
            get { return selectedZoneControlUIPlaceHolder; }
            set
            {
                if (selectedZoneControlUIPlaceHolder != value)
                {
                    if (selectedZoneControlUIPlaceHolder != null && selectedZoneControlUIPlaceHolder.ZoneControlUIModelView != null)
                    {
                        selectedZoneControlUIPlaceHolder.IsSelected[UIContext] = false;
                        selectedZoneControlUIPlaceHolder.ZoneControlUIModelView.IsSelected[UIContext] = false;
                    }
                    selectedZoneControlUIPlaceHolder = value;
                    if (selectedZoneControlUIPlaceHolder != null && selectedZoneControlUIPlaceHolder.ZoneControlUIModelView != null)
                    {
                        selectedZoneControlUIPlaceHolder.IsSelected[UIContext] = true;
                        selectedZoneControlUIPlaceHolder.ZoneControlUIModelView.IsSelected[UIContext] = true;
                    }
                    RaisePropertyChangedEvent("SelectedZoneControlUIPlaceHolder");

                    
                    if (selectedZoneControlUIPlaceHolder != null)
                    {
                        RaiseCanExecuteZoneCommands();
                        FireFilterChangedEvent(selectedZoneControlUIPlaceHolder.ZoneControlUIModelView);
                        FireFilterChangedEvent(selectedZoneControlUIPlaceHolder.ZoneControlUIModelView != null && selectedZoneControlUIPlaceHolder.ZoneControlUIModelView.AssignedZone != null);
                    }
                }
            }
        }

        /// <summary>
        /// The zone waiting to be placed on a zone control. AssignZone reads it and clears it after
        /// a successful assignment.
        /// </summary>
        public ZoneModelView SelectedZone
        {
            get { return selectedZone; }
            private set
            {
                selectedZone = value;
                RaisePropertyChangedEvent("SelectedZone");
            }
        }

        /// <summary>
        /// Returns the control station that owns the first DMX control station device on the
        /// selected link. It needs a selected link that holds such a device, because First throws
        /// when none exists.
        /// </summary>
        private ControlStationModelView CurrentDMXControlStation
        {
            get
            {
                var linkModelView = this.SelectedLinkModelView;
                ILinkAssignableModelView link = linkModelView.DevicesOnLink.First(x => x is DMXControlStationDeviceModelView);
                return link.ParentModelView as ControlStationModelView; 
            }
        }

        private ItemAssignmentHelper ItemAssignmentHelperInstance => ItemAssignmentHelper.Instance;

        /// <summary>
        /// Links of the selected root area whose type is an HWQS QS link; these are the targets
        /// offered for moving an enclosure device.
        /// </summary>
        public IEnumerable<LinkModelView> PanelLinks
        {
            get
            {
                return ApplicationViewModel.Instance.SelectedRootAreaParentModelView.LinkModelViewCollection.Where(lMVC =>
                    lMVC.LinkType.IsHWQSQSLink());
            }
        }

        /// <summary>
        /// Setting a new panel link moves the last tree-selected device when it sits in an
        /// enclosure and is not already on that link. The device is unassigned on its own, without
        /// its siblings, and then assigned to the new link. If that assignment fails a rule check,
        /// the device goes back to the previous link; with no previous link it stays unassigned.
        /// The field is updated before the move, so it keeps the new link even after a revert.
        /// </summary>
        public LinkModelView SelectedPanelLink
        {
            get
            {
                return selectedPanelLink;
            }
            set
            {
                var previousLink = this.selectedPanelLink;
                selectedPanelLink = value;
                if (selectedDevice?.ParentModelView is EnclosureModelView &&
                    selectedDevice.LinkNodeResponsibleForLinkAssignment.LinkAssignedTo != this.SelectedPanelLink)
                {
                    this.UnassignDeviceFromLink(this.selectedDevice, unassignAllAssignedSiblingsDevices: false);
                    try
                    {
                        this.selectedDevice.AssignDeviceToLink(this.SelectedPanelLink, false);
                    }
                    catch (PreValidationException)
                    {
                        // revert
                        if (previousLink != null)
                        {
                            this.selectedDevice.AssignDeviceToLink(previousLink, false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reacts only to the HWI keypad feature flag. FilterOptions is re-raised, and if HWI
        /// devices were being offered and are the current filter, the filter falls back to the
        /// selected link's default.
        /// </summary>
        private void Project_PropertyChanged(PropertyChangeEventArgs eventArgs)
        {
            if (eventArgs.Value.PropertyName == "IsHWIKeypadsFeatureEnabled")
            {
                RaisePropertyChangedEvent("FilterOptions");
                
                if (linkAssignableItemTypeList != null &&
                    linkAssignableItemTypeList.Contains(LinkAssignableItemType.HWIDevices) &&
                    SelectedFilterOption == LinkAssignableItemType.HWIDevices)
                {
                    SetSelectedFilterOptionForLinkType(this.SelectedLinkModelView.LinkType);
                }
            }
        }

        /// <summary>
        /// Finds the link that holds the given device or smart lamp and selects it in the tree. A
        /// device without a link node falls back to its first power supply link association.
        /// Stand-alone products and stand-alone QS links select the link itself; other links select
        /// their owner link node. A device on no link is sent to its Ethernet node when it can be
        /// assigned on Ethernet.
        /// </summary>
        private void NavigateToLink(object parameter)
        {
            var device = parameter as DeviceModelViewBase;
            var lamp = parameter as SmartLampModelView;

            LinkNodeModelView linkAssignedTo = null;
            if (device != null)
            {
                linkAssignedTo = device.LinkNodeResponsibleForLinkAssignment;
            }
            else if (lamp != null)
            {
                linkAssignedTo = lamp.LinkNodeModelView;
            }

            LinkModelView assignedLink = null;
            if (linkAssignedTo != null)
            {
                assignedLink = linkAssignedTo.LinkAssignedTo;
            }
            else if (device != null && device.PowerSupplyLinkAssociationModelViewCollection.Any())
            {
                assignedLink = device.PowerSupplyLinkAssociationModelViewCollection.First().LinkAssignedTo;
            }
            if (assignedLink != null)
            {
                if (this.IsStandAloneProduct)
                {
                    EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(new UIEventArgs(this.UIContext, assignedLink));
                }
                else
                {
                    if (assignedLink.LinkType == LinkType.StandAloneQS)
                    {
                        EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(new UIEventArgs(this.UIContext, assignedLink));
                    }
                    else
                    {
                        EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(new UIEventArgs(this.UIContext, assignedLink.OwnerLinkNode));
                    }
                }
            }
            else
            {
                if (EthernetModelView.IsAssignableOnEthernet(device))
                {
                    EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(new UIEventArgs(this.UIContext, EthernetModelView.GetEthernetNodeAssignedOn(device)));
                }
            }
        }

        /// <summary>
        /// Collapses all areas first, then sets the selection. SelectedPanelLink is set afterwards
        /// because the SelectedModelView setter is what derives SelectedLinkModelView.
        /// </summary>
        private void SetCurrentlySelectedItem(UIEventArgs args)
        {
            ToggleCollapseAllState(null); 
            SelectedModelView = args.Data as DomainObjectModelViewBase;
            selectedPanelLink = this.SelectedLinkModelView;
            RaisePropertyChangedEvent("SelectedPanelLink");
        }

        /// <summary>
        /// Re-raises SelectedLinkModelView so that views listing the link's devices pick up the new
        /// shade.
        /// </summary>
        private void OnShadeAdded(UIEventArgs args)
        {
            RaisePropertyChangedEvent("SelectedLinkModelView");
        }

        /// <summary>
        /// Returns true when something was unassigned and false when the device was on no link. A
        /// device that cannot itself be assigned to a link but has power supply outputs is removed
        /// from the link of its first power supply association. Otherwise the link node's address
        /// is cleared and the node is unassigned, together with its siblings unless the caller
        /// passes false.
        /// </summary>
        protected bool UnassignDeviceFromLink(DeviceModelViewBase device, bool unassignAllAssignedSiblingsDevices = true)
        {
            var parent = device.ParentModelView as EnclosureModelView;
            if (parent != null && parent.IsQSDinRailPanel && device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType.IsDinRailPowerSupply())
            {
                // user wants to unassign any device under DinRail > if there are more devices in the group, unassign the first "assigned" device

                var firstAssignedDevice = parent.DeviceModelViewCollection.FirstOrDefault(item => item.IsAssignedToLink && !item.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType.IsDinRailPowerSupply());
                if (firstAssignedDevice != null)
                {
                    device = firstAssignedDevice;
                }
            }

            if(!device.CanBeAssignedToLink && device.PowerSupplyOutputModelViewCollection.Count > 0)
            {
                device.PowerSupplyLinkAssociationModelViewCollection[0].LinkAssignedTo.UnassignPowerSupplyDevice(device);
                return true;
            }
            else if (device.LinkNodeResponsibleForLinkAssignment.LinkAssignedTo != null)
            {
                // Activation state is read before the node leaves the link; an activated shade
                // triggers ActivatedShadeStateChanged afterwards.
                bool isActivatedShade = false;
                if (device.IsShade && device.IsActivated)
                {
                    isActivatedShade = true;
                }

                device.LinkNodeResponsibleForLinkAssignment.AddressOnLink = null;
                device.LinkNodeResponsibleForLinkAssignment.LinkAssignedTo.UnassignLinkNode(device.LinkNodeResponsibleForLinkAssignment, unassignAllAssignedSiblingsDevices);
                if (isActivatedShade)
                {
                    UICommunicationEventArgs args = new UICommunicationEventArgs(QuantumResiUICommunicationType.ActivatedShadeStateChanged);
                    EventMessenger.PublishUICommunicationEvent(args);
                }
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// Maps each link type to the item filter that lists what can go on it. For example, a
        /// MultiProcCommLinkNode, AthenaCCALink or RadioRa3CCALink gives HWQSRFDevices. Link types
        /// with no entry fall back to All. Setting the filter also rebuilds the QS device
        /// sub-filter.
        /// </summary>
        private void SetSelectedFilterOptionForLinkType(LinkType linkType)
        {
            switch (linkType)
            {
                case LinkType.MAXSPLAdaptiveLink:
                    this.SelectedFilterOption = LinkAssignableItemType.RA2RFDevices;
                    break;

                case LinkType.MultiProcCommLinkNode:
                case LinkType.AthenaCCALink:
                case LinkType.RadioRa3CCALink:
                    this.SelectedFilterOption = LinkAssignableItemType.HWQSRFDevices;
                    break;

                case LinkType.MAXSPLCustomLink:
                    this.SelectedFilterOption = LinkAssignableItemType.MyRoomRF;
                    break;

                case LinkType.StandAloneQS:
                    this.SelectedFilterOption = LinkAssignableItemType.StandAloneQSDevices;
                    break;

                case LinkType.LinkNode:
                case LinkType.SerialLegacy:
                case LinkType.AthenaQSLink:
                case LinkType.RadioRa3QSLink:
                    this.SelectedFilterOption = LinkAssignableItemType.QSDevices;
                    break;

                case LinkType.MultiProcCommLink:
                    this.SelectedFilterOption = LinkAssignableItemType.HwqsPowerPanel;
                    break;

                case LinkType.ExternalPort:
                    this.SelectedFilterOption = LinkAssignableItemType.DBI;
                    break;

                case LinkType.CommLink:
                    this.SelectedFilterOption = LinkAssignableItemType.PowerPanel;
                    break;

                case LinkType.MAXSPLBasicLink:
                    this.SelectedFilterOption = LinkAssignableItemType.MyRoomPowerPanel;
                    break;

                case LinkType.MAXSPLAdaptiveNodesLink:
                    this.SelectedFilterOption = LinkAssignableItemType.H48Devices;
                    break;

                case LinkType.HWIDriver:
                    this.SelectedFilterOption = LinkAssignableItemType.HWIDevices;
                    break;

                case LinkType.GatewayLink:
                    this.SelectedFilterOption = LinkAssignableItemType.GRXDevices;
                    break;

                case LinkType.MODBUS:
                    this.SelectedFilterOption = LinkAssignableItemType.MODBUSDevices;
                    break;
                   
                case LinkType.DigitalRFTemp:
                    this.SelectedFilterOption = LinkAssignableItemType.ThermostatDevice;
                    break;
                  
                case LinkType.PrimeNWC:
                    this.SelectedFilterOption = LinkAssignableItemType.myRoomPrimeDevices;
                    break;

                case LinkType.NwkController:
                    this.SelectedFilterOption = LinkAssignableItemType.myRoomPlusDevices;
                    break;
				
				case LinkType.ETPRFNodeController:
                    this.SelectedFilterOption = LinkAssignableItemType.ETPRFDevices;
                    break;

                case LinkType.LimelightConnection:
                    this.SelectedFilterOption = LinkAssignableItemType.LimelightConnectionDevices;
                    break;

                case LinkType.OblaniaNet:
                    this.SelectedFilterOption = LinkAssignableItemType.OblaniaNetDevices;
                    break;

                case LinkType.WirelessPegasus:
                    this.SelectedFilterOption = LinkAssignableItemType.WirelessPegasus;
                    break;

                default :
                    this.SelectedFilterOption = LinkAssignableItemType.All;
                    break;
            }
        }

        /// <summary>
        /// Keeps the derived link in step with the selected object. When a selected link node moves
        /// to another link, the new link and its default filter follow. When a selected link is
        /// deleted, the link selection is cleared.
        /// </summary>
        void selectedModelView_PropertyChanged(PropertyChangeEventArgs eventArgs)
        {
            if (eventArgs.Sender is LinkNodeModelView && eventArgs.Value.PropertyName == "LinkAssignedTo")
            {
                this.SelectedLinkModelView = (selectedModelView as LinkNodeModelView).LinkAssignedTo;
                if(this.SelectedLinkModelView != null)
                    SetSelectedFilterOptionForLinkType(this.SelectedLinkModelView.LinkType);
            }
            else if (eventArgs.Sender is LinkModelView && eventArgs.Value.PropertyName == "IsDeleted")
            {
                //Unless something brought primary selection to this link, there is no reason to list items assigned to a deleted link
                this.SelectedLinkModelView = null;
            }
        }

        /// <summary>
        /// Forwards the link's channel and subnet changes to this view model's wrapper properties
        /// at background priority; the link's Channel property maps to SelectedCcxChannel.
        /// </summary>
        void SelectedLinkModelView_PropertyChanged(PropertyChangeEventArgs e)
        {
            switch (e.Value.PropertyName)
            {
                case "SystemRFChannel":
                    RaisePropertyChangedEventAsync("SystemRFChannel", DispatcherPriority.Background);
                    break;

                case "Channel":
                    RaisePropertyChangedEventAsync("SelectedCcxChannel", DispatcherPriority.Background);
                    break;

                case "SubnetAddress":
                    RaisePropertyChangedEventAsync("SubnetAddress", DispatcherPriority.Background);
                    break;
            }
        }

        /// <summary>
        /// Assigns one device to the selected link and returns whether it ended up there.
        /// Power-supply-only devices go to AssignPowerSupplyDevice. An incompatible link node
        /// returns false, and a node already on this link returns true without changes. A node on
        /// another link is removed from it first and remembered, so address-type failures can put
        /// it back. Rule failures are added to listOfErrors once per error code, and codes not
        /// listed below propagate out of this method.
        /// </summary>
        private bool AssignDeviceToSelectedLinkIfCompatible(DeviceModelViewBase device, ref List<PreValidationException> listOfErrors)
        {
            var enclosure = device.ParentModelView as EnclosureModelView;
            if (enclosure != null && enclosure.IsQSDinRailPanel && device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType.IsDinRailPowerSupply())
            {
                // user assigned din rail power supply > if there's any other devices besides the power supply, assign that device

                var firstAssignedDevice = enclosure.DeviceModelViewCollection.FirstOrDefault(item => !item.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType.IsDinRailPowerSupply());
                if (firstAssignedDevice != null)
                {
                    // Changed the device, better to reset
                    device = firstAssignedDevice;
                }
            }

            LinkModelView existingLink = null;
            var linkNode = device.LinkNodeResponsibleForLinkAssignment;
            if (!device.CanBeAssignedToLink && device.PowerSupplyOutputModelViewCollection.Count > 0)
            {
                return AssignPowerSupplyDevice(device, ref listOfErrors);
            }
            else
            {
                if (!linkNode.IsCompatibleWithLinkType(this.SelectedLinkModelView.LinkType))
                {
                    return false;
                }
                if (linkNode.LinkAssignedTo != null)
                {
                    if (linkNode.LinkAssignedTo == selectedLinkModelView)
                        return true;
                    existingLink = linkNode.LinkAssignedTo;
                    linkNode.LinkAssignedTo.UnassignLinkNode(linkNode, true);
                }

                try
                {
                    IsAssignmentFailure = false;
                    // Deactivation and the None status are applied before the new assignment is
                    // attempted and are not restored if it fails.
                    device.DeactivateDevice(true);
                    device.DeviceStatus = DeviceActivationStates.None;

                    // A front panel QSE-IO assigned while driving CCOs makes the CCOs partially ineffective, so display a warning message before assigning.
                    var result = CustomDialogResults.None;
                    if (this.SelectedLinkModelView.LinkType == LinkType.StandAloneQS &&
                        device is EnclosureDeviceModelView enclosureDeviceModel && enclosureDeviceModel.ModelInfo.IsQSIODevice()
                        && enclosureDeviceModel.ChildButtonGroupModelViewCollection[0].StandAloneQSTemplateButtonGroupInfo ==
                        StandAloneQSTemplateButtonGroupInfo.Fetch((uint)StandAloneQSTemplateButtonGroupGroupType.QsioCcoGroupModule))
                    {
                        // The prompt appears only when one of the module's switch-leg controllers
                        // already drives a load. Without such loads, result stays None and the
                        // device is assigned without asking. OK unassigns every switch leg first;
                        // Cancel marks a failure and skips the assignment.
                        if (enclosureDeviceModel.SwitchLegControllerModelViewCollection.Any(slc => slc.AssignedSwitchLeg != null))
                        {
                            result = MessageDialogService.ShowOkCancel(ViewModelBase.languageManager.GetString(I18NStringKey.QuantumResi_todo_LinkAssignment_20180613_1116_288681654), CustomDialogIcons.Warning, ViewModelBase.languageManager.GetString(I18NStringKey.CommonWpfControls_MessageDialogService_DefaultDialogTitle));
                        }

                        if (result == CustomDialogResults.OK)
                        {
                            foreach (var switchLegController in enclosureDeviceModel.SwitchLegControllerModelViewCollection)
                            {
                                switchLegController.UnassignSwitchLeg();
                            }
                        }
                    }

                    if (result != CustomDialogResults.Cancel)
                    {
                        device.AssignDeviceToLink(this.SelectedLinkModelView, true);
                    }
                    else
                    {
                        IsAssignmentFailure = true;
                    }
                }
                catch (PreValidationException bre)
                {
                    // The address is cleared on every rule failure, before the error code decides
                    // what happens next.
                    linkNode.AddressOnLink = null;
                    if (!listOfErrors.Any(exception => exception.BusinessRulesErrorCodeEnum == bre.BusinessRulesErrorCodeEnum))
                    {
                        listOfErrors.Add(bre);   
                    }
                                        
                    switch (bre.BusinessRulesErrorCodeEnum)
                    {
                        // An out-of-range node address can still be accepted. On Yes, the serial
                        // number is reset to 0, the link node is assigned directly, and the whole
                        // collected error list is cleared so that nothing is shown. On No, or if
                        // the direct assignment throws, the assignment fails.
                        case BusinessRulesErrorCodeEnum.NodeAddressOutSideRange:
                            if (MessageDialogService.ShowYesNo(bre.Message + Environment.NewLine + ViewModelBase.languageManager.GetString(I18NStringKey.QSDeviceHandler_QSDeviceHandler_20170222_1750_2240962696), CustomDialogIcons.Question) != CustomDialogResults.Yes)
                            {
                                IsAssignmentFailure = true;
                                listOfErrors.Clear();
                                return false;
                            }

                            try
                            {
                                device.SerialNumber = 0; 
                                this.SelectedLinkModelView.AssignLinkNode(linkNode, true);
                                listOfErrors.Clear();
                                return true;
                            }
                            catch (Exception ex)
                            {
                                MessageDialogService.ShowError(ex.Message, false, null);

                                //Revert back to original link node
                                linkNode.AddressOnLink = null;
                                IsAssignmentFailure = true;
                                return false;
                            }

                        // Address and routing failures put the device back on the link it came
                        // from, if it had one.
                        case BusinessRulesErrorCodeEnum.InValidRoutingLevel:
                        case BusinessRulesErrorCodeEnum.AddressAlreadyInUse:
                        case BusinessRulesErrorCodeEnum.DeviceTooSmallForMaxSurpportedLoad:
                        case BusinessRulesErrorCodeEnum.CannotDelFromLocation:
                        case BusinessRulesErrorCodeEnum.InvalidPowerPakAddress:
                        case BusinessRulesErrorCodeEnum.InvalidFourDimmerAddress:
                        case BusinessRulesErrorCodeEnum.InvalidSeeTouchKeypadAddress:
                        case BusinessRulesErrorCodeEnum.InvalidQSDeviceAddress:
                        case BusinessRulesErrorCodeEnum.InvalidShadeAddress:
                            if (existingLink != null)
                            {
                                device.AssignDeviceToLink(existingLink, true); //Revert
                            }
                            IsAssignmentFailure = true;
                            return false;

                        // Capacity and compatibility failures leave the device unassigned; the
                        // recorded error is shown later by ShowErrorMessages.
                        case BusinessRulesErrorCodeEnum.OldHardware:
                        case BusinessRulesErrorCodeEnum.IncompatibleFirmware:
                        case BusinessRulesErrorCodeEnum.SSIReceiverNotAllowedIfCCIOnLink:
                        case BusinessRulesErrorCodeEnum.MAXSPLDimmerMixOnOneLink:
                        case BusinessRulesErrorCodeEnum.QSHotelSoftSwitchConflict:
                        case BusinessRulesErrorCodeEnum.MAXIMUM_NODE_TYPE_EXCEEDED:
                        case BusinessRulesErrorCodeEnum.EnclInMPandTPrecond:
                        case BusinessRulesErrorCodeEnum.OnlyCCO1orCCO2LoadOnEnclosure:
                        case BusinessRulesErrorCodeEnum.CCO1Or2IncompatibleDevices:
                        case BusinessRulesErrorCodeEnum.OnlyOnePowPakPerLink:
                        case BusinessRulesErrorCodeEnum.LahjaQsMultiLoadDisallowed:
                        case BusinessRulesErrorCodeEnum.ConflictWithProgrammingModelLoad:
                        case BusinessRulesErrorCodeEnum.InsufficientPowerSupplyOutputCapacity:
                        case BusinessRulesErrorCodeEnum.DeviceNotSupportedOnLink:
                        case BusinessRulesErrorCodeEnum.DeviceNotSupportedByProcessor:
                        case BusinessRulesErrorCodeEnum.MaximumDevicesOnLinkExceeded:
                        case BusinessRulesErrorCodeEnum.MaximumShadesOnLinkExceeded:
                        case BusinessRulesErrorCodeEnum.MaximumKeypadsOnLinkExceeded:
                        case BusinessRulesErrorCodeEnum.MaximumSensorsOnLinkExceeded:
                        case BusinessRulesErrorCodeEnum.MaximumZonesOnLinkExceeded:
                        case BusinessRulesErrorCodeEnum.IncompatibleProcessorForDevice:
                        case BusinessRulesErrorCodeEnum.LinkPowerBudgetExceeded:

                            IsAssignmentFailure = true;
                            return false;

                        default:
                            throw; 
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Puts a device that only supplies power onto the selected link through the link's power
        /// supply assignment. Only programming-model-load conflicts and insufficient output
        /// capacity are recorded and flagged as failures; any other rule exception is caught here
        /// and simply gives false.
        /// </summary>
        private bool AssignPowerSupplyDevice(DeviceModelViewBase device, ref List<PreValidationException> listOfErrors)
        {
            var result = false; 
            if(!device.CanBeAssignedToLink && device.PowerSupplyOutputModelViewCollection.Count > 0)
            {
                try
                {
                    this.SelectedLinkModelView.AssignPowerSupplyDevice(device);
                    result = true; 
                }
                catch (PreValidationException bre)
                {
                    if (bre.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.ConflictWithProgrammingModelLoad ||
                        bre.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.InsufficientPowerSupplyOutputCapacity)
                    {
                        if (!listOfErrors.Any(exception => exception.BusinessRulesErrorCodeEnum == bre.BusinessRulesErrorCodeEnum))
                        {
                            listOfErrors.Add(bre);
                        }
                        IsAssignmentFailure = true;
                    }
                }
            }

            return result; 
        }

        /// <summary>
        /// The QS devices filter offers no Dimmers or Sensors sub-filter, unlike the two RF device
        /// filters.
        /// </summary>
        private void PopulateQSDeviceTypeOptions()
        {
            linkAssignableItemTypeToQSDeviceTypeDictionary = new Dictionary<LinkAssignableItemType, List<QSDeviceType>>();
            linkAssignableItemTypeToQSDeviceTypeDictionary.Add(LinkAssignableItemType.HWQSRFDevices, new List<QSDeviceType>
                {
                    QSDeviceType.All, QSDeviceType.Shades, 
                    QSDeviceType.Dimmers, QSDeviceType.Keypads, 
                    QSDeviceType.Sensors, QSDeviceType.Interfaces
                });
            linkAssignableItemTypeToQSDeviceTypeDictionary.Add(LinkAssignableItemType.RA2RFDevices, new List<QSDeviceType>
                {
                    QSDeviceType.All, QSDeviceType.Shades,
                    QSDeviceType.Dimmers, QSDeviceType.Keypads,
                    QSDeviceType.Sensors, QSDeviceType.Interfaces
                });
            linkAssignableItemTypeToQSDeviceTypeDictionary.Add(LinkAssignableItemType.QSDevices, new List<QSDeviceType>
                {
                    QSDeviceType.All, QSDeviceType.Shades, 
                    QSDeviceType.Keypads, QSDeviceType.Interfaces
                });
        }

        /// <summary>
        /// Rebuilds the sub-filter options from the table for the current filter and resets the
        /// sub-filter to All. A filter without an entry leaves the options empty and the previous
        /// sub-filter value in place.
        /// </summary>
        private void ShowHideQSDeviceFilter()
        {
            QSDeviceFilterOptions.Clear();
            if (linkAssignableItemTypeToQSDeviceTypeDictionary.ContainsKey(SelectedFilterOption))
            {
                foreach (QSDeviceType option in linkAssignableItemTypeToQSDeviceTypeDictionary[SelectedFilterOption])
                {
                    QSDeviceFilterOptions.Add(option);
                }
                SelectedQSDeviceFilterOption = QSDeviceType.All;
            }

            switch (SelectedFilterOption)
            {
                case LinkAssignableItemType.HWQSRFDevices:
                case LinkAssignableItemType.RA2RFDevices:
                case LinkAssignableItemType.QSDevices:
                    IsQSFilterSelected = true;
                    break;

                default:
                    IsQSFilterSelected = false;
                    break;
            }
        }

        /// <summary>
        /// Puts the filter back to All and link editing back to View; used at start-up and on every
        /// processor-system change.
        /// </summary>
        private void ReInitializeSettings()
        {
            SelectedFilterOption = LinkAssignableItemType.All;
            LinkEditMode = LinkEditMode.View;
        }

        /// <summary>
        /// The listener is removed before it is added, so reselecting the same system on
        /// QuantumResi or RadioRa3 does not attach the handler twice.
        /// </summary>
        protected override void OnProcessorSystemSelected(UIEventArgs eventArguments)
        {
            ReInitializeSettings();
            RaisePropertyChangedEvent("RootAreaModelView");
            RaisePropertyChangedEvent("AreasCollectionView");

            if (ProductTypeExtensionMethods.IsQuantumResiOrRadioRa3(GulliverConfiguration.Instance.ProductType))
            {
                if (listenedProcessorSystem != null)
                {
                    RemovePropertyChangeListener(listenedProcessorSystem, SelectedProcessorSystem_PropertyChanged);
                }
                listenedProcessorSystem = ApplicationViewModel.Instance.SelectedRootAreaParentModelView as INotifyPropertyChanged;
                RemovePropertyChangeListener(ApplicationViewModel.Instance.SelectedRootAreaParentModelView as INotifyPropertyChanged, SelectedProcessorSystem_PropertyChanged);
                AddPropertyChangeListener(ApplicationViewModel.Instance.SelectedRootAreaParentModelView as INotifyPropertyChanged, SelectedProcessorSystem_PropertyChanged);                
            }
        }

        /// <summary>
        /// A change in the system's default RF channels refreshes SystemRFChannel at render
        /// priority.
        /// </summary>
        void SelectedProcessorSystem_PropertyChanged(PropertyChangeEventArgs e)
        {
            if (e.Value.PropertyName.Equals("DefaultRFChannels"))
            {
                RaisePropertyChangedEventAsync("SystemRFChannel", DispatcherPriority.Render);
            }
        }

        #endregion
        
        #region Assignment Methods
        /// <summary>
        /// Opens the assignment view through the shared item assignment helper for this UI context.
        /// </summary>
        protected void ViewAssignmentsInternal(object args)
        {
            ItemAssignmentHelperInstance.ViewAssignmentsHelper(UIContext);
        }
        /// <summary>
        /// Handles OpenAssignmentViewPopup: it marks the popup open, tells the popup which
        /// assignment type to show, and opens it as a modeless dialog. A MyRoomLink always shows
        /// Unknown (the link map's devices). Otherwise the first AssignmentTypeEnum in a CompositeCollection argument
        /// is used, with FirstOrDefault giving the enum's default value when none is present.
        /// Without such an argument, Unknown is shown too.
        /// </summary>
        protected void ViewAssignments(object args)
        {
            DialogHandle dialogHandle = PrepareDialog("AssignmentView");
            IsAssignmentViewPopupClosed = false;
            CompositeCollection selectedItemsInParentAssignment = args as CompositeCollection;

            if (SelectedLinkModelView != null && SelectedLinkModelView.LinkType == LinkType.MyRoomLink)
            {
                UpdateTargetAssignmentType(AssignmentTypeEnum.Unknown);
            }
            else if (selectedItemsInParentAssignment != null)
            {
                AssignmentTypeEnum assignmentType = selectedItemsInParentAssignment.OfType<AssignmentTypeEnum>().FirstOrDefault();
                UpdateTargetAssignmentType(assignmentType);
            }
            else
            {
                UpdateTargetAssignmentType(AssignmentTypeEnum.Unknown); 
            }

            ShowViewAsModelessDialog(dialogHandle, VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.QuantumResi_common_resourceList_resourceCategory_LinkAssignment));
        }

        private void UpdateTargetAssignmentType(AssignmentTypeEnum assignmentTypeEnum)
        {
            UICommunicationEventArgs args = new UICommunicationEventArgs(this.UIContext, QuantumResiUICommunicationType.UpdateAssignmentPopupTargetAssignmentType, assignmentTypeEnum);
            EventMessenger.PublishUICommunicationEvent(args);
        }

        private void OnCloseMoveAssignLoadsPopup(object parameter)
        {
            IsAssignMoveLoadsPopupClosed = true; 
        }

        protected virtual void OnCloseAssignmentViewPopup(object parameter)
        {
            IsAssignmentViewPopupClosed = true;            
        }

        /// <summary>
        /// Publishes FilterCriteriaChanged in the LinkAssignment context with any payload, such as
        /// a zone control or a yes/no flag, without touching the link's channel property.
        /// </summary>
        private void FireFilterChangedEvent(object value)
        {
            UICommunicationEventArgs filterChangedEventArgs = new UICommunicationEventArgs(QuantumResiUIContext.LinkAssignment, QuantumResiUICommunicationType.FilterCriteriaChanged, value);
            EventMessenger.PublishUICommunicationEvent(filterChangedEventArgs);
        }

        private void FireSuccessfulUnassignmentEvent(DomainObjectModelViewBase value)
        {
            var args = new UICommunicationEventArgs(this.UIContext, QuantumResiUICommunicationType.ItemUnassignedSuccessfully, value);
            EventMessenger.PublishUICommunicationEvent(args);
        }

        /// <summary>
        /// ItemAssignedSuccessfully always goes out in the LinkAssignment context, whatever this
        /// view's own context is.
        /// </summary>
        private void RefreshSuccessfulAssignment(DomainObjectModelViewBase value)
        {
            var args = new UICommunicationEventArgs(QuantumResiUIContext.LinkAssignment, QuantumResiUICommunicationType.ItemAssignedSuccessfully, value);
            EventMessenger.PublishUICommunicationEvent(args);
        }

        /// <summary>
        /// Remembers whether link assignment is the active design action. When it is, the DMX
        /// assignment popup is primed and the channel, subnet and legacy panel bindings are
        /// refreshed.
        /// </summary>
        private void OnLinkAssignmentSelected(UIEventArgs<DesignAction> args)
        {
            isCurrentViewSelected = (DesignAction)args.Data == DesignAction.DefineLinkAssignment;
            if (isCurrentViewSelected)
            {
                UpdateAssignmentPopupBasedOnSelectedLinkType();
                OnPropertyChanged("SystemRFChannel");
                OnPropertyChanged("SubnetAddress");
                OnPropertyChanged("HasNonQSLegacyPanel");                               
            }
        }

        private void OnLinkAssignmentTabSelected(UIEventArgs args)
        {
            if (isCurrentViewSelected)
            {
                OnPropertyChanged("SystemRFChannel");
                OnPropertyChanged("SubnetAddress");
            }
        }

        /// <summary>
        /// After a DMX output load is unassigned elsewhere, the selected link re-raises its channel
        /// property.
        /// </summary>
        private void OnUnassigningDMXoutputLoad(UICommunicationEventArgs obj)
        {
            SelectedLinkModelView.RaiseChannelPropertyChange();
        }

        /// <summary>
        /// For a DMXTrackViewPortSerial link, selects the first placeholder of the current DMX
        /// control station that has a zone control and publishes it as the filter. If no such
        /// placeholder exists, or the station has no placeholders, a null filter is published.
        /// Other link types do nothing here.
        /// </summary>
        private void UpdateAssignmentPopupBasedOnSelectedLinkType()
        {
            if (SelectedLinkModelView != null && SelectedLinkModelView.LinkType == LinkType.DMXTrackViewPortSerial)
            {
                var currentDMXControlStation = CurrentDMXControlStation;
                if (currentDMXControlStation.AllDevicesZoneControlUIPlaceHolderCollection != null && currentDMXControlStation.AllDevicesZoneControlUIPlaceHolderCollection.Count > 0)
                {
                    var device = currentDMXControlStation.AllDevicesZoneControlUIPlaceHolderCollection.FirstOrDefault(p => p.ZoneControlUIModelView != null);
                    if (device != null)
                    {
                        device.IsSelected[UIContext] = true;
                        device.ZoneControlUIModelView.IsSelected[UIContext] = true;
                        FireFilterChangedEvent(device.ZoneControlUIModelView);
                        return;
                    }

                    FireFilterChangedEvent(null);
                    return;
                }

                FireFilterChangedEvent(null);
            }
        }

        /// <summary>
        /// Handles AssignSelectedItems from the assignment popup, whose event data is read as an
        /// enumerable of model views. If nothing could be placed, the popup closes. If any zone
        /// failed in a filtered multi-zone run, one summary error is shown.
        /// </summary>
        private void AssignSelecteditems(object args)
        {
            var tobeAssignedItems = (args as UIEventArgs).Data as IEnumerable;
            IEnumerable<DomainObjectModelViewBase> list = tobeAssignedItems?.OfType<DomainObjectModelViewBase>();

            if (list != null && list.Any())
            {
                areAllObjectsAssigned = true;
                var areAnyItemsAssigned = AssignItems(list.ToList());
                if (!areAnyItemsAssigned)
                {
                    CloseAssignmentView();
                }

                if (!areAllObjectsAssigned)
                {
                    MessageDialogService.ShowError(
                        VisualIdManager.GetManager().GetString(I18NStringKey.CommonWpfControls_MessageDialogService_ErrorMessageNotAllZonesConnected),
                        false,
                        null);
                }
            }
        }

        /// <summary>
        /// Zones go to zone controls unless the link is a MyRoomLink; on a MyRoomLink, zones and
        /// switch legs become switch-leg assignments. The zone branch is chosen by the type of the
        /// first item alone. Returns false when the next free slot runs out.
        /// </summary>
        private bool AssignItems(List<DomainObjectModelViewBase> toBeAssignedItems)
        {
            if (SelectedLinkModelView.LinkType != LinkType.MyRoomLink && toBeAssignedItems[0] is ZoneModelView)
            {
                // Only the zones in the list are passed on; AssignZones returns false when no free
                // zone control is left.
                var zonesToAssign = toBeAssignedItems.OfType<ZoneModelView>().ToList();
                if (!AssignZones(zonesToAssign))
                {
                    return false;
                }
            }

            if (SelectedLinkModelView.LinkType == LinkType.MyRoomLink)
            {
                var switchLegsToAssign = GetSwitchLegsToAssignAndSetTargetAssignmentType(toBeAssignedItems);
                if (!AssignableSwitchleg(switchLegsToAssign))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Zones expand into their filtered switch legs, and every other item is taken as a switch
        /// leg. Example: a zone with two shown switch legs plus one separate switch leg gives three
        /// entries.
        /// </summary>
        private List<SwitchLegModelView> GetSwitchLegsToAssignAndSetTargetAssignmentType(List<DomainObjectModelViewBase> sourceCollection)
        {
            return sourceCollection?.SelectMany((domainObjectModelViewBase) =>
            {
                ZoneModelView zone = domainObjectModelViewBase as ZoneModelView;

                if (zone != null)
                {
                    return zone.FilteredSwitchLegModelViewBasedOnDisplayOptionCollection.ToList();
                }

                List<SwitchLegModelView> list = new List<SwitchLegModelView>();
                list.Add(domainObjectModelViewBase as SwitchLegModelView);
                return list;
            }).ToList();
        }

        /// <summary>
        /// Places each switch leg on a channel controller. When the selected controller is empty
        /// and accepts the leg, the first empty controller of the same device is used instead, and
        /// the target's sort order is taken from the selected controller's AutoIndex. A target
        /// already holding another leg asks before replacing it, and No stops the loop and returns
        /// true. Rule errors are shown per leg while the loop continues. The result stays true, and
        /// the selected controller is marked selected at the end.
        /// </summary>
        private bool AssignableSwitchleg(List<SwitchLegModelView> switchLegs)
        {
            bool result = true;
            int noOfSwitchleg = ((switchLegs != null) ? switchLegs.Count : 0);

            foreach (SwitchLegModelView assignableSwitchleg in switchLegs)
            {
                try
                {
                    ChannelSwitchLegControllerModelView chaSwitchlegController = (ChannelSwitchLegControllerModelView)selectedChannelSwitchLegControllerModelView;
                    if (selectedChannelSwitchLegControllerModelView != null)
                    {
                        if (((ChannelSwitchLegControllerModelView)selectedChannelSwitchLegControllerModelView).AssignedSwitchLeg == null && ((ChannelSwitchLegControllerModelView)selectedChannelSwitchLegControllerModelView).CanAssignSwitchLeg(assignableSwitchleg, false))
                        {
                            chaSwitchlegController = (ChannelSwitchLegControllerModelView)GetNextAvailableSwitchlegControllerModelView(chaSwitchlegController);
                        }
                        ((ChannelSwitchLegControllerModelView)chaSwitchlegController).CustomSortOrder = ((ChannelSwitchLegControllerModelView)selectedChannelSwitchLegControllerModelView).AutoIndex;
                    }

                    // Nothing happens when the target already holds this same leg.
                    if (chaSwitchlegController != null && chaSwitchlegController.AssignedSwitchLeg != assignableSwitchleg)
                    {
                        if (chaSwitchlegController.AssignedSwitchLeg != null && MessageDialogService.ShowYesNo(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.QuantumResi_todo_LinkAssignment_20180207_1311_693439), CustomDialogIcons.Question) == CustomDialogResults.No)
                        {
                            return true;
                        }
                        else
                        {
                            if (chaSwitchlegController.CanAssignSwitchLeg(assignableSwitchleg, false))
                            {
                                chaSwitchlegController.AssignSwitchLeg(assignableSwitchleg);
                            }
                            RefreshSuccessfulAssignment(assignableSwitchleg);
                            QuantumResiUtilities.UpdateCustomSortOrderOfChannelSwitchLegController(chaSwitchlegController as
                                ChannelSwitchLegControllerModelView);
                            UICommunicationEventArgs args = new UICommunicationEventArgs(QuantumResiUICommunicationType.AssignMoveLoadSet);
                            EventMessenger.PublishUICommunicationEvent(args);
                            if (SelectedLinkModelView != null)
                            {
                                SelectedLinkModelView.RaiseChannelPropertyChange();
                            }
                        }
                    }
                }
                catch (PreValidationException bre)
                {
                    MessageDialogService.ShowError(bre.Message, false, null);
                }
            }

            if (result && selectedChannelSwitchLegControllerModelView != null)
            {
                selectedChannelSwitchLegControllerModelView.IsSelected[UIContext] = true;
            }
            return result;
        }

        /// <summary>
        /// Returns the first controller of the same device that has no switch leg, scanning in
        /// collection order. It returns null when the given controller is not in its device's
        /// collection or when every controller is taken. If the given controller is empty and comes
        /// first, it is returned itself.
        /// </summary>
        private SwitchLegControllerModelView GetNextAvailableSwitchlegControllerModelView(SwitchLegControllerModelView swlcModelView)
        {
            if (swlcModelView.DeviceModelView.SwitchLegControllerModelViewCollection.Contains(swlcModelView))
            {
                foreach (SwitchLegControllerModelView swlcMV in swlcModelView.DeviceModelView.SwitchLegControllerModelViewCollection)
                {
                    if (swlcMV.AssignedSwitchLeg == null)
                    {
                        return swlcMV;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Places zones one by one on successive zone controls of the current DMX control station,
        /// starting at the selected placeholder. More than one zone uses the filtered multiple
        /// mode, in which failures only clear areAllObjectsAssigned instead of showing a dialog.
        /// After each zone, the next unassigned placeholder is selected; when none is left, the
        /// loop stops and false is returned. Finally, selection moves to the placeholder that
        /// matches the last selected zone control.
        /// </summary>
        private bool AssignZones(List<ZoneModelView> zones)
        {
            bool result = true; 
            AssignmentType assignmentType = zones != null && zones.Count > 1 ? AssignmentType.FilteredMultipleAssignment : AssignmentType.UnFilteredAssignment;

            if (selectedZoneControlUIPlaceHolder != null)
            {
                ZoneControlUIPlaceHolder currentSelection = selectedZoneControlUIPlaceHolder;

                foreach (var zone in zones)
                {
                    var selectedAssignment = selectedZoneControlUIPlaceHolder;
                    // The field is set directly, without a property notification, because the zone
                    // is needed only by the AssignZone call, which reads SelectedZone.
                    this.selectedZone = zone;
                    try
                    {
                        this.AssignZone(selectedZoneControlUIPlaceHolder, assignmentType);
                    }
                    catch (PreValidationException)
                    {

                    }

                    // Cleared after each zone so the next iteration starts without a leftover
                    // zone.
                    selectedZone = null;

                    if (!SelectNextAssignment(selectedAssignment))
                    {
                        result = false;
                        break;
                    }
                }
                
                var currentDMXControlStation = CurrentDMXControlStation; 
                var checkNextSelectedAssignment = currentDMXControlStation.AllDevicesZoneControlUIPlaceHolderCollection.SingleOrDefault(p => p.ZoneControlUIModelView == selectedZoneControlUIPlaceHolder.ZoneControlUIModelView);
                //revert back to something which needs assignment
                if (selectedZoneControlUIPlaceHolder != null)
                {
                    currentSelection.IsSelected[UIContext] = false;

                    if (currentDMXControlStation.DeviceModelViewCollection.Count > 0)
                    {
                        // For plain devices, Quantum control stations and stations with a
                        // stand-alone wireless device, selection also moves on the zone controls
                        // themselves, not only on the placeholders.
                        if (currentDMXControlStation.DeviceModelViewCollection[0].DeviceFamilyType == DeviceFamily.Device || 
                            currentDMXControlStation.DeviceModelViewCollection[0].ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.QuantumControlStation ||
                            currentDMXControlStation.DeviceModelViewCollection.OfType<ControlStationDeviceModelView>().Any(device => device.IsStandaloneWirelessDevice))
                        {
                            currentSelection.ZoneControlUIModelView.IsSelected[UIContext] = false;
                            checkNextSelectedAssignment.ZoneControlUIModelView.IsSelected[UIContext] = true;
                        }
                    }
                    checkNextSelectedAssignment.IsSelected[UIContext] = true;
                    SelectedZoneControlUIPlaceHolder = checkNextSelectedAssignment;
                    SelectedZoneControlUIPlaceHolder.OnPropertyChanged("IsSelected");

                }
            }

            return result;
        }

        /// <summary>
        /// Searches the placeholder list cyclically for one whose zone control holds no zone,
        /// starting at the currently selected placeholder. Example with 4 placeholders and the
        /// current one at index 2: indices 2, 3, 0 and 1 are checked in that order, each at most
        /// once. The first hit becomes SelectedZoneControlUIPlaceHolder and true is returned; if
        /// all are assigned, the result is false. The list comes from the station's selected
        /// accessor, or from all of its placeholders when no accessor list applies.
        /// </summary>
        private bool SelectNextAssignment(ModelViewBase currentSelection)
        {
            bool checkAssignment = false;
            ZoneControlUIPlaceHolder zoneControlUIPlaceHolder = currentSelection as ZoneControlUIPlaceHolder;
            var currentDMXControlStation = CurrentDMXControlStation;

            if (zoneControlUIPlaceHolder != null && currentDMXControlStation != null)
            {
                var previouzZoneControlPlaceHolder = selectedZoneControlUIPlaceHolder;
                var zoneControlPlaceHolderCollection = this.GetZoneControlUIsFromSelectedAccesors() 
                                                           ?? currentDMXControlStation.AllDevicesZoneControlUIPlaceHolderCollection.ToList();

                int collectionCount = zoneControlPlaceHolderCollection.Count;

                if (previouzZoneControlPlaceHolder != null && collectionCount > 0)
                {
                    // The current placeholder is matched in the list by its zone control. If it is
                    // not in this list, IndexOf gives -1 and the first pass only advances the
                    // index to 0.
                    previouzZoneControlPlaceHolder = zoneControlPlaceHolderCollection.SingleOrDefault(p => p.ZoneControlUIModelView == previouzZoneControlPlaceHolder.ZoneControlUIModelView);
                    int indexInBayAssignmentZones = zoneControlPlaceHolderCollection.IndexOf(previouzZoneControlPlaceHolder);

                    for (int i = 0; i < collectionCount; i++)
                    {
                        if (indexInBayAssignmentZones >= 0 && zoneControlPlaceHolderCollection[indexInBayAssignmentZones].ZoneControlUIModelView != null && zoneControlPlaceHolderCollection[indexInBayAssignmentZones].ZoneControlUIModelView.AssignedZone == null)
                        {
                            checkAssignment = true;
                            break;
                        }
                        if (indexInBayAssignmentZones == collectionCount - 1)
                        {
                            indexInBayAssignmentZones = -1;
                        }
                        indexInBayAssignmentZones++;
                    }

                    if (checkAssignment)
                    {
                        SelectedZoneControlUIPlaceHolder = (ZoneControlUIPlaceHolder)zoneControlPlaceHolderCollection[indexInBayAssignmentZones];
                    }
                }
            }

            return checkAssignment;
        }

        /// <summary>
        /// Returns the placeholder list of the station's selected accessor when it is a device zone
        /// output, remote Maestro or GRAFIK T slider accessor. Otherwise it returns null, so the
        /// caller falls back to all placeholders.
        /// </summary>
        private List<ZoneControlUIPlaceHolder> GetZoneControlUIsFromSelectedAccesors()
        {
            var currentDMXControlStation = CurrentDMXControlStation;
            List<ZoneControlUIPlaceHolder> zoneControlUIPlaceHolderCollection = null;
            if (currentDMXControlStation != null)
            {
                var deviceZoneOutputAccessor = currentDMXControlStation.SelectedAccessor as DeviceZoneOutputAccessor;
                if (deviceZoneOutputAccessor != null
                     && deviceZoneOutputAccessor.DeviceZoneOutputCollection != null)
                {
                    zoneControlUIPlaceHolderCollection = deviceZoneOutputAccessor.DeviceZoneOutputCollection.ToList();
                }

                var remoteMaestrosZoneOutputAccessor = currentDMXControlStation.SelectedAccessor as RemoteMaestrosZoneOutputAccessor;
                if(remoteMaestrosZoneOutputAccessor != null
                    && remoteMaestrosZoneOutputAccessor.MaestroZoneOutputCollection != null)
                {
                    zoneControlUIPlaceHolderCollection = remoteMaestrosZoneOutputAccessor.MaestroZoneOutputCollection.ToList();
                }

                var grafikTSliderOutputAccessor = currentDMXControlStation.SelectedAccessor as GrafikTSliderOutputAccessor;
                if (grafikTSliderOutputAccessor != null)
                {
                    zoneControlUIPlaceHolderCollection = grafikTSliderOutputAccessor.DeviceZoneOutputCollection.ToList();
                }
            }
            return zoneControlUIPlaceHolderCollection;
        }

        /// <summary>
        /// Reacts to a cell edit in the DMX output grid only for a controller that holds a switch
        /// leg and a named column; rule errors are shown as dialogs.
        /// </summary>
        private void OutputGridModified(DataGridCellArgs outputGridModifiedArgs)
        {
            try
            {
                var dmxControlStationDeviceModelView = outputGridModifiedArgs.DataContext as ChannelSwitchLegControllerModelView;
                if (dmxControlStationDeviceModelView != null
                     && dmxControlStationDeviceModelView.AssignedSwitchLeg != null
                     && outputGridModifiedArgs.ColumnIdentifier != null)
                {
                    EditOutputProperties(outputGridModifiedArgs, dmxControlStationDeviceModelView.AssignedSwitchLeg);
                }
            }
            catch (PreValidationException bre)
            {
                MessageDialogService.ShowError(bre.Message, false, null);
            }
        }

        /// <summary>
        /// Only the Channel A column is handled. An empty value clears the channel, a value that
        /// parses as ushort sets it, and anything else leaves 0. Example: "300" gives 300 and ""
        /// gives null, while "abc" or "70000", which is beyond the ushort maximum of 65535, gives
        /// 0.
        /// </summary>
        private void EditOutputProperties(DataGridCellArgs outputGridModifiedArgs, SwitchLegModelView assignableSwitchleg)
        {
            try
            {
                var editedValue = string.Empty;

                if (outputGridModifiedArgs.NewValue is string)
                {
                    editedValue = outputGridModifiedArgs.NewValue.ToString();
                }
                switch (outputGridModifiedArgs.ColumnIdentifier)
                {
                    case "Channel A":
                        ushort? value = 0;
                        ushort tempinchannelA = 0;
                        if (string.IsNullOrEmpty(((object)outputGridModifiedArgs.NewValue).ToString()) || ushort.TryParse(((object)outputGridModifiedArgs.NewValue).ToString(), out tempinchannelA))
                        {
                            if (!(string.IsNullOrEmpty(((object)outputGridModifiedArgs.NewValue).ToString())))
                            {
                                value = tempinchannelA;
                            }
                            else
                            {
                                value = null;
                            }
                        }
                        EditChannelA(value, (assignableSwitchleg.SwitchLegControllerAssignedTo as ChannelSwitchLegControllerModelView));
                        break;
                }
            }
            catch (PreValidationException bre)
            {
                MessageDialogService.ShowError(bre.Message, false, null);
            }
        }

        /// <summary>
        /// Writes the A channel and handles rule failures. A duplicate switch leg shows the rule
        /// message. An invalid value on a multispectral load between 1 and 512 names a channel
        /// letter in its message: 512 gives B, and any other value, such as 300, gives C. Any other
        /// rule failure names the conflicting loads and, unless the user answers No, moves the old
        /// channel value to the new one through QuantumResiUtilities.
        /// </summary>
        private void EditChannelA(ushort? channelValue, ChannelSwitchLegControllerModelView channelSWLCMV)
        {
            ushort? channelValueBeforeUpdate = channelSWLCMV.AChannel;
            try
            {
                channelSWLCMV.AChannel = channelValue;
            }
            catch (BusinessRuleException bre)
            {
                if (bre.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.DuplicateSwitchLeg)
                {
                    MessageDialogService.ShowError(bre.Message, false, null);
                }
                else if (bre.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.ChannelValueNotValid)
                {
                    if ((channelSWLCMV.AssignedSwitchLeg.LoadType == LoadType.MultispectralLighting) && channelValue <= 512 && channelValue > 0)
                    {
                        var result = 512 == channelValue ? "B" : "C";
                        MessageDialogService.ShowError(ViewModelBase.languageManager.GetString(I18NStringKey.QuantumResi_common_todo_LinkAssignment_20170915_1800_2097895688, result), false, null);
                    }
                    else
                    {
                        MessageDialogService.ShowError(bre.Message, false, null);
                    }
                }
                else
                {
                    string conflictingLoadType = QuantumResiUtilities.GetConflictingSwitchLegNamesForChannelValue(channelSWLCMV, channelValue);
                    if (MessageDialogService.ShowYesNo(ViewModelBase.languageManager.GetString(I18NStringKey.QuantumResi_common_todo_LinkAssignment_20170915_1753_2097895808, conflictingLoadType), CustomDialogIcons.Question) != CustomDialogResults.No)
                    {
                        QuantumResiUtilities.UpdateOldChannelValueWithNewChannelValue(channelSWLCMV, channelValueBeforeUpdate, channelValue);
                    }
                }
            }
        }
        #endregion

        #region Space and Enter Key Press Feature

        /// <summary>
        /// Space toggles the focused tree item on the selected link, the same as the assign command
        /// does.
        /// </summary>
        protected override void SpaceKeyPressed(object parameter)
        {
            AssignUnAssignItemFromLink(parameter as DomainControlModelViewBase);
        }

        /// <summary>
        /// Records the tree's selected item when it is a device, or null otherwise;
        /// SelectedPanelLink acts on this device.
        /// </summary>
        protected override void SelectedItemChanged(object parameter)
        {
            selectedDevice = parameter as DeviceModelViewBase;

        }

        /// <summary>
        /// On an RF link, unassigning an activated device needs confirmation. Clear Connect Type X
        /// devices get a continue/cancel prompt with Cancel prominent; other devices get a yes/no
        /// question. Declining leaves the device assigned and re-raises IsAssignmentFailure so that
        /// bindings re-read their state. Non-RF links, or devices that are not activated, are
        /// unassigned without asking.
        /// </summary>
        protected virtual void UnassignDeviceFromLink(LinkType linkType, DeviceModelViewBase device)
        {
            if (linkType.IsRFLink() && device.IsActivated)
            {
                var message = VisualIdManager.GetManager().GetString(I18NStringKey.QuantumResi_common_todo_LinkAssignment_20160720_1840_783364960);
                bool shouldUnassign = false;
                if (device.ModelInfo?.IsClearConnectTypeXDevice() ?? false)
                {
                    shouldUnassign = MessageDialogService.ShowContinueCancel(ViewModelBase.languageManager.GetString(I18NStringKey.QuantumResi_common_BUT_MOD_6406), ViewModelBase.languageManager.GetString(I18NStringKey.CommonWpfControls_MessageDialogService_ButtonLabel_Continue), CustomDialogProminentButton.Cancel,
                    CustomDialogIcons.Warning) == CustomDialogResults.Continue;
                }
                else
                {
                    shouldUnassign = MessageDialogService.ShowYesNo(message, CustomDialogIcons.Question) == CustomDialogResults.Yes;
                }
                if (shouldUnassign)
                {
                    UnassignDeviceFromLink(device);
                    return;
                }
                RaisePropertyChangedEvent("IsAssignmentFailure");
            }
            else
            {
                UnassignDeviceFromLink(device);
            }
        }

        #endregion

        #region Expand All/Collapse All Areas

        /// <summary>
        /// Sets the expanded flag for this UI context on each area and recurses into non-leaf
        /// areas, covering the whole tree below the given collection.
        /// </summary>
        private void ToggleExpandCollapseState(bool newState, AreaModelViewCollection areaModelViewCollection)
        {
            foreach (AreaModelView areaModelView in areaModelViewCollection)
            {
                areaModelView.IsExpanded[UIContext] = newState;
                if (areaModelView.IsLeaf == false)
                {
                    ToggleExpandCollapseState(newState, areaModelView.AreaModelViewCollection);
                }
            }
        }

        private void ToggleExpandAllState(object args)
        {
            ToggleExpandCollapseState(true,
                ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView.AreaModelViewCollection);
        }

        private void ToggleCollapseAllState(object args)
        {
            ToggleExpandCollapseState(false,
                ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView.AreaModelViewCollection);
        }

        #endregion

        #region Subnet Address

        /// <summary>
        /// Reads and writes the selected link's subnet address, so a selected link is required. A
        /// change is written only after the confirmation in TryUpdatingSubnetMask, and on success
        /// the binding is refreshed at background priority.
        /// </summary>
        public ushort? SubnetAddress
        {
            get
            {
                return SelectedLinkModelView.SubnetAddress;
            }
            set
            {
                if (SubnetAddress != value)
                {
                    if (TryUpdatingSubnetMask(value))
                        RaisePropertyChangedEventAsync("SubnetAddress", DispatcherPriority.Background);
                }
            }
        }

        #region Handling SystemRF Channel
        /// <summary>
        /// Binds the property to the System RFChannel TextBox at LinkEditView
        /// </summary>
        public byte? SystemRFChannel
        {
            get { return SelectedLinkModelView.SystemRFChannel; }
            // A null value is ignored. A CcaChannelChangeManager created without context attempts
            // the update. If the update is refused, the binding is re-raised at background
            // priority so the field shows the link's current channel again.
            set
            {
                if (value != null)
                {
                    var systemRFChannelChangeManager = new CcaChannelChangeManager(null, null);
                    if (!systemRFChannelChangeManager.TryUpdatingSystemRFChannel(SelectedLinkModelView, value.Value))
                    {
                        RaisePropertyChangedEventAsync("SystemRFChannel", DispatcherPriority.Background);
                        return;
                    }
                    else
                    {
                        RaisePropertyChangedEvent("SystemRFChannel");
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// MyRoom RF links and other links use different confirmation texts. Returns true only when
        /// the user agrees and the link accepts the address; a rule failure is shown and gives
        /// false.
        /// </summary>
        private bool TryUpdatingSubnetMask(ushort? SubnetAddress)
        {
            string confirmationtext = SelectedLinkModelView.LinkType.IsMyRoomRFLink() ? VisualIdManager.GetManager().GetString(I18NStringKey.QuantumResi_common_todo_LinkAssignment_20170705_1018_418394159) : VisualIdManager.GetManager().GetString(I18NStringKey.QuantumResi_common_todo_LinkAssignment_ChangeSubnetAddressConfirmation);
            var result = MessageDialogService.ShowYesNo(confirmationtext, CustomDialogIcons.Question);
            bool isSubnetChanged = false;
            if (result == CustomDialogResults.Yes)
            {
                try
                {
                    this.SelectedLinkModelView.SubnetAddress = SubnetAddress;
                    isSubnetChanged = true;
                }
                catch (PreValidationException ex)
                {
                    MessageDialogService.ShowError(ex.Message, false, null);
                }
            }

            return isSubnetChanged;
        }
        
        #endregion
        
        #region Link Type

        /// <summary>
        /// Switches the link editor into Edit mode so the link type list is shown; ChangeLinkType
        /// returns it to View.
        /// </summary>
        private void DisplayLinkTypes(object parameter)
        {
            LinkEditMode = LinkEditMode.Edit;
        }

        /// <summary>
        /// The command parameter must be a LinkType and the selection a link node. When the node's
        /// link already holds devices, the change needs confirmation and, for RF types, a free RF
        /// channel; otherwise the type changes at once. A warning follows whenever the node's type
        /// is HWIDriver after this step. Rule failures are shown, and the editor always goes back
        /// to View.
        /// </summary>
        private void ChangeLinkType(object parameter)
        {
            LinkNodeModelView linkNode = (LinkNodeModelView)SelectedModelView;
            LinkType newLinkType = (LinkType)parameter;

            if (linkNode.LinkType != newLinkType)
            {
                try
                {
                    if (linkNode.LinkAssignedTo.AssignedDeviceNodes.Count > 0)
                    {
                        if (IsChangingLinkTypePossible((LinkType)parameter))
                        {
                            if (MessageDialogService.ShowYesNo(VisualIdManager.GetManager().GetString(I18NStringKey.QuantumResi_common_todo_LinkAssignment_20180615_0514_472496640), CustomDialogIcons.Question) == CustomDialogResults.Yes)
                            {
                                linkNode.LinkType = (LinkType)parameter;
                            }
                        }
                        else
                        {
                            MessageDialogService.ShowError(ViewModelBase.languageManager.GetString(I18NStringKey.QuantumResi_common_todo_LinkAssignment_20190214_2202_1721821392), false, null);
                        }
                    }
                    else
                    {
                        linkNode.LinkType = (LinkType)parameter;
                    }

                    if(linkNode.LinkType == LinkType.HWIDriver)
                    {
                        MessageDialogService.ShowWarning(ViewModelBase.languageManager.GetString(I18NStringKey.QuantumResi_todo_18270_20190130), null, false, null);
                    }
                }
                catch (PreValidationException bre)
                {
                    MessageDialogService.ShowError(bre.Message, false, null);
                }
            }

            LinkEditMode = LinkEditMode.View;
        }

        /// <summary>
        /// An RF type needs at least one RF channel still unassigned in the project; other types
        /// are always allowed.
        /// </summary>
        private bool IsChangingLinkTypePossible(LinkType newType)
        {
            var isChangingLinkTypePossible = true;
            if (newType.IsRFLink())
            {
                isChangingLinkTypePossible = ProjectModelView.IsAnyRFChannelUnassigned;
            }
            return isChangingLinkTypePossible;
        }
        #endregion

        #region Assign/Unassign

        /// <summary>
        /// Toggles an item on the selected link. A device is unassigned when it is on a link or has
        /// a power supply association, and assigned otherwise. An area acts on all its matching
        /// devices and smart lamps, and a smart lamp toggles its link node. Errors collected along
        /// the way are shown together. On a power panel link, an emergency-load warning event
        /// follows. Nothing happens when no link is selected.
        /// </summary>
        private void AssignUnAssignItemFromLink(DomainControlModelViewBase parameter)
        {
            List<PreValidationException> errorsWhileAssignment = new List<PreValidationException>();
            var containsEmergencySwitchLeg = false;
            if (SelectedLinkModelView != null)
            {
                if (parameter is DeviceModelViewBase)
                {
                    var device = (DeviceModelViewBase)parameter;

                    if (device.IsAssignedToLink || device.PowerSupplyLinkAssociationModelViewCollection?.Count != 0)
                    {
                        UnassignDeviceFromLink(selectedLinkModelView.LinkType, device);
                    }
                    else
                    {
                        var linkAssignmentType = LinkAssignmentType.No;
                        // For links that need a T-tap link, the global T-link assignment type is
                        // switched to Yes for this one device, and the previous value is restored
                        // after the attempt.
                        if (SelectedLinkModelView.RequiresTTapLink)
                        {
                            linkAssignmentType = TLinkModelView.LinkAssignmentType;
                            TLinkModelView.SetLinkAssignmentType(LinkAssignmentType.Yes);
                        }

                        if (AssignDeviceToSelectedLinkIfCompatible(device, ref errorsWhileAssignment))
                        {
                            if (this.IsStandAloneProduct)
                            {
                                UICommunicationEventArgs args = new UICommunicationEventArgs(QuantumResiUICommunicationType.DeviceAssignedOnLink, device);
                                EventMessenger.PublishUICommunicationEvent(args);
                            }

                            // Logs a monitoring event when an occupancy, vacancy or daylight Pico
                            // RF sensor is assigned under a commercial Janus processor.
                            if (device.ControllingProcessor is not null && DeviceClassTypeExtensionMethods.IsJanusProcessorCommercial(device.ControllingProcessor.DeviceClassType) && device.IsOccVacDaylightPICORFSensor)
                            {                                
                                    DaldeVoUtilities.LogAppCenterEvent("CCA Connection With Athena Janus Processor");
                                
                            }
                            
                            // Power supply devices are expanded and selected in the assigned-items
                            // tree, so their outputs are visible right after assignment.
                            if (device.ModelInfo.PowerSupplyInfo != null)
                            {
                                device.IsExpanded[QuantumResiUIContext.LinkAssignedItemTree] = true;
                                device.IsSelected[QuantumResiUIContext.LinkAssignedItemTree] = true;
                            }
                        }
                        ShowErrorMessages(ref errorsWhileAssignment);
                        if (SelectedLinkModelView.RequiresTTapLink)
                        {
                            TLinkModelView.SetLinkAssignmentType(linkAssignmentType);
                        }
                    }

                    // A SeeTouch keypad, or a device with any emergency non-shade zone, counts as
                    // carrying an emergency load.
                    if ((device.EnclosureDeviceInfo != null && device.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.KeypadSeeTouch) || device.AssignedNonShadeZones.Any(q => q.EmergencyModeType.HasValue && q.EmergencyModeType.Value) == true)
                    {
                        containsEmergencySwitchLeg = true;
                    }
                }
                else if ((parameter is AreaModelView))
                {
                    AreaModelView area = (AreaModelView)parameter;
                    List<AreaModelView> listOfLeafAreas;
                    var assignableDevices = new List<DeviceModelViewBase>();
                    var smartLamps = new List<SmartLampModelView>();

                    // These flags decide the area toggle. If any collected item is unassigned,
                    // everything is assigned; if none is, everything found is unassigned.
                    bool isThereAnyDeviceWhichIsUnAssigned = false;
                    bool isThereAnyDeviceWhichIsAssignedToOtherLink = false;
                    bool isAnyDeviceAssignedToCurrentLink = false;
                    // Any area toggle counts as touching emergency loads, so on a power panel link
                    // the warning event always follows.
                    containsEmergencySwitchLeg = true;
                    // A leaf area is handled alone; otherwise all of its leaf descendants are
                    // handled.
                    if (area.IsLeaf)
                    {
                        listOfLeafAreas = new List<AreaModelView>();
                        listOfLeafAreas.Add(area);
                    }
                    else
                    {
                        listOfLeafAreas = area.ChildLeafAreaModelViewList;
                    }

                    foreach (AreaModelView leafNodeMV in listOfLeafAreas)
                    {
                        foreach (DeviceGroupModelViewBase deviceGroupMV in leafNodeMV.DeviceGroupModelViewCollection)
                        {
                            foreach (DeviceModelViewBase device in deviceGroupMV.DeviceModelViewCollection)
                            {

                                // Only devices that pass the tree's current filters are
                                // considered, so the toggle matches what is displayed.
                                if (LinkAssignableDeviceFilterHelper.DoesDevicePassFilter(device, AreAssignedItemsShown, SelectedFilterOption, SelectedQSDeviceFilterOption, SelectedLinkModelView))
                                {
                                    bool canBeAssignedToLink = false;
                                    //Filtering the devices based on device class type if it is a Quantum Shade.
                                    //Otherwise we check if it is a LinkNode and then take logic from clearconnect link node devices.
                                    if (device.DeviceClassType.IsDeviceClassForQSShade())
                                    {
                                        // QS shades are judged by the shade compatibility rule.
                                        // Other devices qualify through power supply outputs on
                                        // stand-alone, Quantum and QuantumResi products, or
                                        // through link node compatibility.
                                        if (LinkAssignableDeviceFilterHelper.IsDeviceLinkCompatibleShade(device, SelectedLinkModelView.LinkType))
                                        {
                                            canBeAssignedToLink = true;
                                        }
                                    }
                                    else
                                    {
                                        if ( this.IsStandAloneProduct || this.IsQuantumProduct || ProductTypeExtensionMethods.IsQuantumResiProduct(GulliverConfiguration.Instance.ProductType))
                                        {
                                            if (!device.CanBeAssignedToLink && device.PowerSupplyOutputModelViewCollection.Count > 0)
                                            {
                                                canBeAssignedToLink = true;
                                            }
                                        }
                                        if (!canBeAssignedToLink && device.LinkNodeResponsibleForLinkAssignment.IsCompatibleWithLinkType(this.SelectedLinkModelView.LinkType))
                                            canBeAssignedToLink = true;
                                    }

                                    if (canBeAssignedToLink)
                                    {
                                        assignableDevices.Add(device);
                                        
                                        // Clear Connect A HVAC devices are collected but do not
                                        // count toward the flags, and the non-stand-alone assign
                                        // loop skips them.
                                        if (!device.IsClearConnectAHVACDevice)
                                        {
                                            if (!(device.IsAssignedToLink || device.PowerSupplyLinkAssociationModelViewCollection.Count != 0))
                                            {
                                                isThereAnyDeviceWhichIsUnAssigned = true;
                                            }
                                            else if (device.LinkNodeResponsibleForLinkAssignment != null && device.LinkNodeResponsibleForLinkAssignment.LinkAssignedTo != selectedLinkModelView)
                                            {
                                                isThereAnyDeviceWhichIsAssignedToOtherLink = true;
                                            }
                                            else if (device.LinkNodeResponsibleForLinkAssignment != null || device.PowerSupplyLinkAssociationModelViewCollection[0].LinkAssignedTo == selectedLinkModelView)
                                            {
                                                isAnyDeviceAssignedToCurrentLink = true;
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // The flags accumulate across leaf areas; a leaf area's smart lamps are
                        // gathered unless all three flags are already set.
                        if (!(isThereAnyDeviceWhichIsUnAssigned && isThereAnyDeviceWhichIsAssignedToOtherLink && isAnyDeviceAssignedToCurrentLink))
                        {
                            leafNodeMV.SmartLampModelViewCollection.ForEach(sl =>
                    {
                        if (LinkAssignableDeviceFilterHelper.DoesSmartLampPassFilter(sl, AreAssignedItemsShown, SelectedFilterOption) &&
                                        sl.LinkNodeResponsibleForLinkAssignment.IsCompatibleWithLinkType(SelectedLinkModelView.LinkType))
                        {
                            smartLamps.Add(sl);
                            if (sl.LinkNodeModelView.LinkAssignedTo == null)
                            {
                                isThereAnyDeviceWhichIsUnAssigned = true;
                            }
                            else if (sl.LinkNodeModelView.LinkAssignedTo != selectedLinkModelView)
                            {
                                isThereAnyDeviceWhichIsAssignedToOtherLink = true;
                            }
                            else if (sl.LinkNodeModelView.LinkAssignedTo == selectedLinkModelView)
                            {
                                isAnyDeviceAssignedToCurrentLink = true;
                            }
                        }
                    });
                }
                    }

                    // When everything is to be unassigned, door stations are moved to the front of
                    // the list in their original order, and the remaining devices follow.
                    if (!isThereAnyDeviceWhichIsUnAssigned)
                    {
                        List<DeviceModelViewBase> doorStations = assignableDevices.Where(device => device?.ModelInfo.EnclosureDeviceInfo != null && device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.DoorStation) .ToList();
                        doorStations.AddRange(assignableDevices.Except(doorStations).ToList());
                        assignableDevices = doorStations;
                    }

                    
                    
                    // Stand-alone products unassign or assign without the extra confirmations used
                    // for other products.
                    if (this.IsStandAloneProduct)
                    {
                        if (!isThereAnyDeviceWhichIsUnAssigned)
                        {
                            foreach (var device in assignableDevices)
                            {
                                // If any item is on the current link, only the items on it are
                                // removed; otherwise every collected device is removed from
                                // whatever link holds it. Example: with one device on this link
                                // and one on another link, only the first is removed.
                                if (!isAnyDeviceAssignedToCurrentLink || (device.LinkNodeResponsibleForLinkAssignment != null && device.LinkNodeResponsibleForLinkAssignment.LinkAssignedTo == (SelectedLinkModelView)) || (device.PowerSupplyLinkAssociationModelViewCollection.Count != 0 && device.PowerSupplyLinkAssociationModelViewCollection[0].LinkAssignedTo == (SelectedLinkModelView)))
                                    UnassignDeviceFromLink(device);
                            }

                            smartLamps.ForEach(sl =>
                      {

                          if (!isAnyDeviceAssignedToCurrentLink || sl.LinkNodeModelView.LinkAssignedTo == (SelectedLinkModelView))
                              sl.LinkNodeModelView.LinkAssignedTo.UnassignLinkNode(sl.LinkNodeModelView);
                      });
                        }
                        else
                        {
                            var assignmentTypeStandAlone = LinkAssignmentType.No;
                            if (SelectedLinkModelView.RequiresTTapLink)
                            {
                                assignmentTypeStandAlone = TLinkModelView.LinkAssignmentType;
                                TLinkModelView.SetLinkAssignmentType(LinkAssignmentType.No);
                                // Numbering for new T-link nodes starts after the nodes already on
                                // the root T-link.
                                TLinkModelView.SetLinkAssignmentStartIndex((short)SelectedLinkModelView.RootTLinkModelView.TLinkNodeModelViewCollection.Count);

                                //Mapping it unassigned items list for to appropriately compute value for Node Id
                                assignableDevices = assignableDevices.OrderBy(device => device.LinkAssignedItemType).OrderBy(device => device.AreaModelView.Index).ToList();
                            }

                            // The ordering above sorts by area index; because LINQ's OrderBy is
                            // stable, devices in the same area keep their item-type order. Only
                            // devices whose link node is free, or power supply devices with no
                            // association, are assigned, and each success is broadcast as
                            // DeviceAssignedOnLink.
                            foreach (var device in assignableDevices)
                            {
                                if ((device.LinkNodeResponsibleForLinkAssignment != null && device.LinkNodeResponsibleForLinkAssignment.LinkAssignedTo == null) || (device.PowerSupplyOutputModelViewCollection.Count != 0 && device.PowerSupplyLinkAssociationModelViewCollection.Count == 0))
                                {
                                    if (AssignDeviceToSelectedLinkIfCompatible(device, ref errorsWhileAssignment))
                                    {
                                        UICommunicationEventArgs args = new UICommunicationEventArgs(QuantumResiUICommunicationType.DeviceAssignedOnLink, device);
                                        EventMessenger.PublishUICommunicationEvent(args);
                                    }
                                }
                            }

                            smartLamps.ForEach(sl => { AssignSmartLampOnLink(sl.LinkNodeModelView, errorsWhileAssignment); }
                            );
                            ShowErrorMessages(ref errorsWhileAssignment);
                            if (SelectedLinkModelView.RequiresTTapLink)
                            {
                                TLinkModelView.SetLinkAssignmentType(assignmentTypeStandAlone);
                            }

                        }
                    }
                    else
                    {
                        // Other products ask first in three cases: when assigning while some items
                        // sit on other links, when unassigning with IsOutOfBoxRequired, and when
                        // unassigning activated CCA or CCX items. Any of these can be cancelled.
                        if (isThereAnyDeviceWhichIsUnAssigned)
                        {
                            if (isThereAnyDeviceWhichIsAssignedToOtherLink)
                            {
                                if (!CanProceed(I18NStringKey.QuantumResi_todo_LinkAssignment_20170614_1519_879732928))
                                {
                                    return; 
                                }
                            }
                        }
                        else
                        {
                            if (IsOutOfBoxRequired)
                            {
                                if (!CanProceed(I18NStringKey.QuantumResi_common_todo_LinkAssignment_20160720_1840_783364960))
                                {
                                    return; 
                                }
                            }
                            // Smart lamps count here only if they are on a link and activated;
                            // devices are checked through DeviceUtils.IsActivatedCcxDevice.
                            if (smartLamps.Any(lamp => lamp.LinkNodeModelView.LinkAssignedTo != null && lamp.IsActivated) || assignableDevices.Any(device => DeviceUtils.IsActivatedCcxDevice(device)))
                            {
                                if (MessageDialogService.ShowContinueCancel(ViewModelBase.languageManager.GetString(I18NStringKey.QuantumResi_todo_LinkAssignment_chasingCCAandCCX_20170627_1852_1042304819),
                                             ViewModelBase.languageManager.GetString(I18NStringKey.CommonWpfControls_MessageDialogService_ButtonLabel_Continue), CustomDialogProminentButton.Cancel,
                                             CustomDialogIcons.Warning) == CustomDialogResults.Cancel)
                                {
                                    RaisePropertyChangedEvent("IsAssignmentFailure");
                                    return;
                                }
                            }
                        }
                        var assignmentType = LinkAssignmentType.No;
                        // T-tap handling here also requires a product type that supports T-tap,
                        // and the saved assignment type is restored after the loop.
                        if (GulliverConfiguration.Instance.ProductType.IsTTapSupported() && SelectedLinkModelView.RequiresTTapLink)
                        {
                            assignmentType = TLinkModelView.LinkAssignmentType;
                            TLinkModelView.SetLinkAssignmentType(LinkAssignmentType.No);
                            TLinkModelView.SetLinkAssignmentStartIndex((short)SelectedLinkModelView.RootTLinkModelView.TLinkNodeModelViewCollection.Count);

                            //Mapping it unassigned items list for to appropriately compute value for Node Id
                            assignableDevices = assignableDevices.OrderBy(device => device.LinkAssignedItemType).OrderBy(device => device.AreaModelView.Index).ToList();
                        }
                        // In assign mode, each device goes through the full compatibility path; in
                        // unassign mode, each is removed together with its siblings.
                        foreach (var device in assignableDevices)
                        {
                            if (isThereAnyDeviceWhichIsUnAssigned)
                            {
                                if (!device.IsClearConnectAHVACDevice)
                                {
                                    AssignDeviceToSelectedLinkIfCompatible(device, ref errorsWhileAssignment);
                                }
                            }
                            else
                            {
                                UnassignDeviceFromLink(device);
                            }
                        }

                        smartLamps.ForEach(sl =>
                        {
                            if (isThereAnyDeviceWhichIsUnAssigned)
                            {
                                // A lamp on another link is taken off it first, because
                                // AssignSmartLampOnLink only assigns link nodes that are free.
                                if (sl.LinkNodeModelView.LinkAssignedTo != null && sl.LinkNodeModelView.LinkAssignedTo != (SelectedLinkModelView))
                                {
                                    sl.LinkNodeModelView.LinkAssignedTo.UnassignLinkNode(sl.LinkNodeModelView);
                                }

                                AssignSmartLampOnLink(sl.LinkNodeModelView, errorsWhileAssignment);
                            }
                            else
                            {
                                sl.LinkNodeModelView.LinkAssignedTo.UnassignLinkNode(sl.LinkNodeModelView);
                            }
                        }
                    );
                        ShowErrorMessages(ref errorsWhileAssignment);
                        if (GulliverConfiguration.Instance.ProductType.IsTTapSupported() && SelectedLinkModelView.RequiresTTapLink)
                        {
                            TLinkModelView.SetLinkAssignmentType(assignmentType);
                        }
                    }
                }
                else if (parameter is SmartLampModelView)
                {
                    // An assigned lamp is removed, after a continue/cancel prompt when it is
                    // activated; a free lamp is assigned and any error is shown.
                    var lamp = (SmartLampModelView)parameter;
                    var linkNodeToUnassign = lamp.LinkNodeModelView;
                    if (linkNodeToUnassign.LinkAssignedTo != null)
                    {
                        if (!lamp.IsActivated || MessageDialogService.ShowContinueCancel(ViewModelBase.languageManager.GetString(I18NStringKey.QuantumResi_common_BUT_MOD_6406),
                                         ViewModelBase.languageManager.GetString(I18NStringKey.CommonWpfControls_MessageDialogService_ButtonLabel_Continue), CustomDialogProminentButton.Cancel,
                                         CustomDialogIcons.Warning) == CustomDialogResults.Continue)
                        {
                            linkNodeToUnassign.LinkAssignedTo.UnassignLinkNode(linkNodeToUnassign);
                        }
                        else
                        {
                            RaisePropertyChangedEvent("IsAssignmentFailure");
                        }
                    }
                    else
                    {
                        AssignSmartLampOnLink(linkNodeToUnassign, errorsWhileAssignment);
                        ShowErrorMessages(ref errorsWhileAssignment);
                    }
                }

                if (selectedLinkModelView.LinkType.IsPowerPanelLink() && containsEmergencySwitchLeg)
                {
                    UICommunicationEventArgs args = new UICommunicationEventArgs(QuantumResiUICommunicationType.EmergencyLoadAssignedOnDevice);
                    EventMessenger.PublishUICommunicationEvent(args);
                }
            }

        }

        /// <summary>
        /// Assigns only a link node that is on no link; a node already on a link is left alone.
        /// Rule failures are recorded once per code and flag a failure.
        /// </summary>
        private void AssignSmartLampOnLink(LinkNodeModelView linkNodeToAssign, List<PreValidationException> listOfErrors)
        {
            try
            {
                if (linkNodeToAssign.LinkAssignedTo == null)
                {
                    SelectedLinkModelView.AssignLinkNode(linkNodeToAssign);
                }
            }
            catch (PreValidationException ex)
            {
                if (!listOfErrors.Any(exception => exception.BusinessRulesErrorCodeEnum == ex.BusinessRulesErrorCodeEnum))
                {
                    listOfErrors.Add(ex);
                }
                IsAssignmentFailure = true;
            }
        }
        /// <summary>
        /// Joins all collected messages, one per line, into a single error dialog and then empties
        /// the list, so later calls with the same list start clean. Example: two errors give the
        /// first message, a line break, then the second message; an empty list shows nothing.
        /// </summary>
        private void ShowErrorMessages(ref List<PreValidationException> errorsWhileAssignment)
        {
            if (errorsWhileAssignment.Any())
            {
                StringBuilder aggregatedMessage = new StringBuilder();
                foreach (PreValidationException preValidationException in errorsWhileAssignment)
                {
                    if (aggregatedMessage.Length > 0)
                    {
                        aggregatedMessage.AppendLine();
                    }
                    aggregatedMessage.Append(preValidationException.Message);
                }

                MessageDialogService.ShowError(aggregatedMessage.ToString(), false, null);
                errorsWhileAssignment.Clear();
            }
        }

        // For Ethernet devices
        private void AssignUnassignEthernetDevcies(DomainObjectModelViewBase parameter)
        {
            // A device toggles between its Ethernet node and none, and assigning it needs a
            // selected Ethernet node. For an area, a false result from
            // AreAllDeviceUnderAreaAssigned assigns every filtered device and stops at the first
            // rule failure, while true or null unassigns them all.
            var selectedEthernet = SelectedModelView as EthernetModelView;
            var deviceModelViewBase = parameter as DeviceModelViewBase;
            if (deviceModelViewBase != null)
            {
                if (EthernetModelView.IsAssignedOnEthernet(deviceModelViewBase))
                {
                    EthernetModelView.UnassignEthernetDevice(deviceModelViewBase);
                }
                else
                {
                    if (selectedEthernet != null)
                    {
                        try
                        {
                            selectedEthernet.AssignEthernetDevice(deviceModelViewBase);
                        }
                        catch (PreValidationException bre)
                        {
                            MessageDialogService.ShowError(bre.Message, false, null);
                            IsAssignmentFailure = true;
                        }
                    }
                }
            }
            else
            {
                var areaModelView = parameter as AreaModelView;
                if (areaModelView != null)
                {
                    bool? areAllItemsAssigmed =
                        EthernetAssignableDeviceFilterHelper.AreAllDeviceUnderAreaAssigned(areaModelView, selectedEthernet, AreAssignedItemsShown);
                    if (areAllItemsAssigmed == false)
                    {
                        if (selectedEthernet != null)
                        {
                            foreach (DeviceModelViewBase device in areaModelView.AllAssignableOnCommunicationLink)
                            {
                                if (EthernetAssignableDeviceFilterHelper.DoesDeviceFilter(device, AreAssignedItemsShown))
                                {
                                    try
                                    {
                                        selectedEthernet.AssignEthernetDevice(device);
                                    }
                                    catch (PreValidationException bre)
                                    {
                                        MessageDialogService.ShowError(bre.Message, false, null);
                                        IsAssignmentFailure = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        foreach (DeviceModelViewBase device in areaModelView.AllAssignableOnCommunicationLink)
                        {
                            if (EthernetAssignableDeviceFilterHelper.DoesDeviceFilter(device, AreAssignedItemsShown))
                            {
                                EthernetModelView.UnassignEthernetDevice(device);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Asks a yes/no question. No re-raises IsAssignmentFailure and returns false; any other
        /// answer returns true.
        /// </summary>
        private bool CanProceed(I18NStringKey stringKey)
        {
            var result = true;
            if (MessageDialogService.ShowYesNo(VisualIdManager.GetManager().GetString(stringKey), CustomDialogIcons.Question) == CustomDialogResults.No)
            {
                RaisePropertyChangedEvent("IsAssignmentFailure");
                result = false;
            }
            return result;
        }

        #endregion

        #region Assign Zone

        /// <summary>
        /// The view-assignment command is always enabled.
        /// </summary>
        private bool CanExecuteViewAssignment(object parameter)
        {
            return true;
        }
        
        /// <summary>
        /// Command entry point for a single zone assignment, so rule failures are shown directly.
        /// </summary>
        protected virtual void AssignZone(object parameter)
        {
            AssignZone(parameter, AssignmentType.UnFilteredAssignment);
        }   

        /// <summary>
        /// Puts SelectedZone on the placeholder's zone control. Replacing a different zone asks
        /// first, and No ends without any change. The controls the old zone occupied are
        /// remembered: on a rule failure, the control is cleared and the old zone returns to any of
        /// those controls that became empty, and the exception then reaches the outer handler.
        /// AssignMoveLoadSet is published in every case, including early returns.
        /// </summary>
        private void AssignZone(object parameter, AssignmentType assignmentType)
        {
            var bayAssignmentMV = parameter as ZoneControlUIPlaceHolder;
            try
            {
                if (bayAssignmentMV != null &&
                    SelectedZone != null)
                {
                    var zoneControlMV = bayAssignmentMV.ZoneControlUIModelView;
                    if (zoneControlMV != null && zoneControlMV.AssignedZone != SelectedZone && zoneControlMV.AssignedZone != null)
                    {
                        if (MessageDialogService.ShowYesNo(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.QuantumResi_todo_LinkAssignment_20180207_1311_693439), CustomDialogIcons.Question) == CustomDialogResults.No)
                        {
                            return;
                        }
                    }

                    if (zoneControlMV != null && zoneControlMV.AssignedZone != SelectedZone)
                    {
                        ZoneModelView tempZone = zoneControlMV.AssignedZone;
                        List<ZoneControlUIModelView> parentZoneControl = null;
                        if (tempZone != null)
                        {
                            parentZoneControl = tempZone.AssociatedZoneControlUIModelViewCollection.ToList();
                        }

                        try
                        {
                            zoneControlMV.AssignZone(SelectedZone);
                            RefreshSuccessfulAssignment(SelectedZone);
                            SelectedZone = null;
                            RaiseCanExecuteZoneCommands();
                        }
                        catch (PreValidationException)
                        {
                            zoneControlMV.UnassignZone(false);
                            if (tempZone != null)
                            {
                                foreach (ZoneControlUIModelView zc in parentZoneControl)
                                {
                                    if (zc.AssignedZone == null)
                                    {
                                        zc.AssignZone(tempZone);
                                    }
                                }
                            }
                            throw;
                        }
                    }
                }
            }
            catch (PreValidationException ex)
            {
                // In filtered multi-zone runs, failures are only counted, so one summary appears
                // instead of a dialog per zone.
                if(assignmentType != AssignmentType.FilteredMultipleAssignment)
                {
                    MessageDialogService.ShowError(ex.Message, false, null);
                }
                else
                {
                    areAllObjectsAssigned = false;
                }
                
            }
            finally
            {
                UICommunicationEventArgs args = new UICommunicationEventArgs(QuantumResiUICommunicationType.AssignMoveLoadSet);
                EventMessenger.PublishUICommunicationEvent(args);
            }
        }

        /// <summary>
        /// Clears the zone from the placeholder's control, reports the removed zone, drops the
        /// control from the clipboard, and refreshes the unassign command and filters. The zone is
        /// read before unassigning so the event can carry it.
        /// </summary>
        private void UnassignZone(object parameter)
        {
            if (parameter != null)
            {
                var bayAssignmentMV = parameter as ZoneControlUIPlaceHolder;
                if (bayAssignmentMV != null)
                {
                    var zoneControlMV = bayAssignmentMV.ZoneControlUIModelView;
                    if (zoneControlMV != null)
                    {
                        ZoneModelView zone = zoneControlMV.AssignedZone;
                        zoneControlMV.UnassignZone(false);
                        FireSuccessfulUnassignmentEvent(zone);

                        ApplicationViewModel.ClearClipboardForObject(zoneControlMV);

                        RaiseCanExecuteZoneCommands();
                        FireFilterChangedEvent(bayAssignmentMV.ZoneControlUIModelView.AssignedZone != null);
                        FireFilterChangedEvent(bayAssignmentMV.ZoneControlUIModelView);
                    }
                }
            }
        }

        /// <summary>
        /// Enabled only when the selected placeholder's control holds a zone.
        /// </summary>
        private bool CanExecuteUassignZone(object parameter)
        {
            var result = false;
            if (SelectedZoneControlUIPlaceHolder != null && SelectedZoneControlUIPlaceHolder.ZoneControlUIModelView != null && SelectedZoneControlUIPlaceHolder.ZoneControlUIModelView.AssignedZone != null)
            {
                result = true;
            }
            return result;
        }

        private void RaiseCanExecuteZoneCommands()
        {
            RaiseCanExecuteChanged(UnassignZoneCommand);
        }
        
        /// <summary>
        /// Closes the popup registered as AssignmentView; derived screens can override this.
        /// </summary>
        protected virtual void CloseAssignmentView()
        {
            ClosePopupView("AssignmentView");
        }

        /// <summary>
        /// Enter asks for confirmation and, on Yes, sets SubnetAddress from the parameter; that
        /// setter asks again through TryUpdatingSubnetMask. A parameter that is not a ushort
        /// becomes null. The binding is refreshed in every case, so a declined edit shows the
        /// stored address again.
        /// </summary>
        protected override void EnterKeyPressed(object parameter)
        {
            var confirmationtext = SelectedLinkModelView.LinkType.IsMyRoomRFLink() ? VisualIdManager.GetManager().GetString(I18NStringKey.QuantumResi_common_todo_LinkAssignment_20170705_1018_418394159) : VisualIdManager.GetManager().GetString(I18NStringKey.QuantumResi_common_todo_LinkAssignment_ChangeSubnetAddressConfirmation);
            var result = MessageDialogService.ShowYesNo(confirmationtext, CustomDialogIcons.Question);
            
            if (result == CustomDialogResults.Yes)
            {
                this.SubnetAddress = parameter as ushort?; 
            }
            RaisePropertyChangedEventAsync("SubnetAddress", DispatcherPriority.Background);
        }
        #endregion
        
        #region Bound Properties

        public ICommand AssignUnAssignItemFromLinkCommand { get; private set; }
        public ICommand ChangeLinkTypeCommand { get; private set; }
        public ICommand NavigateToLinkCommand { get; private set; }
        public ICommand DisplayLinkTypesCommand { get; private set; }
        public ICommand AssignUnassignEthernetDevicesCommand { get; private set; }
        public ICommand ExpandAllCommand { get; private set; }
        public ICommand CollapseAllCommand { get; private set; }
        public ICommand OpenAssignmentViewCommand { get; private set; }
        public ICommand AssignZoneCommand { get; private set; }
        public ICommand UnassignZoneCommand { get; private set; }
        public ICommand RemoveLoadCommand { get; private set; }
        public ICommand OutputGridModifiedCommand { get; private set; }

        #endregion
		
		/// <summary>
		/// Reading the source marks the root area expanded for this context before returning its
		/// child areas.
		/// </summary>
		public override System.Collections.ICollection SourceCollection
        {
            get
            {
                ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView.IsExpanded[UIContext] = true;
                return ApplicationViewModel.Instance.SelectedRootAreaParentModelView.AreaModelViewCollection;
            }
        }

        /// <summary>
        /// Replaces the sequencer used for any later background work; work already scheduled is not
        /// moved.
        /// </summary>
        public void OverrideWorkSequencer(IWorkSequencer workSequencer)
        {
            this.sequencer = workSequencer;
        }
    }
    
}
