/*
 * Handles the sensor commands of the equipment locations screen: unassigning a sensor or a
 * device-sensor association, assigning and unassigning the infrared receivers of a sensor group,
 * cutting a sensor, pasting it onto a ballast sensor connection, and tracking the selected row or
 * connection. Most handlers first call SetWiredDevicePlaceholder so that the shared
 * wiredDevicePlaceholder field reflects the clicked item. Later steps and CanExecutePasteSensor
 * read that field. Cut only puts the object on the shared Clipboard singleton and records its
 * source in currentlyCutSensorConnection. The sensor leaves that connection only when a paste
 * succeeds. Business-rule rejections arrive as PreValidationException and are shown as dialogs,
 * with a confirm-and-continue path when unassigning affects rentable spaces using presence
 * detection.
 */
namespace Belridor.Gulliver.QuantumResi.Design;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.CoreInfrastructure;

/// <summary>
/// Equipment locations view model
/// </summary>
public partial class EquipmentLocationsViewModel : DomainDeviceViewModelBase
{
    #region Unassign Sensor

    /// <summary>
    /// UnAssigns Sensor.
    /// </summary>
    /// <param name="parameter">
    /// The parameter.
    /// </param>
    private void UnAssignSensor(object parameter)
    {
        // A business-rule rejection from either branch lands in the catch below, which may still
        // unassign the sensor after the user confirms.
        SensorModelView associatedSensorModelView = null;
        try
        {

            // Refreshes the shared wiredDevicePlaceholder from the clicked item; both branches and
            // the catch read that field rather than the raw parameter.
            this.SetWiredDevicePlaceholder(parameter);

            // First branch: a sensor connection holding at least one sensor. An empty connection,
            // or a placeholder without a connection, falls through to the device-sensor
            // association branch.
            if (this.wiredDevicePlaceholder != null && this.wiredDevicePlaceholder.SensorConnectionModelViewBase != null
                && this.wiredDevicePlaceholder.SensorConnectionModelViewBase.SensorModelViewCollection.Count > 0)
            {
                // Invoked on a specific sensor, that sensor is unassigned; invoked on the
                // connection, the first sensor in its collection is used.
                if (parameter is SensorModelView)
                {
                    associatedSensorModelView = (SensorModelView)parameter;
                }
                else
                {
                    associatedSensorModelView = this.wiredDevicePlaceholder.SensorConnectionModelViewBase.SensorModelViewCollection[0];
                }

                // Defaults to Yes so the unassignment proceeds without any dialog unless the
                // preset check below asks.
                CustomDialogResults dialogResult = CustomDialogResults.Yes;

                // The as cast yields null for a sensor on a non-infrared connection, which skips
                // the confirmation entirely.
                InfraredSensorConnectionModelView infRedSensorConnectionModelView = associatedSensorModelView.SensorConnectionAssignedTo as InfraredSensorConnectionModelView;

                // Confirmation is needed only when the lighting, shade group one or shade group
                // two preset has child preset assignments. For example, a lighting preset with two
                // child assignments triggers the Yes/No dialog, while three null presets do not.
                if (infRedSensorConnectionModelView != null &&
                    ((infRedSensorConnectionModelView.LightingPreset != null && infRedSensorConnectionModelView.LightingPreset.GetChildPresetAssignments().Count > 0) ||
                    (infRedSensorConnectionModelView.ShadeGroupOnePreset != null && infRedSensorConnectionModelView.ShadeGroupOnePreset.GetChildPresetAssignments().Count > 0) ||
                    (infRedSensorConnectionModelView.ShadeGroupTwoPreset != null && infRedSensorConnectionModelView.ShadeGroupTwoPreset.GetChildPresetAssignments().Count > 0)))
                {
                    dialogResult = MessageDialogService.ShowYesNo(languageManager.GetString(I18NStringKey.SensorConnection_Preset_Unassigned, new object[] { associatedSensorModelView.DisplayName }),
                        CustomDialogIcons.Question);
                }

                // A No answer leaves the sensor, filters and clipboard untouched. On Yes the
                // sensor is also removed from the clipboard last, so it is no longer held for
                // pasting.
                if (dialogResult == CustomDialogResults.Yes)
                {
                    ApplicationViewModel.UnAssignObject(associatedSensorModelView);
                    FireSuccessfulUnassignmentEvent(associatedSensorModelView);
                    // Filters are refreshed for the emptied connection and then once more with
                    // false, both in the DefineEquipment context.
                    this.FireFilterChangedEvent(wiredDevicePlaceholder.SensorConnectionModelViewBase, QuantumResiUIContext.DefineEquipment);
                    this.FireFilterChangedEvent(false, QuantumResiUIContext.DefineEquipment);

                    ApplicationViewModel.ClearClipboardForObject(associatedSensorModelView);
                }
            }
            else if (this.wiredDevicePlaceholder != null && this.wiredDevicePlaceholder.DeviceSensorAssociationModelView != null)
            {
                // Second branch: the placeholder wraps a device-sensor association row. The
                // association itself is unassigned, and its sensor is captured beforehand for the
                // success event.
                DeviceSensorAssociationModelView deviceSensorAssociation = this.wiredDevicePlaceholder.DeviceSensorAssociationModelView;
                associatedSensorModelView = deviceSensorAssociation.AssociatedSensor;

                ApplicationViewModel.UnAssignObject(deviceSensorAssociation);
                this.FireFilterChangedEvent(false, QuantumResiUIContext.DefineEquipment);
                FireSuccessfulUnassignmentEvent(associatedSensorModelView);

                // Clipboard clearing in this branch applies only to associations owned by an
                // enclosure device.
                if (deviceSensorAssociation.ParentModelView is EnclosureDeviceModelView)
                {
                    // Clears when the clipboard holds an enclosure device cut in this same UI
                    // context, or holds this very association from any context; any other
                    // clipboard content is kept.
                    if ((Singleton<Clipboard>.Instance.CurrentUIContext == base.UIContext && Singleton<Clipboard>.Instance.CurrentClipboardObject is EnclosureDeviceModelView) ||
                        (Singleton<Clipboard>.Instance.CurrentClipboardObject is DeviceSensorAssociationModelView && deviceSensorAssociation.Equals((DeviceSensorAssociationModelView)Singleton<Clipboard>.Instance.CurrentClipboardObject)))
                    {
                        Singleton<Clipboard>.Instance.ClearClipboard();
                    }
                }
            }
        }
        catch (PreValidationException bre)
        {
            // This error code means removing the sensor affects rentable spaces. If the user
            // continues, presence detection is disabled on them and the unassignment is repeated.
            if (bre.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.DisableGPD)
            {
                // Uses the sensor passed as parameter, or otherwise the sensor resolved from the
                // connection or association row in the try block above.
                SensorModelView sensorModelView = parameter as SensorModelView ?? associatedSensorModelView;
                IEnumerable<RentableSpace> rsToDisableGPD = sensorModelView.GetRentableSpacesToDisableGPD();
                // Builds a newline followed by the affected space names separated by commas. For
                // spaces named A and B, the dialog text ends with a new line reading "A, B".
                string message = "\n" + string.Join(", ", rsToDisableGPD.Select(rs => rs.Name));
                if(MessageDialogService.ShowContinueCancel(bre.Message + message,null, CustomDialogProminentButton.Second, CustomDialogIcons.Question) == CustomDialogResults.Continue)
                {
                    // Presence detection is disabled before the second UnAssignObject call. The
                    // same success event, filter refreshes and clipboard clearing as the normal
                    // path then follow.
                    RentableSpace.DisablePresenceDetectionForAssociatedRentableSpaces(rsToDisableGPD);
                    ApplicationViewModel.UnAssignObject(sensorModelView);
                    FireSuccessfulUnassignmentEvent(sensorModelView);
                    this.FireFilterChangedEvent(wiredDevicePlaceholder.SensorConnectionModelViewBase, QuantumResiUIContext.DefineEquipment);
                    this.FireFilterChangedEvent(false, QuantumResiUIContext.DefineEquipment);
                    ApplicationViewModel.ClearClipboardForObject(sensorModelView);
                }
            }
            else
            {
                // Every other business-rule rejection is shown as an error dialog with no way to
                // continue.
                MessageDialogService.ShowError(bre.Message, false);
            }
        }
    }

    #endregion

    #region Assign/Unassign IR of Sensor Group

    /// <summary>
    /// Checks if the IR of the Sensor Group can be assignable or not.
    /// </summary>
    /// <param name="parameter">The parameter.</param>
    /// <returns>True or False</returns>
    private bool CanExecuteAssignIROfSensorGroup(object parameter)
    {
        // A bare sensor connection is wrapped in a new placeholder, and any other parameter type
        // becomes null and disables the command. This check never touches the shared
        // wiredDevicePlaceholder.
        WiredDevicePlaceholder selectedWiredDevicePlaceholder = parameter is SensorConnectionModelViewBase ?
                                                                    new WiredDevicePlaceholder((SensorConnectionModelViewBase)parameter) :
                                                                    parameter as WiredDevicePlaceholder;

        if (selectedWiredDevicePlaceholder != null)
        {
            SensorConnectionModelViewBase selectedSensorConnection = selectedWiredDevicePlaceholder.SensorConnectionModelViewBase;
            if (selectedSensorConnection != null && selectedSensorConnection.SensorModelViewCollection.Count > 0)
            {
                // Only the first sensor on the connection is examined to find its sensor group.
                SensorModelView selectedSensorModelView = selectedSensorConnection.SensorModelViewCollection[0];

                if (selectedSensorModelView.ParentModelView is SensorGroupModelView)
                {
                    foreach (SensorModelView childSensor in (selectedSensorModelView.ParentModelView as SensorGroupModelView).ChildSensors)
                    {
                        // Enabled as soon as one infrared receiver child has no connection. The
                        // SensorTypes comparison is exact, so a value combining InfraredReceiver
                        // with other flags does not count.
                        if (childSensor.SensorInfo.SensorTypes == SensorTypes.InfraredReceiver &&
                            childSensor.SensorConnectionAssignedTo == null)
                            return true;
                    }
                }
            }
        }
        // False for a sensor outside any sensor group, or for a group whose infrared receivers are
        // all assigned.
        return false;
    }

    /// <summary>
    /// Assigns the Infrared Sensor Of Sensor Group.
    /// </summary>
    /// <param name="parameter">A Sensor Connection.</param>
    private void AssignIRSensorOfSensorGroup(object parameter)
    {
        // Expects the placeholder to hold a connection whose first sensor is grouped, which
        // CanExecuteAssignIROfSensorGroup checks before enabling the command.
        try
        {

            this.SetWiredDevicePlaceholder(parameter);

            var originalSensorConnection = this.wiredDevicePlaceholder.SensorConnectionModelViewBase;
            var sensorOfSensorConnection = originalSensorConnection.SensorModelViewCollection[0];

            var sensorGroup = (sensorOfSensorConnection.ParentModelView as SensorGroupModelView);
            // The device builds a map from each sensor in the group to a target connection, given
            // the original connection.
            Dictionary<SensorModelView, SensorConnectionModelViewBase> sensorList = originalSensorConnection.DeviceModelView.
                GetSensorConnectionsForSensorGroup(sensorGroup, originalSensorConnection, true);

            // These two controller types get special handling. When the clicked sensor is mapped
            // away from the connection it was clicked on, the whole group goes through
            // AssignSensorGroupToSensorConnectionsOfQSM instead of only its infrared receivers.
            if (originalSensorConnection.DeviceModelView.DeviceType.Equals(EnclosureDeviceType.QuantumSeeTouchControllerXL)
                || originalSensorConnection.DeviceModelView.DeviceType.Equals(EnclosureDeviceType.QuantumSceneControllerL))
            {
                // Reference comparison: true when the map places the clicked sensor on a different
                // connection from the one the user chose.
                if (originalSensorConnection != sensorList[sensorOfSensorConnection])
                {
                    this.AssignSensorGroupToSensorConnectionsOfQSM(sensorList, originalSensorConnection);
                }
                else
                {
                    // Otherwise only the infrared receivers are assigned, each to its mapped
                    // connection; the group's other sensors are left as they are.
                    foreach (SensorModelView sensor in sensorList.Keys)
                    {
                        if (sensor.SensorInfo.SensorTypes == SensorTypes.InfraredReceiver)
                        {
                            this.AssignSensorToSensorConnection(new WiredDevicePlaceholder(sensorList[sensor]), sensor);
                        }
                    }
                }
            }
            else
            {
                // For every other device type, the infrared receivers are always assigned
                // individually to their mapped connections.
                foreach (SensorModelView sensor in sensorList.Keys)
                {
                    if (sensor.SensorInfo.SensorTypes == SensorTypes.InfraredReceiver)
                    {
                        this.AssignSensorToSensorConnection(new WiredDevicePlaceholder(sensorList[sensor]), sensor);
                    }
                }
            }
        }
        catch (PreValidationException bre)
        {
            MessageDialogService.ShowError(bre.Message, false);
        }
    }

    /// <summary>
    /// Checks if the IR of the Sensor Group unassignable or not.
    /// </summary>
    /// <param name="parameter">The parameter.</param>
    /// <returns>True or False</returns>
    private bool CanExecuteUnAssignIRSensorOfSensorGroup(object parameter)
    {
        // Same placeholder wrapping as the assign check. The two checks differ only in whether an
        // infrared receiver child must be assigned or unassigned.
        WiredDevicePlaceholder selectedWiredDevicePlaceholder = parameter is SensorConnectionModelViewBase ?
                                                                    new WiredDevicePlaceholder((SensorConnectionModelViewBase)parameter) :
                                                                    parameter as WiredDevicePlaceholder;

        if (selectedWiredDevicePlaceholder != null)
        {
            SensorConnectionModelViewBase selectedSensorConnection = selectedWiredDevicePlaceholder.SensorConnectionModelViewBase;
            if (selectedSensorConnection != null && selectedSensorConnection.SensorModelViewCollection.Count > 0)
            {
                SensorModelView selectedSensorModelView = selectedSensorConnection.SensorModelViewCollection[0];

                if (selectedSensorModelView.ParentModelView is SensorGroupModelView)
                {
                    foreach (SensorModelView childSensor in (selectedSensorModelView.ParentModelView as SensorGroupModelView).ChildSensors)
                    {
                        // Enabled when at least one infrared receiver child is on some connection,
                        // which need not be the selected one.
                        if (childSensor.SensorInfo.SensorTypes == SensorTypes.InfraredReceiver &&
                            childSensor.SensorConnectionAssignedTo != null)

                            return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Unassigns the Infrared Sensor Of Sensor Group.
    /// </summary>
    /// <param name="parameter">A Sensor Connection.</param>
    private void UnAssignIRSensorOfSensorGroup(object parameter)
    {
        try
        {
            // The placeholder is refreshed from the parameter, and its connection's first sensor
            // then identifies the group.
            this.SetWiredDevicePlaceholder(parameter);

            SensorConnectionModelViewBase originalSensorConnection = this.wiredDevicePlaceholder.SensorConnectionModelViewBase;
            if (originalSensorConnection != null && originalSensorConnection.SensorModelViewCollection.Count > 0)
            {

                // Cast with as: a first sensor outside a sensor group yields null, a case in which
                // the CanExecute check keeps the command disabled.
                SensorGroupModelView sensorGroup = (originalSensorConnection.SensorModelViewCollection[0].
                    ParentModelView as SensorGroupModelView);

                // Each assigned infrared receiver is removed through its own connection, so
                // receivers spread over several connections are all cleared; non-infrared children
                // keep their assignments.
                foreach (SensorModelView childSensor in sensorGroup.ChildSensors)
                {
                    if (childSensor.SensorInfo.SensorTypes == SensorTypes.InfraredReceiver &&
                        childSensor.SensorConnectionAssignedTo != null)
                        childSensor.SensorConnectionAssignedTo.UnassignSensor(childSensor);
                }
            }
        }
        catch (PreValidationException bre)
        {
            MessageDialogService.ShowError(bre.Message, false);
        }
    }

    #endregion

    #region Handle Sensor Connection
    /// <summary>
    /// Updates the Selected DeviceSensor Association.
    /// </summary>
    /// <param name="parameter">The parameter.</param>
    private void UpdateSelectedDeviceSensorAssociation(object parameter)
    {
        // Stored even when null, so a parameter that is not an association clears the selection.
        selectedDeviceSensorAssociation = parameter as DeviceSensorAssociationModelView;

        // Row selection is adjusted only while the device-sensor association input option is
        // shown.
        if (SelectedEnclosureModelView.SelectedInputOutputOption is SensorAccessorForDeviceSensorAssociation)
        {
            // A row without a domain model redirects selection to the last association of the
            // first device, if the enclosure has any device. A null selection takes the else
            // branch and passes null to SetSelectedRow.
            if (selectedDeviceSensorAssociation != null && selectedDeviceSensorAssociation.DomainModelView == null)
            {
                if (SelectedEnclosureModelView.DeviceModelViewCollection.Count > 0)
                {
                    SetSelectedRow(SelectedEnclosureModelView.DeviceModelViewCollection[0].DeviceSensorAssociationModelViewCollection.Last());
                }
            }
            else
            {
                SetSelectedRow(selectedDeviceSensorAssociation);
            }
        }

        if (selectedDeviceSensorAssociation != null)
        {
            // Filters receive true only when the selected row has both a domain model and an
            // associated sensor; any other non-null row sends false.
            this.FireFilterChangedEvent((selectedDeviceSensorAssociation.DomainModelView != null && selectedDeviceSensorAssociation.AssociatedSensor != null),
															QuantumResiUIContext.DefineEquipment);
        }
    }

    /// <summary>
    /// Updates the Temperature Averaging Context Menu.
    /// </summary>
    /// <param name="parameter">The device sensor association.</param>
    private void UpdateTemperatureAveragingContextMenu(object parameter)
    {
        DeviceSensorAssociationModelView deviceSensorAssociation = parameter as DeviceSensorAssociationModelView;
        // Command availability is refreshed only for a row that has a sensor; empty or
        // non-association rows leave both commands as they were.
        if (deviceSensorAssociation != null && deviceSensorAssociation.AssociatedSensor != null)
        {
            UnAssignSeeTempSensorCommand.RaiseCanExecuteChanged();
            OpenWhereProgrammedWindowCommand.RaiseCanExecuteChanged();
        }
    }

    /// <summary>
    /// Updates the Selected DeviceSensor Association for RFTempSensors.
    /// </summary>
    /// <param name="parameter">The parameter.</param>
    private void UpdateSelectedDeviceSensorAssociationForRFTempSensors(object parameter)
    {
        // Tracked only under the HVAC see-temp input or HVAC controller temperature sensor option.
        // Under any other option, the stored selection is left unchanged and no filter event
        // fires.
        if (SelectedEnclosureModelView != null && SelectedEnclosureModelView.SelectedInputOutputOption is HVACTempSensorAccessor)
        {
            if ((((HVACTempSensorAccessor)SelectedEnclosureModelView.SelectedInputOutputOption).Type == InputOutputOptionType.HVACSeeTempSensorsInput)
                    || ((HVACTempSensorAccessor)SelectedEnclosureModelView.SelectedInputOutputOption).Type == InputOutputOptionType.HVACControllerTempSensors)
            {
                selectedDeviceSensorAssociationForRFTempSensors = parameter as DeviceSensorAssociationModelView;

                // Reports true only when the row has an associated sensor; a null or sensor-less
                // row reports false.
                this.FireFilterChangedEvent((selectedDeviceSensorAssociationForRFTempSensors != null && selectedDeviceSensorAssociationForRFTempSensors.AssociatedSensor != null),
															QuantumResiUIContext.DefineEquipment);
            }
        }
    }

    /// <summary>
    /// Updates the Wired Device Placeholder.
    /// </summary>
    /// <param name="parameter">The parameter.</param>
    private void UpdateSelectedSensorConnectionForQSM(object parameter)
    {
        // Sets the shared placeholder only; unlike UpdateSelectedSensorConnection, it refreshes no
        // command availability.
        this.SetWiredDevicePlaceholder(parameter);
    }

    /// <summary>
    /// Updates the Wired Device Placeholder.
    /// </summary>
    /// <param name="parameter">The parameter.</param>
    private void UpdateSelectedSensorConnection(object parameter)
    {
        this.SetWiredDevicePlaceholder(parameter);

        // These refreshes matter because CanExecutePasteSensor reads the shared placeholder rather
        // than its parameter, so its result changes with the selection.
        this.CutSensorCommand.RaiseCanExecuteChanged();
        this.UnAssignSensorCommand.RaiseCanExecuteChanged();
        this.PasteSensorCommand.RaiseCanExecuteChanged();
        this.PasteBallastSensorCommand.RaiseCanExecuteChanged();
        this.AssignIRSensorCeilingDeviceCommand.RaiseCanExecuteChanged();
        this.UnAssignIRSensorCeilingDeviceCommand.RaiseCanExecuteChanged();
        this.OpenAssignmentViewCommand.RaiseCanExecuteChanged();
    }
    #endregion

    #region Cut Sensor

    /// <summary>
    /// Checks whether Sensor can be cut.
    /// </summary>
    /// <param name="parameter">
    /// The parameter.
    /// </param>
    /// <returns>
    /// Returns true, if Sensor can be cut, else false.
    /// </returns>
    private bool CanExecuteCutSensor(object parameter)
    {
        // Wraps a bare connection as the other checks do. A sensor passed directly is handled
        // separately below.
        WiredDevicePlaceholder selectedWiredDevicePlaceholder = parameter is SensorConnectionModelViewBase ?
                                                                    new WiredDevicePlaceholder((SensorConnectionModelViewBase)parameter) :
                                                                    parameter as WiredDevicePlaceholder;
        bool canCutSensor = false;
        // Enabled for a connection on a device that holds at least one sensor, or for an
        // association row whose sensor appears in at least one device-sensor association.
        if ((selectedWiredDevicePlaceholder != null && selectedWiredDevicePlaceholder.SensorConnectionModelViewBase != null &&
           selectedWiredDevicePlaceholder.SensorConnectionModelViewBase.DeviceModelView != null &&
           selectedWiredDevicePlaceholder.SensorConnectionModelViewBase.SensorModelViewCollection.Count > 0) ||
           (selectedWiredDevicePlaceholder != null && selectedWiredDevicePlaceholder.HasAssociatedSensor &&
           selectedWiredDevicePlaceholder.DeviceSensorAssociationModelView.AssociatedSensor.DeviceSensorAssociationModelViewCollection.Count > 0))
        {
            canCutSensor = true;
        }

        // A sensor passed directly can be cut unless it is a MyRoom door sensor; a door sensor
        // keeps the result computed above.
        if (parameter is SensorModelView smMV)
        {
            if (!smMV.IsMyRoomDoorSensor)
                canCutSensor = true;
        }
        return canCutSensor;
    }

    /// <summary>
    /// Cut the Sensor.
    /// </summary>
    /// <param name="parameter">
    /// The parameter.
    /// </param>
    private void CutSensor(object parameter)
    {
        // Cutting never unassigns anything. It only records the source and fills the clipboard,
        // and PasteBallastSensor later removes the sensor from currentlyCutSensorConnection.
        this.SetWiredDevicePlaceholder(parameter);

        if (this.wiredDevicePlaceholder != null)
        {
            if (this.wiredDevicePlaceholder.SensorConnectionModelViewBase != null)
            {
                SensorModelView sensorModelView = null;
                if (parameter is SensorModelView)
                {
                    sensorModelView = parameter as SensorModelView;
                }
                else
                {
                    // Invoked on the connection itself, the first sensor in it is cut.
                    sensorModelView = this.wiredDevicePlaceholder.SensorConnectionModelViewBase.SensorModelViewCollection[0];
                }

                // A sensor in a group belonging to a ceiling device is cut as its whole group,
                // leaving currentlyCutSensorConnection unchanged. The paste step that unassigns
                // from that connection applies only to a single SensorModelView.
                if (sensorModelView.ParentModelView is SensorGroupModelView
                    && ((SensorGroupModelView)(sensorModelView.ParentModelView)).IsSensorChildOfCeilingDevice)
                {
                    SensorGroupModelView parentSensorGroupModelView = sensorModelView.ParentModelView as SensorGroupModelView;
                    
                    Singleton<Clipboard>.Instance.SetData(parentSensorGroupModelView, this.UIContext);
                    return;
                }
                // Remembered so that a successful paste can unassign the sensor from this
                // connection.
                currentlyCutSensorConnection = this.wiredDevicePlaceholder.SensorConnectionModelViewBase;
                Singleton<Clipboard>.Instance.SetData(sensorModelView, this.UIContext);
            }
            else if (this.wiredDevicePlaceholder.HasAssociatedSensor)
            {
                DeviceSensorAssociationModelView deviceSensorAssociation = this.wiredDevicePlaceholder.DeviceSensorAssociationModelView;
                Singleton<Clipboard>.Instance.SetData(deviceSensorAssociation, this.UIContext);
            }
        }
    }

    #endregion

    #region Paste Sensor

    /// <summary>
    /// Checks whether it's possible to Paste Sensor.
    /// </summary>
    /// <param name="parameter">
    /// The parameter.
    /// </param>
    /// <returns>
    /// Returns true, if it's possible to paste Sensor, else false.
    /// </returns>
    private bool CanExecutePasteSensor(object parameter)
    {
        // The result is built in two passes: a general clipboard-type test, then an override for
        // associations cut in this UI context.
        bool canPasteSensor = false;

        // True when the clipboard holds a sensor cut in this UI context, a ceiling-device sensor
        // group from any context, or a device-sensor association from any context.
        if ((Singleton<Clipboard>.Instance.CurrentUIContext == this.UIContext &&
            Singleton<Clipboard>.Instance.CurrentClipboardObject is SensorModelView) ||
            (Singleton<Clipboard>.Instance.CurrentClipboardObject is SensorGroupModelView &&
            ((SensorGroupModelView)(Singleton<Clipboard>.Instance.CurrentClipboardObject)).IsSensorChildOfCeilingDevice ||
             Singleton<Clipboard>.Instance.CurrentClipboardObject is DeviceSensorAssociationModelView))
        {
            canPasteSensor = true;
        }

        // For an association cut in this context on an enclosure whose first device is not an
        // Enhanced Room Controller, the first pass is overridden. This reads
        // DeviceModelViewCollection[0], so it expects the selected enclosure to have a device.
        if (Singleton<Clipboard>.Instance.CurrentUIContext == this.UIContext &&
            Singleton<Clipboard>.Instance.CurrentClipboardObject is DeviceSensorAssociationModelView
            && this.SelectedEnclosureModelView.DeviceModelViewCollection[0].ModelInfo.SensorConnectionSystemType
            != SystemTypes.EnhancedRoomController)
        {
            // Paste is allowed only onto an HVAC controller sensor placeholder, and only when the
            // cut association's sensor includes the HvacControllerSensor flag. The mask test also
            // accepts that flag combined with others; every other case disables paste.
            if (this.wiredDevicePlaceholder != null
                && this.wiredDevicePlaceholder.SensorTypes == SensorTypes.HvacControllerSensor
                && ((DeviceSensorAssociationModelView)Singleton<Clipboard>.Instance.CurrentClipboardObject).AssociatedSensor != null
                && (((DeviceSensorAssociationModelView)Singleton<Clipboard>.Instance.CurrentClipboardObject).
                AssociatedSensor.SensorInfo.SensorTypes & SensorTypes.HvacControllerSensor) == SensorTypes.HvacControllerSensor
                )
            {
                canPasteSensor = true;
            }
            else
            {
                canPasteSensor = false;
            }
            
        }

        return canPasteSensor;
    }

    /// <summary>
    /// Paste the Ballast Sensor to a Ballast Sensor Connection.
    /// </summary>
    /// <param name="parameter">A Sensor Connection.</param>
    private void PasteBallastSensor(object parameter)
    {
        try
        {
            // Set on the project view model for the duration of the paste; the finally block
            // resets it whether the paste succeeds, is rejected or throws.
            ProjectModelView.PasteCommandInProgress = true;
            // Captured before the popup closes and before any assignment, so every later step uses
            // the same object even after the clipboard is cleared.
            IContextAware currentClipboardObject = Singleton<Clipboard>.Instance.CurrentClipboardObject;
            bool assignmentResult = false;
            this.ClosePopupView("AssignmentView");

            var isAssigningBackToOriginalSource = false;

            SensorConnectionModelViewBase selectedBallastSensorConnection = parameter as SensorConnectionModelViewBase;

            // Nothing is pasted, and the clipboard is kept, when the target connection cannot take
            // a sensor.
            if (CanAssignSensor(new WiredDevicePlaceholder(selectedBallastSensorConnection)))
            {
                // A sensor already on this link counts as a success without reassignment.
                // isAssigningBackToOriginalSource then stops the source connection from being
                // unassigned.
                if (CheckIfBallastSensorAlreadyAssignedToLink(currentClipboardObject))  //Cannot assign ballast sensor to the same link twice. For EnRC support, each type of ballast only supported once.
                {
                    isAssigningBackToOriginalSource = true;
                    assignmentResult = true;
                }
                else if (selectedBallastSensorConnection.DeviceModelView != null)
                {
                    // A connection on a device receives a single sensor or a whole sensor group
                    // directly; other clipboard types leave assignmentResult false.
                    if ((currentClipboardObject is SensorModelView))
                    {
                        assignmentResult = AssignSensorToBallastSensorConnection(selectedBallastSensorConnection, (SensorModelView)currentClipboardObject);
                    }
                    else if ((currentClipboardObject is SensorGroupModelView))
                    {
                        SensorGroupModelView sensorGroup = currentClipboardObject as SensorGroupModelView;
                        assignmentResult = AssignSensorGroupToBallastSensorConnections(selectedBallastSensorConnection, sensorGroup);
                    }
                }
                else
                {
                    // A connection without a device sends the sensor to the next free ballast
                    // connection on the selected accessor's link. This casts SelectedAccessor to
                    // BallastInputAccessor, so a ballast input accessor must be selected.
                    if (currentClipboardObject is SensorModelView)
                    {
                        assignmentResult = this.SelectedEnclosureModelView.AssignSensorToNextAvailableBallastSensorConnection((SensorModelView)currentClipboardObject, ((BallastInputAccessor)this.SelectedEnclosureModelView.SelectedAccessor).AssociatedLink);
                        // When nothing on the link fits, the user is told which sensor type could
                        // not be placed, and the clipboard is kept.
                        if (!assignmentResult)
                        {
                            MessageDialogService.ShowInformation(VisualIdManager.GetManager().GetString(I18NStringKey.ConfiguratorInfo_NoMoreSensorFitsConnectionKind, new object[] { ((SensorModelView)currentClipboardObject).SensorInfo.SensorTypes.ToString() }));
                        }
                    }
                    else if ((currentClipboardObject is SensorGroupModelView) && CanAssignCeilingOnBallast())
                    {
                        // A sensor group goes onto new ballast connections only when
                        // CanAssignCeilingOnBallast allows it.
                        assignmentResult = this.AssignSensorGroupToNewBallastSensorConnections((SensorGroupModelView)currentClipboardObject);
                    }
                }

                // Only a successful paste refreshes filters, clears the clipboard and completes a
                // pending cut.
                if (assignmentResult)
                {
                    FireFilterChangedEvent(true, QuantumResiUIContext.DefineEquipment);

                    Singleton<Clipboard>.Instance.ClearClipboard();

                    // Completes a cut-and-move: the pasted single sensor leaves the connection it
                    // was cut from, unless it was pasted back onto its own link. Groups and
                    // associations never reach this step.
                    if (currentlyCutSensorConnection != null && currentClipboardObject is SensorModelView && !isAssigningBackToOriginalSource)
                    {
                        currentlyCutSensorConnection.UnassignSensor((SensorModelView)currentClipboardObject);
                    }
                }
            }
        }
        catch (PreValidationException bre)
        {
            // A rejection raised during assignment skips the clipboard clearing, so the cut object
            // stays available for another paste.
            MessageDialogService.ShowError(bre.Message, false);
        }
        finally
        {
            ProjectModelView.PasteCommandInProgress = false;
        }
    }

    #endregion
}
