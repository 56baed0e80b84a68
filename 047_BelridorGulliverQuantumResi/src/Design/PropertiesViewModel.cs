/*
 * Drives the wall-control properties panel by pairing each command with a private execute method
 * and, where given, a can-execute check, and by wiring selection and UI-communication events to
 * handlers. A selection event sets SelectedDevice, and most checks and refresh handlers then read
 * SelectedDevice or SelectedCSD to decide what is enabled or re-notified. The flags that show or
 * hide the advanced thermostat, HWQS sensor and GrafikT Hybrid panels live on the ProjectModelView
 * singleton, so every view bound to them shares one state. The fan-speed mapping lists offer, for
 * each speed, the next higher speed, the speed itself and the next lower one. Both configuration
 * overrides call their base version before adding their own commands or subscriptions.
 */
using static Belridor.Gulliver.DomainObjects.Preferences.PreferenceEnumerations;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Unity;
using Belridor.Gulliver.InfoObjects.ReferenceInfo.Enums;
using System.Linq;
using Belridor.Gulliver.TemplateProjectFramework;
using System.Collections.Concurrent;
using PalladiomTStatAmbientLightOptions = Belridor.Gulliver.DomainObjects.Preferences.PreferenceEnumerations.PalladiomTStatAmbientLightOptions;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public partial class PropertiesViewModel : ViewModelBase
    {
        #region Members

        /// <summary>
        /// Returns Low Fan Speed Low Medium High Mappings
        /// </summary>
        public List<InlineFanControllerSpeed> LowFanSpeedsPossibleMappings
        {
            get
            {
                // A new list is built on every read, so a caller that edits it never changes what
                // another binding sees. The entries run from one step above Low, to Low itself, to
                // one step below it (Off).
                return new List<InlineFanControllerSpeed>()
                {
                    InlineFanControllerSpeed.Medium,
                    InlineFanControllerSpeed.Low,
                    InlineFanControllerSpeed.Off
                };
            }
        }

        /// <summary>
        /// Returns Medium Fan Speed Low Medium High Mappings
        /// </summary>
        public List<InlineFanControllerSpeed> MediumFanSpeedsPossibleMappings
        {
            get
            {
                // Same pattern as the Low list, moved up one step: MediumHigh above, Medium
                // itself, Low below.
                return new List<InlineFanControllerSpeed>()
                {
                    InlineFanControllerSpeed.MediumHigh,
                    InlineFanControllerSpeed.Medium,
                    InlineFanControllerSpeed.Low
                };
            }
        }

        /// <summary>
        /// Returns Medium High Fan Speed Low Medium High Mappings
        /// </summary>
        public List<InlineFanControllerSpeed> MediumHighFanSpeedsPossibleMappings
        {
            get
            {
                // Same pattern one step higher again: High above, MediumHigh itself, Medium below.
                return new List<InlineFanControllerSpeed>()
                {
                    InlineFanControllerSpeed.High,
                    InlineFanControllerSpeed.MediumHigh,
                    InlineFanControllerSpeed.Medium
                };
            }
        }

        /// <summary>
        /// Returns High Fan Speed Low Medium High Mappings
        /// </summary>
        public List<InlineFanControllerSpeed> HighFanSpeedsPossibleMappings
        {
            get
            {
                // Top of the pattern: Full above, High itself, MediumHigh below, so Full appears
                // only in this list and Off only in the Low list.
                return new List<InlineFanControllerSpeed>()
                {
                    InlineFanControllerSpeed.Full,
                    InlineFanControllerSpeed.High,
                    InlineFanControllerSpeed.MediumHigh
                };
            }
        }

        #region Commands
        /// <summary>
        /// Instance of command used to add or remove backbox.
        /// </summary>
        public ICommand AddRemoveBackboxCommand { get; private set; }

        /// <summary>
        /// Instance of command used to apply properties to all See Touches.
        /// </summary>
        public ICommand ApplyToAllSeeTouchesCommand { get; private set; }

        /// <summary>
        /// Instance of command used to filter ItemSource based on SelectedItem.
        /// </summary>
        public ICommand FilterItemSourceCommand { get; private set; }

        /// <summary>
        /// Command instance to include or exclude the transformer 
        /// for QRIN barrier island display components.
        /// </summary>
        public ICommand IncludeExcludeTransformerCommand { get; private set; }

        /// <summary>
        /// Instance of command to set property on all keypads.
        /// </summary>
        public ICommand ApplyBacklightLevelToAllKeypadCommand { get; private set; }

        /// <summary>
        /// Instance of command to set ring intensity properties on all Alisse keypads.
        /// </summary>
        public ICommand ApplyRingIntensityPropertiesToAlisseKeypadCommand { get; private set; }

        /// <summary>
        /// Instance of command to set intensity properties on all Darter keypads.
        /// </summary>
        public ICommand ApplyIntensityPropertiesToDarterKeypadCommand { get; private set; }

        /// <summary>
        /// Instance of command to set Intensity properties on all Vierti keypads.
        /// </summary>
        public ICommand ApplyIntensityPropertiesToViertiKeypadCommand { get; private set; }

        /// <summary>
        /// Instance of command to set Intensity properties on all Darter Switch.
        /// </summary>
        public ICommand ApplyIntensityPropertiesToDarterSwitchCommand { get; private set; }

        /// <summary>
        /// Instance of command to set Intensity properties on all Darter Dimmer.
        /// </summary>
        public ICommand ApplyIntensityPropertiesToDarterDimmerCommand { get; private set; }

        /// <summary>
        /// Instance of command to set Intensity properties on all Sunnata fan controls.
        /// </summary>
        public ICommand ApplyIntensityPropertiesToSunnataFanControlCommand { get; private set; }

        /// <summary>
        /// Instance of command to set intensity level values on all palladiom keypads.
        /// </summary>
        public ICommand ApplyIntensityPropertiesToAllPalladiomKeypadCommand { get; private set; }

        /// <summary>
        /// Instance of command to set intensity level on all Grafik T Hybrid keypads.
        /// </summary>
        public ICommand ApplyIntensityPropertiesToAllGrafikTHybridKeypadCommand { get; private set; }

        /// <summary>
        /// Instance of command to set property on all GrafikT & GrafikTHex CSD.
        /// </summary>
        public ICommand ApplyBacklightLevelToAllGrafikTDevicesCommand { get; private set; }

        /// <summary>
        /// Instance of command to set property on all GrafikT & GrafikTHex CSD.
        /// </summary>
        public ICommand ApplySoundToAllGrafikTDevicesCommand { get; private set; }

        /// <summary>
        /// Instance of command to set sound on all Grafik T Hybrid keypads.
        /// </summary>
        public ICommand ApplySoundToAllGrafikTHybridKeypadsCommand { get; private set; }


        /// <summary>
        /// Instance of command to Add And Assign Air Temperature Sensor.
        /// </summary>
        public ICommand AddAndAssignAirTemperatureSensorCommand { get; private set; }

        /// <summary>
        /// Configures the commands.
        /// </summary>
        protected override void ConfigureCommands()
        {
            // The command properties in this class have private setters and are assigned only in
            // this method, so each one is created exactly once per configuration.
            base.ConfigureCommands();

            // Commands built from one method get no can-execute predicate here; those with a
            // second method are enabled or disabled by that predicate.
            AddRemoveBackboxCommand = new DelegateCommand<object>(AddRemoveBackbox);
            ApplyToAllSeeTouchesCommand = new DelegateCommand<object>(ApplyToAllSeeTouches);
            // This command is typed on TransformerPlugModelDetail, so the view must pass that type
            // as the command parameter.
            IncludeExcludeTransformerCommand = new DelegateCommand<TransformerPlugModelDetail>(IncludeOrExcludeTranformerForInternationalDevice);
            ApplyBacklightLevelToAllKeypadCommand = new DelegateCommand<object>(ApplyBacklightLevelToAllKeypad);
            ApplyBacklightLevelToAllGrafikTDevicesCommand = new DelegateCommand<object>(ApplyBacklightLevelToAllGrafikTDevices);
            ApplyIntensityPropertiesToAllPalladiomKeypadCommand = new DelegateCommand<object>(ApplyIntensityPropertiesToAllPalladiomKeypad, CanApplyIntensityValuesToAllPalladiomDevice);
            ApplyIntensityPropertiesToAllGrafikTHybridKeypadCommand = new DelegateCommand<object>(ApplyIntensityPropertiesToAllGrafikTHybridKeypad, CanApplyIntensityValuesToAllGrafikTHybridKeypads);
            ApplySoundToAllGrafikTDevicesCommand = new DelegateCommand<object>(ApplySoundToAllGrafikTDevices);
            ApplySoundToAllGrafikTHybridKeypadsCommand = new DelegateCommand<object>(ApplySoundToAllGrafikTHybridKeypads, CanApplySoundToGrafikTHybridKeypads);
            ApplyToAllDimmersCommand = new DelegateCommand<object>(ApplyToAllDimmers, CanApplyToAllDimmers);
            ApplyToAllFadeOffGrafikTHybridsCommand = new DelegateCommand<object>(ApplyToAllFadeOffGrafikTHybrids, CanApplyToAllFadeOffGrafikTHybrids);
            ApplyToAllFadeOnGrafikTHybridsCommand = new DelegateCommand<object>(ApplyToAllFadeOnGrafikTHybrids, CanApplyToAllFadeOnGrafikTHybrids);
            ApplyToAllLockedPresetGrafikTHybridsCommand = new DelegateCommand<object>(ApplyToAllLockedPresetGrafikTHybrids, CanApplyToAllLockedPresetGrafikTHybrids);
            ApplyToAllPalladiomThermostatCommand = new DelegateCommand<object>(ApplyToAllPalladiomThermostat, CanApplyToAllPalladiomThermostat);
            // ReevaluateApplyToAllDimmersCommand is bound to ReevaluateSetAdvancedProperty and has
            // no can-execute predicate.
            ReevaluateApplyToAllDimmersCommand = new DelegateCommand<object>(ReevaluateSetAdvancedProperty);
            AddAndAssignAirTemperatureSensorCommand = new DelegateCommand<object>(AddAndAssignAirTemperatureSensor);
            // No execute method is supplied. This command matters only for its checks:
            // CanAddDevice tries a candidate model, and CanAddDeviceViolation receives the
            // candidate together with an exception and may drop it from
            // gangableModelListForDemoMode.
            FilterItemSourceCommand = new DelegateCommand<object>(null, CanAddDevice, CanAddDeviceViolation);
            // Enabled only when SelectedDevice is a MyRoom Palladiom thermostat.
            ShowAdvancedThermostatPropertiesCommand = new DelegateCommand<object>(ShowAdvancedThermostatProperties, CanEnableAdvanceThermostartProperties);
            ShowAdvancedGrafikTHybridKeypadPropertiesCommand = new DelegateCommand<object>(ShowAdvancedGrafikTHybridKeypadProperties, CanShowAdvancedGrafikTHybridKeypadProperties);
            // The sensor and advanced-sensor commands share one predicate, so both are enabled
            // only while the selected station is an HWQS Palladiom thermostat.
            ShowSensorPropertiesOfHWQSThermostatCommand = new DelegateCommand<object>(ShowSensorPropertiesOfHWQSThermostat, CanEnableSensorPropertiesOfHWQSThermostat);
            ShowAdvancedSensorPropertiesOfHWQSThermostatCommand = new DelegateCommand<object>(ShowAdvancedSensorPropertiesOfHWQSThermostat, CanEnableSensorPropertiesOfHWQSThermostat);
            // Each per-family intensity command has its own predicate, so the button for one
            // keypad, dimmer, switch or fan family can be enabled while the others are not.
            ApplyRingIntensityPropertiesToAlisseKeypadCommand = new DelegateCommand<object>(ApplyRingIntensityPropertiesToAlisseKeypad, CanApplyRingIntensityValuesToAlisseKeypads);
            ApplyIntensityPropertiesToDarterKeypadCommand = new DelegateCommand<object>(ApplyIntensityPropertiesToDarterKeypad, CanApplyIntensityValuesToDarterKeypads);
            ApplyIntensityPropertiesToViertiKeypadCommand = new DelegateCommand<object>(ApplyIntensityPropertiesToViertiKeypad, CanApplyIntensityValuesToViertiKeypads);
            ApplyIntensityPropertiesToDarterDimmerCommand = new DelegateCommand<object>(ApplyIntensityPropertiesToDarterDimmer, CanApplyIntensityValuesToDarterDimmers);
            ApplyIntensityPropertiesToDarterSwitchCommand = new DelegateCommand<object>(ApplyIntensityPropertiesToDarterSwitch, CanApplyIntensityValuesToDarterSwitches);
            ApplyIntensityPropertiesToSunnataFanControlCommand = new DelegateCommand<object>(ApplyIntensityPropertiesToSunnataFanControl, CanApplyIntensityValuesToSunnataFanControl);
        }

        /// <summary>
        /// To check to add the device has pre-validation error.
        /// </summary>
        private bool CanAddDevice(object modelInfo)
        {
            // Tests the candidate by really adding it: a new device group for the selected
            // station's model is created in that station's area, and a device of the candidate's
            // model is added to it. Any exception propagates, so a true result means no rule
            // rejected the addition. This needs a non-null SelectedCSD and a FilterInfoBase
            // argument, because otherwise the as-cast yields null and a NullReferenceException
            // follows.
            SelectedCSD.AreaModelView.AddNewDeviceGroup(SelectedCSD.ModelInfo).AddNewDevice((modelInfo as FilterInfoBase).ModelInfo);
            return true;
        }

        /// <summary>
        /// To remove the device which has pre-validation error.
        /// </summary>
        private bool CanAddDeviceViolation(object modelInfo, Exception e)
        {
            // A pre-validation error rejects the candidate unless its code is
            // SupportedByDiagramDevice. The pattern match also filters out null and every other
            // exception type.
            if (e is PreValidationException preValidationException && preValidationException.BusinessRulesErrorCodeEnum != BusinessRulesErrorCodeEnum.SupportedByDiagramDevice)
            {
                // The rejected candidate is dropped from gangableModelListForDemoMode, so it is no
                // longer among the gangable models kept for demo mode.
                gangableModelListForDemoMode.Remove(modelInfo as FilterInfoBase);
                return false;
            }
            // Any other exception type, and a pre-validation error whose code is
            // SupportedByDiagramDevice, count as allowed, and the candidate stays in the list.
            return true;
        }
        /// <summary>
        /// Instance of command used to apply properties to all Grafik T Hybrids with Fade Off.
        /// </summary>
        public ICommand ApplyToAllFadeOffGrafikTHybridsCommand { get; private set; }

        /// <summary>
        /// Instance of command used to apply properties to all Grafik T Hybrids with Fade On.
        /// </summary>
        public ICommand ApplyToAllFadeOnGrafikTHybridsCommand { get; private set; }

        /// <summary>
        /// Instance of command used to apply properties to all Grafik T Hybrids with Locked Preset.
        /// </summary>
        public ICommand ApplyToAllLockedPresetGrafikTHybridsCommand { get; private set; }

        /// <summary>
        /// Instance of command used to apply properties to all Dimmers.
        /// </summary>
        public ICommand ApplyToAllDimmersCommand { get; private set; }

        /// <summary>
        /// Instance of command to set property on all Palladium thermostats.
        /// </summary>
        public ICommand ApplyToAllPalladiomThermostatCommand { get; private set; }

        /// <summary>
        /// Instance of command used to re-evaluate apply to all for fan or dimmer.
        /// </summary>
        public ICommand ReevaluateApplyToAllDimmersCommand { get; private set; }

        /// <summary>
        /// To highlight the stack panel to show advanced thermostat properties.
        /// </summary>
        private void ShowAdvancedThermostatProperties(object parameters)
        {
            // Toggles the flag on the project-wide singleton, so invoking the command twice
            // restores the previous visibility, and every view bound to the flag changes together.
            ProjectModelView.GetInstance.ShowAdvancedThermostatProperties = !ProjectModelView.GetInstance.ShowAdvancedThermostatProperties;
        }

        /// <summary>
        /// Enable or Disble To highlight the stack panel to show advanced thermostat properties.
        /// </summary>
        private bool CanEnableAdvanceThermostartProperties(object parameters)
        {
            // This check reads SelectedDevice rather than SelectedCSD. The type test runs first,
            // so the cast cannot fail, and a null selection or a selected sensor returns false.
            return SelectedDevice is ControlStationDeviceModelView && ((ControlStationDeviceModelView)SelectedDevice).IsMyRoomPalladiomThermostat;
        }

        /// <summary>
        /// To show the sensor properties of HWQS of HWQS Palladium thermostat.
        /// </summary>
        private void ShowSensorPropertiesOfHWQSThermostat(object parameters)
        {
            // Toggles the HWQS sensor panel on the shared singleton, independently of the
            // advanced-sensor flag.
            ProjectModelView.GetInstance.ShowSensorPropertiesOfHWQSThermostat = !ProjectModelView.GetInstance.ShowSensorPropertiesOfHWQSThermostat;
            // Resets the tab index on every toggle, so the panel always shows its first tab when
            // it appears.
            SelectedTabIndexForHWQSThermostat = 0;
        }

        /// <summary>
        /// To show The Advanced Sensor Properties of HWQS of HWQS Palladium thermostat.
        /// </summary>
        private void ShowAdvancedSensorPropertiesOfHWQSThermostat(object parameters)
        {
            // A separate flag from the basic sensor panel; toggling it leaves the tab index
            // untouched.
            ProjectModelView.GetInstance.ShowAdvancedSensorPropertiesOfHWQSThermostat = !ProjectModelView.GetInstance.ShowAdvancedSensorPropertiesOfHWQSThermostat;
        }

        /// <summary>
        /// Enables to The Advanced Sensor Properties of HWQS of HWQS Palladium thermostat.
        /// </summary>
        private bool CanEnableSensorPropertiesOfHWQSThermostat(object parameters)
        {
            // A null selection returns false before the property is read, so the command is
            // disabled when no control station is selected.
            return SelectedCSD != null && SelectedCSD.IsHWQSPalladiomThermostat;
        }

        /// <summary>
        /// Highlight the Advanced  Palladium Thermostat To highlight the  Advanced GrafikT Hybrid Keypad.
        /// </summary>
        private void ShowAdvancedGrafikTHybridKeypadProperties(object parameters)
        {
            // Toggles the flag on the shared singleton, so invoking the command twice restores the
            // previous visibility.
            ProjectModelView.GetInstance.ShowAdvancedGrafikTHybridKeypadProperties = !ProjectModelView.GetInstance.ShowAdvancedGrafikTHybridKeypadProperties;
        }

        /// <summary>
        /// To enable Advanced Palladium Thermostat To highlight the  Advanced GrafikT Hybrid Keypad enabled.
        /// </summary>
        private bool CanShowAdvancedGrafikTHybridKeypadProperties(object parameters)
        {
            // False when no control station is selected or when the selected station is not a
            // GrafikT Hybrid keypad.
            return SelectedCSD != null && SelectedCSD.IsGrafikTHybridKeypad;
        }

        /// <summary>
        /// Instance of command to highlight the stack panel to show advanced thermostat properties.
        /// </summary>
        public ICommand ShowAdvancedThermostatPropertiesCommand { get; private set; }

        /// <summary>
        /// Instance of command to show the sensor properties of HWQS of HWQS Palladium thermostat.
        /// </summary>
        public ICommand ShowSensorPropertiesOfHWQSThermostatCommand { get; private set; }

        /// <summary>
        /// Instance of command to show The Advanced Sensor Properties of HWQS of HWQS Palladium thermostat.
        /// </summary>
        public ICommand ShowAdvancedSensorPropertiesOfHWQSThermostatCommand { get; private set; }

        /// <summary>
        /// Instance of command to highlight the stack panel to show advanced GrafikT Hybrid Keypad properties.
        /// </summary>
        public ICommand ShowAdvancedGrafikTHybridKeypadPropertiesCommand { get; private set; }

        #endregion

        /// <summary>
        /// Backing field for SelectedDevice, written through the property from OnDeviceSelected.
        /// </summary>
        private DomainObjectModelViewBase selectedDevice;

        private bool raisePropertyChange;

        private IList<SeeTempModeLedIntensityType>
            seeTempModeLedIntensityTypes;

        private IList<TemperatureLedIntensityType>
            temperatureLedIntensityTypes;

        private IList<FamilyGroupType>
            customFamilyGroupTypes;

        private AvailableOptionalModelInfo oldAvailableOptionalModelInfo;

        private bool isBacklightColorChanged;

        private const int WarningMessageOnChangingGlassFaceplate = 22783;

        private PalladiomBacklightIntensity palladiomBacklightLevel;

        private PalladiomAmbientLightLevel palladiomAmbientLightLevel;

        private PalladiomIntlAmbientLightLevel palladiomIntlAmbientLightLevel;

        private PalladiomStatusIntensity palladiomStatusIntensity;

        private RingActiveIntensityLevel activeRingIntensity;

        private RingInactiveIntensityLevel inactiveRingIntensity;

        /// <summary>
        /// Defines the motion sensitivity types list.
        /// </summary>
        private List<Belridor.Gulliver.DomainObjects.MotionSensitivityType>
        motionSenstivityTypes;

        private List<Belridor.Gulliver.InfoObjects.ReferenceInfo.Enums.DisplayComponentDisplayType>
        displayComponentDisplayTypes;

        private List<LevelValuesForKeypadBacklightBrightness>
        nightlightComponentDisplayTypes;

        private List<PalladiomTStatAmbientLightOptions>
        palladiomTStatAmbientLightOptions;

        /// <summary>
        /// Tab index for the HWQS thermostat sensor panel; ShowSensorPropertiesOfHWQSThermostat
        /// resets it to 0 on each toggle.
        /// </summary>
        private int selectedTabIndexForHWQSThermostat;

        #endregion

        #region Event Subscriptions
        /// <summary>
        /// Configures the event subscriptions.
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            // Base subscriptions are set up before the panel-specific ones below.
            base.ConfigureEventSubscriptions();

            // The filter accepts only events raised in the same UIContext instance as this view
            // model and carrying a control station or sensor, so selections in other contexts or
            // of other object types leave SelectedDevice unchanged. The filter casts args to
            // UIEventArgs<object>, so it expects that payload type.
            SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(OnDeviceSelected,
                args => ReferenceEquals(((UIEventArgs<object>)args).UIContext, UIContext)
                     && (((UIEventArgs<object>)args).Data is ControlStationDeviceModelView || ((UIEventArgs<object>)args).Data is SensorBaseModelView));

            // Opening and closing the device location popup both route to handlers that call
            // UpdateModelsWithoutObsoleteCheck, so the models are refreshed on both sides of the
            // popup.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnPopupClosed, QuantumResiUICommunicationType.DeviceLocationPropertiesPopupClosed);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnPopupOpening, QuantumResiUICommunicationType.DeviceLocationPropertiesPopupOpening);

            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnSelectedFaceplateStyle, QuantumResiUICommunicationType.FaceplateStyleChanged);
            // The backlight and sound preference events reach handlers that act only while
            // SelectedCSD is set; the backlight handlers also need a button that supports
            // backlight level changes.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(RefreshEnableApplyBacklightLevelToAllKeypads, QuantumResiUICommunicationType.DeviceBackLightIntensityPreferenceChanged);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(RefreshEnableApplyBacklightLevelAndSoundToAllGrafikTDevice, QuantumResiUICommunicationType.DeviceBackLightIntensityAndSoundPreferenceChanged);
            // Unlike the other refresh handlers, this one does not read SelectedCSD, so it still
            // runs after a deletion when nothing is selected.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(RefreshApplyToAllButtonStatus, QuantumResiUICommunicationType.ControlStationDeleted);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(RefreshEnableApplyBacklightLevelToPalladiomDevices, QuantumResiUICommunicationType.PalladiomBacklightIntensityPreferenceChanged);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(RefreshEnableApplyStatusOnIntensityForPalladiomDevices, QuantumResiUICommunicationType.PalladiomStatusIntensityPreferenceChanged);
        }

        /// <summary>
        /// Called when [device selected].
        /// </summary>
        /// <param name="args">The <see cref="Belridor.Gulliver.UIFramework.WpfCore.Events.UIEventArgs"/> instance containing the event data.</param>
        private void OnDeviceSelected(UIEventArgs args)
        {
            // The subscription filter has already limited Data to a control station or a sensor.
            // The as-cast leaves SelectedDevice null for any Data that is not a
            // DomainObjectModelViewBase.
            SelectedDevice = ((UIEventArgs<object>)args).Data as DomainObjectModelViewBase;
        }

        /// <summary>
        /// Called when a faceplate style is selected.
        /// </summary>
        private void OnSelectedFaceplateStyle(UIEventArgs args)
        {
            // SelectedModel and CanChangeButtonKitStyle are notified before SelectedModel is
            // reassigned, and BackboxType and NumberOfButtons afterwards, so bindings for all four
            // re-read their values after a faceplate style change.
            RaisePropertyChangedEvent("SelectedModel");
            RaisePropertyChangedEvent("CanChangeButtonKitStyle");
            // A KeySwitch station gets its filter info from KeySwitchFilterInfo and every other
            // type from KeypadFilterInfo, both looked up by the station's model Id. SelectedCSD
            // must be non-null here, because nothing guards it.
            SelectedModel = SelectedCSD.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.KeySwitch ? KeySwitchFilterInfo.Fetch(SelectedCSD.ModelInfo.Id) : KeypadFilterInfo.Fetch(SelectedCSD.ModelInfo.Id);
            RaisePropertyChangedEvent("BackboxType");
            RaisePropertyChangedEvent("NumberOfButtons");
        }

        /// <summary>
        /// Method to pop-up closed event.
        /// Update the values if its changed during popup is open and closed.
        /// </summary>
        private void OnPopupClosed(UIEventArgs args)
        {
            // Shares its refresh with OnPopupOpening, so changes made while the popup was open
            // appear once it closes.
            UpdateModelsWithoutObsoleteCheck();
        }

        /// <summary>
        /// Method to pop-up opend event.
        /// Update the values if its changed during popup is opening.
        /// </summary>
        private void OnPopupOpening(UIEventArgs args)
        {
            // The same refresh before the popup shows, so it opens on current values.
            UpdateModelsWithoutObsoleteCheck();
        }

        /// <summary>
        /// Refreshes the EnableApplyBacklightLevelToAllKeypads status.
        /// </summary>
        /// <param name="args"></param>
        private void RefreshEnableApplyBacklightLevelToAllKeypads(UIEventArgs args)
        {
            // Skipped when nothing is selected or when the selected station has no keypad button
            // that supports a backlight level change.
            if (SelectedCSD != null && SelectedCSD.FirstKeypadButtonWithBacklightLevelChangeSupport != null)
            {
                RaisePropertyChangesForBacklightLevelUpdateForKeypad();
            }
        }

        /// <summary>
        /// Refreshes the EnableApplyBacklightLevelToAllPalladiomDevices status.
        /// </summary>
        /// <param name="args"></param>
        private void RefreshEnableApplyBacklightLevelToPalladiomDevices(UIEventArgs args)
        {
            // Uses the same guard as the keypad refresh before raising the Palladiom backlight
            // notifications.
            if (SelectedCSD != null && SelectedCSD.FirstKeypadButtonWithBacklightLevelChangeSupport != null)
            {
                RaisePropertyChangesForBacklightLevelUpdateForPalladiom();
            }
        }

        /// <summary>
        /// Refreshes the statusIntensity.
        /// </summary>
        /// <param name="args"></param>
        private void RefreshEnableApplyStatusOnIntensityForPalladiomDevices(UIEventArgs args)
        {
            // The status-intensity refresh checks only that a station is selected; it does not
            // need a backlight-capable button.
            if (SelectedCSD != null)
            {
                RaisePropertyChangesForStatusIntensityUpdateForPalladiom();
            }
        }

        /// <summary>
        /// Refreshes the EnableApplyBacklightLevelToAllKeypads status.
        /// </summary>
        /// <param name="args"></param>
        private void RefreshEnableApplyBacklightLevelAndSoundToAllGrafikTDevice(UIEventArgs args)
        {
            // Uses the same guard as the keypad backlight refresh before raising the GrafikT
            // backlight and sound notifications.
            if (SelectedCSD != null && SelectedCSD.FirstKeypadButtonWithBacklightLevelChangeSupport != null)
            {
                RaisePropertyChangesForBacklightLevelUpdateAndSoundForGrafikT();
            }
        }

        /// <summary>
        /// Refresh the "Apply to All" buttons for Dimmer/Inline Fan when a non-device object is highlighted
        /// </summary>
        /// <param name="args"></param>
        private void RefreshApplyToAllButtonStatus(UIEventArgs args)
        {
            // The keypad backlight apply-to-all state is re-notified first, for whatever is
            // currently bound.
            RaisePropertyChangedEvent("EnableApplyBacklightLevelToAllKeypads");
            // Scans the project's device collection and takes only the first control station that
            // is a fan speed controller; later fans are not updated by this handler.
            ControlStationDeviceModelView cloestFan = ProjectModelView.GetInstance.DomainModelView.AllDeviceModelViewCollection.FirstOrDefault(deviceModelView => deviceModelView is ControlStationDeviceModelView && deviceModelView.IsFanSpeedController) as ControlStationDeviceModelView;
            if (cloestFan != null)
            {
                // The fan's own properties view model recomputes its inline-fan apply-to-all
                // state, so the refresh happens on that device's panel and not on this one.
                cloestFan.PropertiesModelView.UpdateApplyToAll(ApplyToAllEnum.InlineFan);
            }

            // The same first-match search for a QResi dimmer or 0-10 PowerPak, which is refreshed
            // with the Dimmer option. If a project has no fan or no dimmer, that step is skipped.
            ControlStationDeviceModelView cloestDimmer = ProjectModelView.GetInstance.DomainModelView.AllDeviceModelViewCollection.FirstOrDefault(deviceModelView => deviceModelView is ControlStationDeviceModelView && deviceModelView.IsQResiDimmerOrZeroToTenPowerPak) as ControlStationDeviceModelView;
            if (cloestDimmer != null)
            {
                cloestDimmer.PropertiesModelView.UpdateApplyToAll(ApplyToAllEnum.Dimmer);
            }
        }
        #endregion
    }
}
