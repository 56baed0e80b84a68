using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using System.Windows.Threading;
using DragDropHoverType = Belridor.Gulliver.UIFramework.WpfCore.DragDropFramework.DragDropHoverType;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public class LinkAssignedItemsGridViewModel : ViewModelBase
    {
        public LinkAssignedItemsGridViewModel() { }

        /// <summary>
        /// Wires every incoming message to its handler. The four drag-drop subscriptions are told
        /// apart only by their DragDropCommunicationType key. The filters drop object selections
        /// outside the LinkAssignment context, power-supply additions outside the
        /// LinkAssignmentPowerSupplyView context, and device assignments whose payload is not a
        /// DeviceModelViewBase.
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            base.SubscribeToEvent<DragDropEvent, DragDropEventArgs, DragDropCommunicationType>(OnLinkItemDragDrop, DragDropCommunicationType.LinkedDeviceDragDrop);
            base.SubscribeToEvent<DragDropEvent, DragDropEventArgs, DragDropCommunicationType>(OnPowerGroupDragDrop, DragDropCommunicationType.LinkPowerGroupDragDrop);
            base.SubscribeToEvent<DragDropEvent, DragDropEventArgs, DragDropCommunicationType>(DragDropInProgressChanged, DragDropCommunicationType.DragInProgress);
            base.SubscribeToEvent<DragDropEvent, DragDropEventArgs, DragDropCommunicationType>(DraggedItemChanged, DragDropCommunicationType.SelectedDraggedItem);
            base.SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(this.OnObjectSelected, args => args.UIContext == QuantumResiUIContext.LinkAssignment);
            base.SubscribeToUICommunicationEvent<UICommunicationEvent>(OnDeviceCollectionChanged, QuantumResiUICommunicationType.DeviceCollectionsOnLinkChanged);
            base.SubscribeToUICommunicationEvent<UICommunicationEvent>(OnPowerSupplyAdded, QuantumResiUICommunicationType.NewPowerSupplyAdded, (args) => args.UIContext == QuantumResiUIContext.LinkAssignmentPowerSupplyView);
            base.SubscribeToUICommunicationEvent<UICommunicationEvent>(OnDeviceAssignedToLink, QuantumResiUICommunicationType.DeviceAssignedOnLink, (args) => args.Data is DeviceModelViewBase);
            base.SubscribeToUICommunicationEvent<UICommunicationEvent>(UpdateCollectionWhenDevicePasted, QuantumResiUICommunicationType.PasteDeviceCompleted);
        }

        /// <summary>
        /// Reloads the groups after a paste, but only if at least one pasted device is already on
        /// the link. The payload is either a whole device group, where any assigned member triggers
        /// the reload, or a single device. Nothing happens when no link is selected or the link
        /// RequiresTTapLink, which matches the guard inside the load itself.
        /// </summary>
        private void UpdateCollectionWhenDevicePasted(UICommunicationEventArgs args)
        {
            if (this.selectedLinkModelView != null && !this.selectedLinkModelView.RequiresTTapLink)
            {
                DeviceGroupModelViewBase deviceList = args.Data as DeviceGroupModelViewBase;
                if (deviceList != null)
                {
                    if (deviceList.LinkAssignableDeviceModelViewCollection.Any(device => device.IsAssignedToLink))
                    {
                        LoadPowerSupplyOutputAndDevicesOnSelectedLink();
                    }
                }
                else
                {
                    DeviceModelViewBase device = args.Data as DeviceModelViewBase;
                    if (device != null && device.IsAssignedToLink)
                    {
                        LoadPowerSupplyOutputAndDevicesOnSelectedLink();
                    }
                }
            }
        }

        /// <summary>
        /// Marks a newly assigned device so the view can show it. A power-supplying device is
        /// highlighted as its whole group without scrolling. Any other device first has its supply
        /// expanded in the tree and is then marked as the dropped device with scrolling enabled.
        /// Both markers are set at Background dispatcher priority, so they run after queued
        /// higher-priority work such as binding and rendering, when the group list already holds
        /// the new device.
        /// </summary>
        private void OnDeviceAssignedToLink(UICommunicationEventArgs args)
        {
            if (this.selectedLinkModelView != null && !this.selectedLinkModelView.RequiresTTapLink)
            {
                this.LastAddedDeviceOnLink = (ILinkAssignableModelView)args.Data;
                if (this.LastAddedDeviceOnLink != null)
                {
                    DeviceModelViewBase asDevice = this.LastAddedDeviceOnLink as DeviceModelViewBase;
                    if (asDevice != null && IsPowerSupplyNode(asDevice))
                    {
                        this.EnableBringIntoView = false;
                        Dispatcher.BeginInvoke(new DispatcherOperationCallback(param =>
                        {
                            // A device sits in at most one group because the load consumes each
                            // list index once. SingleOrDefault therefore yields that group, or
                            // null when the device was left out, for example a panel supply at
                            // Position above 1.
                            this.DroppedPowerGroup = this.DevicesOnLink.Values.SingleOrDefault(p => p.Contains(this.LastAddedDeviceOnLink));
                            return null;
                        }), DispatcherPriority.Background, new object[1]);
                        return;
                    }
                }

                // Expanding the supply that powers the device opens its branch in the
                // assigned-items tree, so the device's row exists before the view tries to scroll
                // to it.
                if (this.LastAddedDeviceOnLink.PowerSupplyOutputAssignedTo != null)
                {
                    this.LastAddedDeviceOnLink.PowerSupplyOutputAssignedTo.PowerSupplyDevice.IsExpanded[QuantumResiUIContext.LinkAssignedItemTree] = true;
                }

                // This is the only path that sets EnableBringIntoView to true. The drag-drop,
                // unassign and unpower handlers all set it to false, so the view scrolls only to
                // devices that arrive through link assignment.
                this.EnableBringIntoView = true;
                Dispatcher.BeginInvoke(new DispatcherOperationCallback(param =>
                {
                    this.DroppedPowerDrawingDevice = this.LastAddedDeviceOnLink;
                    return null;
                }), DispatcherPriority.Background, new object[1]);
            }
        }

        /// <summary>
        /// Only UnassignDevice, UnassignStandaloneDevice and UnAssignDeviceFromPowerSupply have
        /// CanExecute predicates. The other commands are always enabled and check their parameter
        /// inside the handler.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            DevicePropertyModifiedCommand = new DelegateCommand<DataGridCellArgs>(this.DevicePropertyModified);
            UnassignDeviceCommand = new DelegateCommand<object>(this.UnassignDevice, CanUnassignDevice);
            UnassignEthernetDeviceCommand = new DelegateCommand<object>(this.UnassignEthernetDevice);
            UnassignStandaloneDeviceCommand = new DelegateCommand<object>(this.UnassignStandaloneDevice, CanUnassignStandaloneDevice);
            // Runs the same handler as UnassignStandaloneDeviceCommand but has no CanExecute
            // predicate, so it stays enabled even when nothing is selected.
            UnassignStandalonePowerSupplyingDeviceCommand = new DelegateCommand<object>(this.UnassignStandaloneDevice);
            AddPowerSupplyCommand = new DelegateCommand<ModelViewBase>(this.AddPowerSupply);
            UpdateSelectedItemCommand = new DelegateCommand<object>(this.UpdateSelectedItem);
            UnAssignDeviceFromPowerSupplyCommand = new DelegateCommand<object>(this.UnpowerStandaloneDevice, CanUnpowerStandaloneDevice);
            ExpandAllCommand = new DelegateCommand<object>(this.ToggleExpandAllState);
            CollapseAllCommand = new DelegateCommand<object>(this.ToggleCollapseAllState);
            CustomSortingCommand = new DelegateCommand<DataGridCustomSortCellArgs>(CustomSort);
        }

        /// <summary>
        /// Enabled whenever a row is selected. The SelectedItem setter and UpdateSelectedItem both
        /// call RaiseCanExecuteChangedForContextMenuCommands, so the menu state follows the
        /// selection.
        /// </summary>
        private bool CanUnassignStandaloneDevice(object parameter)
        {
            return this.selectedItem != null;
        }

        private bool CanUnpowerStandaloneDevice(object parameter)
        {
            return this.selectedItem != null;
        }

        /// <summary>
        /// A plain property with no change notification. The view reads it when
        /// DroppedPowerDrawingDevice or DroppedPowerGroup changes, so it has to be set before those
        /// markers are assigned.
        /// </summary>
        public bool EnableBringIntoView { get; set; }

        /// <summary>
        /// Holds the device whose assignment OnDeviceAssignedToLink last reported. Every
        /// user-initiated move or unassign clears it, so a stale value is never used as a scroll
        /// target.
        /// </summary>
        public ILinkAssignableModelView LastAddedDeviceOnLink { get; set; }
        private ObservableCollection<ModelViewBase> powerSupplyOutputandDevicesOnLink;
        /// <summary>
        /// Creates an empty collection the first time it is read, so bindings never see null. The
        /// setter replaces the whole collection and raises notification. MoveDevice reads the
        /// backing field directly to find an output row's position.
        /// </summary>
        public ObservableCollection<ModelViewBase> PowerSupplyOutputandDevicesOnLink
        {
            get
            {
                if (this.powerSupplyOutputandDevicesOnLink == null)
                {
                    this.powerSupplyOutputandDevicesOnLink = new ObservableCollection<ModelViewBase>();
                }
                return this.powerSupplyOutputandDevicesOnLink;
            }
            set
            {
                this.powerSupplyOutputandDevicesOnLink = value;
                RaisePropertyChangedEvent("PowerSupplyOutputandDevicesOnLink");
            }
        }

        private LinkNodeModelView selectedModelView;
        private LinkModelView selectedLinkModelView;
        /// <summary>
        /// Hex-formatted address choices for PowerPanel and SpecificPanelLightLevel links. An empty
        /// collection means the choices are not built yet, so clearing it forces a rebuild on the
        /// next read of PowerPanelAddressCollection.
        /// </summary>
        private ObservableCollection<string> powerPanelAddressCollection = new ObservableCollection<string>();
        /// <summary>
        /// Numeric address choices, starting at 1, for power-panel, DBI and DALI link types. Like
        /// the hex list, it is empty until first read and is cleared whenever the selected node,
        /// the link or the node's LinkType changes.
        /// </summary>
        private ICollection<uint> addressCollection = new List<uint>();
        /// <summary>
        /// Maps a running group number (0, 1, 2, …) to the devices shown in that group. Each load
        /// builds a new dictionary instead of editing this one, so bindings rebind to a fresh
        /// instance.
        /// </summary>
        private ObservableDictionary<int, List<ILinkAssignableModelView>> devicesOnLink;

        /// <summary>
        /// Null until the first load has run on a link that does not RequireTTapLink.
        /// </summary>
        public ObservableDictionary<int, List<ILinkAssignableModelView>> DevicesOnLink
        {
            get
            {
                return devicesOnLink;
            }
        }

        /// <summary>
        /// Groups the link's filtered devices in link order. Example: for [supply A, D1 powered by
        /// A, D2 unpowered in area X, D3 unpowered in area X, D4 unpowered in area Y, supply B],
        /// the result is 0:[A], 1:[D2, D3], 2:[D4], 3:[B]. D1 gets no top-level group because it
        /// has a PowerSupplyOutputAssignedTo and appears under its supply instead.
        /// </summary>
        private void LoadPowerSupplyOutputAndDevicesOnSelectedLink()
        {
            // On links that RequireTTapLink nothing is rebuilt, and DevicesOnLink keeps whatever
            // it held before.
            if (this.selectedLinkModelView != null && !this.selectedLinkModelView.RequiresTTapLink)
            {
                ObservableCollection<ILinkAssignableModelView> linkAssignedDevices = this.SelectedLinkModelView.FilteredDeviceOnLink;
                devicesOnLink = new ObservableDictionary<int, List<ILinkAssignableModelView>>();
                int index = 0;
                ILinkAssignableModelView device = null;
                for (int i = 0; i < linkAssignedDevices.Count; i++)
                {
                    device = linkAssignedDevices[i];
                    DeviceModelViewBase deviceModelView = device as DeviceModelViewBase;
                    if (deviceModelView != null)
                    {
                        // Power-supplying devices, as defined by IsPowerSupplyNode, each become a
                        // one-item group. The one-item shape is what OnLinkItemDragDrop later
                        // expands on hover.
                        if (IsPowerSupplyNode(deviceModelView))
                        {
                            EnclosureModelView parentEnclosureModelView = device.ParentModelView as EnclosureModelView;
                            // A GlareReductionUltraShadeController on a generic panel is listed
                            // only when it owns a link node whose link already has assigned device
                            // nodes. Otherwise it is left out of the grid.
                            if (deviceModelView.EnclosureDeviceInfo != null && parentEnclosureModelView.IsGenericPanel && deviceModelView.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.GlareReductionUltraShadeController)
                            {
                                LinkNodeModelView linkNodeModelView = deviceModelView.LinkNodeModelViewCollection.FirstOrDefault(linkNodeView => linkNodeView.IsLinkOwner);
                                if (linkNodeModelView !=null && linkNodeModelView.LinkAssignedTo.AssignedDeviceNodes.Count > 0)
                                {
                                    List<ILinkAssignableModelView> deviceList = new List<ILinkAssignableModelView>();
                                    deviceList.Add(deviceModelView);
                                    devicesOnLink.Add(index++, deviceList);
                                }
                            }
                            else
                            {
                                bool isSPGenericPanel = parentEnclosureModelView != null && parentEnclosureModelView.IsGenericPanel && parentEnclosureModelView.PanelType == PanelType.PowerSupply;
                                // Inside GP panels and generic power-supply panels, only the
                                // supply at Position 0 or 1 gets a group, so a panel with several
                                // supplies adds one entry. The EnclosureDeviceModelView cast is
                                // reached only for such panels, because the earlier conditions
                                // short-circuit for every other device.
                                if (parentEnclosureModelView == null || !(parentEnclosureModelView.IsGPPanel || isSPGenericPanel) || ((EnclosureDeviceModelView)device).Position <= 1)
                                {
                                    List<ILinkAssignableModelView> deviceList = new List<ILinkAssignableModelView>();
                                    deviceList.Add(deviceModelView);
                                    devicesOnLink.Add(index++, deviceList);
                                }
                            }
                        }
                        else if (deviceModelView.PowerSupplyOutputAssignedTo == null)
                        {
                            // An unpowered, non-supplying device starts a new group, and the loop
                            // below extends that group.
                            List<ILinkAssignableModelView> deviceList = new List<ILinkAssignableModelView>();
                            deviceList.Add(deviceModelView);
                            int deviceCount = i + 1;

                            // Removing the listener before adding it keeps repeated loads from
                            // stacking handlers on the same device. Only the device that starts
                            // each unpowered group is watched; devices absorbed below are not.
                            RemovePropertyChangeListener(device, device_PropertyChanged);
                            AddPropertyChangeListener(device, device_PropertyChanged);

                            // The group stops growing at the end of the list, or at the first
                            // device that itself supplies power on this link.
                            while (deviceCount < linkAssignedDevices.Count && linkAssignedDevices[deviceCount].GetAssociatedPowerSupplyOutputModelViewCollection(SelectedLinkModelView).Count == 0)
                            {
                                DeviceModelViewBase nextDevice = linkAssignedDevices[deviceCount] as DeviceModelViewBase;
                                // A following device joins only if it is an unpowered non-supply
                                // in the same area as the group's last member. The first device
                                // that fails this check ends the group and is handled on its own
                                // by the outer loop.
                                if (nextDevice != null && !IsPowerSupplyNode(nextDevice) && nextDevice.PowerSupplyOutputAssignedTo == null && linkAssignedDevices[deviceCount].AreaModelView.Equals(deviceList[deviceList.Count - 1].AreaModelView))
                                {
                                    // Moving i forward here makes the outer for loop skip devices
                                    // already absorbed into this group.
                                    i = i + 1;
                                    device = linkAssignedDevices[i];
                                    deviceList.Add(device);
                                    deviceCount = i + 1;
                                }
                                else
                                {
                                    break;
                                }
                            }

                            devicesOnLink.Add(index++, deviceList);
                        }
                    }
                }

                OnPropertyChanged("DevicesOnLink");
            }
        }

        /// <summary>
        /// Rebuilds the groups only when an EnclosureDeviceModelView loses its power supply,
        /// because the device then rejoins the unpowered groups. A new assignment does not trigger
        /// a reload here.
        /// </summary>
        private void device_PropertyChanged(PropertyChangeEventArgs eventArgs)
        {
            if (eventArgs.Value.PropertyName == "PowerSupplyOutputAssignedTo")
            {
                EnclosureDeviceModelView device = eventArgs.Sender as EnclosureDeviceModelView;
                if (device != null && device.PowerSupplyOutputAssignedTo == null)
                {
                    LoadPowerSupplyOutputAndDevicesOnSelectedLink();
                }
            }
        }

        /// <summary>
        /// Decides whether LinkModelView comes from the selected link itself or from the selected
        /// node's LinkAssignedTo. It is true only for the qualifying product types, with a link
        /// selected whose LinkType is not the kind IsMyRoomRFLink tests for.
        /// </summary>
        public bool IsHierarchicalLinkAssignmentSupported
        {
            get { return GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct() && SelectedLinkModelView != null && !SelectedLinkModelView.LinkType.IsMyRoomRFLink(); }
        }
        public ICommand UnassignDeviceCommand { get; private set; }
        public ICommand UnassignEthernetDeviceCommand { get; set; }
        public ICommand UnassignStandaloneDeviceCommand { get; private set; }
        public ICommand UnassignStandalonePowerSupplyingDeviceCommand { get; private set; }
        public ICommand DevicePropertyModifiedCommand { get; private set; }
        public ICommand AddPowerSupplyCommand { get; private set; }
        public ICommand UpdateSelectedItemCommand { get; private set; }
        public ICommand ExpandAllCommand { get; private set; }
        public ICommand CollapseAllCommand { get; private set; }
        public ICommand UnAssignDeviceFromPowerSupplyCommand { get; private set; }
        public ICommand CustomSortingCommand { get; private set; }
        /// <summary>
        /// Filled lazily on the first read. For a link type outside the list in
        /// FillAddressCollectionForPowerPanelsAndDbiLinkType it stays empty, so the fill runs again
        /// on every read and leaves it empty again.
        /// </summary>
        public ICollection<uint> Addresses
        {
            get
            {
                if (this.addressCollection.Count == 0)
                {
                    FillAddressCollectionForPowerPanelsAndDbiLinkType();
                }
                return this.addressCollection;
            }
        }
        /// <summary>
        /// Changing the node moves the LinkType listener to the new node. It then clears both
        /// address caches and raises notification, so bound address pickers read again and refill
        /// for the new node's link.
        /// </summary>
        public LinkNodeModelView SelectedModelView
        {
            get { return this.selectedModelView; }
            private set
            {
                if (this.selectedModelView != value)
                {
                    if (this.selectedModelView != null)
                    {
                        RemovePropertyChangeListener(this.selectedModelView, SelectedModelView_PropertyChanged);
                    }

                    this.selectedModelView = value;

                    if (this.selectedModelView != null)
                    {
                        AddPropertyChangeListener(this.selectedModelView, SelectedModelView_PropertyChanged);
                    }

                    RaisePropertyChangedEvent("SelectedModelView");
                    this.powerPanelAddressCollection.Clear();
                    RaisePropertyChangedEvent("PowerPanelAddressCollection");
                    this.addressCollection.Clear();
                    RaisePropertyChangedEvent("Addresses");
                }
            }
        }

        /// <summary>
        /// A node that changes LinkType may now belong to a different link. The address caches are
        /// cleared, and for the qualifying product types the node's current link is selected and
        /// the grid reloaded.
        /// </summary>
        private void SelectedModelView_PropertyChanged(PropertyChangeEventArgs e)
        {
            if (e.Value.PropertyName == "LinkType")
            {
                this.powerPanelAddressCollection.Clear();
                this.addressCollection.Clear();
                RaisePropertyChangedEvent("Addresses");
                if (GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct())
                {
                    SetLinkModelViewAndLoadView(SelectedModelView.LinkAssignedTo);
                }
            }
        }

        private EthernetModelView selectedEthernetModelView;

        /// <summary>
        /// Besides tracking the selected Ethernet object, a non-null value is what lets CustomSort
        /// install a comparer. Selecting a link or link node sets it back to null.
        /// </summary>
        public EthernetModelView SelectedEthernetModelView
        {
            get { return this.selectedEthernetModelView; }
            set
            {
                if (this.selectedEthernetModelView != value)
                {
                    this.selectedEthernetModelView = value;
                    RaisePropertyChangedEvent("SelectedEthernetModelView");
                }
            }
        }
        /// <summary>
        /// A new link selects its owner node whose LinkType matches the link's. That assignment
        /// runs the SelectedModelView setter, which also clears the address caches. If no owner
        /// node matches, SelectedModelView becomes null. Setting the link to null leaves
        /// SelectedModelView unchanged.
        /// </summary>
        public LinkModelView SelectedLinkModelView
        {
            get { return this.selectedLinkModelView; }
            private set
            {
                if (this.selectedLinkModelView != value)
                {
                    if (this.selectedLinkModelView != null)
                    {
                        RemovePropertyChangeListener(this.selectedLinkModelView, SelectedLinkModelView_PropertyChanged);
                    }

                    this.selectedLinkModelView = value;

                    if (this.selectedLinkModelView != null)
                    {
                        AddPropertyChangeListener(this.selectedLinkModelView, SelectedLinkModelView_PropertyChanged);
                        //Select link owner node by default
                        this.SelectedModelView = this.selectedLinkModelView.LinkNodeModelViewCollection.FirstOrDefault(ln => ln.LinkNodeInfo.IsLinkOwner && ln.LinkType == SelectedLinkModelView.LinkType);
                    }

                    RaisePropertyChangedEvent("SelectedLinkModelView");
                    RaisePropertyChangedEvent("IsHierarchicalLinkAssignmentSupported");
                    this.addressCollection.Clear();
                    RaisePropertyChangedEvent("Addresses");
                }
            }
        }

        /// <summary>
        /// A change in DeviceCountOnLink is republished as DeviceCollectionsOnLinkChanged. This
        /// class subscribes to that message too, so the reload reaches this grid through the
        /// messenger and also notifies other listeners. IsAnyPowerSupplyExceededLimit reloads
        /// directly.
        /// </summary>
        private void SelectedLinkModelView_PropertyChanged(PropertyChangeEventArgs e)
        {
            if (e.Value.PropertyName == "DeviceCountOnLink")
            {
                var communicationArgs = new UICommunicationEventArgs(QuantumResiUICommunicationType.DeviceCollectionsOnLinkChanged);
                EventMessenger.PublishUICommunicationEvent(communicationArgs);
            }

            if (e.Value.PropertyName == "IsAnyPowerSupplyExceededLimit")
            {
                //Whenever the link model view raises this property changed event,
                //the grid needs to be refreshed, so reload PowerSupplyOutputandDevicesOnLink
                LoadPowerSupplyOutputAndDevicesOnSelectedLink();
            }
        }

        private ModelViewBase selectedItem;

        /// <summary>
        /// The new item is flagged IsSelected in the LinkAssignedItemTree context before
        /// notification. Setting null only notifies. In both cases the selection-dependent commands
        /// re-query CanExecute.
        /// </summary>
        public ModelViewBase SelectedItem
        {
            get { return selectedItem; }
            set
            {
                if (this.selectedItem != value)
                {
                    this.selectedItem = value;
                    if (this.selectedItem != null)
                    {
                        this.selectedItem.IsSelected[QuantumResiUIContext.LinkAssignedItemTree] = true;
                    }
                    OnPropertyChanged("SelectedItem");
                    RaiseCanExecuteChangedForContextMenuCommands();
                }
            }
        }

        /// <summary>
        /// The single device being dragged. DraggedItemChanged keeps this and DraggedPowerGroup
        /// exclusive: at most one of them is non-null.
        /// </summary>
        private DeviceModelViewBase draggedPowerDrawingDevice;
        public DeviceModelViewBase DraggedPowerDrawingDevice
        {
            get { return draggedPowerDrawingDevice; }
            private set
            {
                if (this.draggedPowerDrawingDevice != value)
                {
                    this.draggedPowerDrawingDevice = value;
                    OnPropertyChanged("DraggedPowerDrawingDevice");
                }
            }
        }

        /// <summary>
        /// The whole power group being dragged, set when the drag payload is a device list instead
        /// of a single device.
        /// </summary>
        private IList<DeviceModelViewBase> draggedPowerGroup;
        public IList<DeviceModelViewBase> DraggedPowerGroup
        {
            get { return draggedPowerGroup; }
            private set
            {
                if (this.draggedPowerGroup != value)
                {
                    this.draggedPowerGroup = value;
                    OnPropertyChanged("DraggedPowerGroup");
                }
            }
        }

        /// <summary>
        /// The device to highlight after a drop or a new assignment. It is set even when the drop
        /// is then rejected.
        /// </summary>
        private ILinkAssignableModelView droppedPowerDrawingDevice;
        public ILinkAssignableModelView DroppedPowerDrawingDevice
        {
            get { return droppedPowerDrawingDevice; }
            private set
            {
                if (this.droppedPowerDrawingDevice != value)
                {
                    this.droppedPowerDrawingDevice = value;
                    OnPropertyChanged("DroppedPowerDrawingDevice");
                }
            }
        }

        /// <summary>
        /// The group to highlight after a power-group move, or after a new power-supplying device
        /// is assigned.
        /// </summary>
        private IList<ILinkAssignableModelView> droppedPowerGroup;
        public IList<ILinkAssignableModelView> DroppedPowerGroup
        {
            get { return droppedPowerGroup; }
            private set
            {
                if (this.droppedPowerGroup != value)
                {
                    this.droppedPowerGroup = value;
                    OnPropertyChanged("DroppedPowerGroup");
                }
            }
        }

        private bool dragDropInProgress;
        /// <summary>
        /// Starting a drag clears the previous drop markers, and ending a drag clears the drag
        /// markers. A drop result therefore stays visible until the next drag begins.
        /// </summary>
        public bool DragDropInProgress
        {
            get { return dragDropInProgress; }
            private set
            {
                if (dragDropInProgress != value)
                {
                    dragDropInProgress = value;
                    OnPropertyChanged("DragDropInProgress");
                    if (dragDropInProgress)
                    {
                        DroppedPowerDrawingDevice = null;
                        DroppedPowerGroup = null;
                    }
                    else
                    {
                        DraggedPowerDrawingDevice = null;
                        DraggedPowerGroup = null;
                    }
                }
            }
        }

        /// <summary>
        /// Only these two commands have CanExecute predicates that depend on selectedItem, so they
        /// are the only ones refreshed when the selection changes.
        /// </summary>
        private void RaiseCanExecuteChangedForContextMenuCommands()
        {
            DelegateCommand<object> command = UnAssignDeviceFromPowerSupplyCommand as DelegateCommand<object>;
            if (command != null)
            {
                command.RaiseCanExecuteChanged();
            }
            DelegateCommand<object> command5 = UnassignStandaloneDeviceCommand as DelegateCommand<object>;

            if (command5 != null)
            {
                command5.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Filled on first read by FillAddressCollection, which adds entries only for
        /// SpecificPanelLightLevel and PowerPanel links. For other link types it stays empty.
        /// </summary>
        public ObservableCollection<string> PowerPanelAddressCollection
        {
            get
            {
                if (this.powerPanelAddressCollection.Count == 0)
                {
                    FillAddressCollection();
                }
                return this.powerPanelAddressCollection;
            }
        }

        /// <summary>
        /// The link every reorder, unassign and address operation acts on. When hierarchical
        /// assignment is off, it requires SelectedModelView to be non-null.
        /// </summary>
        private LinkModelView LinkModelView
        {
            get
            {
                return IsHierarchicalLinkAssignmentSupported ? SelectedLinkModelView
                                                             : SelectedModelView.LinkAssignedTo;
            }
        }

        /// <summary>
        /// A single device payload becomes DraggedPowerDrawingDevice. Any other payload is tried as
        /// a device list, and a payload of another type leaves both markers null.
        /// </summary>
        private void DraggedItemChanged(DragDropEventArgs args)
        {
            DeviceModelViewBase draggedDevice = args.DragDropData.Data as DeviceModelViewBase;
            if (draggedDevice != null)
            {
                this.DraggedPowerDrawingDevice = draggedDevice;
                this.DraggedPowerGroup = null;
            }
            else
            {
                this.DraggedPowerGroup = args.DragDropData.Data as IList<DeviceModelViewBase>;
                this.DraggedPowerDrawingDevice = null;
            }
        }

        /// <summary>
        /// Only a bool payload changes the drag state. Any other payload is ignored.
        /// </summary>
        private void DragDropInProgressChanged(DragDropEventArgs args)
        {
            if (args.DragDropData.Data is bool)
            {
                this.DragDropInProgress = (bool)args.DragDropData.Data;
            }
        }

        /// <summary>
        /// Clears all four markers so no highlight carries over. It runs when the node selection
        /// changes, when the device collection changes, and after unpowering.
        /// </summary>
        private void ResetDragDropParameters()
        {
            this.DraggedPowerDrawingDevice = null;
            this.DraggedPowerGroup = null;
            this.DroppedPowerDrawingDevice = null;
            this.DroppedPowerGroup = null;
        }

        /// <summary>
        /// A hover over a one-item group, which is always a power-supplying device, expands that
        /// group so the user can drop a device under it. A real drop turns the target into a
        /// (device to insert after, supply output) pair for ReOrderDevices, and the groups are
        /// rebuilt afterwards.
        /// </summary>
        private void OnLinkItemDragDrop(DragDropEventArgs args)
        {
            this.EnableBringIntoView = false;
            this.LastAddedDeviceOnLink = null;
            if (args.DragDropData.EventType == DragDropHoverType.HoveredOverItem)
            {
                IList<ILinkAssignableModelView> hoveredItem = args.DragDropData.HoveredItem as IList<ILinkAssignableModelView>;
                if (hoveredItem != null && hoveredItem != null && hoveredItem.Count == 1)
                {
                    ((ModelViewBase)hoveredItem[0]).IsExpanded = new ContextualValue<bool>((NotifiableDependencyObjectBase)hoveredItem[0], "IsExpanded", QuantumResiUIContext.LinkAssignedItemTree, true);
                }
                return;
            }
            else
            {
                ILinkAssignableModelView deviceToMove = args.DragDropData.DraggedItem as ILinkAssignableModelView;
                ILinkAssignableModelView deviceAtTargetLocation = args.DragDropData.DropPosition as ILinkAssignableModelView;
                IList<ILinkAssignableModelView> deviceGroupAtTargetLocation = args.DragDropData.DropPosition as IList<ILinkAssignableModelView>;
                PowerSupplyOutputModelView powerSupplyAssignedToTargetDevice = args.DragDropData.Data as PowerSupplyOutputModelView;

                bool insetBefore = args.DragDropData.IsBeforeTargetPosition;

                // Set before any early return, so even a rejected drop leaves the dragged device
                // highlighted.
                this.DroppedPowerDrawingDevice = deviceToMove;

                // Dropped on a group row. For a supply group, the moved device goes under the
                // first output with enough remaining power, after that output's last device in
                // link order. If no output has room, both targets end up null and the drop is
                // ignored.
                if (deviceGroupAtTargetLocation != null && deviceGroupAtTargetLocation.Count > 0)
                {
                    deviceAtTargetLocation = null;

                    if (deviceGroupAtTargetLocation[0].PowerSupplyOutputAssignedTo == null && deviceGroupAtTargetLocation[0].GetAssociatedPowerSupplyOutputModelViewCollection(SelectedLinkModelView).Count > 0)
                    {
                        powerSupplyAssignedToTargetDevice = deviceGroupAtTargetLocation[0].GetAssociatedPowerSupplyOutputModelViewCollection(SelectedLinkModelView).FirstOrDefault(powerSupply => powerSupply.IsRemainingPowerAvailableForDevice(deviceToMove as DeviceModelViewBase));
                        if (powerSupplyAssignedToTargetDevice != null)
                        {
                            deviceAtTargetLocation = GetDevicesOrderedByOrderOnCommunicationLink(powerSupplyAssignedToTargetDevice.AssignedPowerDrawnDevices).LastOrDefault();
                        }
                    }
                    else
                    {
                        // For a group of unpowered devices, the device is placed after the group's
                        // last member. This is allowed only within the same area, matching the
                        // rule that unpowered groups never mix areas.
                        deviceAtTargetLocation = deviceGroupAtTargetLocation.LastOrDefault();
                        if (!deviceToMove.AreaModelView.Equals(deviceAtTargetLocation.AreaModelView))
                        {
                            return;
                        }
                    }
                }
                else if (deviceAtTargetLocation != null && insetBefore)
                {
                    // Dropping before a device is turned into inserting after its predecessor.
                    deviceAtTargetLocation = GetPreviousPowerDrawingDevice(deviceAtTargetLocation);
                }
                else if (deviceAtTargetLocation == null && powerSupplyAssignedToTargetDevice != null)
                {
                    // Dropped on an empty output row. Example: outputs [O0, O1, O2], the drop
                    // lands on O2, O1 is empty and O0 powers devices with orders 5 and 7. The
                    // device with order 7 becomes the target. If no earlier output has devices,
                    // the target stays null and ReOrderDevices uses the output's parent device.
                    int targetDeviceIndex = powerSupplyAssignedToTargetDevice.PowerSupplyDevice.GetAssociatedPowerSupplyOutputModelViewCollection(SelectedLinkModelView).IndexOf(powerSupplyAssignedToTargetDevice);
                    // The post-decrement tests the found index and then starts the scan one output
                    // earlier. Index 0 has no earlier output, and -1 (not found) skips the scan as
                    // well.
                    if (targetDeviceIndex-- > 0)
                    {
                        for (int i = targetDeviceIndex; i >= 0; i--)
                        {
                            if (powerSupplyAssignedToTargetDevice.PowerSupplyDevice.GetAssociatedPowerSupplyOutputModelViewCollection(SelectedLinkModelView)[i].AssignedPowerDrawnDevices.Count > 0)
                            {
                                deviceAtTargetLocation = powerSupplyAssignedToTargetDevice.PowerSupplyDevice.GetAssociatedPowerSupplyOutputModelViewCollection(SelectedLinkModelView)[i].AssignedPowerDrawnDevices.OrderBy(device => device.OrderOnCommunicationLink).LastOrDefault();
                                break;
                            }
                        }
                    }
                }

                // With neither a device nor an output to anchor the move, the link order is left
                // unchanged.
                if (deviceAtTargetLocation == null && powerSupplyAssignedToTargetDevice == null)
                {
                    return;
                }

                ReOrderDevices(deviceToMove as ModelViewBase, deviceAtTargetLocation as ModelViewBase, powerSupplyAssignedToTargetDevice);
                LoadPowerSupplyOutputAndDevicesOnSelectedLink();
            }
        }

        /// <summary>
        /// For a powered target, it returns the device just before it on the same output in link
        /// order. If the target is first on its output, it returns the supply device itself, so the
        /// moved device lands right after the supply. For an unpowered target it returns the device
        /// whose OrderOnCommunicationLink is exactly one less, for example 3 for a target at 4, or
        /// null if there is no such device.
        /// </summary>
        private ILinkAssignableModelView GetPreviousPowerDrawingDevice(ILinkAssignableModelView targetDevice)
        {
            ILinkAssignableModelView previousDeviceOnLink = null;
            if (targetDevice.PowerSupplyOutputAssignedTo != null)
            {
                //get the ordered list of devices on command link for the device at target
                IList<ILinkAssignableModelView> deviceList = GetDevicesOrderedByOrderOnCommunicationLink(targetDevice.PowerSupplyOutputAssignedTo.AssignedPowerDrawnDevices);

                int targetIndex = deviceList.IndexOf(targetDevice);
                if (targetIndex > 0)
                {
                    previousDeviceOnLink = deviceList[targetIndex - 1];
                }
                else
                {
                    //item being moved to first position under a power supply output. we need to get the corresponding power supply so that 
                    //the reordering happens properly.
                    previousDeviceOnLink = targetDevice.PowerSupplyOutputAssignedTo.PowerSupplyDevice;
                }
            }
            else
            {
                previousDeviceOnLink = this.selectedLinkModelView.DevicesOnLink.FirstOrDefault(device => device.OrderOnCommunicationLink == targetDevice.OrderOnCommunicationLink - 1);
            }
            return previousDeviceOnLink;
        }

        /// <summary>
        /// Only groups headed by a power-supplying device are moved. Dropping a group onto itself
        /// is a reference-equal list and is ignored. Against a supply group, or when dropping
        /// before, the target's head is the anchor; otherwise the target group's last member is.
        /// </summary>
        private void OnPowerGroupDragDrop(DragDropEventArgs args)
        {
            this.EnableBringIntoView = false;
            this.LastAddedDeviceOnLink = null;
            var deviceToMove = args.DragDropData.DraggedItem as List<ILinkAssignableModelView>;
            var deviceAtTargetLocation = args.DragDropData.DropPosition as List<ILinkAssignableModelView>;

            if (deviceToMove.Equals(deviceAtTargetLocation))
            {
                return;
            }

            if (IsPowerSupplyNode(deviceToMove[0]))
            {
                ILinkAssignableModelView deviceOnTargetLink = null;
                bool insertBefore = args.DragDropData.IsBeforeTargetPosition;

                if (deviceAtTargetLocation[0].GetAssociatedPowerSupplyOutputModelViewCollection(SelectedLinkModelView).Count > 0)
                {
                    deviceOnTargetLink = deviceAtTargetLocation[0];
                }
                else if (insertBefore)
                {
                    deviceOnTargetLink = deviceAtTargetLocation[0];
                }
                else
                {
                    deviceOnTargetLink = deviceAtTargetLocation[deviceAtTargetLocation.Count - 1];
                }

                MovePowerSupplyingDevice(deviceToMove[0], deviceOnTargetLink, insertBefore);
                DroppedPowerGroup = deviceToMove;
            }
        }

        /// <summary>
        /// For an insert before the target, it anchors on the previous power-supplying device. If
        /// there is none, it passes a null target to the link's reorder. After the reload, the
        /// moved device is reselected if any groups exist.
        /// </summary>
        private void MovePowerSupplyingDevice(ILinkAssignableModelView deviceToMove, ILinkAssignableModelView deviceAtTargetLocation, bool insertBefore)
        {
            UtilityFunctions.SetWaitCursor();

            if (insertBefore)
            {
                ILinkAssignableModelView previousPowerSupplyingDevice = GetPreviousPowerSupplyingDeviceOnlink(deviceAtTargetLocation);
                if (previousPowerSupplyingDevice == null)
                {
                    ReOrderDevices(deviceToMove as ModelViewBase, null, null);
                }
                else
                {
                    MoveDevice(deviceToMove as ModelViewBase, previousPowerSupplyingDevice as ModelViewBase);
                }
            }
            else
            {
                MoveDevice(deviceToMove as ModelViewBase, deviceAtTargetLocation as ModelViewBase);
            }

            LoadPowerSupplyOutputAndDevicesOnSelectedLink();

            if (devicesOnLink.Count > 0)
            {
                SelectedItem = deviceToMove as ModelViewBase;
            }
        }

        /// <summary>
        /// A QP4 target returns null, the same as having no predecessor. Otherwise it walks
        /// backwards from the slot before the target and stops at a device with outputs on this
        /// link, or at a non-supply that is unpowered or is a SpecificPowerSupply fed by a
        /// device-specific plug-in supply. A target not found on the link gives index -2, so the
        /// loop does not run and the result is null.
        /// </summary>
        private ILinkAssignableModelView GetPreviousPowerSupplyingDeviceOnlink(ILinkAssignableModelView deviceAtTargetLocation)
        {
            ILinkAssignableModelView previousOrderedDevice = null;
            DeviceModelViewBase deviceAtTargetLocationModelView = deviceAtTargetLocation as DeviceModelViewBase;

            if (deviceAtTargetLocationModelView != null && deviceAtTargetLocationModelView.IsQP4Device)
            {
                return null;
            }

            int index = this.SelectedLinkModelView.DevicesOnLink.IndexOf(deviceAtTargetLocation);
            index--;
            for (int i = index; i >= 0; i--)
            {
                //if current device is power supply which is supporting other devices and controller, break.
                if (this.SelectedLinkModelView.DevicesOnLink[i].GetAssociatedPowerSupplyOutputModelViewCollection(SelectedLinkModelView).Count > 0)
                {
                    previousOrderedDevice = this.SelectedLinkModelView.DevicesOnLink[i];
                    break;
                }

                //if current device is not a power supply and it is being powered by other single device or port supply,look back ward until you see a powersupply
                else if (this.SelectedLinkModelView.DevicesOnLink[i].GetAssociatedPowerSupplyOutputModelViewCollection(SelectedLinkModelView).Count == 0
                    && (this.SelectedLinkModelView.DevicesOnLink[i].PowerSupplyOutputAssignedTo == null ||
                    ((this.SelectedLinkModelView.DevicesOnLink[i].DeviceClassType == DeviceClass.SpecificPowerSupply) && this.SelectedLinkModelView.DevicesOnLink[i].PowerSupplyOutputAssignedTo != null && this.SelectedLinkModelView.DevicesOnLink[i].PowerSupplyOutputAssignedTo.PowerSupplyDevice.IsDeviceSpecificPluginPowerSupply)))
                {
                    previousOrderedDevice = this.SelectedLinkModelView.DevicesOnLink[i];
                    break;
                }
            }
            return previousOrderedDevice;
        }

        /// <summary>
        /// Keeps only devices whose responsible link node is assigned on LinkModelView and sorts
        /// them by OrderOnCommunicationLink. The result is a new list, so callers can index it
        /// freely.
        /// </summary>
        private IList<ILinkAssignableModelView> GetDevicesOrderedByOrderOnCommunicationLink(DeviceModelViewCollection deviceColletion)
        {
            return deviceColletion.Where(device => LinkModelView.AssignedDeviceNodes.Contains(device.LinkNodeResponsibleForLinkAssignment)).OrderBy(device => device.OrderOnCommunicationLink).Cast<ILinkAssignableModelView>().ToList();
        }

        /// <summary>
        /// Picks the output for a power-supplying device dropped next to a target. A target powered
        /// by a multi-output supply keeps that output. For an output row of a multi-output supply,
        /// it scans back through the row list for the nearest device row, which is used only if it
        /// shares the supply's PowerAssignmentGroupNumber; otherwise the supply device is used. A
        /// SpecificPowerSupply on a plug-in supply gets no output. Any other case uses the target's
        /// own output, or the target itself if it is an output.
        /// </summary>
        private void MoveDevice(ModelViewBase deviceToMove, ModelViewBase deviceAtTarget)
        {
            if (deviceAtTarget is DeviceModelViewBase && ((DeviceModelViewBase)deviceAtTarget).PowerSupplyOutputAssignedTo != null && ((DeviceModelViewBase)deviceAtTarget).PowerSupplyOutputAssignedTo.PowerSupplyDevice.GetAssociatedPowerSupplyOutputModelViewCollection(SelectedLinkModelView).Count > 1)
            {
                ReOrderDevices(deviceToMove, deviceAtTarget, ((DeviceModelViewBase)deviceAtTarget).PowerSupplyOutputAssignedTo);
            }
            else if (deviceAtTarget is PowerSupplyOutputModelView && ((PowerSupplyOutputModelView)deviceAtTarget).PowerSupplyDevice.GetAssociatedPowerSupplyOutputModelViewCollection(SelectedLinkModelView).Count > 1)
            {
                int indexOfPowerSupply = this.powerSupplyOutputandDevicesOnLink.IndexOf(deviceAtTarget);
                DeviceModelViewBase deviceUnderTarget = null;
                for (int i = indexOfPowerSupply; i > 0; i--)
                {
                    ModelViewBase deviceModelView = this.powerSupplyOutputandDevicesOnLink.ElementAt(i);
                    if (deviceModelView is DeviceModelViewBase)
                    {
                        deviceUnderTarget = deviceModelView as DeviceModelViewBase;
                        break;
                    }
                }

                if (deviceUnderTarget != null && deviceUnderTarget.PowerAssignmentGroupNumber == ((PowerSupplyOutputModelView)deviceAtTarget).PowerSupplyDevice.PowerAssignmentGroupNumber)
                {
                    ReOrderDevices(deviceToMove, deviceUnderTarget, (PowerSupplyOutputModelView)deviceAtTarget);
                }
                else
                {
                    ReOrderDevices(deviceToMove, ((PowerSupplyOutputModelView)deviceAtTarget).PowerSupplyDevice, (PowerSupplyOutputModelView)deviceAtTarget);
                }
            }
            else if (deviceAtTarget is DeviceModelViewBase && ((DeviceModelViewBase)deviceAtTarget).DeviceClassType == DeviceClass.SpecificPowerSupply && ((DeviceModelViewBase)deviceAtTarget).IsGettingPowerFromDeviceSpecificPluginPowerSupply)
            {
                ReOrderDevices(deviceToMove, deviceAtTarget, null);
            }
            else
            { 
                PowerSupplyOutputModelView powerSupplyAssignedToTargetDevice = null;
                if (deviceAtTarget is DeviceModelViewBase && ((DeviceModelViewBase)deviceAtTarget).PowerSupplyOutputAssignedTo != null)
                {
                    powerSupplyAssignedToTargetDevice = ((DeviceModelViewBase)deviceAtTarget).PowerSupplyOutputAssignedTo;
                }
                else if (deviceAtTarget is PowerSupplyOutputModelView && ((PowerSupplyOutputModelView)deviceAtTarget).PowerSupplyDevice.GetAssociatedPowerSupplyOutputModelViewCollection(SelectedLinkModelView).Count > 0)
                {
                    powerSupplyAssignedToTargetDevice = (PowerSupplyOutputModelView)deviceAtTarget;
                }

                ReOrderDevices(deviceToMove, deviceAtTarget, powerSupplyAssignedToTargetDevice);
            }
        }

        /// <summary>
        /// Converts both sides to devices, using an output's PowerSupplyDevice in place of the
        /// output. When only an output is given, the output's parent device becomes the target. Any
        /// exception from the link's reorder is caught and discarded, and callers reload the groups
        /// either way.
        /// </summary>
        private void ReOrderDevices(ModelViewBase deviceToMove, ModelViewBase deviceAtTargetLocation, PowerSupplyOutputModelView powerSupplyAssignedToTargetDevice)
        {
            try
            {
                if (deviceAtTargetLocation == null && powerSupplyAssignedToTargetDevice != null)
                {
                    deviceAtTargetLocation = powerSupplyAssignedToTargetDevice.ParentModelView as DeviceModelViewBase;
                }

                DeviceModelViewBase deviceToMoveModelView = deviceToMove is DeviceModelViewBase ? deviceToMove as DeviceModelViewBase : (deviceToMove as PowerSupplyOutputModelView).PowerSupplyDevice;

                if (deviceAtTargetLocation == null)
                {
                    LinkModelView.ReorderDevices(deviceToMoveModelView, null, powerSupplyAssignedToTargetDevice);
                }
                else
                {
                    DeviceModelViewBase deviceAtTargetModelView = deviceAtTargetLocation is DeviceModelViewBase ? deviceAtTargetLocation as DeviceModelViewBase : (deviceAtTargetLocation as PowerSupplyOutputModelView).PowerSupplyDevice;
                    LinkModelView.ReorderDevices(deviceToMoveModelView, deviceAtTargetModelView, powerSupplyAssignedToTargetDevice);
                }
            }
            catch (Exception ) { }
         }

        /// <summary>
        /// Selecting a link node also selects its link for the qualifying product types, and it
        /// clears the Ethernet selection.
        /// </summary>
        private void OnLinkNodeModelViewSelected(UIEventArgs args)
        {
            SetLinkNodeModelView(args.Data as LinkNodeModelView);
            this.SelectedEthernetModelView = null;
        }

        /// <summary>
        /// Dispatches on the payload's runtime type. Any other ModelViewBase clears every
        /// selection, except a TLinkNodeModelView, which leaves the current selection unchanged
        /// along with non-ModelViewBase payloads.
        /// </summary>
        private void OnObjectSelected(UIEventArgs args)
        {
            if (args.Data is EthernetModelView)
            {
                OnEthernetModelViewSelected(args);
            }
            else if (args.Data is LinkModelView)
            {
                OnLinkModelViewSelected(args);
            }
            else if (args.Data is LinkNodeModelView)
            {
                OnLinkNodeModelViewSelected(args);
            }
            else if (args.Data is ModelViewBase && !(args.Data is LinkNodeModelView || args.Data is EthernetModelView ||
                                                     args.Data is LinkModelView || args.Data is TLinkNodeModelView))
            {
                this.OnOtherModelViewSelected(args);
            }
        }

        private void OnLinkModelViewSelected(UIEventArgs args)
        {
            SetLinkModelViewAndLoadView(args.Data as LinkModelView);
            this.SelectedEthernetModelView = null;
        }

        private void OnEthernetModelViewSelected(UIEventArgs args)
        {
            this.SelectedEthernetModelView = args.Data as EthernetModelView;
        }

        /// <summary>
        /// A null node is ignored. The drag markers are cleared before the selection changes, so
        /// nothing from the previous node stays highlighted.
        /// </summary>
        private void SetLinkNodeModelView(LinkNodeModelView linkNodeModelView)
        {
            if (linkNodeModelView != null)
            {
                ResetDragDropParameters();
                this.SelectedModelView = linkNodeModelView;

                if (GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct())
                {
                    SetLinkModelViewAndLoadView(linkNodeModelView.LinkAssignedTo);
                }
            }
        }

        /// <summary>
        /// The link is assigned before the load because the load reads selectedLinkModelView. A
        /// null link is ignored.
        /// </summary>
        private void SetLinkModelViewAndLoadView(LinkModelView linkModelView)
        {
            if (linkModelView != null)
            {
                SelectedLinkModelView = linkModelView;
                LoadPowerSupplyOutputAndDevicesOnSelectedLink();
            }
        }

        /// <summary>
        /// Clears the node, Ethernet and link selections. DevicesOnLink keeps its last groups until
        /// the next load.
        /// </summary>
        private void OnOtherModelViewSelected(UIEventArgs args)
        {
            this.SelectedModelView = null;
            this.SelectedEthernetModelView = null;
            this.SelectedLinkModelView = null;
        }

        /// <summary>
        /// Treated the same as a device collection change. The handler does not read its argument,
        /// so passing null is harmless.
        /// </summary>
        private void OnPowerSupplyAdded(UIEventArgs args)
        {
            OnDeviceCollectionChanged(null);
        }

        private bool FilterLinkOwner(object item)
        {
            return !((LinkNodeModelView)item).IsLinkOwner;
        }

        /// <summary>
        /// Unassigning is offered only while LinkModelView has assigned device nodes.
        /// </summary>
        private bool CanUnassignDevice(object parameter)
        {
            return LinkModelView.AssignedDeviceNodes.Count != 0;
        }

        /// <summary>
        /// Applies a grid cell edit according to the column identifier. Unrecognised columns are
        /// ignored.
        /// </summary>
        private void DevicePropertyModified(DataGridCellArgs cellArgs)
        {
            string columnName = cellArgs.ColumnIdentifier;
            switch (columnName)
            {
                case ("SerialNumber"):
                    // Runs only when there was an earlier value and it actually changed.
                    if (cellArgs.OldValue != null && !cellArgs.OldValue.Equals(cellArgs.NewValue))
                    {
                        IActivatableObjectModelView device = (cellArgs.DataContext as LinkNodeModelView).DeviceModelView;
                        if (device != null)
                        {
                            // reset device status, so the device will not be visited to set it as active again.
                            device.DeviceStatus = 0;
                            // The serial number is read before DeactivateDevice and written back
                            // afterwards, so it is kept on the device whatever deactivation does
                            // to it.
                            uint serialNumber = device.SerialNumber;
                            device.DeactivateDevice();
                            device.SerialNumber = serialNumber;
                        }
                    }
                    break;
                case ("Address"):
                    // Address edits apply only to DALI, DBI scroll-order and PowerPanel links.
                    // PowerPanel cells are converted through their hexadecimal string form with uint.Parse.
                    // For the other two, a value that is not a boxed uint becomes a null address.
                    if (LinkModelView.LinkType == LinkType.Dali || LinkModelView.LinkType == LinkType.DbiScrollOrder || LinkModelView.LinkType == LinkType.PowerPanel)
                    {
                        LinkNodeModelView linkNodeModelView = cellArgs.DataContext as LinkNodeModelView;
                        uint? addressToBeChanged = null;
                        if (LinkModelView.LinkType == LinkType.PowerPanel)
                        {
                            addressToBeChanged = uint.Parse(cellArgs.NewValue.ToString(), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            addressToBeChanged = cellArgs.NewValue as uint?;
                        }

                        if (linkNodeModelView != null)
                        {
                            // Looks for another node on the same link that already holds the
                            // requested address. On OK, the edited node's address is cleared
                            // first, then the other node gets the first free address, then the
                            // edited node takes the requested one. Example: editing a node at 3 to
                            // 5 while another node holds 5 gives that node 3 if 3 is then the
                            // lowest free address. Cancel changes nothing.
                            LinkNodeModelView linkNodeToBeAssigned = SelectedModelView.DeviceNodesOnAssignedLink.FirstOrDefault(linkNode => linkNode.AddressOnLink == addressToBeChanged && linkNode != linkNodeModelView);
                            if (linkNodeToBeAssigned != null)
                            {
                                if (this.MessageDialogService.ShowOkCancel(languageManager.GetString(I18NStringKey.LinkAssignment_AddressConflict, I18NManager.CurrentCulture), CustomDialogIcons.Information, languageManager.GetString(I18NStringKey.LinkAssignment_PopUpTitle, I18NManager.CurrentCulture)) == CustomDialogResults.OK)
                                {
                                    // Unassign OldAddress
                                    linkNodeModelView.ChangeAddressOnLink(null);

                                    //Assign first Free Address to Un-assigned target link node. 
                                    uint newAddress = LinkModelView.GetFirstFreeAddress(SelectedModelView);
                                    linkNodeToBeAssigned.ChangeAddressOnLink(newAddress);

                                    //Assign New Address
                                    linkNodeModelView.ChangeAddressOnLink(addressToBeChanged);
                                }
                            }
                            else
                            {
                                linkNodeModelView.AddressOnLink = addressToBeChanged;
                            }
                        }
                    }
                    break;
                case ("IPAddress"):
                    ThirdPartyDeviceModelView thirdPartyDeviceModelView = cellArgs.DataContext as ThirdPartyDeviceModelView;
                    if (thirdPartyDeviceModelView != null)
                    {
                        try
                        {
                            // A blank or whitespace cell clears the IP address. Otherwise the text
                            // is converted, and a PreValidationException is shown as an error with
                            // the property left unchanged.
                            thirdPartyDeviceModelView.IPAddress = string.IsNullOrWhiteSpace(Convert.ToString(cellArgs.NewValue))
                                                ? null : NetworkUtilities.ConvertStringIPAddressToIPAddress(cellArgs.NewValue as string);
                        }
                        catch (PreValidationException preValidationException)
                        {
                            this.MessageDialogService.ShowError(preValidationException.Message);
                        }
                    }
                    break;

                case ("PortNumber"):
                    ushort portNumber;
                    ThirdPartyDeviceModelView thirdPartyDeviceModelView1 = cellArgs.DataContext as ThirdPartyDeviceModelView;
                    // Text that is not a number from 0 to 65535, such as "70000", fails TryParse
                    // and is ignored without a message.
                    if (thirdPartyDeviceModelView1 != null && ushort.TryParse(cellArgs.NewValue.ToString(), out portNumber))
                    {
                        try
                        {
                            thirdPartyDeviceModelView1.PortNumber = portNumber;
                        }
                        catch (PreValidationException preValidationException)
                        {
                            this.MessageDialogService.ShowError(preValidationException.Message);
                        }
                    }
                    break;
                case ("UniqueID"):
                    LinkNodeModelView linkNodeModelView1 = cellArgs.DataContext as LinkNodeModelView;
                    // An empty value is ignored. The ID is written to the zone of the switch leg
                    // assigned to the device's first switch-leg controller, and validation errors
                    // are shown to the user.
                    string uniqueID = cellArgs.NewValue.ToString();
                    if (linkNodeModelView1 != null && !string.IsNullOrEmpty(uniqueID))
                    {
                        ThirdPartyDeviceModelView thirdPartyDevice = linkNodeModelView1.ParentModelView as ThirdPartyDeviceModelView;
                        if (thirdPartyDevice != null)
                        {
                            try
                            {
                                thirdPartyDevice.SwitchLegControllerModelViewCollection[0].AssignedSwitchLeg.AssociatedZone.UniqueID = uniqueID;
                            }
                            catch (PreValidationException preValidationException)
                            {
                                this.MessageDialogService.ShowError(preValidationException.Message);
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Takes either a grid group, where its first item is acted on, or a smart lamp. Afterwards
        /// it publishes an emergency-load update on power-panel links and moves the selection to a
        /// nearby row so the grid keeps a current item.
        /// </summary>
        private void UnassignStandaloneDevice(object selectedItem)
        {
            this.EnableBringIntoView = false;
            this.LastAddedDeviceOnLink = null;
            int? targetIndex = null;
            DeviceModelViewBase ccxDeviceToUnassign = null;
            List<ILinkAssignableModelView> items = selectedItem as List<ILinkAssignableModelView>;
            SmartLampModelView smartLampModelView = selectedItem as SmartLampModelView;
            if (items != null && items.Any())
            {
                ILinkAssignableModelView selectedItem1 = items[0];
                targetIndex = SelectedLinkModelView.DevicesOnLink.IndexOf(selectedItem1);

                DeviceModelViewBase device = selectedItem1 as DeviceModelViewBase;
                if (device != null)
                {
                    // Power supplies use the link's dedicated supply unassign. The next condition
                    // groups as (enclosure device that is neither a phantom panel nor in a
                    // Phantom4BControlStation) OR control-station device, because && binds tighter
                    // than ||.
                    if (device.EnclosureDeviceInfo != null && device.EnclosureDeviceInfo.EnclosureDeviceType.IsPowerSupply())
                    {
                        this.LinkModelView.UnassignPowerSupplyDevice(device);
                    }
                    else if (device.EnclosureDeviceInfo != null && device.ObjectType != ObjectType.PhantomPanel
                            && ((EnclosureModelView)device.ParentModelView).EnclosureType != EnclosureType.Phantom4BControlStation
                            || device.ControlStationDeviceInfo != null) //ccx devices can be phantom panels
                    {
                        // The supply powering the device is remembered so it can be reselected
                        // after the device leaves.
                        if (device.PowerSupplyOutputAssignedTo != null)
                        {
                            ccxDeviceToUnassign = device.PowerSupplyOutputAssignedTo.PowerSupplyDevice;
                        }

                        bool unAssignDevice = true;

                        // Activated devices need the user to choose Continue before they are
                        // unassigned. For other devices unAssignDevice stays true.
                        if (DeviceUtils.IsActivatedCcxDevice(device))
                        {
                            unAssignDevice = this.MessageDialogService.ShowContinueCancel(languageManager.GetString(I18NStringKey.CloudErrorMessage_Header), languageManager.GetString(I18NStringKey.DevicePlacement_Activation_WarningMessage)) == CustomDialogResults.Continue;
                        }
                        if (unAssignDevice)
                        {
                            LinkModelView.UnassignLinkNode(device.LinkNodeResponsibleForLinkAssignment, true);
                        }
                    }
                }
            }
            else if (smartLampModelView != null)
            {
                if (!smartLampModelView.IsActivated || this.MessageDialogService.ShowContinueCancel(languageManager.GetString(I18NStringKey.CloudErrorMessage_Header), languageManager.GetString(I18NStringKey.DevicePlacement_Activation_WarningMessage)) == CustomDialogResults.Continue)
                {
                    // After removal, the node now at the same index is selected, or the first node
                    // if the index has run past the end. Example: removing index 2 of 3 leaves 2
                    // nodes, and 2 >= 2 selects the first.
                    int selectedItemIndex = LinkModelView.AssignedDeviceNodes.IndexOf(smartLampModelView.LinkNodeModelView);
                    LinkModelView.UnassignLinkNode(smartLampModelView.LinkNodeModelView, true);
                    if (LinkModelView.AssignedDeviceNodes.Any())
                    {
                        if (selectedItemIndex >= LinkModelView.AssignedDeviceNodes.Count)
                        {
                            this.SelectedItem = LinkModelView.AssignedDeviceNodes.First().ParentModelView;
                        }
                        else
                        {
                            this.SelectedItem = SelectedLinkModelView.AssignedDeviceNodes[selectedItemIndex].ParentModelView;
                        }
                    }
                }
            }

            if (this.selectedLinkModelView != null && this.selectedLinkModelView.LinkType.IsPowerPanelLink())
            {
                var communicationArgs = new UICommunicationEventArgs(QuantumResiUICommunicationType.EmergencyLoadAssignedOnDevice);
                EventMessenger.PublishUICommunicationEvent(communicationArgs);
            }

            // Reselection prefers the remembered supply if it still exists, then the device now at
            // the removed index, then the first device. Example: removing index 4 of 5 leaves 4
            // devices, so index 0 is selected.
            if (targetIndex != null)
            {

                if (this.SelectedLinkModelView.DevicesOnLink.Count > 0)
                {
                    if (ccxDeviceToUnassign != null && !ccxDeviceToUnassign.IsDeleted)
                    {
                        this.SelectedItem = ccxDeviceToUnassign;
                    }
                    else if (targetIndex >= this.SelectedLinkModelView.DevicesOnLink.Count)
                    {
                        this.SelectedItem = this.SelectedLinkModelView.DevicesOnLink[0] as ModelViewBase;
                    }
                    else
                    {
                        this.SelectedItem = this.SelectedLinkModelView.DevicesOnLink[(int)targetIndex] as ModelViewBase;
                    }
                }
            }
        }

        /// <summary>
        /// Acts only on a powered device. It detaches the device from its output and lets the link
        /// renumber orders, then clears drag markers and rebuilds the groups so the device appears
        /// among the unpowered groups.
        /// </summary>
        private void UnpowerStandaloneDevice(object selectedItem)
        {
            this.EnableBringIntoView = false;
            this.LastAddedDeviceOnLink = null;
            DeviceModelViewBase device = selectedItem as DeviceModelViewBase;
            if (device != null && device.PowerSupplyOutputAssignedTo != null)
            {
                device.PowerSupplyOutputAssignedTo.UnassignPowerDrawnDevice(device);
                this.selectedLinkModelView.UpdateOrdersAfterUnpoweringPowerDrawingDevice(device);
                this.ResetDragDropParameters();
                this.LoadPowerSupplyOutputAndDevicesOnSelectedLink();
            }
        }

        /// <summary>
        /// Writes only the LinkAssignedItemTree context value, so expansion in other views of the
        /// same objects is unaffected.
        /// </summary>
        private static void ToggleExpandCollapseState(bool newState, List<AssignableObjectModelViewBase> linkAssignedObjects)
        {
            foreach (AssignableObjectModelViewBase obj in linkAssignedObjects)
            {
                obj.IsExpanded[QuantumResiUIContext.LinkAssignedItemTree] = newState;
            }
        }

        /// <summary>
        /// Collects the group heads (power-supplying devices) plus, on a PegasusLinkModelView, its
        /// assigned smart lamps. These are the rows Expand All and Collapse All act on.
        /// </summary>
        private static List<AssignableObjectModelViewBase> GetAllExpandableDevicesOnLink(LinkModelView link)
        {
            PegasusLinkModelView pegasusLink = link as PegasusLinkModelView;
            List<AssignableObjectModelViewBase> expandableDevices = new List<AssignableObjectModelViewBase>();
            expandableDevices.AddRange(link.DevicesOnLink.Where(device => IsPowerSupplyNode(device)).Cast<AssignableObjectModelViewBase>());
            if (pegasusLink != null)
            {
                expandableDevices.AddRange(pegasusLink.AssignedSmartLamps);
            }
            return expandableDevices;
        }

        /// <summary>
        /// Decides which devices head their own group. A device qualifies if it has outputs, is a
        /// SpecificPowerSupply fed by a plug-in supply, is SelfPowered, has a communications master
        /// link whose type does not support TTap, or is a processor. Anything that is not a
        /// DeviceModelViewBase never qualifies.
        /// </summary>
        private static bool IsPowerSupplyNode(ILinkAssignableModelView linkAssignable)
        {
            DeviceModelViewBase asDevice = linkAssignable as DeviceModelViewBase;
            if (asDevice != null)
            {
                return (asDevice.PowerSupplyOutputModelViewCollection.Count > 0
                      || (asDevice.DeviceClassType == DeviceClass.SpecificPowerSupply && asDevice.IsGettingPowerFromDeviceSpecificPluginPowerSupply)
                      || (asDevice.DeviceClassType == DeviceClass.SelfPowered)
                      || (asDevice.LinkToCommunicationsMasterDevice != null && !asDevice.LinkToCommunicationsMasterDevice.LinkType.IsTTapSupported())
                      || (asDevice.IsProcessor));
            }
            return false;
        }

        /// <summary>
        /// Acts on SelectedLinkModelView whatever the command parameter is.
        /// </summary>
        private void ToggleExpandAllState(object args)
        {
            ToggleExpandCollapseState(true, GetAllExpandableDevicesOnLink(SelectedLinkModelView));
        }

        private void ToggleCollapseAllState(object args)
        {
            ToggleExpandCollapseState(false, GetAllExpandableDevicesOnLink(SelectedLinkModelView));
        }

        /// <summary>
        /// A comparer is installed only while an Ethernet object is selected. It goes onto the
        /// default collection view of the grid's ItemsSource, which is treated as a
        /// ListCollectionView.
        /// </summary>
        private void CustomSort(DataGridCustomSortCellArgs cellArgs)
        {
            if (this.SelectedEthernetModelView != null)
            {
                System.ComponentModel.ICollectionView show_view = System.Windows.Data.CollectionViewSource.GetDefaultView(cellArgs.ItemsSource);
                ((System.Windows.Data.ListCollectionView)show_view).CustomSort = new Belridor.Gulliver.CommonWpfControls.CustomSort(cellArgs);
            }
        }

        /// <summary>
        /// The parameter is the grid's multi-selection list. It is copied to an array so
        /// unassigning does not disturb the loop. Only the first node decides whether to warn: on
        /// an RF link with an activated device, a Pegasus node gets Continue/Cancel and others get
        /// Yes/No with the single- or multiple-device message.
        /// </summary>
        private void UnassignDevice(object deviceLinkNode)
        {
            object[] indices = new object[(deviceLinkNode as System.Collections.IList).Count];
            (deviceLinkNode as System.Collections.IList).CopyTo(indices, 0);
            LinkNodeModelView deviceLinkNodeModelView = indices[0] as LinkNodeModelView;

            string message = VisualIdManager.GetManager().GetString(I18NStringKey.DevicePlacement_Activation_SingleDevice_WarningMessage);
            if (indices.Length > 1)
            {
                message = languageManager.GetString(I18NStringKey.DevicePlacement_Activation_MultipleDevice_WarningMessage);
            }

            bool unAssignDevices = true;
            if (SelectedModelView.LinkType.IsRFLink() && deviceLinkNodeModelView.DeviceModelView != null && deviceLinkNodeModelView.DeviceModelView.IsActivated)
            {
                if (deviceLinkNodeModelView is PegasusLinkNodeModelView)
                {
                    unAssignDevices = this.MessageDialogService.ShowContinueCancel(languageManager.GetString(I18NStringKey.CloudErrorMessage_Header), languageManager.GetString(I18NStringKey.DevicePlacement_Activation_WarningMessage)) == CustomDialogResults.Continue;
                }
                else
                {
                    unAssignDevices = this.MessageDialogService.ShowYesNo(message, CustomDialogIcons.Warning) == CustomDialogResults.Yes;
                }
            }

            if (unAssignDevices)
            {
                for (int index = 0; index < indices.Length; index++)
                {
                    deviceLinkNodeModelView = indices[index] as LinkNodeModelView;

                    if ((deviceLinkNodeModelView.DeviceModelView != null))
                    {
                        DeviceModelViewBase deviceModelView = deviceLinkNodeModelView.DeviceModelView as DeviceModelViewBase;
                        // A shade, or a node without a DeviceModelViewBase, is skipped when it is
                        // not among the link's assigned nodes.
                        if ((deviceModelView == null || deviceModelView.IsShade) && (!LinkModelView.AssignedDeviceNodes.Contains(deviceLinkNodeModelView)))
                        {
                            continue;
                        }
                    }

                    if (CanUnAssign(deviceLinkNodeModelView))
                    {
                        this.LinkModelView.UnassignLinkNode(deviceLinkNodeModelView, true);
                    }
                }
            }
        }

        /// <summary>
        /// Asks for confirmation only for activated smart lamps on Pegasus nodes. Cancel blocks the
        /// unassign, and every other node is allowed.
        /// </summary>
        private bool CanUnAssign(LinkNodeModelView deviceLinkNodeModelView)
        {
            bool canUnAssign = true;
            PegasusLinkNodeModelView pegasusLinkNodeModelView = deviceLinkNodeModelView as PegasusLinkNodeModelView;
            if (pegasusLinkNodeModelView != null && pegasusLinkNodeModelView.ActivatableParentModelView is SmartLampModelView && pegasusLinkNodeModelView.ActivatableParentModelView.IsActivated)
            {
                if (this.MessageDialogService.ShowContinueCancel(languageManager.GetString(I18NStringKey.CloudErrorMessage_Header), languageManager.GetString(I18NStringKey.DevicePlacement_Activation_WarningMessage)) == CustomDialogResults.Cancel)
                {
                    canUnAssign = false;
                }
            }
            return canUnAssign;
        }

        /// <summary>
        /// Builds hex address labels with the "X1" format. PowerPanel runs from 1 to
        /// MaximumNumberOfDevices and SpecificPanelLightLevel from 0 to MaximumNumberOfDevices - 1.
        /// Example: a PowerPanel maximum of 16 gives "1"…"F", "10", and a light-level maximum of 4
        /// gives "0"…"3".
        /// </summary>
        private void FillAddressCollection()
        {

            if (LinkModelView.LinkType == LinkType.SpecificPanelLightLevel || LinkModelView.LinkType == LinkType.PowerPanel)
            {
                uint lowerLimit = 0;
                uint upperLimit = LinkModelView.MaximumNumberOfDevices;
                if (LinkModelView.LinkType == LinkType.PowerPanel)
                {
                    lowerLimit = 1;
                    upperLimit = LinkModelView.MaximumNumberOfDevices + 1;
                }
                while (lowerLimit < upperLimit)
                {
                    powerPanelAddressCollection.Add(string.Format(CultureInfo.InvariantCulture, "{0:X1}", lowerLimit));
                    lowerLimit++;
                }
            }
        }

        private void UnassignEthernetDevice(object parameter)
        {
            // Parameters that are not devices are ignored.
            if (parameter is DeviceModelViewBase)
            {
                EthernetModelView.UnassignEthernetDevice((DeviceModelViewBase)parameter);
            }
        }

        private void FillAddressCollectionForPowerPanelsAndDbiLinkType()
        {
            // Adds addresses 1 to MaximumNumberOfDevices inclusive, for example 1–64 for a maximum
            // of 64. A maximum of 0 leaves the list empty.
            if (LinkModelView.LinkType.IsPowerPanelLink() ||
                LinkModelView.LinkType == LinkType.DigitalBusStandardInterface ||
                LinkModelView.LinkType == LinkType.Dali ||
                LinkModelView.LinkType == LinkType.DbiScrollOrder)
            {
                for (uint i = 1; i <= LinkModelView.MaximumNumberOfDevices; i++)
                {
                    addressCollection.Add(i);
                }
            }
        }

        /// <summary>
        /// A null target does nothing. The target is published in the LinkAssignment context before
        /// the modal dialog opens. The title joins the assign-power-supply caption, a separator,
        /// the "to" text and the target's path without its root area.
        /// </summary>
        private void AddPowerSupply(ModelViewBase parameter)
        {
            if (parameter != null)
            {
                DialogHandle dialogHandle = PrepareDialog("LinkAssignmentPowerSupplyKey");
                var observedObjectArgs = new UIEventArgs(QuantumResiUIContext.LinkAssignment, parameter);
                EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(observedObjectArgs);
                string title = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.WindowTitle_AssignPowerSupply) + VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.WindowTitle_Separator) + VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.AssignLink_To) + ((DomainObjectModelViewBase)parameter).FullPathWithoutRootArea;
                base.ShowViewAsModalDialog(dialogHandle, title);
            }
        }

        /// <summary>
        /// Sets the field directly and skips the SelectedItem setter, so no IsSelected flag or
        /// property notification is raised. Only the command states are refreshed.
        /// </summary>
        private void UpdateSelectedItem(object parameter)
        {
            this.selectedItem = parameter as ModelViewBase;
            this.RaiseCanExecuteChangedForContextMenuCommands();
        }

        /// <summary>
        /// Ignores its argument, which can be null. With a link selected, it clears the drag
        /// markers before reloading so stale highlights do not point at regrouped rows.
        /// </summary>
        private void OnDeviceCollectionChanged(UIEventArgs args)
        {
            if (this.SelectedLinkModelView != null)
            {
                ResetDragDropParameters();

                LoadPowerSupplyOutputAndDevicesOnSelectedLink();
            }
        }
    }
}
