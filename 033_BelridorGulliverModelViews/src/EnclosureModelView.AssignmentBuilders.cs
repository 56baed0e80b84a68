/*
 * Keeps a panel's numbered slot list (EnclosureAssignmentCollection), its input sensor connection
 * list, its PoE accessors and its selected component in step with the devices, link nodes, panel
 * components and processors placed in it. BuildEnclosureAssignmentCollection and
 * BuildEnclosureAssignmentCollectionForESNEco walk the enclosure's assignment groups and fill the
 * slot list: one slot per switch leg controller, or a run of slots per link. Collection-changed
 * handlers then edit that shared list as link nodes or components come and go. The insert and
 * remove helpers shift AssignmentIndexInGroup so that numbering inside a link or device position
 * stays contiguous, and they pick where in the list a new slot goes. Input sensor connections are
 * built from the slot list or the first device, and they are patched when a slot's Assignment
 * changes.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Utilities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace Belridor.Gulliver.ModelViews;

public partial class EnclosureModelView : DeviceGroupModelViewBase, IFirmwareUpgradeSupport, IParentModelViewType<AreaModelView, Area>
{
	/// <summary>
	/// Pairs each sensor connection of the single device behind the slots with the slot at the same
	/// position, keyed by that slot's DisplayName. For example, the third connection (index 2) is
	/// keyed by EnclosureAssignmentCollection[2].DisplayName. The slot list must hold at least as
	/// many slots as the device has connections, and it must not be empty, because index 0 is read
	/// first.
	/// </summary>
	private void CreateInputSensorConnectionsForIO()
    {
        int index;
        EnclosureAssignment assignment;
        // Every slot must point into one EnclosureDeviceModelView, taken from the first slot. The
        // cast throws if that parent is some other type.
        EnclosureDeviceModelView selectedDevice = (EnclosureDeviceModelView)EnclosureAssignmentCollection[0].Assignment.ParentModelView;
        // Checks that all slots share this parent before any list is built, so a mixed slot list
        // fails without replacing inputSensorConnections.
        foreach (EnclosureAssignment item in EnclosureAssignmentCollection)
        {
            if (selectedDevice != item.Assignment.ParentModelView)
            {
                //Should never happen
                throw new Exception("All SWL Controllers in EnclosureAssignmentCollection does not have same ParentModelView.");
            }
        }

        // The list is replaced with a new instance rather than cleared, so callers raise the
        // InputSensorConnections notification after this returns.
        inputSensorConnections = new SortableObservableCollection<KeyValuePair<object, WiredDevicePlaceholder>>();

        index = -1;
        assignment = null;
        foreach (SensorConnectionModelViewBase sensorConnection in selectedDevice.SensorConnectionModelViewCollection)
        {
            // IndexOf gives the position of the first equal item in the device's collection, and
            // that position selects the slot used for the key.
            index = selectedDevice.SensorConnectionModelViewCollection.IndexOf(sensorConnection);
            assignment = EnclosureAssignmentCollection[index];
            KeyValuePair<object, WiredDevicePlaceholder> kp = new(assignment.DisplayName, new WiredDevicePlaceholder(sensorConnection));
            inputSensorConnections.Add(kp);
        }
    }

    /// <summary>
    /// For this device kind the keys are one-based integers rather than slot names, so the first
    /// connection gets key 1 and the fourth gets key 4. Only the first device in
    /// deviceModelViewCollection is read.
    /// </summary>
    private void CreateInputSensorConnectionsForHWICCI()
    {
        var selectedDevice = deviceModelViewCollection[0];
        inputSensorConnections = new SortableObservableCollection<KeyValuePair<object, WiredDevicePlaceholder>>();
        int index = -1;
        foreach (SensorConnectionModelViewBase sensorConnection in selectedDevice.SensorConnectionModelViewCollection)
        {
            index = selectedDevice.SensorConnectionModelViewCollection.IndexOf(sensorConnection);
            KeyValuePair<object, WiredDevicePlaceholder> kp = new(index + 1, new WiredDevicePlaceholder(sensorConnection));
            inputSensorConnections.Add(kp);
        }
    }

	/// <summary>
	/// Keeps inputSensorConnections in line when a slot is pointed at another switch leg
	/// controller. It ignores all other property changes.
	/// </summary>
	private void EnclosureAssignment_PropertyChanged(object sender, PropertyChangedEventArgs e)
	{
		EnclosureAssignment enclosureAssignment = (EnclosureAssignment)sender;
		if (e.PropertyName != nameof(EnclosureAssignment.Assignment))
		{
			return;
		}


		// Drops the entries keyed by this slot's DisplayName string, which are the keys the I/O
		// builder makes, and those keyed by the slot object itself, which are added below. The
		// "as string" test never matches integer keys. ToList takes a snapshot
		// first, because removing items while enumerating the live collection would throw.
		foreach (KeyValuePair<object, WiredDevicePlaceholder> item in
			inputSensorConnections.Where(e => enclosureAssignment.DisplayName == e.Key as string || ReferenceEquals(e.Key, enclosureAssignment)).ToList())
		{
			inputSensorConnections.Remove(item);
		}

		// A slot that was cleared gets no new entries, so its connections simply disappear from
		// the list.
		if (enclosureAssignment.Assignment != null)
		{
			EnclosureDeviceModelView selectedDevice = (EnclosureDeviceModelView)enclosureAssignment.Assignment.ParentModelView;
			foreach (SensorConnectionModelViewBase sensorConnection in selectedDevice.SensorConnectionModelViewCollection)
			{
				// New entries are keyed by the EnclosureAssignment object itself, one per sensor
				// connection of the newly assigned device.
				KeyValuePair<object, WiredDevicePlaceholder> kp = new KeyValuePair<object, WiredDevicePlaceholder>(enclosureAssignment, new WiredDevicePlaceholder(sensorConnection));
				inputSensorConnections.Add(kp);
			}
		}
	}

	/// <summary>
	/// Notifies this panel's filtered processor list, then walks up through every enclosing
	/// AreaModelView so each ancestor refreshes ChildProcessorCollection.
	/// </summary>
	public void RaiseProcessorModelViewCollectionChanged()
    {
        //Raise PropertyChanged event for own collection
        OnPropertyChanged("ProcessorModelViewCollectionFilteredOnLinkType");

        // The walk stops at the first parent that is not an AreaModelView, because "as" yields
        // null there. The initial direct cast throws if this panel's own parent is another
        // non-null type.
        for (var parentModelView = (AreaModelView)ParentModelView; parentModelView != null; parentModelView = (parentModelView.ParentModelView as AreaModelView))
        {
            parentModelView.OnPropertyChanged("ChildProcessorCollection");
        }
    }

    /// <summary>
    /// Only the first item of NewItems or OldItems is handled, so each event is treated as a
    /// single-item change.
    /// </summary>
    private void PanelComponentModelViewCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        IPanelComponentModelView newPanelComponentModelView = null;
        switch (e.Action)
        {
            case NotifyCollectionChangedAction.Add:
                {
                    // Adding a PoE switch clears the cached port list and registers a PoE
                    // connection accessor whose Data is that switch.
                    newPanelComponentModelView = (IPanelComponentModelView)e.NewItems[0];
                    if (newPanelComponentModelView is PoESwitchModelView poESwitchModelView)
                    {
                        poEPortModelViewCollection = null;
                        accessors.Add(new PoEConnectionAccessor(poESwitchModelView, InputOutputOptionType.PoEConnection));
                    }

                    break;
                }

            case NotifyCollectionChangedAction.Remove:
                {
                    // The removed accessor is matched by its type and by reference to the removed
                    // switch. If no accessor matches, nothing is removed.
                    newPanelComponentModelView = (IPanelComponentModelView)e.OldItems[0];
                    if (newPanelComponentModelView is PoESwitchModelView poESwitchToRemove)
                    {
                        poEPortModelViewCollection = null;
                        var accessor = accessors.FirstOrDefault(acc => acc.Type == InputOutputOptionType.PoEConnection && acc.Data == poESwitchToRemove);
                        if (accessor != null)
                        {
                            accessors.Remove(accessor);
                        }
                    }

                    break;
                }

            // A move records the item only so the selection check below can run. Replace and Reset
            // leave newPanelComponentModelView null and raise only the collection notification.
            case NotifyCollectionChangedAction.Move:
                {
                    newPanelComponentModelView = (IPanelComponentModelView)e.NewItems[0];
                    break;
                }
        }

        OnPropertyChanged(nameof(PanelComponentModelViewCollection));
        // Selection is changed only when the current one is missing, soft-deleted, or no longer
        // selectable. Otherwise the user's choice stays.
        if (newPanelComponentModelView != null)
        {
            //Add and Remove(soft delete) cases
            if ((SelectedComponent == null) || SelectedComponent.IsDeleted || !CanSetAsSelectedComponent(SelectedComponent))
            {
                // When the changed component is deleted, selection falls to the first selectable
                // component. If none is selectable it falls to index 0, and if the list is empty
                // it becomes null.
                if (newPanelComponentModelView.IsDeleted)
                {
                    if (this.PanelComponentModelViewCollection.Any())
                    {
                        SelectedComponent = this.PanelComponentModelViewCollection.FirstOrDefault(component => CanSetAsSelectedComponent(component)) ??
                                            this.PanelComponentModelViewCollection[0];
                    }
                    else
                    {
                        SelectedComponent = null;
                    }
                }
                else //Add case
                {
                    // An added or moved component that is not deleted becomes the selection.
                    SelectedComponent = newPanelComponentModelView;
                }
            }

            // These dependent properties are refreshed only after an add, remove or move, never
            // after a replace or reset.
            OnPropertyChanged(nameof(AvailablePoEPorts));
            OnPropertyChanged(nameof(AvailablePoEPortsForBuildingNetwork));
            OnPropertyChanged(nameof(PoEPortConnectedToBuildingNetwork));
            OnPropertyChanged(nameof(IsConnectedToBuildingNetwork));
            OnPropertyChanged(nameof(TotalLoadsCount));
            OnPropertyChanged(nameof(IsControlPanelType));
            OnPropertyChanged(nameof(IsESNSupportsInterface));
            OnPropertyChanged(nameof(CanSetAsEmergency));
        }
    }

    /// <summary>
    /// Any change to the processor list recalculates the project-wide flags, refreshes the
    /// processor views up the area chain and updates the hub's BACnet flag.
    /// </summary>
    void ProcessorModelViewCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        //Recalculate ProjectModelView.HasProgrammableDevices
        ProjectModelView.RecalculateHasProgrammableDevices();

        //Recalculate ProjectModelView.HasAddressableDevices
        ProjectModelView.RecalculateHasAddressableDevices();

        //Recalculate ProjectModelView.HasUserAssignableObjects
        ProjectModelView.RecalculateHasUserAssignableObjects();

        //RC-1471 Hide the PWL tabs for devices if there are no processors 
        RaiseProcessorModelViewCollectionChanged();

        // To refresh the UI elements for IsBACnetEnabledOnHub
        OnPropertyChanged("IsBACnetEnabledOnHub");

        // NumberOfProcessors mirrors the collection count after every change, including a reset to
        // zero.
        NumberOfProcessors = ProcessorModelViewCollection.Count;

        // To refresh the ProcessorName in ESN
        foreach (var processor in ProcessorModelViewCollection)
        {
            // Each remaining processor re-raises ProcessorName, so names that depend on the set of
            // processors are re-read.
            processor.OnPropertyChanged("ProcessorName");
        }
    }

    /// <summary>
    /// An existing list is cleared even when no devices remain. With zero devices the list stays
    /// empty and no InputSensorConnections notification is raised.
    /// </summary>
    public void BuildInputSensorConnections()
    {
        //Build input sensor connections only for I/O Controller and HWI/CCI
        if (IsInputSupported && inputSensorConnections != null)
        {
            inputSensorConnections.Clear();
        }
        if (IsInputSupported && DeviceModelViewCollection.Count > 0)
        {
            CreateInputSensorConnections();
            OnPropertyChanged("InputSensorConnections");
        }
    }

    /// <summary>
    /// Builds slots only for Device groups. The one-based counter still advances for every group,
    /// so a link keeps its group's position: with groups [SwitchLeg, Device] the link is created
    /// with index 2.
    /// </summary>
    public void BuildEnclosureAssignmentCollectionForESNEco()
    {
        ReadOnlyCollection<EnclosureAssignmentGroup> assignmentGroupCollection = this.Enclosure.GetAssignmentGroups();
        int assignmentGroupCollectionIndex = 1;
        foreach (EnclosureAssignmentGroup assignmentGroup in assignmentGroupCollection)
        {
            if (assignmentGroup.AssignmentGroupType == EnclosureAssignmentGroupType.Device)
            {
                //ESN/ECO will have only array/Link.Add an enclosure for every object(SWL/LB/IO/MB) in the Link so that it can be associated to a Link Device / Link Node in EnclosureAssignmentListView
                CreateAssignmentCollectionForLink(assignmentGroup, assignmentGroupCollectionIndex);
            }
            assignmentGroupCollectionIndex++;
        }
    }

    /// <summary>
    /// Fills the slot list from the enclosure's assignment groups, then orders it by
    /// DevicePosition. Switch leg groups and link groups use different builders, and other group
    /// types are skipped but still counted.
    /// </summary>
    void BuildEnclosureAssignmentCollection()
    {
        ReadOnlyCollection<EnclosureAssignmentGroup> assignmentGroupCollection = this.Enclosure.GetAssignmentGroups();
        int assignmentGroupCollectionIndex = 1;
        foreach (EnclosureAssignmentGroup assignmentGroup in assignmentGroupCollection)
        {
            switch (assignmentGroup.AssignmentGroupType)
            {
                //Create the EnclosureAssignment objects for all the Assignments of each type of assignmentGroup. This will create the proper data structure to indicate, if
                // EnclosureAssignment is associated with an Switch Leg Controller - It will return SWLControllerModelView object while calling GetEnclosureAssignments() in EnclosureListView
                // or it is part of a Link - It will return LinkModelView to EnclosureListView which can then treat it as a Link and show all the Link Nodes on that link.

                // In case of AssignmentGroupType.SwitchLeg, we create EnclosureAssignment for only present assignments within that group, as Switchlegs indexes may not
                // be sequential. ex. Group with Switch Leg indexes -1,2,4. So three EnclosureAssignment objects will be created
                case EnclosureAssignmentGroupType.SwitchLeg:
                    {
                        CreateAssignmentCollectionForSwitchLegController(assignmentGroup);
                    }
                    break;

                case EnclosureAssignmentGroupType.Device:
                    {
                        // The counter passed in is the group's one-based position among all
                        // groups, not among link groups only.
                        CreateAssignmentCollectionForLink(assignmentGroup, assignmentGroupCollectionIndex);
                        //If the Panel is HyperBelridor Panel or Standard Panel and All the Assignments of Link Nodes are used, we need to show empty divider unless this is the last Link Node that can exist.
                        if (assignmentGroupCollectionIndex != assignmentGroupCollection.Count &&
                            !EnclosureType.IsDinRailPanel() && !EnclosureType.IsDeviceContainer())
                        {
                            // The divider copies the DevicePosition of the last slot just added,
                            // so it stays next to that link when the list is sorted by position.
                            // It is not added after the final group, nor for DIN rail panels or
                            // device containers.
                            EnclosureAssignmentCollection.Add(new EnclosureAssignment(true, EnclosureAssignmentCollection[EnclosureAssignmentCollection.Count - 1].DevicePosition));
                        }

                        break;
                    }
            }
            assignmentGroupCollectionIndex++;
        }

        //Sorts (moves `IsDivider` items to the end) and Removes Empty Divider After Sorting (Initial list items can be Divider)
        if (EnclosureAssignmentCollection.Count > 0)
        {
            // The list is ordered by DevicePosition only. Slots at equal positions are compared on
            // nothing else.
            this.EnclosureAssignmentCollection.Sort(t => t.DevicePosition);

            // Only one leading divider is removed. Dividers further down the list remain as
            // separators.
            if (EnclosureAssignmentCollection[0].IsDivider)
            {
                EnclosureAssignmentCollection.RemoveAt(0);
            }
        }

        //UI Updates should happen in view. If UI needed button update due to any collection changes then explicit trigger should be called.
        base.RaisePropertyChangedEvent(nameof(NumberOfEnclosureAssignmentsWithoutDivider));
    }

    /// <summary>
    /// Always returns false whatever it is given, so drag is refused for every item.
    /// </summary>
    bool CanDrag(object enclosureModelView)
    {
        return false;
    }

    /// <summary>
    /// Always returns false whatever it is given, so drop is refused for every item.
    /// </summary>
    bool CanDrop(object enclosureModelView)
    {
        return false;
    }

    /// <summary>
    /// Adds one slot per switch leg controller in the group, in the group's order. switchLegSlot
    /// advances only when a model view was found, so slot numbers stay consecutive over the
    /// controllers that resolve.
    /// </summary>
    private void CreateAssignmentCollectionForSwitchLegController(EnclosureAssignmentGroup enclosureAssignmentGroup)
    {
        //Create a separate switch Legs for the panel or the processor.(SWLLink1) 
        uint switchLegSlot = 1;
        SwitchLegControllerModelView swLControllerModelView = null;
        foreach (Belridor.Gulliver.DomainObjects.SwitchLegControllerEnclosureGroupAssignment switchLegControllerEnclosureGroupAssignment in enclosureAssignmentGroup.Assignments)
        {
            // ChannelSwitchLegController views are looked up by the domain object's Id. Every
            // other controller type is looked up by the domain object itself.
            if (switchLegControllerEnclosureGroupAssignment.SwitchLegController.GetType() == typeof(ChannelSwitchLegController))
            {
                swLControllerModelView = (SwitchLegControllerModelView)ModelViewCache.GetModelView(((DomainObjectBase)switchLegControllerEnclosureGroupAssignment.SwitchLegController).Id, typeof(SwitchLegControllerModelView));
            }
            else
            {
                swLControllerModelView = (SwitchLegControllerModelView)ModelViewCache.GetModelView((DomainObjectBase)switchLegControllerEnclosureGroupAssignment.SwitchLegController, typeof(SwitchLegControllerModelView));
            }

            // A controller whose model view is not in the cache is skipped and gets no slot.
            if (swLControllerModelView != null)
            {
                int addressOnLinkStartingOne;
                // On these panel types every controller shares position 1. Elsewhere the position
                // is the owning device's Position, converted to int.
                if (IsSpecGradePanel || IsGPPanel || (IsGenericPanel && PowerPanelModelSolution.PanelType == PanelType.GPBehindDoor))
                {
                    addressOnLinkStartingOne = 1;
                }
                else
                {
                    addressOnLinkStartingOne = Convert.ToInt32((swLControllerModelView.DeviceModelView as EnclosureDeviceModelView).Position);
                }

                // The first controller seen at a position adds a divider with that position ahead
                // of its slots. That divider is what separates one device's slots from the next
                // after sorting.
                if (!enclosureAssignmentCollection.Any(t => t.DevicePosition == addressOnLinkStartingOne))
                {
                    this.EnclosureAssignmentCollection.Add(new EnclosureAssignment(true, addressOnLinkStartingOne));
                }

                string displayName;

                // DRP module CCO assignments always get an empty name.
                if (swLControllerModelView.IsDRPModuleCCOAssignment)
                {
                    displayName = String.Empty;
                }
                else
                {
                    // && binds tighter than ||, so this reads: not a QS DIN rail panel, and either
                    // (position is not 1 and the assignment has no index) or (a MyRoom surface
                    // panel without a composite accessor) or (MyRoom LV16 panel).
                    if (!IsQSDinRailPanel && (addressOnLinkStartingOne != 1 && switchLegControllerEnclosureGroupAssignment.AssignmentIndex.HasValue == false ||
                                              (EnclosureType == EnclosureType.PanelModule_16_480V_MyRoom_Surface && !this.IsCompositeAccessorSelected || (this.MultipleSwitchLegAssignmentGroupsAvalaible))))
                    {
                        uint enclosureAssignmentIndexForSameSwitchLegController;
                        if (this.enclosureAssignmentCollection.Any(t => t.DevicePosition == addressOnLinkStartingOne))
                        {
                            // The suffix is one more than the AssignmentIndexInGroup of the last
                            // slot already at this position. If that slot's index is 2 at position
                            // 3, the name is "3-3".
                            enclosureAssignmentIndexForSameSwitchLegController = this.enclosureAssignmentCollection.Last(t => t.DevicePosition == addressOnLinkStartingOne).AssignmentIndexInGroup + 1;
                        }
                        else
                        {
                            enclosureAssignmentIndexForSameSwitchLegController = 1;
                        }

                        displayName = addressOnLinkStartingOne.ToString() + ('-' + enclosureAssignmentIndexForSameSwitchLegController.ToString());
                    }
                    else
                    {
                        if (this.IsXPPanel || (IsGenericPanel && PowerPanelModelSolution.PanelType == PanelType.XPBehindDoor))
                        {
                            // XP panels, and generic panels behind an XP door, show the running
                            // slot number, so the third resolved controller is named "3".
                            displayName = switchLegSlot.ToString();
                        }
                        else
                        {
                            displayName = switchLegControllerEnclosureGroupAssignment.DisplayName;
                        }
                    }
                }

                // A switch leg slot has no link. Its AssignmentIndexInGroup is the running slot
                // number, and its DevicePosition is the address worked out above.
                EnclosureAssignment enclosureAssignment = new EnclosureAssignment(displayName, null, enclosureAssignmentGroup.AssignmentGroupType, switchLegSlot, swLControllerModelView, addressOnLinkStartingOne);
                this.EnclosureAssignmentCollection.Add(enclosureAssignment);
                switchLegSlot++;
            }
        }
    }

    /// <summary>
    /// Delegates to IsMyRoomLV16Panel on this panel's ModelInfo.
    /// </summary>
    private bool MultipleSwitchLegAssignmentGroupsAvalaible => Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfoExtensionMethods.IsMyRoomLV16Panel(ModelInfo);

    /// <summary>
    /// Handles only the first item of each event, and only Add and Remove. Panels that are neither
    /// ECO DALI nor DIN rail keep their fixed slots and only re-point them. The other panels mark
    /// the slot being edited and remove slots on delete.
    /// </summary>
    void LinkNodeModelViewCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        LinkNodeModelView linkNodeModelView = null;
        int indexOfEnclosureAssigmentForLinkNode = -1;
        switch (e.Action)
        {
            case NotifyCollectionChangedAction.Add:
                if (!IsEcoDaliDevice && !this.EnclosureType.IsDinRailPanel())
                {
                    linkNodeModelView = (LinkNodeModelView)e.NewItems[0];
                    // The slot is found by offsetting from the link's first slot, so it is found
                    // even when the node's parent is not an enclosure device.
                    indexOfEnclosureAssigmentForLinkNode = GetIndexOfEnclosureAssigmentForLinkNode(linkNodeModelView);
                    if (linkNodeModelView.ParentModelView is EnclosureDeviceModelView)
                    {
                        //Reset to default switchLegController - This is needed because there can be Stale SWLController associated with LinkNode, if LinkNodes are removed from Link and then added back.
                        EnclosureAssignmentCollection[indexOfEnclosureAssigmentForLinkNode].Assignment = ((EnclosureDeviceModelView)linkNodeModelView.ParentModelView).SwitchLegControllerModelViewCollection[0];
                    }
                }
                //DRP Specific - For 1 to Many(Device) links - The link assignments has to be assigned to a proper group and proper switch Leg. We need to use the logic below to associate the assignment to the Group.
                else
                {
                    linkNodeModelView = (LinkNodeModelView)e.NewItems[0];
                    // Only the first slot flagged IsBeingModified is filled. If no slot is
                    // flagged, the added node changes nothing.
                    var enclosureAssignment = EnclosureAssignmentCollection.FirstOrDefault(assignment => assignment.IsBeingModified);
                    if (enclosureAssignment != null)
                    {
                        EnclosureDeviceModelView enclosureDeviceModelView = (EnclosureDeviceModelView)linkNodeModelView.ParentModelView;
                        // A ballast node gets the controller for its output number. The first
                        // controller of the device is used when that lookup returns null.
                        enclosureAssignment.Assignment = enclosureDeviceModelView.GetSwitchLegController(GetAssociatedBallastSwitchLegControllerOutputNumber(linkNodeModelView)) ?? enclosureDeviceModelView.SwitchLegControllerModelViewCollection[0];
                    }
                }

                break;
            case NotifyCollectionChangedAction.Remove:
                // Removal deletes a slot only for ECO DALI devices and DIN rail panels. Other
                // panels keep the slot so its position stays reserved.
                if (IsEcoDaliDevice || this.EnclosureType.IsDinRailPanel())
                {
                    linkNodeModelView = (LinkNodeModelView)e.OldItems[0];

                    //Remove the Unused Enclosure Assignment that are part of Device Containers DIN	Rail and IOT Gateway modules.
                    RemoveEnclosureAssignmentAndResetAddressInGroup(linkNodeModelView);
                }

                break;
        }
    }

    /// <summary>
    /// Picks which output of a device a link node drives. Only a ballast with more than one switch
    /// leg controller uses the node's LinkNodeInfoNumber, so a four-output ballast node numbered 3
    /// returns 3. Every other case returns 1.
    /// </summary>
    static ushort GetAssociatedBallastSwitchLegControllerOutputNumber(LinkNodeModelView linkNode)
    {
        EnclosureDeviceModelView enclosureDeviceModelView = linkNode.ParentModelView as EnclosureDeviceModelView;
        if (enclosureDeviceModelView is not null
            && enclosureDeviceModelView.IsBallast
            && enclosureDeviceModelView.SwitchLegControllerModelViewCollection.Count > 1)
        {
            // The cast to ushort keeps only the low 16 bits of the number.
            return (ushort)linkNode.LinkNodeInfo.LinkNodeInfoNumber;
        }
        return 1;
    }

    /// <summary>
    /// Finds the slot that held this node's controller, skipping any slot that is mid-edit. It
    /// closes the gap in the loop's numbering, then removes the slot. If no slot matches, nothing
    /// changes.
    /// </summary>
    private void RemoveEnclosureAssignmentAndResetAddressInGroup(LinkNodeModelView linkNode)
    {
        EnclosureDeviceModelView enclosureDeviceModelView = (EnclosureDeviceModelView)linkNode.ParentModelView;
        SwitchLegControllerModelView oldSWLModelView = enclosureDeviceModelView.GetSwitchLegController(GetAssociatedBallastSwitchLegControllerOutputNumber(linkNode)) ?? enclosureDeviceModelView.SwitchLegControllerModelViewCollection[0];
        EnclosureAssignment enclosureAssignmentToRemove = EnclosureAssignmentCollection.FirstOrDefault(enclosureAssignment => enclosureAssignment.Assignment == oldSWLModelView && !enclosureAssignment.IsBeingModified);
        if (enclosureAssignmentToRemove != null)
        {
            //If linkNode coming from Link is removed. Enclosure assignment for the linkNode will be removed and the assignment edit group is updated.
            var existingEnclosureAssignemntOnLoop = GetEnclosureAssignmentsOnLoop(enclosureAssignmentToRemove.LinkModelView);
            // The counter starts at the removed slot's index and increases after each use. Each
            // later slot in collection order therefore takes the number one below its old one,
            // provided the numbers were contiguous before.
            uint indexForSequential = enclosureAssignmentToRemove.AssignmentIndexInGroup;
            foreach (EnclosureAssignment enclosureAssignment in existingEnclosureAssignemntOnLoop.Where(p => p.AssignmentIndexInGroup > indexForSequential).ToList())
            {
                //To make order Sequential when delete happens. Ex. Given [1,2,3,4,5] if 3 is deleted the correct sequence should be [1,2,3,4]
                enclosureAssignment.AssignmentIndexInGroup = indexForSequential++;
            }

            // Renumbering runs before removal. The removed slot is untouched because the filter
            // keeps only strictly larger indexes.
            EnclosureAssignmentCollection.Remove(enclosureAssignmentToRemove);
        }
    }

    /// <summary>
    /// Assigns a controller into the link at the given index and returns the slots it created, in
    /// order. A ballast parent brings all of its controllers, placed at consecutive indexes: a
    /// three-output ballast at index 5 fills 5, 6 and 7. Any other parent brings only the
    /// controller given.
    /// </summary>
    public List<EnclosureAssignment> AssignSwitchLegControllerToAssignmentAndResetAddressInGroup(int indexOfEnclosureAssignment, EnclosureAssignment existingAssignment, SwitchLegControllerModelView switchLegControllerToAssign)
    {
        List<EnclosureAssignment> newEnclosureAssignments = new List<EnclosureAssignment>();
        List<SwitchLegControllerModelView> switchLegControllersToAssign = new List<SwitchLegControllerModelView>() { switchLegControllerToAssign };
        if (switchLegControllerToAssign.ParentModelView is EnclosureDeviceModelView enclosureDeviceModelView)
        {
            if (enclosureDeviceModelView.IsBallast)
            {
                switchLegControllersToAssign = enclosureDeviceModelView.SwitchLegControllerModelViewCollection.ToList();
            }
        }
        // The index is post-incremented inside the lambda, so each controller's insert sees the
        // indexes already shifted by the previous one.
        switchLegControllersToAssign.ForEach(swl => newEnclosureAssignments.Add(AddSwitchLegControllerToAssignmentAndResetAddressInGroup(indexOfEnclosureAssignment++, existingAssignment, swl)));
        return newEnclosureAssignments;
    }

    /// <summary>
    /// Makes room at the given index by raising every slot at or above it by one, then creates the
    /// new slot with that index. It copies name, link and position from existingAssignment.
    /// </summary>
    private EnclosureAssignment AddSwitchLegControllerToAssignmentAndResetAddressInGroup(int indexOfEnclosureAssignment, EnclosureAssignment existingAssignment, SwitchLegControllerModelView switchLegControllerToAssign)
    {
        var existingEnclosureAssignemntOnLoop = GetEnclosureAssignmentsOnLoop(existingAssignment.LinkModelView);
        // The shift runs before the new slot exists, so no two slots on the loop share an index
        // once the new one is added.
        foreach (EnclosureAssignment enclosureAssignment in existingEnclosureAssignemntOnLoop.Where(p => p.AssignmentIndexInGroup >= indexOfEnclosureAssignment).ToList())
        {
            //To make order sequential when insert happens  Ex. Given [1,2,3,5,6,7] if 4 is inserted, sequece of [5,6,7] becomes [6,7,7]. 
            //To avoid this sequence of all indexes bigger than added must be recalculated.
            //New sequence will be [1,2,3,4,5,6,7].  InsertedIndex + 1 to 7 was sequential before insert.
            enclosureAssignment.AssignmentIndexInGroup += 1;
        }

        EnclosureAssignment newEnclosureAssignment = new EnclosureAssignment(existingAssignment.DisplayName, (LinkModelView)existingAssignment.LinkModelView, EnclosureAssignmentGroupType.Device, (uint)indexOfEnclosureAssignment, switchLegControllerToAssign, existingAssignment.DevicePosition);

        int indexOfEnclosureAssignmentToInsert = GetIndexOfEnclosureAssignmentToInsert(newEnclosureAssignment);
        // When no neighbour gives a valid position, or the position is past the end, the new slot
        // is appended.
        if (indexOfEnclosureAssignmentToInsert != -1 && indexOfEnclosureAssignmentToInsert < EnclosureAssignmentCollection.Count)
        {
            EnclosureAssignmentCollection.Insert(indexOfEnclosureAssignmentToInsert, newEnclosureAssignment);
        }
        else
        {
            EnclosureAssignmentCollection.Add(newEnclosureAssignment);
        }

        return newEnclosureAssignment;
    }

    /// <summary>
    /// Returns the list position for a new slot: just after its preceding sibling, or failing that
    /// at its following sibling. It returns -1 when neither is found.
    /// </summary>
    private int GetIndexOfEnclosureAssignmentToInsert(EnclosureAssignment existingAssignment)
    {
        int indexOfEnclosureAssignmentToAdd = -1;

        // Finding First SwitchLegAccessor in flow if CompositeAccessors
        SwitchLegAccessor switchLegAccessor = SelectedAccessor as SwitchLegAccessor;
        // With a composite accessor, the switch leg accessor is the one selected inside it.
        if (IsCompositeAccessorSelected)
        {
            switchLegAccessor = ((CompositeAccessor)SelectedAccessor).SelectedAccessor as SwitchLegAccessor;
        }

        if (switchLegAccessor != null)
        {
            // Trying to add as next EnclosureAssignment of existing assignment.
            indexOfEnclosureAssignmentToAdd = GetIndexOfEnclosureAssignmentToInsertAfter(existingAssignment);
            if (indexOfEnclosureAssignmentToAdd != -1)
            {
                indexOfEnclosureAssignmentToAdd++;
            }
            //If Can not insert as Next, Try to insert Before the previous EnclosureAssignment
            else
            {
                // In this branch the index is looked up in the accessor's own EnclosureAssignments
                // list.
                indexOfEnclosureAssignmentToAdd = GetIndexOfEnclosureAssignmentToInsertBefore(existingAssignment, switchLegAccessor.EnclosureAssignments);
            }
        }

        //Scenario where Switchleg Accessor is not there in flow. Just insert inside Link
        if (indexOfEnclosureAssignmentToAdd == -1)
        {
            // Trying to add as next EnclosureAssignment of existing assignment.
            indexOfEnclosureAssignmentToAdd = GetIndexOfEnclosureAssignmentToInsertAfter(existingAssignment);
            if (indexOfEnclosureAssignmentToAdd != -1)
            {
                indexOfEnclosureAssignmentToAdd++;
            }
            //If cannot insert as Next, Try to insert Before the previous EnclosureAssignment
            else
            {
                // The fallback looks the following sibling up in a snapshot of the whole slot
                // list.
                indexOfEnclosureAssignmentToAdd = GetIndexOfEnclosureAssignmentToInsertBefore(existingAssignment, EnclosureAssignmentCollection.ToList());
            }
        }

        return indexOfEnclosureAssignmentToAdd;
    }

    /// <summary>
    /// Finds the last slot, in list order, that has a lower AssignmentIndexInGroup. On DIN rail
    /// panels siblings share the same link, and elsewhere they share the same DevicePosition. It
    /// returns -1 when there is none.
    /// </summary>
    private int GetIndexOfEnclosureAssignmentToInsertAfter(EnclosureAssignment existingAssignment)
    {
        EnclosureAssignment enclosureAssignmentBeforeExisting = null;

        if (EnclosureType.IsDinRailPanel())
        {
            enclosureAssignmentBeforeExisting = EnclosureAssignmentCollection.LastOrDefault(assignmentToCheck => assignmentToCheck.AssignmentIndexInGroup < existingAssignment.AssignmentIndexInGroup
                                                                                                                                              && assignmentToCheck.LinkModelView == existingAssignment.LinkModelView);
        }
        else
        {
            enclosureAssignmentBeforeExisting = EnclosureAssignmentCollection.LastOrDefault(assignmentToCheck => assignmentToCheck.AssignmentIndexInGroup < existingAssignment.AssignmentIndexInGroup
                                                                                                                                              && assignmentToCheck.DevicePosition == existingAssignment.DevicePosition);
        }
        // IndexOf on a null result gives -1, which callers read as "no preceding sibling".
        return EnclosureAssignmentCollection.IndexOf(enclosureAssignmentBeforeExisting);
    }

    /// <summary>
    /// Searches the full slot list for the first sibling with a higher AssignmentIndexInGroup. It
    /// returns that sibling's position in the list passed in, or -1 if it is absent from that list.
    /// </summary>
    private int GetIndexOfEnclosureAssignmentToInsertBefore(EnclosureAssignment existingAssignment, List<EnclosureAssignment> enclosureAssignmentCollection)
    {
        EnclosureAssignment enclosureAssignmentAfterExisting = null;

        if (EnclosureType.IsDinRailPanel())
        {
            enclosureAssignmentAfterExisting = EnclosureAssignmentCollection.FirstOrDefault(assignmentToCheck => assignmentToCheck.AssignmentIndexInGroup > existingAssignment.AssignmentIndexInGroup
                                                                                                                                               && assignmentToCheck.LinkModelView == existingAssignment.LinkModelView);

        }
        else
        {
            enclosureAssignmentAfterExisting = EnclosureAssignmentCollection.FirstOrDefault(assignmentToCheck => assignmentToCheck.AssignmentIndexInGroup > existingAssignment.AssignmentIndexInGroup
                                                                                                                                               && assignmentToCheck.DevicePosition == existingAssignment.DevicePosition);
        }
        return enclosureAssignmentCollection.IndexOf(enclosureAssignmentAfterExisting);
    }

    /// <summary>
    /// Slot index is the link's first slot plus the node's zero-based address: first slot at 4 and
    /// address 2 give 6. It throws if the link has no slot or the node has no address.
    /// </summary>
    private int GetIndexOfEnclosureAssigmentForLinkNode(LinkNodeModelView linkNode)
    {
        EnclosureAssignment EnclosureAssignment = EnclosureAssignmentCollection.First(p => p.LinkModelView == linkNode.LinkAssignedTo);
        return EnclosureAssignmentCollection.IndexOf(EnclosureAssignment) + (int)linkNode.AddressOnLinkZeroBased.Value;
    }

    /// <summary>
    /// Each link of the group gets its empty slots, named from the group's one-based position,
    /// one slot for every device the link can hold.
    /// </summary>
    private void CreateAssignmentCollectionForLink(EnclosureAssignmentGroup assignmentGroup, int assignmentGroupCollectionIndex)
    {
        foreach (LinkEnclosureGroupAssignment linkAssignment in assignmentGroup.Assignments.OfType<LinkEnclosureGroupAssignment>())
        {
            if (ModelViewCache.GetModelView(linkAssignment.Link, typeof(LinkModelView)) is LinkModelView linkModelView)
            {
                CreateEmptyEnclosureAssignmentsForLink(linkModelView, assignmentGroupCollectionIndex, linkModelView.MaximumNumberOfDevices);
            }
        }
    }

    // maxEnclosureAssignmentCount - Maximum number of EnclosureAssignments that can occur on the link- 
    // ex. ECO/ESN or temporary panel with one link, maximum 99 EnclosureAssignment will be created on link.
    private void CreateEmptyEnclosureAssignmentsForLink(LinkModelView linkModelView, int loopCount, uint maxEnclosureAssignmentCount)
    {
        // Adding dummy data to the list with maximum size for MyRoom Panel 16 links (99).
        // This will be not displayed to user until linked to link nodes.
        // _enclosureAssignmentCollection is for contiguous assignments only in the drop down.
        for (uint linkAssignmentCount = 1; linkAssignmentCount <= maxEnclosureAssignmentCount; linkAssignmentCount++)
        {
            if (EnclosureType.IsDinRailPanel() && linkModelView.LinkNodeModelViewCollection.Count > 0)
            {
                // On DIN rail panels with nodes, loopCount becomes the first node's device
                // Position, and that value is used in the slots' names and as their DevicePosition.
                loopCount = (int)((EnclosureDeviceModelView)linkModelView.LinkNodeModelViewCollection[0].DeviceModelView).Position;
            }
            // Names are "loop-slot": with loopCount 2 and a maximum of 3 they are "2-1", "2-2" and
            // "2-3".
            string displayName = loopCount.ToString() + ('-' + linkAssignmentCount.ToString());
            // Each placeholder carries the link and its one-based index in the group. Its null
            // Assignment is filled later by the link node handlers.
            EnclosureAssignment enclosureAssignment = new EnclosureAssignment(displayName, linkModelView, EnclosureAssignmentGroupType.Device, linkAssignmentCount, null, loopCount);
            EnclosureAssignmentCollection.Add(enclosureAssignment);
        }
    }
}
