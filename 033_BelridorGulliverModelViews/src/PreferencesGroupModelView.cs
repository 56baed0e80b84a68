/*
 * Wraps one preference group and exposes its global and project-level preferences as lists of
 * preference model views, each sorted by SortOrder. The global list is built in the constructor.
 * The project list is built the first time it is read while a project is open. While each list is
 * built, every preference view gets a GetValueSource delegate chosen by its Id, and the view can
 * call it to get its allowed choices. Most delegates return fixed lists or enum values. The shade
 * delegates read the current values of sibling shade preferences in the same list, so the choices
 * they return depend on what is selected at call time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo.Enums;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// Hands the group's preferences and their choice lists to the view layer. Both lists are built
    /// from the wrapped group, the global one eagerly and the project one lazily.
    /// </summary>
    public class PreferencesGroupModelView : ModelViewBase
    {
        #region Private Fields

        /// <summary>
        /// Global preference views in SortOrder order. This stays null when the constructor gets a
        /// null group, because initialization is skipped.
        /// </summary>
        private List<PreferenceModelViewBase> globalPreferencesList;
        /// <summary>
        /// Project preference views. This stays null until the first read of
        /// CurrentPreferencesCollection while a project is open.
        /// </summary>
        private List<PreferenceModelViewBase> currentPreferencesList;
        /// <summary>
        /// The group all names, ids, requiredness flags and child preferences are read from. The
        /// properties that use it dereference it without a null check.
        /// </summary>
        private PreferenceGroup underlinePreferenceGroup;
        /// <summary>
        /// Cache filled on the first call to FillPalladiomFontSizeCollection. Later calls return
        /// the same collection instance.
        /// </summary>
        private ICollection allowablePalladiomFontSizes;

        #endregion Private Fields

        #region Public Properties

        /// <summary>
        /// PreferenceGroup Model objects
        /// </summary>
        public List<PreferenceModelViewBase> GlobalPreferencesCollection
        {
            get
            {
                // The initialization methods assign the backing field directly rather than through
                // the private setter, so building the list raises no property-changed event.
                return globalPreferencesList;
            }
            private set
            {
                globalPreferencesList = value;
                RaisePropertyChangedEvent("GlobalPreferencesCollection");
            }
        }

        /// <summary>
        /// PreferenceGroup Model objects
        /// </summary>
        public List<PreferenceModelViewBase> CurrentPreferencesCollection
        {
            get
            {
                // This is the lazy build. With no project open it skips initialization and returns
                // whatever the field holds, which is null unless it was set before.
                if (currentPreferencesList == null && !ProjectModelView.IsProjectNull)
                {
                    // The build fills the backing field directly. The return below then sees the
                    // new list within the same call.
                    InitializeCurrentProjectPreferences();
                }

                return currentPreferencesList;
            }
            private set
            {
                currentPreferencesList = value;
                RaisePropertyChangedEvent("CurrentPreferencesCollection");
            }
        }

        public bool IsGroupValid
        {
            get
            {
                // The start value of true is always overwritten by one of the two branches below.
                bool isValid = true;

                // if project is null then only global preferences is requried and none of the config preferences in required
                if (ProjectModelView.IsProjectNull)
                {
                    // Without a project, only the Global requiredness counts. With a project,
                    // either Project or Global requiredness makes the group valid.
                    isValid = underlinePreferenceGroup.IsGroupRequired(PreferenceTypes.Global);
                }
                else
                {
                    isValid = underlinePreferenceGroup.IsGroupRequired(PreferenceTypes.Project) ||
                         underlinePreferenceGroup.IsGroupRequired(PreferenceTypes.Global);
                }
                return isValid;
            }
        }

        public string Name => underlinePreferenceGroup.Type.Description;

        public bool IsPalladiomThermostatGroup
        {
            get
            {
                // This compares the group's Type against the enumeration entry.
                // IsGeneralLoadTypeGroup below compares the numeric Id against that entry's Code
                // instead.
                return underlinePreferenceGroup.Type == PreferenceEnumerations.PreferenceGroupType.PalladiomThermostat;
            }
        }

        public bool IsGeneralLoadTypeGroup
        {
            get
            {
                // This matches by Id against the Code of LoadsGeneral, so it depends on the
                // group's Id and the type's Code using the same numbering.
                return underlinePreferenceGroup.Id == PreferenceEnumerations.PreferenceGroupType.LoadsGeneral.Code;
            }
        }

        public LoadType PreferenceLoadType
        {
            get
            {
                return underlinePreferenceGroup.PreferenceLoadType;
            }
        }

        #endregion Public Properties

        #region Constructor

        public PreferencesGroupModelView(PreferenceGroup preferenceGroup)
        {
            underlinePreferenceGroup = preferenceGroup;
            // Only the global list is built here. The project list waits for the first getter
            // call, because it needs an open project.
            InitializeMyself();
        }

        #endregion Constructor

        #region Private Methods

        #region Initialization

        protected override void InitializeMyself()
        {
            // A null group leaves both lists unbuilt, and no exception is thrown at construction
            // time.
            if (underlinePreferenceGroup != null)
            {
                InitializeGlobalPreferences();
            }
        }

        /// <summary>
        /// Builds the global list and wires each entry's value source. Each call appends to any
        /// existing list before re-sorting, so the list only holds the group's children once if
        /// this runs once per instance.
        /// </summary>
        private void InitializeGlobalPreferences()
        {
            if (globalPreferencesList == null)
            {
                globalPreferencesList = new List<PreferenceModelViewBase>();
            }

            foreach (GlobalPreference globalPreference in underlinePreferenceGroup.ChildGlobalPreference)
            {
                // Each child domain object is turned into its model view through ModelViewCache
                // rather than constructed here.
                GlobalPreferenceModelView globalPreferenceMV = ModelViewCache.GetModelView<GlobalPreferenceModelView>(globalPreference);
                // The delegate is assigned before the view is added. The shade delegates only read
                // the list when they are called, so they see the complete, sorted list.
                SetValueSourceFunction(globalPreferenceMV);
                globalPreferencesList.Add(globalPreferenceMV);
            }

            // OrderBy is a stable sort, so preferences with equal SortOrder keep the order of
            // ChildGlobalPreference. ToList replaces the field with a new list instance.
            globalPreferencesList = globalPreferencesList.OrderBy(preference => preference.SortOrder).ToList<PreferenceModelViewBase>();
        }

        /// <summary>
        /// Mirrors InitializeGlobalPreferences for the group's project preferences. It is reached
        /// through the CurrentPreferencesCollection getter, which guarantees a project is open.
        /// </summary>
        private void InitializeCurrentProjectPreferences()
        {
            if (currentPreferencesList == null)
            {
                currentPreferencesList = new List<PreferenceModelViewBase>();
            }

            foreach (ProjectPreference globalPreference in underlinePreferenceGroup.ChildProjectPreference)
            {
                // These are ProjectPreferenceModelView instances, which matters for the shade
                // cases in SetValueSourceFunction. Those cases pick the project-specific fill
                // methods by exact runtime type.
                ProjectPreferenceModelView globalPreferenceMV = ModelViewCache.GetModelView<ProjectPreferenceModelView>(globalPreference);
                SetValueSourceFunction(globalPreferenceMV);
                currentPreferencesList.Add(globalPreferenceMV);
            }

            // Same stable SortOrder ordering as the global list. The project-level shade delegates
            // later search this sorted list by Id.
            currentPreferencesList = currentPreferencesList.OrderBy(preference => preference.SortOrder).ToList<PreferenceModelViewBase>();
        }

        #region Fill method delegeates

        /// <summary>
        /// Maps a preference's Id, cast to PreferenceInfoType, to the method that produces its
        /// allowed values. Several Ids can share one method. An Id with no matching case leaves
        /// GetValueSource as it was.
        /// </summary>
        private void SetValueSourceFunction(PreferenceModelViewBase preferenceMV)
        {
            PreferenceInfoType preferenceType = (PreferenceInfoType)preferenceMV.Id;

            switch (preferenceType)
            {
                case PreferenceInfoType.ButtonProgrammingButtonActionType:
                    // The button action choices come from the strategy that the factory singleton
                    // currently exposes. The method group is bound when this line runs, so it
                    // stays tied to that strategy instance.
                    preferenceMV.GetValueSource = Singleton<ButtonActionGroupsStrategyFactory>.Instance.ButtonActionGroupsStrategy.FillButtonProgrammingTypeCollection;
                    break;

                case PreferenceInfoType.ButtonProgrammingLedLogicIndicator:
                case PreferenceInfoType.ButtonProgrammingLedLogicNotIndicator:
                    preferenceMV.GetValueSource = FillLedLogicTypeCollection;
                    break;

                case PreferenceInfoType.ButtonProgrammingLedLogicToggleButton:
                    // Toggle buttons get a separate list, which is the general LED logic list
                    // without OnWhenAllZoneDevicesAreOff.
                    preferenceMV.GetValueSource = FillLedLogicTypeCollectionForToggleButton;
                    break;

                case PreferenceInfoType.DefaultValue_DefaultPreset:
                case PreferenceInfoType.DefaultValue_DefaultFanSpeed_details:
                    preferenceMV.GetValueSource = FillDefaultPercents;
                    break;

                case PreferenceInfoType.DefaultValue_HoldTime_Lights_withcommand:
                    preferenceMV.GetValueSource = FillHoldTime;
                    break;

                case PreferenceInfoType.HardwareBackLightIntensity:
                    preferenceMV.GetValueSource = FillBackLightIntensityCollection;
                    break;

                case PreferenceInfoType.HardwarePalladiomBackLightIntensity:
                    preferenceMV.GetValueSource = FillPalladiomBackLightIntensityCollection;
                    break;

                case PreferenceInfoType.HardwareDGRBacklightRingActiveState:
                    preferenceMV.GetValueSource = FillRingActiveIntensityLevelCollection;
                    break;

                case PreferenceInfoType.HardwareDGRBacklightRingInactiveState:
                    preferenceMV.GetValueSource = FillRingInactiveIntensityLevelCollection;
                    break;

                case PreferenceInfoType.HardwareGrafikTBackLightIntensity:
                    preferenceMV.GetValueSource = FillGrafikTBackLightIntensityCollection;
                    break;

                case PreferenceInfoType.HardwareGrafikTHybridBackLightIntensity:
                    preferenceMV.GetValueSource = FillGrafikTHybridBackLightIntensityCollection;
                    break;

                case PreferenceInfoType.HardwareGrafikTSound:
                case PreferenceInfoType.HardwareGrafikTHybridSound:
                    preferenceMV.GetValueSource = FillGrafikTSoundCollection;
                    break;

                case PreferenceInfoType.EngraverBackBoxType:
                    preferenceMV.GetValueSource = FillBackBoxtypeCollection;
                    break;

                case PreferenceInfoType.EngraverJustification:
                    preferenceMV.GetValueSource = FillEngravingJustificationCollection;
                    break;

                case PreferenceInfoType.EngraverPalladiomFontSize:
                    preferenceMV.GetValueSource = FillPalladiomFontSizeCollection;
                    break;

                case PreferenceInfoType.DeviceOrderingPreference:
                    // The lambda returns the raw enum array, so every DeviceOrderingPreference
                    // value is offered in Enum.GetValues order.
                    preferenceMV.GetValueSource = () => Enum.GetValues(typeof(PreferenceEnumerations.DeviceOrderingPreference));
                    break;

                case PreferenceInfoType.BelridorCloudLockedPresetDimmerValue:
                case PreferenceInfoType.BelridorCloudLockedPresetHybridDimmerValue:
                case PreferenceInfoType.BelridorCloudLockedPresetDimmerValue_Radio:
                    // This is a static method, so it is bound without any reference to this
                    // instance.
                    preferenceMV.GetValueSource = FilledLockedPresetDimmerValueCollection;
                    break;

                case PreferenceInfoType.BelridorCloudLockedPresetFanSpeed:
                case PreferenceInfoType.BelridorCloudLockedPresetFanSpeed_Radio:
                    preferenceMV.GetValueSource = FilledLockedPresetFanSpeedCollection;
                    break;

                case PreferenceInfoType.BelridorCloudAccountType:
                    preferenceMV.GetValueSource = FillAccountTypeCollection;
                    break;

                case PreferenceInfoType.Load_DefaultShadeType:
                    // The type check is an exact match, not an is-check. A view of a derived type
                    // matches neither branch and keeps its previous GetValueSource. The global and
                    // project variants read their sibling preference from different lists.
                    if (preferenceMV.GetType() == typeof(GlobalPreferenceModelView))
                    {
                        preferenceMV.GetValueSource = FillShadeTypeForGlobalPreference;
                    }
                    else if (preferenceMV.GetType() == typeof(ProjectPreferenceModelView))
                    {
                        preferenceMV.GetValueSource = FillShadeTypeForProjectPreference;
                    }

                    break;

                case PreferenceInfoType.Load_DefaultShadeCommunicationType:
                case PreferenceInfoType.Load_DefaultShadeCommunicationType_RA3:
                    // Communication choices depend on the selected single shade type. The global
                    // and project variants differ only in which list they read that selection
                    // from.
                    if (preferenceMV.GetType() == typeof(GlobalPreferenceModelView))
                    {
                        preferenceMV.GetValueSource = FillShadeCommunicationTypeForGlobalPreference;
                    }
                    else if (preferenceMV.GetType() == typeof(ProjectPreferenceModelView))
                    {
                        preferenceMV.GetValueSource = FillShadeCommunicationTypeForProjectPreference;
                    }

                    break;

                case PreferenceInfoType.Load_DefaultShadeGroupType:
                case PreferenceInfoType.Load_DefaultShadeGroupType_RA3:
                    // Group type choices depend on both the selected shade type and the selected
                    // communication type, so both sibling preferences must be present in the same
                    // list.
                    if (preferenceMV.GetType() == typeof(GlobalPreferenceModelView))
                    {
                        preferenceMV.GetValueSource = FillShadeGroupTypeForGlobalPreference;
                    }
                    else if (preferenceMV.GetType() == typeof(ProjectPreferenceModelView))
                    {
                        preferenceMV.GetValueSource = FillShadeGroupTypeForProjectPreference;
                    }

                    break;
                // Jog time gets a computed series of 44 float values. JogToLatchTime and
                // InterlockDelay below use filtered enums instead.
                case PreferenceInfoType.JogTime:
                    preferenceMV.GetValueSource = FillJogTimeValues;
                    break;

                case PreferenceInfoType.JogToLatchTime:
                    preferenceMV.GetValueSource = FillJogToLatchTimeValues;
                    break;

                case PreferenceInfoType.InterlockDelay:
                    preferenceMV.GetValueSource = FillInterlockDelayValues;
                    break;

                case PreferenceInfoType.LoadsTimeToOff:
                    preferenceMV.GetValueSource = FillTimeToOffValues;
                    break;

                case PreferenceInfoType.IndividualShadeAreSeparatelyMovable:
                case PreferenceInfoType.PowYbtnPrimaryRaiseLowerDirection:
                case PreferenceInfoType.PowYbtnSecondaryRaiseLowerDirection:
                case PreferenceInfoType.ViveH2HPrimaryRaiseLowerDirection:
                case PreferenceInfoType.ViveH2HSecondaryRaiseLowerDirection:
                case PreferenceInfoType.ShadesSecondaryShadeRaiseLowerDirection:
                case PreferenceInfoType.ShadesTertiaryShadeRaiseLowerDirection:
                case PreferenceInfoType.ShadesQuaternaryShadeRaiseLowerDirection:
                case PreferenceInfoType.GarageDoorRaiseLowerDirection:
                case PreferenceInfoType.LiftmasterRaiseLowerDirection:
                    // All of these raise/lower direction Ids share one list of configurations. The
                    // primary shade direction below uses FillRaiseLowerDirection, a different enum
                    // and a different set of choices.
                    preferenceMV.GetValueSource = FillRaiseLowerConfiguration;
                    break;

                case PreferenceInfoType.ShadesReleaseTime:
                    preferenceMV.GetValueSource = FillGracePeriodValues;
                    break;

                case PreferenceInfoType.ShadesPrimaryShadeLowerSetting:
                    preferenceMV.GetValueSource = FillLowerSettingCollection;
                    break;

                case PreferenceInfoType.ShadesPrimaryShadeRaiseSetting:
                    preferenceMV.GetValueSource = FillRaiseSettingCollection;
                    break;

                case PreferenceInfoType.ShadesPrimaryShadeRaiseLowerDirection:
                    preferenceMV.GetValueSource = FillRaiseLowerDirection;
                    break;

                case PreferenceInfoType.LoadsMaximumLevel:
                case PreferenceInfoType.LoadsMinimumLevel:
                case PreferenceInfoType.SwitchedLevelPrimary:
                case PreferenceInfoType.SwitchedLevelSecondary:
                case PreferenceInfoType.SwitchedLevelTertiary:
                case PreferenceInfoType.SwitchedLevelQuartenary:
                // Shades
                case PreferenceInfoType.LiftmasterMaximumLevel:
                case PreferenceInfoType.LiftmasterMinimumLevel:
                case PreferenceInfoType.SwitchedMaximumLevel:
                case PreferenceInfoType.SwitchedMinimumLevel:
                case PreferenceInfoType.GarageDoubleOpenLevel:
                    // The listed load and shade level Ids all offer every
                    // LevelValuesForSwitchedLoad value.
                    preferenceMV.GetValueSource = FillLevelValuesForSwitchedLoads;
                    break;

                case PreferenceInfoType.SwitchedLevelEmergency:
                case PreferenceInfoType.SwitchedLevelEmergencyPrimary:
                case PreferenceInfoType.SwitchedLevelEmergencySecondary:
                case PreferenceInfoType.SwitchedLevelEmergencyTertiary:
                case PreferenceInfoType.SwitchedLevelEmergencyQuartenary:
                case PreferenceInfoType.LiftmasterEmergencyLevel:
                case PreferenceInfoType.GarageEmergencyLevel:
                case PreferenceInfoType.ReceptacleEmergencyLevel:
                case PreferenceInfoType.FanEmergencyLevel:
                    // The emergency Ids share a three-choice list of High, Off and Error instead
                    // of the full switched-load level enum.
                    preferenceMV.GetValueSource = FillEmergencyValuesForSwitchedLoads;
                    break;

                case PreferenceInfoType.PalladiomThermostatAmbientLightDetection:
                    preferenceMV.GetValueSource = FillALDCollection;
                    break;

                case PreferenceInfoType.BelridorCloudLockedEnergySavingsDefaultDisplay:
                    preferenceMV.GetValueSource = FillPalladiomThermostatDefaultDisplayCollection;
                    break;

                case PreferenceInfoType.OccupancySensorDisableLevel:
                    preferenceMV.GetValueSource = FillOccupancyDisableLevelCollection;
                    break;

                case PreferenceInfoType.DesignPreferenceRingActiveIntensityLevel:
                case PreferenceInfoType.DesignPreferenceRingActiveIntensityLevelKeypad:
                case PreferenceInfoType.DesignPreferenceRingActiveIntensityLevelDimmer:
                case PreferenceInfoType.DesignPreferenceRingActiveIntensityLevelSwitch:
                case PreferenceInfoType.DesignPreferenceRingActiveIntensityLevelFanControl:
                    // These ring active Ids use the helper's Darter-specific value set.
                    // HardwareDGRBacklightRingActiveState uses the generic intensity enum.
                    preferenceMV.GetValueSource = FillRingActiveIntensityLevelCollectionForDarter;
                    break;
                    
                default:
                    break;
            }
        }
        /// <summary>
        /// Offers only the Zero and One occupancy disable levels.
        /// </summary>
        private ICollection FillOccupancyDisableLevelCollection()
        {
            return new List<PreferenceEnumerations.OccupancyDisableLevelValues>()
            {
                PreferenceEnumerations.OccupancyDisableLevelValues.Zero,
                PreferenceEnumerations.OccupancyDisableLevelValues.One
            };
        }

        /// <summary>
        /// Filled the DefaultDisplay properties for ComboBox
        /// </summary>
        public ICollection FillPalladiomThermostatDefaultDisplayCollection()
        {
            return new List<DisplayComponentDisplayType>()
            {
                DisplayComponentDisplayType.DeviceDefault,
                DisplayComponentDisplayType.IndoorTemperature
            };
        }

        /// <summary>
        /// Offers Fixed, Off and BasedOnAmbientLight, in that display order.
        /// </summary>
        public ICollection FillALDCollection()
        {
            return new List<PreferenceEnumerations.PalladiomTStatAmbientLightOptions>()
            {
                PreferenceEnumerations.PalladiomTStatAmbientLightOptions.Fixed,
                PreferenceEnumerations.PalladiomTStatAmbientLightOptions.Off,
                PreferenceEnumerations.PalladiomTStatAmbientLightOptions.BasedOnAmbientLight
            };
        }

        /// <summary>
        /// Fills LockedPresetFanSpeed value for comboBox
        /// </summary>
        public ICollection FilledLockedPresetFanSpeedCollection()
        {
            // The list is shown in the order written here, which is neither ascending nor
            // descending by name.
            return new List<PreferenceEnumerations.LevelValuesForDimmerFanSpeed>()
            {
                PreferenceEnumerations.LevelValuesForDimmerFanSpeed.Off,
                PreferenceEnumerations.LevelValuesForDimmerFanSpeed.MediumHigh,
                PreferenceEnumerations.LevelValuesForDimmerFanSpeed.Medium,
                PreferenceEnumerations.LevelValuesForDimmerFanSpeed.Low,
                PreferenceEnumerations.LevelValuesForDimmerFanSpeed.High,
                PreferenceEnumerations.LevelValuesForDimmerFanSpeed.LastLevel
            };
        }

        /// <summary>
        /// Fills LockedPresetDimmerValue value for comboBox
        /// </summary>
        public static List<ParameterValueDisplayObject> FilledLockedPresetDimmerValueCollection()
        {
            // Builds display objects whose text is a localized percent string and whose value is
            // the integer level, all with the Control command type.
            var collection = new List<ParameterValueDisplayObject>();

            IBelridorI18NReaderInstance reader = BelridorI18NReader.GetReader().GetInstance();
            // The entries run from 100 down to 0 in steps of 25, so a 0% entry and an Off entry
            // both appear.
            collection.Add(new ParameterValueDisplayObject(I18NUtilities.ConvertToPercentString(100, false), (int)100, AssignmentCommandType.Control));
            collection.Add(new ParameterValueDisplayObject(I18NUtilities.ConvertToPercentString(75, false), (int)75, AssignmentCommandType.Control));
            collection.Add(new ParameterValueDisplayObject(I18NUtilities.ConvertToPercentString(50, false), (int)50, AssignmentCommandType.Control));
            collection.Add(new ParameterValueDisplayObject(I18NUtilities.ConvertToPercentString(25, false), (int)25, AssignmentCommandType.Control));
            collection.Add(new ParameterValueDisplayObject(I18NUtilities.ConvertToPercentString(0, false), (int)0, AssignmentCommandType.Control));
            // The Off entry takes its text from the localized ORDER_OFF string, and its stored
            // integer is 0xB. This keeps it apart from the 0% entry, which stores 0.
            collection.Add(new ParameterValueDisplayObject(reader.GetString(I18NStringKey.ORDER_OFF), (int)0xB, AssignmentCommandType.Control));
            return collection;
        }

        private ICollection FillLedLogicTypeCollection()
        {
            return new List<LedLogicType>()
            {
                LedLogicType.FollowsDeviceLocation,
                LedLogicType.OffWhenNoSceneIsActive,
                LedLogicType.OnWhenNoSceneIsActive,
                LedLogicType.OnWhenAllZoneDevicesAreOff,
                LedLogicType.OnWhenAnyZoneDeviceIsOn,
                LedLogicType.StayOnSettingDependsOnUsage
            };
        }

        private ICollection FillLedLogicTypeCollectionForToggleButton()
        {
            // This is the FillLedLogicTypeCollection list without OnWhenAllZoneDevicesAreOff.
            return new List<LedLogicType>()
            {
                LedLogicType.FollowsDeviceLocation,
                LedLogicType.OffWhenNoSceneIsActive,
                LedLogicType.OnWhenNoSceneIsActive,
                LedLogicType.OnWhenAnyZoneDeviceIsOn,
                LedLogicType.StayOnSettingDependsOnUsage
            };
        }

        private ICollection FillLowerSettingCollection()
        {
            // The lower setting only toggles between Normal and LowerDisabled. The raise setting
            // below uses RaiseDisabled in the same slot.
            return new List<RaiseLowerDirection>()
            {
                RaiseLowerDirection.Normal,
                RaiseLowerDirection.LowerDisabled
            };
        }

        private ICollection FillRaiseSettingCollection()
        {
            return new List<RaiseLowerDirection>()
            {
                RaiseLowerDirection.Normal,
                RaiseLowerDirection.RaiseDisabled
            };
        }

        private ICollection FillRaiseLowerDirection()
        {
            return new List<RaiseLowerDirection>()
            {
                RaiseLowerDirection.Normal,
                RaiseLowerDirection.Reverse
            };
        }

        private ICollection FillHoldTime()
        {
            // Nineteen float choices from 0.5 to 60. The steps widen from 0.5 up to 15 as the
            // values grow.
            return new float[] { .5f, 1, 1.5f, 2, 3, 4, 5, 6, 7, 8, 9, 10, 12, 15, 20, 25, 30, 45, 60 };
        }

        private ICollection FillGracePeriodValues()
        {
            List<int> gracePeriodValues = new List<int>();
            // Enum.GetValues returns the members ordered by their underlying values, so the
            // resulting ints come out in ascending order.
            foreach (PreferenceEnumerations.GracePeriodValues interval in Enum.GetValues(typeof(PreferenceEnumerations.GracePeriodValues)))
            {
                // The enum is cast to int, so the list holds numbers rather than enum members. The
                // bound preference value is compared against plain ints.
                gracePeriodValues.Add((int)interval);
            }

            return gracePeriodValues;
        }

        private ICollection FillDefaultPercents()
        {
            List<ParameterValueDisplayObject> collection = new List<ParameterValueDisplayObject>();
            // Starts from the default GoToLevel parameter list for a light control, then adjusts
            // it below.
            collection.AddRange(ControlTypeCommandTypeParameterTypeReference.GetDefaultListOfParameters(Infrastructure.DomainObjectFramework.ControlType.Dimmed, AssignmentCommandType.GotoLevel));
            // Only the first entry with the TurnOn command is removed. A second TurnOn entry would
            // stay in the list.
            ParameterValueDisplayObject controlOutput = collection.FirstOrDefault(p => p.DisplayObjectCommand == AssignmentCommandType.TurnOn);
            if (controlOutput != null)
            {
                collection.Remove(controlOutput);
            }

            return collection;
        }

        private ICollection FillBackLightIntensityCollection()
        {
            // Offers every keypad backlight brightness value in Enum.GetValues order.
            return Enum.GetValues(typeof(LevelValuesForKeypadBacklightBrightness));
        }

        private ICollection FillRingActiveIntensityLevelCollection()
        {
            // Hidden values are excluded. ToList materializes the helper's sequence so the caller
            // gets an ICollection.
            return IntensityHelperMethods.GetIntensityEnumValues<RingActiveIntensityLevel>(includeCustomLevel: false).ToList();
        }

        private ICollection FillRingActiveIntensityLevelCollectionForDarter()
        {
            return IntensityHelperMethods.GetIntensityEnumValuesForDarter().ToList();
        }

        private ICollection FillRingInactiveIntensityLevelCollection()
        {
            return IntensityHelperMethods.GetIntensityEnumValues<RingInactiveIntensityLevel>(includeCustomLevel: false).ToList();
        }

        private ICollection FillPalladiomBackLightIntensityCollection()
        {
            // Drops custom intensities, then orders by numeric value from highest to lowest. For
            // example, members with values 10, 50 and 30 would appear as 50, 30, 10.
            return Enum.GetValues(typeof(PalladiomBacklightIntensity)).OfType<PalladiomBacklightIntensity>().Where(i => !IntensityHelperMethods.IsCustomIntensity(i)).OrderByDescending(i => (int)i).ToList();
        }

        /// <summary>
        /// This method will give the list of allowable font sizes for Palladiom engraving
        /// </summary>
        /// <returns>collection of font sizes</returns>
        private ICollection FillPalladiomFontSizeCollection()
        {
            // The font size list is fetched once per instance. Every later call returns that same
            // collection.
            if (allowablePalladiomFontSizes == null)
            {
                allowablePalladiomFontSizes = EngravingPositionInfo.GetAllowableFontSizeList(EngravingStyleSystem.PalladiomEngraving);
            }

            return allowablePalladiomFontSizes;
        }

        private ICollection FillGrafikTBackLightIntensityCollection()
        {
            // GrafikT backlight offers only two levels, Level255 listed first, then Level128.
            return new List<LevelValuesForGrafikTBacklightBrightness>() { LevelValuesForGrafikTBacklightBrightness.High, LevelValuesForGrafikTBacklightBrightness.Low };
        }

        private ICollection FillGrafikTHybridBackLightIntensityCollection()
        {
            return Enum.GetValues(typeof(GrafikTHybridBacklightIntensity));
        }

        private ICollection FillGrafikTSoundCollection()
        {
            // On is listed before Off. Both GrafikT sound Ids use this list.
            return new List<LevelValuesForSpeakerSettings>() { LevelValuesForSpeakerSettings.On, LevelValuesForSpeakerSettings.Off };
        }

        private ICollection FillBackBoxtypeCollection()
        {
            // Offers every back box type in Enum.GetValues order.
            return Enum.GetValues(typeof(InternationalBackBoxType));
        }

        private ICollection FillEngravingJustificationCollection()
        {
            return new List<EngravingJustifications>()
            {
                // including Left , Right and Center options
                EngravingJustifications.Left,
                EngravingJustifications.Right,
                EngravingJustifications.Center
            };
        }

        private ICollection FillAccountTypeCollection()
        {
            // Offers every account type in Enum.GetValues order.
            return Enum.GetValues(typeof(AccountType));
        }

        private ICollection FillLevelValuesForSwitchedLoads()
        {
            // Offers the full LevelValuesForSwitchedLoad enum with no filtering.
            return Enum.GetValues(typeof(LevelValuesForSwitchedLoad));
        }

        /// <returns>collection of SwitchedLoadEmergency</returns>
        private ICollection FillEmergencyValuesForSwitchedLoads()
        {
            // Error is offered as a selectable choice alongside High and Off.
            return new List<LevelValuesForSwitchedLoadEmergency>()
            {
                LevelValuesForSwitchedLoadEmergency.High,
                LevelValuesForSwitchedLoadEmergency.Off,
                LevelValuesForSwitchedLoadEmergency.Error
            };
        }

        /// <summary>
        /// Creating a collection of jog time values
        /// </summary>
        /// <returns>collection of JoggingTimeValues</returns>
        private ICollection FillJogTimeValues()
        {
            List<float> jogTimeValues = new List<float>();
            // Produces 44 values, counter × 80 / 1000. Counter 1 gives 0.08, counter 10 gives 0.8,
            // and counter 44 gives 3.52.
            for (int counter = 1; counter <= 44; counter++)
            {
                // The product counter × 80 is an int. The division by 1000.0f happens in float, so
                // fractions are kept.
                jogTimeValues.Add(((counter * 80) / 1000.0f));//80 is in mesc
            }

            return jogTimeValues;
        }

        /// <summary>
        /// Creating a collection of time on to off values
        /// </summary>
        /// <returns>collection of timeToOffValues</returns>
        private ICollection FillTimeToOffValues()
        {
            List<float> timeToOffValues = new List<float>();
            // Produces 44 values, counter × 1024 / 100. Counter 1 gives 10.24, counter 2 gives
            // 20.48, and counter 44 gives 450.56.
            for (int counter = 1; counter <= 44; counter++)
            {
                timeToOffValues.Add(((counter * 1024) / 100.0f));
            }

            return timeToOffValues;
        }

        private ICollection FillInterlockDelayValues()
        {
            // Offers every InterlockDelay value except Random.
            return Enum.GetValues(typeof(InterlockDelay))
                .OfType<InterlockDelay>()
                .Where(interlockDelayValue => interlockDelayValue != InterlockDelay.Random)
                .ToList();
        }

        private ICollection FillJogToLatchTimeValues()
        {
            // Offers every JogToLatchTime value except Random.
            return Enum.GetValues(typeof(JogToLatchTime))
                .OfType<JogToLatchTime>()
                .Where(jogToLatchTimeValue => jogToLatchTimeValue != JogToLatchTime.Random)
                .ToList();
        }

        private ICollection FillShadeTypeForGlobalPreference()
        {
            // RadioRa3 products keep the default group type under the _Radio preference Id, so the
            // Id to look up depends on the configured product type.
            uint defaultShadeGroupType_PreferenceId = (uint)(GulliverConfiguration.Instance.ProductType.IsRadioRa3Product()
                            ? PreferenceInfoType.Load_DefaultShadeGroupType_RA3
                            : PreferenceInfoType.Load_DefaultShadeGroupType);

            // The global list must contain the group type preference. Find returns null when it is
            // missing, and reading PreferenceValue then throws.
            ShadeGroupType defaultShadeGroupType = (ShadeGroupType)this.GlobalPreferencesCollection.Find(
                pref => pref.Id == defaultShadeGroupType_PreferenceId).PreferenceValue;

            // Shade types are grouped by display string. A lone entry is kept as is. Among entries
            // with the same display string, the one whose group header matches the default group
            // type is kept. For example, two entries with the same text under different group
            // headers reduce to the one under the current default. First throws if none of them
            // matches.
            return ProductInfo.Instance.GetAllShadeTypesWithShadeGroup()
                .GroupBy(shade => shade.DisplayStringOfItemValue)
                .Select(filteredShade => filteredShade.First(s => filteredShade.Count() == 1 || s.ItemHeader == defaultShadeGroupType)).ToList();
        }

        /// <summary>
        /// Works like the global variant, but reads the group type from the project list and takes
        /// shade types from the project's own ShadeTypesWithString.
        /// </summary>
        private ICollection FillShadeTypeForProjectPreference()
        {
            uint defaultShadeGroupType_PreferenceId = (uint)(GulliverConfiguration.Instance.ProductType.IsRadioRa3Product()
                            ? PreferenceInfoType.Load_DefaultShadeGroupType_RA3
                            : PreferenceInfoType.Load_DefaultShadeGroupType);

            // Reading CurrentPreferencesCollection here can trigger the lazy project build if it
            // has not happened yet.
            ShadeGroupType defaultShadeGroupType = (ShadeGroupType)this.CurrentPreferencesCollection.Find(
                pref => pref.Id == defaultShadeGroupType_PreferenceId).PreferenceValue;

            // Uses the same rule as the global variant: keep a unique display string, or keep the
            // entry whose header matches the default group type. The source list is the one
            // exposed by ProjectModelView.
            return ProjectModelView.ShadeTypesWithString
                .GroupBy(shade => shade.DisplayStringOfItemValue)
                .Select(filteredShade => filteredShade.First(s => filteredShade.Count() == 1 || s.ItemHeader == defaultShadeGroupType))
                .ToList();
        }

        /// <summary>
        /// Collects every communication type supported by any shade type that shares the selected
        /// shade's name, then removes the options that are not offered.
        /// </summary>
        private ICollection FillShadeCommunicationTypeForGlobalPreference()
        {
            List<ShadeCommunicationType> shadeCommunicationTypes = new List<ShadeCommunicationType>();

            // The single shade type preference must be in the global list, or reading
            // PreferenceValue on the null result throws.
            var shadeType = (ShadeType)this.GlobalPreferencesCollection.Find(pref => pref.Id == (uint)PreferenceInfoType.Load_DefaultShadeType).PreferenceValue;

            //gets all shade types which have the same shade name as the selected shade type
            IEnumerable<ShadeTypeInfo> shadeComms = Enum.GetValues(typeof(ShadeType))
                                                    .Cast<ShadeType>()
                                                    .Where(type => type.GetShadeName() == shadeType.GetShadeName())
                                                    .Select(shadeType => ShadeTypeInfo.Fetch((UInt32)shadeType));

            // The query is deferred. Any() runs it once to test for results, and AddRange runs it
            // again to collect them.
            if (shadeComms.Any())
            {
                // Distinct removes duplicates across the matching shade types. Each Remove below
                // then takes out every occurrence of its value, because Remove only deletes the
                // first match.
                shadeCommunicationTypes.AddRange(shadeComms.SelectMany(info => info.ShadeCommunicationTypes).Distinct());
            }

            if (GulliverConfiguration.Instance.ProductType.IsRadioRa3Product())
            {
                // DigitalSerialInterface is removed only for RadioRa3 products. The two removals
                // below apply to every product.
                shadeCommunicationTypes.Remove(ShadeCommunicationType.DigitalSerialInterface);
            }

            shadeCommunicationTypes.Remove(ShadeCommunicationType.SerialNotSpecified);

            // Hide Serial Pulsed Control option from shade communication type
            shadeCommunicationTypes.Remove(ShadeCommunicationType.SerialPulsedControl);

            return shadeCommunicationTypes;
        }

        /// <summary>
        /// Lists the group headers of shade types that share the selected shade's name and support
        /// the selected communication type.
        /// </summary>
        private ICollection FillShadeGroupTypeForGlobalPreference()
        {
            ShadeType shadeType = (ShadeType)this.GlobalPreferencesCollection.Find(pref => pref.Id == (uint)PreferenceInfoType.Load_DefaultShadeType).PreferenceValue;

            UInt32 preferenceID;
            // RadioRa3 products keep the communication type under the _Radio preference Id.
            if (GulliverConfiguration.Instance.ProductType.IsRadioRa3Product())
            {
                preferenceID = (uint)PreferenceInfoType.Load_DefaultShadeCommunicationType_RA3;
            }
            else
            {
                preferenceID = (uint)PreferenceInfoType.Load_DefaultShadeCommunicationType;
            }

            // Both sibling preferences must exist in the global list. Their current values drive
            // the filter below.
            ShadeCommunicationType shadeCommunicationType = (ShadeCommunicationType)(GlobalPreferencesCollection.Find(pref => pref.Id == preferenceID).PreferenceValue);

            // The result holds ItemHeader values, which are the group types, with duplicates
            // removed. A header appears once even if several matching shade types share it.
            return (ProductInfo.Instance.GetAllShadeTypesWithShadeGroup()
                    .Where(shade => shade.ItemValue.GetShadeName() == shadeType.GetShadeName() && ShadeTypeInfo.Fetch((UInt32)shade.ItemValue).ShadeCommunicationTypes.Contains(shadeCommunicationType))
                    .Select(shade => shade.ItemHeader))
                    .Distinct().ToList();
        }

        /// <summary>
        /// Repeats the global communication type logic, but reads the selected shade type from the
        /// project list.
        /// </summary>
        private ICollection FillShadeCommunicationTypeForProjectPreference()
        {
            List<ShadeCommunicationType> shadeCommunicationTypes = new List<ShadeCommunicationType>();

            ShadeType shadeType = (ShadeType)this.CurrentPreferencesCollection.Find(pref => pref.Id == (uint)PreferenceInfoType.Load_DefaultShadeType).PreferenceValue;

            //gets all shade types which have the same shade name as the selected shade type
            IEnumerable<ShadeTypeInfo> shadeComms = Enum.GetValues(typeof(ShadeType))
                                                    .Cast<ShadeType>()
                                                    .Where(type => type.GetShadeName() == shadeType.GetShadeName())
                                                    .Select(shadeType => ShadeTypeInfo.Fetch((UInt32)shadeType));

            // As in the global variant, the deferred query runs once for Any() and again for
            // AddRange.
            if (shadeComms.Any())
            {
                shadeCommunicationTypes.AddRange(shadeComms.SelectMany(info => info.ShadeCommunicationTypes).Distinct());
            }

            // RadioRa3 removes DigitalSerialInterface here too. SerialNotSpecified and
            // SerialPulsedControl are removed for every product.
            if (GulliverConfiguration.Instance.ProductType.IsRadioRa3Product())
            {
                shadeCommunicationTypes.Remove(ShadeCommunicationType.DigitalSerialInterface);
            }

            shadeCommunicationTypes.Remove(ShadeCommunicationType.SerialNotSpecified);

            // Hide Serial Pulsed Control option from shade communication type
            shadeCommunicationTypes.Remove(ShadeCommunicationType.SerialPulsedControl);

            return shadeCommunicationTypes;
        }

        /// <summary>
        /// Unlike the global variant, this asks ShadeTypeCalculator for the technologies that match
        /// the shade name and communication type, instead of filtering ProductInfo's list here.
        /// </summary>
        private ICollection FillShadeGroupTypeForProjectPreference()
        {
            ShadeType shadeType = (ShadeType)this.CurrentPreferencesCollection.Find(pref => pref.Id == (uint)PreferenceInfoType.Load_DefaultShadeType).PreferenceValue;

            UInt32 preferenceID;
            // The communication type Id to read depends on whether the product is RadioRa3, as in
            // the other shade methods.
            if (GulliverConfiguration.Instance.ProductType.IsRadioRa3Product())
            {
                preferenceID = (uint)PreferenceInfoType.Load_DefaultShadeCommunicationType_RA3;
            }
            else
            {
                preferenceID = (uint)PreferenceInfoType.Load_DefaultShadeCommunicationType;
            }

            // Both sibling values come from the project list, and both preferences must be present
            // in it.
            ShadeCommunicationType shadeCommunicationType = (ShadeCommunicationType)this.CurrentPreferencesCollection.Find(pref => pref.Id == preferenceID).PreferenceValue;
            
            return Singleton<ShadeTypeCalculator>.Instance.GetShadeTechnologies(shadeType.GetShadeName(), shadeCommunicationType).ToList();
        }

        /// <summary>
        /// Offers every RaiseLowerConfiguration value except Reverse and Unknown, in Enum.GetValues
        /// order.
        /// </summary>
        public ICollection FillRaiseLowerConfiguration()
        {
            var collection = new List<RaiseLowerConfiguration>();

            foreach (RaiseLowerConfiguration config in Enum.GetValues(typeof(RaiseLowerConfiguration)))
            {
                // Reverse and Unknown are skipped. Every other configuration, including any added
                // to the enum later, is offered.
                if ((config == RaiseLowerConfiguration.Reverse) || (config == RaiseLowerConfiguration.Unknown))
                {
                    continue;
                }

                collection.Add(config);
            }

            return collection;
        }        

        #endregion 

        #endregion Initialization

        #endregion Private Methods
    }
}
