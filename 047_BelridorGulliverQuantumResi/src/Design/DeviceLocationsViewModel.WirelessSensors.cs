/*
 * Turns grid and tab commands for a control station into sensor assignments, unassignments, cuts,
 * tab switches and interface changes. Each command handler reads the current selection held in
 * shared state (SelectedSensor, selectedSensorModelView, WiredDevicePlaceholder,
 * selectedSensorConnectionModelView, selectedDeviceSensorAssociation). It then calls into the
 * model views and refreshes the UI through filter-changed events and command CanExecute
 * notifications. The assignment handlers always clear the selected sensor afterwards and publish
 * an AssignMoveLoadSet communication event. Errors from business rules and pre-validation are
 * shown through MessageDialogService rather than thrown.
 */
namespace Belridor.Gulliver.QuantumResi.Design;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.ModelViews.Utilities;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;

public partial class DeviceLocationsViewModel : DomainDeviceViewModelBase 
{
    #region CommandExecuted Methods.

    /// <summary>
    /// Expects a two-item list. Item 0 is a KeyValuePair of a sensor and a sensor connection
    /// standing for the grid row that was targeted, and item 1 is the control station. A non-list
    /// parameter returns at once, and the finally block still runs.
    /// </summary>
    private void AssignBallastSensor(object parameter)
    {
        try
        {
            List<object> parameters = parameter as List<object>;
            if (parameters == null)
            {
                return;
            }
            // The single-sensor path uses SelectedSensor and always targets the first device of
            // the control station.
            if (parameters[1] is ControlStationModelView)
            {
                DeviceGroupModelViewBase controlStationModelView = (ControlStationModelView)parameters[1];
                if (controlStationModelView != null && controlStationModelView.DeviceModelViewCollection != null && controlStationModelView.DeviceModelViewCollection.Count > 0)
                {
                    DeviceModelViewBase deviceModelView = controlStationModelView.DeviceModelViewCollection[0];
                    KeyValuePair<SensorModelView, SensorConnectionModelViewBase> sensorOrConnection = (KeyValuePair<SensorModelView, SensorConnectionModelViewBase>)parameters[0];
                    if (SelectedSensor != null)
                    {
                        // A null Key means the row holds no sensor, so the sensor goes to the next
                        // free ballast connection. Otherwise the row's device is asked for a
                        // connection compatible with the sensor's types, starting from the row's
                        // connection.
                        if (sensorOrConnection.Key == null)
                        {
                            if (this.CanAssignSensor(SelectedSensor))
                            {
                                deviceModelView.AssignSensorToNextAvailableBallastSensorConnection(SelectedSensor);
                                RefreshSuccessfulAssignment(SelectedSensor);
                            }
                        }
                        else
                        {
                            if (this.CanAssignSensor(SelectedSensor))
                            {
                                SensorConnectionModelViewBase sensorConnection = sensorOrConnection.Value.DeviceModelView.GetCompatibleSensorConnection(sensorOrConnection.Value, SelectedSensor.SensorInfo.SensorTypes);
                                AssignSensorToSensorConnection(sensorConnection, sensorOrConnection.Value, SelectedSensor);
                                RefreshSuccessfulAssignment(SelectedSensor);
                            }
                        }
                    }
                }
            }
            //Sensor Group reassignment
            if (selectedSensorModelView != null && selectedSensorModelView is SensorGroupModelView && ((SensorGroupModelView)selectedSensorModelView).HasSecondarySensor
                && parameters[1] is ControlStationModelView)
            {
                KeyValuePair<SensorModelView, SensorConnectionModelViewBase> sensorOrConnection = (KeyValuePair<SensorModelView, SensorConnectionModelViewBase>)parameters[0];
                if (sensorOrConnection.Key == null)
                {
                    if (CanAssignSensorGroup((SensorGroupModelView)selectedSensorModelView))
                    {
                        AssignSensorGroupToNewBallastSensorConnections((SensorGroupModelView)selectedSensorModelView);
                        // The whole group is assigned in one call, and then each child sensor gets
                        // its own refresh.
                        foreach (SensorModelView childSensor in (selectedSensorModelView as SensorGroupModelView).ChildSensors)
                        {
                            RefreshSuccessfulAssignment(childSensor);
                        }
                    }
                }
                else
                {
                    if (CanAssignSensorGroup((SensorGroupModelView)selectedSensorModelView))
                    {
                        AssignSensorGroupToBallastSensorConnections(sensorOrConnection.Value, selectedSensorModelView as SensorGroupModelView);
                        foreach (SensorModelView childSensor in (selectedSensorModelView as SensorGroupModelView).ChildSensors)
                        {
                            RefreshSuccessfulAssignment(childSensor);
                        }
                    }
                }
            }
        }
        catch (Infrastructure.BusinessRuleFramework.PreValidationException exception)
        {
            this.MessageDialogService.ShowError(exception.Message, false);
        }
        finally
        {
            // Both selections are cleared on every exit, including errors, so the next command
            // starts with no sensor selected.
            SelectedSensor = null;
            selectedSensorModelView = null;
            UICommunicationEventArgs eventArgs = new UICommunicationEventArgs(QuantumResiUICommunicationType.AssignMoveLoadSet);
            EventMessenger.PublishUICommunicationEvent(eventArgs);            
        }
    }

    /// <summary>
    /// Returns true only when the selected control station has exactly one BallastInputAccessor and
    /// that accessor still has a connection that can take a ceiling sensor. With one accessor and
    /// no free connection, the user sees the accessor's max-limit message and false is returned.
    /// With zero or several accessors, false is returned silently.
    /// </summary>
    private bool CanAssignCeilingOnBallast()
    {
        if (this.SelectedDeviceModelView is ControlStationModelView control)
        {
            List<BallastInputAccessor> accessors = control.Accessors.OfType<BallastInputAccessor>().ToList();
            if (accessors.Count == 1)
            {
                BallastInputAccessor ballastInputAccessor = accessors[0];
                if (ballastInputAccessor.IsCompatibleSensorConnectionAvailable(InfoObjects.ModelInfo.SensorTypes.Ceiling))
                {
                    return true;
                }

                string message = ballastInputAccessor.GetErrorMessageForSensorMaxLimit(InfoObjects.ModelInfo.SensorTypes.Ceiling);
                this.MessageDialogService.ShowInformation(message, null, false);
            }
        }

        return false;
    }

    /// <summary>
    /// Expects a two-item list of the tab value (an accessor or an InputOutputOptionType) and the
    /// device model view. Any other shape does nothing.
    /// </summary>
    private void SelectTabItem(object parameters)
    {
        if (parameters != null && parameters is List<object>)
        {
            List<object> param = parameters as List<object>;
            if (param.Count == 2)
            {
                // Switches the selected device first, so the rest of the method works on the
                // device the tab belongs to.
                if (this.SelectedDeviceModelView != param[1] && param[1] is DomainObjectModelViewBase)
                {
                    this.SelectedDeviceModelView = param[1] as DomainObjectModelViewBase;
                }

                if (this.SelectedDeviceModelView is ControlStationModelView)
                {
                    ControlStationModelView controlStationModelView = (ControlStationModelView)this.SelectedDeviceModelView;

                    // This check reads the accessor that is still selected, before it is
                    // overwritten below, so the remote-maestro load dialog closes when the user
                    // leaves that tab.
                    if (controlStationModelView.SelectedAccessor is InputOutputAccessor
                        && ((InputOutputAccessor)controlStationModelView.SelectedAccessor).Type == InputOutputOptionType.RemoteMaestroOutput)
                    {
                        this.CloseDialog("AssignRemoteMaestroLoadView");
                    }

                    controlStationModelView.SelectedAccessor = param[0];
                    ControlStationModelView device;
                    // An ObjectSelectedEvent is published for every tab type except Function,
                    // whether the tab arrives as an accessor or as a bare option type. An accessor
                    // with a null Type publishes nothing.
                    if (param[0] is InputOutputAccessor)
                    {
                        if (((InputOutputAccessor)param[0]).Type != null && ((InputOutputAccessor)param[0]).Type != InputOutputOptionType.Function)
                        {
                            var eventArgs = new UIEventArgs(this.UIContext, ((InputOutputAccessor)param[0]).Type);
                            this.EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(eventArgs);
                        }
                    }
                    else if (param[0] is InputOutputOptionType &&
                            ((InputOutputOptionType)param[0]) != InputOutputOptionType.Function)
                    {
                        var eventArgs = new UIEventArgs(this.UIContext, param[0]);
                        this.EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(eventArgs);
                    }
                    
                    device = this.SelectedDeviceModelView as ControlStationModelView;
                    if (device != null)
                    {
                        // The order matters: the option is stored first, so
                        // UpdateTargetAssignmentType and FetchRowTypeForSelectedTab both see the
                        // new tab before the filter event fires.
                        device.SelectedInputOutputOption = param[0];
                        this.UpdateTargetAssignmentType();
                        this.FireFilterChangedEvent(this.FetchRowTypeForSelectedTab(device.SelectedInputOutputOption), QuantumResiUIContext.DefineControls);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Updates selected sensor connection.
    /// </summary>
    /// <param name="sensorConnectionModelView">The sensor connection model view.</param>
    private void UpdateSelectedSensorConnection(SensorConnectionModelViewBase sensorConnectionModelView)
    {
        // The field is set before the commands are re-queried, so their CanExecute checks see the
        // new connection.
        this.selectedSensorConnectionModelView = sensorConnectionModelView;
        this.RaiseCanExecuteForSensorConnection();
    }

    private void UpdateSelectedWiredSensorConnection(WiredDevicePlaceholder wiredDevicePlaceholder)
    {
        // Commands are refreshed even when the method returns early below.
        this.RaiseCanExecuteForSensorConnection();
        if (wiredDevicePlaceholder != null)
        {
            // To handle Wired placeholders cleared from other tabs.
            if (wiredDevicePlaceholder.ParentModelView is ControlStationDeviceModelView wiredDevicePlaceholderParent && wiredDevicePlaceholderParent.ControlStationModelView != this.SelectedDeviceGroupModelView)
            {
                return;
            }
        }

        // Only a placeholder different from the current one is processed, so re-selecting the same
        // row fires no filter events.
        if (wiredDevicePlaceholder != null && this.wiredDevicePlaceholder != wiredDevicePlaceholder)
        {
            this.WiredDevicePlaceholder = wiredDevicePlaceholder;
            // The selected connection is moved only when the placeholder has no connection or its
            // connection belongs to selectedCSDModelView. Two filter events follow: one carries
            // the connection, the other a flag that is true only when a connection exists and at
            // least one sensor sits on the placeholder.
            if ((wiredDevicePlaceholder.SensorConnectionModelViewBase != null && wiredDevicePlaceholder.SensorConnectionModelViewBase.ParentModelView == this.selectedCSDModelView) || wiredDevicePlaceholder.SensorConnectionModelViewBase == null)
            {
                this.selectedSensorConnectionModelView = wiredDevicePlaceholder.SensorConnectionModelViewBase;
                this.FireFilterChangedEvent(wiredDevicePlaceholder.SensorConnectionModelViewBase, QuantumResiUIContext.DefineControls);
                this.FireFilterChangedEvent(wiredDevicePlaceholder.SensorConnectionModelViewBase != null && wiredDevicePlaceholder.SensorModelViewCollection != null && wiredDevicePlaceholder.SensorModelViewCollection.Count > 0, QuantumResiUIContext.DefineControls);
            }

            // When the placeholder carries a wireless sensor, its device-sensor association also
            // becomes the selected association.
            if (IsWirelessSensorAssignedOnWiredDevicePlaceHolder(wiredDevicePlaceholder))
            {
                this.UpdateSelectedDeviceSensorAssociation(wiredDevicePlaceholder.DeviceSensorAssociationModelView);
            }
        }

        this.RaiseCanExecuteForSensorConnection();
    }

    /// <summary>
    /// Updates the selected device sensor association.
    /// </summary>
    /// <param name="parameter">The parameter.</param>
    private void UpdateSelectedDeviceSensorAssociation(object parameter)
    {
        // Any parameter that is not an association clears the selection to null. The filter flag
        // is true only when the association, its DomainModelView and its AssociatedSensor are all
        // present.
        this.selectedDeviceSensorAssociation = parameter as DeviceSensorAssociationModelView;
        this.FireFilterChangedEvent(this.selectedDeviceSensorAssociation != null && this.selectedDeviceSensorAssociation.DomainModelView != null && this.selectedDeviceSensorAssociation.AssociatedSensor != null, QuantumResiUIContext.DefineControls);
    }

    /// <summary>
    /// Raises the can execute for sensor connection.
    /// </summary>
    private void RaiseCanExecuteForSensorConnection()
    {
        // Re-queries every command whose CanExecute depends on the selected connection or
        // association, so buttons enable and disable as soon as the selection changes.
        RaiseCanExecuteChanged(this.CutSensorCommand);
        RaiseCanExecuteChanged(this.UnassignSensorCommand);
        RaiseCanExecuteChanged(this.OpenAssignmentViewCommand);
        RaiseCanExecuteChanged(this.PasteSensorCommand);
        RaiseCanExecuteChanged(this.PasteBallastSensorCommand);
        RaiseCanExecuteChanged(this.AssignIRSensorCeilingDeviceCommand);
        RaiseCanExecuteChanged(this.UnAssignIRSensorCeilingDeviceCommand);
    }

    /// <summary>
    /// Inputs the sensor assignment loaded.
    /// </summary>
    /// <param name="wiredDevicePlaceholder">The wired device placeholder.</param>
    private void InputSensorAssignmentLoaded(WiredDevicePlaceholder wiredDevicePlaceholder)
    {
        // For Conventional INPUT SensorAssignmentView Load we need to update project explorer to Input for data availability.
        if (wiredDevicePlaceholder == null && this.SelectedDeviceModelView is ControlStationModelView)
        {
            // Single throws unless the control station has exactly one accessor of type Input. A
            // match that is not a WiredInputSensorAccessor yields null and skips the search.
            WiredInputSensorAccessor inputAccessor = ((ControlStationModelView)this.SelectedDeviceModelView).Accessors.Single(x => (x).Type == InputOutputOptionType.Input) as WiredInputSensorAccessor;
            if (inputAccessor != null)
            {
                // Picks the first wired input connection that already holds a sensor. If none
                // holds one, WiredDevicePlaceholder is left as it was.
                foreach (BelridorKeyValuePair<object, WiredDevicePlaceholder> wiredInputSensorConnection in inputAccessor.WiredInputSensorConnectionCollection)
                {
                    if (wiredInputSensorConnection.Value.SensorModelViewCollection.Count > 0)
                    {
                        this.WiredDevicePlaceholder = wiredInputSensorConnection.Value;
                        break;
                    }
                }
            }
        }

        // Whether it was passed in earlier or just found, the current placeholder's connection
        // becomes the selected connection, and the sensor commands are refreshed.
        if (this.WiredDevicePlaceholder != null)
        {
            this.UpdateSelectedSensorConnection(this.WiredDevicePlaceholder.SensorConnectionModelViewBase);
        }
    }

    private void UpdateVisibleColumnsDictionary(ControlStationModelView controlStationModelView)
    {
        // A control station with no devices leaves the visible columns unchanged.
        if (controlStationModelView.DeviceModelViewCollection.Count != 0)
        {
            // The first device decides the columns. For a regular ballast or a Palladiom
            // thermostat they come from the accessors; for any other device they come from
            // GetInputOutputOptions.
            if (((DeviceGroupModelViewBase)controlStationModelView).DeviceModelViewCollection[0].DeviceFamilyType == DeviceFamily.RegularBallast || (((DeviceGroupModelViewBase)controlStationModelView).DeviceModelViewCollection[0].IsPalladiomThermostat))
            {
                this.UpdateVisibleColumns(controlStationModelView.Accessors);
            }
            else
            {
                this.UpdateVisibleColumns(this.GetInputOutputOptions(controlStationModelView));
            }
        }
    }

    /// <summary>
    /// Expects three values from the grid: the new value, the old value and the row's
    /// ZoneControlUIPlaceHolder. While suppressInterfaceChange is set, any nested call returns
    /// without acting.
    /// </summary>
    private void InterfaceUpdated(object parameters)
    {
        if (parameters != null && !suppressInterfaceChange && parameters is List<object>)
        {
            List<object> cellValues = parameters as List<object>;

            if (cellValues.Count == 3)
            {
                DataGridCellArgs cellArgs = new DataGridCellArgs
                {
                    ColumnIdentifier = "Interface",
                    NewValue = cellValues[0],
                    OldValue = cellValues[1],
                    DataContext = cellValues[2] as ZoneControlUIPlaceHolder
                };

                // Because && binds tighter than ||, this reads as (both ModelInfo with the same
                // Id) or (both null). Picking the same model again, or clearing an empty cell,
                // therefore changes nothing. A null new value with a non-null old value still goes
                // on.
                if (cellArgs.NewValue is ModelInfo && cellArgs.OldValue is ModelInfo &&
                  ((ModelInfo)cellArgs.NewValue).Id == ((ModelInfo)cellArgs.OldValue).Id ||
                  ((cellArgs.NewValue == null) && (cellArgs.OldValue == null)))
                {
                    return;
                }

                // The flag stays set for the whole ZonePlaceHolderModified call, so grid updates
                // it triggers do not re-enter this handler.
                suppressInterfaceChange = true;
                this.ZonePlaceHolderModified(cellArgs);
                suppressInterfaceChange = false;
            }
        }
    }

    /// <summary>
    /// Assigns the wireless sensor.
    /// </summary>
    /// <param name="deviceSensorAssociationModelView">The device sensor association model view.</param>
    private void AssignWirelessSensor(DeviceSensorAssociationModelView deviceSensorAssociationModelView)
    {
        // A null association does nothing. The finally block is not reached in that case, so
        // SelectedSensor stays set and no event is published.
        if (deviceSensorAssociationModelView == null)
        {
            return;
        }

        try
        {
            bool isFireAlarmInterfaceAssignedBeforeMessage = false; // To handle error message for assigning fire alarm interface wireless sensors to incompatible device
            // A fire-alarm-interface sensor is refused unless the target is the association held
            // by the current wired placeholder. Such a sensor dropped anywhere else only produces
            // the error message further down.
            if (this.wiredDevicePlaceholder == null || (this.wiredDevicePlaceholder != null && this.wiredDevicePlaceholder.DeviceSensorAssociationModelView != deviceSensorAssociationModelView))
            {
                if (this.SelectedSensor != null && this.SelectedSensor.SensorInfo.SensorTypes == SensorTypes.FireAlarmInterface)
                {
                    isFireAlarmInterfaceAssignedBeforeMessage = true;
                }
            }

            if (!isFireAlarmInterfaceAssignedBeforeMessage && this.SelectedSensor != null && this.SelectedSensor.ModelInfo != null)
            {
                // The device checked for duplicates defaults to the first device of the selected
                // control station. A pending wireless sensor assignment overrides it with its own
                // device.
                DeviceModelViewBase device = (this.SelectedDeviceModelView as ControlStationModelView).DeviceModelViewCollection[0];

                if (selectedWirelessSensorAssignment != null)
                {
                    device = (DeviceModelViewBase)selectedWirelessSensorAssignment.Device;
                }
                
                // A sensor already on this device, through an association or a contact-closure
                // input, is skipped silently, and no commands are refreshed.
                if (!this.CheckIfSensorAlreadyAssignedToDevice(device, this.SelectedSensor))
                {
                    try
                    {
                        this.AssignWirelessSensorToDeviceSensorAssociation(deviceSensorAssociationModelView, this.SelectedSensor, this.selectedWirelessSensorAssignment);
                    }
                    catch (BusinessRuleException ex)
                    {
                        // One retry is made, only for a fire-alarm-interface sensor rejected as
                        // incompatible with the associated device, whose own fire-alarm flag is
                        // unset and while the project preference is still null. Setting the
                        // preference to true before the second attempt means later attempts skip
                        // this branch. Any other business-rule failure is rethrown to the outer
                        // handler.
                        if (this.SelectedSensor.SensorInfo.SensorTypes == SensorTypes.FireAlarmInterface && ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.SensorAssignmentNotAllowedAsAssociatedDeviceIncompatibleToSensorType && !this.SelectedSensor.IsFireAlarmInterface.HasValue &&
                            ProjectModelView.GetInstance.IsFireAlarmInterfacePreferenceValue == null)
                        {
                            ProjectModelView.GetInstance.IsFireAlarmInterfacePreferenceValue = true;
                            this.AssignWirelessSensorToDeviceSensorAssociation(deviceSensorAssociationModelView, this.SelectedSensor, this.selectedWirelessSensorAssignment);
                        }
                        else
                        {
                            throw;
                        }
                    }

                    RaiseCanExecuteChanged(this.UnassignWirelessSensorCommand);
                    RaiseCanExecuteChanged(this.CutWirelessSensorCommand);
                    RaiseCanExecuteChanged(this.PasteWirelessSensorCommand);
                }
            }

            if (isFireAlarmInterfaceAssignedBeforeMessage)
            {
                this.MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.SensorAssignmentNotAllowedWithAssociatedDeviceMessage), false);
            }
        }
        catch (BelridorException exception)
        {
            // In filtered multiple assignment the error is swallowed, so one failing sensor does
            // not raise a dialog for every item in the batch.
            if (this.assignmentType != AssignmentType.FilteredMultipleAssignment)
            {
                this.MessageDialogService.ShowError(exception.Message, false);
            }
        }
        finally
        {
            // SelectedSensor is cleared and AssignMoveLoadSet is published on every exit past the
            // null check, including failures.
            this.SelectedSensor = null;
            UICommunicationEventArgs eventArgs = new UICommunicationEventArgs(QuantumResiUICommunicationType.AssignMoveLoadSet);
            EventMessenger.PublishUICommunicationEvent(eventArgs);
        }        
    }

    /// <summary>
    /// Assigns the wireless sensor to device sensor association.
    /// </summary>
    /// <param name="deviceSensorAssociation">The device sensor association.</param>
    /// <param name="sensorModelView">The sensor model view.</param>
    /// <param name="wirelessSensorAssignment">The wireless sensor assignment.</param>
    /// <returns>A bool value.</returns>
    private bool AssignWirelessSensorToDeviceSensorAssociation(DeviceSensorAssociationModelView deviceSensorAssociation, SensorModelView sensorModelView, WirelessSensorAssignment wirelessSensorAssignment)
    {
        // Has two paths. An association with a parent model view is filled directly, asking before
        // replacing an existing sensor. An association without a parent gets the sensor as a
        // temporary sensor on a device. The return value is true only when an assignment was made.
        bool hasSensorAssignmentSucceded = false;
        if (deviceSensorAssociation.ParentModelView != null)
        {
            // SensorTypes is combined as flags here: the sensor is accepted when its type bits
            // overlap the bits the association allows. No overlap shows an error and returns
            // false.
            if ((deviceSensorAssociation.DeviceSensorAssociationInfo.SensorTypes & sensorModelView.SensorInfo.SensorTypes) > 0)
            {
                bool canAssignSensor = deviceSensorAssociation.AssociatedSensor == null;
                int currentSortOrder = 0;
                if (!canAssignSensor)
                {
                    string message = string.Empty;

                    // Fire-alarm-interface sensors get a replace prompt that names their type, and
                    // all other sensors get the generic prompt.
                    if (sensorModelView.SensorInfo.SensorTypes == SensorTypes.FireAlarmInterface)
                    {
                        message = languageManager.GetString(I18NStringKey.SensorReplaceMessageWithSensorType, BelridorEnum.GetValueString(SensorTypes.FireAlarmInterface));
                    }
                    else
                    {
                        message = languageManager.GetString(I18NStringKey.SensorReplaceMessage);
                    }

                    CustomDialogResults result;
                    // Dropping the sensor that is already on the association counts as Yes without
                    // a prompt, so it is unassigned and assigned again.
                    if (deviceSensorAssociation.AssociatedSensor == sensorModelView)
                    {
                        result = CustomDialogResults.Yes;
                    }
                    else
                    {
                        result = this.MessageDialogService.ShowYesNo(message, CustomDialogIcons.Question);
                    }

                    // The existing sensor is removed only when the user answers Yes and the
                    // DeviceUtils check on the selected device's first link returns true. If
                    // either fails, canAssignSensor stays false and nothing changes. The old sort
                    // order is kept so the new sensor takes the same position.
                    if (result == CustomDialogResults.Yes && DeviceUtils.HasMoreThan16DaylightSensorsProgrammed(((DeviceModelViewBase)this.SelectedCSDModelView).FirstEcoSystemLinkOfDevice, sensorModelView.SensorInfo.SensorTypes))
                    {
                        currentSortOrder = deviceSensorAssociation.SensorSortOrder;
                        deviceSensorAssociation.AssociatedSensor.UnassignDeviceSensorAssociation(deviceSensorAssociation);
                        // Clears any clipboard entry for this association, so a later paste cannot
                        // use the sensor that was just replaced.
                        ApplicationViewModel.ClearClipboardForObject(deviceSensorAssociation);
                        canAssignSensor = true;
                    }
                }

                if (canAssignSensor)
                {
                    sensorModelView.AssignDeviceSensorAssociation(deviceSensorAssociation, currentSortOrder);
                    RefreshSuccessfulAssignment(sensorModelView);
                    hasSensorAssignmentSucceded = true;
                }
            }
            else
            {
                string message = languageManager.GetString(I18NStringKey.SensorAssignmentNotAllowedWithAssociatedDeviceMessage);
                this.MessageDialogService.ShowError(message, false);
            }
        }
        else
        {
            // For a parentless association, the target control station is the selected device, or
            // the parent of the pending wireless assignment's device when one exists.
            DomainObjectModelViewBase parent = this.SelectedDeviceModelView;
            if (wirelessSensorAssignment != null)
            {
                parent = (DomainObjectModelViewBase)wirelessSensorAssignment.Device.ParentModelView;
            }
                
            if (parent != null)
            {                 
                ControlStationModelView controlStation = parent as ControlStationModelView;
                // The temporary sensor is assigned only when the DeviceUtils check returns true,
                // and it goes to the first device or to the pending assignment's device.
                if (DeviceUtils.HasMoreThan16DaylightSensorsProgrammed(((DeviceGroupModelViewBase)controlStation).DeviceModelViewCollection[0].FirstEcoSystemLinkOfDevice, sensorModelView))
                {
                    DeviceModelViewBase device = ((DeviceGroupModelViewBase)controlStation).DeviceModelViewCollection[0];
                    if (wirelessSensorAssignment != null)
                    {
                        device = (DeviceModelViewBase)wirelessSensorAssignment.Device;
                    }
                    device.AssignTempSensorToDevice(sensorModelView);
                    RefreshSuccessfulAssignment(sensorModelView);
                    hasSensorAssignmentSucceded = true;
                }
            }
        }

        return hasSensorAssignmentSucceded;
    }

    /// <summary>
    /// Checks if sensor already assigned to device.
    /// </summary>
    /// <param name="device">The device.</param>
    /// <param name="sensorModelView">The sensor model view.</param>
    /// <returns>A bool value indicating status.</returns>
    private bool CheckIfSensorAlreadyAssignedToDevice(DeviceModelViewBase device, SensorModelView sensorModelView)
    {
        // Looks in two places: every device-sensor association on the given device, then every
        // contact-closure input connection on the device's parent control station. The device's
        // parent must be a ControlStationModelView for the cast to hold.
        foreach (DeviceSensorAssociationModelView dsaModelView in device.DeviceSensorAssociationModelViewCollection)
        {
            if (dsaModelView.AssociatedSensor != null && dsaModelView.AssociatedSensor == sensorModelView)
            {
                return true;
            }
        }

        if (((ControlStationModelView)device.ParentModelView).AllContactClosureInputSensorConnectionCollection.Any(p => p.SensorModelViewCollection.Any(q => q == sensorModelView)))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Determines whether this Uassign Wireless Sensor.
    /// </summary>
    /// <param name="parameter">Parameter.</param>
    /// <returns>Bool value indicating whether can execute or not.</returns>
    private bool CanExecuteUassignWirelessSensor(object parameter)
    {
        // Enables unassign only for an association that has a parent model view and currently
        // holds a sensor. Any other parameter, including null, disables it.
        bool canUnassign = false;
        DeviceSensorAssociationModelView dsaModelView = parameter as DeviceSensorAssociationModelView;
        if (dsaModelView != null && dsaModelView.ParentModelView != null && dsaModelView.AssociatedSensor != null)
        {
            canUnassign = true;
        }

        return canUnassign;
    }

    /// <summary>
    /// Unassigns the wireless sensor.
    /// </summary>
    /// <param name="parameter">The parameter.</param>
    private void UnassignWirelessSensor(object parameter)
    {
        try
        {
            // Does not check ParentModelView, so it also acts on associations that the CanExecute
            // check would disable.
            DeviceSensorAssociationModelView dsaModelView = parameter as DeviceSensorAssociationModelView;
            if (dsaModelView != null && dsaModelView.AssociatedSensor != null)
            {
                SensorModelView sensorModelView = dsaModelView.AssociatedSensor;
                sensorModelView.UnassignDeviceSensorAssociation(dsaModelView);
                // The success event is raised with the sensor captured before unassignment, and
                // then the association's clipboard entry is cleared so a pending paste cannot
                // restore it.
                FireSuccessfulUnassignmentEvent(sensorModelView);
                ApplicationViewModel.ClearClipboardForObject(dsaModelView);
            }
        }
        catch (PreValidationException exception)
        {
            this.MessageDialogService.ShowError(exception.Message, false);
        }
    }

    /// <summary>
    /// Cut Wireless sensor.
    /// </summary>
    /// <param name="parameter">The parameter.</param>
    private void CutWirelessSensor(object parameter)
    {
        // Uses a direct cast, so the parameter must be null or a DeviceSensorAssociationModelView.
        // A null parameter copies nothing but still refreshes the paste command.
        DeviceSensorAssociationModelView dsaModelView = (DeviceSensorAssociationModelView)parameter;
        if (dsaModelView != null)
        {
            // The clipboard stores the association together with this view's UI context, and the
            // paste command is re-queried right after so it can become enabled.
            Singleton<UIFramework.WpfCore.Clipboard>.Instance.SetData(dsaModelView, this.UIContext);
        }

        base.RaiseCanExecuteChanged(PasteWirelessSensorCommand);
    }

    /// <summary>
    /// Determines whether this Cut Wireless Sensor.
    /// </summary>
    /// <param name="parameter">Parameter.</param>
    /// <returns>Bool value indicating whether can execute or not.</returns>
    private bool CanExecuteCutWirelessSensor(object parameter)
    {
        // Uses the same rule as unassign: the association must have a parent model view and an
        // assigned sensor before it can be cut.
        bool canCut = false;
        DeviceSensorAssociationModelView dsaModelView = (DeviceSensorAssociationModelView)parameter;
        if (dsaModelView != null && dsaModelView.ParentModelView != null && dsaModelView.AssociatedSensor != null)
        {
            canCut = true;
        }

        return canCut;
    }
    #endregion CommandExecuted Methods.
}
