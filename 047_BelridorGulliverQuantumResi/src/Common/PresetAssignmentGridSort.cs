/*
 * Orders rows of the scene-assignment grid by the text each column displays rather than by raw
 * values. CompareInternal picks a column from SortMemberPath and asks the matching Get...String
 * helper for the text of both rows. CompareStrings then ranks the two strings with an alphanumeric
 * comparer and flips the sign for descending order. The helpers read each row's model view
 * together with the current state of the owning grid view model (programming type, selected
 * action, preset type) and localized strings, so the same row can sort differently as that state
 * changes. Columns not listed fall back to the base sort.
 */
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.ModelViews;
using PresetType = Belridor.Gulliver.ModelViews.PresetType;
using System;
using System.ComponentModel;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.QuantumResi.Programming;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure;

namespace Belridor.Gulliver.QuantumResi.Common
{
    public class PresetAssignmentGridSort : CustomSort
    {
        /// <summary>
        /// These values must equal the SortMemberPath of the grid columns; a column whose path
        /// matches none of them falls through to the base comparison.
        /// </summary>
        protected const string LevelPropertyName = "Level";
        /// <summary>
        /// The description column is identified by this binding path, but its sort key comes from
        /// GetDescriptionString and can differ from FullPath, for example for daylighting or
        /// occupancy groups.
        /// </summary>
        protected const string ItemDescriptionPropertyName = "AssignableObjectModelView.FullPath";
        protected const string DelayPropertyName = "Delay";
        protected const string FadePropertyName = "Fade";
        protected const string TrimPropertyName = "Trim";

        /// <summary>
        /// Read at every comparison, not only at construction, so sorting reflects whatever
        /// selection the view model holds at that moment.
        /// </summary>
        private readonly PresetAssignmentGridViewModelBase presetAssignmentViewModel;
        private readonly AlphaNumericStringComparer stringComparer = new AlphaNumericStringComparer();
        /// <summary>
        /// Fetched once per sort object; all localized labels, such as the no-preset text, come
        /// from this reader.
        /// </summary>
        private readonly IBelridorI18NReaderInstance stringReader = BelridorI18NReader.GetReader().GetInstance();
        #region -- Constructors --
        public PresetAssignmentGridSort(DataGridCustomSortCellArgs args, PresetAssignmentGridViewModelBase presetAssignmentViewModel)
            : base(args)
        {
            this.presetAssignmentViewModel = presetAssignmentViewModel;
        }

        #endregion -- Constructors --

        #region -- Protected Methods --

        /// <summary>
        /// Both arguments are cast with as, so a row that is not a PresetAssignmentModelView
        /// becomes null. The helpers then return an empty string, or the no-preset text for fade,
        /// and such rows sort together instead of throwing.
        /// </summary>
        protected override int CompareInternal(object object1, object object2)
        {
            var presetAssignmentModelView1 = object1 as PresetAssignmentModelView;
            var presetAssignmentModelView2 = object2 as PresetAssignmentModelView;

            switch (SortMemberPath)
            {
                case ItemDescriptionPropertyName:
                    return CompareStrings(GetDescriptionString(presetAssignmentModelView1), GetDescriptionString(presetAssignmentModelView2));
                case LevelPropertyName:
                    return CompareStrings(GetSettingString(presetAssignmentModelView1), GetSettingString(presetAssignmentModelView2));
                case FadePropertyName:
                    return CompareStrings(GetFadeString(presetAssignmentModelView1), GetFadeString(presetAssignmentModelView2));
                case DelayPropertyName:
                    return CompareStrings(GetDelayString(presetAssignmentModelView1), GetDelayString(presetAssignmentModelView2));
                case TrimPropertyName:
                    return CompareStrings(GetTrimString(presetAssignmentModelView1), GetTrimString(presetAssignmentModelView2));
                default:
                    // Unrecognized columns pass the cast values to the base sort, so rows of
                    // another type arrive there as null.
                    return base.CompareInternal(presetAssignmentModelView1, presetAssignmentModelView2);
            }
        }

        /// <summary>
        /// Builds the level column text by testing cases in a fixed order, with the first match
        /// winning: HVAC zones, thermostat commands, Quantum shading, single-scene programming,
        /// Chroma zones, then the general level display.
        /// </summary>
        protected string GetSettingString(PresetAssignmentModelView modelView)
        {
            if (modelView == null || modelView.AssignableObjectModelView == null)
            {
                return string.Empty;
            }
            AssignableObjectModelViewBase assignableObjectModelView = modelView.AssignableObjectModelView;
            if (assignableObjectModelView.ControlType == ControlType.HeatingVentilationAirConditioning)
            {
                if (assignableObjectModelView is HVACZoneModelView hvacModelView)
                {
                    return PresetAssignmentDisplayParameterConverter.DisplayValue(new object[] { modelView.HeatSetPoint, modelView.CoolSetPoint, assignableObjectModelView.ControlType, modelView.AdjustSetPoints, modelView.HvacScheduleStateValue, ProjectModelView.GetInstance.TemperatureUnits, modelView.HvacOperatingModeValue, modelView.HvacFanSpeedValue, hvacModelView.AvailableSetPointValueForHVACZones, assignableObjectModelView, modelView.PositiveDeltaValue, modelView.NegativeDeltaValue, modelView.TargetSetPoint, modelView.AdjustDeltaValues, modelView.AdjustTarget, hvacModelView.AssignedFixtureModelView.AvailableOperatingModes });
                }
            }

            // Reached for an HVAC zone only when its model view is not an HVACZoneModelView, since
            // that type already returned above.
            if (assignableObjectModelView.ControlType == ControlType.HeatingVentilationAirConditioning && modelView.AssignmentCommandType == AssignmentCommandType.SetThermostat)
            {
                return stringReader.GetString(I18NStringKey.NoPreset);
            }

            // Under Quantum lighting control a curtain shows open/closed and any type other than
            // fan control or venetian blind shows open/off/closed. A venetian blind shows its
            // affected value, and only a fan control reaches the dash.
            if (presetAssignmentViewModel.SelectedProgrammingModelView != null && presetAssignmentViewModel.SelectedProgrammingModelView.LightingControlType == LightingControlType.Quantum)
            {
                if (assignableObjectModelView.ShadeType == ShadeType.Curtain)
                {
                    return stringReader.GetString(I18NStringKey.OpenClosed);
                }

                if (assignableObjectModelView.ControlType != ControlType.FanControl && assignableObjectModelView.ControlType != ControlType.VenetianBlind)
                {
                    return stringReader.GetString(I18NStringKey.OpenOffClosed);
                }

                if (assignableObjectModelView.ControlType == ControlType.VenetianBlind)
                {
                    return PresetAssignmentDisplayParameterConverter.DisplayValue(new object[] { modelView.VenetianBlindAffectedValue, modelView.VenetianAffectedParameterCollection, assignableObjectModelView.ControlType });
                }

                return "-";
            }

            // Single-scene programming shows a value only for venetian blinds; every other type
            // sorts as the dash.
            if (presetAssignmentViewModel.IsSingleSceneProgrammingModelTypeSelected)
            {
                if (assignableObjectModelView.ControlType == ControlType.VenetianBlind)
                {
                    return PresetAssignmentDisplayParameterConverter.DisplayValue(new object[] { modelView.VenetianBlindAffectedValue, modelView.VenetianAffectedParameterCollection, assignableObjectModelView.ControlType });
                }

                return "-";
            }

            // Chroma zones, unless the selected action is load-shed definition, sort by the level
            // symbol, a space and the zone display string, so the symbol decides the order first.
            // A null selected action counts as not defining load shed.
            if (!presetAssignmentViewModel.IsSingleSceneProgrammingModelTypeSelected && assignableObjectModelView.ObjectType == ObjectType.ChromaZone)
            {
                if (presetAssignmentViewModel.SelectedProgramAction == null || !presetAssignmentViewModel.SelectedProgramAction.Equals(ProgramAction.DefineLoadShed))
                {
                    var symbol = ChromaZoneDisplayStringCalculator.GetLevelText(modelView.Level, modelView.NaturalShowObjectId);
                    return symbol + " " + modelView.ChromaZoneDisplayString;
                }
            }

            // All remaining cases, including Chroma zones while load shed is being defined, use
            // the general level display, which also takes locked-level data and the view model's
            // UI context.
            return PresetAssignmentDisplayParameterConverter.DisplayValue(new object[] { modelView.Level, 
                modelView.LevelParameterCollection, assignableObjectModelView.ControlType, modelView.AssignmentCommandType, 
                assignableObjectModelView, modelView.IsDimmerLocalLoad, modelView.LockedLevel, 
                modelView.LockedLevelParameterValueCollection, presetAssignmentViewModel.UIContext });
        }

        /// <summary>
        /// Builds the description sort key; it differs from the plain path only for the object
        /// types tested below.
        /// </summary>
        protected string GetDescriptionString(PresetAssignmentModelView modelView)
        {
            if (modelView == null || modelView.AssignableObjectModelView == null)
            {
                return string.Empty;
            }

            if (modelView.AssignableObjectModelView.ObjectType == ObjectType.DaylightingGroup)
            {
                // Uses the first associated area's full path, so a daylighting group is expected
                // to have at least one associated area; an empty list would throw here.
                return (modelView.AssignableObjectModelView as DaylightingGroupModelView).AssociatedAreas[0].GetFullPath();
            }

            if (modelView.AssignableObjectModelView.ObjectType == ObjectType.OccupancyGroup)
            {
                return (modelView.AssignableObjectModelView as OccupancyGroupModelView).FullNameWithAssociatedAreaNames;
            }

            var timeClockModelView = modelView.AssignableObjectModelView as TimeClockModelView;
            if (timeClockModelView != null && timeClockModelView.TimeClockType == TimeClockType.SolarClock)
            {
                // Every solar time clock yields the same localized events heading, so such rows
                // compare equal to one another.
                return stringReader.GetString(I18NStringKey.Events_heading);
            }

            if (modelView.AssignableObjectModelView.ControlType == ControlType.DeviceSensorAssociation)
            {
                return (modelView.AssignableObjectModelView as DeviceSensorAssociationModelView).AssociatedSensorNameIncludingHVACZone;
            }

            // Any other object sorts by its path with the root area left out.
            return modelView.AssignableObjectModelView.FullPathWithoutRootArea;
        }

        /// <summary>
        /// Returns empty for a null row; otherwise returns the delay text or the no-preset text.
        /// </summary>
        public string GetDelayString(PresetAssignmentModelView modelView)
        {
            if (modelView == null)
            {
                return string.Empty;
            }
            var naString = stringReader.GetString(I18NStringKey.NoPreset);
            // For a device-delay preset the fade and delay are shown together, except on dimmer
            // local loads, which go on to the checks below. A null preset container makes this
            // pattern test false.
            if (presetAssignmentViewModel.PresetContainerModelView?.PresetType is PresetType.DeviceDelayPreset && !modelView.IsDimmerLocalLoad)
            {
                return PresetAssignmentDisplayParameterConverter.DisplayDelayValue(modelView.Fade, modelView.Delay, TimeZSpanUnit.Seconds);
            }

            if (modelView.AssignableObjectModelView != null)
            {
                // Because && binds tighter than ||, this reads as (shade group programmed for
                // Hyperion) or delay disabled. The delay-enabled flag is consulted only when the
                // row has an assignable object.
                if (modelView.AssignableObjectModelView.ControlType == ControlType.ShadeGroup && modelView.IsPresetAssignmentProgrammedForHyperion ||
                                                !modelView.IsDelayEnabled)
                {
                    return naString;
                }
            }

            // The delay is formatted with the same seconds display used for fade values, and only
            // when the command parameters carry a delay.
            if (modelView.IsDelayPresentInCommandParameterCollection)
            {
                return PresetAssignmentDisplayParameterConverter.DisplayFadeValue(modelView.Delay, TimeZSpanUnit.Seconds);
            }
            return naString;
        }

        public string GetFadeString(PresetAssignmentModelView modelView)
        {
            // A null row or a row with fade disabled gives the no-preset text, so, unlike the
            // other helpers, a null row does not sort as empty here.
            if (modelView?.FadeEnabled == true)
            {
                return PresetAssignmentDisplayParameterConverter.DisplayFadeValue(modelView.Fade, TimeZSpanUnit.Seconds);
            }
            return stringReader.GetString(I18NStringKey.NoPreset);
        }

        public string GetTrimString(PresetAssignmentModelView modelView)
        {
            if (modelView == null || modelView.AssignableObjectModelView == null)
            {
                return string.Empty;
            }

            // HVAC zones show the green offset in the project's temperature unit. Celsius goes
            // through a relative conversion, and any other unit is treated as Fahrenheit and shown
            // unconverted.
            if (modelView.AssignableObjectModelView.ControlType == ControlType.HeatingVentilationAirConditioning)
            {
                if (ProjectModelView.GetInstance.TemperatureUnits == TemperatureUnitType.Celsius)
                {
                    // If the conversion yields null, ?. gives null and string concatenation treats
                    // it as empty, leaving only the Celsius notation.
                    return TemperatureConverter.GetRelativeCelsius(modelView.GreenOffset)?.ToString() + TemperatureUnitType.Celsius.Notation();
                }
                else
                {
                    return modelView.GreenOffset.ToString() + TemperatureUnitType.Fahrenheit.Notation();
                }
            }

            // Other zones show trim only when they support load shed; every remaining object falls
            // through to the no-preset text.
            if (modelView.AssignableObjectModelView is ZoneModelView zoneModelView && zoneModelView.DoesSupportLoadShed)
            {
                return PresetAssignmentDisplayParameterConverter.DisplayValue(new object[] { modelView.Trim, modelView.AssignmentCommandType, modelView.AssignableObjectModelView.ControlType });
            }

            return stringReader.GetString(I18NStringKey.NoPreset);
        }

        /// <summary>
        /// Negating the comparer result reverses the order for descending sorts, so the helpers
        /// compare in ascending sense and only this method applies the direction.
        /// </summary>
        protected int CompareStrings(string str1, string str2)
        {
            var result = stringComparer.CompareAlphaNumericStrings(str1, str2);
            if (SortDirection == ListSortDirection.Descending)
            {
                result *= -1;
            }

            return result;
        }

        #endregion -- Protected Methods --
    }
}
