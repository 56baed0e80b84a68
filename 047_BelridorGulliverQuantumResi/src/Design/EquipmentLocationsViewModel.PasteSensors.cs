/*
 * Moves sensors, sensor groups, emergency-lighting device associations, control-station
 * temperature sensors and HVAC keypads between targets by pasting whatever the shared clipboard
 * holds. It also decides whether the where-programmed window can open for a selected item, and
 * which object that window receives. Each paste handler raises
 * ProjectModelView.PasteCommandInProgress for its whole run and always lowers it in a finally
 * block. Sensor pastes report a tri-state result: true means committed, so the filter is refreshed
 * and the clipboard is cleared. False means it failed, so the cut sensor is handed back to
 * currentlyCutSensorConnection. Null means nothing was attempted, so nothing is refreshed or
 * restored.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using System;
using System.Linq;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Provides services for View of model class EquipmentLocationsViewModel
    /// </summary>
    public partial class EquipmentLocationsViewModel : DomainDeviceViewModelBase
    {        
        #region ***** Command Handlers *****

        // Paste
        private void PasteSensor(object parameter)
        {
            // The clipboard object is read once here and drives both the dispatch below and the
            // rollback in the finally block.
            IContextAware cutObject = Singleton<Clipboard>.Instance.CurrentClipboardObject;
            // Stays null unless the type dispatch below actually runs; the finally block reads
            // this to tell a failed paste from one that never ran.
            bool? incrementDirtyCounterToRequestSaveProject = null;
            ProjectModelView.PasteCommandInProgress = true;
            // Copying the field into a local keeps the guard, the paste and any dialogs on the
            // same placeholder, even if the field is reassigned while a dialog is open.
            WiredDevicePlaceholder localWiredDevicePlaceholder = wiredDevicePlaceholder;
            try
            {
                // Close the Assignment View popup
                ClosePopupView("AssignmentView");

                // CanAssignSensor must approve the placeholder first; otherwise the method only
                // closes the popup and leaves the clipboard intact.
                if (localWiredDevicePlaceholder != null && CanAssignSensor(localWiredDevicePlaceholder))
                {
                    // The overload on IContextAware picks the handler by the runtime type of the
                    // clipboard object; a type it does not recognise yields null.
                    incrementDirtyCounterToRequestSaveProject = PasteSensor(cutObject, localWiredDevicePlaceholder, parameter);

                    if (incrementDirtyCounterToRequestSaveProject.HasValue)
                    {
                        // Only a committed paste clears the clipboard; on false the clipboard
                        // keeps the object, so the user can paste it somewhere else after the
                        // rollback.
                        if (incrementDirtyCounterToRequestSaveProject == true)
                        {
                            SensorModelView cutSensor = cutObject as SensorModelView;
                            if (cutSensor != null)
                            {
                                // Clearing the remembered source connection after success means a
                                // later paste will not try to unassign from, or restore into, the
                                // old connection.
                                currentlyCutSensorConnection = null;
                                // Refresh the IrButtonAssignedTo text
                                cutSensor.OnPropertyChanged("IsIRSensorConnectionAssignedTo");
                            }

                            // Refreshes the Define Equipment view so the moved item shows at its
                            // new location before the clipboard is emptied.
                            FireFilterChangedEvent(true, QuantumResiUIContext.DefineEquipment);
                            Singleton<Clipboard>.Instance.ClearClipboard();
                        }
                    }
                    else
                    {
                        // A null result means no handler acted, so the local reference is dropped.
                        // The finally block only acts on false, so connections stay as they are.
                        cutObject = null;
                    }
                }
            }
            catch (PreValidationException preValidationException)
            {
                // If the exception is thrown inside the dispatch, the assignment above never
                // completes and the result stays null, so the finally block does not restore the
                // sensor.
                MessageDialogService.ShowError(preValidationException.Message);
            }
            // For Bug #20181, the 'finally' block ensure that if the Paste sensor operation of Accessory Relay Device or In-Hall Assembly entities get failed, then it will fall back the previous IR Sensor Connection under ControlStation device
            finally
            {
                // Rollback path: PasteSensorInternal and the QSM branch unassign the cut sensor
                // from its old connection before assigning it, so a false result would otherwise
                // leave it attached nowhere.
                if (incrementDirtyCounterToRequestSaveProject != null &&
                   incrementDirtyCounterToRequestSaveProject == false)
                {
                    SensorModelView cutSensorModelView = cutObject as SensorModelView;
                    if (cutSensorModelView != null)
                    {
                        // Only a SensorModelView can be restored; for a group or device
                        // association the cast gives null and nothing is reassigned.
                        currentlyCutSensorConnection?.AssignSensor(cutSensorModelView);
                    }
                }
                // Reset in finally so the flag drops on success, failure, a declined dialog or an
                // exception.
                ProjectModelView.PasteCommandInProgress = false;
            }
        }

        private bool? PasteSensor(IContextAware cutObject, WiredDevicePlaceholder localWiredDevicePlaceholder, object parameter)
        {
            bool? incrementDirtyCounterToRequestSaveProject = null;
            // Type patterns are tried in order; any other clipboard type falls through and returns
            // null.
            switch (cutObject)
            {
                case SensorModelView cutSensor:
                    incrementDirtyCounterToRequestSaveProject = PasteSensor(cutSensor, localWiredDevicePlaceholder, parameter);
                    break;
                case DeviceSensorAssociationModelView cutDeviceSensorAssociation:
                    incrementDirtyCounterToRequestSaveProject = PasteDeviceSensorAssociation(cutDeviceSensorAssociation, localWiredDevicePlaceholder);
                    break;
                case SensorGroupModelView sensorGroup:
                    incrementDirtyCounterToRequestSaveProject = PasteSensorGroup(sensorGroup, localWiredDevicePlaceholder);
                    break;
            }

            return incrementDirtyCounterToRequestSaveProject;
        }

        // For QSM Projects always Last cut Sensor will be pasted to the Clear bridge sensor connection
        private bool? PasteSensor(SensorModelView cutSensorMV, WiredDevicePlaceholder localWiredDevicePlaceholder, object parameter)
        {
            // Null here means no paste was tried, either because the user declined the dialog or
            // because the enclosure is not QSM. The caller then neither clears the clipboard nor
            // rolls back.
            bool? isAssignSensor = null;

            // A placeholder backed by a sensor connection that belongs to a device takes the
            // normal path. Anything else falls to the QSM blank-connection path.
            if (localWiredDevicePlaceholder.SensorConnectionModelViewBase != null && localWiredDevicePlaceholder.SensorConnectionModelViewBase.DeviceModelView != null)
            {
                // this is to restore presets if preset assignment found, otherwise there will be orphan presets and assignments 
                CustomDialogResults dialogResult = CustomDialogResults.Yes;
                // The warning applies only when the cut sensor sits on an infrared connection.
                // Presets with child assignments on it would be left behind, so the user must
                // confirm.
                if (cutSensorMV.SensorConnectionAssignedTo is InfraredSensorConnectionModelView infraredSensorConnectionModelView)
                {
                    // Any one of the three presets (lighting, shade group one, shade group two)
                    // having at least one child preset assignment is enough to ask.
                    if (infraredSensorConnectionModelView.LightingPreset != null && infraredSensorConnectionModelView.LightingPreset.GetChildPresetAssignments().Count > 0
                        || (infraredSensorConnectionModelView.ShadeGroupOnePreset != null && infraredSensorConnectionModelView.ShadeGroupOnePreset.GetChildPresetAssignments().Count > 0)
                        || (infraredSensorConnectionModelView.ShadeGroupTwoPreset != null && infraredSensorConnectionModelView.ShadeGroupTwoPreset.GetChildPresetAssignments().Count > 0))
                    {
                        dialogResult = MessageDialogService.ShowYesNo(ViewModelBase.languageManager.GetString(I18NStringKey.Paste_while_programmed_non_blank_buttons, cutSensorMV.DisplayName), CustomDialogIcons.Question);
                    }
                }

                // Defaults to Yes, so a sensor without programmed presets is pasted without a
                // prompt.
                if (dialogResult == CustomDialogResults.Yes)
                {
                    isAssignSensor = PasteSensorInternal(cutSensorMV, localWiredDevicePlaceholder, parameter);
                }
            }
            else
            {
                // First() needs SelectedEnclosureModelView to hold at least one device; only the
                // first device's class decides whether the QSM path applies.
                var enclosureDeviceModelView = SelectedEnclosureModelView.DeviceModelViewCollection.First();
                if (enclosureDeviceModelView.DeviceClassType.IsDeviceClassForQSM())
                {
                    // Unassigns from the remembered source connection first, so the sensor is free
                    // before it is placed on a blank connection.
                    currentlyCutSensorConnection?.UnassignSensor(cutSensorMV);
                    isAssignSensor = AssignSensorToBlankSensorConnection(cutSensorMV);
                }
            }

            return isAssignSensor;
        }

        /// <summary>
        /// Unassigns the cut sensor from its source before choosing the target. On failure the
        /// caller's finally block reassigns it to that same source.
        /// </summary>
        private bool PasteSensorInternal(SensorModelView cutSensorMV, WiredDevicePlaceholder localWiredDevicePlaceholder, object parameter)
        {
            currentlyCutSensorConnection?.UnassignSensor(cutSensorMV);
            SensorModelView sensorToAssignTo = parameter as SensorModelView;
            // An explicit SensorModelView parameter wins. Otherwise the connection's first sensor
            // is used, and an empty connection leaves the target null.
            if (sensorToAssignTo == null && localWiredDevicePlaceholder.SensorConnectionModelViewBase.SensorModelViewCollection.Count > 0)
            {
                // Example: a connection holding sensors A and B, pasted with a non-sensor
                // parameter, makes A the sensor to assign to.
                sensorToAssignTo = localWiredDevicePlaceholder.SensorConnectionModelViewBase.SensorModelViewCollection[0];
            }

            return AssignSensorToSensorConnection(localWiredDevicePlaceholder, cutSensorMV, sensorToAssignTo);
        }

        /// <summary>
        /// Returns null whenever the paste is rejected or a precondition fails, so the caller
        /// neither commits nor rolls back.
        /// </summary>
        private bool? PasteDeviceSensorAssociation(DeviceSensorAssociationModelView cutDeviceSensorAssociation, WiredDevicePlaceholder localWiredDevicePlaceholder)
        {
            bool? incrementDirtyCounterToRequestSaveProject = null;

            // Handle the case where an emergency light interface sensor is being pasted to a QSM thermostat.
            // In this case, we will inform the user that the paste is an invalid operation.
            var enclosureDeviceModelView = SelectedEnclosureModelView.DeviceModelViewCollection.First();
            // The enclosure's first device decides: for a QSM enclosure, any device-sensor
            // association paste is refused with an informational message.
            if (enclosureDeviceModelView.DeviceClassType.IsDeviceClassForQSM())
            {
                MessageDialogService.ShowInformation(ViewModelBase.languageManager.GetString(I18NStringKey.InvalidPaste_EmergencyLightingInterface));
            }
            else if (localWiredDevicePlaceholder.DeviceSensorAssociationModelView != null && localWiredDevicePlaceholder.DeviceSensorAssociationModelView.DeviceSensorAssociationInfo != null)
            {

                // The source and target enclosures are reached two parent levels up from each
                // association; the cast yields null if that ancestor is not an enclosure.
                var cutSensorModelView = cutDeviceSensorAssociation.AssociatedSensor;
                var cutEnclosureModelView = cutDeviceSensorAssociation.ParentModelView.ParentModelView as EnclosureModelView;
                var targetEnclosureModelView = localWiredDevicePlaceholder.DeviceSensorAssociationModelView.ParentModelView.ParentModelView as EnclosureModelView;
                // Picks the first device in the selected enclosure that has any device-sensor
                // association; this can be null when none has one.
                var selectedDeviceModelView = SelectedEnclosureModelView.DeviceModelViewCollection.FirstOrDefault(deviceModelBase => deviceModelBase.DeviceSensorAssociationModelViewCollection.Count > 0);

                // Guarded cases are checked top to bottom and the first match wins. The unassign
                // and assign steps run only after every earlier check has passed.
                switch (cutSensorModelView)
                {
                    // If the cut sensorModelView is null that means that cut an association for a sensor with no rooms assigned,
                    // A sensor needs to have device room assignment in order to assign it to a device for EI device selected for paste
                    case null:
                        break;
                    // If for the device to which cut sensor assigned then don't do anything over here and just return back, Pasting cut sensor on Sync Loss EDM isn't allowed

                    case var cutSensorMV when CheckIfSensorAlreadyAssignedToDevice(selectedDeviceModelView, cutSensorMV):
                        // A sensor already assigned to the selected device is left alone and the
                        // result stays null.
                        break;
                    // Checked against the target association: when the precondition fails the
                    // paste stops before anything is unassigned.
                    case var cutSensorMV when !CheckPreConditionBeforeUnAssigningWirelessSensor(localWiredDevicePlaceholder.DeviceSensorAssociationModelView, cutSensorMV):
                        break;
                    // Runs before any change, so exceeding the TELNERIA-ELI limit leaves the source
                    // association intact.
                    case var cutSensorMV when !CheckPreConditionForMaximumAssignableTelneriaEliSensorsOnDevice(targetEnclosureModelView, cutEnclosureModelView, cutSensorMV):
                        break;
                    // Emergency lighting interface sensors leave their old association first, then
                    // go through the ELI-specific assignment, whose result becomes the paste
                    // result.
                    case var cutSensorMV when cutSensorMV.SensorInfo.SensorTypes == SensorTypes.EmergencyLightingInterface:
                        cutDeviceSensorAssociation.AssociatedSensor?.UnassignDeviceSensorAssociation(cutDeviceSensorAssociation);
                        incrementDirtyCounterToRequestSaveProject = AssignEmergencyLightingInterfaceToDeviceSensorAssociation(localWiredDevicePlaceholder.DeviceSensorAssociationModelView, cutSensorModelView);
                        break;
                    // Every other sensor type is moved the same way, but through the
                    // wireless-sensor assignment.
                    default:
                        cutDeviceSensorAssociation.AssociatedSensor?.UnassignDeviceSensorAssociation(cutDeviceSensorAssociation);
                        incrementDirtyCounterToRequestSaveProject = AssignWirelessSensorToDeviceSensorAssociation(localWiredDevicePlaceholder.DeviceSensorAssociationModelView, cutSensorModelView, false);
                        break;
                }
            }

            return incrementDirtyCounterToRequestSaveProject;
        }

        /// <summary>
        /// Unlike the other handlers this never returns null, so "not handled" also reads as false.
        /// The caller's rollback then finds no SensorModelView and changes nothing.
        /// </summary>
        private bool PasteSensorGroup(SensorGroupModelView sensorGroupMV, WiredDevicePlaceholder localWiredDevicePlaceholder)
        {
            var incrementDirtyCounterToRequestSaveProject = false;

            // A real device sensor connection takes the whole group through
            // AssignSensorGroupToSensorConnections.
            if (localWiredDevicePlaceholder.SensorConnectionModelViewBase != null && localWiredDevicePlaceholder.SensorConnectionModelViewBase.DeviceModelView != null)
            {
                incrementDirtyCounterToRequestSaveProject = AssignSensorGroupToSensorConnections(localWiredDevicePlaceholder.SensorConnectionModelViewBase, sensorGroupMV);
            }
            else if (sensorGroupMV.IsSensorChildOfCeilingDevice &&
                localWiredDevicePlaceholder.DeviceSensorAssociationModelView != null &&
                localWiredDevicePlaceholder.DeviceSensorAssociationModelView.DeviceSensorAssociationInfo.SensorTypes.HasFlag(SensorTypes.EmergencyLightingInterface))
            {
                // A group that belongs to a ceiling device cannot go onto an emergency lighting
                // interface association; the user is told and the result stays false.
                MessageDialogService.ShowInformation(ViewModelBase.languageManager.GetString(I18NStringKey.InvalidPaste_EmergencyLightingInterface));
            }

            return incrementDirtyCounterToRequestSaveProject;
        }

        /// <summary>
        /// Projects the TELNERIA-ELI count on the target after the move and refuses the paste if it
        /// would exceed MaxNumberOfTelneriaEliSensors. When refused, it shows the error itself and
        /// returns false.
        /// </summary>
        private bool CheckPreConditionForMaximumAssignableTelneriaEliSensorsOnDevice(EnclosureModelView targetEnclosureModelView, EnclosureModelView cutEnclosureModelView, SensorModelView cutSensorModelView)
        {
            var preConditionResult = true;
            // The limit applies only when both enclosures are known and the target is an emergency
            // lighting interface enclosure; every other case returns true.
            if (cutEnclosureModelView != null && targetEnclosureModelView != null && targetEnclosureModelView.EnclosureType == InfoObjects.ModelInfo.EnclosureType.BelridorEmergencyLightingInterface)
            {
                var assignedTelneriaEliCountOnDevice = cutSensorModelView.DeviceCountAssignedToTelneriaELI;
                var assignedTelneriaEliCountOnCutEnclosure = 0;
                if (cutEnclosureModelView.EnclosureType == InfoObjects.ModelInfo.EnclosureType.BelridorEmergencyLightingInterface)
                {
                    // For an ELI source enclosure, devices carrying an ELI association are halved
                    // with integer division, so 5 such devices count as 2.
                    assignedTelneriaEliCountOnCutEnclosure = cutEnclosureModelView.DeviceModelViewCollection.Count(deviceModelViewBase =>
                        deviceModelViewBase.DeviceSensorAssociationForEmergencyLightingInterface != null) / 2;
                }
                else
                {
                    // For any other source enclosure the devices with an ELI association are
                    // counted without halving.
                    assignedTelneriaEliCountOnCutEnclosure = cutEnclosureModelView.DeviceModelViewCollection.Count(deviceModelViewBase =>
                        deviceModelViewBase.DeviceSensorAssociationForEmergencyLightingInterface != null);
                }

                var assignedTelneriaEliCountOnTargetEnclosure = targetEnclosureModelView.DeviceModelViewCollection.Count(deviceModelViewBase =>
                    deviceModelViewBase.DeviceSensorAssociationForEmergencyLightingInterface != null) / 2;

                // Example: the cut sensor counts 3 devices, the ELI source has 4 associated
                // devices (2) and the target has 6 (3). The projection is 3 - 2 + 3 = 4, which is
                // then compared with MaxNumberOfTelneriaEliSensors.
                if (assignedTelneriaEliCountOnDevice - assignedTelneriaEliCountOnCutEnclosure + assignedTelneriaEliCountOnTargetEnclosure > MaxNumberOfTelneriaEliSensors)
                {
                    MessageDialogService.ShowError(VisualIdManager.GetManager().GetString(I18NStringKey.StatusTab_Lti_MaximumCountExceeded));
                    preConditionResult = false;
                }
            }
            return preConditionResult;
        }
        private bool CanExecuteCutTempSensor(object parameter)
        {
            // Cutting is allowed only when the parameter is a device-sensor association that
            // already has a sensor attached.
            bool canCut = false;
            DeviceSensorAssociationModelView deviceSensorAssociationModelView = parameter as DeviceSensorAssociationModelView;

            if (deviceSensorAssociationModelView != null && deviceSensorAssociationModelView.AssociatedSensor != null)
            {
                canCut = true;
            }

            return canCut;
        }

        private void CutTempSensor(object parameter)
        {
            // The direct cast and dereference depend on CanExecuteCutTempSensor having confirmed
            // the parameter type and its sensor.
            SensorModelView sensorModelView = (parameter as DeviceSensorAssociationModelView).AssociatedSensor;
            // Only a sensor owned by a control station is cut. The clipboard then holds the
            // control station device, not the sensor, tagged with this view's UIContext.
            if (sensorModelView.ParentModelView is ControlStationDeviceModelView)
            {
                ControlStationDeviceModelView controlStationDeviceClone = sensorModelView.ParentModelView as ControlStationDeviceModelView;
                Singleton<Clipboard>.Instance.SetData(controlStationDeviceClone, UIContext);
            }
        }

        // Canexecute for PasteTempSensor command
        private bool CanExecutePasteTempSensor(object parameter)
        {
            bool isPasteEnabled = false;

            // Pasting is offered only when the clipboard content was cut in this same UI context.
            if (Singleton<Clipboard>.Instance.CurrentUIContext == UIContext)
            {
                if (Singleton<Clipboard>.Instance.CurrentClipboardObject is ControlStationDeviceModelView cutControlStationDeviceModelView)
                {
                    DeviceSensorAssociationModelView deviceSensorAssociationModelView = parameter as DeviceSensorAssociationModelView;
                    // The cut control station must have a temperature sensor, and the target
                    // association must not already hold that very sensor.
                    if (cutControlStationDeviceModelView.HasTempSensor && deviceSensorAssociationModelView != null &&
                        deviceSensorAssociationModelView.AssociatedSensor != cutControlStationDeviceModelView.SensorModelView)
                    {
                        //Check if the Sensor is not a Palladiom Thermostat
                        if (cutControlStationDeviceModelView.DeviceClassType.IsDeviceClassForPalladiomThermostat() &&
                            SelectedEnclosureDeviceModelView != null && SelectedEnclosureDeviceModelView.DeviceClassType == DeviceClass.QSM_III_Palladiom)
                        {
                            isPasteEnabled = false;
                        }
                        else
                        {
                            isPasteEnabled = true;
                        }
                    }
                }
            }
            return isPasteEnabled;
        }

        private void PasteTempSensor(object parameter)
        {
            try
            {
                // The flag is raised inside try, so the finally block resets it even if reading
                // the clipboard or closing the popup throws.
                ProjectModelView.PasteCommandInProgress = true;
                IContextAware cutObject = Singleton<Clipboard>.Instance.CurrentClipboardObject;
                bool incrementDirtyCounterToRequestSaveProject = false;
                // Close the Assignment View popup
                ClosePopupView("AssignmentView");

                DeviceSensorAssociationModelView deviceSensorAssociationModelView = parameter as DeviceSensorAssociationModelView;

                // Both the target association and a control station on the clipboard are required;
                // otherwise nothing changes and the clipboard stays.
                if (deviceSensorAssociationModelView != null && cutObject is ControlStationDeviceModelView)
                {
                    // An association that already has a sensor is replaced through
                    // AssignTempSensorToDeviceSensorAssociation, and its result decides whether
                    // the paste is committed.
                    if (deviceSensorAssociationModelView.AssociatedSensor != null)
                    {
                        incrementDirtyCounterToRequestSaveProject = AssignTempSensorToDeviceSensorAssociation(deviceSensorAssociationModelView, (SensorModelView)((ControlStationDeviceModelView)cutObject).SensorModelView);
                    }
                    else
                    {
                        // Remove preexisting deviceSensorAssociation and assign a new one
                        SensorModelView sensorModelView = (SensorModelView)((ControlStationDeviceModelView)cutObject).SensorModelView;
                        // Only the sensor's first existing association is removed, so a sensor
                        // with two associations would keep its second one after this move.
                        if (sensorModelView.DeviceSensorAssociationModelViewCollection.Count > 0)
                        {
                            sensorModelView.UnassignDeviceSensorAssociation(sensorModelView.DeviceSensorAssociationModelViewCollection[0]);
                        }

                        sensorModelView.AssignDeviceSensorAssociation(deviceSensorAssociationModelView);
                        incrementDirtyCounterToRequestSaveProject = true;
                    }
                    // The view refresh and clipboard clear happen only after a successful
                    // assignment; on failure the control station stays on the clipboard.
                    if (incrementDirtyCounterToRequestSaveProject)
                    {
                        FireFilterChangedEvent(true, QuantumResiUIContext.DefineEquipment);
                        Singleton<Clipboard>.Instance.ClearClipboard();
                    }
                }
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

        // CanExecute for PasteSeeTempKeypad Command
        private bool CanExecutePasteSeeTempKeypad(object parameter)
        {
            // True only when the clipboard object is an HVAC zone control cut in this same UI
            // context.
            if (Singleton<Clipboard>.Instance.CurrentUIContext == UIContext)
            {
                if (Singleton<Clipboard>.Instance.CurrentClipboardObject is HVACZoneControlUIModelView)
                {
                    return true;
                }
            }
            return false;
        }

        // Paste SeeTemp Keypad command
        private void PasteSeeTempKeypad(object parameter)
        {
            try
            {
                ProjectModelView.PasteCommandInProgress = true;
                IContextAware cutObject = Singleton<Clipboard>.Instance.CurrentClipboardObject;
                // Close the Assignment View popup
                ClosePopupView("AssignmentView");

                // The target zone comes from the first assignment of the selected enclosure, so
                // the enclosure must have at least one assignment.
                ZoneModelView assignZone = SelectedEnclosureModelView.EnclosureAssignmentCollection[0].Assignment.AssociatedZone;

                // When the target already holds a keypad, the user must confirm. Answering No
                // returns early, and the finally block still clears the flag.
                if (parameter is HVACZoneControlUIModelView assignedHVACZoneControlUIModelView)
                {
                    if ((MessageDialogService.ShowYesNo(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ModelInfo_UnassignConfirmation_NoBackTracking), CustomDialogIcons.Question)) ==
                        CustomDialogResults.No)
                    {
                        return;
                    }
                    // The occupying keypad is unassigned before the cut keypad is unassigned from
                    // its old zone and assigned to this one.
                    assignedHVACZoneControlUIModelView.UnassignZone();
                }

                // Unassign/Assign zone
                ((HVACZoneControlUIModelView)cutObject).UnassignZone();
                ((HVACZoneControlUIModelView)cutObject).AssignZone(assignZone);
                // The clipboard is cleared only after the cut keypad has been moved, so an
                // exception during the move leaves it available to paste again.
                Singleton<Clipboard>.Instance.ClearClipboard();
                FireFilterChangedEvent(true, QuantumResiUIContext.DefineEquipment);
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
        #endregion // ***** Command Handlers *****

        /// <summary>
        /// Encapsulates the check to determine if the WhereProgrammedWindow can be opened.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns>A Boolean indicating whether the WhereProgrammedWindow can be opened.</returns>
        protected override bool CanOpenWhereProgrammedWindow(object parameter)
        {
            // Starts false, so any parameter type not matched below can never open the window.
            bool canOpenWhereProgrammedWin = false;

            // This WhereProgrammed command will be used for both on equipment locations tab and inIntegrations/Home screen tab
            // depending upon where its being triggered from we'll determine if we can open the where programmed win or not
            switch (parameter)
            {
                // If context is Symphony Panel interface CCI then check if its assigned to LED Enclosure.
                // This Check is only for Symphony Panel as for Symphony loads we don't do any checks.
                case SwitchLegControllerModelView switchLegControllerModelView:
                    // A switch-leg controller qualifies only once a switch leg is assigned to it.
                    canOpenWhereProgrammedWin = switchLegControllerModelView.AssignedSwitchLeg != null;
                    break;
                case EnclosureAssignment enclosureAssignment:
                    canOpenWhereProgrammedWin = enclosureAssignment.Assignment != null && enclosureAssignment.Assignment.AssociatedZone != null;
                    break;
                case EnclosureModelView enclosureModelView:
                    // An enclosure qualifies only with exactly one device, and that device must be
                    // a wireless bridge thermostat assembly or have an assignable control type.
                    canOpenWhereProgrammedWin = enclosureModelView.DeviceModelViewCollection.Count == 1 &&
                                                (enclosureModelView.DeviceModelViewCollection[0].ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == InfoObjects.ModelInfo.EnclosureDeviceType.WirelessBridgeThermostatAssembly ||
                                                 enclosureModelView.DeviceModelViewCollection[0].ControlType.IsControlTypeCanBeAssignable());
                    break;
                case EnclosureDeviceModelView enclosureDeviceModelView:
                    canOpenWhereProgrammedWin = enclosureDeviceModelView.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == InfoObjects.ModelInfo.EnclosureDeviceType.WirelessBridgeThermostatAssembly ||
                                        enclosureDeviceModelView.ControlType.IsControlTypeCanBeAssignable();
                    break;
                case PowerSupplyOutputModelView powerSupplyOutputModelView:
                    // True only when the associated shade zone is a ShadeZoneModelView;
                    // OpenWhereProgrammedWindow relies on this for its cast.
                    canOpenWhereProgrammedWin = powerSupplyOutputModelView.AssociatedShadeZone is ShadeZoneModelView;
                    break;
                case DeviceAssignment deviceAssignment:
                    canOpenWhereProgrammedWin = deviceAssignment.Assignment != null;
                    break;
                case IntegrationPortAreaAssociationModelView integrationPortAreaAssociationModelView:
                    canOpenWhereProgrammedWin = integrationPortAreaAssociationModelView.AreaModelViewAssignedTo != null;
                    break;
                case DeviceSensorAssociationModelView deviceSensorAssociationModelView:
                    // Requires a parent, an attached sensor that also has a parent, and a sensor
                    // connection that is either Pico or QS temperature.
                    canOpenWhereProgrammedWin = deviceSensorAssociationModelView.ParentModelView != null && deviceSensorAssociationModelView.AssociatedSensor != null &&
                        (deviceSensorAssociationModelView.AssociatedSensor.SensorConnectionAssignedTo is PicoSensorConnectionModelView ||
                         deviceSensorAssociationModelView.AssociatedSensor.SensorConnectionAssignedTo is QSTemperatureSensorConnectionModelView) && deviceSensorAssociationModelView.AssociatedSensor.ParentModelView != null;
                    break;
                // Shade groups and load-link assignments always pass this switch; the base check
                // below can still refuse them.
                case ShadeGroupModelView _:
                    canOpenWhereProgrammedWin = true;
                    break;
                case ILoadLinkAssignment _:
                    canOpenWhereProgrammedWin = true;
                    break;
            }

            // The type-specific result is combined with the base class check, and both must allow
            // the window to open.
            canOpenWhereProgrammedWin = canOpenWhereProgrammedWin && base.CanOpenWhereProgrammedWindow(parameter);
            return canOpenWhereProgrammedWin;
        }

        /// <summary>
        /// Encapsulates the processing of opening the where programmed window.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        protected override void OpenWhereProgrammedWindow(object parameter)
        {
            // Each case swaps the parameter for the object the base window shows. Types without a
            // case, such as EnclosureDeviceModelView and ShadeGroupModelView, pass through
            // unchanged.
            switch (parameter)
            {
                case SwitchLegControllerModelView switchLegControllerModelView:
                    // Opens on the controller's associated zone, while the CanOpen check tested
                    // AssignedSwitchLeg.
                    parameter = switchLegControllerModelView.AssociatedZone;
                    break;
                case EnclosureAssignment enclosureAssignment:
                    parameter = enclosureAssignment.Assignment.AssociatedZone;
                    break;
                case EnclosureModelView enclosureModelView:
                    // Safe to index because CanOpenWhereProgrammedWindow required exactly one
                    // device in the enclosure.
                    parameter = enclosureModelView.DeviceModelViewCollection[0];
                    break;
                case PowerSupplyOutputModelView powerSupplyOutputModelView:
                    // The cast relies on CanOpenWhereProgrammedWindow having confirmed that the
                    // zone is a ShadeZoneModelView; the window then opens on that zone's shade
                    // group.
                    parameter = ((ShadeZoneModelView)powerSupplyOutputModelView.AssociatedShadeZone).ShadeGroupAssignedTo;
                    break;
                case DeviceAssignment deviceAssignment:
                    parameter = deviceAssignment.Assignment;
                    break;
                case IntegrationPortAreaAssociationModelView integrationPortAreaAssociationModelView:
                    parameter = integrationPortAreaAssociationModelView.AreaModelViewAssignedTo;
                    break;
                case DeviceSensorAssociationModelView deviceSensorAssociationModelView:
                    // Normally the window opens on the sensor's parent device.
                    parameter = deviceSensorAssociationModelView.AssociatedSensor.ParentModelView;
                    // For a residential HVAC device, pass the device sensor association itself to open the where programmed window
                    if (deviceSensorAssociationModelView.ParentModelView is ThirdPartyDeviceModelView thirdPartyDeviceModelView && thirdPartyDeviceModelView.IsResidentialHVAC)
                    {
                        parameter = deviceSensorAssociationModelView;
                    }
                    break;
                // The when guard skips links with no load, which then pass through unchanged; the
                // load is assumed to implement IZonableModelView.
                case ILoadLinkAssignment loadLinkAssignment when loadLinkAssignment.LoadModelView != null:
                    parameter = ((IZonableModelView)loadLinkAssignment.LoadModelView).AssociatedZone;
                    break;
            }
            // The base class receives the parameter after it has been replaced above.
            base.OpenWhereProgrammedWindow(parameter);
        }
    }
}
