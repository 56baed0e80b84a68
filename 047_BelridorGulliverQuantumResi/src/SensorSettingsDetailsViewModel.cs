/*
 * Edits the occupancy-sensor settings of one selected fixture device. Selection arrives through an
 * ObjectSelectedEvent in the EditSensorSettings context, which stores the device and its ancestor
 * Area. Every property and command afterwards reads those two fields, so they assume a selection
 * has happened. Effective settings resolve from the device first, then the area, then the project.
 * Editing the timeout or sensitivity first copies the inherited settings onto the device, so the
 * change stays local to it. The commands push the device's settings up to its area or the project,
 * reset the device to its parent, or toggle its in-fixture sensor mode. Each command then
 * refreshes the level messages and the reset flag.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ReferenceInfo.Enums;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using System;
using Belridor.Gulliver.FeatureFlagServiceProvider;

namespace Belridor.Gulliver.QuantumResi
{
    /// <summary>
    /// The SensorSettingsDetailsViewModel handles Sensor changes from the SensorSettingsView
    /// </summary>
    public class SensorSettingsDetailsViewModel : ViewModelBase
    {
        /// <summary>
        /// The fixture being edited, set only by OnSensorSettingsSelected.
        /// </summary>
        private EnclosureDevice enclosureDevice;
        /// <summary>
        /// The device's ancestor Area, resolved at selection. Members read it without null checks,
        /// so the selected device is expected to have an Area ancestor.
        /// </summary>
        private Area area;
        /// <summary>
        /// Option lists for the combo boxes, each built on first read and reused afterwards.
        /// </summary>
        private List<MotionSensitivityType> motionSenstivityTypes;
        private List<SensorModeType> sensorModeTypes;
        private List<ushort> timeoutInMinutesOptions;
        /// <summary>
        /// Backing values shown in the UI. UpdateSensorSettings sets them directly, so a refresh
        /// never writes back to the device.
        /// </summary>
        private ushort selectedSensorTimeout;
        private MotionSensitivityType selectedSensorSensitivity;
        private SensorModeType selectedSensorModeType;

        /// <summary>
        /// Configures the event subscriptions.
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // Reacts only to selections in the EditSensorSettings context whose payload is an
            // EnclosureDevice, so the cast in OnSensorSettingsSelected always yields a device.
            SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(OnSensorSettingsSelected, args => args.UIContext == QuantumResiUIContext.EditSensorSettings && args.Data is EnclosureDevice);
        }


        #region Command RelayStuff

        /// <summary>
        /// Configures the command definitions.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            // Only the apply-to-area command has a can-execute check, and the setters re-query it
            // after each change.
            SensorSettingsApplyToAreaCommand = new DelegateCommand<object>(SensorSettingsApplyToArea, CanExecuteSensorSettingsApplyToArea);
            SensorSettingsApplyToProjectCommand = new DelegateCommand<object>(SensorSettingsApplyToProject);
            ResetToParentSettingsCommand = new DelegateCommand<object>(ResetToParentSensorSettings);
            EnableDisableSensorCommand = new DelegateCommand<object>(EnableDisableSensor);
        }

        #endregion

        #region properties

        /// <summary>
        /// Gets the motion sensitivity types.
        /// </summary>
        public IList<MotionSensitivityType> MotionSenstivityTypes
        {
            get
            {
                if (motionSenstivityTypes == null)
                {
                    // Lists every defined MotionSensitivityType value in the order Enum.GetValues
                    // returns them.
                    motionSenstivityTypes = ((MotionSensitivityType[])Enum.GetValues(typeof(MotionSensitivityType))).ToList();
                }

                return motionSenstivityTypes;
            }
        }

        /// <summary>
        /// Gets the sensor mode types.
        /// </summary>
        public IList<SensorModeType> SensorModeTypes
        {
            get
            {
                if (sensorModeTypes == null)
                {
                    sensorModeTypes = ((SensorModeType[])Enum.GetValues(typeof(SensorModeType))).ToList();
                }

                return sensorModeTypes;
            }
        }

        /// <summary>
        /// Gets the sensor timeout options.
        /// </summary>
        public IList<ushort> TimeoutInMinutesOptions
        {
            get
            {
                if (timeoutInMinutesOptions == null)
                {
                    // Timeout choices come from the domain's RF sensor manual-timeout collection,
                    // each converted to ushort.
                    timeoutInMinutesOptions = Domain.SensorManualTimeoutCollectionForRFSensors.Select(n => (ushort)n).ToList();
                }

                return timeoutInMinutesOptions;
            }
        }

        /// <summary>
        /// Gets or sets the selected sensor timeout type.
        /// </summary>
        public ushort SelectedSensorTimeout
        {
            get { return selectedSensorTimeout; }
            set
            {
                // An unchanged value does nothing, so rebinding the same value never creates
                // device-level settings.
                if (selectedSensorTimeout != value)
                {
                    // Copying the inherited settings first gives the device its own full settings
                    // object, so afterwards only the timeout differs from its area or project.
                    // Without this step SensorSettings could still be null on the next line.
                    AddSensorSettingsToDeviceIfNotAlreadyAdded();
                    selectedSensorTimeout = value;
                    enclosureDevice.SensorSettings.TimeoutInMinutes = selectedSensorTimeout;
                    RaisePropertyChangedEvent("SelectedSensorTimeout");
                    OnSensorSettingsLevelChanged();
                    RaiseCanExecuteChanged<object>(SensorSettingsApplyToAreaCommand);                    
                }
            }
        }

        /// <summary>
        /// Gets or sets the sensor mode type
        /// </summary>
        public SensorModeType SelectedSensorModeType
        {
            get { return selectedSensorModeType; }
            // Private: the mode changes only through EnableDisableSensor. This setter does not
            // write to the device, because the device has already toggled itself.
            private set
            {
                if (selectedSensorModeType != value)
                {
                    selectedSensorModeType = value;
                    RaisePropertyChangedEvent("SelectedSensorModeType");
                    OnSensorSettingsLevelChanged();
                    RaiseCanExecuteChanged<object>(SensorSettingsApplyToAreaCommand); 
                }
            }
        }

        /// <summary>
        /// Gets or sets the selected sensor sensitivity
        /// </summary>
        public MotionSensitivityType SelectedSensorSensitivity
        {
            get { return selectedSensorSensitivity; }
            set
            {
                if (selectedSensorSensitivity != value)
                {
                    // Same order as the timeout setter: give the device its own settings before
                    // writing the sensitivity to them.
                    AddSensorSettingsToDeviceIfNotAlreadyAdded();
                    selectedSensorSensitivity = value;
                    enclosureDevice.SensorSettings.Sensitivity = selectedSensorSensitivity;
                    RaisePropertyChangedEvent("SelectedSensorSensitivity");
                    OnSensorSettingsLevelChanged();
                    RaiseCanExecuteChanged<object>(SensorSettingsApplyToAreaCommand);
                }
            }
        }

        /// <summary>
        /// Gets a value indicating if device settings can reset to parent.
        /// </summary>
        public bool CanResetToParentSettings
        {
            get
            {
                // Reset is offered when either the device or its area holds its own settings. With
                // neither, the device already follows the project.
                return (area.SensorSettings != null || enclosureDevice.SensorSettings != null);
            }
        }

        /// <summary>
        /// Gets the localized string for current level.
        /// </summary>
        public string SensorSettingsCurrentLevelMessage
        {
            get
            {
                // The level defaults to Project. It becomes FixtureOnly when the device has its
                // own settings, and otherwise Area when the parent area has them. Example: a
                // device without settings in an area with settings reports the area level.
                string level = VisualIdManager.GetManager().GetString(I18NStringKey.Project);
                if (enclosureDevice.SensorSettings != null)
                {
                    level = VisualIdManager.GetManager().GetString(I18NStringKey.FixtureOnly);
                }
                else
                {
                    // Here the area is looked up again through GetAncestorObject rather than read
                    // from the area field.
                    Area parentArea = enclosureDevice.GetAncestorObject(ObjectType.Area) as Area;
                    if (parentArea != null && parentArea.SensorSettings != null)
                    {
                        level = VisualIdManager.GetManager().GetString(I18NStringKey.Area);
                    }
                }

                return VisualIdManager.GetManager().GetString(I18NStringKey.SensorSettingsCanApplyTo, level.ToLower());
            }
        }

        /// <summary>
        /// Gets the localized string for reset to parent level.
        /// </summary>
        public string SensorSettingsResetToParentLevelMessage
        {
            get
            {
                // Area is named only when both the device and the area hold settings, since
                // resetting the device then falls back to the area. Every other case names the
                // project.
                string level = enclosureDevice.SensorSettings != null && area.SensorSettings != null ? VisualIdManager.GetManager().GetString(I18NStringKey.Area).ToLower() : VisualIdManager.GetManager().GetString(I18NStringKey.Project).ToLower();
                return VisualIdManager.GetManager().GetString(I18NStringKey.SensorResetToLevelSettings, level.ToLower());
            }
        }

        public bool ShowTimeout
        {
            get
            {
                // The timeout control is shown only while the feature flag is disabled.
                return !FeatureFlagTypeExtentionMethods.IsFeatureFlagEnabled(FeatureFlagType.uiDed3899ConseqSwRev1dot5Ltraox0);
            }
        }

        /// <summary>
        /// Gets or sets the command to apply current sensor settings to the containing area.
        /// </summary>
        public ICommand SensorSettingsApplyToAreaCommand { get; set; }

        /// <summary>
        /// Gets or sets the command to apply current sensor settings to the project.
        /// </summary>
        public ICommand SensorSettingsApplyToProjectCommand { get; set; }

        /// <summary>
        /// Gets or sets the command to reset the sensor settings of an enclosure device to use the sensor settings of its ancestor.
        /// </summary>
        public ICommand ResetToParentSettingsCommand { get; set; }


        /// <summary>
        /// Gets or sets the command to enable and disable sensor.
        /// </summary>
        public ICommand EnableDisableSensorCommand { get; private set; }

        #endregion

        /// <summary>
        /// Adds sensor settings to the selected device.
        /// </summary>
        private void AddSensorSettingsToDeviceIfNotAlreadyAdded()
        {
            if (enclosureDevice.SensorSettings == null)
            {
                // The device takes the area's settings when the area has its own, and the
                // project's otherwise.
                enclosureDevice.ApplySensorSettings(area.SensorSettings ?? Project.Fetch().SensorSettings);
            }
        }

        /// <summary>
        /// Applies sensor settings to the Project
        /// </summary>
        /// <param name="obj">
        /// default parameter type
        /// </param>
        private void SensorSettingsApplyToProject(object obj)
        {
            // The settings pushed to the project come from the most specific level that has them:
            // device, then area, then the project itself.
            Project.Fetch().ApplySensorSettings(enclosureDevice.SensorSettings ?? area.SensorSettings ?? Project.Fetch().SensorSettings);
            OnSensorSettingsLevelChanged();
            MessageDialogService.ShowInformation(languageManager.GetString(I18NStringKey.SettingAppliedSuccessfully));
        }

        /// <summary>
        /// Applies sensor settings to the area.
        /// </summary>
        /// <param name="obj">default parameter type</param>
        private void SensorSettingsApplyToArea(object obj)
        {
            // The area receives the device's own settings, or the area's or project's when the
            // device has none.
            area.ApplySensorSettings(enclosureDevice.SensorSettings ?? area.SensorSettings ?? Project.Fetch().SensorSettings);
            OnSensorSettingsLevelChanged();
            MessageDialogService.ShowInformation(languageManager.GetString(I18NStringKey.SettingAppliedSuccessfully));
        }

        /// <summary>
        /// Determines if the apply to area button can be enabled
        /// </summary>
        /// <param name="sender">the calling sender</param>
        /// <returns> true if the apply to area button can be enabled, else false </returns>
        private bool CanExecuteSensorSettingsApplyToArea(object sender)
        {
            // Apply-to-area is disabled for the warehouse area.
            return !area.IsWarehouseArea;
        }

        /// <summary>
        /// Resets the sensor settings to revert to the parent sensor settings.
        /// </summary>
        /// <param name="obj">default parameter type</param>
        private void ResetToParentSensorSettings(object obj)
        {
            bool verified = true;
            // Confirmation is asked only when the device has no settings of its own but its area
            // does. Any answer other than Continue skips the reset, yet the displayed values are
            // still refreshed.
            if (enclosureDevice.SensorSettings == null && area.SensorSettings != null)
            {
                // Due to a discrepancy when resetting individual device sensor settings to an area's settings,
                // We display a warning that if the area settings do not apply it will apply the area settings to the fixture
                verified = MessageDialogService.ShowContinueCancel(
                                                   VisualIdManager.GetManager().GetString(I18NStringKey.ResetFixtureAreaSensorMessage),
                                                   VisualIdManager.GetManager().GetString(I18NStringKey.WarningTitleText)) == CustomDialogResults.Continue;
            }

            if (verified)
            {
                enclosureDevice.ResetToParentSensorSettings();
            }

            // Updates the values shown in the UI based on the sensor settings that are currently applied to the device
            UpdateSensorSettings();
        }

        /// <summary>
        /// Toggles the in-fixture sensor mode of the device and refreshes the selected sensor mode.
        /// </summary>
        /// <param name="obj">The event arguments.</param>
        private void EnableDisableSensor(object obj)
        {
            enclosureDevice.EnableDisableInFixtureSensorMode();
            // Reads the mode back from the device's effective settings after the toggle. Going
            // through the private setter raises the mode change and re-queries the area command.
            SelectedSensorModeType = enclosureDevice.GetCurrentSensorSettings().SensorModeType;
            OnSensorSettingsLevelChanged();
        }

        /// <summary>
        /// Raise Events that the sensor setting has changed
        /// </summary>
        private void OnSensorSettingsLevelChanged()
        {
            // These three properties depend on which level holds the settings, so any change of
            // level must raise all of them.
            RaisePropertyChangedEvent("SensorSettingsCurrentLevelMessage");
            RaisePropertyChangedEvent("SensorSettingsResetToParentLevelMessage");
            RaisePropertyChangedEvent("CanResetToParentSettings");
        }

        /// <summary>
        /// Called when a sensor setting is selected.
        /// </summary>
        /// <param name="args">The event arguments.</param>
        private void OnSensorSettingsSelected(UIEventArgs args)
        {
            enclosureDevice = args.Data as EnclosureDevice;
            // The area is looked up once per selection and cached for the commands and messages.
            area = enclosureDevice.GetAncestorObject(ObjectType.Area) as Area;
            UpdateSensorSettings();
        }

        /// <summary>
        /// Updates the values shown in the UI based on the sensor settings that are currently applied to the device, if and only if the device is valid.
        /// </summary>
        private void UpdateSensorSettings()
        {
            // Devices without local occupancy support keep the previous values, and no
            // notifications are raised for them.
            if (enclosureDevice.DeviceClassType.IsLocalOccupancySupported())
            {
                // Same precedence as elsewhere: device, then area, then project.
                SensorSettings sensorSettings = enclosureDevice.SensorSettings ?? area.SensorSettings ?? Project.Fetch().SensorSettings;
                // Backing fields are written directly because the public setters would copy
                // settings onto the device and make it override its parent. The change events are
                // raised by hand instead.
                selectedSensorModeType = sensorSettings.SensorModeType;
                selectedSensorTimeout = sensorSettings.TimeoutInMinutes;
                selectedSensorSensitivity = sensorSettings.Sensitivity;
                RaisePropertyChangedEvent("SelectedSensorModeType");
                RaisePropertyChangedEvent("SelectedSensorTimeout");
                RaisePropertyChangedEvent("SelectedSensorSensitivity");
                OnSensorSettingsLevelChanged();
                RaiseCanExecuteChanged<object>(SensorSettingsApplyToAreaCommand);
            }
        }
    }
}
