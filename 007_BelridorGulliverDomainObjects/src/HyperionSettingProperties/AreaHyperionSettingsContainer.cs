/*
 * Presents one area's settings for automatic sun-driven shade control as a single object. Its
 * current inner state is either the project-wide defaults or the area's own stored record. Reads
 * go straight to the current state. Writes go through SetPropertyValue, which stores the value and
 * then records on the owning area the id of the record now in use. The four UseDefault flags drive
 * switching: clearing any flag first makes the state local, and setting a flag moves back to the
 * defaults only once all four are set. GetPropertyValue turns the exported values into report
 * text, keyed by their Exportable captions.
 */
using System;
using System.Text;

using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects.HyperionSettingProperties
{
    internal class AreaHyperionSettingsContainer : AreaHyperionSettingsState
    {

        /// <summary>
        /// Current state, an AreaHyperionSettingsGlobal or an AreaHyperionSettingsLocal. It is
        /// replaced by ChangeToLocal, ChangeToGlobal and LoadChildInternal, and set to null by
        /// Clear. After Clear every property access fails until LoadChildInternal assigns a new
        /// state.
        /// </summary>
        private IAreaHyperionSettingsState state;

        public AreaHyperionSettingsContainer(Area owner)
            : base(owner)
        {
            // Fetch returns null when the area has no stored record of its own, and the area then
            // follows the project-wide defaults.
            state = AreaHyperionSettingsLocal.Fetch(owner);
            if (state == null)
            {
                state = new AreaHyperionSettingsGlobal(owner);
            }
        }

        /// <summary>
        /// GetPropertyValue switches on the caption in each Exportable attribute. A caption changed
        /// here without the matching case there makes that report cell come out as an empty string.
        /// </summary>
        [Exportable("minimum time between shade movement", 7, ExportableReportingOptions.HyperionIncludeInFloorPlanReport)]
        public override ushort? MinTimeBetweenShadeMovements
        {
            get { return state.MinTimeBetweenShadeMovements; }
            // While the state is global, this write reaches the base setter and lands on the
            // project-wide record, so every area that follows the defaults sees the new value.
            set { SetPropertyValue("MinTimeBetweenShadeMovements", value); }
        }

        /// <summary>
        /// Unlike its neighbours, this property has no Exportable caption and no case in
        /// GetPropertyValue.
        /// </summary>
        public override byte? MaxShadeMovementsPerDay
        {
            get { return state.MaxShadeMovementsPerDay; }
            set { SetPropertyValue("MaxShadeMovementsPerDay", value); }
        }

        [Exportable("Hyperion will move shade to", 8, ExportableReportingOptions.HyperionIncludeInFloorPlanReport)]
        public override HyperionBehavior? HyperionBehavior
        {
            get { return state.HyperionBehavior; }
            set { SetPropertyValue("HyperionBehavior", value); }
        }

        [Exportable("Manual override", 9, ExportableReportingOptions.HyperionIncludeInFloorPlanReport)]
        public override ushort? OverrideTime
        {
            get { return state.OverrideTime; }
            set { SetPropertyValue("OverrideTime", value); }
        }

        [Exportable("Start hyperion time", 10, ExportableReportingOptions.HyperionIncludeInFloorPlanReport)]
        public override ushort? HyperionStartTimeOfDay
        {
            get { return state.HyperionStartTimeOfDay; }
            set { SetPropertyValue("HyperionStartTimeOfDay", value); }
        }

        [Exportable("End hyperion time", 11, ExportableReportingOptions.HyperionIncludeInFloorPlanReport)]
        public override ushort? HyperionEndTimeOfDay
        {
            get { return state.HyperionEndTimeOfDay; }
            set { SetPropertyValue("HyperionEndTimeOfDay", value); }
        }

        /// <summary>
        /// Not exported on its own; GetPropertyValue folds it into the Start hyperion time text.
        /// </summary>
        public override short? OffsetStartTimeOfDay
        {
            get { return state.OffsetStartTimeOfDay; }
            set { SetPropertyValue("OffsetStartTimeOfDay", value); }
        }

        public override short? OffsetEndTimeOfDay
        {
            get { return state.OffsetEndTimeOfDay; }
            set { SetPropertyValue("OffsetEndTimeOfDay", value); }
        }

        [Exportable("When hyperion schedule ends system should", 12, ExportableReportingOptions.HyperionIncludeInFloorPlanReport)]
        public override HyperionEndBehaviourEnum? HyperionEndBehaviour
        {
            get { return state.HyperionEndBehaviour; }
            set { SetPropertyValue("HyperionEndBehaviour", value); }
        }

        [Exportable("Work surface height", 5, ExportableReportingOptions.HyperionIncludeInFloorPlanReport)]
        public override double WorkSurfaceHeight
        {
            get { return state.WorkSurfaceHeight; }
            set { SetPropertyValue("WorkSurfaceHeight", value); }
        }

        [Exportable("Maximum sunlight penetration", 6, ExportableReportingOptions.HyperionIncludeInFloorPlanReport)]
        public override double MaxSunlightPenetration
        {
            get { return state.MaxSunlightPenetration; }
            set { SetPropertyValue("MaxSunlightPenetration", value); }
        }

        public override bool UseDefaultHyperionBehaviorSettings
        {
            get { return state.UseDefaultHyperionBehaviorSettings; }
            set
            {
                // The order of the two steps matters. Turning the flag on only gets past this
                // check while the state is local, because the global state always reports true.
                // The flag is stored in the local record first so that ChangeToGlobal can see all
                // four flags. Turning it off makes the state local first, because the global state
                // overrides only the getter and its inherited setter throws
                // NotImplementedException.
                if (UseDefaultHyperionBehaviorSettings != value)
                {
                    if (value)
                    {
                        SetPropertyValue("UseDefaultHyperionBehaviorSettings", value);
                        // Example: if the manual-override flag is still false, UseDefaultSettings
                        // stays false. The area then stays local with only behaviour marked as
                        // default, and it switches when the last of the four flags is set.
                        ChangeToGlobal();
                    }
                    else
                    {
                        // From global this creates a new record for the area, and the false flag
                        // is then written into that record.
                        ChangeToLocal();
                        SetPropertyValue("UseDefaultHyperionBehaviorSettings", value);
                    }
                }
            }
        }

        public override bool UseDefaultHyperionManualOverrideSettings
        {
            get { return state.UseDefaultHyperionManualOverrideSettings; }
            set
            {
                // Same ordering as the behaviour flag: when turning on, store the flag and then
                // try global; when turning off, go local and then store the flag.
                if (UseDefaultHyperionManualOverrideSettings != value)
                {
                    if (value)
                    {
                        SetPropertyValue("UseDefaultHyperionManualOverrideSettings", value);
                        ChangeToGlobal();
                    }
                    else
                    {
                        ChangeToLocal();
                        SetPropertyValue("UseDefaultHyperionManualOverrideSettings", value);
                    }
                }
            }
        }

        public override bool UseDefaultHyperionNighttimeSettings
        {
            get { return state.UseDefaultHyperionNighttimeSettings; }
            set
            {
                // Same store-then-global and local-then-store ordering as the behaviour flag.
                if (UseDefaultHyperionNighttimeSettings != value)
                {
                    if (value)
                    {
                        SetPropertyValue("UseDefaultHyperionNighttimeSettings", value);
                        ChangeToGlobal();
                    }
                    else
                    {
                        ChangeToLocal();
                        SetPropertyValue("UseDefaultHyperionNighttimeSettings", value);
                    }
                }
            }
        }

        public override bool UseDefaultHyperionWorkEnvironmentSettings
        {
            get { return state.UseDefaultHyperionWorkEnvironmentSettings; }
            set
            {
                // Same ordering as the behaviour flag.
                if (UseDefaultHyperionWorkEnvironmentSettings != value)
                {
                    if (value)
                    {
                        SetPropertyValue("UseDefaultHyperionWorkEnvironmentSettings", value);
                        ChangeToGlobal();
                    }
                    else
                    {
                        ChangeToLocal();
                        SetPropertyValue("UseDefaultHyperionWorkEnvironmentSettings", value);
                    }
                }
            }
        }

        /// <summary>
        /// The record behind every value: the first project domain's settings while global, or the
        /// area's own record while local.
        /// </summary>
        public override IHyperionSettings Settings
        {
            get { return state.Settings; }
        }

        /// <summary>
        /// True only when all four flags are true. It is always true for the global state, whose
        /// four getters return constants.
        /// </summary>
        public bool UseDefaultSettings
        {
            get { return UseDefaultHyperionBehaviorSettings && UseDefaultHyperionManualOverrideSettings && UseDefaultHyperionNighttimeSettings && UseDefaultHyperionWorkEnvironmentSettings; }
        }

        /// <summary>
        /// Returns the report text for one Exportable caption. Numbers are followed by a localized
        /// unit string: Measurement_Unit_Feet for the two distances and Second_Hours_Lowercase for
        /// the two durations.
        /// </summary>
        internal object GetPropertyValue(string exportablePropertyName)
        {
            // string.Empty is the answer both for an unknown caption and for any value that is
            // null.
            object value = string.Empty;
            switch (exportablePropertyName)
            {
                case "Work surface height":
                    // Example: a height of 2.5 yields "2.5", a space, and the string for key
                    // Measurement_Unit_Feet. The number uses String.Format's default formatting
                    // under the current culture.
                    value = String.Format("{0} {1}", WorkSurfaceHeight, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Measurement_Unit_Feet));
                    break;
                case "Maximum sunlight penetration":
                    value = String.Format("{0} {1}", MaxSunlightPenetration,BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Measurement_Unit_Feet));
                    break;
                case "minimum time between shade movement":
                    if (MinTimeBetweenShadeMovements.HasValue)
                    {
                        value = String.Format("{0} {1}", MinTimeBetweenShadeMovements, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Second_Hours_Lowercase));
                    }
                    break;
                case "Hyperion will move shade to":
                    if (HyperionBehavior.HasValue)
                    {
                        value = BelridorEnum.GetValueString(HyperionBehavior);
                    }
                    break;
                case "Manual override":
                    if (OverrideTime.HasValue)
                    {
                        // The largest ushort, 65535, is shown as the Override_time_Caption string
                        // rather than as a number. Any other value, for example 120, becomes "120"
                        // followed by the Second_Hours_Lowercase string.
                        if (Convert.ToUInt16(OverrideTime) == UInt16.MaxValue)
                        {
                            value = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Override_time_Caption);
                        }
                        else
                        {
                            value = String.Format("{0} {1}", OverrideTime,BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Second_Hours_Lowercase));
                        }
                    }
                    break;
                case "Start hyperion time":
                    {
                        if (HyperionStartTimeOfDay.HasValue)
                        {
                            // Convert.ToInt32 returns 0 for a null offset, so a missing offset is
                            // passed to ConvertToAMPMTimeForTimeClock as 0.
                            value = ImportExportCsvUtility.ConvertToAMPMTimeForTimeClock(Convert.ToUInt16(HyperionStartTimeOfDay), Convert.ToInt32(OffsetStartTimeOfDay));
                        }
                        break;
                    }
                case "End hyperion time":
                    {
                        if (HyperionEndTimeOfDay.HasValue)
                        {
                            // The end time pairs with OffsetEndTimeOfDay in the same way, with a
                            // null offset passed as 0.
                            value = ImportExportCsvUtility.ConvertToAMPMTimeForTimeClock(Convert.ToUInt16(HyperionEndTimeOfDay), Convert.ToInt32(OffsetEndTimeOfDay));
                        }
                        break;
                    }
                case "When hyperion schedule ends system should":
                    {
                        if (HyperionEndBehaviour.HasValue)
                        {
                            value = BelridorEnum.GetValueString(HyperionEndBehaviour);
                        }
                        break;
                    }
            }
            return value;
        }

        /// <summary>
        /// Unconditional. From global it creates a new local record; from local it keeps the same
        /// state object.
        /// </summary>
        public override IAreaHyperionSettingsState ChangeToLocal()
        {
            state = state.ChangeToLocal();
            return state;
        }

        public override IAreaHyperionSettingsState ChangeToGlobal()
        {
            // Guard: the area leaves its own record only when all four flags say default. A local
            // state's ChangeToGlobal clears its record, so passing this check with any flag false
            // would delete a record that a flag still asks for.
            if (UseDefaultSettings)
            {
                // For a local state this clears the area's record and returns a new global state;
                // for a global state it returns the same object.
                state = state.ChangeToGlobal();
            }
            return state;
        }

        /// <summary>
        /// Unboxes value to each property's exact type, so the boxed value must match. For example,
        /// a boxed int sent for a ushort property throws InvalidCastException, and null sent for a
        /// double property throws. A name not listed changes nothing, but the id below is still
        /// written.
        /// </summary>
        private void SetPropertyValue(string propertyName, object value)
        {
            switch (propertyName)
            {
                case "MinTimeBetweenShadeMovements":
                    state.MinTimeBetweenShadeMovements = (ushort?)value;
                    break;
                case "MaxShadeMovementsPerDay":
                    state.MaxShadeMovementsPerDay = (byte?)value;
                    break;
                case "HyperionBehavior":
                    state.HyperionBehavior = (HyperionBehavior?)value;
                    break;
                case "OverrideTime":
                    state.OverrideTime = (ushort?)value;
                    break;
                case "HyperionStartTimeOfDay":
                    state.HyperionStartTimeOfDay = (ushort?)value;
                    break;
                case "HyperionEndTimeOfDay":
                    state.HyperionEndTimeOfDay = (ushort?)value;
                    break;
                case "OffsetStartTimeOfDay":
                    state.OffsetStartTimeOfDay = (short?)value;
                    break;
                case "OffsetEndTimeOfDay":
                    state.OffsetEndTimeOfDay = (short?)value;
                    break;
                case "HyperionEndBehaviour":
                    state.HyperionEndBehaviour = (HyperionEndBehaviourEnum?)value;
                    break;
                case "WorkSurfaceHeight":
                    state.WorkSurfaceHeight = (double)value;
                    break;
                case "MaxSunlightPenetration":
                    state.MaxSunlightPenetration = (double)value;
                    break;
                case "UseDefaultHyperionBehaviorSettings":
                    state.UseDefaultHyperionBehaviorSettings = (bool)value;
                    break;
                case "UseDefaultHyperionManualOverrideSettings":
                    state.UseDefaultHyperionManualOverrideSettings = (bool)value;
                    break;
                case "UseDefaultHyperionNighttimeSettings":
                    state.UseDefaultHyperionNighttimeSettings = (bool)value;
                    break;
                case "UseDefaultHyperionWorkEnvironmentSettings":
                    state.UseDefaultHyperionWorkEnvironmentSettings = (bool)value;
                    break;
                default:
                    break;
            }
            // After every write the owning area points at the record now in use: the project-wide
            // record while global, or the area's own record while local.
            this.Owner.HyperionSettingsId = state.Settings.Id;
        }

        public override void Clear()
        {
            // For a local state this clears the stored area record; the global state inherits the
            // empty base Clear. The state is then dropped.
            state.Clear();
            state = null;
        }

        public override void LoadChildInternal(AreaHyperionSettings settings)
        {
            // Replaces the current state with a local one wrapping the given record, without
            // clearing the previous state first.
            state = AreaHyperionSettingsLocal.LoadFrom(settings, Owner);
        }
    }
}
