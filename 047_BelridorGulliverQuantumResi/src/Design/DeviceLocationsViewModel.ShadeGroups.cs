/*
 * Implements the device-location screen's command handlers. They cover pasting sensor associations
 * from the shared clipboard, linking a temperature keypad to the zone of the selected group's
 * first device, and applying button-group templates after an optional confirmation. They also open
 * assignment dialogs and cut, paste, assign or unassign shade groups on the selected sensor. Every
 * paste handler sets ProjectModelView.PasteCommandInProgress while it works and resets it in a
 * finally block. PreValidationException from the model is shown in an error dialog and not
 * rethrown. Shade-group cut and paste share the sensorCurrentlyCutShadeGroupIsAssignedTo field,
 * and several handlers publish an AssignMoveLoadSet event once they finish.
 */
using Belridor.Gulliver.AppAutoUpdater;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Controls;
using System.Windows.Input;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.QuantumResi.Design;

#nullable enable

namespace Belridor.Gulliver.QuantumResi.Design
{
    public partial class DeviceLocationsViewModel : DomainDeviceViewModelBase
    {
        #region Wireless Sensors

        /// <summary>
        /// Moves the sensor held by a clipboard association onto the wireless sensor assignment
        /// passed as the parameter. It detaches the sensor from its old association, then tries the
        /// new slot. The clipboard is cleared only when that assignment reports success.
        /// </summary>
        private void PasteWirelessSensor(object parameter)
        {
            WirelessSensorAssignment? tempWirelessSensorAssignment = (WirelessSensorAssignment)parameter;
            if (Belridor.Gulliver.UIFramework.WpfCore.Clipboard.Instance.CurrentClipboardObject != null && tempWirelessSensorAssignment != null)
            {
                // Set before any work so other code can see a paste is running; the finally block
                // resets it even when an exception escapes.
                ProjectModelView.PasteCommandInProgress = true;
                bool pasteSucessful = false;
                try
                {
                    // The assignment popup is closed before the model is changed.
                    ClosePopupView(nameof(AssignmentView));
                    // Only a DeviceSensorAssociationModelView on the clipboard is handled; any
                    // other object leaves the model and the clipboard untouched.
                    if (Belridor.Gulliver.UIFramework.WpfCore.Clipboard.Instance.CurrentClipboardObject is DeviceSensorAssociationModelView)
                    {
                        DeviceSensorAssociationModelView tempDeviceSensorAssociation = (DeviceSensorAssociationModelView)Belridor.Gulliver.UIFramework.WpfCore.Clipboard.Instance.CurrentClipboardObject;
                        SensorModelView? tempSensor = tempDeviceSensorAssociation.AssociatedSensor;
                        // When the sensor is already assigned to the target device, no detach or
                        // assignment happens and pasteSucessful stays false.
                        if (!CheckIfSensorAlreadyAssignedToDevice(tempWirelessSensorAssignment.Device, tempDeviceSensorAssociation.AssociatedSensor))
                        {
                            // The sensor is freed from its old association before being assigned
                            // to the slot identified by tempWirelessSensorAssignment.Value.
                            tempSensor!.UnassignDeviceSensorAssociation(tempDeviceSensorAssociation);
                            pasteSucessful = AssignWirelessSensorToDeviceSensorAssociation(tempWirelessSensorAssignment.Value, tempSensor, tempWirelessSensorAssignment);
                        }
                        if (pasteSucessful)
                        {
                            // Clearing only on success keeps the clipboard content available for
                            // another paste attempt.
                            Belridor.Gulliver.UIFramework.WpfCore.Clipboard.Instance.ClearClipboard();
                        }
                        else
                        {
                            // Runs whenever pasteSucessful is false and reattaches the sensor to
                            // the association it was cut from.
                            tempSensor!.AssignDeviceSensorAssociation(tempDeviceSensorAssociation);
                        }
                    }
                }
                catch (PreValidationException preValidationException)
                {
                    // Only validation failures are caught here; any other exception propagates
                    // after the finally block has reset the paste flag.
                    MessageDialogService.ShowError(preValidationException.Message);
                }
                finally
                {
                    ProjectModelView.PasteCommandInProgress = false;
                }
            }
        }

        /// <summary>
        /// Enabled only when the clipboard was filled in this view's UIContext and holds a sensor
        /// association whose sensor is set and is not of the Pir type. For example, a cut Pir
        /// sensor leaves the command disabled.
        /// </summary>
        private bool CanExecutePasteWirelessSensor(object parameter)
        {
            bool result = false;
            if (Belridor.Gulliver.UIFramework.WpfCore.Clipboard.Instance.CurrentUIContext == UIContext && Belridor.Gulliver.UIFramework.WpfCore.Clipboard.Instance.CurrentClipboardObject is DeviceSensorAssociationModelView && ((DeviceSensorAssociationModelView)Belridor.Gulliver.UIFramework.WpfCore.Clipboard.Instance.CurrentClipboardObject).AssociatedSensor != null)
            {
                if (((DeviceSensorAssociationModelView)Belridor.Gulliver.UIFramework.WpfCore.Clipboard.Instance.CurrentClipboardObject).AssociatedSensor!.SensorInfo.SensorTypes == Gulliver.InfoObjects.ModelInfo.SensorTypes.PIR)
                {
                    result = false;
                }
                else
                {
                    result = true;
                }
            }

            return result;
        }

        #endregion Wireless Sensors

        #region See Temp Keypad

        /// <summary>
        /// Links the pending keypad's first zone control to the zone used by the first device of
        /// the selected device group. That zone comes from the device's first switch-leg
        /// controller, else its first zone control, else stays null.
        /// </summary>
        private void AssignSeeTempKeypad(object parameter)
        {
            try
            {
                if (ControlStationDeviceToBeAssigned != null)
                {
                    ZoneModelView? switchLegAssignedZone = null;

                    // The cast and index assume SelectedDeviceModelView is a
                    // DeviceGroupModelViewBase with at least one device.
                    if ((SelectedDeviceModelView as DeviceGroupModelViewBase)!.DeviceModelViewCollection[0].SwitchLegControllerModelViewCollection.Count > 0)
                    {
                        switchLegAssignedZone = (SelectedDeviceModelView as DeviceGroupModelViewBase)!.DeviceModelViewCollection[0].SwitchLegControllerModelViewCollection[0].AssociatedZone;
                    }
                    else if ((SelectedDeviceModelView as DeviceGroupModelViewBase)!.DeviceModelViewCollection[0].ZoneControlUIModelViewCollection.Count > 0)
                    {
                        switchLegAssignedZone = (SelectedDeviceModelView as DeviceGroupModelViewBase)!.DeviceModelViewCollection[0].ZoneControlUIModelViewCollection[0].AssignedZone;
                    }

                    // When the keypad already holds that zone, nothing is reassigned, but the
                    // finally block still runs.
                    if (ControlStationDeviceToBeAssigned.ZoneControlUIModelViewCollection[0].AssignedZone != switchLegAssignedZone)
                    {
                        // A HVACZoneControlUIModelView parameter is the control that will be
                        // unassigned below. The user must confirm that, and answering No returns
                        // before any change.
                        HVACZoneControlUIModelView? hvacZoneControlToUnassign = parameter as HVACZoneControlUIModelView;
                        if (hvacZoneControlToUnassign != null)
                        {
                            if (MessageDialogService.ShowYesNo(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DD_SeeTempKeypad_Unassign_Message), CustomDialogIcons.Warning) == CustomDialogResults.No)
                            {
                                return;
                            }

                            hvacZoneControlToUnassign.UnassignZone(false);
                        }

                        // Assigns the zone found above to the pending keypad's first zone control.
                        ControlStationDeviceToBeAssigned.ZoneControlUIModelViewCollection[0].AssignZone(switchLegAssignedZone);
                        // The assignment is refreshed only after the keypad has actually received
                        // the zone.
                        RefreshSuccessfulAssignment(ControlStationDeviceToBeAssigned.ZoneControlUIModelViewCollection[0]);
                    }
                }
            }
            catch (PreValidationException preValidationException)
            {
                MessageDialogService.ShowError(preValidationException.Message);
            }
            finally
            {
                // The pending keypad is always cleared, after success, a declined confirmation or
                // a validation error, so the next assignment starts with none.
                ControlStationDeviceToBeAssigned = null;

                // Unassign commands are re-evaluated because the keypad's zone may have changed.
                UnAssignSeeTempKeypadCommand?.RaiseCanExecuteChanged();

                RaiseCanExecuteChanged(UnAssignHvacLoadCommand);

                // Published in every case so listening views refresh their assignment state.
                UICommunicationEventArgs args = new UICommunicationEventArgs(QuantumResiUICommunicationType.AssignMoveLoadSet);
                EventMessenger.PublishUICommunicationEvent(args);
            }
        }

        /// <summary>
        /// Checks only that the clipboard was filled in this view's context and holds a keypad zone
        /// control; the parameter is not inspected.
        /// </summary>
        private bool CanExecutePasteSeeTempKeypad(object parameter)
        {
            if (Belridor.Gulliver.UIFramework.WpfCore.Clipboard.Instance.CurrentUIContext == UIContext && Belridor.Gulliver.UIFramework.WpfCore.Clipboard.Instance.CurrentClipboardObject is HVACZoneControlUIModelView)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Moves the clipboard's keypad zone control onto the zone of the first switch-leg
        /// controller of the selected group's first device. Unlike AssignSeeTempKeypad, there is no
        /// fallback to zone controls.
        /// </summary>
        private void PasteSeeTempKeypad(object parameter)
        {
            try
            {
                ProjectModelView.PasteCommandInProgress = true;

                // The clipboard object is read before the popup is closed and used for both the
                // unassign and assign steps.
                IContextAware contextAwareObject = Belridor.Gulliver.UIFramework.WpfCore.Clipboard.Instance.CurrentClipboardObject;
                ClosePopupView(nameof(AssignmentView));

                ZoneModelView switchLegAssignedZone = (SelectedDeviceModelView as DeviceGroupModelViewBase)!.DeviceModelViewCollection[0].SwitchLegControllerModelViewCollection[0].AssociatedZone;
                HVACZoneControlUIModelView? hvacZoneControlToUnassign = parameter as HVACZoneControlUIModelView;
                // The parameter, when a HVACZoneControlUIModelView, is unassigned only after the
                // user confirms; No returns without clearing the clipboard.
                if (hvacZoneControlToUnassign != null)
                {
                    if (MessageDialogService.ShowYesNo(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DD_SeeTempKeypad_Unassign_Message), CustomDialogIcons.Warning) == CustomDialogResults.No)
                    {
                        return;
                    }

                    hvacZoneControlToUnassign.UnassignZone(false);
                }

                ((HVACZoneControlUIModelView)contextAwareObject).UnassignZone(false);
                ((HVACZoneControlUIModelView)contextAwareObject).AssignZone(switchLegAssignedZone);

                // Cleared only after the clipboard control was unassigned from its old zone and
                // assigned to the new one; a declined confirmation or an exception leaves it on
                // the clipboard.
                Belridor.Gulliver.UIFramework.WpfCore.Clipboard.Instance.ClearClipboard();
            }
            catch (PreValidationException preValidationException)
            {
                MessageDialogService.ShowError(preValidationException.Message);
            }
            finally
            {
                ProjectModelView.PasteCommandInProgress = false;
            }
        }

        /// <summary>
        /// The parameter is the selection list itself. Commands are re-evaluated only when at least
        /// one keypad is selected; an empty selection leaves their last state.
        /// </summary>
        private void UpdateCutPasteSeeTempKeypad(IList selectedSeeTempKeypadCount)
        {
            if (selectedSeeTempKeypadCount.Count > 0)
            {
                CutSeeTempKeypadCommand.RaiseCanExecuteChanged();

                PasteSeeTempKeypadCommand.RaiseCanExecuteChanged();

                UnAssignSeeTempKeypadCommand.RaiseCanExecuteChanged();
            }
        }

        #endregion See Temp Keypad

        #region QS Programming

        /// <summary>
        /// Expects exactly two parameters, a ButtonGroupModelView and a template info, in either
        /// order; OfType picks each by type. Any other count, or a missing type, is ignored.
        /// </summary>
        private void StandAloneQSTemplateButtonGroupInfoChanged(IList<object>? parameters)
        {
            if (parameters is not null && parameters.Count == 2)
            {
                ButtonGroupModelView? buttonGroupModelView = parameters.OfType<ButtonGroupModelView>().FirstOrDefault();
                StandAloneQSTemplateButtonGroupInfo? standAloneQSTemplateButtonGroupInfo = parameters.OfType<StandAloneQSTemplateButtonGroupInfo>().FirstOrDefault();

                if (buttonGroupModelView is not null && standAloneQSTemplateButtonGroupInfo is not null)
                {
                    try
                    {
                        // Short-circuit: the confirmation dialog appears only when
                        // DoesRequireConfirmation is true. Declining leaves the group's template
                        // unchanged.
                        if (!DoesRequireConfirmation(buttonGroupModelView, standAloneQSTemplateButtonGroupInfo) || ConfirmationForClearCustomProgramming())
                        {
                            // The setter can raise PreValidationException, which is reported below
                            // instead of propagating.
                            buttonGroupModelView.StandAloneQSTemplateButtonGroupInfo = standAloneQSTemplateButtonGroupInfo;
                        }
                    }
                    catch (PreValidationException preValidationException)
                    {
                        MessageDialogService.ShowError(preValidationException.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Confirmation is needed only when the group uses PomOverride programming and
        /// DoesMappedProgrammingTempExist reports existing mapped programming for the chosen
        /// template.
        /// </summary>
        private static bool DoesRequireConfirmation(ButtonGroupModelView buttonGroupModelView, StandAloneQSTemplateButtonGroupInfo standAloneQSTemplateButtonGroupInfo)
        {
            bool DoesRequireConfirmation = false;
            if (buttonGroupModelView.ButtonGroupProgrammingType == ButtonGroupProgrammingType.PomOverride && buttonGroupModelView.DoesMappedProgrammingTempExist(standAloneQSTemplateButtonGroupInfo))
            {
                DoesRequireConfirmation = true;
            }

            return DoesRequireConfirmation;
        }

        #endregion QS Programming

        #region WherePrgrmd

        /// <summary>
        /// Closes AssignMoveLoadView first, then opens AssignRemoteMaestroLoadView as a modeless
        /// dialog unless one is already open, so at most one instance is shown.
        /// </summary>
        private void OpenCompatibleOutputViewForMaestros(object parameter)
        {
            CloseDialog(nameof(AssignMoveLoadView));
            if (!IsDialogOpen(nameof(AssignRemoteMaestroLoadView)))
            {
                DialogHandle dlgHandle = PrepareDialog(nameof(AssignRemoteMaestroLoadView));
                ShowViewAsModelessDialog(dlgHandle, "Assign Zones");
            }
        }

        #endregion WherePrgrmd

        #region designer assistant

        private void ToggleExpandAllState(object args)
        {
            // True expands every node; ToggleCollapseAllState passes false.
            ToggleExpandCollapseState(true);
        }

        private void ToggleCollapseAllState(object args)
        {
            ToggleExpandCollapseState(false);
        }

        private void ShowAddSensorModeView(object args)
        {
            // The dialog is prepared before the event is published.
            DialogHandle addSensorViewsDH = PrepareDialog(nameof(AddSensorModeView));

            // The event carries the selected device, so receivers know which device the new sensor
            // mode is for.
            UICommunicationEventArgs args1 = new UICommunicationEventArgs(QuantumResiUICommunicationType.ShowAddSensorModeView, SelectedDeviceModelView);
            EventMessenger.PublishUICommunicationEvent(args1);
            // The modal dialog is shown last, after the event has been published.
            ShowViewAsModalDialog(addSensorViewsDH, VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.DesignerAssistant_AddAdditionalMode));
        }

        #endregion designer assistant

        /// <summary>
        /// Stores the sensor and association pair; CanExecutePasteShadeGroup compares its Key with
        /// the selected device.
        /// </summary>
        private void SetShadeGroupAssignment(object parameter)
        {
            this.SelectedShadeGroupAssignment = (KeyValuePair<SensorBaseModelView, ShadeGroupSensorAssociationModelView>)parameter;
        }

        /// <summary>
        /// Stores the pair, then assigns the selected shade group to the selected sensor. After a
        /// validation error the selected shade group is cleared so no stale selection remains.
        /// </summary>
        private void AssignShadeGroup(object parameter)
        {
            this.SelectedShadeGroupAssignment = (KeyValuePair<SensorBaseModelView, ShadeGroupSensorAssociationModelView>)parameter;
            try
            {
                AssignSelectedShadeGroupToSelectedSensor(validateReassignment: true);
            }
            catch (PreValidationException preValidationException)
            {
                MessageDialogService.ShowError(preValidationException.Message);
                this.SelectedShadeGroupModelView = null;
            }
        }

        /// <summary>
        /// Assigns only when a shade group is selected, the selected device is a sensor, and the
        /// group has no association with that sensor yet; a duplicate is skipped silently. The
        /// selection is cleared and the event published whether or not anything was assigned.
        /// </summary>
        private void AssignSelectedShadeGroupToSelectedSensor(bool validateReassignment)
        {
            if (this.SelectedShadeGroupModelView != null && this.SelectedDeviceModelView is SensorBaseModelView)
            {
                SensorBaseModelView? sensorModelView = this.SelectedDeviceModelView as SensorBaseModelView;
                if (this.SelectedShadeGroupModelView.ShadeGroupSensorAssociationModelViewCollection.Any(shadeGroupSensorAssociationModelView => shadeGroupSensorAssociationModelView.SensorAssignedTo == sensorModelView) == false)
                {
                    this.SelectedShadeGroupModelView.AssignShadeGroupSensorAssociation(sensorModelView);
                    RefreshSuccessfulAssignment(this.SelectedShadeGroupModelView);
                }
            }
            this.SelectedShadeGroupModelView = null;

            UICommunicationEventArgs args = new UICommunicationEventArgs(QuantumResiUICommunicationType.AssignMoveLoadSet);
            EventMessenger.PublishUICommunicationEvent(args);
        }

        /// <summary>
        /// Removes the link between the association's parent shade group and the currently selected
        /// sensor. It then fires the unassignment event and clears the clipboard when it holds that
        /// group, so a cut of it cannot be pasted afterwards.
        /// </summary>
        private void UnAssignShadeGroup(object parameter)
        {
            if (parameter != null)
            {
                ShadeGroupSensorAssociationModelView? shadeGroupSensorAssociation = parameter as ShadeGroupSensorAssociationModelView;
                SensorBaseModelView? sensorModelView = this.SelectedDeviceModelView as SensorBaseModelView;
                if (shadeGroupSensorAssociation != null && sensorModelView != null)
                {
                    // The parent is cast directly, so an association whose parent is not a
                    // ShadeGroupModelView throws here.
                    ShadeGroupModelView shadeGroupModelView = (ShadeGroupModelView)shadeGroupSensorAssociation.ParentModelView!;
                    try
                    {
                        shadeGroupModelView.UnassignShadeGroupSensorAssociation(sensorModelView);
                        FireSuccessfulUnassignmentEvent(shadeGroupModelView);
                        ApplicationViewModel.ClearClipboardForObject(shadeGroupModelView);
                    }
                    catch (PreValidationException preValidationException)
                    {
                        MessageDialogService.ShowError(preValidationException.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Requires a shade group association as the parameter and a sensor as the selected device,
        /// matching the casts UnAssignShadeGroup relies on.
        /// </summary>
        private bool CanExecuteUnAssignShadeGroup(object parameter)
        {
            if (parameter != null && parameter is ShadeGroupSensorAssociationModelView && this.SelectedDeviceModelView != null && this.SelectedDeviceModelView is SensorBaseModelView)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Cutting changes no assignment. It records the sensor the group is on and puts the parent
        /// shade group on the clipboard with this view's UIContext; the move happens at paste.
        /// </summary>
        private void CutShadeGroup(object parameter)
        {
            ShadeGroupSensorAssociationModelView? shadeGroupSensorAssociation = parameter as ShadeGroupSensorAssociationModelView;
            if (shadeGroupSensorAssociation != null)
            {
                this.sensorCurrentlyCutShadeGroupIsAssignedTo = shadeGroupSensorAssociation.SensorAssignedTo;
                Belridor.Gulliver.UIFramework.WpfCore.Clipboard.Instance.SetData(shadeGroupSensorAssociation.ParentModelView, this.UIContext);
            }
        }

        private bool CanExecuteCutShadeGroup(object parameter)
        {
            if (parameter != null && parameter is ShadeGroupSensorAssociationModelView)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Assigns the clipboard group to the selected sensor, then removes it from the sensor
        /// recorded at cut. For example, group G cut from sensor A and pasted on sensor B leaves G
        /// on B only. Because assignment comes first, a validation failure there leaves the link to
        /// A in place.
        /// </summary>
        private void PasteShadeGroup(object parameter)
        {
            try
            {
                ProjectModelView.PasteCommandInProgress = true;
                ShadeGroupModelView? shadeGroupModelView = Belridor.Gulliver.UIFramework.WpfCore.Clipboard.Instance.CurrentClipboardObject as ShadeGroupModelView;
                if (shadeGroupModelView != null)
                {
                    this.SelectedShadeGroupModelView = shadeGroupModelView;
                    try
                    {
                        AssignSelectedShadeGroupToSelectedSensor(false);
                        // Null when no cut was recorded, in which case the paste only adds the new
                        // assignment.
                        if (this.sensorCurrentlyCutShadeGroupIsAssignedTo != null)
                        {
                            shadeGroupModelView.UnassignShadeGroupSensorAssociation(this.sensorCurrentlyCutShadeGroupIsAssignedTo);
                        }
                    }
                    catch (PreValidationException preValidationException)
                    {
                        MessageDialogService.ShowError(preValidationException.Message);
                    }
                    finally
                    {
                        // The cut record and the clipboard are reset even when the paste failed,
                        // so each cut can be pasted at most once.
                        this.sensorCurrentlyCutShadeGroupIsAssignedTo = null;
                        Belridor.Gulliver.UIFramework.WpfCore.Clipboard.Instance.ClearClipboard();
                    }
                }
            }
            finally
            {
                ProjectModelView.PasteCommandInProgress = false;
            }
        }

        /// <summary>
        /// Enabled when the clipboard holds a shade group, and the selected device is a sensor
        /// equal to the stored assignment's Key that the group is not already linked to. This also
        /// stops a paste back onto the sensor the group was cut from.
        /// </summary>
        private bool CanExecutePasteShadeGroup(object parameter)
        {
            ShadeGroupModelView? shadeGroupModelView = Belridor.Gulliver.UIFramework.WpfCore.Clipboard.Instance.CurrentClipboardObject as ShadeGroupModelView;
            if (shadeGroupModelView != null && this.SelectedDeviceModelView != null && this.SelectedDeviceModelView is SensorBaseModelView)
            {
                if (this.SelectedDeviceModelView == this.SelectedShadeGroupAssignment.Key)
                {
                    SensorBaseModelView? selectedSensor = this.SelectedDeviceModelView as SensorBaseModelView;
                    if (shadeGroupModelView.ShadeGroupSensorAssociationModelViewCollection.Any(shadeGroupSensorAssociation => shadeGroupSensorAssociation.SensorAssignedTo == selectedSensor) == false)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Called to re-evaluate all three shade-group commands together after selection or
        /// clipboard changes.
        /// </summary>
        private void UpdateCanExecuteShadeGroupCommands()
        {
            RaiseCanExecuteChanged(CutShadeGroupCommand);
            RaiseCanExecuteChanged(UnAssignShadeGroupCommand);
            RaiseCanExecuteChanged(PasteShadeGroupCommand);
        }

        /// <summary>
        /// Each parameter type has its own rule. A placeholder needs a zone control with an
        /// assigned zone, and a control station device needs an assignable control type. A control
        /// station needs at least one assignable device, and a switch-leg controller needs an
        /// associated zone. A HVAC zone control needs a thermostat-class parent device and an
        /// assigned zone. Any other type yields false.
        /// </summary>
        protected override bool CanOpenWhereProgrammedWindow(object parameter)
        {
            bool canOpenWhereProgrammedWindow = false;

            var zoneControlUIPlaceHolder = parameter as ZoneControlUIPlaceHolder;
            var controlStationDeviceModelView = parameter as ControlStationDeviceModelView;
            //Gets called when clicked on Keypad from Zone Column
            var controlStationModelView = parameter as ControlStationModelView;
            //Gets called when switch-legs are selected and When clicked on Assigned settings btn for Switched output type
            var switchLedController = parameter as SwitchLegControllerModelView;
            var hvacZoneControlUIModelView = parameter as HVACZoneControlUIModelView;

            if (zoneControlUIPlaceHolder is not null)
            {
                canOpenWhereProgrammedWindow = zoneControlUIPlaceHolder.ZoneControlUIModelView is not null && zoneControlUIPlaceHolder.ZoneControlUIModelView.AssignedZone is not null;
            }
            else if (controlStationDeviceModelView is not null && controlStationDeviceModelView.ControlType.IsControlTypeCanBeAssignable())
            {
                canOpenWhereProgrammedWindow = true;
            }
            else if (controlStationModelView is not null && controlStationModelView.DeviceModelViewCollection.Any(device => device.ControlType.IsControlTypeCanBeAssignable()))
            {
                canOpenWhereProgrammedWindow = true;
            }
            else if (switchLedController is not null)
            {
                canOpenWhereProgrammedWindow = switchLedController.AssociatedZone is not null;
            }
            else if (hvacZoneControlUIModelView is not null)
            {
                DeviceModelViewBase? associatedDeviceModelView = hvacZoneControlUIModelView.ParentModelView as ControlStationDeviceModelView;
                if (associatedDeviceModelView != null && associatedDeviceModelView.DeviceClassType.IsDeviceClassForPalladiomThermostat())
                {
                    canOpenWhereProgrammedWindow = hvacZoneControlUIModelView.AssignedZone is not null;
                }
            }

            // The base check is evaluated only when the type-specific rule passed, because &&
            // short-circuits.
            return canOpenWhereProgrammedWindow && base.CanOpenWhereProgrammedWindow(parameter);
        }

        /// <summary>
        /// Open either WPSA or WPDA dialog.
        /// </summary>
        /// <param name="parameter">Arguments</param>
        protected override void OpenWhereProgrammedWindow(object parameter)
        {
            // Replaces the parameter with the object the base window works from. Placeholders,
            // switch-legs and thermostat HVAC controls become their zone, and a control station
            // becomes its first assignable device. A ControlStationDeviceModelView passes through
            // unchanged.
            var zoneControlUIPlaceHolder = parameter as ZoneControlUIPlaceHolder;
            //Gets called when clicked on Keypad from Zone Column
            var controlStationModelView = parameter as ControlStationModelView;
            //Gets called when switch-legs are selected and When clicked on Assigned settings btn for Switched output type
            var switchLedController = parameter as SwitchLegControllerModelView;
            //Gets called when clicked on See-temp keypad in 'Walk-through from chair'
            var hvacZoneControlUIModelView = parameter as HVACZoneControlUIModelView;

            if (zoneControlUIPlaceHolder is not null)
            {
                parameter = zoneControlUIPlaceHolder.ZoneControlUIModelView.AssignedZone;
            }
            else if (controlStationModelView is not null)
            {
                // First throws when no device matches; CanOpenWhereProgrammedWindow checks the
                // same predicate before this command can run.
                parameter = controlStationModelView.DeviceModelViewCollection.First(device => device.ControlType.IsControlTypeCanBeAssignable());
            }
            else if (switchLedController is not null)
            {
                parameter = switchLedController.AssociatedZone;
            }
            else if (hvacZoneControlUIModelView is not null)
            {
                var associatedDeviceModelView = hvacZoneControlUIModelView.ParentModelView as ControlStationDeviceModelView;
                // When the parent is not a thermostat-class control station device, the HVAC
                // control itself is passed on unchanged.
                if (associatedDeviceModelView is not null && associatedDeviceModelView.DeviceClassType.IsDeviceClassForPalladiomThermostat())
                {
                    parameter = hvacZoneControlUIModelView.AssignedZone;
                }
            }

            base.OpenWhereProgrammedWindow(parameter);
        }
    }
}
