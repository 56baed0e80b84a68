/*
 * Tracks which area, device group and device are selected in the programming screen's navigation
 * tree for one UI context. It marks each item's IsSelected flag and publishes selected and
 * deselected events through EventMessenger. Selection cascades downward: choosing an area can pick
 * its first device group, and choosing a device group picks that group's first valid device. The
 * device setter also sends a UI communication event to the device programming screen. Next and
 * previous commands step through the device groups of the owning area and then jump across leaf
 * areas, skipping areas with no groups. Listeners on the selected leaf area reselect when that
 * area is deleted or loses the selected group, and subclasses can swap the group and device
 * lookups through the virtual Get... and Is... members.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Collections.Specialized;
using System.Windows.Input;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.QuantumResi.Main;
using CollectionChangeEventArgs = Belridor.Gulliver.UIFramework.WpfCore.CollectionChangeEventArgs;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class LeftNavigationTreeViewModelBase : ProcessorSystemAwareViewModelBase
    {
        /// <summary>
        /// Cleared only while the SelectedDeviceGroupModelView setter cascades into the device
        /// selection, so SelectedItemChangedCommand reports it cannot execute during that window.
        /// It is set back to true before the setter raises its property change notifications.
        /// </summary>
        private bool canExecuteSelectedItemChanged = true;

        /// <summary>
        /// Written only by OnProgramActionChanged. SelectedItemChanged acts on a clicked area only
        /// while this equals ProgramAction.ProgramDevices.
        /// </summary>
        protected ProgramAction selectedProgramAction;

        private bool isDevicePickerOpen;
        /// <summary>
        /// Raises a change notification only when the value actually changes. IsAreaComboOpen
        /// forces it to false when that combo closes.
        /// </summary>
        public bool IsDevicePickerOpen
        {
            get
            {
                return this.isDevicePickerOpen;
            }
            set
            {
                if (this.IsDevicePickerOpen != value)
                {
                    this.isDevicePickerOpen = value;
                    RaisePropertyChangedEvent("IsDevicePickerOpen");
                }
            }
        }

        private bool isAreaComboOpen;
        public bool IsAreaComboOpen
        {
            get
            {
                return this.isAreaComboOpen;
            }
            set
            {
                if (this.isAreaComboOpen != value)
                {
                    //If second combo is getting closed and the device picker is open, close it.
                    if (this.IsDevicePickerOpen && !value)
                    {
                        this.IsDevicePickerOpen = false;
                    }
                    // The picker flag has already been cleared and notified by this point, so its
                    // change event fires before this combo's own change event.
                    this.isAreaComboOpen = value;
                    RaisePropertyChangedEvent("IsAreaComboOpen");
                }
            }
        }

        public IEnumerable AreasCollectionView
        {
            get
            {
                // Read fresh from the application-wide selected root on every access.
                // OnProcessorSystemSelected raises a change for this property so that bindings
                // read it again when the root changes.
                return ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView.TemplatedAndNonTemplatedAreaCollection;
            }
        }

        private AreaModelView selectedArea;
        public AreaModelView SelectedArea
        {
            get
            {
                return selectedArea;
            }
            protected set
            {
                // The old area is unmarked, announced as deselected and has its listeners detached
                // before the field is replaced. This order means its delete and collection
                // handlers are gone by the time the new area takes over.
                if (value != selectedArea)
                {
                    if (selectedArea != null)
                    {
                        selectedArea.IsSelected[UIContext] = false;
                        var uiEventArgs = new UIEventArgs(UIContext, selectedArea);
                        EventMessenger.PublishEvent<ObjectDeSelectedEvent, UIEventArgs>(uiEventArgs);
                        RemoveEventListeners(selectedArea);
                    }
                    selectedArea = value;
                    if (selectedArea != null)
                    {
                        // A non-leaf area is still marked selected and still raises SelectedArea,
                        // but it publishes no selected event and gets no delete or collection
                        // listeners.
                        selectedArea.IsSelected[UIContext] = true;
                        //Also Check if the selected area is leaf, before we leave this class
                        // All selections on tree will end up here as treeview selection can only happen on leaf nodes.
                        //     SelectedArea is the only thing that matters when publishing the selection event as consumers needs the selection of area to refresh the device list.
                        if (selectedArea.IsLeaf)
                        {
                            var uiEventArgs = new UIEventArgs(UIContext, selectedArea);
                            EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(uiEventArgs);
                            AddEventListeners(selectedArea);
                        }
                    }
                    RaisePropertyChangedEvent("SelectedArea");
                }
            }
        }

        public DomainObjectModelViewBase SelectedLocation
        {
            get
            {
                // When area saving is supported and no device group is selected, the location
                // falls back to the area. Otherwise the location is the device group, which may be
                // null.
                if (GulliverConfiguration.Instance.ProductType.IsAreaSaveSupported() && SelectedDeviceGroupModelView == null)
                    return SelectedArea;

                return SelectedDeviceGroupModelView;
            }
        }

        public INotifyCollectionChanged CurrentDevices
        {
            get
            {
                // Recomputed on every read. The group setter raises CurrentDevices after a new
                // group has been stored.
                return SelectedDeviceGroupModelView == null ? null : this.GetDevicesForDeviceGroup(SelectedDeviceGroupModelView);
            }
        }

        private DomainObjectModelViewBase selectedDeviceGroupModelView;
        public DomainObjectModelViewBase SelectedDeviceGroupModelView
        {
            get
            {
                return this.selectedDeviceGroupModelView;
            }
            set
            {
                // The whole change is skipped while UIContext is null. SelectedLocation is still
                // raised on every call, even when the value is unchanged or nothing was stored.
                if (this.selectedDeviceGroupModelView != value && UIContext != null)  // if selection changed
                {
                    canExecuteSelectedItemChanged = false; // set boolean 

                    if (this.selectedDeviceGroupModelView != null)
                    {
                        this.selectedDeviceGroupModelView.IsSelected[UIContext] = false;
                    }
                    this.selectedDeviceGroupModelView = value;

                    if (this.selectedDeviceGroupModelView != null)
                    {
                        this.selectedDeviceGroupModelView.IsSelected[UIContext] = true;
                    }

                    // Cascades to the device. The current device is kept if it belongs to the new
                    // group; otherwise the group's first valid device is picked, or null is used
                    // for an empty or null group. The next and previous commands are then told to
                    // re-query CanExecute.
                    SelectedDeviceModelViewChanged();

                    canExecuteSelectedItemChanged = true; // enable selection change. 

                    RaisePropertyChangedEvent("SelectedDeviceGroupModelView");
                    RaisePropertyChangedEvent("CurrentDevices");
                }
                RaisePropertyChangedEvent("SelectedLocation");
            }
        }

        private DomainObjectModelViewBase selectedDeviceModelView;
        public DomainObjectModelViewBase SelectedDeviceModelView
        {
            get
            {
                return this.selectedDeviceModelView;
            }
            set
            {
                // The deselect event for the old device is published before the select event for
                // the new one, and each is sent after that device's IsSelected flag changes.
                if (this.selectedDeviceModelView != value)
                {
                    if (this.selectedDeviceModelView != null)
                    {
                        this.selectedDeviceModelView.IsSelected[UIContext] = false;
                        var uiEventArgs = new UIEventArgs(UIContext, GetDeviceModelViewToPublish(this.selectedDeviceModelView));
                        EventMessenger.PublishEvent<ObjectDeSelectedEvent, UIEventArgs>(uiEventArgs);
                    }

                    this.selectedDeviceModelView = value;
                    if (this.selectedDeviceModelView != null)
                    {
                        this.selectedDeviceModelView.IsSelected[UIContext] = true;
                        var uiEventArgs = new UIEventArgs(UIContext, GetDeviceModelViewToPublish(this.selectedDeviceModelView));
                        EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(uiEventArgs);
                    }

                    //raise UICommunication event to select device at device programming screen, in case selection happens while Device Programming tab is displayed.
                    var uiCommunicationEventArgs = new UICommunicationEventArgs((UICommunicationType)QuantumResiUICommunicationType.SelectDeviceAtDeviceProgrammingScreen, GetDeviceModelViewToPublish(this.selectedDeviceModelView));
                    // Sent on every change of device, including a change to null.
                    EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(uiCommunicationEventArgs);

                    RaisePropertyChangedEvent("SelectedDeviceModelView");
                    // CurrentDeviceValid is derived from this selection alone, so its notification
                    // is raised together with it.
                    RaisePropertyChangedEvent("CurrentDeviceValid");
                }
            }
        }

        public bool CurrentDeviceValid
        {
            get
            {
                // Delegates to the virtual IsValidDevice, so a subclass's validity rule applies
                // here as well.
                return this.SelectedDeviceModelView != null && IsValidDevice(this.SelectedDeviceModelView);
            }
        }

        /// <summary>
        /// The next and previous commands compute CanExecute by walking leaf areas. The UI
        /// re-queries them only when RaiseExecuteChangedForNextAndPreviousDeviceGroupCommand is
        /// called after a selection or collection change.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            SelectNextDeviceCommand = new DelegateCommand<object>(SelectNextDevice, CanSelectNextDevice);
            SelectPreviousDeviceCommand = new DelegateCommand<object>(SelectPreviousDevice, CanSelectPreviousDevice);
            // Its CanExecute reads canExecuteSelectedItemChanged, which is false only inside the
            // device-group setter.
            SelectedItemChangedCommand = new DelegateCommand<DomainObjectModelViewBase>(SelectedItemChanged, CanExecuteSelectedItemChanged);
        }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // A change of program action can trigger reselection, and a UI state query makes this
            // model republish its current area and device.
            SubscribeToEvent<ActionSelectorChangedEvent<ProgramAction>, UIEventArgs<ProgramAction>>(OnProgramActionChanged);
            SubscribeToEvent<UIStateQueryEvent, UIEventArgs>(OnUIStateQuery);
        }

        public ICommand SelectedItemChangedCommand
        {
            get;
            private set;
        }

        public ICommand SelectPreviousDeviceCommand
        {
            get;
            private set;
        }

        public ICommand SelectNextDeviceCommand
        {
            get;
            private set;
        }

        protected virtual void SelectedItemChanged(DomainObjectModelViewBase modelView)
        {
            // In Device programming mode .
            // 1. Locations with Devices also should get selected so that user can select the location.
            // 2. Availble locations with no device should not get selected & Should not be highlighted on the tree but the areas with Devices under them should be selected.
            //      Reason for this - Less workflow disruption. technician can work on designed project without too much disruption of the workflow to find what and where needs to be done.
            // In Device view mode
            // 1. When a location is selected, show all device underneath that is applicable to the location.

            if (modelView == null)
                return;

            // Outside ProgramDevices, an area is not handled here. It reaches the
            // IProgrammableGroup branch instead and is acted on only if it implements that
            // interface.
            if (modelView is AreaModelView && selectedProgramAction == ProgramAction.ProgramDevices)
            {
                //Tree is expanded using SelectedItem binding. Device for an Area gets added only when user scrolls the tree - Lazy loading issue.
                //    if user try to select an area, which was already expanded - Device collection may not be populated.
                //  Get the collection to load before making any selection and then select the area
                var selectedArea = modelView as AreaModelView;
                // Non-leaf areas and leaf areas with no device groups leave the selection
                // unchanged. Example: a click on a leaf area with three groups selects the area,
                // then its first group, and that group's setter selects the group's first valid
                // device.
                if (selectedArea.IsLeaf && GetDeviceGroupForArea(selectedArea).Count > 0)
                {
                    SelectedArea = (AreaModelView)modelView;
                    SelectFirstDeviceInTheArea();
                }
            }
            else if (modelView is IProgrammableGroup)
            {
                DomainObjectModelViewBase programmableGroupView = modelView;
                // A group with no devices is never selected. The selection moves instead to the
                // first leaf area that has groups, searched from the root.
                if (GetDevicesForDeviceGroup(programmableGroupView).Count > 0)
                {
                    if (SelectedDeviceGroupModelView == programmableGroupView && SelectedDeviceModelView == null)
                    {
                        //if the programmable group already selected, inner device item was registered, reselect programmable group will re-trigger selection of first device in this group.
                        SelectedDeviceModelView = GetDevicesForDeviceGroup(SelectedDeviceGroupModelView).FirstOrDefault(p => IsValidDevice(p));
                    }
                    else
                    {
                        // The group is set before its area. The area setter then publishes the
                        // area selection and attaches listeners to that area's device-group
                        // collection.
                        SelectedDeviceGroupModelView = programmableGroupView;
                        SelectedArea = ((IProgrammableGroup)programmableGroupView).AreaModelView;
                    }
                }
                else
                {
                    SelectFirstLeafAreaWithDevices();
                }
            }
        }

        /// <summary>
        /// Steps to the next group in the area that owns the selected group. Example: with groups
        /// [A,B,C] and B selected, the index is 1 and C is chosen. With C selected, 3 is not
        /// greater than 3, so the search walks GetNextLeafNode. If the group is not found, IndexOf
        /// gives -1 and the area's first group is chosen. If no later area has groups, nothing
        /// changes.
        /// </summary>
        protected virtual void SelectNextDevice(object parameter)
        {
            AreaModelView parentArea = GetSelectedDeviceArea();
            if (parentArea != null)
            {
                int currentlySelectedIndex = CurrentIndexOfSelectedDeviceInArea(parentArea);

                if (GetDeviceGroupForArea(parentArea).Count > currentlySelectedIndex + 1)
                {
                    SetSelectedDeviceGroupModelView(GetDeviceGroupForArea(parentArea)[currentlySelectedIndex + 1]);
                }
                else
                {
                    //Logic to get the next valid area with device to highlight.
                    AreaModelView nextArea = parentArea.GetNextLeafNode();
                    while (nextArea != null && GetDeviceGroupForArea(nextArea).Count <= 0)
                    {
                        nextArea = nextArea.GetNextLeafNode();
                    }

                    if (nextArea != null)
                    {
                        // FirstOrDefault cannot return null here, because the loop stopped on an
                        // area whose group list is non-empty.
                        SetSelectedDeviceGroupModelView(GetDeviceGroupForArea(nextArea).FirstOrDefault());
                        //Setting the area to be the intermediate area navigated as we are at device level.
                        SelectedArea = nextArea;
                    }
                }
            }
        }

        /// <summary>
        /// The single point where navigation assigns a group, so a subclass can intercept every
        /// next and previous move here.
        /// </summary>
        protected virtual void SetSelectedDeviceGroupModelView(DomainObjectModelViewBase device)
        {
            SelectedDeviceGroupModelView = device;
        }

        protected virtual AreaModelView GetSelectedDeviceArea()
        {
            // Navigation starts from the Area ancestor of the selected group, not from
            // SelectedArea. The result is null when no group is selected or the ancestor is not an
            // AreaModelView, and a null result disables both navigation commands.
            DomainObjectModelViewBase parent = null;
            if (SelectedDeviceGroupModelView != null)
                parent = SelectedDeviceGroupModelView.GetAncestorObject(ObjectType.Area);

            return parent as AreaModelView;
        }

        protected virtual int CurrentIndexOfSelectedDeviceInArea(AreaModelView area)
        {
            // Returns -1 when the selected group is not in this area's list.
            return GetDeviceGroupForArea(area).IndexOf(SelectedDeviceGroupModelView);
        }

        /// <summary>
        /// Mirror of SelectNextDevice that walks GetPreviousLeafNode and lands on the last group of
        /// the first earlier area that has groups. Example: if A of [A,B] is selected, index 0
        /// fails the check. If the previous area has [X,Y,Z], that area is selected and Z at index
        /// 3-1=2 is chosen.
        /// </summary>
        protected virtual void SelectPreviousDevice(object parameter)
        {
            AreaModelView parentArea = GetSelectedDeviceArea();
            if (parentArea != null)
            {
                int currentlySelectedIndex = CurrentIndexOfSelectedDeviceInArea(parentArea);

                if (currentlySelectedIndex > 0) //-1 for not found, 0 is first. all else > 0
                {
                    SetSelectedDeviceGroupModelView(GetDeviceGroupForArea(parentArea)[currentlySelectedIndex - 1]);
                }
                else
                {
                    //Logic to get the previous valid area with device to highlight.
                    AreaModelView previousArea = parentArea.GetPreviousLeafNode();
                    while (previousArea != null && GetDeviceGroupForArea(previousArea).Count <= 0)
                    {
                        previousArea = previousArea.GetPreviousLeafNode();
                    }

                    if (previousArea != null)
                    {
                        // The count is at least 1 because the loop skipped empty areas, so
                        // locationCount - 1 is a valid index.
                        int locationCount = GetDeviceGroupForArea(previousArea).Count;
                        //Setting the area to be the intermediate area navigated as we are at device level.
                        SelectedArea = previousArea;
                        //previous area obviously has a device selected.
                        SetSelectedDeviceGroupModelView(GetDeviceGroupForArea(previousArea)[(locationCount - 1)]);
                    }
                }
            }
        }

        /// <summary>
        /// Call this after anything that changes the selected group or an area's group list, since
        /// both commands' CanExecute depend on them.
        /// </summary>
        protected void RaiseExecuteChangedForNextAndPreviousDeviceGroupCommand()
        {
            RaiseCanExecuteChanged<object>(SelectNextDeviceCommand);
            RaiseCanExecuteChanged<object>(SelectPreviousDeviceCommand);
        }

        private void SelectedDeviceModelViewChanged()
        {
            if (this.SelectedDeviceGroupModelView != null && GetDevicesForDeviceGroup(SelectedDeviceGroupModelView).Count > 0)
            {
                // A device that already belongs to the new group is kept. FirstOrDefault gives
                // null when no device in the group is valid.
                if (this.SelectedDeviceModelView == null || GetDevicesForDeviceGroup(SelectedDeviceGroupModelView).Contains(this.SelectedDeviceModelView) == false)
                {
                    this.SelectedDeviceModelView = GetDevicesForDeviceGroup(SelectedDeviceGroupModelView).FirstOrDefault(p => IsValidDevice(p));
                }
            }
            else
            {
                this.SelectedDeviceModelView = null;
            }

            RaiseExecuteChangedForNextAndPreviousDeviceGroupCommand();
        }

        /// <summary>
        /// Repeats the checks of SelectNextDevice without selecting anything, so the command state
        /// and the move agree. The cost can grow with the number of following leaf areas, because
        /// each one is tested in turn.
        /// </summary>
        protected virtual bool CanSelectNextDevice(object sender)
        {
            bool canSelectNextDevice = false;
            AreaModelView areaModelView = GetSelectedDeviceArea();
            if (areaModelView != null)
            {
                int currentlySelectedIndex = CurrentIndexOfSelectedDeviceInArea(areaModelView);
                if (GetDeviceGroupForArea(areaModelView).Count > currentlySelectedIndex + 1)
                {
                    canSelectNextDevice = true;
                }
                else
                {
                    AreaModelView nextArea = areaModelView.GetNextLeafNode();
                    while (nextArea != null && GetDeviceGroupForArea(nextArea).Count <= 0)
                    {
                        nextArea = nextArea.GetNextLeafNode();
                    }
                    if (nextArea != null)
                    {
                        //There are no more devices with selected area
                        canSelectNextDevice = true;
                    }
                }
            }
            return canSelectNextDevice;
        }

        protected virtual int CurrentlySelectedIndex()
        {
            // The index of the selected group in SelectedArea's list, or -1 when the group is
            // absent.
            return GetDeviceGroupForArea(SelectedArea).IndexOf(SelectedDeviceGroupModelView);
        }

        protected virtual bool CanSelectPreviousDevice(object sender)
        {
            bool canSelectPreviousDevice = false;
            AreaModelView areaModelView = GetSelectedDeviceArea();
            if (areaModelView != null)
            {
                //if call the CurrentIndexOfSelectedDevice when no device found, it will ask every device to query their parent, expensive call.
                if (GetDeviceGroupForArea(areaModelView).Count > 0)
                {
                    int currentlySelectedIndex = CurrentIndexOfSelectedDeviceInArea(areaModelView);
                    if (currentlySelectedIndex > 0)  //-1 for not found, 0 is first. all else > 0
                    {
                        canSelectPreviousDevice = true;
                    }
                    else
                    {
                        AreaModelView previousArea = areaModelView.GetPreviousLeafNode();
                        while (previousArea != null && GetDeviceGroupForArea(previousArea).Count <= 0)
                        {
                            previousArea = previousArea.GetPreviousLeafNode();
                        }
                        if (previousArea != null)
                        {
                            canSelectPreviousDevice = true;
                        }
                    }
                }

            }
            return canSelectPreviousDevice;
        }

        /*
         * Selection changes that results in a valid area with device needs to proceed normally.
         * Selection changes that don't contain a device, This call will prevent highlighting on the treeview.
         * if the selected area is valid on the projct, selection of next area containing device will be triggered separately by command.
         */
        private bool CanExecuteSelectedItemChanged(object sender)
        {
            return canExecuteSelectedItemChanged;
        }

        private void OnProgramActionChanged(UIEventArgs<ProgramAction> eventArgs)
        {
            // Reselection runs only on a real change of action. The null argument is passed on
            // because the base GetFirstSelectedAreaWithDevices does not read it.
            if (this.selectedProgramAction != eventArgs.Data)
            {
                this.selectedProgramAction = eventArgs.Data;
                GetFirstSelectedAreaWithDevices(null);
            }
        }

        private void OnUIStateQuery(EventArgs args)
        {
            // Republishes the current area and device as ObjectSelectedEvent so a screen that asks
            // can catch up. The area is sent even if it is not a leaf, and nothing is sent for a
            // null field.
            if (this.selectedArea != null)
            {
                EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(new UIEventArgs(UIContext, this.selectedArea));
            }

            if (this.selectedDeviceModelView != null)
            {
                EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(new UIEventArgs(UIContext, GetDeviceModelViewToPublish(this.selectedDeviceModelView)));
            }
        }

        protected virtual void GetFirstSelectedAreaWithDevices(UIEventArgs args)
        {
            //Check for both Selected Area and Device because status could've been persisted but the user might've left
            //the Program Tab with no device found. To ensure this, we select an area with devices when the user comes back to the tab.

            if (this.SelectedArea == null || this.SelectedDeviceGroupModelView == null)
            {
                SelectFirstLeafAreaWithDevices();
            }
            else if (this.SelectedDeviceGroupModelView != null && this.SelectedDeviceModelView == null)
            {
                // A group that has devices but no selected device gets its first valid device. A
                // group with no devices is cleared, and selection restarts from the first leaf
                // area with groups.
                if (this.GetDevicesForDeviceGroup(this.SelectedDeviceGroupModelView).Count > 0)
                {
                    this.SelectedDeviceModelView = GetDevicesForDeviceGroup(SelectedDeviceGroupModelView).FirstOrDefault(p => IsValidDevice(p));
                }
                else
                {
                    this.SelectedDeviceGroupModelView = null;
                    SelectFirstLeafAreaWithDevices();
                }
            }

            RaiseExecuteChangedForNextAndPreviousDeviceGroupCommand();
        }

        private void DeviceGroupModelViewCollection_CollectionChanged(CollectionChangeEventArgs eventArgs)
        {
            // Watches only the selected leaf area's group collection. An add selects a new item
            // only when no group is selected. Removing the selected group publishes a deselect for
            // the current device and moves to a neighbour. Any other action only refreshes the
            // command state.
            switch (eventArgs.Value.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    OnDeviceAdded(eventArgs.Value.NewItems);
                    break;

                case NotifyCollectionChangedAction.Remove:
                    // Removing groups other than the selected one keeps the current selection.
                    if (eventArgs.Value.OldItems.Contains(this.SelectedDeviceGroupModelView))
                    {
                        var uiEventArgs = new UIEventArgs(UIContext, SelectedDeviceModelView);
                        EventMessenger.PublishEvent<ObjectDeSelectedEvent, UIEventArgs>(uiEventArgs);
                        SelectAvailableDevice();
                    }
                    break;
            }

            RaiseExecuteChangedForNextAndPreviousDeviceGroupCommand();
        }

        protected virtual void OnDeviceAdded(IList items)
        {
            if (this.SelectedDeviceGroupModelView == null)
            {
                // Takes the first added item. An item that is not a DomainObjectModelViewBase
                // becomes null through the as cast.
                this.SelectedDeviceGroupModelView = items[0] as DomainObjectModelViewBase;
            }
        }

        private void DeviceModelViewCollection_CollectionChanged(CollectionChangeEventArgs eventArgs)
        {
            // When the selected device is null or deleted, the first valid device of the current
            // group is chosen; if there is none, a neighbouring group is chosen. A device that is
            // still live is also abandoned when no group is selected or the group reports no valid
            // devices.
            if (this.SelectedDeviceModelView == null || this.SelectedDeviceModelView.IsDeleted)
            {
                if (this.SelectedDeviceGroupModelView != null)
                {
                    if (GetDevicesForDeviceGroup(SelectedDeviceGroupModelView).Count > 0)
                    {
                        var device = GetDevicesForDeviceGroup(SelectedDeviceGroupModelView).FirstOrDefault(p => IsValidDevice(p));
                        if (device == null)
                        {
                            SelectAvailableDevice();
                        }
                        else
                        {
                            this.SelectedDeviceModelView = device;
                        }
                    }
                    else
                    {
                        SelectAvailableDevice();
                    }
                }
            }
            else if (this.SelectedDeviceGroupModelView == null || !HasValidDevice(this.SelectedDeviceGroupModelView))
            {
                //Device collection always contains a device because of Command selection changes. OR device will be deleted OR Device will be added.
                // Device gets deleted after second re-scan because there were no device found. Select a new device
                SelectAvailableDevice();
            }
        }

        private void SelectAvailableDevice()
        {
            // Forward is tried first, then backward, both from the area of the selected group. If
            // neither is possible, selection restarts from the root, which can leave both the area
            // and the group null when no leaf area has groups.
            if (CanSelectNextDevice(null))
            {
                SelectNextDevice(null);
            }
            else if (CanSelectPreviousDevice(null))
            {
                SelectPreviousDevice(null);
            }
            else
            {
                SelectFirstLeafAreaWithDevices();
            }
        }

        private void SelectedArea_PropertyChanged(PropertyChangeEventArgs eventArgs)
        {
            // Attached only to the selected leaf area, and acts only when IsDeleted changes and
            // the area now reports itself deleted.
            if (eventArgs.Value.PropertyName == "IsDeleted")
            {
                if (this.SelectedArea != null && this.SelectedArea.IsDeleted)
                {
                    //Handling for Delete - When the selected Area is deleted, SelectedItem is immediately set to null.
                    // To handle this case and reselect another tree node.
                    SelectFirstLeafAreaWithDevices();
                }
            }
        }

        protected AreaModelView GetFirstAreaWithDevices(AreaModelView startingAreaModelView)
        {
            // Returns the start itself if it has groups. Otherwise each next leaf in
            // GetNextLeafNode order is tried until one has groups, and null is returned when none
            // is left.
            AreaModelView nextAreaModelView = startingAreaModelView;

            while (nextAreaModelView != null && GetDeviceGroupForArea(nextAreaModelView).Count <= 0)
            {
                nextAreaModelView = nextAreaModelView.GetNextLeafNode();
            }

            return nextAreaModelView;
        }

        protected void SelectFirstLeafAreaWithDevices()
        {
            AreaModelView root = ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView;
            // The area setter ignores an equal area and raises no events for it, but the group is
            // still reassigned to that area's first group.
            this.SelectedArea = GetFirstAreaWithDevices(root);
            SelectFirstDeviceInTheArea();
        }

        protected virtual void SelectFirstDeviceInTheArea()
        {
            // An instance area, or an area with no groups, never gets a group here. The group
            // becomes null, and that also clears the device.
            if (this.SelectedArea != null && this.SelectedArea.IsInstanceArea == false && GetDeviceGroupForArea(this.SelectedArea).Count > 0)
            {
                this.SelectedDeviceGroupModelView = GetDeviceGroupForArea(this.SelectedArea).FirstOrDefault();
            }
            else
            {
                this.SelectedDeviceGroupModelView = null;
            }
        }

        protected virtual void AddEventListeners(AreaModelView areaModelView)
        {
            // The area setter calls this only for leaf areas, but calls RemoveEventListeners for
            // every outgoing area.
            AddPropertyChangeListener(areaModelView, SelectedArea_PropertyChanged);
            AddCollectionChangeListener(GetDeviceGroupCollection(areaModelView), DeviceGroupModelViewCollection_CollectionChanged);
        }

        protected virtual void RemoveEventListeners(AreaModelView areaModelView)
        {
            RemovePropertyChangeListener(areaModelView, SelectedArea_PropertyChanged);
            RemoveCollectionChangeListener(GetDeviceGroupCollection(areaModelView), DeviceGroupModelViewCollection_CollectionChanged);
        }

        protected override void OnProcessorSystemSelected(UIEventArgs eventArguments)
        {
            // The area list is always re-read, but reselection happens only once the model is
            // initialized.
            this.RaisePropertyChangedEvent("AreasCollectionView");
            if (Initialized)
            {
                SelectFirstLeafAreaWithDevices();
            }
        }

        private DomainObjectModelViewBase GetDeviceModelViewToPublish(DomainObjectModelViewBase deviceModelView)
        {
            DomainObjectModelViewBase modelView = selectedDeviceModelView;

            // Why publishing selectedDeviceModelView's SensorModelView instead of selectedDeviceModelView itself - We need UI in sync with this.
            //  Control station in device view mode is of expander. UI checks for isexpanded to Enable of Disable Preset checkbox's enable state.
            var controlStation = deviceModelView as ControlStationDeviceModelView;
            // A control station whose sensor model view is programmable is published as that
            // sensor; in every other case the selected device field is published.
            if ((controlStation != null && controlStation.SensorModelView != null) && controlStation.SensorModelView.IsProgrammableDevice)
            {
                modelView = controlStation.SensorModelView;
            }

            return modelView;
        }

        protected override void OnObjectSelected(UIEventArgs eventArguments)
        {
            // Only selecting the Program main tab in the Application context triggers reselection.
            // The base handler always runs afterwards.
            if (eventArguments.UIContext == UIContext.Application)
            {
                ApplicationMainTab? tabName = eventArguments.Data as ApplicationMainTab;
                if (tabName != null && tabName == ApplicationMainTab.Program)
                {
                    GetFirstSelectedAreaWithDevices(eventArguments);
                }
            }
            base.OnObjectSelected(eventArguments);
        }

        protected virtual ObservableCollection<DomainObjectModelViewBase> GetDeviceGroupCollection(AreaModelView area)
        {
            // The default device groups are the area's ProgrammableDeviceCollection. Overriding
            // this changes both what the listeners watch and what navigation walks, because
            // GetDeviceGroupForArea returns this collection by default.
            return area.ProgrammableDeviceCollection;
        }

        internal virtual IList<DomainObjectModelViewBase> GetDeviceGroupForArea(AreaModelView area)
        {
            return GetDeviceGroupCollection(area);
        }

        internal virtual ObservableCollection<DomainObjectModelViewBase> GetDevicesForDeviceGroup(DomainObjectModelViewBase deviceGroup)
        {
            // These default implementations cast to IProgrammableGroup, so any object passed in
            // must implement it. Otherwise the cast throws InvalidCastException, unless a subclass
            // overrides the method.
            return ((IProgrammableGroup)deviceGroup).ProgrammableDeviceModelViewCollection;
        }

        internal virtual bool IsValidDevice(DomainObjectModelViewBase device)
        {
            return ((IProgrammableGroup)device).IsProgrammableDevice;
        }

        internal virtual bool HasValidDevice(DomainObjectModelViewBase device)
        {
            return ((IProgrammableGroup)device).HasProgrammableDevices;
        }
    }
}
