/*
 * Assigns devices on the equipment screen: a shade device to a power supply output, a switch leg
 * to a controller, a zone or sensor association to a keypad or its sensor, and slab or remote
 * sensors to a third-party HVAC controller. Each action checks its input, asks through
 * MessageDialogService before it replaces an existing assignment, changes the model views, and
 * then fires assignment, unassignment or filter events. It ends by raising CanExecuteChanged so
 * the bound commands re-evaluate. Cut stores the shade in the shared Clipboard singleton together
 * with the current UIContext, and paste reads it back and then always clears it. A
 * PreValidationException thrown by the model views is shown as an error dialog and is not
 * rethrown.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Windows.Controls;
using Belridor.Gulliver.ModelViews.Interfaces;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.UIFramework.WpfCore.Services;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public partial class EquipmentLocationsViewModel : DomainDeviceViewModelBase
    {
        /// <summary>
        /// Add Shade to the Selected PowerSupplyOutput
        /// </summary>
        private void AssignShadeToPowerSupply(PowerSupplyOutputModelView SelectedPowerSupplyOutputModelView, DeviceModelViewBase deviceForShadeToBeAssigned, AssignmentType assignmentType)
        {
            // Starts as No so that the occupied-output prompt further down is shown unless the
            // link-mismatch prompt has already been answered Yes. One Yes therefore covers both
            // questions.
            var result = CustomDialogResults.No;
            try
            {
                LinkModelView selectedLink = SelectedPowerSupplyOutputModelView.PowerSupplyDevice.LinkToCommunicationsMasterDevice;
                PowerSupplyLinkAssociationModelViewCollection powerSupplyLinkAssoc = SelectedPowerSupplyOutputModelView.PowerSupplyDevice.PowerSupplyLinkAssociationModelViewCollection;

                // Reads the zone through the device's first switch leg controller, so the device
                // must have at least one controller with an assigned switch leg. The zone's load
                // type is used only to pick which device type name appears in the error text.
                var SelectedLoad = deviceForShadeToBeAssigned.SwitchLegControllerModelViewCollection[0].AssignedSwitchLeg.AssociatedZone;
                // The assignment is refused when the output's power supply is on a different link
                // from the shade and that link has no free address. A return value of
                // uint.MaxValue from GetFirstFreeAddress is treated as "no free address".
                if (selectedLink != null && selectedLink != deviceForShadeToBeAssigned.LinkToCommunicationsMasterDevice && selectedLink.GetFirstFreeAddress(deviceForShadeToBeAssigned.LinkNodeResponsibleForLinkAssignment) == uint.MaxValue)
                {
                    // Normal and unfiltered assignments report the full link, using the link's
                    // maximum device count and a device type name. Any other assignment type stays
                    // silent and only clears areAllObjectsAssigned, so the caller can see that not
                    // every object was placed.
                    if (assignmentType == AssignmentType.NormalAssignment || assignmentType == AssignmentType.UnFilteredAssignment)
                        base.MessageDialogService.ShowError(VisualIdManager.GetManager().GetString(I18NStringKey.String10798, new object[] { selectedLink.LinkInfo.MaximumNumberOfDevices, BelridorEnum.GetValueString(SelectedLoad.LoadType == LoadType.Shading ? EnclosureDeviceType.TriggerInputs : EnclosureDeviceType.Curtain, null) }), false, null);
                    else
                    {
                        areAllObjectsAssigned = false;
                    }
                }
                else
                {
                    // Becomes false when the user declines either prompt below. A false value
                    // skips the actual assignment but still lets the method finish normally.
                    bool isItemAssignmentValid = true;
                    if (deviceForShadeToBeAssigned.LinkToCommunicationsMasterDevice != null)
                    {
                        // Asks for confirmation only when the shade is already on a link and the
                        // power supply's first link association points to a different link. The
                        // association list may be empty, in which case no prompt is shown.
                        if (powerSupplyLinkAssoc.Count > 0 && powerSupplyLinkAssoc[0].LinkAssignedTo != null)
                        {
                            if (powerSupplyLinkAssoc[0].LinkAssignedTo != deviceForShadeToBeAssigned.LinkToCommunicationsMasterDevice)
                            {
                                result = base.MessageDialogService.ShowYesNo(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.String16920), CustomDialogIcons.Warning);
                                if (result == CustomDialogResults.No) isItemAssignmentValid = false;
                            }
                        }
                    }
                    // An output that already powers devices is emptied before the shade is placed.
                    // That emptying is skipped entirely if the user has already declined the link
                    // prompt.
                    if (isItemAssignmentValid && SelectedPowerSupplyOutputModelView.AssignedPowerDrawnDevices.Count != 0)
                    {
                        // Leaves without any prompt when a control station enclosure's output
                        // already powers a control station device. In that case nothing on the
                        // output changes.
                        if (SelectedPowerSupplyOutputModelView.PowerSupplyDevice is EnclosureDeviceModelView && (SelectedPowerSupplyOutputModelView.PowerSupplyDevice as EnclosureDeviceModelView).EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.ControlStation && SelectedPowerSupplyOutputModelView.AssignedPowerDrawnDevices[0] is ControlStationDeviceModelView)
                            return;

                        // A Yes given at the link prompt is reused here, so the user is asked only
                        // once when both conditions apply.
                        if (result != CustomDialogResults.Yes)
                        {
                            result = base.MessageDialogService.ShowYesNo(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.String17340), CustomDialogIcons.Warning);
                        }
                        if (result == CustomDialogResults.No) isItemAssignmentValid = false;
                        else
                        {
                            // Walks from the last index down to index 0, so removals that shrink
                            // the list do not shift entries still to be visited. With 3 devices,
                            // indices 2, 1 and 0 are unassigned in that order.
                            for (int i = SelectedPowerSupplyOutputModelView.AssignedPowerDrawnDevices.Count; i > 0; i--)
                            {
                                SelectedPowerSupplyOutputModelView.UnassignPowerDrawnDevice(SelectedPowerSupplyOutputModelView.AssignedPowerDrawnDevices[i - 1], false);
                            }

                            // When the output feeds its own T-link, every node on it is moved into
                            // the grandparent link, starting at the power supply node's own index.
                            // The two casts expect the parent to be a TLinkNodeModelView whose
                            // parent is a TLinkModelView.
                            var powerSupplyModelView = SelectedPowerSupplyOutputModelView.PowerSupplyTLinkModelView;
                            if (powerSupplyModelView != null)
                            {
                                var pLinkNodeModelView = powerSupplyModelView.ParentModelView as TLinkNodeModelView;
                                var pLinkModelView = pLinkNodeModelView.ParentModelView as TLinkModelView;
                                MoveAllDevicesfromPowerSupplyOutput(pLinkModelView, pLinkNodeModelView.Index, powerSupplyModelView);
                            }

                        }
                    }

                    if (isItemAssignmentValid)
                    {
                        // After a valid assignment the screen is refreshed. For an enclosure power
                        // supply, DeviceCollectionsOnLinkChanged is also published so that
                        // listeners can react to the changed device collections on the link.
                        SelectedPowerSupplyOutputModelView.AssignPowerDrawnDevice(deviceForShadeToBeAssigned);
                        RefreshSuccessfulAssignment(zoneToBeAssigned);
                        if (SelectedPowerSupplyOutputModelView.PowerSupplyDevice is EnclosureDeviceModelView)
                        {
                            UICommunicationEventArgs argument = new UICommunicationEventArgs(QuantumResiUICommunicationType.DeviceCollectionsOnLinkChanged);
                            EventMessenger.PublishUICommunicationEvent(argument);
                        }
                    }
                }
            }
            catch (PreValidationException ex)
            {
                // Validation failures from the model views reach the user as an error dialog. Any
                // assignments made before the throw are not rolled back here.
                this.MessageDialogService.ShowError(ex.Message, false, null);
            }
        }
        /// <summary>
        /// Empties the given T-link by repeatedly moving its first node into the parent link,
        /// choosing daisy-chain or T-tap placement from the node's type. moveIndex goes up by one
        /// for each node so the moved nodes keep their order: starting at 4 with three nodes, they
        /// land at 4, 5 and 6, and 7 is returned. The loop only ends if each move removes the node
        /// from tLinkModelView's collection.
        /// </summary>
        private int MoveAllDevicesfromPowerSupplyOutput(TLinkModelView tLinkModelViewParentOfParentSupply, int moveIndex, PowerSupplyTLinkModelView tLinkModelView)
        {
            while (tLinkModelView.TLinkNodeModelViewCollection.Count > 0)
            {
                if (tLinkModelView.TLinkNodeModelViewCollection[0].TLinkNodeType == TLinkNodeType.DaisyChain)
                {
                    tLinkModelViewParentOfParentSupply.MoveTLinkNodeToDaisyChain(tLinkModelView.TLinkNodeModelViewCollection[0], tLinkModelViewParentOfParentSupply, moveIndex, false);
                }
                else
                {
                    tLinkModelViewParentOfParentSupply.MoveTLinkNodeToTTap(tLinkModelView.TLinkNodeModelViewCollection[0], tLinkModelViewParentOfParentSupply, moveIndex, false);
                }
                moveIndex++;
            }
            return moveIndex;
        }

        /// <summary>
        /// Unassign the Shade from the selected Power Supply Output
        /// </summary>

        private void UnAssignShade(object parameter)
        {
            try
            {
                // Expects a PowerSupplyOutputModelView as the parameter. The shade zone is read
                // before the unassign call changes the output, and that zone is then passed to the
                // unassignment event.
                var SelectedPowerSupplyOutputModelView = parameter as PowerSupplyOutputModelView;
                var zoneModelView = SelectedPowerSupplyOutputModelView.AssociatedShadeZone;
                SelectedPowerSupplyOutputModelView.UnassignPowerDrawnDevice(SelectedPowerSupplyOutputModelView.AssignedShade);
                FireSuccessfulUnassignmentEvent(zoneModelView);
                FireFilterChangedEvent(false, QuantumResiUIContext.DefineEquipment);
                // Clears the clipboard only when it holds an enclosure device cut from this same
                // UI context. Clipboard contents from other screens are left alone.
                if (Singleton<Clipboard>.Instance.CurrentUIContext == UIContext && Singleton<Clipboard>.Instance.CurrentClipboardObject is EnclosureDeviceModelView)
                {
                    Singleton<Clipboard>.Instance.ClearClipboard();
                }
                // Re-evaluates unassign, cut and paste now that the output no longer has a shade.
                RaiseCanExecuteEventForShadeCommands();

            }
            catch (PreValidationException ex)
            {
                this.MessageDialogService.ShowError(ex.Message, false, null);
            }
        }

        /// <summary>
        /// Checks if the shade is assigned to the Selected Power Supply Output
        /// </summary>
        private bool CanExecuteUnAssignShade(object parameter)
        {
            // A null parameter means nothing is selected. Otherwise the command is enabled only
            // for an output that currently has a shade.
            if (parameter == null) return false;

            var AssignedShade = (parameter as PowerSupplyOutputModelView).AssignedShade;
            if (AssignedShade != null) return true;

            return false;
        }

        /// <summary>
        /// Cuts the shade assigned to the Power Supply Output.
        /// </summary>
        private void CutShade(object parameter)
        {
            // Cut only records the shade and the current UIContext in the shared clipboard, and
            // nothing is unassigned here. The device changes place only when PasteShade runs
            // AssignShadeToPowerSupply on another output.
            PowerSupplyOutputModelView powerSupplyOutputModelView = parameter as PowerSupplyOutputModelView;
            if (powerSupplyOutputModelView != null)
                Singleton<Clipboard>.Instance.SetData(powerSupplyOutputModelView.AssignedShade, UIContext);
        }

        /// <summary>
        /// Checks if the objected is to be cut from the Power Supply Output.
        /// </summary>
        private bool CanExecuteCutShade(object parameter)
        {
            // Same test as CanExecuteUnAssignShade, but a parameter of any other type simply
            // yields false.
            PowerSupplyOutputModelView powerSupplyOutputModelView = parameter as PowerSupplyOutputModelView;
            if (powerSupplyOutputModelView != null)
            {
                if (powerSupplyOutputModelView.AssignedShade != null)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Paste the clipboard data to the Power Supply Output.
        /// </summary>
        private void PasteShade(object parameter)
        {
            try
            {
                // PasteCommandInProgress stays true for the whole paste and is reset in the
                // finally block, so it is cleared even when the assignment throws.
                ProjectModelView.PasteCommandInProgress = true;
                ClosePopupView("AssignmentView");
                var SelectedPowerSupplyOutputModelView = parameter as PowerSupplyOutputModelView;
                var deviceForShadeToBeAssigned = Singleton<Clipboard>.Instance.CurrentClipboardObject as EnclosureDeviceModelView;
                // Pastes use UnFilteredAssignment, which reports a full link with the same error
                // dialog as a normal assignment.
                AssignShadeToPowerSupply(SelectedPowerSupplyOutputModelView, deviceForShadeToBeAssigned, AssignmentType.UnFilteredAssignment);
            }
            finally
            {
                // The finally block runs on every exit, including early returns, declined prompts
                // and exceptions. The clipboard is therefore emptied after one paste attempt, so a
                // cut shade can be pasted once.
                FireFilterChangedEvent(true, QuantumResiUIContext.DefineEquipment);
                Singleton<Clipboard>.Instance.ClearClipboard();
                RaiseCanExecuteEventForShadeCommands();
                ProjectModelView.PasteCommandInProgress = false;
            }
        }

        /// <summary>
        /// Checks if the Power Supply Output can be assigned the Shade.
        /// </summary>
        private bool CanExecutePasteShade(object parameter)
        {
            var SelectedPowerSupplyOutputModelView = parameter as PowerSupplyOutputModelView;
            var ShadeToBeAssigned = Singleton<Clipboard>.Instance.CurrentClipboardObject as EnclosureDeviceModelView;
            if (SelectedPowerSupplyOutputModelView != null && ShadeToBeAssigned != null)
            {
                // Only TriggerInputs and Curtain enclosure devices count as shades for pasting.
                // Any other clipboard content leaves the command disabled.
                if (ShadeToBeAssigned.EnclosureDeviceType == EnclosureDeviceType.TriggerInputs || ShadeToBeAssigned.EnclosureDeviceType == EnclosureDeviceType.Curtain)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Records the selected output for later commands and fires filter events for this screen.
        /// The second filter event passes true only when the output already powers at least one
        /// device. The three shade commands are then told to re-check whether they can run.
        /// </summary>
        private void UpdateSelectedShade(object parameter)
        {
            var powerSupplyOutputModelView = parameter as PowerSupplyOutputModelView;
            selectedPowerSupplyOutputModelView = powerSupplyOutputModelView;
            FireFilterChangedEvent(powerSupplyOutputModelView, QuantumResiUIContext.DefineEquipment);
            FireFilterChangedEvent(powerSupplyOutputModelView != null && powerSupplyOutputModelView.AssignedPowerDrawnDevices != null && powerSupplyOutputModelView.AssignedPowerDrawnDevices.Count > 0, QuantumResiUIContext.DefineEquipment);

            (UnAssignShadeCommand as DelegateCommand<object>).RaiseCanExecuteChanged();
            (CutShadeCommand as DelegateCommand<object>).RaiseCanExecuteChanged();
            (PasteShadeCommand as DelegateCommand<object>).RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Add a Switch Leg to the Switch Leg Controller
        /// </summary>
        private void AssignSwitchLegToSwitchLegController(SwitchLegControllerModelView switchLegControllerModelView, SwitchLegModelView switchLegToAssign)
        {
            // Reassigning the same switch leg does nothing. Replacing a different switch leg that
            // is already assigned needs a Yes, and a No leaves the controller unchanged.
            if (switchLegControllerModelView.AssignedSwitchLeg != switchLegToAssign)
            {
                if (switchLegControllerModelView.AssignedSwitchLeg != null)
                {
                    if (this.MessageDialogService.ShowYesNo(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.String450), CustomDialogIcons.Warning) == CustomDialogResults.No)
                        return;
                }
                switchLegControllerModelView.AssignSwitchLeg(switchLegToAssign);
                RefreshSuccessfulAssignment(switchLegToAssign);
            }
        }

        /// <summary>
        /// Ignores controllers that are outside the currently selected enclosure block. In
        /// Thermostat mode the filter flag is true only when the controller has a zone; in one-wire
        /// third-party mode it is true when the selection was cleared.
        /// </summary>
        private void UpdateSelectedSwitchLegControllerForCoolMaster(object parameter)
        {
            var switchLegControllerModelView = parameter as SwitchLegControllerModelView;
            if ((null != switchLegControllerModelView) && switchLegControllerModelView.GetAncestorObject(ObjectType.Block) != SelectedEnclosureModelView)
            {
                return;
            }

            if (TargetAssignmentType == AssignmentTypeEnum.Thermostat)
            {
                if (switchLegControllerModelView != null)
                {
                    selectedSwitchLegControllerForCoolMaster = switchLegControllerModelView;
                    FireFilterChangedEvent(selectedSwitchLegControllerForCoolMaster != null && selectedSwitchLegControllerForCoolMaster.AssociatedZone != null, QuantumResiUIContext.DefineEquipment);
                }
                else
                {
                    FireFilterChangedEvent(false, QuantumResiUIContext.DefineEquipment);
                }
            }
            else if (TargetAssignmentType == AssignmentTypeEnum.OneWireThirdPartyDevice)
            {
                selectedSwitchLegControllerForCoolMaster = switchLegControllerModelView;
                FireFilterChangedEvent(switchLegControllerModelView == null, QuantumResiUIContext.DefineEquipment);
            }
            // A non-null controller is stored and its row selected in every mode. A null selection
            // is stored only in third-party mode.
            if (switchLegControllerModelView != null)
            {
                selectedSwitchLegControllerForCoolMaster = switchLegControllerModelView;
                SetSelectedRow(switchLegControllerModelView);
            }

            // Re-evaluates the third-party device commands against the new selection.
            RaiseCanExecuteCommandsForThirdPartyDevices();
        }

        /// <summary>
        /// Passes the keypad's first zone control, or null when it has none. Nothing happens when
        /// no keypad is waiting to be assigned.
        /// </summary>
        private void AssignSeeTempKeypadSensor(object parameter)
        {
            if (ControlStationDeviceToBeAssigned != null)
            {
                ZoneControlUIModelView zoneControlUIModelView = null;
                if (ControlStationDeviceToBeAssigned.ZoneControlUIModelViewCollection.Count > 0)
                {
                    zoneControlUIModelView = ControlStationDeviceToBeAssigned.ZoneControlUIModelViewCollection[0];
                }
                AssignSeeTempKeypadAndTempSensor(parameter, zoneControlUIModelView);
            }
        }

        /// <summary>
        /// Splits by control station class. The thermostat classes get a zone assigned to their
        /// zone control, while other stations with a temp sensor get the sensor association moved
        /// onto their own sensor.
        /// </summary>
        private void AssignSeeTempKeypadAndTempSensor(object parameter, ZoneControlUIModelView zoneControlUIModelView)
        {
            try
            {
                selectedSwitchLegControllerForCoolMaster = parameter as SwitchLegControllerModelView;
                // && binds tighter than ||, so the parameter-type check applies only to the
                // IsDeviceClassForPalladiomThermostat classes. The two hardwired classes always
                // take the zone branch.
                if (ControlStationDeviceToBeAssigned.DeviceClassType == DeviceClass.HardwiredVPHD4t ||
                        ControlStationDeviceToBeAssigned.DeviceClassType == DeviceClass.HardwiredVPHDQth ||
                       ControlStationDeviceToBeAssigned.DeviceClassType.IsDeviceClassForPalladiomThermostat() && !(parameter is DeviceSensorAssociationModelView))
                {
                    ZoneModelView zoneModelView = null;
                    // For a multiload fixture the zone comes from the chosen switch leg
                    // controller, and stays null when none was passed. For any other enclosure it
                    // comes from the enclosure's first assignment.
                    if (SelectedEnclosureModelView.EnclosureType == EnclosureType.FixtureMultiload)
                    {
                        if (selectedSwitchLegControllerForCoolMaster != null)
                        {
                            zoneModelView = (selectedSwitchLegControllerForCoolMaster).AssociatedZone;
                        }
                    }
                    else
                    {
                        zoneModelView = SelectedEnclosureModelView.EnclosureAssignmentCollection[0].Assignment.AssociatedZone;
                    }

                    // Assigns only when the zone differs and the HVAC zone accepts this zone
                    // control. When the parameter is itself an HVAC zone control, the user must
                    // confirm before its current zone is removed, and a No changes nothing apart
                    // from the finally steps.
                    if (zoneControlUIModelView.AssignedZone != zoneModelView && (zoneModelView as HVACZoneModelView).CanBeAssignedOnDevice(zoneControlUIModelView))
                    {
                        HVACZoneControlUIModelView hvacZoneControlUIModelView = parameter as HVACZoneControlUIModelView;
                        if (hvacZoneControlUIModelView != null)
                        {
                            if (MessageDialogService.ShowYesNo(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.String16928), CustomDialogIcons.Warning) == CustomDialogResults.No)
                                return;

                            hvacZoneControlUIModelView.UnassignZone();
                        }
                        zoneControlUIModelView.AssignZone(zoneModelView);
                        RefreshSuccessfulAssignment(zoneControlUIModelView);
                    }
                }
                else if (ControlStationDeviceToBeAssigned.HasTempSensor)
                {
                    // The keypad's own sensor receives the association. Its first existing
                    // association is removed first, unless the device is a thermostat class and
                    // the parameter is a DeviceSensorAssociationModelView.
                    SensorModelView sensorModelView = (SensorModelView)ControlStationDeviceToBeAssigned.SensorModelView;
                    if (sensorModelView.DeviceSensorAssociationModelViewCollection.Count > 0)
                    {
                        if ((ControlStationDeviceToBeAssigned.DeviceClassType != DeviceClass.HardwiredVPHD4t &&
                        ControlStationDeviceToBeAssigned.DeviceClassType != DeviceClass.HardwiredVPHDQth &&
                        !ControlStationDeviceToBeAssigned.DeviceClassType.IsDeviceClassForPalladiomThermostat()) ||
                        !(parameter is DeviceSensorAssociationModelView))
                        {
                            sensorModelView.UnassignDeviceSensorAssociation(sensorModelView.DeviceSensorAssociationModelViewCollection[0]);
                        }
                    }

                    // The association is first detached from whatever sensor holds it and then
                    // attached here only if it is not already present. This way it does not end up
                    // on two sensors.
                    DeviceSensorAssociationModelView deviceSensorAssociationModelView = parameter as DeviceSensorAssociationModelView;
                    if (deviceSensorAssociationModelView.AssociatedSensor != null)
                    {
                        deviceSensorAssociationModelView.AssociatedSensor.UnassignDeviceSensorAssociation(deviceSensorAssociationModelView);
                    }
                    if (!sensorModelView.DeviceSensorAssociationModelViewCollection.Contains(deviceSensorAssociationModelView))
                    {
                        sensorModelView.AssignDeviceSensorAssociation(deviceSensorAssociationModelView);
                        RefreshSuccessfulAssignment(ControlStationDeviceToBeAssigned);
                    }
                }
            }
            catch (PreValidationException ex)
            {
                this.MessageDialogService.ShowError(ex.Message, false, null);
            }
            finally
            {
                // Always clears ControlStationDeviceToBeAssigned, so each keypad pick serves a
                // single assignment. AssignMoveLoadSet is always published as well, even after a
                // declined prompt or an error.
                ControlStationDeviceToBeAssigned = null;
                if (UnAssignSeeTempSensorCommand != null)
                {
                    (UnAssignSeeTempSensorCommand as DelegateCommand<object>).RaiseCanExecuteChanged();
                }
                UICommunicationEventArgs eventArgs = new UICommunicationEventArgs(QuantumResiUICommunicationType.AssignMoveLoadSet);
                EventMessenger.PublishUICommunicationEvent(eventArgs);
            }
        }
        /// <summary>
        /// The sensor is kept in a local before the unassign. The unassignment event and the parent
        /// lookup both still use it after the association has been detached.
        /// </summary>
        private void UnAssignSeeTempSensor(object parameter)
        {
            if (parameter is DeviceSensorAssociationModelView)
            {
                var deviceSensorAssociationModelView = parameter as DeviceSensorAssociationModelView;

                if (deviceSensorAssociationModelView.AssociatedSensor != null)
                {
                    var sensorModelView = deviceSensorAssociationModelView.AssociatedSensor;
                    deviceSensorAssociationModelView.AssociatedSensor.UnassignDeviceSensorAssociation(deviceSensorAssociationModelView);

                    var controlStationDeviceModelView = sensorModelView.ParentModelView as ControlStationDeviceModelView;
                    // The unassignment event names the sensor itself for OAS sensors and for
                    // sensors on an IsHWQSPalladiomThermostat control station. For all other
                    // sensors it names the sensor's parent.
                    if (sensorModelView.SensorTypes == SensorTypes.OAS || (controlStationDeviceModelView != null && controlStationDeviceModelView.IsHWQSPalladiomThermostat))
                    {
                        FireSuccessfulUnassignmentEvent(sensorModelView);
                    }
                    else
                    {
                        FireSuccessfulUnassignmentEvent(sensorModelView.ParentModelView);
                    }

                    FireFilterChangedEvent(false, QuantumResiUIContext.DefineEquipment);
                }
            }

            // Runs whether or not anything was unassigned, so the command state always reflects
            // the current selection.
            if (UnAssignSeeTempSensorCommand != null)
            {
                (UnAssignSeeTempSensorCommand as DelegateCommand<object>).RaiseCanExecuteChanged();
            }
        }
        private bool CanExecuteUnAssignSeeTempSensor(object parameter)
        {
            bool canUnassignSeeTempSensor = false;

            // Enabled only for a sensor association that is currently attached to a sensor.
            if (parameter is DeviceSensorAssociationModelView && (parameter as DeviceSensorAssociationModelView).AssociatedSensor != null)
                canUnassignSeeTempSensor = true;

            return canUnassignSeeTempSensor;
        }

        /// <summary>
        /// Toggles the fan type of the fixture bound to the zone of the enclosure's first
        /// assignment. The parameter is not used.
        /// </summary>
        private void SetFanTypeHVACZone(object parameter)
        {
            var zone = SelectedEnclosureModelView.EnclosureAssignmentCollection[0].Assignment.AssociatedZone;
            zone.AssignedFixtureModelView.ToggleFanTypeBetweenGasAndNoFan();
        }

        /// <summary>
        /// Slab connections go to AddSlabSensor, and every other sensor type goes to
        /// AddRemoteTemperatureSensor. Either path ends by re-evaluating the delete command,
        /// whether or not a sensor was added.
        /// </summary>
        private void AddSlabAndRemoteTemperatureSensor(object parameter)
        {
            if (parameter is QSTemperatureSensorConnectionModelView qsTemperatureSensorConnectionModelView)
            {
                if (qsTemperatureSensorConnectionModelView.SensorTypes == SensorTypes.SlabTemperature)
                {
                    AddSlabSensor(qsTemperatureSensorConnectionModelView);
                }
                else
                {
                    AddRemoteTemperatureSensor(qsTemperatureSensorConnectionModelView);
                }

                RaiseCanExecuteChanged<object>(DeleteSlabOrRemoteSensorCommand);
            }
        }

        /// <summary>
        /// Works only when the connection's parent is a third-party device. It asks for
        /// confirmation only if that device already has a sensor association, and with none it adds
        /// the slab sensor directly. The flag passed on this path is always false.
        /// </summary>
        private void AddSlabSensor(QSTemperatureSensorConnectionModelView qsTemperatureSensorConnectionModelView)
        {
            if (qsTemperatureSensorConnectionModelView.ParentModelView is ThirdPartyDeviceModelView thirdPartyDeviceModelView)
            {
                CustomDialogResults showDialog = CustomDialogResults.Yes;
                if (thirdPartyDeviceModelView.DeviceSensorAssociationModelViewCollection.Any(association => association.AssociatedSensor != null))
                {
                    showDialog = base.MessageDialogService.ShowYesNo(ViewModelBase.languageManager.GetString(I18NStringKey.String30325), CustomDialogIcons.Warning);
                }
                if (showDialog == CustomDialogResults.Yes)
                {
                    thirdPartyDeviceModelView.AddAndAssignCompatibleSensorToPalladiomHVACController(qsTemperatureSensorConnectionModelView, false);
                }
            }
        }
        /// <summary>
        /// When any connection already has a slab sensor, the user is asked Yes/No/Cancel. Cancel
        /// aborts, while Yes and No both add the remote sensor and pass the answer as the flag.
        /// Without a slab sensor nothing is asked and the flag is false.
        /// </summary>
        private void AddRemoteTemperatureSensor(QSTemperatureSensorConnectionModelView qsTemperatureSensorConnectionModelView)
        {
            if (qsTemperatureSensorConnectionModelView.ParentModelView is ThirdPartyDeviceModelView thirdPartyDeviceModelView)
            {
                if (thirdPartyDeviceModelView.SensorConnectionModelViewCollection.Any(sensorConnection => sensorConnection.HasSlabSensor))
                {
                    var dialogResult = base.MessageDialogService.ShowYesNoCancel(ViewModelBase.languageManager.GetString(I18NStringKey.String30326), CustomDialogIcons.Warning);
                    if (dialogResult == CustomDialogResults.Cancel)
                    {
                        return;
                    }
                    thirdPartyDeviceModelView.AddAndAssignCompatibleSensorToPalladiomHVACController(qsTemperatureSensorConnectionModelView, dialogResult == CustomDialogResults.Yes);
                }
                else
                {
                    thirdPartyDeviceModelView.AddAndAssignCompatibleSensorToPalladiomHVACController(qsTemperatureSensorConnectionModelView, false);
                }

            }
        }
    }
}
