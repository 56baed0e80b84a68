/*
 * Exposes the selected device's options as bindable properties. Getters read through SelectedCSD,
 * SelectedSensor and SelectedModel. Sensor setters pass the new value to
 * DevicePropertiesChangeHandler and then raise notifications, mostly asynchronously at Render
 * priority. The SelectedDevice setter drives everything else: it moves the property-change
 * listener, refreshes the models, raises a family-specific set of notifications and re-queries
 * command states. Two handlers react to later model-view changes, one by refreshing the
 * apply-to-all commands and one by refreshing the sensor, engraving and backbox bindings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo.Enums;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public partial class PropertiesViewModel : ViewModelBase
    {
        #region Properties

        /// <summary>
        /// When the selected device has at least one available option, the first option is treated
        /// as the transformer and its details are looked up by model id. Otherwise the project-wide
        /// transformer type is used. The setter does nothing when there are no options, so the
        /// fallback value cannot be changed from here.
        /// </summary>
        public TransformerPlugModelDetail TransformerPlug
        {
            get
            {
                if (SelectedCSD.AvailableOptionModelViewCollection.Count > 0)
                {
                    // Only index 0 is read, so when several options exist the first one decides
                    // the transformer details.
                    return GetModelDetailsBasedOnModelId(SelectedCSD.AvailableOptionModelViewCollection[0].AvailableOptionalModelInfo.Id);
                }
                else
                {
                    return GetModelDetailsBasedOnTransformerType(ProjectModelView.GetInstance.TransformerPlug);
                }
            }
            set
            {
                // Comparing with the current details skips the write when a binding pushes back
                // the value it just read.
                if (SelectedCSD.AvailableOptionModelViewCollection.Count > 0 && GetModelDetailsBasedOnModelId(SelectedCSD.AvailableOptionModelViewCollection[0].AvailableOptionalModelInfo.Id) != value)
                {
                    // Both the device option and the project-wide setting are written, which keeps
                    // the getter's two branches in agreement.
                    SelectedCSD.AvailableOptionModelViewCollection[0].AvailableOptionalModelInfo = value.TransformerPlugModel;
                    ProjectModelView.GetInstance.TransformerPlug = value.TransformerType;
                }
            }
        }

        /// <summary>
        /// Uses the same count check as TransformerPlug, so this is true exactly when that getter
        /// takes its option branch.
        /// </summary>
        public bool IncludeTransformer
        {
            get
            {
                return SelectedCSD.AvailableOptionModelViewCollection.Count > 0;
            }
        }

        /// <summary>
        /// Built once from every enum value in declaration order and cached, so later reads return
        /// the same list instance.
        /// </summary>
        public IList<MotionSensitivityType> MotionSenstivityTypes
        {
            get
            {
                if (motionSenstivityTypes == null)
                {
                    motionSenstivityTypes = Enum.GetValues(typeof(MotionSensitivityType))
                    .OfType<MotionSensitivityType>()
                    .ToList();
                }
                return motionSenstivityTypes;
            }
        }

        /// <summary>
        /// Uses the same lazy, cached construction as MotionSenstivityTypes.
        /// </summary>
        public IList<DisplayComponentDisplayType> DisplayComponentDisplayTypes
        {
            get
            {
                if (displayComponentDisplayTypes == null)
                {
                    displayComponentDisplayTypes = Enum.GetValues(typeof(DisplayComponentDisplayType))
                    .OfType<DisplayComponentDisplayType>()
                    .ToList();
                }
                return displayComponentDisplayTypes;
            }
        }

        /// <summary>
        /// Only two backlight levels are offered, Dimmed first and then Off, not every value of the
        /// enum.
        /// </summary>
        public IList<LevelValuesForKeypadBacklightBrightness> NightlightComponentDisplayTypes
        {
            get
            {
                if (nightlightComponentDisplayTypes == null)
                {
                    nightlightComponentDisplayTypes = new List<LevelValuesForKeypadBacklightBrightness>();
                    nightlightComponentDisplayTypes.Add(LevelValuesForKeypadBacklightBrightness.Dimmed);
                    nightlightComponentDisplayTypes.Add(LevelValuesForKeypadBacklightBrightness.Off);
                }
                return nightlightComponentDisplayTypes;
            }
        }

        /// <summary>
        /// A fixed list of three options in display order, built on first read and then reused.
        /// </summary>
        public List<PreferenceEnumerations.PalladiomTStatAmbientLightOptions> PalladiomTStatAmbientLightOptions
        {
            get
            {
                if (palladiomTStatAmbientLightOptions == null)
                {
                    palladiomTStatAmbientLightOptions = new List<PreferenceEnumerations.PalladiomTStatAmbientLightOptions>();
                    palladiomTStatAmbientLightOptions.Add(PreferenceEnumerations.PalladiomTStatAmbientLightOptions.Bright);
                    palladiomTStatAmbientLightOptions.Add(PreferenceEnumerations.PalladiomTStatAmbientLightOptions.Dim);
                    palladiomTStatAmbientLightOptions.Add(PreferenceEnumerations.PalladiomTStatAmbientLightOptions.UseSceneAmbientLight);
                }
                return palladiomTStatAmbientLightOptions;
            }
        }
        /// <summary>
        /// Read from the global configuration on every access and never cached here.
        /// </summary>
        public ProductType ProductType { get { return GulliverConfiguration.Instance.ProductType; } }

        #region OccVac Sensor Properties

        public SensorFilterInfo SelectedOccVacModel
        {
            // The cast expects the sensor's selected model to be a SensorFilterInfo.
            get { return (SensorFilterInfo)SelectedSensor.PropertiesModelView.SelectedModel; }
            set
            {
                // The handler changes the model first; the notification is queued at Render
                // priority so the view re-reads it after that change.
                DevicePropertiesChangeHandler.UpdateOccVacSensorModelInfo(SensorProperty.ModelNumber, value, (SensorModelView)SelectedDevice);
                RaisePropertyChangedEventAsync("SelectedOccVacModel", DispatcherPriority.Render);
            }
        }

        public FamilyType SelectedSensorType
        {
            get { return SelectedSensor.PropertiesModelView.SensorType; }
            set
            {
                DevicePropertiesChangeHandler.UpdateOccVacSensorModelInfo(SensorProperty.SensorType, value, (SensorModelView)SelectedDevice);
                RaisePropertyChangedEventAsync("SelectedSensorType", DispatcherPriority.Render);
            }
        }

        public FamilyGroupType SelectedSensorSystemType
        {
            // Fetches the filter info again by the selected model's id instead of reading the
            // group from the model object itself.
            get { return SensorFilterInfo.Fetch(SelectedOccVacModel.Id).FamilyGroup; }
            set
            {
                DevicePropertiesChangeHandler.UpdateOccVacSensorModelInfo(SensorProperty.SystemType, value, (SensorModelView)SelectedDevice);
                RaisePropertyChangedEventAsync("SelectedSensorSystemType", DispatcherPriority.Render);
            }
        }

        public SensorMountingType SelectedMountType
        {
            get { return SelectedOccVacModel.ModelInfo.FirstSensorInfo.SensorMountingType; }
            set
            {
                DevicePropertiesChangeHandler.UpdateOccVacSensorModelInfo(SensorProperty.MountType, value, (SensorModelView)SelectedDevice);
                // The three bay flags and the mounting-text flag are raised as well, so their
                // bindings re-read after a mount change.
                RaisePropertyChangedEventAsync("SelectedMountType", DispatcherPriority.Render);
                RaisePropertyChangedEventAsync("IsIndoorHighBaySensor", DispatcherPriority.Render);
                RaisePropertyChangedEventAsync("IsOutdoorHighBaySensor", DispatcherPriority.Render);
                RaisePropertyChangedEventAsync("IsLowBaySensor", DispatcherPriority.Render);
                RaisePropertyChangedEventAsync("RequiresStaticMountingText", DispatcherPriority.Render);
            }
        }

        public object ModelAppearance
        {
            get { return SelectedOccVacModel.ModelInfo.ModelAppearance; }
        }

        /// <summary>
        /// In-wall sensors are looked up by the control station device's model id. Other sensors go
        /// through the occupancy/vacancy model. The setter sends the change to the matching update
        /// method, and the in-wall path also refreshes the whole in-wall group.
        /// </summary>
        public TechType SelectedTechType
        {
            get
            {
                return SelectedModel is InWallSensorFilterInfo ? 
                    InWallSensorFilterInfo.Fetch(SelectedCSD.ModelInfo.Id).TechType : 
                    SensorFilterInfo.Fetch(SelectedOccVacModel.Id).TechType;
            }
            set
            {
                if (SelectedModel is InWallSensorFilterInfo)
                {
                    DevicePropertiesChangeHandler.UpdateInWallSensorFilterInfo(SensorProperty.TechType, value, SelectedCSD);
                    RaisePropertyChangesForInWallSensors();
                }
                else
                {
                    DevicePropertiesChangeHandler.UpdateOccVacSensorModelInfo(SensorProperty.TechType, value, (SensorModelView)SelectedDevice);
                }
                RaisePropertyChangedEventAsync("SelectedTechType", DispatcherPriority.Render);
            }
        }

        public PoleType SelectedPoleType
        {
            // The cast means this is only valid while SelectedModel is an InWallSensorFilterInfo.
            get {return ((InWallSensorFilterInfo)SelectedModel).PoleType;}
            set
            {
                // Pole and sensor-type changes go through the in-wall update with SelectedCSD, not
                // through the occupancy/vacancy path used by SelectedDevice.
                DevicePropertiesChangeHandler.UpdateInWallSensorFilterInfo(SensorProperty.PoleType, value, SelectedCSD);
                RaisePropertyChangesForInWallSensors();
            }
        }

        public SensorTypes SelectedInWallSensorType
        {
            get { return ((InWallSensorFilterInfo)SelectedModel).SensorType; }
            set
            {
                DevicePropertiesChangeHandler.UpdateInWallSensorFilterInfo(SensorProperty.SensorType, value, SelectedCSD);
                RaisePropertyChangesForInWallSensors();
            }
        }

        public SensorLensAngleType SelectedSensorLensAngleType
        {
            get { return SensorFilterInfo.Fetch(SelectedOccVacModel.Id).SensorLensAngleType; }
            set
            {
                DevicePropertiesChangeHandler.UpdateOccVacSensorModelInfo(SensorProperty.SensorLensAngleType, value, (SensorModelView)SelectedDevice);
                RaisePropertyChangedEventAsync("SelectedSensorLensAngleType", DispatcherPriority.Render);
            }
        }

        public bool SelectedAuxiliaryRelay
        {
            get { return SelectedOccVacModel.ModelInfo.FirstSensorInfo.IsRelay; }
            set
            {
                DevicePropertiesChangeHandler.UpdateOccVacSensorModelInfo(SensorProperty.AuxiliaryRelay, value, (SensorModelView)SelectedDevice);
                RaisePropertyChangedEventAsync("SelectedAuxiliaryRelay", DispatcherPriority.Render);
            }
        }

        public int SelectedRange
        {
            // Reads MaxCoverageRange.Value, so the filter info is expected to carry a maximum
            // range.
            get { return SensorFilterInfo.Fetch(SelectedOccVacModel.Id).MaxCoverageRange.Value; }
            set
            {
                DevicePropertiesChangeHandler.UpdateOccVacSensorModelInfo(SensorProperty.Range, value, (SensorModelView)SelectedDevice);
                RaisePropertyChangedEventAsync("SelectedRange", DispatcherPriority.Render);
            }
        }

        public bool CoverageRangeDependsOnCeilingHeight
        {
            get
            {
                return SensorFilterInfo.Fetch(SelectedOccVacModel.Id).CoverageRangeDependsOnCeilingHeight;
            }
        }

        /// <summary>
        /// Returns the min and max range joined by the localized "to" text. For example, min 5 and
        /// max 12 give "5", then that text, then "12". Returns an empty string when no model is
        /// selected or when the range does not depend on ceiling height.
        /// </summary>
        public string CeilingBasedCoverageRange
        {
            get
            {
                if(SelectedOccVacModel != null)
                {
                    SensorFilterInfo sensorFilterInfoOfSelectedOccSensor = SensorFilterInfo.Fetch(SelectedOccVacModel.Id);
                    if(sensorFilterInfoOfSelectedOccSensor.CoverageRangeDependsOnCeilingHeight)
                    {
                        return (sensorFilterInfoOfSelectedOccSensor.MinCoverageRange.ToString() +
                                BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Text_QUANTUM_RESI_PKG_RESI_DEVICE_TO) +
                                sensorFilterInfoOfSelectedOccSensor.MaxCoverageRange.ToString());
                    }
                }
                return string.Empty;
            }
        }

        #endregion
        #region Backbox Type

        /// <summary>
        /// True when a backbox is among the device's added options. The setter ignores its value
        /// and only raises a notification, so bindings can force a re-read.
        /// </summary>
        public bool UseBackbox
        {
            get { return GetBackboxModelFromAddedOptions() != null; }
            set
            {
                RaisePropertyChangedEvent("UseBackbox");
            }
        }

        public bool IsAirTemperatureSensorIncluded
        {
            get
            {
                // Reads the first device in the control station's collection, not necessarily the
                // selected one, so every device in that station shows the same value.
                ControlStationDevice controlStationDevice =
                    ((ControlStationDevice) ControlStation.DeviceModelViewCollection[0].GetDevice());
                return controlStationDevice.IsAirTemperatureSensorIncludedInPalladiomThermostat;
            }
            // Same pattern as UseBackbox: the assigned value is discarded and only a refresh is
            // raised.
            set
            {
                RaisePropertyChangedEvent("IsAirTemperatureSensorIncluded");
            }
        }

        /// <summary>
        /// When a backbox is already added, the getter returns the filtered entry whose id matches
        /// it. First throws if no entry matches. Otherwise it returns the first available backbox
        /// model as the default.
        /// </summary>
        public AvailableOptionalModelInfo BackboxType
        {
            get
            {
                var backboxModelInfo = this.GetBackboxModelFromAddedOptions();
                if (backboxModelInfo != null)
                {
                    return this.SelectedCSD.AvailableOptionalModelInfoListFiltered.First(
                        val => val.AvailableOptionalModelInfoId == backboxModelInfo.AvailableOptionalModelInfo.Id);
                }
                else
                {
                    return this.GetBackboxModelsFromAvailableOptions()[0];
                }
            }
            set
            {
                var backboxModelInfo = this.GetBackboxModelFromAddedOptions();
                // The setter runs only when the selected device already has a backbox and the
                // chosen entry differs from it.
                if (backboxModelInfo != null &&
                    this.SelectedCSD.AvailableOptionalModelInfoListFiltered.First(
                        val => val.AvailableOptionalModelInfoId == backboxModelInfo.AvailableOptionalModelInfo.Id) != value)
                {
                    // The change is applied to every device in the control station that already
                    // has a backbox. Devices without one are left unchanged.
                    foreach (ControlStationDeviceModelView csdModelView in ControlStation.DeviceModelViewCollection)
                    {
                        var csdBackboxModelInfo = this.GetBackboxModelFromAddedOptions(csdModelView);
                        if (csdBackboxModelInfo != null)
                        {
                            // Model info is resolved again from the entry's id, so every device
                            // receives the controller's model info object.
                            csdBackboxModelInfo.AvailableOptionalModelInfo = ModelInfoController.GetController().GetModelInfo(value.AvailableOptionalModelInfoId);
                        }
                    }
                }
            }
        }

        public bool IsDeviceDoesntSupportDefaultBackBox
        {
            get
            {
                // False when nothing is selected. True only when the device's default optional
                // model type is NotApplicable.
                return SelectedCSD != null && SelectedCSD.ModelInfo.DefaultAvailableOptionalModelType == AvailableOptionalModelType.NotApplicable;
            }
        }
        #endregion

        public DomainObjectModelViewBase SelectedDevice
        {
            get
            {
                return selectedDevice;
            }
            set
            {
                // Set on every assignment, including when the same device is assigned again.
                raisePropertyChange = true;
                if (value != selectedDevice)
                {
                    // The listener is detached from the outgoing device before the swap, so that
                    // device's later changes no longer refresh this panel's commands.
                    if (SelectedCSD != null)
                    {
                        RemovePropertyChangeListener(SelectedCSD.PropertiesModelView,
                            PropertiesModelView_PropertyChanged);
                    }

                    selectedDevice = value;
                    UpdateModelsWithoutObsoleteCheck();                   
                }
                else if(value is ControlStationDeviceModelView && (value as ControlStationDeviceModelView).ControlStationDeviceInfo.DeviceFamilyType == DeviceFamily.DesignatedDeviceTypes)
                {
                    UpdateModelsWithoutObsoleteCheck();
                }
                RaisePropertyChangedEvent("ButtonKitStyle");
                RaisePropertyChangedEvent("CustomKeypadFamilyGroupType");
                RaisePropertyChangedEvent("ButtonKitStyles");
                RaisePropertyChangedEvent("SelectedDevice");
                RaisePropertyChangedEvent("TransformerPlug");
                RaisePropertyChangedEvent("IncludeTransformer");
                RaisePropertyChangedEvent("BackBoxDividerRequired");
                RaisePropertyChangedEvent("AutoSetIntensityValues");

                // Families that support a backbox type get the full backbox refresh. Some keypad
                // families refresh only UseBackbox, and two of them also refresh the backlight
                // colour. A Palladiom thermostat with no filter info gets the backbox refresh plus
                // offset and gain.
                FilterInfoBase filterInfo = SelectedModel as FilterInfoBase;
                if (filterInfo != null && IsFamilySupportBackboxType(filterInfo))
                {
                    RaiseBackboxProperties();
                }
                else if (filterInfo != null)
                {
                    switch (filterInfo.Family)
                    {
                        case FamilyType.FourCircuitNightlightKeypad:
                        case FamilyType.EightButtonControlStation:
                            RaisePropertyChangedEvent("UseBackbox");
                            RaisePropertyChangedEvent("SelectedBacklightColor");
                            break;
                        case FamilyType.EightCircuitNightlightKeypad:
                        case FamilyType.BH6SeriesControlStation:
                        case FamilyType.FourCircuitKeypad:
                        case FamilyType.EightCircuitKeypad:
                            RaisePropertyChangedEvent("UseBackbox");
                            break;
                    }
                }
                else if (SelectedCSD != null && SelectedCSD.IsPalladiomThermostat)
                {
                    RaiseBackboxProperties();
                    OnPropertyChanged("OffSet");
                    OnPropertyChanged("Gain");
                }

                // These refreshes run for every selection, whatever the family branch above did.
                RaisePropertyChangesForBacklightLevelUpdateForKeypad();
                RaisePropertyChangesForBacklightLevelUpdateAndSoundForGrafikT();
                RaisePropertyChangesForPalladiomThermostatComponents();
                ReevaluateSetAdvancedProperty(null);
                ReevaluateApplyToAllPalladiomThermostat();

                if (SelectedCSD != null)
                {
                    if (SelectedCSD.IsPalladiomKeypad)
                    {
                        OnPropertyChanged("IntensityContrast");
                    }
                    else if (SelectedCSD.IsGrafikTHybridKeypad)
                    {
                        // Removing before adding keeps repeated selections of the same hybrid
                        // keypad from stacking a second subscription. Duplicate subscriptions
                        // would fire the command refresh more than once per change.
                        RemovePropertyChangeListener(SelectedCSD.PropertiesModelView, PropertiesModelView_PropertyChanged);
                        AddPropertyChangeListener(SelectedCSD.PropertiesModelView, PropertiesModelView_PropertyChanged);

                        ReevaluateApplyToAllGrafikTHybrids();
                    }
                }

                // Command states are re-queried after the selection-dependent values above have
                // been refreshed.
                RaisePropertiesForCommands();
                RaisePropertyChangedEvent("SelectedModel");
                RaisePropertyChangedEvent("NumberOfZones");
                RaisePropertyChangedEvent("IsHybridKeypad");
                RaisePropertyChangedEvent("IsSunnataFanControl");
            }
        }

        /// <summary>
        /// False whenever the selection is not a control station device, including when nothing is
        /// selected.
        /// </summary>
        public bool IsHybridKeypad
        {
            get
            {
                var isHybridKeypad = false;
                var selectedDevice = this.SelectedDevice as ControlStationDeviceModelView;
                if (selectedDevice != null)
                {
                    isHybridKeypad = selectedDevice.ControlStationDeviceInfo.ControlStationDeviceType.IsHybridKeypad();
                }
                return isHybridKeypad;
            }
        }

        /// <summary>
        /// Same guard as IsHybridKeypad, so a non-control-station selection gives false.
        /// </summary>
        public bool IsSunnataFanControl
        {
            get
            {
                var isSunnataFanControl = false;
                var selectedDevice = this.SelectedDevice as ControlStationDeviceModelView;
                if (selectedDevice != null)
                {
                    isSunnataFanControl = selectedDevice.ControlStationDeviceInfo.ControlStationDeviceType.IsSunnataFanControl();
                }
                return isSunnataFanControl;
            }
        }

        /// <summary>
        /// Null when no control station device is selected. Otherwise the parent model view is cast
        /// to a control station.
        /// </summary>
        public ControlStationModelView ControlStation
        {
            get
            {
                if (SelectedCSD != null)
                {
                    return (ControlStationModelView)this.SelectedCSD.ParentModelView;    
                }
                return null;
            }
        }

        /// <summary>
        /// Makes the four advanced-property commands re-evaluate whether they can run for the
        /// current selection.
        /// </summary>
        private void RaisePropertiesForCommands()
        {
            ShowAdvancedThermostatPropertiesCommand.RaiseCanExecuteChanged();
            ShowAdvancedGrafikTHybridKeypadPropertiesCommand.RaiseCanExecuteChanged();
            ShowSensorPropertiesOfHWQSThermostatCommand.RaiseCanExecuteChanged();
            ShowAdvancedSensorPropertiesOfHWQSThermostatCommand.RaiseCanExecuteChanged();
        }



        #endregion

        #region Event Handlers

        /// <summary>
        /// Attached only for GrafikT hybrid keypads in the SelectedDevice setter. Each of the three
        /// rate or preset names refreshes its own apply-to-all command, and other property names
        /// are ignored.
        /// </summary>
        private void PropertiesModelView_PropertyChanged(PropertyChangeEventArgs e)
        {
            string propertyName = e.Value.PropertyName;

            switch (propertyName)
            {
                case "FadeOnRate":
                    ApplyToAllFadeOnGrafikTHybridsCommand.RaiseCanExecuteChanged();
                    break;
                case "FadeOffRate":
                    ApplyToAllFadeOffGrafikTHybridsCommand.RaiseCanExecuteChanged();
                    break;
                case "LockedPresetValue":
                    ApplyToAllLockedPresetGrafikTHybridsCommand.RaiseCanExecuteChanged();
                    break;
            }
        }

        /// <summary>
        /// A ModelInfo change refreshes SelectedModel and, for occupancy/vacancy sensors, every
        /// sensor binding synchronously, unlike the setters, which queue notifications. An
        /// engraving change refreshes button markings and, for backbox families, the backbox
        /// properties. The two checks are independent.
        /// </summary>
        private void SelectedModel_PropertyChanged(PropertyChangeEventArgs eventArgs)
        {
            if (eventArgs.Value.PropertyName == "ModelInfo")
            {
                this.RaisePropertyChangedEvent("SelectedModel");
                // The occupancy/vacancy group is skipped when no sensor is selected, so non-sensor
                // devices never touch those getters.
                if (this.SelectedSensor != null && this.SelectedSensor.IsOccVacSensor)
                {
                    RaisePropertyChangedEvent("SelectedOccVacModel");
                    RaisePropertyChangedEvent("SelectedSensorType");
                    RaisePropertyChangedEvent("SelectedSensorSystemType");
                    RaisePropertyChangedEvent("SelectedMountType");
                    RaisePropertyChangedEvent("SelectedTechType");
                    RaisePropertyChangedEvent("SelectedSensorLensAngleType");
                    RaisePropertyChangedEvent("SelectedAuxiliaryRelay");
                    RaisePropertyChangedEvent("SelectedRange");
                    RaisePropertyChangedEvent("CoverageRangeDependsOnCeilingHeight");
                    RaisePropertyChangedEvent("CeilingBasedCoverageRange");
                    RaisePropertyChangedEvent("IsIndoorHighBaySensor");
                    RaisePropertyChangedEvent("IsOutdoorHighBaySensor");
                    RaisePropertyChangedEvent("IsLowBaySensor");
                    RaisePropertyChangedEvent("RequiresStaticMountingText");
                }
            }
            if (eventArgs.Value.PropertyName == "SelectedEngravingType")
            {
                RaisePropertyChangedEvent("ButtonMarkings");
                RaisePropertyChangedEvent("SelectedModel");
                // Uses the same family test as the SelectedDevice setter, so engraving changes
                // refresh backbox bindings only for families that show them.
                FilterInfoBase filterInfo = SelectedModel as FilterInfoBase;
                if (filterInfo != null && IsFamilySupportBackboxType(filterInfo))
                {
                    RaiseBackboxProperties();
                }
            }
        }

        #endregion
    }
}
