/*
 * Applies single-cell edits from the equipment grid to the switch leg behind the edited row.
 * EditOutputProperties dispatches on the column identifier. Text and numeric cells are parsed and
 * written to the switch leg, its fixture assignment or its link node, while zone number and zone
 * name edits go through EditZoneNumber or EditZoneName. Those unassign, renumber, create or reuse
 * a zone, and every move into an existing zone passes through
 * HandleAssignSwitchLegForExistingZone, which turns known PreValidationException codes into yes/no
 * prompts and retries. Validation failures become error dialogs instead of propagating, and zones
 * created for an edit are deleted again when the assignment is declined or rejected.
 */
namespace Belridor.Gulliver.QuantumResi.Design
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using Belridor.Gulliver.CommonWpfControls;
    using Belridor.Gulliver.CoreInfrastructure.Logging;
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.InfoObjects.ModelInfo;
    using Belridor.Gulliver.ModelViews;
    using Belridor.Gulliver.UIFramework.WpfCore.Services;
    using Belridor.Gulliver.UIFramework.WpfCore;
    using Belridor.Gulliver.DomainObjects;

    /// <summary>
    /// Represents the View Model for the user control - Equipment Locations file (Design\Views:EquipmentLocationsView)
    /// </summary>
    public partial class EquipmentLocationsViewModel : DomainDeviceViewModelBase
    {
        #region Private Methods
        /// <summary>
        /// Handles output group property changes
        /// </summary>
        /// <param name="outputGridModifiedArgs">output group property change arguments </param>
        /// <param name="assignedSwitchLeg">associated switch leg </param>
        private void EditOutputProperties(DataGridCellArgs outputGridModifiedArgs, SwitchLegModelView assignedSwitchLeg)
        {
            // Declared outside the try so the finally block can clear IsBeingModified on the same
            // row object that the Load Type case flagged; it stays null for every other column.
            EnclosureAssignment enclosureAssignment = null;
            try
            {
                // Holds the new value only when the cell produced a string; for non-string values
                // it stays empty, so the numeric cases treat a failed parse on such a value like a
                // blank entry and show no error.
                string nameString = string.Empty;
                if (outputGridModifiedArgs.NewValue is string)
                {
                    nameString = outputGridModifiedArgs.NewValue.ToString();
                }

                string columnIdentifier = outputGridModifiedArgs.ColumnIdentifier;
                // Several cases match both a literal header text and a class constant, so either
                // identifier reaches the same branch.
                switch (columnIdentifier)
                {
                    case "Zone #":
                    case EquipmentLocationsViewModel.ZoneNumberColumn:
                        // Uses NewValue.ToString() rather than nameString, so a non-string cell
                        // value still arrives as zone number text.
                        this.EditZoneNumber(outputGridModifiedArgs.NewValue.ToString(), assignedSwitchLeg);
                        // AssociatedZone is read after the edit, so the notification goes to
                        // whichever zone the switch leg ended up in; if the leg was left without a
                        // zone, nothing is raised.
                        if (assignedSwitchLeg.AssociatedZone != null)
                        {
                            assignedSwitchLeg.AssociatedZone.OnPropertyChanged(nameof(ZoneModelView.ZoneNameWithLoadName));
                        }

                        break;

                    case "Zone Name":
                        this.EditZoneName(nameString, assignedSwitchLeg);
                        if (assignedSwitchLeg.AssociatedZone != null)
                        {
                            assignedSwitchLeg.AssociatedZone.OnPropertyChanged(nameof(ZoneModelView.ZoneNameWithLoadName));
                        }

                        break;

                    case "ControllableOutputName":
                        // Writes only when the text differs, avoiding a redundant setter call for
                        // an unchanged name.
                        if (assignedSwitchLeg.Name != nameString)
                        {
                            assignedSwitchLeg.Name = nameString;
                        }

                        // The combined zone-and-load-name property is raised whenever the leg has
                        // a zone, whether or not the output name actually changed.
                        if (assignedSwitchLeg.AssociatedZone != null)
                        {
                            assignedSwitchLeg.AssociatedZone.OnPropertyChanged(nameof(ZoneModelView.ZoneNameWithLoadName));
                        }

                        break;

                    // ControllableOutputNumber is Output # column in the grid
                    case "ControllableOutputNumber":
                        // The output number is stored as text, so any string, including an empty
                        // one, is accepted without numeric validation.
                        if (assignedSwitchLeg.ControllableOutputNumber != nameString)
                        {
                            assignedSwitchLeg.ControllableOutputNumber = nameString;
                        }

                        break;

                    case "Feed":
                    case EquipmentLocationsViewModel.FeedCircuit:
                        {
                            // The controller's device is cast with as; for devices that are not
                            // enclosures the cast yields null, and that null is passed on to
                            // CheckIfFeedsNeedToUpdate together with the entered feed text.
                            var switchLegControllerModelView = assignedSwitchLeg.SwitchLegControllerAssignedTo;
                            var enclosureDeviceModelView = switchLegControllerModelView.DeviceModelView as EnclosureDeviceModelView;
                            this.CheckIfFeedsNeedToUpdate(switchLegControllerModelView, enclosureDeviceModelView, nameString);
                            break;
                        }

                    case "Fixture":
                        // Leaves the case early when IsFixtureValueChanged reports false, so
                        // EditFixture runs only for values it accepts as a change.
                        if (!this.IsFixtureValueChanged(outputGridModifiedArgs.NewValue, assignedSwitchLeg))
                        {
                            break;
                        }
                        this.EditFixture(outputGridModifiedArgs.NewValue, assignedSwitchLeg);
                        break;

                    case "Load Type":
                        // The row's data context is flagged while the load type changes, and the
                        // finally block clears the flag whatever happens, including when a prompt
                        // is declined or an exception is thrown.
                        enclosureAssignment = outputGridModifiedArgs.DataContext as EnclosureAssignment;
                        if (enclosureAssignment != null)
                        {
                            enclosureAssignment.IsBeingModified = true;
                        }

                        // The Load Type cell delivers a pair of display text and LoadType; only
                        // the enum value is used.
                        LoadType loadType = ((KeyValuePair<string, LoadType>)outputGridModifiedArgs.NewValue).Value;
                        // The conditions short-circuit left to right. An unchanged load type skips
                        // every prompt, and each confirmation runs only after the previous one
                        // passed, so at most one declined prompt is seen. The last check proceeds
                        // on any result other than No.
                        if (assignedSwitchLeg.FixtureAssignmentModelView.AssignedFixtureModelView.LoadType != loadType && DevicePropertiesChangeHandler.ConfirmUpdateLoadTypeForDaylight(assignedSwitchLeg, loadType) && this.ContinueWithAssigningTVMCompatibleLoad(loadType) && DevicePropertiesChangeHandler.ShowMessageForExtraTenVoltModule(assignedSwitchLeg, loadType) != CustomDialogResults.No)
                        {
                            assignedSwitchLeg.FixtureAssignmentModelView.AssignedFixtureModelView.LoadType = loadType;
                        }

                        break;

                    case "Wattage":
                    case EquipmentLocationsViewModel.FixtureWattageColumn:
                        // A blank cell leaves the wattage unchanged with no error, because the
                        // parse fails and nameString is empty. Text such as "-5" or "12W" fails
                        // unsigned parsing and shows the numeric-input error.
                        uint fixWattage;
                        if (uint.TryParse(outputGridModifiedArgs.NewValue.ToString(), out fixWattage))
                        {
                            assignedSwitchLeg.FixtureAssignmentModelView.AssignedFixtureModelView.FixtureWattage = fixWattage;
                        }
                        else if (nameString != string.Empty)
                        {
                            this.MessageDialogService.ShowError(ViewModelBase.languageManager.GetString(I18NStringKey.WattageNumericInputErrorMessage), false, null);
                        }

                        break;

                    case EquipmentLocationsViewModel.LampWattageColumn:
                        // Same parse rule as fixture wattage, but the value goes to the switch
                        // leg's own LampWattage rather than to the assigned fixture.
                        uint LampWattage;
                        if (uint.TryParse(outputGridModifiedArgs.NewValue.ToString(), out LampWattage))
                        {
                            assignedSwitchLeg.LampWattage = LampWattage;
                        }
                        else if (nameString != string.Empty)
                        {
                            this.MessageDialogService.ShowError(ViewModelBase.languageManager.GetString(I18NStringKey.WattageNumericInputErrorMessage), false, null);
                        }

                        break;

                    case EquipmentLocationsViewModel.LampQtyColumn:
                        // Lamp quantity uses the same rule and reuses the wattage error text for
                        // non-numeric input.
                        uint lampQty;
                        if (uint.TryParse(outputGridModifiedArgs.NewValue.ToString(), out lampQty))
                        {
                            assignedSwitchLeg.LampQuantity = lampQty;
                        }
                        else if (nameString != string.Empty)
                        {
                            this.MessageDialogService.ShowError(ViewModelBase.languageManager.GetString(I18NStringKey.WattageNumericInputErrorMessage), false, null);
                        }

                        break;

                    case "Fixture Quantity":
                    case EquipmentLocationsViewModel.TotalFixtureQtyColumn:
                        // Unlike the other numeric columns, a failed parse always shows the error,
                        // so clearing the cell is reported as invalid; "0" parses and is assigned
                        // as a quantity of zero.
                        uint totalFixtureQty = 0;
                        if (uint.TryParse(outputGridModifiedArgs.NewValue.ToString(), out totalFixtureQty))
                        {
                            assignedSwitchLeg.FixtureAssignmentModelView.NumberOfFixtures = totalFixtureQty;
                        }
                        else
                        {
                            this.MessageDialogService.ShowError(ViewModelBase.languageManager.GetString(I18NStringKey.WattageNumericInputErrorMessage), false, null);
                        }

                        break;

                    case EquipmentLocationsViewModel.VoltageColumn:
                        // The voltage may arrive either as a pair from a list or as a plain boxed
                        // VoltageTypes; both forms are reduced to the enum before the comparison.
                        VoltageTypes volts = outputGridModifiedArgs.NewValue is KeyValuePair<string, VoltageTypes> ? ((KeyValuePair<string, VoltageTypes>)outputGridModifiedArgs.NewValue).Value : (VoltageTypes)outputGridModifiedArgs.NewValue;
                        if (assignedSwitchLeg.FixtureAssignmentModelView.AssignedFixtureModelView.Voltage != volts)
                        {
                            assignedSwitchLeg.FixtureAssignmentModelView.AssignedFixtureModelView.Voltage = volts;
                        }

                        break;

                    case "Channel A":

                        // An empty cell maps to null and clears Channel A; digits from 0 to 65535
                        // map to that value; anything else, such as "70000" or "abc", shows the
                        // numeric error and leaves the channel untouched.
                        ushort? controlChannelValue = null;
                        ushort channelValue = 0;
                        if (string.IsNullOrEmpty(outputGridModifiedArgs.NewValue.ToString()) || ushort.TryParse(outputGridModifiedArgs.NewValue.ToString(), out channelValue))
                        {
                            if (string.IsNullOrEmpty(outputGridModifiedArgs.NewValue.ToString()))
                            {
                                controlChannelValue = null;
                            }
                            else
                            {
                                controlChannelValue = channelValue;
                            }

                            // The controller is cast with as, so for other controller types
                            // EditChannelA receives null.
                            this.EditChannelA(controlChannelValue, assignedSwitchLeg.SwitchLegControllerAssignedTo as ChannelSwitchLegControllerModelView);
                        }
                        else
                        {
                            this.MessageDialogService.ShowError(ViewModelBase.languageManager.GetString(I18NStringKey.WattageNumericInputErrorMessage), false, null);
                        }

                        break;

                    case "#":
                        uint linkAddress;
                        // The link address edit either moves this device to a free address or
                        // swaps addresses with the device already there. Example: changing 3 to 5
                        // while another enclosure holds 5 gives that enclosure 3 and this device
                        // 5.
                        if (uint.TryParse(outputGridModifiedArgs.NewValue.ToString(), out linkAddress))
                        {
                            // OldValue is parsed with uint.Parse, so the previous cell value must
                            // already be a valid unsigned number.
                            uint oldValue = uint.Parse(outputGridModifiedArgs.OldValue.ToString());
                            // Re-entering the current address does nothing.
                            if (linkAddress != oldValue)
                            {
                                EnclosureDeviceModelView deviceModelViewToSwap = assignedSwitchLeg.SwitchLegControllerAssignedTo.DeviceModelView as EnclosureDeviceModelView;

                                // Checking if current device is lighting enclosure, to throw preventive exception to handle duplicate link address.
                                if (deviceModelViewToSwap != null && deviceModelViewToSwap.IsActivated)
                                {
                                    // An activated enclosure keeps its address; the exception is
                                    // caught at the end of this method and shown as an error
                                    // dialog.
                                    throw new PreValidationException(I18NStringKey.CannotUpdateToDuplicateLinkAddress);
                                }

                                // Devices that are not enclosures, or enclosures without a
                                // responsible link node, skip the whole change, so the new address
                                // is never written for them.
                                if (deviceModelViewToSwap != null && deviceModelViewToSwap.LinkNodeResponsibleForLinkAssignment != null)
                                {
                                    // Scans the other nodes on the same link for one already at
                                    // the requested address; the first match triggers a swap and
                                    // ends the loop.
                                    foreach (LinkNodeModelView linkNode in deviceModelViewToSwap.LinkNodeResponsibleForLinkAssignment.LinkAssignedTo.LinkNodeModelViewCollection)
                                    {
                                        // The device's own node is excluded so it cannot match
                                        // itself.
                                        if (linkNode != deviceModelViewToSwap.LinkNodeResponsibleForLinkAssignment && linkNode.AddressOnLink == linkAddress)
                                        {
                                            // Checking if another device is lighting enclosure, to prevent enclosure from assigning to duplicate link address.
                                            var deviceToSwap = linkNode.ParentModelView as EnclosureDeviceModelView;
                                            // A swap is refused when the device holding the
                                            // requested address is an activated enclosure, which
                                            // again ends in an error dialog.
                                            if (deviceToSwap != null && deviceToSwap.IsActivated)
                                            {
                                                throw new PreValidationException(I18NStringKey.CannotUpdateToDuplicateLinkAddress);
                                            }

                                            // Looks up the selected enclosure's assignment row
                                            // whose Assignment is this leg's controller, so
                                            // AssignSwitchLegToLink can reattach the leg to that
                                            // row after the unassign below.
                                            var enclosureAssignment1 = SelectedEnclosureModelView.EnclosureAssignmentCollection.FirstOrDefault(p => p.Assignment == assignedSwitchLeg.SwitchLegControllerAssignedTo);

                                            // Move the other controller and its load to current device location
                                            assignedSwitchLeg.UnassignFromLink();
                                            // Steps run in this order: this leg is unassigned from
                                            // the link, the other device takes the old address,
                                            // the leg is reattached through AssignSwitchLegToLink,
                                            // and only then does this device take the requested
                                            // address.
                                            linkNode.AddressOnLink = oldValue;
                                            AssignSwitchLegToLink(enclosureAssignment1, assignedSwitchLeg);

                                            // at last set the current device address
                                            assignedSwitchLeg.SwitchLegControllerAssignedTo.DeviceModelView.LinkNodeResponsibleForLinkAssignment.AddressOnLink = linkAddress;
                                            // Only the first matching node is swapped; the write
                                            // after the loop then sets the same requested address
                                            // again.
                                            break;
                                        }
                                    }

                                    // assigned the proposed address if no match is found
                                    assignedSwitchLeg.SwitchLegControllerAssignedTo.DeviceModelView.LinkNodeResponsibleForLinkAssignment.AddressOnLink = linkAddress;
                                }
                            }
                        }
                        else if (nameString != string.Empty)
                        {
                            // Non-numeric text shows the shared numeric error, while an empty or
                            // non-string value fails silently.
                            this.MessageDialogService.ShowError(ViewModelBase.languageManager.GetString(I18NStringKey.WattageNumericInputErrorMessage), false, null);
                        }

                        break;

                    // Fix 2507580 Handling Quantity change
                    case "Fixture Qty":
                        // This branch only checks whether to warn; the quantity itself is not
                        // written here.
                        this.HandleFixtureQuantityChangeForPowerPakZeroToTen(outputGridModifiedArgs, assignedSwitchLeg);
                        break;
                    default:
                        // For other cases no work is to be done here
                        break;
                }
            }
            catch (PreValidationException ex)
            {
                // Any PreValidationException from the cases above, including the link address
                // checks, ends the edit with an error dialog; other exception types propagate to
                // the caller.
                this.MessageDialogService.ShowError(ex.Message, false, null);
            }
            finally
            {
                // Runs on success, on a caught validation error and on an escaping exception, so
                // the Load Type row is never left flagged as being modified.
                if (enclosureAssignment != null)
                {
                    enclosureAssignment.IsBeingModified = false;
                }
            }
        }

        /// <summary>
        /// Handles the change in fixture quantity in case of power pak device
        /// </summary>        
        private void HandleFixtureQuantityChangeForPowerPakZeroToTen(DataGridCellArgs outputGridModifiedArgs, SwitchLegModelView assignedSwitchLeg)
        {
            // Warns only for PowPakZeroToTenV enclosures when the new quantity exceeds
            // FixtureQuantityLimitForZeroTenVoltLoadsForPowPak. int.TryParse turns a string such
            // as "31" into a number before the comparison; text that is not a number, or a parent
            // that is not an enclosure device, shows nothing. Because this method only shows a
            // message, nothing is rejected.
            var parentEnclosureDevice = assignedSwitchLeg.SwitchLegControllerAssignedTo.ParentModelView as EnclosureDeviceModelView;
            int fixtureQuantity;
            if (parentEnclosureDevice != null && parentEnclosureDevice.EnclosureDeviceType == EnclosureDeviceType.PowPakZeroToTenV &&
                  int.TryParse(Convert.ToString(outputGridModifiedArgs.NewValue), out fixtureQuantity) && fixtureQuantity > EquipmentLocationsViewModel.FixtureQuantityLimitForZeroTenVoltLoadsForPowPak)
            {
                // The warning joins two localized texts with a single space, read through
                // VisualIdManager's I18N manager rather than the view model's languageManager.
                string message = string.Format("{0} {1}", VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.PRESTAGING_30_FIXTURE_ADD_STATEMENT), VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.PRESTAGING_ADD_LOADS_APPLY_TVM_THREE_WIRE));
                this.MessageDialogService.ShowWarning(message, null, false);
            }
        }

        /// <summary>
        /// Edits the zone number based on the <paramref name="editingZoneNumber"/> value in <paramref name="switchLegModelView"/> .
        /// </summary>
        /// <param name="editingZoneNumber">
        /// The new zone number.
        /// </param>
        /// <param name="switchLegModelView">
        /// The switch leg model.
        /// </param>
        private void EditZoneNumber(string editingZoneNumber, SwitchLegModelView switchLegModelView)
        {
            // Blank text or the localized unassigned text removes the zone assignment instead of
            // being parsed as a number.
            if (this.IsInputALegalUnassignZoneValue(editingZoneNumber))
            {
                this.HandleUnAssignZoneValue(switchLegModelView);
            }
            else
            {
                // uint.MaxValue is the failure marker from FindIfInputNumberStringCorrect, which
                // has already shown the error, so bad input ends here; as a result, 4294967295
                // itself can never be used as a zone number.
                uint zoneNumber = this.FindIfInputNumberStringCorrect(editingZoneNumber);
                if (zoneNumber != uint.MaxValue)
                {
                    // The lookup is scoped to the switch leg's own area, so the same number in
                    // another area counts as non-existing here.
                    ZoneModelView zoneModelView = switchLegModelView.AreaModelView.GetZoneByZoneNumber(zoneNumber);
                    if (zoneModelView == null)
                    {
                        this.HandleNonExistingZoneNumber(switchLegModelView, zoneNumber);
                    }
                    else
                    {
                        try
                        {
                            // Validation errors on the path into an existing zone are shown here
                            // rather than reaching EditOutputProperties.
                            this.HandleExistingZoneNumber(zoneModelView, switchLegModelView);
                        }
                        catch (PreValidationException validationException)
                        {
                            this.MessageDialogService.ShowError(validationException.Message, false, null);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Edits the zone name based on the <paramref name="zoneName"/> value in <paramref name="switchLegModelView"/> .
        /// </summary>
        /// <param name="zoneName">
        /// The new zone name. 
        /// </param>
        /// <param name="switchLegModelView">
        /// The switch leg model.
        /// </param> 
        private void EditZoneName(string zoneName, SwitchLegModelView switchLegModelView)
        {
            // Stays null until a zone is found by name or created, so the catch below can delete a
            // zone created for this edit.
            ZoneModelView zoneModelViewToBeRenamed = null;
            if (this.IsInputALegalUnassignZoneValue(zoneName))
            {
                this.HandleUnAssignZoneValue(switchLegModelView);
            }
            else
            {
                // When the leg already has a zone, typing a name renames that zone for every leg
                // in it rather than moving this leg to another zone of that name.
                if (switchLegModelView.AssociatedZone != null)
                {
                    switchLegModelView.AssociatedZone.Name = zoneName;
                }
                else
                {
                    // Names are compared case-insensitively in the invariant culture, so typing
                    // "kitchen" matches an existing "KITCHEN" and the leg joins that zone.
                    zoneModelViewToBeRenamed = switchLegModelView.AreaModelView.ZoneModelViewCollection.FirstOrDefault(p => string.Compare(zoneName, p.Name, true, I18NManager.InvariantCulture) == 0);

                    // handle Editing zone name alone.
                    if (zoneModelViewToBeRenamed == null)
                    {
                        try
                        {
                            // A new zone is created first and named only if the assignment
                            // succeeds; HandleAssignSwitchLegForExistingZone returns false when a
                            // prompt is declined, and the unnamed zone is then deleted.
                            zoneModelViewToBeRenamed = switchLegModelView.AreaModelView.AddNewZoneModelView();
                            if (this.HandleAssignSwitchLegForExistingZone(switchLegModelView, zoneModelViewToBeRenamed))
                            {
                                zoneModelViewToBeRenamed.Name = zoneName;
                            }
                            else
                            {
                                // if cancel is choosen, delete the newly created zone.
                                zoneModelViewToBeRenamed.Delete();
                            }
                        }
                        catch (PreValidationException exception)
                        {
                            // A validation error escaping the assignment also deletes the new zone
                            // before its message is shown.
                            zoneModelViewToBeRenamed.Delete();
                            this.MessageDialogService.ShowError(exception.Message, false, null);
                        }
                    }
                    else
                    {
                        try
                        {
                            // An existing zone with a matching name is reused and keeps its stored
                            // name, so the letter case typed by the user is not applied.
                            this.HandleAssignSwitchLegForExistingZone(switchLegModelView, zoneModelViewToBeRenamed);
                        }
                        catch (PreValidationException exception)
                        {
                            this.MessageDialogService.ShowError(exception.Message, false, null);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles the existing zone number whenever it is encountered in the grid for edit.
        /// </summary>
        /// <param name="zoneModelView">
        /// existing zone which matches entered zone number.
        /// </param>
        /// <param name="switchLegModelView">
        /// Switch leg model view associated with zone
        /// </param>
        private void HandleExistingZoneNumber(ZoneModelView zoneModelView, SwitchLegModelView switchLegModelView)
        {
            // handle sizeable zone
            if (zoneModelView.GetAssignedSwitchLegModelViews().Count() >= maxAllowedSwitchLegsInAZone)
            {
                // A zone already holding maxAllowedSwitchLegsInAZone legs takes no more; the user
                // is informed and nothing changes, even when this leg is already in that zone.
                this.MessageDialogService.ShowInformation(ViewModelBase.languageManager.GetString(I18NStringKey.SystemLimitReachedToAssignSwitchLeg), null, false);
            }
            else
            {
                // screen for scenario where user is trying to edit zone number for switchleg that has zone name attached to it
                if (switchLegModelView.AssociatedZone != null)
                {
                    // ignore if user resaved the same zone again
                    if (switchLegModelView.AssociatedZone != zoneModelView)
                    {
                        // Captured before the reassignment so the prompt can name the zone the leg
                        // is leaving.
                        string oldZoneName = switchLegModelView.AssociatedZone.Name;
                        // When this leg is the only one in its current zone, moving it would leave
                        // that zone empty, so the user is asked first; the old zone is deleted
                        // only after the user agrees and the move succeeds.
                        if (switchLegModelView.AssociatedZone.GetAssignedSwitchLegModelViews().Count() == 1)
                        {
                            if (this.MessageDialogService.ShowYesNo(ViewModelBase.languageManager.GetString(I18NStringKey.RetainUnassignCurrentZone, oldZoneName, zoneModelView.Name), CustomDialogIcons.Warning, null, true) == CustomDialogResults.Yes)
                            {
                                // Held in a local so the old zone can still be deleted once the
                                // leg has moved.
                                ZoneModelView switchLegAssignedZone = switchLegModelView.AssociatedZone;

                                // start delete the current zone connected to the switchleg.
                                if (this.HandleAssignSwitchLegForExistingZone(switchLegModelView, zoneModelView))
                                {
                                    switchLegAssignedZone.Delete();
                                }

                                // End Delete Zone
                            }

                            // do nothing, if user choose No
                        }
                        else
                        {
                            // Other legs remain in the old zone, so that zone is kept and only
                            // this leg moves.
                            this.HandleAssignSwitchLegForExistingZone(switchLegModelView, zoneModelView);
                        }
                    }
                }
                else
                {
                    // unassigned switchleg - attach a zone for fixture count updates.
                    this.HandleAssignSwitchLegForExistingZone(switchLegModelView, zoneModelView);
                }
            }
        }

        /// <summary>
        /// Handle non existent zone.
        /// </summary>
        /// <param name="switchLegModelView">
        /// Switch leg model view to assign zone to.
        /// </param>
        /// <param name="zoneNumber">
        /// Zone number to assigned to zone and switch leg.
        /// </param>
        private void HandleNonExistingZoneNumber(SwitchLegModelView switchLegModelView, uint zoneNumber)
        {
            // if switchLeg is assigned to zone create new zone with same fixture quantity
            if (switchLegModelView.AssociatedZone != null && switchLegModelView.AssociatedZone.AssociatedZonableModelViewCollection.Count == 1)
            {
                // A leg that is the only member of its zone keeps that zone and its name; only the
                // zone number changes.
                switchLegModelView.AssociatedZone.ZoneNumber = zoneNumber;
            }
            else
            {
                ZoneModelView zoneModelViewToBeCreated = null;
                try
                {
                    // Otherwise a new zone is created and the leg is assigned before the number is
                    // set, so a failed assignment leaves the new zone unnumbered.
                    zoneModelViewToBeCreated = switchLegModelView.AreaModelView.AddNewZoneModelView();
                    zoneModelViewToBeCreated.AssignSwitchLeg(switchLegModelView);
                    zoneModelViewToBeCreated.ZoneNumber = zoneNumber;
                }
                catch (PreValidationException preValidationException)
                {
                    // Handle exception when device is activated.
                    if (preValidationException.BusinessRulesErrorCodeEnum.Equals(BusinessRulesErrorCodeEnum.LinkAssignedSwitchLegIsImmutable))
                    {
                        // For a leg on an activated device's link, the user may detach it from the
                        // link and retry with the same new zone; declining deletes that zone.
                        if (CustomDialogResults.Yes == this.MessageDialogService.ShowYesNo(ViewModelBase.languageManager.GetString(I18NStringKey.AssignSwitchLegToZoneForActivatedDevice, I18NManager.CurrentUICulture), CustomDialogIcons.Warning, null, true))
                        {
                            switchLegModelView.UnassignFromLink();
                            zoneModelViewToBeCreated.AssignSwitchLeg(switchLegModelView);
                            zoneModelViewToBeCreated.ZoneNumber = zoneNumber;
                        }
                        else
                        {
                            if (zoneModelViewToBeCreated != null)
                            {
                                zoneModelViewToBeCreated.Delete();
                            }
                        }
                    }
                    else if (preValidationException.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.EditingReadOnlyFixtureCountDeletesZone)
                    {
                        // For EditingReadOnlyFixtureCountDeletesZone the new zone is removed
                        // before the message is shown.
                        zoneModelViewToBeCreated.Delete();

                        // displaying cannot add the fixture to a deleted zone
                        this.MessageDialogService.ShowError(preValidationException.Message, false, null);
                    }
                    else
                    {
                        // For any other validation code the new zone is deleted only while it has
                        // no members, and the message is shown.
                        if (zoneModelViewToBeCreated != null && zoneModelViewToBeCreated.AssociatedZonableModelViewCollection.Count == 0)
                        {
                            zoneModelViewToBeCreated.Delete();
                        }

                        this.MessageDialogService.ShowError(preValidationException.Message, false, null);
                    }
                }
            }
        }

        /// <summary>
        /// Handle Assign switch leg to zone with exception handling
        /// </summary>
        /// <param name="switchLegModelView">
        /// The switch leg model view.
        /// </param>
        /// <param name="zoneModelView">
        /// Zone to which assign needs to happen
        /// </param>
        /// <returns>
        /// Returns whether assignment got succeeded or not.
        /// </returns>
        private bool HandleAssignSwitchLegForExistingZone(SwitchLegModelView switchLegModelView, ZoneModelView zoneModelView)
        {
            // Becomes true only inside the lambda, after AssignSwitchLeg returns without throwing;
            // the two macro branches below reuse the same lambda for their retry.
            bool success = false;
            Action assignSwitchLegToZoneAction = () =>
            {
                zoneModelView.AssignSwitchLeg(switchLegModelView);
                success = true;
            };

            try
            {
                assignSwitchLegToZoneAction();
            }
            catch (PreValidationException exception)
            {
                // Both macro codes follow the same recovery: with the user's consent the zone is
                // unassigned from its link and from its first zone control UI, then the assignment
                // is tried once more; answering No leaves success false.
                if (exception.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.LoadShedMacroForZoneUn)
                {
                    if (CustomDialogResults.Yes == this.MessageDialogService.ShowYesNo(ViewModelBase.languageManager.GetString(I18NStringKey.ReAssignSwitchLegWithZoneMacro, I18NManager.CurrentUICulture), CustomDialogIcons.Warning, null, true))
                    {
                        zoneModelView.UnassignZoneToLink();
                        // Only the first zone control UI entry is unassigned; the count check
                        // avoids indexing an empty collection.
                        if (zoneModelView.AssociatedZoneControlUIModelViewCollection.Count > 0)
                        {
                            zoneModelView.AssociatedZoneControlUIModelViewCollection[0].UnassignZone(false);
                        }

                        // An exception from this retry is not caught here and reaches the caller.
                        assignSwitchLegToZoneAction();
                    }
                }
                else if (exception.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.DaylightMacroForZoneUn)
                {
                    if (CustomDialogResults.Yes == this.MessageDialogService.ShowYesNo(ViewModelBase.languageManager.GetString(I18NStringKey.ReAssignSwitchLegWithDaylightMacro, I18NManager.CurrentUICulture), CustomDialogIcons.Warning, null, true))
                    {
                        zoneModelView.UnassignZoneToLink();
                        if (zoneModelView.AssociatedZoneControlUIModelViewCollection.Count > 0)
                        {
                            zoneModelView.AssociatedZoneControlUIModelViewCollection[0].UnassignZone(false);
                        }

                        assignSwitchLegToZoneAction();
                    }
                }
                else if (exception.BusinessRulesErrorCodeEnum.Equals(BusinessRulesErrorCodeEnum.LinkAssignedSwitchLegIsImmutable))
                {
                    // For a leg on an activated device, consent detaches it from the link and
                    // assigns it directly, without going through the lambda.
                    if (CustomDialogResults.Yes == this.MessageDialogService.ShowYesNo(ViewModelBase.languageManager.GetString(I18NStringKey.AssignSwitchLegToZoneForActivatedDevice, I18NManager.CurrentUICulture), CustomDialogIcons.Warning, null, true))
                    {
                        switchLegModelView.UnassignFromLink();
                        zoneModelView.AssignSwitchLeg(switchLegModelView);
                        success = true;
                    }
                }
                else
                {
                    // Any other validation code is rethrown unchanged for the caller to report.
                    throw;
                }
            }

            return success;
        }

        /// <summary>
        /// validates if the input is a number.
        /// </summary>
        /// <param name="editingZoneNumber">input string</param>
        /// <returns>
        /// Uint value
        /// </returns>
        private uint FindIfInputNumberStringCorrect(string editingZoneNumber)
        {
            uint zoneNumber;
            // Fails for letters, signs or values above 4294967295, for example "-1" or "12a"; the
            // error is shown here, so callers only test for the marker.
            if (!uint.TryParse(editingZoneNumber, out zoneNumber))
            {
                this.MessageDialogService.ShowError(ViewModelBase.languageManager.GetString(I18NStringKey.IncorrectZoneNumberInputErrors), false, null);
                zoneNumber = uint.MaxValue;
            }

            return zoneNumber;
        }

        /// <summary>
        /// validate if the input is Unassign.
        /// </summary>
        /// <param name="strEditingValue">input string</param>
        /// <returns>
        /// bool value
        /// </returns>
        private bool IsInputALegalUnassignZoneValue(string strEditingValue)
        {
            // Whitespace-only input counts as unassign because of the Trim, but the localized
            // unassigned text is compared exactly and case-sensitively, so added spaces or a
            // different case fall through to number parsing.
            if (string.IsNullOrEmpty(strEditingValue.Trim()) || strEditingValue == ViewModelBase.languageManager.GetString(I18NStringKey.UnassignedText))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Unassign zone for fixture in a switch leg.
        /// </summary>
        /// <param name="switchLegModelView">
        /// switch leg on which to unassign zone from fixture.
        /// </param>
        private void HandleUnAssignZoneValue(SwitchLegModelView switchLegModelView)
        {
            // A leg without a zone needs no change.
            ZoneModelView zoneModelViewToBeUnassigned = switchLegModelView.AssociatedZone;
            if (zoneModelViewToBeUnassigned != null)
            {
                // Switchleg needs to be unassigned when value is Unassigned
                if (zoneModelViewToBeUnassigned.GetAssignedSwitchLegModelViews().Count() > 1)
                {
                    // With other legs still in the zone, only this leg leaves and the zone
                    // survives without any prompt.
                    zoneModelViewToBeUnassigned.UnassignSwitchLeg(switchLegModelView);
                }
                else
                {
                    // Popup when it is the last switchleg assigned to the zone
                    string zoneName = zoneModelViewToBeUnassigned.Name;
                    // The last leg can leave only by deleting the whole zone after confirmation;
                    // answering No keeps both the zone and the assignment. The zone name fills
                    // both placeholders of the message.
                    if (this.MessageDialogService.ShowYesNo(ViewModelBase.languageManager.GetString(I18NStringKey.UnassignSwitchLegOrZoneWithOtherLoad, zoneName, zoneName), CustomDialogIcons.Warning, null, true) == CustomDialogResults.Yes)
                    {
                        zoneModelViewToBeUnassigned.Delete();
                    }
                }
            }
        }

        /// <summary>
        /// Assigns the input fixture to switch leg.
        /// </summary>
        /// <param name="parameter">
        /// The new fixture type.
        /// </param>
        /// <param name="assignedSwitchLeg">
        /// The switch leg view model.
        /// </param>
        private void EditFixture(object parameter, SwitchLegModelView assignedSwitchLeg)
        {
            // A null selection is ignored.
            if (parameter == null)
            {
                return;
            }

            FixtureModelView fixtureView = null;
            // Any non-null value that is not a FixtureModelView leaves fixtureView null, which the
            // check below treats as clearing the fixture.
            if (parameter is FixtureModelView)
            {
                fixtureView = parameter as FixtureModelView;
            }

            try
            {
                // Null is written only when the current fixture is user-defined, and a fixture
                // object only when it differs from the current one; every other combination leaves
                // the assignment as it is.
                if ((fixtureView == null && assignedSwitchLeg.FixtureAssignmentModelView.AssignedFixtureModelView.IsUserDefined) || (fixtureView != null && assignedSwitchLeg.FixtureAssignmentModelView.AssignedFixtureModelView != fixtureView))
                {
                    assignedSwitchLeg.FixtureAssignmentModelView.AssignedFixtureModelView = fixtureView;
                }
            }
            catch (PreValidationException validationException)
            {
                // A rejected fixture change is reported with the validation message instead of
                // propagating to the caller.
                this.MessageDialogService.ShowError(validationException.Message, false, null);
            }
        }
        #endregion
    }
}
