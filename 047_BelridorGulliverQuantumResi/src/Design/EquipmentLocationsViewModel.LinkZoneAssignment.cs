/*
 * Assigns sensors, sensor groups and zones dropped onto ballast sensor connections and link load
 * slots, clears zone slots, and applies edits made in the output grid. Each assignment handler
 * reads a pending object (SensorToBeAssigned, SensorGroupWithSecondarySensorToBeAssigned or
 * zoneToBeAssigned) set before the call, validates the target, and calls the model view to do the
 * assignment. In its finally block it clears that pending object and publishes an
 * AssignMoveLoadSet UI event, whatever the outcome. A PreValidationException from the domain layer
 * is caught and shown as an error dialog. Grid edits are routed by row type to the voltage, load
 * type and AFCI handler or to the output property and interface handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.UIFramework.WpfCore.Services;


namespace Belridor.Gulliver.QuantumResi.Design
{
    public partial class EquipmentLocationsViewModel : DomainDeviceViewModelBase
    {
        #region Private Methods

        /// <summary>
        /// Assigns a sensor according to the current view context.
        /// </summary>
        /// <param name="parameter"></param>
        private void AssignBallastSensor(object parameter)
        {
            // The finally block runs on every exit, including a rejected validation and the paths
            // where nothing is assigned, so the pending object is always cleared.
            try
            {
                // A pending single sensor takes precedence over a pending sensor group, so only
                // one branch runs. In both branches the parameter must be a KeyValuePair of
                // SensorModelView and connection.
                if (SensorToBeAssigned != null)
                {
                    //KeyValue pair of SensorModelView and link node provided to indicate where to assign the sensor
                    KeyValuePair<SensorModelView, SensorConnectionModelViewBase> selectedSensorAndLinkNodeToAssign =
                        (KeyValuePair<SensorModelView, SensorConnectionModelViewBase>)parameter;

                    //Dropped on empty spot
                    if (selectedSensorAndLinkNodeToAssign.Key == null)
                    {
                        // A null Key means the drop landed on an empty spot. The selected accessor
                        // must then be a BallastInputAccessor, because its AssociatedLink decides
                        // which link receives the sensor.
                        if (CanAssignSensor(SensorToBeAssigned))
                        {
                            //Assigns empty spot to link Based on Link node assigned and Link
                            SelectedEnclosureModelView.AssignSensorToNextAvailableBallastSensorConnection(SensorToBeAssigned,
                                ((BallastInputAccessor)SelectedEnclosureModelView.SelectedAccessor).AssociatedLink);

                            // This runs only after the assignment returns normally. If the
                            // assignment throws a PreValidationException, control jumps to the
                            // catch block and no refresh is made.
                            RefreshSuccessfulAssignment(SensorToBeAssigned);
                        }
                    }
                    else
                    {
                        if (CanAssignSensor(SensorToBeAssigned))
                        {
                            // The drop landed on an occupied connection, so the connection in
                            // Value is the exact target instead of the next free one.
                            AssignSensorToBallastSensorConnection(
                                selectedSensorAndLinkNodeToAssign.Value, SensorToBeAssigned);

                            RefreshSuccessfulAssignment(SensorToBeAssigned);
                        }
                    }
                }
                else if (SensorGroupWithSecondarySensorToBeAssigned != null)
                {
                    //KeyValue pair of SensorModelView and link node provided to indicate where to assign the sensor
                    KeyValuePair<SensorModelView, SensorConnectionModelViewBase> selectedSensorAndLinkNodeToAssign =
                        (KeyValuePair<SensorModelView, SensorConnectionModelViewBase>)parameter;

                    //Dropped on empty spot
                    if (selectedSensorAndLinkNodeToAssign.Key == null)
                    {
                        // For an empty spot, the ballast must first have a free ceiling-compatible
                        // connection. The && short-circuits, so when CanAssignCeilingOnBallast has
                        // already shown its message, the group check is not evaluated.
                        if (CanAssignCeilingOnBallast() && CanAssignSensorGroup(SensorGroupWithSecondarySensorToBeAssigned))
                        {
                            //Assigns empty spot to link Based on Link node assigned and Link
                            AssignSensorGroupToNewBallastSensorConnections(SensorGroupWithSecondarySensorToBeAssigned);
                        }
                    }
                    else
                    {
                        // Dropping on an existing connection skips the ceiling-capacity check and
                        // validates only the group.
                        if (CanAssignSensorGroup(SensorGroupWithSecondarySensorToBeAssigned))
                        {
                            AssignSensorGroupToBallastSensorConnections(
                                selectedSensorAndLinkNodeToAssign.Value, SensorGroupWithSecondarySensorToBeAssigned);

                            
                        }
                    }
                }
            }
            catch (PreValidationException ex)
            {
                // Only validation failures are shown here. The pending object is still cleared in
                // finally, so the user has to start the drag again.
                MessageDialogService.ShowError(ex.Message);
            }
            finally
            {
                // The clearing order mirrors the branch order above. When both pending objects are
                // set, only the sensor is cleared.
                if (SensorToBeAssigned != null)
                {
                    SensorToBeAssigned = null;
                }
                else if (SensorGroupWithSecondarySensorToBeAssigned != null)
                {
                    SensorGroupWithSecondarySensorToBeAssigned = null;
                }

                // This event is published on success, on refusal and on error alike.
                UICommunicationEventArgs args =
                            new UICommunicationEventArgs((UICommunicationType)QuantumResiUICommunicationType.AssignMoveLoadSet);

                EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(args);
            }
        }

        /// <summary>
        /// Check ceiling exists on Ballast Device
        /// </summary>
        /// <returns></returns>
        private bool CanAssignCeilingOnBallast()
        {
            // With no enclosure selected, this returns false and shows no message.
            if (this.selectedEnclosureModelView != null)
            {
                var ballasts = this.selectedEnclosureModelView.Accessors.OfType<BallastInputAccessor>().ToList();
                // The selected accessor is used when it is a ballast input accessor. Otherwise the
                // first BallastInputAccessor is used, so in that case the enclosure must hold at
                // least one, as ballasts[0] is read.
                var ballast = SelectedEnclosureModelView.SelectedAccessor is BallastInputAccessor ? (BallastInputAccessor)SelectedEnclosureModelView.SelectedAccessor : ballasts[0];
                if (ballast.IsCompatibleSensorConnectionAvailable(SensorTypes.Ceiling))
                {
                    return true;
                }
                // When no compatible connection is left, the ballast builds the max-limit text. It
                // is shown as information, not as an error, before false is returned.
                var messageInfo = ballast.GetErrorMessageForSensorMaxLimit(SensorTypes.Ceiling);
                MessageDialogService.ShowInformation(messageInfo);
            }

            return false;
        }

        /// <summary>
        /// The command path discards the bool result, which only AssignZonesToLink uses.
        /// </summary>
        private void AssignZoneToLinkCommandHandler(object parameter)
        {
            AssignZoneToLink(parameter);
        }

        /// <summary>
        /// Returns true only when the pending zone was actually placed in the slot. Every other
        /// path, including a declined dialog, returns false.
        /// </summary>
        private bool AssignZoneToLink(object parameter)
        {
            try
            {
                // Both a target and a pending zone are required. Without either, the method still
                // runs the finally block and clears ZoneToBeAssigned.
                if (parameter != null && zoneToBeAssigned != null)
                {
                    ZoneAssignment selectedZoneAssignment = parameter as ZoneAssignment;

                    if (selectedZoneAssignment != null)
                    {
                        // Dropping a zone onto the slot it already occupies changes nothing and
                        // returns false.
                        if (zoneToBeAssigned != null && selectedZoneAssignment.AssignZoneModelView != zoneToBeAssigned)
                        {
                            // Shade control zones are refused here without any message.
                            if (ZoneToBeAssigned.ControlType.IsShadeControlType())
                            {
                                return false;
                            }

                            // An occupied slot needs Yes/No confirmation before it is replaced;
                            // answering No keeps the existing zone. An empty slot skips the dialog
                            // entirely.
                            if (selectedZoneAssignment.AssignZoneModelView != null && MessageDialogService.ShowYesNo(
                                    BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ReplaceObject),
                                    CustomDialogIcons.Exclamation,
                                    null, true) ==
                                CustomDialogResults.No)
                            {
                                return false;
                            }

                            // The slot's Index becomes the load's position within the link group
                            // when the zone is assigned.
                            uint indexOfLoadInGroup = (uint)selectedZoneAssignment.Index;
                            ZoneToBeAssigned.AssignZoneToLink(selectedZoneAssignment.LinkModelView, indexOfLoadInGroup);

                            RefreshSuccessfulAssignment(ZoneToBeAssigned);
                            return true;
                        }

                        return false;
                    }
                }

                return false;
            }
            catch (PreValidationException ex)
            {
                // There is one special case: the rule that shades are not supported with a
                // partially assigned integrated control. If none of the zone's assigned switch
                // legs is an integrated control switch leg, the user is offered to unassign them
                // and retry. This works because catch runs before finally, so zoneToBeAssigned is
                // still set for the retry.
                if (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.ShadesNotSupportedWithPartiallyAssignedIntegratedControl)
                {
                    bool isAllSwitchLegNotIntegratedControl = ZoneToBeAssigned.GetAssignedSwitchLegModelViews().All(swl => !swl.IsIntegratedControlSwitchleg);

                    if (isAllSwitchLegNotIntegratedControl)
                    {
                        UnassignPartiallyAssignedZoneAndAssignToTargetDevice(parameter);
                        // The retry's own result is not passed on; this call reports false either
                        // way.
                        return false;
                    }
                }
                
                // Any other error code, or a zone with an integrated control switch leg, ends with
                // the exception message in an error dialog.
                MessageDialogService.ShowError(ex.Message);
                return false;
            }
            finally
            {
                // The pending zone is cleared on every exit, including the early returns. A batch
                // caller must therefore set zoneToBeAssigned again before each call.
                ZoneToBeAssigned = null;
                UICommunicationEventArgs args =
                    new UICommunicationEventArgs((UICommunicationType)QuantumResiUICommunicationType.AssignMoveLoadSet);

                EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(args);
                RaiseCanExecuteEventForZoneCommands();
                // The paste command may not exist yet, so it is refreshed only when present.
                if (PasteZoneOnLinkCommand != null)
                {
                    PasteZoneOnLinkCommand.RaiseCanExecuteChanged();
                }
            }
        }
        /// <summary>
        /// Each assigned switch leg of the pending zone is released by the route it was assigned
        /// through: from its link, or else from its controller. A leg assigned to neither is left
        /// as is.
        /// </summary>
        private void UnassignAllSwitchLegAssignedForZone()
        {
            // This reads zoneToBeAssigned, so it must run while the pending zone is still set, as
            // it does from the catch block above.
            foreach (SwitchLegModelView switchLegModelView in zoneToBeAssigned.GetAssignedSwitchLegModelViews())
            {
                if (switchLegModelView.IsAssignedToLink)
                {
                    switchLegModelView.UnassignFromLink();
                }
                else if (switchLegModelView.SwitchLegControllerAssignedTo != null)
                {
                    switchLegModelView.SwitchLegControllerAssignedTo.UnassignSwitchLeg();
                }
            }
        }

        private void UnassignPartiallyAssignedZoneAndAssignToTargetDevice(object parameter)
        {
            // Only Yes unassigns and retries. With No, nothing changes and the caller returns
            // false without showing the error.
            if (MessageDialogService.ShowYesNo(
                    BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.UnassignPartiallyAssignedZone),
                    CustomDialogIcons.Exclamation,
                    null, true) ==
                CustomDialogResults.Yes)
            {
                UnassignAllSwitchLegAssignedForZone();
                // This is a recursive retry with the same target. If the same rule fails again and
                // the legs are still not integrated control, the user is prompted again.
                AssignZoneToLink(parameter);
            }
        }

        /// <summary>
        /// Assigns the compatible zone to the next available loads
        /// </summary>
        /// <param name="zonesToAssign"></param>
        /// <returns></returns>
        private bool AssignZonesToLink(List<ZoneModelView> zonesToAssign)
        {
            // If the current slot is missing or belongs to another device, the first free slot of
            // the selected accessor is chosen first. If none is found, SelectedZoneAssignment
            // becomes null and the first AssignZoneToLink call returns false.
            if (!CheckIfZoneAssgnmentBelongsToCurrentDevice())
            {
                GetNextZoneAssignmentForAssignment();
            }

            // Zones are placed one after another, each followed by a move to the next empty slot,
            // and the loop stops at the first failure. With 3 zones and 2 free slots, zone 1 goes
            // into slot 1 and the move finds slot 2. Zone 2 then fills slot 2, no empty slot
            // remains, and false is returned, so zone 3 is never tried. With 2 zones and 2 free
            // slots, both are placed, yet the final move still returns false.
            foreach (ZoneModelView zone in zonesToAssign)
            {
                zoneToBeAssigned = zone;

                if (!AssignZoneToLink(SelectedZoneAssignment) || !GetNextZoneAssignmentForAssignment())
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Check zone assignment is on same device
        /// </summary>
        /// <returns></returns>
        private bool CheckIfZoneAssgnmentBelongsToCurrentDevice()
        {
            // This is false when no slot is selected; otherwise it compares the slot's device with
            // the selected enclosure device by reference.
            var retVal = false;
            if(SelectedZoneAssignment != null)
            retVal = SelectedZoneAssignment.AssignedToEnclosureDevice == SelectedEnclosureDeviceModelView;
            return retVal;
        }

        /// <summary>
        /// Assigns the next available zone Assignment for assignment
        /// </summary>
        /// <returns></returns>        
        private bool GetNextZoneAssignmentForAssignment()
        {
            // Only an EnclosureZonesAccessor has zone slots. For any other accessor,
            // SelectedZoneAssignment is left untouched and false is returned.
            EnclosureZonesAccessor accessor = SelectedEnclosureModelView.SelectedAccessor as EnclosureZonesAccessor;
            ZoneAssignment zoneAssignment = null;
            if (accessor != null)
            {
                // The first slot in collection order with no zone is picked, and it is also stored
                // as the new selection.
                zoneAssignment = accessor.ZoneAssignmentsForCurrentLoop.FirstOrDefault((zoneAssignment)
                     => zoneAssignment.AssignZoneModelView == null);
                SelectedZoneAssignment = zoneAssignment;
            }
            return zoneAssignment != null;
        }

        /// <summary>
        /// The command is enabled only for a zone slot that holds a zone.
        /// </summary>
        private bool CanExecuteUnAssignZoneFromLink(object parameter)
        {
            var retVal = false;
            var selectedZoneAssignment = parameter as ZoneAssignment;
            if (selectedZoneAssignment != null && selectedZoneAssignment.AssignZoneModelView != null)
            {
                retVal = true;
            }

            return retVal;
        }

        /// <summary>
        /// The parameter is expected to be an occupied ZoneAssignment, which is the condition
        /// CanExecuteUnAssignZoneFromLink enforces.
        /// </summary>
        private void UnAssignZoneFromLink(object parameter)
        {
            try
            {
                ZoneAssignment selectedZoneAssignment = parameter as ZoneAssignment;

                ZoneModelView model = selectedZoneAssignment.AssignZoneModelView;
                // The domain unassignment runs first. If it throws, the slot keeps its zone and
                // none of the refreshes or events below run.
                QuantumResi.Common.ApplicationViewModel.UnAssignObject(model);
                selectedZoneAssignment.AssignZoneModelView = null;
                RaiseCanExecuteEventForZoneCommands();

                // The clipboard is cleared only when it belongs to this UI context and holds a
                // ZoneAssignment; other clipboard content survives.
                if (Clipboard.Instance.CurrentUIContext == UIContext && Clipboard.Instance.CurrentClipboardObject is ZoneAssignment)
                {
                    Clipboard.Instance.ClearClipboard();
                }

                if (PasteZoneOnLinkCommand != null)
                {
                    PasteZoneOnLinkCommand.RaiseCanExecuteChanged();
                }

                // The model was read before the slot was cleared, so the event still names the
                // removed zone.
                FireSuccessfulUnassignmentEvent(model);
            }
            catch (PreValidationException ex)
            {
                MessageDialogService.ShowError(ex.Message);
            }
        }

        private void UpdateSelectedZone(object parameter)
        {
            if (parameter != null)
            {
                // Any non-null selection refreshes whether pasting a zone onto a link is possible.
                PasteZoneOnLinkCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Handles event raised when the load type of the selected fixture within 
        /// the Total Design Allowance Section changes
        /// </summary>
        /// <param name="outputGridModifiedArgs">Object to be modified from theData grid if it matches the correct data</param>
        private void OutputGridModified(DataGridCellArgs outputGridModifiedArgs)
        {
            try
            {
                // Rows are dispatched by type. Enclosure assignment and controller rows go to the
                // output property and interface handler. Zone slot rows change the ballast
                // interface through the link's owner device, and load link rows edit voltage, load
                // type or AFCI. Any other row type is ignored.
                if (outputGridModifiedArgs.DataContext is EnclosureAssignment || outputGridModifiedArgs.DataContext is ChannelSwitchLegControllerModelView || outputGridModifiedArgs.DataContext is SwitchLegControllerModelView)
                {
                    OnOutputGridModifiedForEnclosureAssignment(outputGridModifiedArgs);
                }
                else if (outputGridModifiedArgs.DataContext is ZoneAssignment)
                {
                    //If there is a change in load interface for a zone in design allowance
                    EnclosureDeviceModelView EnclosureDeviceModelView = ((ZoneAssignment)outputGridModifiedArgs.DataContext)
                        .LinkModelView.LinkNodeModelViewCollection.FirstOrDefault(
                            linkNode => linkNode.LinkNodeInfo.IsLinkOwner).ParentModelView as EnclosureDeviceModelView;

                    if (EnclosureDeviceModelView != null)
                    {
                        // The new cell value is passed on as ModelInfo; a value of another type is
                        // passed as null.
                        EnclosureDeviceModelView.UpdateBallastInterfaceForDevice(
                            ((ZoneAssignment)outputGridModifiedArgs.DataContext).AssignZoneModelView, outputGridModifiedArgs.NewValue as ModelInfo);
                    }
                }
                else if (outputGridModifiedArgs.DataContext is ILoadLinkAssignment)
                {
                    OutputGridModifiedForLoadLinkAssignment(outputGridModifiedArgs);
                }
            } //End of try
            catch (PreValidationException ex)
            {
                // Validation failures from any of the handlers are shown here, and the edit is not
                // applied.
                MessageDialogService.ShowError(ex.Message);
            }
        }

        /// <summary>
        /// Api to handle properties modification for link load assignments
        /// </summary>
        /// <param name="outputGridModifiedArgs"></param>
        private void OutputGridModifiedForLoadLinkAssignment(DataGridCellArgs outputGridModifiedArgs)
        {
            ILoadLinkAssignment linkAssignment = outputGridModifiedArgs.DataContext as ILoadLinkAssignment;

            // Only the voltage, LoadType and AFCI columns are handled; edits to other columns are
            // ignored.
            switch (outputGridModifiedArgs.ColumnIdentifier)
            {
                case VoltageColumn:
                    // The voltage cell value is a pair of display text and VoltageTypes, and only
                    // the Value is used. The fixture's setter runs only when the value actually
                    // changes.
                    var kvp = (KeyValuePair<string, Gulliver.Infrastructure.DomainObjectFramework.VoltageTypes>)outputGridModifiedArgs.NewValue;
                    var voltageType = kvp.Value;
                    if (linkAssignment.AssociatedFixtureModelView.Voltage != voltageType)
                    {
                        linkAssignment.AssociatedFixtureModelView.Voltage = voltageType;
                    }
                    break;
                case "LoadType":
                    var loadTypeKvp = (KeyValuePair<string, LoadType>)outputGridModifiedArgs.NewValue;
                    LoadType loadType = loadTypeKvp.Value;

                    if (linkAssignment.AssociatedFixtureModelView.LoadType != loadType)
                    {
                        // When the old and new load types differ in SupportsEmitter, the zone type
                        // is changed through ChangeZoneType rather than by setting LoadType
                        // directly.
                        if (linkAssignment.AssociatedFixtureModelView.LoadType.SupportsEmitter() != loadType.SupportsEmitter())
                        {
                            var result = true;
                            // The continue/cancel warning appears only when the link owner device
                            // is activated and the load is an activated emitter or a
                            // ballast-addressed switch leg. Cancel leaves the load type unchanged.
                            if (linkAssignment.LinkModelView.OwnerLinkNode.DeviceModelView.IsActivated &&
                                ((linkAssignment.LoadModelView is EmitterModelView emitterView && emitterView.IsActivated) || 
                                    (linkAssignment.LoadModelView is SwitchLegModelView switchView && switchView.IsBallastAddressed)))
                            {
                                result =
                                        MessageDialogService.ShowContinueCancel(languageManager.GetString(I18NStringKey.DevicedectivatedonProjectModeChangeWarningMessage)) == CustomDialogResults.Continue;
                            }

                            if (result)
                            {
                                linkAssignment.AssociatedFixtureModelView.ChangeZoneType(loadType);
                            }
                        }
                        else
                        {
                            // When both load types agree on emitter support, a plain property set
                            // is enough.
                            linkAssignment.AssociatedFixtureModelView.LoadType = loadType;
                        }
                    }
                    break;
                case "AFCI":
                    // The AFCI cell value carries the flag in Key; the string is not used. Only
                    // switch leg loads take the change.
                    var afcikvp = (KeyValuePair<bool, string>)outputGridModifiedArgs.NewValue;
                    bool isAfciEnabled = afcikvp.Key;
                    if (linkAssignment.LoadModelView is SwitchLegModelView switchLegModelView && switchLegModelView.AFCI != isAfciEnabled)
                    {
                        switchLegModelView.AFCI = isAfciEnabled;
                    }
                    break;
            }
        }

        /// <summary>
        /// Api to handle OnOutputGridModifiedForEnclosureAssignment (Interface/OutputProperties update)
        /// </summary>
        /// <param name="outputGridModifiedArgs"></param>
        private void OnOutputGridModifiedForEnclosureAssignment(DataGridCellArgs outputGridModifiedArgs)
        {
            SwitchLegControllerModelView switchLegController;
            // The controller is taken from an EnclosureAssignment's Assignment, or else from the
            // row itself when the row is a controller.
            if (outputGridModifiedArgs.DataContext is EnclosureAssignment)
            {
                switchLegController = ((EnclosureAssignment)outputGridModifiedArgs.DataContext).Assignment;
            }
            else if (outputGridModifiedArgs.DataContext is ChannelSwitchLegControllerModelView)
            {
                switchLegController = outputGridModifiedArgs.DataContext as ChannelSwitchLegControllerModelView;
            }
            else
            {
                switchLegController = outputGridModifiedArgs.DataContext as SwitchLegControllerModelView;
            }

            // Rows without an assigned switch leg are ignored.
            if (switchLegController != null && switchLegController.AssignedSwitchLeg != null)
            {
                // Every named column, including the interface column, goes through
                // EditOutputProperties first. The interface column then also triggers the
                // interface update below.
                if (outputGridModifiedArgs.ColumnIdentifier != null)
                {
                    EditOutputProperties(outputGridModifiedArgs, switchLegController.AssignedSwitchLeg);
                }

                if (outputGridModifiedArgs.ColumnIdentifier == EquipmentLocationsViewModel.InterfaceColumn)
                {
                    if (outputGridModifiedArgs.DataContext is EnclosureAssignment)
                    {
                        // Only enclosure assignment rows pass their assignment, so the reset of
                        // the address in the group happens only for them.
                        UpdateInterfaceSolutionForSwitchleg(outputGridModifiedArgs.NewValue, switchLegController, (EnclosureAssignment)outputGridModifiedArgs.DataContext);
                    }
                    else
                        UpdateInterfaceSolutionForSwitchleg(outputGridModifiedArgs.NewValue, switchLegController, null);
                }
            }
        }
        private void UpdateInterfaceSolutionForSwitchleg(object modelInfo, SwitchLegControllerModelView switchLegController, EnclosureAssignment enclosureAssignment)
        {
            ModelInfo loadInterfaceInfo = modelInfo as ModelInfo;

            EnclosureDeviceModelView enclosureDeviceModelView = switchLegController.DeviceModelView as EnclosureDeviceModelView;

            // A null value clears the interface: it uses the device chosen for a null solution,
            // null info and a chain count of 0. A non-null value that is not ModelInfo does
            // nothing.
            if (modelInfo == null)
            {
                enclosureDeviceModelView.UpdateLoadInterfaceForDevice((uint)switchLegController.OutputNumber, enclosureDeviceModelView.GetDeviceForLoadInterfaceSolution(null), null, 0);
            }
            else if (loadInterfaceInfo != null)
            {
                // A ballast interface is stored on the switch leg itself and not pushed through
                // UpdateLoadInterfaceForDevice. If the enclosure device info is null, control goes
                // to the else branch.
                if (loadInterfaceInfo.EnclosureDeviceInfo != null && loadInterfaceInfo.EnclosureDeviceInfo.InterfaceTypeForEnclosure.IsBallastInterface())
                {
                    // The switch leg is captured before the interface is set, and its controller
                    // is read from it afterwards.
                    SwitchLegModelView currentSwitchLeg = switchLegController.AssignedSwitchLeg;
                    switchLegController.AssignedSwitchLeg.BallastInterface = loadInterfaceInfo;
                    if (enclosureAssignment != null)
                    {
                        // The controller is reassigned to the same slot index in the group, and
                        // its address is reset there.
                        this.SelectedEnclosureModelView.AssignSwitchLegControllerToAssignmentAndResetAddressInGroup((int)enclosureAssignment.AssignmentIndexInGroup, enclosureAssignment, currentSwitchLeg.SwitchLegControllerAssignedTo);
                    }
                }
                else
                {
                    //Logic added for showing Pop-up: Begin
                    if (loadInterfaceInfo.LoadInterfaceInfo.InterfaceType.IsTVMInterface())
                    {
                        // A TVM interface asks for confirmation first; Cancel leaves the load
                        // interface unchanged.
                        if (DevicePropertiesChangeHandler.ShowMessageForExtraTenVoltModule(switchLegController, switchLegController.AssignedSwitchLeg.ZoneParameters) == CustomDialogResults.Cancel)
                        {
                            return;
                        }
                    }

                    // The chain count is 1 without a power booster model and the booster chain
                    // count otherwise; for example, a booster chain of 3 passes 3.
                    int chainCount = switchLegController.PowerBoosterModelInfo == null ? 1 : switchLegController.PowerBoosterChainCount;
                    enclosureDeviceModelView.UpdateLoadInterfaceForDevice((uint)switchLegController.OutputNumber, enclosureDeviceModelView.GetDeviceForLoadInterfaceSolution(loadInterfaceInfo), loadInterfaceInfo, chainCount);
                }
            }
        }

        /// <summary>
        /// Shows Confirmation message to user if user want to continue the assignment of zones.  
        /// </summary>
        private bool ContinueWithAssigningTVMCompatibleLoad(LoadType loadTypeToSet)
        {
            // The result is true unless every condition holds and the user cancels. The conditions
            // are: the enclosure has a TVM kit device, the selected assignment is at
            // DevicePosition 7 and has a controller, that controller's compatible TVM interface
            // can control the load type, and the load type is also supported without TVM. The &&
            // chain short-circuits, so the dialog appears only after all other conditions pass.
            bool continueAssignment = true;
            if (SelectedEnclosureModelView is not null &&
                SelectedEnclosureModelView.DeviceModelViewCollection.Any(device => ((EnclosureDeviceModelView)device).IsTVMKit) &&
                SelectedEnclosureAssignment is not null &&
                SelectedEnclosureAssignment.DevicePosition == 7 &&
                SelectedEnclosureAssignment.Assignment is not null &&
                SelectedEnclosureAssignment.Assignment.SwitchLegControllerInfo.GetCompatibleTVMInterface() != null &&
                SelectedEnclosureAssignment.Assignment.SwitchLegControllerInfo.GetCompatibleTVMInterface().LoadInterfaceInfo.ControllableLoadTypeList.Contains(loadTypeToSet) &&
                GetCompatibleLoadsForSwitchLegControllerSupportedWithOutTVM(SelectedEnclosureAssignment.Assignment).Contains(loadTypeToSet) &&
                MessageDialogService.ShowOkCancel(VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.TVMNotSupportedLEDW), CustomDialogIcons.Error, languageManager.GetString(I18NStringKey.DoYouWantToContinue)) == CustomDialogResults.Cancel)
            {
                continueAssignment = false;
            }
            // Callers go on with the assignment only when this returns true.
            return continueAssignment;
        }

        #endregion

    } 
} //End Namespace
