/*
 * Places wired dimmers and QED shades into the link slots of an enclosure, taking the device from
 * a pending value held by the view model or from the clipboard, and sets or clears selection on
 * enclosure assignments, channels and placeholders. Both placement paths follow one sequence: ask
 * before replacing an occupied slot, detach the moving device from its current link and update
 * that link's addresses, detach the occupant while keeping its address, then attach the device at
 * that address or at the next free one and refresh. Handlers share state through
 * selectedDeviceAssignment, the pending ControlStationDeviceToBeAssigned and zoneToBeAssigned, and
 * the clipboard singleton, and each clears the pending value once it has been used. A successful
 * paste also clears the clipboard, re-queries the paste command and reselects the pasted device.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
#pragma warning disable IDE1006
#pragma warning disable IDE0028

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Equipment Locations View model.
    /// </summary>
    public partial class EquipmentLocationsViewModel : DomainDeviceViewModelBase
    {
        /// <summary>
        /// Paste WiredDimmer device assignment on H48 interface.
        /// </summary>
        /// <param name="parameter">Parameter.</param>
        private void PasteWiredDimmerDeviceAssignment(object parameter)
        {
            // Only the clownrail overallocation rule is shown to the user here; any other
            // pre-validation failure goes up to the caller.
            try
            {
                // A clipboard object of any other type gives null, and the paste then does
                // nothing.
                var deviceToBePasted = Singleton<Clipboard>.Instance.CurrentClipboardObject as ControlStationDeviceModelView;

                // A false result means the user declined to replace the occupant, so the
                // clipboard, pending device and selection stay as they were.
                if (deviceToBePasted != null && AssignWiredDimmerOnH48Interface(parameter as DeviceAssignment, deviceToBePasted))
                {
                    // The pending device is dropped because a device has now been placed, so a
                    // later add cannot reuse it.
                    ControlStationDeviceToBeAssigned = null;  

                    // publishing control station assignment operation done event now.
                    var args = new UICommunicationEventArgs((UICommunicationType)QuantumResiUICommunicationType.AssignMoveLoadSet);
                    // Tells other views that an assign or move of a load set has finished, the
                    // same event AddWiredDimmer publishes.
                    EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(args);

                    // clearing clipboard of pasted device                       
                    Singleton<Clipboard>.Instance.ClearClipboard();

                    // Raising CanExecuteChanged after the clipboard is cleared makes the paste
                    // command re-query CanExecutePasteDeviceAssignment against the emptied
                    // clipboard.
                    FireFilterChangedEvent(true, QuantumResiUIContext.DefineEquipment);
                    ((DelegateCommand<object>)PasteDeviceAssignmentCommand).RaiseCanExecuteChanged();

                    // Set pasted Wired Dimmer device selected in UI
                    selectedDeviceAssignment = (SelectedEnclosureModelView.SelectedAccessor as WiredDimmerAccessor).DeviceAssignmentCollection
                            .Single(p => p.Assignment == deviceToBePasted);
                    // The lookup above expects the selected accessor to be a WiredDimmerAccessor
                    // that holds the pasted device in exactly one assignment; Single throws
                    // otherwise.
                    selectedDeviceAssignment.IsSelected[UIContext] = true;
                }
            }
            catch (PreValidationException exception)
            {
                // Only this error code becomes an error dialog.
                if (exception.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.OverallocatedClownRailFixture)
                {
                    MessageDialogService.ShowError(exception.Message);
                }
                else
                {
                    // A bare throw rethrows the same exception with its original stack trace.
                    throw;
                }
            }
        }

        /// <summary>
        /// Can execute paste wired dimmer device assignment.
        /// </summary>
        /// <param name="parameter">Parameter.</param>
        /// <returns>
        /// A bool.
        /// </returns>
        private bool CanExecutePasteDeviceAssignment(object parameter)
        {
            // Enables the paste command from the clipboard contents alone; the parameter is not
            // used.
            var isAllowed = false;

            var deviceModelView = Singleton<Clipboard>.Instance.CurrentClipboardObject as DeviceModelViewBase;
            // An enclosure device qualifies only when its type equals the value cast from
            // EnclosureSlot11.
            if (deviceModelView?.EnclosureDeviceInfo != null &&
                (deviceModelView.EnclosureDeviceInfo.EnclosureDeviceType == (EnclosureDeviceType)EnclosureSlot11))
            {
                isAllowed = true;
            }
            else if (deviceModelView?.ControlStationDeviceInfo != null &&
                (deviceModelView.ControlStationDeviceInfo.DeviceType == DeviceType.WiredDimmerH48))
            {
                // A control station device qualifies only as an H48 wired dimmer, the kind
                // PasteWiredDimmerDeviceAssignment places.
                isAllowed = true;
            }

            // An empty clipboard or any other object leaves the result false.
            return isAllowed;
        }

        /// <summary>
        /// Update selected Device Assignment in Project Wizard UI.
        /// </summary>
        /// <param name="parameter">Parameter.</param>
        private void UpdateSelectedDeviceAssignment(object parameter)
        {
            // When a device is selected in the tree view this method is called, it updates the 
            // selected device to the reference selectedDeviceAssignment variable and fires an 
            // event to update the drag and drop logic
            selectedDeviceAssignment = parameter as DeviceAssignment;

            // The link-based filter event fires only when the selected assignment has a link.
            if (selectedDeviceAssignment?.LinkModelView != null)
            {
                FireFilterChangedEvent(selectedDeviceAssignment.LinkModelView, QuantumResiUIContext.DefineEquipment);
            }

            // Sends whether the selected slot is occupied; a null or non-assignment parameter
            // sends false.
            FireFilterChangedEvent(selectedDeviceAssignment?.Assignment != null, QuantumResiUIContext.DefineEquipment);
        }

        /// <summary>
        /// Add wired dimmer on selected assignment.
        /// </summary>
        /// <param name="parameter">Parameter.</param>
        private void AddWiredDimmer(object parameter)
        {
            // Acts only when a device is pending and it is an H48 wired dimmer; any other case is
            // ignored without feedback.
            if (ControlStationDeviceToBeAssigned != null &&
                ControlStationDeviceToBeAssigned.ControlStationDeviceInfo != null && 
                ControlStationDeviceToBeAssigned.ControlStationDeviceInfo.DeviceType == DeviceType.WiredDimmerH48)
            {
                if (parameter is DeviceAssignment assignment)
                {
                    // control station is being assigned to an enclosure position.
                    if (!AssignWiredDimmerOnH48Interface(assignment, ControlStationDeviceToBeAssigned))
                    {
                        return;
                    }
                    // Clearing the pending device ends this add operation.
                    ControlStationDeviceToBeAssigned = null;

                    // publishing control station assignment operation done event now.
                    var args = new UICommunicationEventArgs((UICommunicationType)QuantumResiUICommunicationType.AssignMoveLoadSet);
                    EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(args);
                }
            }
        }

        /// <summary>
        /// Assigns WiredDimmer device to H48 device.
        /// </summary>
        /// <param name="assignment">Assignment.</param>
        /// <param name="toBeAssignedControlStationDevice">To be assigned control station device.</param>
        /// <returns>True if successful otherwise false.</returns>
        private bool AssignWiredDimmerOnH48Interface(DeviceAssignment assignment, DeviceModelViewBase toBeAssignedControlStationDevice)
        {
            // An occupied slot needs the user's confirmation before anything changes; answering No
            // returns false with no state touched.
            if (assignment.Assignment != null)
            {
                if (MessageDialogService.ShowYesNo(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.WiredDimmerOnH48InterfaceAssignment_Replace, I18NManager.CurrentUICulture), icon: CustomDialogIcons.Warning) == CustomDialogResults.No)
                {
                    return false;
                }
            }

            // Stays null for an empty slot, which makes the code below pick a fresh address.
            uint? previousAddressOnLink = null;

            // Unassign already assigned device if rerouting is favourable. Filtered routing is always favourable while unfiltered routing can be limiting.
            if (toBeAssignedControlStationDevice.LinkNodeModelViewCollection[0].LinkAssignedTo != null)
            {
                // Store the address from which the new device was assigned.
                var oldLink = toBeAssignedControlStationDevice.LinkNodeModelViewCollection[0].LinkAssignedTo;
                // The device's old link and address are captured before unassigning so the old
                // link's remaining addresses can be updated afterwards.
                var addressOnLink = toBeAssignedControlStationDevice.LinkNodeModelViewCollection[0].AddressOnLink;

                // Unassigning must come before the address update on the old link, which is then
                // told which address was freed.
                ApplicationViewModel.UnassignWiredDimmer(toBeAssignedControlStationDevice);
                ApplicationViewModel.UpdateAddressOnLinkForUnassignedDevices(oldLink, addressOnLink);
            }

            if (assignment.Assignment != null)
            {
                // The occupant's address is read before it is unassigned so the incoming device
                // takes that same address; replacing a dimmer at address 5 puts the new one at 5.
                previousAddressOnLink = assignment.Assignment.LinkNodeModelViewCollection[0].AddressOnLink;
                ApplicationViewModel.UnassignWiredDimmer(assignment.Assignment);
            }

            var linkModelView = assignment.LinkModelView;
            // The new node is ordered after every node on the link, counted after the
            // unassignments above; with three nodes it gets sort order 3.
            var sortOrder = linkModelView.LinkNodeModelViewCollection.Count;
            // Builds the ascending list of addresses in use on the target link, skipping nodes
            // without one; with nodes at 4, 1 and 2 the list is 1, 2, 4.
            var addresses = linkModelView.LinkNodeModelViewCollection.Where(p => p.AddressOnLink != null).OrderBy(p => p.AddressOnLink).Select(p => (ushort)p.AddressOnLink).ToList();

            if (!previousAddressOnLink.HasValue)
            {
                // For an empty slot, CollectionUtilities supplies the next available number
                // between 1 and the link's maximum device count, given the used addresses.
                previousAddressOnLink = (uint)CollectionUtilities.GetNextAvailableNumber(addresses.ToArray(), 1, (ushort)linkModelView.MaximumNumberOfDevices);
            }

            // Only the device's first link node is attached to the target link.
            linkModelView.AssignLinkNode(toBeAssignedControlStationDevice.LinkNodeModelViewCollection[0], previousAddressOnLink.Value, sortOrder);

            // Refresh runs only after the link node is attached, so it sees the new placement.
            RefreshSuccessfulAssignment(toBeAssignedControlStationDevice);

            // True is returned whenever the user did not decline.
            return true;
        }
        
        /// <summary>
        /// Add Qed shade in selected assignment.
        /// </summary>
        /// <param name="parameter">Parameter.</param>
        private void AddQEDShade(object parameter)
        {
            // Acts only when the pending zone is a shade zone whose fixture is a
            // ShadeFixtureModelView using QEd; the parameter only has to be a DeviceAssignment,
            // while the slot actually used is selectedDeviceAssignment.
            if (zoneToBeAssigned is ShadeZoneModelView shadeZone &&
                (shadeZone.AssignedFixtureModelView as ShadeFixtureModelView).ShadeCommunicationType == ShadeCommunicationType.Qed &&
                parameter is DeviceAssignment)
            {
                // shade is being assigned to an enclosure position.
                AssignQEDShadeOnQ96Integrator(selectedDeviceAssignment, zoneToBeAssigned);
                // Clearing the pending zone lets AssignQedShadeZones set the next one.
                zoneToBeAssigned = null;
            }
        }

        /// <summary>
        /// Assign Qed Shade Zones.
        /// </summary>
        /// <param name="shadeZones">List of shade zones.</param>
        /// <returns>True if Shade Zones are successfully assigned otherwise false.</returns>
        private bool AssignQedShadeZones(List<ShadeZoneModelView> shadeZones)
        {
            // Places the zones one after another into successive slots, starting at the currently
            // selected assignment.
            try
            {
                foreach (var shadeZone in shadeZones)
                {
                    // AddQEDShade reads the pending zone from this field, so it has to be set
                    // before each call.
                    this.zoneToBeAssigned = shadeZone;
                    AddQEDShade(selectedDeviceAssignment);

                    // Once the selected slot holds a device, selection moves on so the next zone
                    // goes into the next slot.
                    if (selectedDeviceAssignment != null && selectedDeviceAssignment.Assignment != null)
                    {
                        if (!SelectNextAssignment(selectedDeviceAssignment))
                        {
                            // A false result from SelectNextAssignment stops the loop, leaving the
                            // remaining zones unassigned.
                            return false;
                        }
                    }
                }

                // An empty list also returns true.
                return true;
            }
            catch (PreValidationException exception)
            {
                if (exception.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.OverallocatedClownRailFixture)
                {
                    MessageDialogService.ShowError(exception.Message);
                    // Zones placed before the failure stay assigned.
                    return false;
                }

                // Other pre-validation errors go up to the caller.
                throw;
            }
        }

        /// <summary>
        /// Assigns Qed Shade device to Sella enclosure.
        /// </summary>
        /// <param name="assignment">Assignment.</param>
        /// <param name="toBeAssignedShade">To be assigned shade.</param>
        /// <returns>True if successful otherwise false.</returns>
        private bool AssignQEDShadeOnQ96Integrator(DeviceAssignment assignment, ZoneModelView toBeAssignedShade)
        {
            // Same confirm, detach and attach sequence as AssignWiredDimmerOnH48Interface, except
            // the node moved belongs to the enclosure device controlling the zone's first switch
            // leg.
            if (assignment.Assignment != null)
            {
                if (MessageDialogService.ShowYesNo(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.KeepNoode_QedShadeAssignent, I18NManager.CurrentUICulture), icon: CustomDialogIcons.Warning) == CustomDialogResults.No)
                {
                    return false;
                }
            }

            uint? previousAddressOnLink = null;

            // First throws if the zone has no assigned switch legs; a controller device that is
            // not an EnclosureDeviceModelView gives null here.
            var enclosureDevice = toBeAssignedShade.GetAssignedSwitchLegModelViews().First().SwitchLegControllerAssignedTo.DeviceModelView as EnclosureDeviceModelView;

            // Unassign already assigned device if rerouting is favourable. Filtered routing is always favourable while unfiltered routing can be limiting.
            if (enclosureDevice?.LinkNodeModelViewCollection[0].LinkAssignedTo != null)
            {
                // Store the address from which the new device was assigned.
                var oldLink = enclosureDevice.LinkNodeModelViewCollection[0].LinkAssignedTo;
                // The old link and address are kept so that link's addresses can be updated after
                // the device leaves it.
                var addressOnLink = enclosureDevice.LinkNodeModelViewCollection[0].AddressOnLink;

                ApplicationViewModel.UnassignQedShade(enclosureDevice);
                ApplicationViewModel.UpdateAddressOnLinkForUnassignedDevices(oldLink, addressOnLink);
            }

            if (assignment.Assignment != null)
            {
                previousAddressOnLink = assignment.Assignment.LinkNodeModelViewCollection[0].AddressOnLink;
                // The occupant's address was read just above so the shade can take it over.
                ApplicationViewModel.UnassignQedShade(assignment.Assignment);
            }

            var linkModelView = assignment.LinkModelView;
            var sortOrder = linkModelView.LinkNodeModelViewCollection.Count;
            var addresses = linkModelView.LinkNodeModelViewCollection.Where(p => p.AddressOnLink != null).OrderBy(p => p.AddressOnLink).Select(p => (ushort)p.AddressOnLink).ToList();

            if (!previousAddressOnLink.HasValue)
            {
                previousAddressOnLink = (uint)CollectionUtilities.GetNextAvailableNumber(addresses.ToArray(), 1, (ushort)linkModelView.MaximumNumberOfDevices);
            }

            // The link node attached is the enclosure device's, not the zone's.
            linkModelView.AssignLinkNode(enclosureDevice.LinkNodeModelViewCollection[0], previousAddressOnLink.Value, sortOrder);

            // Refresh is given the zone rather than the device.
            RefreshSuccessfulAssignment(toBeAssignedShade);

            return true;
        }

        /// <summary>
        /// Removes QED Shade from Q9.6 Integrator.
        /// </summary>
        /// <param name="parameter">Parameter.</param>
        private void RemoveQEDShade(object parameter)
        {
            // Any pre-validation failure during removal is shown as an error dialog and not
            // rethrown.
            try
            {
                // An empty slot or a parameter of another type does nothing.
                if (parameter is DeviceAssignment assignment && assignment.Assignment != null)
                {
                    var unAssignedDevice = assignment.Assignment;
                    var zone = RemoveQEDShade(unAssignedDevice);

                    // The returned zone tells listeners which shade was unassigned, and the false
                    // filter value marks the slot as empty.
                    FireSuccessfulUnassignmentEvent(zone);
                    FireFilterChangedEvent(false, QuantumResiUIContext.DefineEquipment);
                }
            }
            catch (PreValidationException exception)
            {
                MessageDialogService.ShowError(exception.Message);
            }
        }

        /// <summary>
        /// Remove QED Shade from corresponding ModelView.
        /// </summary>
        /// <param name="unAssignedDevice">Unassigned device.</param>
        /// <returns>The shade zone associated with the unassigned device.</returns>
        private ShadeZoneModelView RemoveQEDShade(DeviceModelViewBase unAssignedDevice)
        {
            // Both are read before unassigning so the old link and address are still at hand for
            // the address update below.
            var linkNode = unAssignedDevice.LinkNodeModelViewCollection[0];
            var oldLink = linkNode.LinkAssignedTo;
            var addressOnLink = linkNode.AddressOnLink;
            // The zone is reached through the device's first switch leg controller; it is null
            // when the associated zone is not a ShadeZoneModelView.
            var shadeZone = unAssignedDevice.SwitchLegControllerModelViewCollection[0].AssignedSwitchLeg.AssociatedZone as ShadeZoneModelView;

            ApplicationViewModel.UnassignQedShade(unAssignedDevice);
            ApplicationViewModel.UpdateAddressOnLinkForUnassignedDevices(oldLink, addressOnLink);

            // The null-forgiving operator only silences the compiler warning; a null zone is still
            // returned as null.
            return shadeZone!;
        }

        /// <summary>
        /// Paste QED Shade device in selected assignment.
        /// </summary>
        /// <param name="parameter">Parameter.</param>
        private void PasteQEDShadeDeviceAssignment(object parameter)
        {
            var deviceToBePasted = Singleton<Clipboard>.Instance.CurrentClipboardObject as EnclosureDeviceModelView;
            
            // Create a backup for copied link information for restore in case of failure
            var linkNode = deviceToBePasted!.LinkNodeModelViewCollection[0];
            // These three values back up the copied device's link placement so it can be restored
            // if the paste fails.
            var previousAddressOnLink = linkNode.AddressOnLink!.Value; // copied devices will always have an address on link
            var previousSortOrder = linkNode.SortOrder;
            var previousLinkAssignedTo = linkNode.LinkAssignedTo;
            // The slot comes from the parameter, not from selectedDeviceAssignment.
            var assignedDeviceAssignment = parameter as DeviceAssignment;

            try
            {
                var shadeZone = deviceToBePasted.SwitchLegControllerModelViewCollection[0].AssignedSwitchLeg.AssociatedZone as ShadeZoneModelView;
                // A false result means the user declined replacement, so nothing below runs.
                if (deviceToBePasted != null && shadeZone != null && AssignQEDShadeOnQ96Integrator(assignedDeviceAssignment, shadeZone))
                {
                    // The pending zone is dropped because the pasted shade has taken the slot.
                    ZoneToBeAssigned = null;

                    // clearing clipboard of pasted device                       
                    Singleton<Clipboard>.Instance.ClearClipboard();

                    ((DelegateCommand<object>)PasteDeviceAssignmentCommand).RaiseCanExecuteChanged();

                    // Set pasted QED device selected in UI
                    selectedDeviceAssignment = (SelectedEnclosureModelView.SelectedAccessor as QedShadeAccessor).DeviceAssignmentCollection
                        .Single(p => p.Assignment == deviceToBePasted);
                    // The lookup above expects the selected accessor to be a QedShadeAccessor
                    // holding the pasted device in exactly one assignment.
                    selectedDeviceAssignment.IsSelected[UIContext] = true;
                }
            }
            catch (PreValidationException preValidationException)
            {
                // Restore link address in case assignment fails
                if (deviceToBePasted.LinkNodeModelViewCollection[0].LinkAssignedTo != previousLinkAssignedTo)
                {
                    // If the failure happened after the node had moved to another link, it is put
                    // back on its original link at its original address and sort order before the
                    // error is shown or rethrown.
                    previousLinkAssignedTo.AssignLinkNode(deviceToBePasted.LinkNodeModelViewCollection[0], previousAddressOnLink, previousSortOrder);
                }

                if (preValidationException.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.OverallocatedClownRailFixture)
                {
                    MessageDialogService.ShowError(preValidationException.Message);
                }
                else
                {
                    // Other errors rethrow only after the link placement has been restored.
                    throw;
                }
            }
        }

        /// <summary>
        /// Assign Move loads
        /// </summary>
        /// <param name="args">Parameter.</param>
        private void AssignMoveLoads(object args)
        {
            // The flag marks the assign/move loads dialog as open, and the assignment popup is
            // closed before the modeless dialog is prepared and shown.
            IsAssignMoveLoadsPopupClosed = false;
            this.ClosePopupView(@"AssignmentView");

            DialogHandle dialogHandle = this.PrepareDialog(@"AssignMoveLoadView");
            ShowViewAsModelessDialog(dialogHandle, VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.AssignMoveLoadsTitle));
        }

        /// <summary>
        /// Select Enclosure Assignment For Device on Quantum Integrator.
        /// </summary>
        /// <param name="enclosureDevice">EnclosureDevice.</param>
        private void SelectEnclosureAssignmentForDevice(EnclosureDeviceModelView enclosureDevice)
        {
            // Does nothing unless a device is given and the currently selected enclosure device is
            // a main controller or power supply.
            if (enclosureDevice == null ||
                (SelectedEnclosureDeviceModelView.EnclosureDeviceType != EnclosureDeviceType.QuantumMainController &&
                 SelectedEnclosureDeviceModelView.EnclosureDeviceType != EnclosureDeviceType.QuantumPowerSupply))
            {
                return;
            }

            // Only a main controller gets a selection; other device types leave it unchanged.
            if (enclosureDevice.EnclosureDeviceType == EnclosureDeviceType.QuantumMainController)
            {
                // The controller's link is taken from its link-owner node; indexing the list
                // throws if it has none.
                var link = enclosureDevice.LinkNodeModelViewCollection.Where(p => p.LinkNodeInfo.IsLinkOwner).ToList()[0].LinkAssignedTo;

                // Clear selection of all other equipments.
                ClearSelectionOfEnclosureAssignment(enclosureDevice);

                // The enclosure assignment bound to that same link is selected, taking the first
                // match and throwing if none exists.
                var enclosureAssignment = enclosureDevice.EnclosureModelView.EnclosureAssignmentCollection.Where(p => p.LinkModelView == link).ToList()[0];

                // Select enclosure assignment for the above main controller.
                enclosureAssignment.IsSelected[this.UIContext] = true;
            }
        }

        /// <summary>
        /// This method clears selection for all enclosure assignments.
        /// </summary>
        /// <param name="enclosureDevice">EnclosureDeviceModelView.</param>
        private void ClearSelectionOfEnclosureAssignment(EnclosureDeviceModelView enclosureDevice)
        {
            // ContainsContext is checked first so the indexer is only read for a context the flag
            // holds.
            var enclosureAssignmentList = enclosureDevice.EnclosureModelView.EnclosureAssignmentCollection.Where(enclosureAssignment => enclosureAssignment.IsSelected.ContainsContext(this.UIContext) && enclosureAssignment.IsSelected[this.UIContext]).ToList();

            foreach (var enclosureAssignment in enclosureAssignmentList)
            {
                // The list was built with ToList, so clearing flags does not disturb the
                // enumeration.
                enclosureAssignment.IsSelected[UIContext] = false;
            }
        }

        /// <summary>
        /// Clear Selection Of ChannelSwitchLegControllers.
        /// </summary>
        /// <param name="switchLegControllerDevice">switchLegControllerDevice.</param>
        private void ClearSelectionOfChannelSwitchLegControllers(SwitchLegControllerModelView switchLegControllerDevice)
        {
            // Covers every switch leg controller of the device owning the given one, so all
            // channels of that device are deselected, including the one passed in.
            var switchLegControllerAssignmentList = switchLegControllerDevice.DeviceModelView.SwitchLegControllerModelViewCollection.Where(selectedSwitchLegControllerAssignment => selectedSwitchLegControllerAssignment.IsSelected.ContainsContext(this.UIContext) && selectedSwitchLegControllerAssignment.IsSelected[this.UIContext]).ToList();

            foreach (var selectedSwitchLegControllerAssignment in switchLegControllerAssignmentList)
            {
                selectedSwitchLegControllerAssignment.IsSelected[UIContext] = false;
            }
        }

        /// <summary>
        /// The method is to clear selection if device is a placeholder.
        /// </summary>
        private void ClearSelectionOfWiredDevicePlaceholder()
        {
            // Null entries in InputSensorConnections are skipped, and only placeholders selected
            // in this view's context are collected.
            var undefinedPlaceholderList = SelectedEnclosureModelView.InputSensorConnections.Where(keyValuePair =>
                        keyValuePair.Value != null &&
                        keyValuePair.Value.IsSelected.ContainsContext(this.UIContext) &&
                        keyValuePair.Value.IsSelected[this.UIContext]).Select(keyValuePair => keyValuePair.Value).ToList();

            // The loop also handles an empty list, so this check does not change the result.
            if (undefinedPlaceholderList.Count > 0)
            {
                foreach (var undefinedUpdatedPlaceholder in undefinedPlaceholderList)
                {
                    undefinedUpdatedPlaceholder.IsSelected[UIContext] = false;
                }
            }
        }
        
        /// <summary>
        /// Add load in session for assign move loads.
        /// </summary>
        /// <param name="parameter">Parameter.</param>
        private void AddLoad(object parameter)
        {
            // Loads added from this screen always use the unfiltered assignment type.
            this.AddLoad(parameter, AssignmentType.UnFilteredAssignment);
        }
    }

    #pragma warning restore IDE1006
    #pragma warning restore IDE0028
}
