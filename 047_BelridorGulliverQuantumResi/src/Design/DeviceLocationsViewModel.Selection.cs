/*
 * Tracks which device location, control-station device, sensor and sensor connection are selected,
 * and routes edits of model, zone count, slider count and take switch to the selected device's
 * properties model view. Selection setters cascade: a new wired placeholder sets the selected
 * sensor connection, which can set the selected control-station device, and a new device location
 * clears and re-derives that device, moves property-change listeners and refreshes command states.
 * Edits that remove zones or sliders first go through AskForUnAssignDeleteZones. When an edit is
 * refused or fails validation, the property name is raised again asynchronously at Render
 * priority, so bindings re-read the unchanged value.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Services;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.ModelViews.Utilities;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Printing;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using ModelInfo = Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.QuantumResi.Design;

public partial class DeviceLocationsViewModel : DomainDeviceViewModelBase
{
    /// <summary>
    /// Moves the SelectedModelChangingEvent subscriptions from the old placeholder's sensors to the
    /// new placeholder's sensors, so handlers stay attached to only one placeholder's sensors.
    /// Assigning null only detaches them and leaves SelectedSensorConnectionModelView as it was.
    /// </summary>
    public WiredDevicePlaceholder WiredDevicePlaceholder
    {
        get
        {
            return wiredDevicePlaceholder;
        }
        set
        {
            // The equality guard stops a repeated assignment of the same placeholder from
            // subscribing its sensors twice.
            if (wiredDevicePlaceholder != value)
            {
                // Unsubscribing has to happen before the field is overwritten, because the loop
                // reads the old placeholder through the field.
                if (wiredDevicePlaceholder != null)
                {
                    foreach (SensorSensorConnectionAssociationModelView item in wiredDevicePlaceholder.SensorModelViewCollection)
                    {
                        ((SensorModelView)item.ParentModelView).PropertiesModelView.SelectedModelChangingEvent -= SensorModelChangingEventHander;
                    }
                }
                wiredDevicePlaceholder = value;
                if (wiredDevicePlaceholder != null)
                {
                    foreach (SensorSensorConnectionAssociationModelView item2 in wiredDevicePlaceholder.SensorModelViewCollection)
                    {
                        ((SensorModelView)item2.ParentModelView).PropertiesModelView.SelectedModelChangingEvent += SensorModelChangingEventHander;
                    }
                    // Cascades into SelectedSensorConnectionModelView, which can in turn select
                    // the owning control-station device.
                    SelectedSensorConnectionModelView = wiredDevicePlaceholder.SensorConnectionModelViewBase;
                    // Has to run after the field assignment, because the lookup compares accessor
                    // entries against the current wiredDevicePlaceholder field.
                    UpdatePropertyChangeListenerForSensorModelView();
                }
                base.RaisePropertyChangedEvent("WiredDevicePlaceholder");
            }
        }
    }

    /// <summary>
    /// Finds the sensor whose entry in the selected accessor's WiredInputSensorConnectionCollection
    /// maps to the current placeholder, and moves SensorModelChangedEventHander onto that sensor's
    /// properties. Returns at once unless the selected device location is a control station whose
    /// selected accessor is a WiredInputSensorAccessor.
    /// </summary>
    private void UpdatePropertyChangeListenerForSensorModelView()
    {
        if (selectedDeviceModelView is not ControlStationModelView controlStationModelView || controlStationModelView.SelectedAccessor is not WiredInputSensorAccessor wiredInputSensorAccessor)
        {
            return;
        }
        if (selectedSensorModelView != null)
        {
            // The listener on the previous sensor is dropped first. If no entry matches,
            // selectedSensorModelView keeps its old reference but no longer has the listener.
            RemovePropertyChangeListener(selectedSensorModelView.PropertiesModelView, SensorModelChangedEventHander);
        }
        IEnumerable<BelridorKeyValuePair<object, WiredDevicePlaceholder>> source = wiredInputSensorAccessor.WiredInputSensorConnectionCollection.Where((BelridorKeyValuePair<object, WiredDevicePlaceholder> keyValue) => keyValue.Value == wiredDevicePlaceholder);
        if (source.Any())
        {
            // When several keys map to the same placeholder, the first one wins. A key that is not
            // a SensorModelView gives null, and then no listener is added.
            selectedSensorModelView = source.FirstOrDefault().Key as SensorModelView;
            if (selectedSensorModelView != null)
            {
                // Removing before adding leaves exactly one subscription, even when the same
                // sensor is found again.
                RemovePropertyChangeListener(selectedSensorModelView.PropertiesModelView, SensorModelChangedEventHander);
                AddPropertyChangeListener(selectedSensorModelView.PropertiesModelView, SensorModelChangedEventHander);
            }
        }
    }

    public KeyValuePair<SensorModelView, SensorConnectionModelViewBase> SelectedBallastSensorConnection
    {
        get
        {
            return selectedBallastSensorConnection;
        }
        set
        {
            // Only the connection part of the pair is compared, so a new pair with the same
            // connection but a different sensor is ignored entirely.
            if (selectedBallastSensorConnection.Value == value.Value)
            {
                return;
            }
            selectedBallastSensorConnection = value;
            SelectedSensorConnectionModelView = selectedBallastSensorConnection.Value;
            // An unassigned connection (no parent) on a ballast input accessor that reports no
            // sensor connection available fires the DefineEquipment filter. The cast assumes the
            // selected device location is a control station.
            if (SelectedDeviceModelView != null && selectedBallastSensorConnection.Value != null && selectedBallastSensorConnection.Value.ParentModelView == null)
            {
                if (((ControlStationModelView)SelectedDeviceModelView).SelectedAccessor is BallastInputAccessor { IsSensorConnectionAvailable: false })
                {
                    FireFilterChangedEvent(true, QuantumResiUIContext.DefineEquipment);
                }
            }
            base.RaisePropertyChangedEvent("SelectedBallastSensorConnection");
        }
    }

    public SensorConnectionModelViewBase SelectedSensorConnectionModelView
    {
        get
        {
            return selectedSensorConnectionModelView;
        }
        set
        {
            if (selectedSensorConnectionModelView != value)
            {
                // The owning control-station device is selected before the field changes, so that
                // setter's cascade runs while the old connection is still current.
                if (value?.DeviceModelView is ControlStationDeviceModelView controlStationDeviceModelView)
                {
                    SelectedCSDModelView = controlStationDeviceModelView;
                }
                selectedSensorConnectionModelView = value;
                if (selectedSensorConnectionModelView != null)
                {
                    // selectedSensorConnection is only refreshed for non-null values, so clearing
                    // the selection leaves it pointing at the last real connection.
                    selectedSensorConnection = selectedSensorConnectionModelView;
                    FireFilterChangedEvent(selectedSensorConnection, QuantumResiUIContext.DefineControls);
                    // The flag passed here is true only when the connection has a parent and a
                    // non-empty sensor collection.
                    FireFilterChangedEvent(selectedSensorConnection != null && selectedSensorConnectionModelView.ParentModelView != null && selectedSensorConnection.SensorModelViewCollection != null && selectedSensorConnection.SensorModelViewCollection.Count > 0, QuantumResiUIContext.DefineControls);
                }
                base.RaisePropertyChangedEvent("SelectedSensorConnectionModelView");
                if (selectedSensorConnectionModelView != null)
                {
                    // Sensor command states are refreshed only when a connection is selected.
                    UpdateCanExecuteSensorCommands();
                }
            }
        }
    }

    public ModelInfo.ModelInfo SelectedModelInfo
    {
        get
        {
            // Null when no family category placeholder is selected.
            ModelInfo.ModelInfo result = null;
            if (SelectedFamilyCategoryPlaceholder != null)
            {
                result = SelectedFamilyCategoryPlaceholder.SelectedModelInfo;
            }
            return result;
        }
    }

    /// <summary>
    /// Reads the count from the first device of the selected control station. The getter returns 0
    /// when the selection is not a control station or has no devices.
    /// </summary>
    public int NumberOfZones
    {
        get
        {
            if (SelectedDeviceModelView is ControlStationModelView { DeviceModelViewCollection: var deviceModelViewCollection } && deviceModelViewCollection.Count > 0)
            {
                return deviceModelViewCollection[0].PropertiesModelView.NumberOfZones;
            }
            return 0;
        }
        set
        {
            // The current count is captured before any dialog, so the comparison and the prompt
            // both use the value from before the edit.
            int numberOfZones = NumberOfZones;
            if (numberOfZones != value)
            {
                // Closes the assignment view before the possible prompt, whether or not the count
                // changes.
                CloseAssignmentView();
                // Asks only when zones are removed. Going from 6 to 4 passes zonesCount 6 and
                // zonesToReduce 2, so slots 5 and 4 are checked. If the user cancels, the async
                // raise makes the bound control show 6 again.
                if (numberOfZones != value && numberOfZones > value && !AskForUnAssignDeleteZones(((ControlStationModelView)SelectedDeviceModelView).DeviceModelViewCollection[0], numberOfZones, numberOfZones - value))
                {
                    base.RaisePropertyChangedEventAsync("NumberOfZones", DispatcherPriority.Render);
                    return;
                }
                // Only the exceeded-maximum error is handled here. Any other
                // PreValidationException propagates to the caller.
                try
                {
                    ((ControlStationModelView)SelectedDeviceModelView).DeviceModelViewCollection[0].PropertiesModelView.NumberOfZones = value;
                }
                catch (PreValidationException ex) when (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.ExceededMaximumNumberOfZonesAllowedForThisDeviceModel)
                {
                    MessageDialogService.ShowInformation(ex.Message);
                    base.RaisePropertyChangedEventAsync("NumberOfZones", DispatcherPriority.Render);
                    return;
                }
                base.RaisePropertyChangedEvent("NumberOfZones");
                // SelectedModel is raised as well, so bindings re-read the model together with the
                // new count.
                base.RaisePropertyChangedEvent("SelectedModel");
            }
        }
    }

    public int NumberOfSliders
    {
        get
        {
            // Reads through SliderControlStationDeviceModelViews, so it assumes that member
            // returns a device.
            return SliderControlStationDeviceModelViews.PropertiesModelView.NumberOfSliders;
        }
        set
        {
            int numberOfSliders = NumberOfSliders;
            if (numberOfSliders != value)
            {
                // Sliders are checked like zones: lowering from 8 to 6 inspects slots 7 and 6 for
                // assigned zones.
                if (numberOfSliders > value && !AskForUnAssignDeleteZones(SliderControlStationDeviceModelViews, numberOfSliders, numberOfSliders - value))
                {
                    base.RaisePropertyChangedEventAsync("NumberOfSliders", DispatcherPriority.Render);
                    return;
                }
                try
                {
                    SliderControlStationDeviceModelViews.PropertiesModelView.NumberOfSliders = value;
                }
                catch (PreValidationException ex)
                {
                    MessageDialogService.ShowInformation(ex.Message);
                    base.RaisePropertyChangedEventAsync("NumberOfSliders", DispatcherPriority.Render);
                    return;
                }
                // The slider count can change whether AddNewDeviceCommand is available, so its
                // state is refreshed before the property events.
                base.RaiseCanExecuteChanged(AddNewDeviceCommand);
                base.RaisePropertyChangedEvent("NumberOfSliders");
                base.RaisePropertyChangedEvent("SelectedModel");
            }
        }
    }

    public bool IncludeTakeSwitch
    {
        get
        {
            return SliderControlStationDeviceModelViews.PropertiesModelView.IncludeTakeSwitch;
        }
        set
        {
            // The take switch has no confirmation step; only validation can block the change.
            if (IncludeTakeSwitch != value)
            {
                try
                {
                    SliderControlStationDeviceModelViews.PropertiesModelView.IncludeTakeSwitch = value;
                }
                catch (PreValidationException ex)
                {
                    MessageDialogService.ShowInformation(ex.Message);
                    base.RaisePropertyChangedEventAsync("IncludeTakeSwitch", DispatcherPriority.Render);
                    return;
                }
                base.RaisePropertyChangedEvent("IncludeTakeSwitch");
                base.RaiseCanExecuteChanged(AddNewDeviceCommand);
            }
        }
    }

    public ModelInfo.ModelInfoObjectBase SelectedModel
    {
        get
        {
            // Prefers the explicitly selected control-station device, and falls back to the first
            // device of the selected control station.
            if (SelectedCSDModelView != null)
            {
                return SelectedCSDModelView.PropertiesModelView.SelectedModel;
            }
            if (SelectedDeviceModelView is ControlStationModelView { DeviceModelViewCollection: var deviceModelViewCollection } && deviceModelViewCollection.Count > 0)
            {
                return deviceModelViewCollection[0].PropertiesModelView.SelectedModel;
            }
            return null;
        }
        set
        {
            // Null and unchanged models are ignored without closing the assignment view.
            if (value == null || SelectedModel == value)
            {
                return;
            }
            CloseAssignmentView();
            // May show a confirmation dialog. A refusal re-raises SelectedModel so the picker
            // shows the old model again.
            if (!IsModelChangeAllowed(value))
            {
                base.RaisePropertyChangedEventAsync("SelectedModel", DispatcherPriority.Render);
                return;
            }
            try
            {
                SelectedCSDModelView.PropertiesModelView.SelectedModel = value;
                base.RaiseCanExecuteChanged(AddNewDeviceCommand);
            }
            catch (PreValidationException ex) when (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.SelectedModelInfoIsNotCompatibleWithTheConnectedDevice || ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.CondorIsAcceptedOnlyIfDeviceIsRMOrROMOrMocThrough2Converters)
            {
                MessageDialogService.ShowInformation(ex.Message);
            }
            catch (PreValidationException ex2) when (ex2.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.ExceededMaximumNumberOfZonesAllowedForThisDeviceModel)
            {
                // The exceeded-maximum error returns early, so NumberOfZones is not raised in this
                // case.
                MessageDialogService.ShowInformation(ex2.Message);
                base.RaisePropertyChangedEventAsync("SelectedModel", DispatcherPriority.Render);
                return;
            }
            base.RaisePropertyChangedEvent("SelectedModel");
            base.RaisePropertyChangedEvent("NumberOfZones");
        }
    }

    public InputOutputOptionType SelectedInputOutputOptionsType
    {
        get
        {
            // Assumes the selection is a control station whose accessor is an InputOutputAccessor.
            // Any other selection makes the casts fail.
            return ((InputOutputAccessor)(SelectedDeviceModelView as ControlStationModelView).SelectedAccessor).Type;
        }
    }

    public DomainObjectModelViewBase SelectedDeviceModelView
    {
        get
        {
            return selectedDeviceModelView;
        }
        set
        {
            if (selectedDeviceModelView == value)
            {
                return;
            }
            if (selectedDeviceModelView != null)
            {
                // IsSelected is indexed by UI context. The old selection is cleared before the new
                // one is marked, so at most one location is flagged in this context.
                selectedDeviceModelView.IsSelected[base.UIContext] = false;
            }
            selectedDeviceModelView = value;
            if (selectedDeviceModelView != null)
            {
                selectedDeviceModelView.IsSelected[base.UIContext] = true;
            }
            if (value != null)
            {
                // The field is cleared directly, without going through the SelectedCSDModelView
                // setter. For control stations it is set again further down, from the first
                // device.
                selectedCSDModelView = null;
                base.RaisePropertyChangedEvent("SelectedCSDModelView");
            }
            base.RaisePropertyChangedEvent("SelectedDeviceModelView");
            base.RaisePropertyChangedEvent("ShouldShowWhereProgrammedForControlStation");
            RaiseSelectedInputOutputOptionsEvent();
            base.RaiseCanExecuteChanged(CutDeviceLocationCommand);
            base.RaiseCanExecuteChanged(CopyDeviceLocationCommand);
            base.RaiseCanExecuteChanged(DeleteDeviceLocationCommand);
            base.RaiseCanExecuteChanged(OpenWhereProgrammedWindowCommand);
            base.RaiseCanExecuteChanged(PasteDeviceOrEngravingCommand);
            base.RaiseCanExecuteChanged(PasteDeviceLocationOrEngravingCommand);
            base.RaiseCanExecuteChanged(ShowPasteSpecialDeviceLocationPopupCommand);
            base.RaiseCanExecuteChanged(CopyDeviceLocationEngravingDataCommand);
            // Sensor and sensor-group selections get SelectedSensor_PropertyChanged. Removing
            // before adding avoids duplicates when the same item is selected again.
            if (value is SensorModelView || value is SensorGroupModelView)
            {
                RemovePropertyChangeListener(selectedDeviceModelView, SelectedSensor_PropertyChanged);
                AddPropertyChangeListener(selectedDeviceModelView, SelectedSensor_PropertyChanged);
            }
            if (value is ControlStationModelView && (value as ControlStationModelView).DeviceModelViewCollection.Count > 0)
            {
                ModelInfo.SensorInfo firstSensorInfo = (value as ControlStationModelView).DeviceModelViewCollection[0].ModelInfo.FirstSensorInfo;
                // The RF listener is attached only when the first sensor info is of the Dual or
                // Baby type.
                if (firstSensorInfo != null && (firstSensorInfo.SensorTypes == ModelInfo.SensorTypes.Dual || firstSensorInfo.SensorTypes == ModelInfo.SensorTypes.Baby))
                {
                    RemovePropertyChangeListener(selectedDeviceModelView, SelectedControlStationRFSensor_PropertyChanged);
                    AddPropertyChangeListener(selectedDeviceModelView, SelectedControlStationRFSensor_PropertyChanged);
                }
                // The cast to ControlStationDeviceModelView gives null when the first device is
                // another type, which leaves no device selected.
                SelectedCSDModelView = (value as ControlStationModelView).DeviceModelViewCollection[0] as ControlStationDeviceModelView;
            }
            // Occupancy/vacancy sensors raise their own set of bound properties, and outdoor
            // photocell sensors raise a different set. The two checks are independent of each
            // other.
            if (selectedDeviceModelView is SensorBaseModelView && ((SensorBaseModelView)selectedDeviceModelView).IsOccVacSensor)
            {
                base.RaisePropertyChangedEvent("SelectedOccVacModel");
                base.RaisePropertyChangedEvent("SelectedMountType");
                base.RaisePropertyChangedEvent("SelectedSensorType");
                base.RaisePropertyChangedEvent("SelectedSensorSystemType");
            }
            if (selectedDeviceModelView is SensorBaseModelView && ((SensorBaseModelView)selectedDeviceModelView).IsOutdoorPhotoCellSensor)
            {
                base.RaisePropertyChangedEvent("SelectedPhotoCellModel");
                base.RaisePropertyChangedEvent("SelectedSensorUsageType");
                base.RaisePropertyChangedEvent("SelectedSensorVoltageType");
            }
            // Edit options are refreshed on every selection change; when the command is missing,
            // that fact is only logged.
            if (base.ChangeEditOptionsCommand != null)
            {
                base.ChangeEditOptionsCommand.Execute(null);
            }
            else
            {
                Log.LogInformation("Command is null, Command : {Command}", base.ChangeEditOptionsCommand);
            }
            if (selectedDeviceModelView is ControlStationModelView)
            {
                // A control-station selection also becomes the selected device group.
                SelectedDeviceGroupModelView = selectedDeviceModelView as DeviceGroupModelViewBase;
            }
            // Runs last, after the selection, listeners and commands above are all updated.
            UpdateAssignmentPopupBasedOnSelectedDeviceModelView();
        }
    }

    public static CompositeCollection StairwellFixtureCollection
    {
        // Static, and builds a new collection on every read, so changes to project fixtures show
        // up the next time it is read.
        get
        {
            CompositeCollection compositeCollection = new CompositeCollection();
            foreach (FixtureModelView belridorFixtureModelView in ProjectModelView.GetInstance.BelridorFixtureModelViewCollection)
            {
                if (belridorFixtureModelView.IsStairwellFixture)
                {
                    compositeCollection.Add(belridorFixtureModelView);
                }
            }
            // The empty string is always appended after the stairwell fixtures, so it is present
            // even when no fixture qualifies.
            compositeCollection.Add(string.Empty);
            return compositeCollection;
        }
    }

    /// <summary>
    /// Checks the last zonesToReduce slots from the end. For zonesCount 5 and zonesToReduce 2 that
    /// is indexes 4 and 3. The user is prompted only if one of those slots has an assigned zone.
    /// The left button unassigns the collected zones as a deletion and returns true. Cancel returns
    /// false. The remaining button returns true and leaves the zones assigned here. With nothing
    /// assigned, the method returns true without a dialog.
    /// </summary>
    protected virtual bool AskForUnAssignDeleteZones(DeviceModelViewBase deviceModelViewBase, int zonesCount, int zonesToReduce)
    {
        bool result = true;
        bool flag = false;
        List<ZoneControlUIModelView> list = new List<ZoneControlUIModelView>();
        for (int i = 0; i < zonesToReduce; i++)
        {
            if (deviceModelViewBase.ZoneControlUIModelViewCollection[zonesCount - i - 1].AssignedZone != null)
            {
                flag = true;
                // Collects the first associated zone control UI of each assigned zone; a null
                // entry is skipped.
                ZoneControlUIModelView zoneControlUIModelView = deviceModelViewBase.ZoneControlUIModelViewCollection[zonesCount - i - 1].AssignedZone.AssociatedZoneControlUIModelViewCollection[0];
                if (zoneControlUIModelView != null)
                {
                    list.Add(zoneControlUIModelView);
                }
            }
        }
        if (flag)
        {
            switch (base.MessageDialogService.ShowTriStateMessageBoxWithGrayButton(ViewModelBase.languageManager.GetString(I18NStringKey.UnAssignDeleteZonesMessageBoxText), ViewModelBase.languageManager.GetString(I18NStringKey.DeleteUnassignedText), ViewModelBase.languageManager.GetString(I18NStringKey.UnassignText), ViewModelBase.languageManager.GetString(I18NStringKey.DeleteText), ViewModelBase.languageManager.GetString(I18NStringKey.CancelBtn), CustomDialogIcons.Warning))
            {
                case TriStateDialogResult.Button1:
                    foreach (ZoneControlUIModelView item in list)
                    {
                        item.UnassignZone(deleteAssignedZone: true);
                    }
                    break;
                case TriStateDialogResult.Button3:
                    result = false;
                    break;
            }
        }
        return result;
    }

    /// <summary>
    /// Decides by the kind of the new model. GrafikEye filters only trigger the zone-reduction
    /// prompt. Keypad, Pico and Alisse models pass silently when no programming is lost, and
    /// otherwise ask the user. Other ModelInfo values are judged by DevicePropertiesChangeHandler.
    /// Anything else, and null, is allowed.
    /// </summary>
    private bool IsModelChangeAllowed(ModelInfo.ModelInfoObjectBase newModel)
    {
        bool result = true;
        if (newModel != null)
        {
            // Without a selected control-station device the change is treated as
            // All (all programming lost), so keypad-like models always ask the user.
            ProgrammingLostType programmingLostType = ProgrammingLostType.All;
            ModelInfo.GrafikEyeFilterInfo grafikEyeFilterInfo = newModel as ModelInfo.GrafikEyeFilterInfo;
            ModelInfo.ModelInfo modelInfo = newModel as ModelInfo.ModelInfo;
            if (selectedCSDModelView != null)
            {
                programmingLostType = selectedCSDModelView.IsProgrammingLost(newModel.Id);
            }
            if (grafikEyeFilterInfo != null)
            {
                int numberOfZones = NumberOfZones;
                // Example: with 6 current zones and a filter of 4, the user is asked about the
                // last 2 zones. With a filter of 6 or more, no prompt appears.
                if (numberOfZones != grafikEyeFilterInfo.NumberOfZones && numberOfZones > grafikEyeFilterInfo.NumberOfZones && !AskForUnAssignDeleteZones(((ControlStationModelView)SelectedDeviceModelView).DeviceModelViewCollection[0], numberOfZones, numberOfZones - grafikEyeFilterInfo.NumberOfZones))
                {
                    result = false;
                }
            }
            else if (newModel is ModelInfo.KeypadFilterInfo || IsModelForPicoFilterInfo(newModel) || (modelInfo != null && modelInfo.IsAlisseKeypad()))
            {
                // The helper chooses the message text from the lost-programming type; only
                // None (no programming lost) skips the dialog.
                result = programmingLostType == ProgrammingLostType.None || AskUserOnPropertyChange(DevicePropertiesHelper.GetStringKeyIfProgrammingRetained(isNumberOfZoneDecreased: false, programmingLostType), I18NStringKey.ChangeModelCaption);
            }
            else if (modelInfo != null)
            {
                result = DevicePropertiesChangeHandler.IsNewModelInfoChangeAllowed(SelectedCSDModelView, modelInfo);
            }
        }
        return result;
    }

    private void SelectedControlStationRFSensor_PropertyChanged(PropertyChangeEventArgs e)
    {
        // Reacts only to changes of AllButtonGroupCollection on a control station.
        if (e.Value.PropertyName == "AllButtonGroupCollection")
        {
            DomainObjectModelViewBase domainObjectModelViewBase = (ControlStationModelView)e.Sender;
            int num = DeviceGroupLocations.IndexOf(domainObjectModelViewBase);
            // Locations no longer in DeviceGroupLocations are ignored.
            if (num != -1)
            {
                // The model is read before the slot swap and written back after it.
                ModelInfo.ModelInfoObjectBase selectedModel = ((ControlStationModelView)domainObjectModelViewBase).DeviceModelViewCollection[0].PropertiesModelView.SelectedModel;
                // Writing null and then the same item replaces the entry in DeviceGroupLocations,
                // so observers of that collection receive a replacement for the same object.
                DeviceGroupLocations[num] = null;
                DeviceGroupLocations[num] = domainObjectModelViewBase;
                ((ControlStationModelView)DeviceGroupLocations[num]).DeviceModelViewCollection[0].PropertiesModelView.SelectedModel = selectedModel;
            }
        }
    }
}
