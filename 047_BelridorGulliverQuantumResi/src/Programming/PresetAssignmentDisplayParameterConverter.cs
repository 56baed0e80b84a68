/*
 * Builds the display text for lighting-scene assignment settings from object arrays that may hold
 * DependencyProperty.UnsetValue, as WPF bindings produce before their sources resolve.
 * DisplayValue checks the array's length and the runtime types of its elements to decide which
 * kind of setting it holds. It then hands off to private helpers for level and locking text,
 * thermostat setpoints and modes, occupancy levels, or an area's Hyperion state and mode.
 * DisplayFadeValue turns stored quarter-second counts into seconds, and DisplayDelayValue reuses
 * it to subtract the fade from a delay. The static constructor caches one localization reader,
 * which the fade and delay methods share, while the other paths fetch the visual-ID manager on
 * each call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using LGI = Belridor.Gulliver.Infrastructure;
using LGIO = Belridor.Gulliver.InfoObjects.ReferenceInfo;
using LGMV = Belridor.Gulliver.ModelViews;
using LGDO = Belridor.Gulliver.DomainObjects;
using LGUF = Belridor.Gulliver.UIFramework;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Class    : PresetAssignmentDisplayParameterConverter
    /// Component: QuantumResiProgrammingResources.
    /// </summary>
    public class PresetAssignmentDisplayParameterConverter
    {
        #region Static Fields and Constants
        /// <summary>
        /// Cast to I18NStringKey and formatted with a locking option's display string; the
        /// resulting text is appended after a level or go-to-level text.
        /// </summary>
        private const int stringIdToDisplayvalueInParenthesis = 11940;
        /// <summary>
        /// Set by the static constructor; in this class only DisplayFadeValue and DisplayDelayValue
        /// read it, to format their numbers through a caller-supplied string key.
        /// </summary>
        private static LGI.I18N.IBelridorI18NReaderInstance I18Manager;
        /// <summary>
        /// The quarter second factor.
        /// </summary>
        private const double QuarterSecondFactor = 4;

        /// <summary>
        /// The time value increment step.
        /// </summary>
        private const double TimeValueIncrementStep = 0.25;
        private static readonly string evaluateDisabledString;

        #endregion

        #region Constructors
        /// <summary>
        /// Initializes static members of the <see cref="PresetAssignmentDisplayParameterConverter"/> class.
        /// </summary>
        static PresetAssignmentDisplayParameterConverter()
        {
            // Both reads go through the same reader instance, and they run once, before any static
            // member of the class is first used.
            evaluateDisabledString = LGI.I18N.BelridorI18NReader.GetReader().GetInstance().GetString(LGI.I18N.I18NStringKey.UntouchedSettingString, null);
            I18Manager = LGI.I18N.BelridorI18NReader.GetReader().GetInstance();
        }
        #endregion

        #region Public Static Methods

        #region DisplayValue

        /// <summary>
        /// Displays the value.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <returns></returns>
        public static string DisplayValue(object[] values)
        {
            // The first two elements are checked before any branch, so an unresolved binding gives
            // an empty string instead of reaching the type tests; the array must hold at least two
            // elements.
            if (values[0] == DependencyProperty.UnsetValue || values[1] == DependencyProperty.UnsetValue)
            {
                return string.Empty;
            }

            // does not always mean it only applies to "preset assignment control datum" PropertyGroup.
            // almost all second level Preset Assignment property group controls have Intensity parameter, not FlashForward.
            // so this condition should hold for them all.
            if (values[0] is int && values[1] is LGIO.AssignmentCommandType &&
                (LGIO.AssignmentCommandType)values[1] == LGIO.AssignmentCommandType.PresetIntensity)
            {
                // Intensity assignments carry a plain integer level, so it is formatted straight
                // to a trimmed percent string without a display-object lookup.
                return LGI.Utilities.I18NUtilities.ConvertToTrimPercentString((int)values[0]);
            }

            // This value is for top level of Preset Assignment property group controls
            if (values.Length == 8 && values[0] is bool&& (bool)values[0])
            {
                // Builds the top-level summary: the level text, then a transition-prefixed
                // intensity text for each fade/flash assignment found in elements 2 and 3, in that
                // order.
                StringBuilder displayStringBuilder = new StringBuilder();
                PresetAssignmentModelView presetAssignment = values[1] as PresetAssignmentModelView;
                LGIO.ParameterValueDisplayObject matchingLevelValue;
                if (presetAssignment != null)
                {

                    // Quantum Resi and RadioRa3 products match the locked level in the
                    // locked-level collection; other products match Level in the plain level
                    // collection. When nothing matches, the level text is left out.
                    if (LGI.Configuration.ProductTypeExtensionMethods.IsQuantumResiOrRadioRa3(
                            LGI.Configuration.GulliverConfiguration.Instance.ProductType))
                    {
                        matchingLevelValue = presetAssignment.LockedLevelParameterValueCollection.FirstOrDefault(x => x.DisplayValue == presetAssignment.LockedLevel);
                    }
                    else
                    {
                        matchingLevelValue =presetAssignment.LevelParameterCollection.FirstOrDefault(x => x.DisplayValue == presetAssignment.Level);
                    }
                    
                    if(matchingLevelValue!= null)
                    displayStringBuilder.Append(matchingLevelValue.DisplayString);
                }
                PresetAssignmentModelView fadeFlashPam = values[2] as PresetAssignmentModelView;
                if (fadeFlashPam != null)
                {
                    // Each fade/flash part is prefixed by the transition text and a space, so the
                    // parts stay apart in the summary.
                    displayStringBuilder.Append(LGI.I18N.VisualIdManager.GetManager().GetString(I18NStringKey.ButtonTransitionMicro) + " ");
                    displayStringBuilder.Append(fadeFlashPam.IntensityText);
                }

                fadeFlashPam = values[3] as PresetAssignmentModelView;
                if (fadeFlashPam != null)
                {
                    displayStringBuilder.Append(LGI.I18N.VisualIdManager.GetManager().GetString(I18NStringKey.ButtonTransitionMicro) + " ");
                    displayStringBuilder.Append(fadeFlashPam.IntensityText);
                }

                if (displayStringBuilder.Length > 0)
                {
                    // Runs only when something was appended. Replace searches only the range that
                    // starts at index 0 with length 1, so transition prefixes outside that range
                    // stay in the text.
                    displayStringBuilder.Replace(LGI.I18N.VisualIdManager.GetManager().GetString(I18NStringKey.ButtonTransitionMicro), "", 0, 1);
                }

                // Trim drops the spaces left at either end by the prefixes; when nothing was
                // found, the result is an empty string.
                return displayStringBuilder.ToString().Trim();
            }

            // Thermostat branch: it needs at least 10 elements, none of them unresolved, and
            // element 2 must be the HVAC control type. If any of the inner type checks fail,
            // control falls through to the level branch below instead of returning.
            if (values.Length >= 10 && values.All(value => value != DependencyProperty.UnsetValue) &&
                 values[2] != null && values[2] is LGI.DomainObjectFramework.ControlType &&
                (LGI.DomainObjectFramework.ControlType)values[2] == LGI.DomainObjectFramework.ControlType.GulliverHVACControl)
            {
                // Get the heatsetpoint and coolsetpoint targets
                int heatSetPoint = 0; int coolSetPoint = 0;

                // Setpoints are parsed from ToString, so they may arrive as any type whose text is
                // an integer. Layout: 3 is the adjust-setpoints flag, 4 the schedule state, 5 the
                // temperature unit, 6 the operating mode, 7 the fan speed and 9 the zone; element
                // 8 is not read here.
                if ((int.TryParse(values[0].ToString(), out heatSetPoint)
                    && int.TryParse(values[1].ToString(), out coolSetPoint))
                    && values[3] is bool && values[4] is LGIO.HvacScheduleState
                    && values[5] is LGI.TemperatureUnitType && values[6] is LGIO.HvacOperatingMode
                    && values[7] is LGIO.HvacFanSpeed && values[9] is LGMV.ZoneModelView
                )
                {
                    LGIO.HvacScheduleState hvacScheduleState = (LGIO.HvacScheduleState)values[4];
                    LGI.TemperatureUnitType temperatureUnit = (LGI.TemperatureUnitType)values[5];

                    LGIO.HvacOperatingMode hvacOperatingMode = (LGIO.HvacOperatingMode)values[6];
                    LGIO.HvacFanSpeed hvacFanSpeed = (LGIO.HvacFanSpeed)values[7];
                    LGMV.HVACZoneModelView zoneModelView = values[9] as LGMV.HVACZoneModelView;
                    LGMV.AvailableSetPointValueForHVACZones availableSetPointValueForHVACZones = zoneModelView.AvailableSetPointValueForHVACZones;

                    string driftStr = string.Empty;
                    // Single-setpoint zones build their drift text here. They read elements 10 to
                    // 14, so the array needs at least 15 elements for them: 10 is the cool drift,
                    // 11 the heat drift, 12 the heat setpoint, 13 the adjust-cool flag and 14 the
                    // adjust-heat flag.
                    if (zoneModelView != null && zoneModelView.DoesSupportSingleSetPoint)
                    {
                        bool adjustHeatSetpoint = (bool)values[14]; bool adjustCoolSetPoint = (bool)values[13];
                        if (adjustHeatSetpoint || adjustCoolSetPoint)
                        {
                            int coolDrift = (int)values[10]; int heatDrift = (int)values[11]; int heatSetpoint = (int)values[12];
                            if (adjustHeatSetpoint)
                            {
                                // Heat adjustment starts the text with the target setpoint,
                                // converted by the domain helper, followed by the unit notation.
                                driftStr = string.Format("{0} {1}", LGDO.PresetAssignment.GetTargetSetPointInTemperatureUnit(heatSetpoint), temperatureUnit.Notation());
                            }

                            if (adjustCoolSetPoint)
                            {
                                // Cool adjustment appends the heat drift, the drift caption and
                                // the cool drift in parentheses after any heat text. TrimStart
                                // removes the leading space when heat was not adjusted, leaving
                                // just the bracketed part.
                                driftStr = string.Format("{0} ({1} {2} {3})", driftStr,
                                    string.Format("{0} {1}", LGDO.PresetAssignment.GetDriftValueInTemperatureUnit(heatDrift), temperatureUnit.Notation()),
                                    LGI.I18N.VisualIdManager.GetManager().GetString(I18NStringKey.HVACDrift), string.Format("{0} {1}", LGDO.PresetAssignment.GetDriftValueInTemperatureUnit(coolDrift), temperatureUnit.Notation())).TrimStart();
                            }
                        }
                        else
                        {
                            // When neither side is adjusted, the no-setpoint-change text takes the
                            // place of the drift part.
                            driftStr = LGI.I18N.VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.NoSetpointChangeString);
                        }
                    }

                    // The drift text goes directly before the schedule, mode and fan text from the
                    // HVAC helper. The single-setpoint flag is passed so that the helper does not
                    // add a second no-change prefix for these zones.
                    return driftStr + GetDisplayStringForValue(heatSetPoint, coolSetPoint, hvacScheduleState, (bool)values[3], temperatureUnit, hvacOperatingMode, hvacFanSpeed, availableSetPointValueForHVACZones, (zoneModelView != null && zoneModelView.DoesSupportSingleSetPoint));
                }
            }

            // The values[0] is the selected Value from the Combobox while the 
            // values[1] is the collection of the Value Display object associated with the domain property
            if (values[0] is int || values[0] is LGIO.VenetianBlindAffectedProperties)
            {
                // Level branch: element 1 must be a display-object collection and element 2 a
                // control type; otherwise control passes on to the occupancy check.
                if (values[1] is IEnumerable<LGIO.ParameterValueDisplayObject> && values[2] is LGI.DomainObjectFramework.ControlType)
                {
                    // Get the commandType
                    LGIO.AssignmentCommandType commandType = (values.Length >= 4 && values[3] != DependencyProperty.UnsetValue && values[3] != null) ? (LGIO.AssignmentCommandType)values[3] : LGIO.AssignmentCommandType.Normal;

                    // Get the controlType
                    LGI.DomainObjectFramework.ControlType controlType = (LGI.DomainObjectFramework.ControlType)values[2];
                    // Convert.ToInt32 also accepts the venetian blind enum value. The number is
                    // kept twice: level stays the selected value for the final lookup, while
                    // lockingOption may be replaced by element 6 below.
                    int lockingOption = Convert.ToInt32(values[0]);
                    int level = lockingOption;
                    IEnumerable<LGIO.ParameterValueDisplayObject> levelValueCollection = null;
                    // An assignment model view in element 9 takes precedence over element 1 as the
                    // source of level display objects.
                    PresetAssignmentModelView pamVM = (values.Count() >= 10) ? values[9] as PresetAssignmentModelView : null;
                    if (pamVM != null)
                    {
                        // create a copy to keep enum same
                        levelValueCollection = new List<LGIO.ParameterValueDisplayObject>(pamVM.LevelParameterCollection);
                    }
                    else
                    {
                        levelValueCollection = values[1] as IEnumerable<LGIO.ParameterValueDisplayObject>;
                    }

                    if (pamVM != null)
                    {
                        // Fade/flash and intensity assignments that have a model view show its
                        // intensity text and skip all level lookups.
                        if (commandType == LGIO.AssignmentCommandType.FadeFlash || commandType == LGIO.AssignmentCommandType.Intensity)
                        {
                            return pamVM.IntensityText;
                        }
                    }
                    // Condition test for DefaultableSetting
                    // The two parameters are locking and level parameters.
                    if (values.Length >= 5)
                    {
                        // The user-visible properties of phantom buttons are described by the
                        // rentable-space helper, using the assignment in element 9.
                        if (commandType == LGIO.AssignmentCommandType.UserVisibleProperties && controlType == LGI.DomainObjectFramework.ControlType.QSPhantomButtons)
                        {
                            PresetAssignmentModelView qsPhantomButtonModelView = values[9] as PresetAssignmentModelView;
                            if (qsPhantomButtonModelView != null)
                            {
                                return RentableSpaceModelView.CreateUserVisiblePropertyValuesString(qsPhantomButtonModelView);
                            }
                        }

                        // LED modules and louver shades replace the level collection with the
                        // values offered by the assignable object in element 4, so the lookup
                        // below matches that object's own options.
                        if (controlType == LGI.DomainObjectFramework.ControlType.LightModuleLed ||
                            controlType == LGI.DomainObjectFramework.ControlType.MotorizedMultiLouverShade ||
                            controlType == LGI.DomainObjectFramework.ControlType.MotorizedSingleLouverShade)
                        {
                            if (values[4] != DependencyProperty.UnsetValue && values[4] != null)
                            {
                                levelValueCollection = new List<LGIO.ParameterValueDisplayObject>(((AssignableObjectModelViewBase)values[4]).AssignableObject.GetListOfDisplayParameterValues());
                            }
                        }
                        else if (values[4] != DependencyProperty.UnsetValue && values[4] != null &&
                        values[3] is LGIO.AssignmentCommandType &&
                        (LGIO.AssignmentCommandType)values[3] == LGIO.AssignmentCommandType.Default)
                        {
                            AssignableObjectModelViewBase assignable = values[4] as AssignableObjectModelViewBase;
                            // For Default commands, a dimmer local load, or a true flag in element
                            // 5, shows the fade-rate-only text instead of a level.
                            if (assignable.AssociatedPresetAssignmentModelView != null && assignable.AssociatedPresetAssignmentModelView.IsDimmerLocalLoad)
                            {
                                return LGI.I18N.VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.LedDriverModuleFadeRateOnly);
                            }

                            if (values.Length >= 6 && values[5] != DependencyProperty.UnsetValue && (bool)values[5])
                            {
                                return LGI.I18N.VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.LedDriverModuleFadeRateOnly);
                            }

                        }
                    }

                    // Stays null unless a locked option is matched below; when set,
                    // GetDisplayStringForValue appends its text to the level.
                    LGIO.ParameterValueDisplayObject matchingLockingOptionValue = null;

                    // Get the value to display for dimmer value load
                    if (values.Length >= 9 && values[6] != DependencyProperty.UnsetValue &&
                                               values[7] != DependencyProperty.UnsetValue && values[7] != null)
                    {
                        // Element 6 holds the locking option and element 7 its list of display
                        // objects; element 8 is compared against UI contexts just below.
                        lockingOption = (int)values[6];
                        // A stored go-to-level setting replaces the normal level text unless
                        // element 8 is the AreaScenes or LoadShed context or element 4 is a
                        // light-phantom zone.
                        if(!((values[8] == QuantumResiUIContext.AreaScenes || values[8] == QuantumResiUIContext.LoadShed) ||
                        ((values[4] as ZoneModelView) != null &&  (values[4] as ZoneModelView).LoadType == LGI.DomainObjectFramework.LoadType.LightPhantom))
                        )
                        {
                            ZoneModelView zoneModelView = values[4] as ZoneModelView;

                            string gotToLevelInfo = null;
                            PresetAssignmentModelView pam = null;
                            // The zone's own assignment is preferred; element 9 is used only when
                            // there is no zone assignment and the array has more than nine
                            // elements.
                            if (zoneModelView != null && zoneModelView.AssociatedPresetAssignmentModelView != null)
                            {
                                pam = zoneModelView.AssociatedPresetAssignmentModelView;
                            }
                            else if (values.Length > 9)
                            {
                                pam = values[9] as PresetAssignmentModelView;
                            }

                            // Both bits of the mask 6 must be set in LevelOptions: a value of 6 or
                            // 7 selects the stored text, while 2 or 4 alone does not.
                            if (pam != null && (pam.LevelOptions & 6) == 6)
                            {
                                gotToLevelInfo = LGI.I18N.BelridorEnum.GetValueString(LGIO.Enums.GoToLevelOption.Stored, null);
                            }
                            // Only the three locked variants get a locking suffix; any other
                            // locking option leaves matchingLockingOptionValue null.
                            if (lockingOption == (int)LGI.Configuration.Enums.LockingOption.Locked || lockingOption == (int)LGI.Configuration.Enums.LockingOption.LockedWithPowerButton || lockingOption == (int)LGI.Configuration.Enums.LockingOption.LockedWithStatus)
                            {
                                matchingLockingOptionValue = ((List<LGIO.ParameterValueDisplayObject>)values[7]).FirstOrDefault(p => p.DisplayValue == lockingOption);
                            }
                            if (!string.IsNullOrEmpty(gotToLevelInfo))
                            {
                                if (matchingLockingOptionValue != null)
                                {
                                    // The go-to-level text is returned here, with the locked
                                    // option's text appended when there is one, so the switch
                                    // below is not reached.
                                    gotToLevelInfo += LGI.I18N.VisualIdManager.GetManager().GetString((I18NStringKey)stringIdToDisplayvalueInParenthesis, matchingLockingOptionValue.DisplayString);
                                }
                                return gotToLevelInfo;
                            }
                        }

                        // For these control types the locking option itself is the display value.
                        // Quantum and MyRoom products take the selection and the list from
                        // elements 0 and 1; other products keep element 6 and the list in element
                        // 7.
                        switch (controlType)
                        {
                            case LGI.DomainObjectFramework.ControlType.Dimmer:
                            case LGI.DomainObjectFramework.ControlType.NonDimmableLoad:
                            case LGI.DomainObjectFramework.ControlType.LWSJunction:
                            case LGI.DomainObjectFramework.ControlType.JunctionLevel:
                            case LGI.DomainObjectFramework.ControlType.Sivoia:
                            case LGI.DomainObjectFramework.ControlType.OperableWalls:
                            case LGI.DomainObjectFramework.ControlType.RSHVAC:
                            case LGI.DomainObjectFramework.ControlType.RSFAN:
                            case LGI.DomainObjectFramework.ControlType.RSWL:
                            case LGI.DomainObjectFramework.ControlType.GenericBelridorSerial:
                            case LGI.DomainObjectFramework.ControlType.LightPhantomButtons:
                                {
                                    List<LGIO.ParameterValueDisplayObject> levelValues = (List<LGIO.ParameterValueDisplayObject>)values[7];

                                    //Check here product type. 
                                    if (LGI.Configuration.ProductTypeExtensionMethods.IsQuantumOrMyRoomProduct(
                                    LGI.Configuration.GulliverConfiguration.Instance.ProductType))
                                    {
                                        lockingOption = (int)values[0];
                                        levelValues = (List<LGIO.ParameterValueDisplayObject>)values[1];
                                    }

                                    // The lookup is by DisplayValue equality, and the first match
                                    // wins when entries share a value.
                                    matchingLockingOptionValue = levelValues.FirstOrDefault(p => p.DisplayValue == lockingOption);

                                    return matchingLockingOptionValue.DisplayString;
                                }
                        }
                    }

                    // Other control types end up here. level is still the original element 0, and
                    // any locked option found above is appended as a suffix.
                    return GetDisplayStringForValue(level, levelValueCollection, controlType, commandType, matchingLockingOptionValue);
                }
            }

            // Okay. We need to display for Occupancy.
            // values[0] - AreaModelView
            // values[1] - OccupancyGroupModelView
            if (values[0] is AreaModelView)
            {
                // Occupancy branch: an occupancy group in element 1 selects the occupied,
                // unoccupied and stale text; without one, the area's Hyperion state and mode are
                // shown.
                AreaModelView areaModelView = values[0] as AreaModelView;
                OccupancyGroupModelView occupGroupModelView = values[1] as OccupancyGroupModelView;

                string displayString;

                if (occupGroupModelView != null)
                {
                    displayString = GetDisplayStringForOccupancySettings(areaModelView, occupGroupModelView);
                }
                else
                {
                    displayString = GetDisplayStringForHyperion(areaModelView);
                }
                return displayString;
            }
            // None of the recognised layouts matched, so null is returned rather than an empty
            // string.
            return null;
        }

        /// <summary>
        /// Joins the display strings of the area's Hyperion state and mode assignments with a comma
        /// and no space. A missing assignment leaves its part out, and a null area gives an empty
        /// string. Each lookup uses First, so the assignment's Level must have a matching entry in
        /// its collection, or InvalidOperationException is thrown.
        /// </summary>
        private static string GetDisplayStringForHyperion(AreaModelView area)
        {
            string displayString = string.Empty;
            if (area != null)
            {
                if (area.HyperionStatePresetAssignment != null)
                {
                    displayString = area.HyperionStatePresetAssignment.LevelParameterCollection.Where(levelValue => levelValue.DisplayValue == area.HyperionStatePresetAssignment.Level).First().DisplayString;
                }
                if (area.HyperionModePresetAssignment != null)
                {
                    string hyperionMode = area.HyperionModePresetAssignment.LevelParameterCollection.Where(levelValue => levelValue.DisplayValue == area.HyperionModePresetAssignment.Level).First().DisplayString;
                    if (string.IsNullOrEmpty(displayString))
                    {
                        displayString = hyperionMode;
                    }
                    else
                    {
                        displayString = string.Format("{0},{1}", displayString, hyperionMode);
                    }
                }
            }
            return displayString;
        }

        /// <summary>
        /// Builds up to three captioned parts, occupied, unoccupied and stale, joined by " / ",
        /// each using the display string that matches its assignment's Level. The occupied caption
        /// is added only when its text is non-empty, while the unoccupied and stale captions are
        /// always added. Example: with occupied and stale set and unoccupied absent, the result is
        /// "&lt;occupied caption&gt; - x / &lt;stale caption&gt; - y".
        /// </summary>
        private static string GetDisplayStringForOccupancySettings(AreaModelView area, OccupancyGroupModelView occGroup)
        {
            string displayString = string.Empty;

            if (area != null && occGroup != null)
            {
                if (occGroup.OccupiedLevelAssociatedPresetAssignment != null)
                {
                    // Like the other lookups here, First needs an entry whose DisplayValue equals
                    // the assignment's Level.
                    displayString = occGroup.OccupiedLevelAssociatedPresetAssignment.LevelParameterCollection.Where(levelValue => levelValue.DisplayValue == occGroup.OccupiedLevelAssociatedPresetAssignment.Level).First().DisplayString;
                    if (!string.IsNullOrEmpty(displayString))
                    {
                        displayString = LGI.I18N.VisualIdManager.GetManager().GetString(I18NStringKey.OccupiedLevelCaption) + " - " + displayString;
                    }
                }

                if (occGroup.UnoccupiedLevelAssociatedPresetAssignment != null)
                {
                    string unOccDislayString = occGroup.UnoccupiedLevelAssociatedPresetAssignment.LevelParameterCollection.Where(levelValue => levelValue.DisplayValue == occGroup.UnoccupiedLevelAssociatedPresetAssignment.Level).First().DisplayString;
                    unOccDislayString = LGI.I18N.VisualIdManager.GetManager().GetString(I18NStringKey.UnOccupiedLevelCaption) + " - " + unOccDislayString;

                    if (!string.IsNullOrEmpty(displayString))
                    {
                        displayString = displayString + " / " + unOccDislayString;
                    }
                    else
                    {
                        displayString = unOccDislayString;
                    }
                }

                if (occGroup.AssociatedPresetAssignmentModelView != null)
                {
                    string staleLevelString = occGroup.AssociatedPresetAssignmentModelView.LevelParameterCollection.Where(levelValue => levelValue.DisplayValue == occGroup.AssociatedPresetAssignmentModelView.Level).First().DisplayString;
                    staleLevelString = LGI.I18N.VisualIdManager.GetManager().GetString(I18NStringKey.StaleLevelCaption) + " - " + staleLevelString;

                    if (!string.IsNullOrEmpty(displayString))
                    {
                        displayString = displayString + " / " + staleLevelString;
                    }
                    else
                    {
                        displayString = staleLevelString;
                    }
                }
            }
            return displayString;
        }
        /// <summary>
        /// This function determines the display value of the level.
        /// </summary>
        /// <param name="level"></param>
        /// <param name="levelValueCollection"></param>
        /// <param name="controlType"></param>
        /// <param name="assignmentCommandType"></param>
        /// <returns></returns>
        private static string GetDisplayStringForValue(int level,
                                                       IEnumerable<LGIO.ParameterValueDisplayObject> levelValueCollection,
                                                       LGI.DomainObjectFramework.ControlType controlType,
                                                       LGIO.AssignmentCommandType assignmentCommandType,
                                                       LGIO.ParameterValueDisplayObject lockingOptionObject)
        {
            LGIO.ParameterValueDisplayObject valueDisplayObject = null;
            // The raw number is the fallback text. It is kept for whole-house shades and venetian
            // blinds, while white-tuning modules get a Kelvin string and every other type a
            // percent string.
            string value = level.ToString();
            if (controlType != LGI.DomainObjectFramework.ControlType.WholeHouseShade && controlType != LGI.DomainObjectFramework.ControlType.VenetianBlind && controlType != LGI.DomainObjectFramework.ControlType.LightModuleWhiteTuning)
            {
                value = LGI.Utilities.I18NUtilities.ConvertToPercentString(level, false);
            }
            else if (controlType == LGI.DomainObjectFramework.ControlType.LightModuleWhiteTuning)
            {
                value = LGI.Utilities.I18NUtilities.ConvertToKelvinString((ushort)level);
            }

            // Shade types ignore the collection. A Default command shows the defaultable-setting
            // text; otherwise the level is read as hundredths of a percent, so 5025 is passed as
            // 50.25.
            if (LGI.DomainObjectFramework.ControlTypeExtensionMethods.IsShadeControlType(controlType))
            {
                if (assignmentCommandType == LGIO.AssignmentCommandType.Default)
                {
                    value = LGI.I18N.VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.DefaultableSetting);
                }
                else
                {
                    value = LGI.Utilities.I18NUtilities.ConvertToPercentString((level / 100.0), 2); // hundredths: two decimals
                }
            }
            //Assignment command type is not Normal; get based on Command type DaliLightingModulemax, trim,fade
            else if (assignmentCommandType != LGIO.AssignmentCommandType.Normal)
            {
                // Non-Normal commands must match both the value and the command, since one
                // collection can hold entries for several command kinds with the same value;
                // without a match, the formatted number stays.
                valueDisplayObject = levelValueCollection.FirstOrDefault(val => val.DisplayValue == level && val.DisplayObjectCommand == assignmentCommandType);
                value = valueDisplayObject != null ? valueDisplayObject.DisplayString : value;
            }
            else
            {
                // Normal commands match on the value alone, and the first entry with that value
                // wins.
                valueDisplayObject = levelValueCollection.FirstOrDefault(val => val.DisplayValue == level);
                value = valueDisplayObject != null ? valueDisplayObject.DisplayString : value;
            }

            //Use Last State For and Default Normal --> Disabled
            if (controlType == LGI.DomainObjectFramework.ControlType.LightModuleLed
                    && assignmentCommandType == LGIO.AssignmentCommandType.Default)
            {
                // Applied after the lookup, so for LED modules with a Default command it overrides
                // any matched text.
                value = LGI.I18N.VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.DefaultableSetting);
            }

            if (lockingOptionObject != null)
            {
                // The locking suffix is added last, after any override, so it also follows the
                // defaultable-setting text.
                value += LGI.I18N.VisualIdManager.GetManager().GetString((I18NStringKey)stringIdToDisplayvalueInParenthesis, lockingOptionObject.DisplayString);
            }

            return value;
        }
        /// <summary>
        /// Builds the thermostat text. Schedule state, operating mode and fan speed each add ", "
        /// plus their localized name unless that name equals the localized NoChange name. The
        /// return type is object, but the value is always a string.
        /// </summary>
        private static object GetDisplayStringForValue(int heatSetPoint, int coolSetPoint, LGIO.HvacScheduleState hvacScheduleState, bool adjustSetpoints, LGI.TemperatureUnitType temperatureUnit, LGIO.HvacOperatingMode hvacOperatingMode, LGIO.HvacFanSpeed hvacFanSpeed, LGMV.AvailableSetPointValueForHVACZones availableSetPointValueForHVACZones, bool doesSupportSingleSetPoint)
        {
            string displayString = string.Empty;
            string scheduleStateString = LGI.I18N.BelridorEnum.GetValueString(hvacScheduleState, null);
            // The check compares localized text, not enum values, so any state whose text equals
            // the NoChange text is dropped too.
            if (string.Equals(scheduleStateString, LGI.I18N.BelridorEnum.GetValueString(LGIO.HvacScheduleState.NoChange, null)))
            {
                scheduleStateString = string.Empty;
            }
            else
            {
                scheduleStateString = ", " + scheduleStateString;
            }
            string operatingModeString = LGI.I18N.BelridorEnum.GetValueString(hvacOperatingMode, null);

            if (string.Equals(operatingModeString, LGI.I18N.BelridorEnum.GetValueString(LGIO.HvacOperatingMode.NoChange, null)))
            {
                operatingModeString = string.Empty;
            }
            else
            {
                operatingModeString = ", " + operatingModeString;
            }
            string fanSpeedString = LGI.I18N.BelridorEnum.GetValueString(hvacFanSpeed, null);

            if (string.Equals(fanSpeedString, LGI.I18N.BelridorEnum.GetValueString(LGIO.HvacFanSpeed.NoChange, null)))
            {
                fanSpeedString = string.Empty;
            }
            else
            {
                fanSpeedString = ", " + fanSpeedString;
            }
            // The parts are joined with single spaces. Example: with schedule NoChange, the result
            // is " , <mode> , <fan>"; with all three at NoChange, it is just two spaces.
            displayString = scheduleStateString + " " + operatingModeString + " " + fanSpeedString;

            // When setpoints are adjusted, the setpoint text comes first: heat-only zones show the
            // heat setpoint with the heat caption, cool-only zones the cool setpoint with the cool
            // caption, and any other zone both setpoints as "heat unit / cool unit".
            if (adjustSetpoints)
            {
                if (availableSetPointValueForHVACZones == LGMV.AvailableSetPointValueForHVACZones.HeatOnly)
                {
                    displayString = string.Concat(LGDO.PresetAssignment.GetTargetSetPointInTemperatureUnit(heatSetPoint), " ",
                            temperatureUnit.Notation(), " (", LGI.I18N.VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.HeatSetpoint), ") ", displayString);
                }
                else
                if (availableSetPointValueForHVACZones == LGMV.AvailableSetPointValueForHVACZones.CoolOnly)
                {
                    displayString = string.Concat(LGDO.PresetAssignment.GetTargetSetPointInTemperatureUnit(coolSetPoint), " ",
                            temperatureUnit.Notation(), " (", LGI.I18N.VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.CoolSetpoint), ") ", displayString);
                }
                else
                {
                    displayString = string.Concat(LGDO.PresetAssignment.GetTargetSetPointInTemperatureUnit(heatSetPoint), " ",
                    temperatureUnit.Notation(), " / ", LGDO.PresetAssignment.GetTargetSetPointInTemperatureUnit(coolSetPoint), " ",
                    temperatureUnit.Notation(), " ", displayString);
                }
            }
            else if (!(doesSupportSingleSetPoint))
            {
                // Without an adjustment, only zones lacking single-setpoint support get the
                // no-change prefix here; DisplayValue writes that text itself for single-setpoint
                // zones.
                displayString = LGI.I18N.VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.NoSetpointChangeString) + displayString;
            }

            return displayString;
        }
        #endregion

        #region DisplayFadeValue
        /// <summary>
        /// Displays the fade value.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <param name="parameter">The parameter.</param>
        /// <returns></returns>
        public static string DisplayFadeValue(object values, object parameter)
        {
            // An unresolved binding gives empty text; any value that is not an int gives null.
            if (values == DependencyProperty.UnsetValue)
            {
                return string.Empty;
            }

            if (values is int)
            {
                // Stored values count quarter seconds, so 10 becomes 2.5 seconds.
                double valueInSeconds = Convert.ToInt32(values) / QuarterSecondFactor; // For 1 second the value will be 4 in db
                // Convert.ToInt32 rounds halves to even, so the whole part can be above the value,
                // and the fraction is then negative before it is rounded to a quarter step. For 7:
                // 1.75 converts to 2, the fraction -0.25 gives -1 step, and 2 - 0.25 yields 1.75.
                // For 10: 2.5 converts to 2, and 0.5 gives 2 steps, so the result is 2.5.
                double roundUpValue = Math.Round((valueInSeconds - Convert.ToInt32(valueInSeconds)) / TimeValueIncrementStep, 0, MidpointRounding.AwayFromZero) * TimeValueIncrementStep;
                // Convert.ToString uses the current culture, so the decimal separator follows it.
                string displayValueString = Convert.ToString(Convert.ToInt32(valueInSeconds) + roundUpValue);
                if (parameter != null)
                {
                    // A parameter is read as a string key, and the seconds text is formatted into
                    // that localized string; without a parameter, the bare number is returned.
                    LGI.I18N.I18NStringKey stringKey = LGI.I18N.I18NStringKey.FromObject(parameter);
                    displayValueString = I18Manager.GetString(stringKey, displayValueString);
                }
                else
                {
                    return displayValueString;
                }

                return displayValueString;
            }

            return null;
        }
        #endregion

        #region DisplayDelayValue
        /// <summary>
        /// Displays the delay value.
        /// </summary>
        /// <param name="fadeValue">The fade value.</param>
        /// <param name="delayValue">The delay value.</param>
        /// <param name="parameter">The parameter.</param>
        /// <returns></returns>
        public static string DisplayDelayValue(object fadeValue, object delayValue, object parameter)
        {
            // The fade is converted to seconds text first, without a format key, so the
            // subtraction below works on the bare number.
            string fadeValueInSeconds = DisplayFadeValue(fadeValue, null);
            if (delayValue == DependencyProperty.UnsetValue)
            {
                return string.Empty;
            }

            if (delayValue is int)
            {
                // The fade text is parsed back with Convert.ToInt32 and subtracted from the raw
                // delay; a null fade text, as returned for a non-int fade, counts as 0. Example: a
                // fade of 8 gives "2", so a delay of 10 shows 8.
                string displayDelayValue = Convert.ToString(Convert.ToInt32(delayValue) - Convert.ToInt32(fadeValueInSeconds));
                if (parameter != null)
                {
                    LGI.I18N.I18NStringKey stringKey = LGI.I18N.I18NStringKey.FromObject(parameter);
                    // Formatted through the same cached reader as DisplayFadeValue when a key is
                    // given.
                    displayDelayValue = I18Manager.GetString(stringKey, displayDelayValue);
                }
                else
                {
                    return displayDelayValue;
                }

                return displayDelayValue;
            }
            return null;
        }
        #endregion

        #endregion

        #region Internal Static Methods

        #region ConvertLevelValueFromStringToInt32

        /// <summary>
        /// Converts the level value from string to int32.
        /// </summary>
        /// <param name="expectedLevelValue">The expected level value.</param>
        /// <param name="result">The result.</param>
        /// <returns></returns>
        internal static bool ConvertLevelValueFromStringToInt32(string expectedLevelValue, out int result)
        {
            // Strips a trailing percent sign of the current culture, or else the Kelvin sign, then
            // parses what is left. Example: "75%" becomes "75" and parses to 75, returning true;
            // text that does not parse returns false with result 0.
            bool returnType = false;

            // Trim affects only the suffix test; the removal helpers receive the untrimmed text,
            // and int.TryParse itself accepts surrounding whitespace.
            if (expectedLevelValue.Trim().EndsWith(LGI.I18N.I18NManager.CurrentCulture.NumberFormat.PercentSymbol))
            {
                expectedLevelValue = LGI.Utilities.I18NUtilities.RemovePercentSymbol(expectedLevelValue);
            }
            else if (expectedLevelValue.Trim().EndsWith(LGI.Utilities.I18NUtilities.KelvinSign))
            {
                expectedLevelValue = LGI.Utilities.I18NUtilities.RemoveKelvinSymbol(expectedLevelValue);
            }

            if (int.TryParse(expectedLevelValue, out result))
            {
                returnType = true;
            }

            return returnType;
        }
        #endregion

        #endregion
    }
}
