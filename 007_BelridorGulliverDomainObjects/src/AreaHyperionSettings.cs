/*
 * Area-level daylight shade settings. The four setting groups (shade movement behavior, work
 * environment, manual override and nighttime) are held in container types that also carry a
 * per-group flag choosing defaults or custom values. These flags are exposed as the four
 * UseDefault properties. Their setters go through SetProperty and are applied by the
 * SetPropertyInternal override here, while every other property name passes to the base class.
 * Groups are created empty for new settings, read from a data reader for stored ones, and written
 * back as a set.
 */
using System;

using Belridor.Gulliver.Infrastructure.DatabaseFramework;

using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects.HyperionSettingProperties;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// This class represents all the Hyperion Settings at a Area level. 
    /// </summary>
    public class AreaHyperionSettings : HyperionSettingsBase<HyperionBehaviorSettingsContainer, HyperionManualOverrideSettingsContainer, HyperionNighttimeSettingsContainer, HyperionWorkEnvironmentSettingsContainer>,
        IAreaHyperionSettings,
        IHyperionSettings,
        IHyperionBehaviorSettingProperties,
        IHyperionManualOverrideSettingProperties, 
        IHyperionNighttimeSettingProperties, 
        IHyperionWorkEnvironmentSettingProperties,
        IAreaHyperionBehaviorSettingProperties,
        IAreaHyperionManualOverrideSettingProperties,
        IAreaHyperionNighttimeSettingProperties,
        IAreaHyperionWorkEnvironmentSettingProperties
    {
        /// <summary>
        /// Registers the field validation rules once for this type. Each rule is keyed by the
        /// property name string given here, which must match the name used when that property is
        /// set.
        /// </summary>
        static AreaHyperionSettings()
        {            
            WorkSurfaceHeightValidationRule.Create(typeof(AreaHyperionSettings), "WorkSurfaceHeight", I18NStringKey.AreaHyperionSettingsWorkSurfaceHeight);
            MaxSunlightPenetrationValidationRule.Create(typeof(AreaHyperionSettings), "MaxSunlightPenetration", I18NStringKey.AreaHyperionSettingsMaxSunlightPenetration);            
            ShadeMovementTimeValidationRule.Create(typeof(AreaHyperionSettings), "MinTimeBetweenShadeMovements", I18NStringKey.AreaHyperionSettingsMinTimeInShadeMovement);
            OverrideTimeValidationRule.Create(typeof(AreaHyperionSettings), "OverrideTime", I18NStringKey.AreaHyperionSettingsManualOverrideDuration);
            StartHyperionTimeValidationRule.Create(typeof(AreaHyperionSettings), "OffsetStartTimeOfDay", I18NStringKey.AreaHyperionSettingsStartTimeForHyperion);            
            EndHyperionTimeValidationRule.Create(typeof(AreaHyperionSettings), "OffsetEndTimeOfDay", I18NStringKey.AreaHyperionSettingsOffsetEndTimeOfDay);            
        }

		/// <summary>
		/// Parameterless constructor, which builds an instance with no name or parent.
		/// </summary>
		internal AreaHyperionSettings()
		{			
		}

        /// <summary>
        /// Reached only through CreateSettings; the base constructor receives the name and the
        /// Area.
        /// </summary>
        private AreaHyperionSettings(string name, Area belridorParent)
            : base(name, belridorParent)
		{
        }

        /// <summary>
        /// Fresh containers for settings that have no stored row.
        /// </summary>
        protected override void CreateLocalSettings()
        {
            shadeMovementBehavior = new HyperionBehaviorSettingsContainer();
            workEnvironmentSettings = new HyperionWorkEnvironmentSettingsContainer();
            manualOverrideSettings = new HyperionManualOverrideSettingsContainer();
            nighttimeSettings = new HyperionNighttimeSettingsContainer();
        }

        /// <summary>
        /// Builds all four containers from the same reader, which must already be positioned on the
        /// settings row.
        /// </summary>
        protected override void InitializeHyperionSettingsProperties(IBelridorDataReader reader)
        {
            shadeMovementBehavior = HyperionBehaviorSettingsContainer.CreateFrom(reader);
            workEnvironmentSettings = HyperionWorkEnvironmentSettingsContainer.CreateFrom(reader);
            manualOverrideSettings = HyperionManualOverrideSettingsContainer.CreateFrom(reader);
            nighttimeSettings = HyperionNighttimeSettingsContainer.CreateFrom(reader);
        }

        /// <summary>
        /// Each group writes its own values into the one writer, in the order behavior, nighttime,
        /// manual override, work environment.
        /// </summary>
        protected override void WriteHyperionSettingsProperties(IWriter writer)
        {
            ShadeMovementBehaviorSettings.WriteProperties(writer);
            NighttimeSettings.WriteProperties(writer);
            ManualOverrideSettings.WriteProperties(writer);
            WorkEnvironmentSettings.WriteProperties(writer);
        }

        /// <summary>
        /// Factory for new area settings attached to belridorParent.
        /// </summary>
        internal static AreaHyperionSettings CreateSettings(string name, Area belridorParent)
        {
            AreaHyperionSettings settings = new AreaHyperionSettings(name, belridorParent);
            return settings;
        }

       /// <summary>
        /// This value indicataes whether default behavior setting should be used or custom setting should be used
       /// </summary>
        public bool UseDefaultHyperionBehaviorSettings
        {
            // Reads straight from the behavior container. The setter does not touch the container
            // but goes through SetProperty under the same name, which SetPropertyInternal below
            // handles.
            get { return ShadeMovementBehaviorSettings.UseDefaultHyperionBehaviorSettings; }
            set { SetProperty("UseDefaultHyperionBehaviorSettings", value); }
        }           

       /// <summary>
        /// This value indicataes whether default manual override setting should be used or custom setting should be used
       /// </summary>
        public bool UseDefaultHyperionManualOverrideSettings
        {
            get { return ManualOverrideSettings.UseDefaultHyperionManualOverrideSettings; }
            // The name string must match the case label in SetPropertyInternal exactly, or the
            // value falls through to the base class.
            set { SetProperty("UseDefaultHyperionManualOverrideSettings", value); }
        } 

       /// <summary>
        /// This value indicataes whether default nighttime setting should be used or custom setting should be used
       /// </summary>
        public bool UseDefaultHyperionNighttimeSettings
        {
            get { return NighttimeSettings.UseDefaultHyperionNighttimeSettings; }
            set { SetProperty("UseDefaultHyperionNighttimeSettings", value); }
        } 

       /// <summary>
        /// This value indicataes whether default work environment setting should be used or custom setting should be used
       /// </summary>
        public bool UseDefaultHyperionWorkEnvironmentSettings
        {
            get { return WorkEnvironmentSettings.UseDefaultHyperionWorkEnvironmentSettings; }
            set { SetProperty("UseDefaultHyperionWorkEnvironmentSettings", value); }
        } 

        /// <summary>
        /// Validates the proposed value before any change. For the four UseDefault names it updates
        /// one container flag; any other name goes to the base class. It returns the value held
        /// before the call, boxed, whether or not it changed. Example: with
        /// UseDefaultHyperionNighttimeSettings false and true passed, the flag becomes true, the
        /// change is raised and marked dirty, and false is returned. Passing true again returns
        /// true and raises nothing. Convert.ToBoolean turns null into false and throws on a string
        /// that is not a boolean literal.
        /// </summary>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);            
            object oldValue;
            switch (propertyName)
            {
                case "UseDefaultHyperionBehaviorSettings":
                    // Captured before the flag is written, so the caller gets the previous value.
                    oldValue = ShadeMovementBehaviorSettings.UseDefaultHyperionBehaviorSettings;
                    bool newBehaviorValue = Convert.ToBoolean(propertyValue);
                    if (ShadeMovementBehaviorSettings.UseDefaultHyperionBehaviorSettings != newBehaviorValue)
                    {
                        ShadeMovementBehaviorSettings.UseDefaultHyperionBehaviorSettings = newBehaviorValue;
                        // Raised only on an actual change, so a repeat set does not mark the
                        // object dirty.
                        RaisePropertyChangeAndMarkDirty("UseDefaultHyperionBehaviorSettings");
                    }
                    break;

                case "UseDefaultHyperionManualOverrideSettings":
                    oldValue = ManualOverrideSettings.UseDefaultHyperionManualOverrideSettings;
                    bool newManualOverrideValue = Convert.ToBoolean(propertyValue);
                    if (ManualOverrideSettings.UseDefaultHyperionManualOverrideSettings != newManualOverrideValue)
                    {
                        ManualOverrideSettings.UseDefaultHyperionManualOverrideSettings = newManualOverrideValue;
                        RaisePropertyChangeAndMarkDirty("UseDefaultHyperionManualOverrideSettings");
                    }
                    break;

                case "UseDefaultHyperionNighttimeSettings":
                    oldValue = NighttimeSettings.UseDefaultHyperionNighttimeSettings;
                    bool newNighttimeValue = Convert.ToBoolean(propertyValue);
                    if (NighttimeSettings.UseDefaultHyperionNighttimeSettings != newNighttimeValue)
                    {
                        NighttimeSettings.UseDefaultHyperionNighttimeSettings = newNighttimeValue;
                        RaisePropertyChangeAndMarkDirty("UseDefaultHyperionNighttimeSettings");
                    }
                    break; 

                case "UseDefaultHyperionWorkEnvironmentSettings":
                    oldValue = WorkEnvironmentSettings.UseDefaultHyperionWorkEnvironmentSettings;
                    bool newWorkEnvironmentValue = Convert.ToBoolean(propertyValue);
                    if (WorkEnvironmentSettings.UseDefaultHyperionWorkEnvironmentSettings != newWorkEnvironmentValue)
                    {
                        WorkEnvironmentSettings.UseDefaultHyperionWorkEnvironmentSettings = newWorkEnvironmentValue;
                        RaisePropertyChangeAndMarkDirty("UseDefaultHyperionWorkEnvironmentSettings");
                    }
                    break;

                default:
                    // The base class returns its own old value, which is passed back unchanged.
                    oldValue = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }

            return oldValue;
                    }
                }
            }
