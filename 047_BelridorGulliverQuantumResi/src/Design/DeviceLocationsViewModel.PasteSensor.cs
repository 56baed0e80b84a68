/*
 * Handles the paste, grid-edit and selection commands of a device-locations grid. PasteSensor
 * reads the shared clipboard and, depending on whether it holds a single sensor, a sensor group or
 * a wireless-photocell association, assigns it to the selected sensor connection, the wired
 * placeholder or the first device of a group; a failed paste puts a cut sensor back.
 * ZonePlaceHolderModified creates and assigns a zone when an unzoned row is edited, or swaps a
 * control station device's model while the Retain/Restore pairs carry backbox and backlight
 * options across. Shared fields such as currentlyCutSensorConnection, wiredDevicePlaceholder and
 * isNewZoneToBeAssigned tie these steps together.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Defines the properties and methods of an object that interacts with the Device Locations view.
    /// </summary>
    public partial class DeviceLocationsViewModel : DomainDeviceViewModelBase
    {
        #region Private and Internal Methods

        /// <summary>
        /// Executes paste command on the assignment sub menu.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void PasteSensor(object parameter)
        {
            // The outer try guarantees PasteCommandInProgress is cleared even when the clipboard
            // is empty or an exception other than PreValidationException escapes the inner block.
            try
            {
                // With nothing on the clipboard the method only resets the in-progress flag.
                if (Clipboard.Instance.CurrentClipboardObject != null)
                {
                    // The flag stays set for the whole paste and is reset by both finally blocks.
                    ProjectModelView.PasteCommandInProgress = true;
                    IContextAware clipboardObject = Clipboard.Instance.CurrentClipboardObject;
                    // retVal records whether any branch succeeded; it decides whether the
                    // clipboard is cleared and whether a cut sensor is put back in the inner
                    // finally.
                    bool retVal = false;
                    try
                    {
                        // droppedSensor is null whenever the parameter is not a SensorModelView;
                        // it is only passed on by the plain connection assignment.
                        var droppedSensor = parameter as SensorModelView;
                        this.ClosePopupView("AssignmentView");
                        if (clipboardObject is SensorModelView)
                        {
                            // For a cut sensor the old connection releases it first so it is free
                            // for the new target; if the paste then fails, the finally block
                            // reassigns it to that same connection.
                            if (this.currentlyCutSensorConnection != null)
                            {
                                currentlyCutSensorConnection.UnassignSensor((SensorModelView)clipboardObject);
                            }

                            // Targets are tried in order: a selected sensor connection that
                            // belongs to a device, then a selected device group.
                            if (SelectedSensorConnectionModelView != null && SelectedSensorConnectionModelView.DeviceModelView != null)
                            {
                                // Wireless sensor assignment
                                if (this.wiredDevicePlaceholder != null && this.wiredDevicePlaceholder.HasAssociatedSensor)
                                {
                                    // An Eclipse control station carrying a non-smart emergency
                                    // load refuses the sensor; returning here leaves retVal false,
                                    // so the finally block restores a cut sensor.
                                    if (SelectedSensorConnectionModelView.DeviceModelView.DeviceFamilyType == DeviceFamily.EclipseControlStation && SelectedSensorConnectionModelView.DeviceModelView.IsAnyNonSmartEmergencyLoadAssigned)
                                    {
                                        MessageDialogService.ShowError(VisualIdManager.GetManager().GetString(I18NStringKey.SmartEmergencyErrorPopup), false);
                                        return;
                                    }
                                    // The placeholder's current sensor is detached only after the
                                    // user confirms; declining leaves retVal false and nothing
                                    // changes.
                                    if (ConfirmSensorAssignment())
                                    {
                                        // Removing the existing association before assigning keeps
                                        // the placeholder at one sensor; this path passes null
                                        // instead of droppedSensor.
                                        wiredDevicePlaceholder.DeviceSensorAssociationModelView.AssociatedSensor.UnassignDeviceSensorAssociation(wiredDevicePlaceholder.DeviceSensorAssociationModelView);
                                        retVal = AssignSensorToSensorConnection(SelectedSensorConnectionModelView, (SensorModelView)clipboardObject, null) == AssignmentStatus.Successful;
                                    }
                                }
                                else
                                {
                                    // Only AssignmentStatus.Successful counts as a successful
                                    // paste; any other status leaves retVal false.
                                    retVal = AssignSensorToSensorConnection(SelectedSensorConnectionModelView, (SensorModelView)clipboardObject, droppedSensor)
                                                == AssignmentStatus.Successful;
                                }

                            }
                            // Smart Control Station Case
                            else if (SelectedDeviceModelView is DeviceGroupModelViewBase deviceGroup)
                            {
                                // Only the first device of the group is considered; a null or
                                // empty collection leaves retVal false without any message.
                                if (deviceGroup.DeviceModelViewCollection != null && deviceGroup.DeviceModelViewCollection.Count > 0)
                                {
                                    var device = deviceGroup.DeviceModelViewCollection[0];
                                    // The pow-pack test uses the family type of the device's first
                                    // family category.
                                    if (device.ModelInfo.FamilyCategoryInfoList[0].FamilyType.IsPowPack())
                                    {
                                        // AssignToNextAvailableSensorConnection returns false when
                                        // no connection is left, and retVal then stays false.
                                        if (device.AssignToNextAvailableSensorConnection((SensorModelView)clipboardObject))
                                        {
                                            retVal = true;
                                        }
                                    }
                                    else
                                    {
                                        // A group whose first device is not a pow pack gets an
                                        // error and the paste stops with retVal false.
                                        MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.InvalidPowPackSensorAssignment));
                                        return;
                                    }
                                }
                            }

                        }
                        else if (clipboardObject is SensorGroupModelView)
                        {
                            // A sensor group is pasted only onto a selected connection that has a
                            // device; any other selection leaves retVal false.
                            var sensorGroup = clipboardObject as SensorGroupModelView;
                            if (SelectedSensorConnectionModelView != null && SelectedSensorConnectionModelView.DeviceModelView != null)
                            {
                                retVal = this.AssignSensorGroupToSensorConnections(selectedSensorConnectionModelView, sensorGroup);
                            }
                        }
                        else if (clipboardObject is DeviceSensorAssociationModelView)
                        {
                            // An association is pasted only when it carries a wireless photocell
                            // and the placeholder has an association to receive it; other
                            // associations fall through with retVal false.
                            DeviceSensorAssociationModelView deviceSensorAssociationModelView = (DeviceSensorAssociationModelView)clipboardObject;

                            if ((deviceSensorAssociationModelView.AssociatedSensor != null) &&
                                (deviceSensorAssociationModelView.AssociatedSensor.SensorInfo.SensorTypes == SensorTypes.WirelessPhotocell)
                                && (WiredDevicePlaceholder != null) && (WiredDevicePlaceholder.DeviceSensorAssociationModelView != null))
                            {
                                // isCompatible stays true only when the placeholder association
                                // already holds a sensor, and then no confirmation is asked.
                                // Example: an empty placeholder association makes it false, so
                                // ConfirmSensorAssignment decides.
                                bool isCompatible = true;

                                if (WiredDevicePlaceholder.DeviceSensorAssociationModelView.AssociatedSensor == null)
                                {
                                    isCompatible = false;
                                }

                                // Check if the device already has the sensor assigned.
                                var csd = SelectedDeviceModelView as ControlStationModelView;
                                // When the first device of the selected control station already
                                // has this sensor, nothing is assigned and retVal stays false.
                                if (!CheckIfSensorAlreadyAssignedToDevice(csd.DeviceModelViewCollection[0], deviceSensorAssociationModelView.AssociatedSensor))
                                {
                                    // Existing sensors on the placeholder or its connection must
                                    // be displaced first; with none present the sensor is assigned
                                    // directly.
                                    if (WiredDevicePlaceholder.HasAssociatedSensor || WiredDevicePlaceholder.SensorModelViewCollection.Count > 0)
                                    {
                                        // confirmation popup message
                                        if (isCompatible || ConfirmSensorAssignment())
                                        {
                                            SensorModelView tempDragginSensor = deviceSensorAssociationModelView.AssociatedSensor;
                                            // The enclosing branch already requires a
                                            // WirelessPhotoCell, so this error fires unless the
                                            // sensor is the fire alarm interface or the device is
                                            // an emergency controller.
                                            if (tempDragginSensor.SensorInfo.SensorTypes == SensorTypes.WirelessPhotocell &&
                                                !IsLUTELIFireAlarmInterface(tempDragginSensor) && !SelectedSensorConnectionModelView.DeviceModelView.IsEmergencyController)
                                            {
                                                MessageDialogService.ShowError(VisualIdManager.GetManager().GetString(I18NStringKey.SensorUIMessageUnassignOutdoorPhotoSensor), false);
                                                return;
                                            }

                                            // Unassign sensor
                                            List<SensorModelView> sensorsToBeUnassigned = new List<SensorModelView>();
                                            // The sensors are copied into a list first, so the
                                            // unassign loop does not enumerate the collection it
                                            // may change; each association's ParentModelView is
                                            // taken as the sensor.
                                            foreach (SensorSensorConnectionAssociationModelView association in
                                                    WiredDevicePlaceholder.SensorModelViewCollection)
                                            {
                                                sensorsToBeUnassigned.Add((SensorModelView)association.ParentModelView);
                                            }

                                            foreach (SensorModelView sensor in sensorsToBeUnassigned)
                                            {
                                                // Displaced sensors are removed from the selected
                                                // sensor connection.
                                                SelectedSensorConnectionModelView.UnassignSensor(sensor);
                                            }

                                            retVal = AssignWirelessSensorToDeviceSensorAssociation(WiredDevicePlaceholder.DeviceSensorAssociationModelView, deviceSensorAssociationModelView.AssociatedSensor, selectedWirelessSensorAssignment);
                                        }
                                    }
                                    else
                                    {
                                        retVal = AssignWirelessSensorToDeviceSensorAssociation(WiredDevicePlaceholder.DeviceSensorAssociationModelView, deviceSensorAssociationModelView.AssociatedSensor, selectedWirelessSensorAssignment);
                                    }
                                }

                                // On success the sensor is detached from the association it was
                                // copied from, so the paste acts as a move.
                                if (retVal)
                                {
                                    deviceSensorAssociationModelView.AssociatedSensor.UnassignDeviceSensorAssociation(deviceSensorAssociationModelView);
                                    Clipboard.Instance.ClearClipboard();
                                }
                            }
                        }
                        // Any successful branch empties the clipboard, so the same object cannot
                        // be pasted a second time.
                        if (retVal)
                        {
                            Clipboard.Instance.ClearClipboard();
                        }
                    }
                    catch (PreValidationException exception)
                    {
                        // Validation failures are shown as a dialog; retVal stays false, so the
                        // finally block still puts a cut sensor back.
                        MessageDialogService.ShowError(exception.Message, false);
                    }
                    finally
                    {
                        // Only a single cut SensorModelView is restored; groups and associations
                        // are not put back on failure.
                        if (!retVal)
                        {
                            if (this.currentlyCutSensorConnection != null && clipboardObject is SensorModelView)
                            {
                                currentlyCutSensorConnection.AssignSensor((SensorModelView)clipboardObject);
                            }
                        }

                        ProjectModelView.PasteCommandInProgress = false;
                    }
                }
            }
            finally
            {
                ProjectModelView.PasteCommandInProgress = false;
            }
        }

        /// <summary>
        /// Returns whether the selected sensor connection is valid to execute the paste sensor command or not.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns>Whether the paste command enabled or disabled.</returns>
        private bool CanExecutePasteSensor(object parameter)
        {
            bool isValid = false;
            // The && binds tighter than ||, so this accepts any SensorBaseModelView, or an
            // association holding a wireless photocell, and in both cases only when the clipboard
            // was filled from this same UI context. The selected target is not checked here.
            if (Clipboard.Instance.CurrentUIContext == UIContext && (Clipboard.Instance.CurrentClipboardObject is SensorBaseModelView ||
                        (Clipboard.Instance.CurrentClipboardObject is DeviceSensorAssociationModelView) &&
                            ((DeviceSensorAssociationModelView)Clipboard.Instance.CurrentClipboardObject).AssociatedSensor != null &&
                            ((DeviceSensorAssociationModelView)Clipboard.Instance.CurrentClipboardObject).AssociatedSensor.SensorInfo.SensorTypes == SensorTypes.WirelessPhotocell)
               )
            {
                isValid = true;
            }

            return isValid;
        }

        /// <summary>
        /// Handles a committed cell edit on a zone-control row of the grid.
        /// </summary>
        private void ZonePlaceHolderModified(Belridor.Gulliver.CommonWpfControls.DataGridCellArgs zonePlaceHolderModifiedArgs)
        {
            // Edits whose data context is not a zone placeholder are ignored.
            if (zonePlaceHolderModifiedArgs.DataContext is ZoneControlUIPlaceHolder)
            {
                try
                {
                    ZoneControlUIPlaceHolder zonePlaceHolder = (ZoneControlUIPlaceHolder)zonePlaceHolderModifiedArgs.DataContext;
                    ZoneControlUIModelView zoneControlUIModelView = zonePlaceHolder.ZoneControlUIModelView;

                    // A row without a zone control only handles a Model edit, in the branch
                    // further down.
                    if (zoneControlUIModelView != null)
                    {
                        CloseAssignmentView();
                        bool retVal = false;
                        ZoneModelView zoneModelView = null;
                        var errorMessage = string.Empty;
                        // A new zone is created only when the edited column is none of the listed
                        // device-level columns and the row has no zone yet; otherwise the row's
                        // existing zone, possibly null, is used.
                        if (zonePlaceHolderModifiedArgs.ColumnIdentifier != null &&
                            zonePlaceHolderModifiedArgs.ColumnIdentifier != "Model" &&
                            zonePlaceHolderModifiedArgs.ColumnIdentifier != "Interface" &&
                            zonePlaceHolderModifiedArgs.ColumnIdentifier != "Control" &&
                            zonePlaceHolderModifiedArgs.ColumnIdentifier != "Functionality" &&
                              zonePlaceHolderModifiedArgs.ColumnIdentifier != "Device Name" &&
                            zoneControlUIModelView.AssignedZone == null)
                        {
                            // Only the load type column yields a load type, read from a
                            // KeyValuePair of display text and LoadType; every other column gives
                            // LoadType.None.
                            LoadType newLoadtype = zonePlaceHolderModifiedArgs.ColumnIdentifier.Equals(DeviceLocationsViewModel.ColumnIdentifierLoadType) ? ((KeyValuePair<string, LoadType>)zonePlaceHolderModifiedArgs.NewValue).Value : LoadType.None;
                            // These load types cannot create a zone from the grid: the message is
                            // collected, no zone is made, and it is shown after the remaining
                            // work.
                            if (newLoadtype.IsOblaniaLinearOrSmartLamp())
                            {
                                errorMessage = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.TwoChannelLoadBackOutMessage);
                            }
                            else
                            {
                                // Backbox-mounted occupancy sensor rows never get a new zone; the
                                // edit is dropped silently.
                                if (zoneControlUIModelView.DeviceModelView.DeviceFamilyType == DeviceFamily.BackboxMountedOccupancySensor &&
                                    zoneControlUIModelView.AssignedZone == null)
                                    return;

                                // The zone is added to SelectedArea before its load is known.
                                zoneModelView = SelectedArea.AddNewZoneModelView();
                                if (newLoadtype != LoadType.None)
                                {
                                    zoneModelView.AddNewSwitchLegAndAssign(newLoadtype);
                                }
                                else
                                {
                                    // With no load type chosen, the fixture takes the first
                                    // controllable load type of the switch-leg controller at this
                                    // row's Index; without controller info it keeps its default.
                                    SwitchLegModelView switchLeg = zoneModelView.AddNewSwitchLegAndAssign();
                                    var switchLegControllerInfo = zoneControlUIModelView.DeviceModelView.ModelInfo.GetSwitchLegControllerInfo((ushort)zoneControlUIModelView.Index);
                                    if (switchLegControllerInfo != null)
                                    {
                                        switchLeg.FixtureAssignmentModelView.AssignedFixtureModelView.LoadType = switchLegControllerInfo.ControllableLoadTypeList[0];
                                    }
                                }

                                retVal = true;
                                // isNewZoneToBeAssigned is a field, so the property-assignment
                                // call below can read or change it before the zone is finalised.
                                isNewZoneToBeAssigned = true;
                            }
                        }
                        else
                        {
                            zoneModelView = zoneControlUIModelView.AssignedZone;
                        }

                        // The property is applied when a zone exists, and for Model, Control and
                        // Functionality even without one; it can append to errorMessage through
                        // the ref argument.
                        if (zoneModelView != null || zonePlaceHolderModifiedArgs.ColumnIdentifier == "Model" || zonePlaceHolderModifiedArgs.ColumnIdentifier == "Control" || zonePlaceHolderModifiedArgs.ColumnIdentifier == "Functionality")
                            AssignZonePlaceHolderModifiedProperty(zonePlaceHolderModifiedArgs, zonePlaceHolder, zoneModelView, ref errorMessage);

                        if (zonePlaceHolderModifiedArgs.ColumnIdentifier != null)
                        {
                            // Interface and Model edits skip zone finalisation and the placeholder
                            // refresh.
                            if (zonePlaceHolderModifiedArgs.ColumnIdentifier != "Interface" && zonePlaceHolderModifiedArgs.ColumnIdentifier != "Model")
                            {
                                if (retVal)
                                {
                                    // Don't go thru this extra processing incase of a SLC, as Emergency functionality is not available there
                                    if (isNewZoneToBeAssigned)
                                    {
                                        // Smart load zones skip the emergency update.
                                        if (!zoneModelView.IsSmartLoadZone())
                                        {
                                            UpdateEmergencyStatusOfZone(zoneModelView, zonePlaceHolder);
                                        }

                                        try
                                        {
                                            // Phase control is set from the device's model info on
                                            // the zone's first switch leg before the zone is
                                            // attached to the control.
                                            QuantumResiUtilities.SetPhaseControl(zoneControlUIModelView.DeviceModelView.ModelInfo, zoneModelView.FirstSwitchLegModelView);
                                            zoneControlUIModelView.AssignZone(zoneModelView);
                                            RaiseCanExecuteZoneCommands();
                                        }
                                        catch (PreValidationException)
                                        {
                                            // A rejected assignment deletes the zone just created,
                                            // so no empty zone is left in the area; rethrowing
                                            // lets the outer catch show the message.
                                            DeleteZoneWithoutConfirmation(zoneModelView);
                                            throw;
                                        }
                                    }
                                    else
                                    {
                                        // A zone created here but no longer flagged for assignment
                                        // is discarded without asking the user.
                                        DeleteZoneWithoutConfirmation(zoneModelView);
                                    }
                                }

                                // The placeholder's device is cast to
                                // ControlStationDeviceModelView, and every zone placeholder on it
                                // raises property changes.
                                RaisePropertyChangeforAllZoneUIPlaceHodler((ControlStationDeviceModelView)zonePlaceHolder.DeviceModelView);
                            }
                        }

                        // Collected errors are shown only after the grid work is done.
                        if (!string.IsNullOrEmpty(errorMessage))
                        {
                            MessageDialogService.ShowError(errorMessage, false);
                        }
                    }
                    else if (zonePlaceHolderModifiedArgs.ColumnIdentifier == "Model")
                    {
                        // For a row with no zone control, a Model edit carries the new ModelInfo
                        // as NewValue.
                        var modelInfo = zonePlaceHolderModifiedArgs.NewValue as ModelInfo;
                        var availableModel = (ControlStationDeviceModelView)zonePlaceHolder.DeviceModelView;
                        var csModelView = (ControlStationModelView)availableModel.ParentModelView;
                        // Options are captured while SelectedModel is still the old model; the
                        // Restore calls after the change re-add them only when they are missing.
                        var transferRetainedOptionsProperty =  RetainAvailableOption();
                        bool isBacklightColorChanged = RetainBacklightColor();
                        // The change goes ahead only when the model differs and its station is the
                        // selected one. The new model must also be a non-audio, non-night-light,
                        // non-fan pico or support the station's color. Failing both, it goes ahead
                        // only if the user accepts the warning, which is shown only in that case.
                        if (availableModel.ModelInfo != modelInfo && csModelView == SelectedDeviceModelView &&
                            ((!modelInfo.IsAudioPICO && !modelInfo.IsNightLightPico && !modelInfo.IsFanPico) ||
                            modelInfo.DoesSupportColor(csModelView.ColorInfo.Id) ||
                            base.WarnUserOnPropertyChange(I18NStringKey.WarnPicoModelChanged, I18NStringKey.PicoModelChangedTitle)))
                        {
                            // The device is selected and ObjectSelectedEvent published before
                            // SelectedModel is set, so the model change applies to this device.
                            SelectedCSDModelView = (ControlStationDeviceModelView)zonePlaceHolder.DeviceModelView;
                            UIEventArgs eventArg = new UIEventArgs(UIContext, SelectedCSDModelView.ControlStationModelView);
                            EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(eventArg);
                            // Setting SelectedModel through the device's filter info performs the
                            // model change that the Restore calls follow.
                            SelectedModel = SelectedCSDModelView.PropertiesModelView.GetSelectedFilterInfo(modelInfo);
                            RestoreRetainedAvailableOption(transferRetainedOptionsProperty);
                            RestoreRetainedBacklightColor(isBacklightColorChanged);
                        }
                    }
                }
                catch (PreValidationException exception)
                {
                    MessageDialogService.ShowError(exception.Message, false);
                }
            }
        }

        /// <summary>
        /// Returns the backbox option info of the selected device, but only for gateway and
        /// keypad-behind-dimmer, switched-load or neutral-wired families with a backbox added;
        /// otherwise null.
        /// </summary>
        private AvailableOptionalModelInfo RetainAvailableOption()
        {
            AvailableOptionalModelInfo tempRetainedAvailableOptionalModelInfo = null;
            var csdModelView = SelectedCSDModelView;
            if (csdModelView != null && SelectedModel is FilterInfoBase)
            {
                if (((FilterInfoBase)this.SelectedModel).Family == FamilyType.ETHERNET_GATEWAY || ((FilterInfoBase)this.SelectedModel).Family == FamilyType.KeypadBehindDimmer
                    || ((FilterInfoBase)this.SelectedModel).Family == FamilyType.KeypadBehindSwitchedLoad|| ((FilterInfoBase)this.SelectedModel).Family == FamilyType.KeypadNeutralWired)
                {
                    // BackBoxType is called only when a backbox option has been added.
                    tempRetainedAvailableOptionalModelInfo = (csdModelView.BackboxModelFromAddedOptions != null) ? csdModelView.BackBoxType() : null;
                }
            }

            return tempRetainedAvailableOptionalModelInfo;
        }

        /// <summary>
        /// Returns true only for a keypad-behind-dimmer model that has a backlight color option
        /// added, meaning that option should be re-added after the model change.
        /// </summary>
        private bool RetainBacklightColor()
        {
            bool isBacklightColorChanged = false;
            if(SelectedCSDModelView != null && SelectedModel is FilterInfoBase && ((FilterInfoBase)SelectedModel).Family == FamilyType.KeypadBehindDimmer && SelectedCSDModelView.PropertiesModelView.AddedOptionForBacklightColor != null)
            {
                isBacklightColorChanged = true;
            }

            return isBacklightColorChanged;
        }

        /// <summary>
        /// Checks the family of the new SelectedModel. Example: a keypad-behind-dimmer device with
        /// a backbox changes to another model of the same family that has no backbox, so
        /// AddNewBackBox is called with the model info looked up by the old option's id.
        /// </summary>
        private void RestoreRetainedAvailableOption(AvailableOptionalModelInfo oldAvailableOptionalModelInfo)
        {
            var csdModelView = SelectedCSDModelView;
            if (csdModelView != null && SelectedModel is FilterInfoBase)
            {
                if (((FilterInfoBase)SelectedModel).Family == FamilyType.ETHERNET_GATEWAY || ((FilterInfoBase)SelectedModel).Family == FamilyType.KeypadBehindDimmer
                    || ((FilterInfoBase)SelectedModel).Family == FamilyType.KeypadBehindSwitchedLoad || ((FilterInfoBase)SelectedModel).Family == FamilyType.KeypadNeutralWired)
                {
                    
                    if (csdModelView.BackboxModelFromAddedOptions == null && oldAvailableOptionalModelInfo != null)
                    {
                        csdModelView.AddNewBackBox(ModelInfoController.GetController().GetModelInfo(oldAvailableOptionalModelInfo.AvailableOptionalModelInfoId));
                    }
                }
            }
        }

        /// <summary>
        /// Restores from the new model's backlight option info, not a captured one; nothing is
        /// added when the new model offers no such option or already has one added.
        /// </summary>
        private void RestoreRetainedBacklightColor(bool isBacklightColorChanged)
        {
            if (SelectedCSDModelView != null)
            {
                if (isBacklightColorChanged)
                {
                    AvailableOptionalModelInfo availableOptionModelInfoForBacklightColor = SelectedCSDModelView.PropertiesModelView.AvailableOptionModelInfoForBacklightColor;
                    if (availableOptionModelInfoForBacklightColor != null && SelectedCSDModelView.PropertiesModelView.AddedOptionForBacklightColor == null)
                    {
                        SelectedCSDModelView.AddNewAvailableOption(ModelInfoController.GetController().GetModelInfo(availableOptionModelInfoForBacklightColor.AvailableOptionalModelInfoId));
                    }
                }
            }
        }

		/// <summary>
        /// Checks whether the zone is having emergency/semi emergency loads or sensors
        /// If yes mark the emergency status of the new zone
        /// </summary>
        /// <param name="ZoneModelView"></param>
        /// <param name="zoneControlUIPlaceHolder"></param>
        private static void UpdateEmergencyStatusOfZone(ZoneModelView ZoneModelView, ZoneControlUIPlaceHolder zoneControlUIPlaceHolder)
        {
            DeviceModelViewBase deviceModelView = zoneControlUIPlaceHolder.DeviceModelView;
            // A sensor counts as semi-emergency when its type shares any bit with the
            // EmergencySignalingDeviceInterfaceWDFilter mask.
            bool isAssignedToSemiEmergencySensor = deviceModelView.DeviceSensorAssociationModelViewCollection
                                                               .Any(association => association.AssociatedSensor != null &&
                                                               (association.AssociatedSensor.SensorInfo.SensorTypes & SensorTypes.EmergencySignalingDeviceInterfaceWDFilter) > SensorTypes.None);
            // The zone is marked emergency only when the device has a non-smart emergency load or
            // a semi-emergency sensor; non-switch-pack devices are always marked, switch packs
            // only with a triac switch-leg controller.
            if (deviceModelView.IsAnyNonSmartEmergencyLoadAssigned || isAssignedToSemiEmergencySensor)
            {
                //SwitchPack, Trio switch and Trio power packs shouldn't be assigned to emergency by default
                if (deviceModelView.ControlStationDeviceInfo.DeviceClassType != DeviceClass.SwitchPack ||
                    zoneControlUIPlaceHolder.ZoneControlUIModelView.AssignedSwitchLegControllerModelView.SwitchLegControllerInfo.IsTriacSwitchLegController)
                    ZoneModelView.EmergencyModeType = true;
            }
        }

        /// <summary>
        /// Re-evaluates enablement of every zone and HVAC zone command after a zone is assigned.
        /// </summary>
        private void RaiseCanExecuteZoneCommands()
        {
            this.RaiseCanExecuteChanged(UnassignZoneCommand);
            this.RaiseCanExecuteChanged(CutZoneCommand);
            this.RaiseCanExecuteChanged(PasteZoneCommand);
            this.RaiseCanExecuteChanged(OpenWhereProgrammedWindowCommand);
            this.RaiseCanExecuteChanged(UnAssignHvacLoadCommand);
            this.RaiseCanExecuteChanged(CutHVACZoneCommand);
            this.RaiseCanExecuteChanged(PasteHVACZoneCommand);
        }

        private void SensorConnectionModelViewModified(object parameter)
        {
            // The parameter is cast directly, so only DataGridCellArgs may be passed; only Input
            // Name edits on a sensor connection are handled.
            Belridor.Gulliver.CommonWpfControls.DataGridCellArgs dataGridCellArgs = (Belridor.Gulliver.CommonWpfControls.DataGridCellArgs)parameter;
            SensorConnectionModelViewBase sensorConnectionModelView = dataGridCellArgs.DataContext as SensorConnectionModelViewBase;

            if (sensorConnectionModelView != null && dataGridCellArgs.ColumnIdentifier == "Input Name")
            {
                // A non-string value becomes a null name.
                var newName = dataGridCellArgs.NewValue as string;
                try
                {
                    // A connection without a sensor ignores the edit; otherwise only the first
                    // sensor is renamed.
                    if (sensorConnectionModelView.SensorModelViewCollection.Count > 0)
                    {
                        //Sensor assign from device locations page is only to controllers.
                        sensorConnectionModelView.SensorModelViewCollection[0].Name = newName;
                    }
                }
                catch (BelridorException exception)
                {
                    // Domain exceptions raised by the rename are shown as a dialog instead of
                    // propagating to the grid.
                    MessageDialogService.ShowError(exception.Message, false);
                }
            }
        }

        private void SelectControlStation(DomainObjectModelViewBase modelView)
        {
            // Null or deleted model views are ignored.
            if (modelView != null && !modelView.IsDeleted)
            {
                // Selection is flagged per UI context, so other contexts keep their own selection.
                modelView.IsSelected[UIContext] = true;
                // Note : DeviceModelView property needs to be updated separately
                // Updating DeviceModelView property from here might cause PropertiesPage to navigate without DataContext being set
                SelectedDeviceModelView = modelView;
                SensorModelView sensorModelview = modelView as SensorModelView;
                // Outdoor photocell sensors also become SelectedSensor.
                if (sensorModelview is not null && sensorModelview.IsOutdoorPhotoCellSensor)
                {
                    SelectedSensor = sensorModelview;
                }
            }
        }

        /// <summary>
        /// Reads the global device-name visibility preference and logs an analytics event only when
        /// it differs from the cached value, so repeated notifications with the same state log
        /// once.
        /// </summary>
        private void ColumnsVisibilityChanged(object parameter)
        {
            //get the preference value of visiblity of device name
            PreferenceDomainObjectBase preference = PreferenceManagerModelView.GetInstance.GetGlobalPreference(Belridor.Gulliver.Infrastructure.Utilities.PreferenceInfoType.CustomizeColumns_Device_Name);
            if (preference != null)
            {
                var isDeviceColumnVisible = (Boolean)preference.PreferenceValue;
                if (deviceColumnNameVisiblityStatus != isDeviceColumnVisible)
                {
                    deviceColumnNameVisiblityStatus = isDeviceColumnVisible;
                    // The event records the column name with the new state as the text True or
                    // False.
                    var eventParameters = new Dictionary<string, string>{ {"Device Name", isDeviceColumnVisible.ToString()} };
                    DaldeVoUtilities.LogAppCenterEvent("Device Name Column Visiblity Changed", eventParameters);
                }
            }
        }

        /// <summary>
        /// Returns true only when the selected device is a control station with exactly one
        /// BallastInputAccessor, the sensor type is compatible, and either no count check is asked
        /// or a compatible connection is free. Zero or several accessors return false with no
        /// message.
        /// </summary>
        private bool CanAssignBallastSensor(SensorModelView sensorModelView, bool isBallastCountCheckRequired)
        {
            var csd = SelectedDeviceModelView as ControlStationModelView;
            if (csd != null)
            {
                var ballastInputAccessor = csd.Accessors.OfType<BallastInputAccessor>().ToList();
                if (ballastInputAccessor.Count == 1)
                {
                    var accessor = ballastInputAccessor[0];
                    if (!BallastInputAccessor.IsSensorTypeCompatible(sensorModelView.SensorInfo.SensorTypes))
                    {
                        MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.BallastIncompatibleSensorInsert));
                        return false;
                    }
                    else
                    {
                        if (isBallastCountCheckRequired)
                        {
                            if (accessor.IsCompatibleSensorConnectionAvailable(sensorModelView.SensorInfo.SensorTypes))
                            {
                                return true;
                            }
                            else
                            {
                                // When no connection is free, the max-limit message is not shown
                                // during filtered multiple assignment.
                                if (assignmentType != AssignmentType.FilteredMultipleAssignment)
                                {
                                    var errorMessage = accessor.GetErrorMessageForSensorMaxLimit(sensorModelView.SensorInfo.SensorTypes);
                                    MessageDialogService.ShowInformation(errorMessage);
                                }
                            }
                        }
                        else
                        {
                            return true;
                        }
                    }
                }
            }

            // Every path not returning true above ends here with false.
            return false;
        }
        #endregion Private and Internal Methods
    }
}
