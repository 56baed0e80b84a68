/*
 * Backs the device preferences page by loading the Devices preference category and filling each
 * preference's display value. Global values (PreferenceTypes.DatabaseValue) are always filled, and
 * project values (QsxmlValue) are filled only while a project is open. Edits arrive through
 * PreferenceValueModifiedCommand as either a preference alone or a list holding the new value and
 * the preference. PreferenceValueModified stores the value, sets linked fan flags, updates
 * devices' apply-to-all state and publishes events for project-level changes. Subscribed events
 * refresh values on load or import, clear ProjectExists on close, and renotify feature flags and
 * group validity.
 */
namespace Belridor.Gulliver.QuantumResi.ProjectSetting
{
    using static Belridor.Gulliver.DomainObjects.Preferences.PreferenceEnumerations;
    using Belridor.Gulliver.CoreInfrastructure;
    using Belridor.Gulliver.DomainObjects.Preferences;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.Infrastructure.Utilities;
    using Belridor.Gulliver.InfoObjects;
    using Belridor.Gulliver.InfoObjects.ReferenceInfo;
    using Belridor.Gulliver.ModelViews;

    using Belridor.Gulliver.QuantumResi.Common;
    using Belridor.Gulliver.UIFramework.WpfCore;
    using Belridor.Gulliver.UIFramework.WpfCore.Events;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using DomainEnumerations = Belridor.Gulliver.DomainObjects.Preferences.PreferenceEnumerations;

    /// <summary>
    /// Class DevicePreferencesViewModel.
    /// </summary>
    public class DevicePreferencesViewModel : ViewModelBase
    {
        /// <summary>
        /// The device preference category
        /// </summary>
        private PreferencesCategoryModelView devicePrefernceCategory;

        /// <summary>
        /// The project Exists
        /// </summary>
        private bool projectExists;

        /// <summary>
        /// Gets the device preference category.
        /// </summary>
        /// <value>The device preference category.</value>
        public PreferencesCategoryModelView DevicePreferenceCategory
        {
            get
            {
                return this.devicePrefernceCategory;
            }

            private set
            {
                // The setter is private, so the category is replaced only by Initialize and
                // OnProjectLoaded, and the change notice lets bound views pick up the new groups.
                this.devicePrefernceCategory = value;
                this.OnPropertyChanged(nameof(this.DevicePreferenceCategory));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is project exists.
        /// </summary>
        /// <value><c>true</c> if this instance is project exists; otherwise, <c>false</c>.</value>
        public bool ProjectExists
        {
            get
            {
                return this.projectExists;
            }

            set
            {
                // Notification is raised only on a real change, so a second load while a project
                // is already open does not notify again.
                if (this.projectExists != value)
                {
                    this.projectExists = value;
                    this.OnPropertyChanged(nameof(this.ProjectExists));
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is ALD active for current project.
        /// </summary>
        /// <value><c>true</c> if this instance is ALD active for current project; otherwise, <c>false</c>.</value>
        public bool IsALDActiveForCurrentProject
        {
            get
            {
                bool alDActiveForCurrentProject = false;
                // Reads the flag from the open project's values; the result is unboxed straight to
                // bool, so the stored value has to be a boxed bool or the cast throws.
                if ((bool)PreferenceManagerModelView.GetInstance.GetPreferenceValue(PreferenceInfoType.ALDEnabledFlag, PreferenceTypes.QsxmlValue))
                {
                    alDActiveForCurrentProject = true;
                }

                return alDActiveForCurrentProject;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is ALD active for new project.
        /// </summary>
        /// <value><c>true</c> if this instance is ALD active for new project; otherwise, <c>false</c>.</value>
        public bool IsALDActiveForNewProject
        {
            get
            {
                bool isALDActiveForNewProject = false;
                // Same flag, read from the database values that this page treats as new-project
                // defaults.
                if ((bool)PreferenceManagerModelView.GetInstance.GetPreferenceValue(PreferenceInfoType.ALDEnabledFlag, PreferenceTypes.DatabaseValue))
                {
                    isALDActiveForNewProject = true;
                }

                return isALDActiveForNewProject;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is my room device feature enabled.
        /// </summary>
        public bool IsMyRoomDeviceFeatureEnabled
        {
            get
            {
                bool isMyRoomsDeviceFeatureEnabled = false;

                // With no project open, only the database value decides; with a project open, the
                // feature counts as on if the project enables hospitality devices or thermostat
                // support, or the database value is on.
                if (ProjectModelView.IsProjectNull)
                {
                    isMyRoomsDeviceFeatureEnabled = ApplicationViewModel.GetMyRoomDevicePreferenceValue(PreferenceTypes.DatabaseValue);
                }
                else if (ProjectModelView.GetInstance.IsHospitalityDevicesFeatureEnabled || ApplicationViewModel.GetMyRoomDevicePreferenceValue(PreferenceTypes.DatabaseValue) || ProjectModelView.GetInstance.IsPalladiumThermostatEnabled)
                {
                    isMyRoomsDeviceFeatureEnabled = true;
                }

                return isMyRoomsDeviceFeatureEnabled;
            }
        }

        /// <summary>
        /// Gets the preference value modified command.
        /// </summary>
        /// <value>The preference value modified command.</value>
        public ICommand PreferenceValueModifiedCommand { get; private set; }

        /// <summary>
        /// Intitalizes this instance.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            // The category must be set before InitializeDisplayPreferenceValues, which walks its
            // groups through the backing field.
            this.DevicePreferenceCategory = PreferencesCategoryModelView.GetCategoryModelViewById((uint)DomainEnumerations.PreferenceCategoryType.Devices.Code);
            // Global values are always prepared, so new-project defaults show even with no project
            // open.
            this.InitializeDisplayPreferenceValues(PreferenceTypes.DatabaseValue);

            // ProjectExists becomes true only here and in OnProjectLoaded.
            if (!ProjectModelView.IsProjectNull)
            {
                this.InitializeDisplayPreferenceValues(PreferenceTypes.QsxmlValue);
                this.ProjectExists = true;
            }
        }

        /// <summary>
        /// Configures the commands.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            // The command passes its parameter to both methods, and CanExecutePreferenceValue
            // blocks execution when the parameter, or any item of a list parameter, is null.
            this.PreferenceValueModifiedCommand = new DelegateCommand<object>(this.PreferenceValueModified, this.CanExecutePreferenceValue);
        }

        /// <summary>
        /// Configures the event subscriptions.
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();

            // Imported settings refresh only the global values; the project list is left as it is.
            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(
                this.OnProjectSettingsChanged,
                QuantumResiUICommunicationType.ProjectSettingsImported);
            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(
                this.OnProjectLoaded,
                UICommunicationType.ProjectLoaded);
            // The filter accepts close events only from the application context, so close events
            // from any other context leave ProjectExists unchanged.
            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(
                this.OnProjectClosed,
                UICommunicationType.CloseProject,
                args => args.UIContext == UIContext.Application);
            // Three toggle events share one handler because each can change the result of
            // IsMyRoomDeviceFeatureEnabled.
            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(
                this.SupportMyRoomDevicesFeature,
                QuantumResiUICommunicationType.ToggleHospitalityDeviceSupport);
            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(
                this.SupportMyRoomDevicesFeature,
                QuantumResiUICommunicationType.ToggleHospitalityDeviceSupportForNewProject);
            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(
                this.SupportMyRoomDevicesFeature,
                QuantumResiUICommunicationType.TogglePalladiumThermostatSupport);
            
            // Only selections in the project properties context whose data is a
            // LocationCountryModelView reach OnProjectLoactionChanged.
            this.SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(
            this.OnProjectLoactionChanged,
            args => args.UIContext == QuantumResiUIContext.ProjectProperties && args.Data is LocationCountryModelView);
        }

        private void OnProjectLoactionChanged(UIEventArgs obj)
        {
            // The category is null until Initialize or OnProjectLoaded sets it, so an early
            // location event does nothing.
            if (this.DevicePreferenceCategory != null)
            {
                // OfType skips any group item that is not a PreferencesGroupModelView. Each group
                // is only told that IsGroupValid changed, so bindings re-read it for the new
                // location; no values are recomputed.
                foreach (var group in this.DevicePreferenceCategory.GroupsCollection.OfType<PreferencesGroupModelView>())
                {
                    group.OnPropertyChanged(nameof(group.IsGroupValid));
                }
            }
        }

        /// <summary>
        /// Supports my room devices feature value.
        /// </summary>
        /// <param name="parameter">Support my room devices feature value.</param>
        private void SupportMyRoomDevicesFeature(UICommunicationEventArgs parameter)
        {
            // Only a change notice is raised; the getter recomputes the flag from project and
            // database state when it is read.
            base.RaisePropertyChangedEvent(nameof(IsMyRoomDeviceFeatureEnabled));
        }

        /// <summary>
        /// Initializes the display preference values.
        /// </summary>
        /// <param name="preferenceType">Type of the preference.</param>
        private void InitializeDisplayPreferenceValues(PreferenceTypes preferenceType)
        {
            // DatabaseValue fills each group's GlobalPreferencesCollection, QsxmlValue fills its
            // CurrentPreferencesCollection, and any other type does nothing.
            if (preferenceType == PreferenceTypes.DatabaseValue)
            {
                foreach (PreferencesGroupModelView group in this.devicePrefernceCategory.GroupsCollection)
                {
                    this.InitializePreferenceCollection(group.GlobalPreferencesCollection);
                }
            }
            else if (preferenceType == PreferenceTypes.QsxmlValue)
            {
                foreach (PreferencesGroupModelView group in this.devicePrefernceCategory.GroupsCollection)
                {
                    this.InitializePreferenceCollection(group.CurrentPreferencesCollection);
                }
            }
        }
        
        /// <summary>
        /// Initializes the preference collection.
        /// </summary>
        /// <param name="preferenceCollection">The preference collection.</param>
        private void InitializePreferenceCollection(List<PreferenceModelViewBase> preferenceCollection)
        {
            // The my-room device support preference is removed before display values are computed,
            // so this page never lists it. When it is absent, FirstOrDefault yields null and
            // Remove returns false, so repeated calls on the same list leave it unchanged.
            preferenceCollection.Remove(preferenceCollection.FirstOrDefault(pref => pref.Id == (int)PreferenceInfoType.PCDIsMyRoomDeviceSupportEnabled));
            foreach (PreferenceModelViewBase preference in preferenceCollection)
            {
                // Each display value is rebuilt from the preference's own stored value.
                preference.DisplayPreferenceValue = preference.CalculateDisplayPreferenceValue();
            }
            // Both flags are announced after every list, since either value set may have just been
            // refreshed.
            this.RaisePropertyChangedEvent(nameof(this.IsALDActiveForCurrentProject));
            this.RaisePropertyChangedEvent(nameof(this.IsALDActiveForNewProject));
        }
        #region EventHandlers
        /// <summary>
        /// Determines whether a preference value can be saved.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        private bool CanExecutePreferenceValue(object parameters)
        {
            // Examples: a single non-null preference passes; a list such as [value, preference]
            // passes only if both items are non-null; a null parameter fails.
            bool canSavePreference = false;
            var parameterList = parameters as List<object>;
            if (parameterList == null)
            {
                canSavePreference = parameters != null;
            }
            else
            {
                canSavePreference = parameterList.All(parameter => parameter != null);
            }

            return canSavePreference;
        }

        private void SetPreferenceValueForFans(PreferenceModelViewBase preferenceModelView, PreferenceTypes preferenceTypeToSave)
        {
            // AdvKeypadSettingsEntry17 has its own protected-preset flag in its own section, and
            // every other fan preference sets the shared fan flag. Value 1 turns the flag on, at
            // the same level (database or project) as the edited preference.
            if (preferenceModelView.Id == (int)PreferenceInfoType.AdvKeypadSettingsEntry17)
            {
                PreferenceManagerModelView.GetInstance.SetPreferenceValue("SunnataFanControls", "ProtectedPresetEnabledForSunnataFanControl", 1, preferenceTypeToSave);
            }
            else
            {
                PreferenceManagerModelView.GetInstance.SetPreferenceValue("QResiDeviceAdvancedSettings", "ProtectedPresetForFansEnabled", 1, preferenceTypeToSave);
            }
        }

        /// <summary>
        /// Applies a modified preference value.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        private void PreferenceValueModified(object parameters)
        {
            // The parameter is either a list, with the new value at index 0 and the preference at
            // index 1, or the preference alone.
            var valueList = parameters as List<object>;
            PreferenceModelViewBase preferenceModelView;

            if (valueList != null)
            {
                preferenceModelView = valueList[1] as PreferenceModelViewBase;
            }
            else
            {
                preferenceModelView = parameters as PreferenceModelViewBase;
            }

            PreferenceInfoType preferenceInfoType = (PreferenceInfoType)preferenceModelView.Id;
            // This first switch applies the value, and the second switch below publishes events
            // for project-level preferences.
            switch (preferenceInfoType)
            {
                case PreferenceInfoType.ProtectedPresetForFansEnabled:
                case PreferenceInfoType.AdvKeypadSettingsEntry12:
                case PreferenceInfoType.DefaultDimmerFanSpeed:
                case PreferenceInfoType.ProtectedPresetEnabledForSunnataFanControl:
                    {
                        // This case stores no value; for project-level preferences it only pushes
                        // the apply-to-all state to devices.
                        if (preferenceModelView is ProjectPreferenceModelView)
                        {
                            this.UpdateApplyToAll(preferenceInfoType);
                        }

                        break;
                    }

                case PreferenceInfoType.DefaultFanSpeed:
                case PreferenceInfoType.AdvKeypadSettingsEntry17:
                    // The new level is unboxed from index 0, so these two preferences need the
                    // list form of the parameter.
                    LevelValuesForDimmerFanSpeed levelValuesForDimmerFanSpeed = (LevelValuesForDimmerFanSpeed)valueList[0];
                    PreferenceTypes preferenceType;
                    // Project preferences write project values, and every other preference writes
                    // database defaults.
                    if (preferenceModelView is ProjectPreferenceModelView)
                    {
                        preferenceType = PreferenceTypes.QsxmlValue;
                    }
                    else
                    {
                        preferenceType = PreferenceTypes.DatabaseValue;
                    }

                    // For any named level, the preference stores that level as an integer and the
                    // matching protected-preset flag is set to 1. Any other value clears the flag
                    // to 0 and only shows its localized text, leaving PreferenceValue unchanged.
                    switch (levelValuesForDimmerFanSpeed)
                    {
                        case LevelValuesForDimmerFanSpeed.High:
                            preferenceModelView.PreferenceValue = System.Convert.ToInt32(LevelValuesForDimmerFanSpeed.High);
                            this.SetPreferenceValueForFans(preferenceModelView, preferenceType);
                            break;
                        case LevelValuesForDimmerFanSpeed.MediumHigh:
                            preferenceModelView.PreferenceValue = System.Convert.ToInt32(LevelValuesForDimmerFanSpeed.MediumHigh);
                            this.SetPreferenceValueForFans(preferenceModelView, preferenceType);
                            break;
                        case LevelValuesForDimmerFanSpeed.Medium:
                            preferenceModelView.PreferenceValue = System.Convert.ToInt32(LevelValuesForDimmerFanSpeed.Medium);
                            this.SetPreferenceValueForFans(preferenceModelView, preferenceType);
                            break;
                        case LevelValuesForDimmerFanSpeed.MedLow:
                            preferenceModelView.PreferenceValue = System.Convert.ToInt32(LevelValuesForDimmerFanSpeed.MedLow);
                            this.SetPreferenceValueForFans(preferenceModelView, preferenceType);
                            break;
                        case LevelValuesForDimmerFanSpeed.Low:
                            preferenceModelView.PreferenceValue = System.Convert.ToInt32(LevelValuesForDimmerFanSpeed.Low);
                            this.SetPreferenceValueForFans(preferenceModelView, preferenceType);
                            break;
                        default:
                            if (preferenceModelView.Id == (int)PreferenceInfoType.AdvKeypadSettingsEntry17)
                            {
                                PreferenceManagerModelView.GetInstance.SetPreferenceValue("SunnataFanControls", "ProtectedPresetEnabledForSunnataFanControl", 0, preferenceType);
                            }
                            else
                            {
                                PreferenceManagerModelView.GetInstance.SetPreferenceValue("QResiDeviceAdvancedSettings", "ProtectedPresetForFansEnabled", 0, preferenceType);
                            }

                            // The display text is taken from the enum value's
                            // I18NInformationAttribute.
                            preferenceModelView.DisplayPreferenceValue = BelridorEnum.GetValueString(levelValuesForDimmerFanSpeed, typeof(I18NInformationAttribute), null);
                            break;
                    }
                    if (preferenceModelView is ProjectPreferenceModelView)
                    {
                        this.UpdateApplyToAll(preferenceInfoType);
                    }

                    break;

                // These preferences take no action in this switch; EngravingOption is handled only
                // in the second switch.
                case PreferenceInfoType.IsHospitalityDevicesEnabled:
                case PreferenceInfoType.IsPCDMyRoomDeviceSupportEnabled:
                case PreferenceInfoType.IsPalladiumThermostatSupportEnabled:
                case PreferenceInfoType.ALDEnabledFlag:
                case PreferenceInfoType.EngravingOption:
                    break;

                default:
                    // Other preferences take the list's first item as both display and stored
                    // value; a lone preference parameter changes nothing here.
                    if (valueList != null && valueList.Count > 0)
                    {
                        preferenceModelView.DisplayPreferenceValue = valueList[0];
                        preferenceModelView.PreferenceValue = valueList[0];
                    }

                    break;
            }

            // For project-level preferences only, the listed ones write the index-0 value into
            // project values and publish a UI communication event so other views refresh.
            if (preferenceModelView is ProjectPreferenceModelView)
            {
                preferenceInfoType = (PreferenceInfoType)preferenceModelView.Id;
                switch (preferenceInfoType)
                {
                    case PreferenceInfoType.KeypadBacklightBrightness:
                        // The keypad backlight is written by section and key name, while the cases
                        // below write by preference id.
                        PreferenceManager.Instance.SetPreferenceValue("QResiDeviceAdvancedSettings", "KeypadBacklightBrightness", (int)valueList[0], PreferenceTypes.QsxmlValue);
                        var keypadbacklightLightEvent = new UICommunicationEventArgs(QuantumResiUICommunicationType.DeviceBackLightIntensityPreferenceChanged);
                        EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(keypadbacklightLightEvent);
                        break;
                    case PreferenceInfoType.PalladiumClockBacklightVal:
                        PreferenceManager.Instance.SetPreferenceValue(PreferenceInfoType.PalladiumClockBacklightVal, PreferenceTypes.QsxmlValue, (int)valueList[0]);
                        var palladiumClockBacklightEvent = new UICommunicationEventArgs(QuantumResiUICommunicationType.PalladiomBacklightIntensityPreferenceChanged);
                        EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(palladiumClockBacklightEvent);
                        break;
                    case PreferenceInfoType.ButtonBacklightIntensity:
                        PreferenceManager.Instance.SetPreferenceValue(PreferenceInfoType.ButtonBacklightIntensity, PreferenceTypes.QsxmlValue, (int)valueList[0]);
                        var backlightEvent = new UICommunicationEventArgs(QuantumResiUICommunicationType.DeviceBackLightIntensityAndSoundPreferenceChanged);
                        EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(backlightEvent);
                        break;
                    case PreferenceInfoType.DefaultButtonBacklightIntensity:
                        // This value is unboxed as byte and the ones above as int, so the boxed
                        // value must have exactly that type or the cast throws.
                        PreferenceManager.Instance.SetPreferenceValue(PreferenceInfoType.DefaultButtonBacklightIntensity, PreferenceTypes.QsxmlValue, (byte)valueList[0]);
                        var backlightEventNew = new UICommunicationEventArgs(QuantumResiUICommunicationType.DeviceBackLightIntensityAndSoundPreferenceChanged);
                        EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(backlightEventNew);
                        break;
                    // Engraving writes no value here; it only publishes
                    // ApplyNonStandatrdEngravingOption.
                    case PreferenceInfoType.EngravingOption:
                        var updateNonstandardEngraving = new UICommunicationEventArgs(QuantumResiUICommunicationType.ApplyNonStandatrdEngravingOption);
                        EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(updateNonstandardEngraving);
                        break;
                    default:

                        break;
                }
            }
        }

        private void UpdateApplyToAll(PreferenceInfoType preferenceInfoType)
        {
            // Example: DefaultFanSpeed maps to FanSpeed, so both the first fan-speed controller
            // and the first control station passing IsQResiDimmerOrZeroToTenPowerPak are updated.
            // AdvKeypadSettingsEntry12 maps to LED and updates only the second.
            ApplyToAllEnum applyToAllEnum = GetApplyToAllEnumFromPreferenceInfoType(preferenceInfoType);
            if (applyToAllEnum == ApplyToAllEnum.FanSpeed)
            {
                // Only the first matching control station is found, and its properties model view
                // receives the apply-to-all call.
                var fanDeviceView = ProjectModelView.GetInstance.DomainModelView.AllDeviceModelViewCollection.FirstOrDefault(deviceModelView => deviceModelView is ControlStationDeviceModelView && deviceModelView.IsFanSpeedController) as ControlStationDeviceModelView;
                if (fanDeviceView != null)
                {
                    fanDeviceView.PropertiesModelView.UpdateApplyToAll(applyToAllEnum);
                }
            }

            // This runs for every enum result, including None for preferences the mapping does not
            // list.
            var qresiOrZTTDeviceView = ProjectModelView.GetInstance.DomainModelView.AllDeviceModelViewCollection.FirstOrDefault(deviceModelView => deviceModelView is ControlStationDeviceModelView && deviceModelView.IsQResiDimmerOrZeroToTenPowerPak) as ControlStationDeviceModelView;
            if (qresiOrZTTDeviceView != null)
            {
                qresiOrZTTDeviceView.PropertiesModelView.UpdateApplyToAll(applyToAllEnum);
            }
        }

        /// <summary>
        /// Maps a preference to the apply-to-all group it drives, and any preference not listed
        /// returns None. Because the method is static, it can be called without an instance.
        /// </summary>
        internal static ApplyToAllEnum GetApplyToAllEnumFromPreferenceInfoType(PreferenceInfoType preferenceInfoType)
        {
            var applyToAllEnum = ApplyToAllEnum.None;
            switch (preferenceInfoType)
            {
                case PreferenceInfoType.AdvKeypadSettingsEntry12:
                    applyToAllEnum = ApplyToAllEnum.LED;
                    break;
                case PreferenceInfoType.DefaultDimmerFanSpeed:
                    applyToAllEnum = ApplyToAllEnum.FanSpeed;
                    break;
                case PreferenceInfoType.ProtectedPresetForFansEnabled:
                case PreferenceInfoType.DefaultFanSpeed:
                case PreferenceInfoType.ProtectedPresetEnabledForSunnataFanControl:
                case PreferenceInfoType.AdvKeypadSettingsEntry17:
                    applyToAllEnum = ApplyToAllEnum.FanSpeed;
                    break;
            }

            return applyToAllEnum;
        }

        #endregion

        #region Events
        private void OnProjectLoaded(UIEventArgs eventArgs)
        {
            // The category is fetched again rather than reused, then both value sets are filled
            // and ProjectExists is set, in the same order as Initialize.
            this.DevicePreferenceCategory = PreferencesCategoryModelView.GetCategoryModelViewById((uint)DomainEnumerations.PreferenceCategoryType.Devices.Code);
            this.InitializeDisplayPreferenceValues(PreferenceTypes.DatabaseValue);
            this.InitializeDisplayPreferenceValues(PreferenceTypes.QsxmlValue);
            this.ProjectExists = true;
        }

        private void OnProjectClosed(UICommunicationEventArgs args)
        {
            // Only the flag is cleared; the category and display values stay until the next load.
            this.ProjectExists = false;
        }

        private void OnProjectSettingsChanged(UIEventArgs uiEventArgs)
        {
            // Only the global list is refreshed after an import.
            this.InitializeDisplayPreferenceValues(PreferenceTypes.DatabaseValue);
        }
        #endregion
    }
}
