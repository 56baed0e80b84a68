/*
 * Third-party-load and system-level daylight shade settings. They are built on the same base as
 * the area settings, but hold the plain setting classes for the four groups instead of containers,
 * and they add no UseDefault properties of their own. The class registers the same validation
 * rules for its own type, creates the groups empty or from a reader, and writes them back. It also
 * offers a bulk loader that runs a multi-result reader through the settings cache.
 */
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.DomainObjects.HyperionSettingProperties;
using Belridor.PCDesigner.DatabaseAccessServices;


namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// This class represents all the Hyperion Settings at a Third Party level or a System level. 
    /// </summary>
    public class HyperionSettings : HyperionSettingsBase<
        HyperionBehaviorSettings, 
        HyperionManualOverrideSettings,
        HyperionNighttimeSettings,
        HyperionWorkEnvironmentSettings>
    {
        /// <summary>
        /// Same rules and message keys as AreaHyperionSettings, registered under
        /// typeof(HyperionSettings); the area message keys are reused as they stand.
        /// </summary>
        static HyperionSettings()
        {            
            WorkSurfaceHeightValidationRule.Create(typeof(HyperionSettings), "WorkSurfaceHeight", I18NStringKey.AreaHyperionSettingsWorkSurfaceHeight);
            MaxSunlightPenetrationValidationRule.Create(typeof(HyperionSettings), "MaxSunlightPenetration", I18NStringKey.AreaHyperionSettingsMaxSunlightPenetration);            
            ShadeMovementTimeValidationRule.Create(typeof(HyperionSettings), "MinTimeBetweenShadeMovements", I18NStringKey.AreaHyperionSettingsMinTimeInShadeMovement);
            OverrideTimeValidationRule.Create(typeof(HyperionSettings), "OverrideTime", I18NStringKey.AreaHyperionSettingsManualOverrideDuration);
            StartHyperionTimeValidationRule.Create(typeof(HyperionSettings), "OffsetStartTimeOfDay", I18NStringKey.AreaHyperionSettingsStartTimeForHyperion);            
            EndHyperionTimeValidationRule.Create(typeof(HyperionSettings), "OffsetEndTimeOfDay", I18NStringKey.AreaHyperionSettingsOffsetEndTimeOfDay);            
        }

		internal HyperionSettings()
        {
        }

        /// <summary>
        /// Private, reached only through CreateSettings. Unlike the area version, any
        /// DomainControlBase may be the parent.
        /// </summary>
        private HyperionSettings(string name, DomainControlBase belridorParent)
            : base(name, belridorParent)
		{
        }

        internal static HyperionSettings CreateSettings(string name, DomainControlBase belridorParent)
        {
            HyperionSettings settings = new HyperionSettings(name, belridorParent);
            return settings;
        }

        /// <summary>
        /// Walks every row of every result set in the reader. The do-while handles the current
        /// result set before NextResult moves on, so the first set is never skipped. Each row is
        /// handed to the cache, and the returned object is not kept. A null reader throws
        /// BelridorInvalidArgumentException naming "reader"; an empty reader simply returns.
        /// </summary>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (null == reader)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.ErrNullParameter, "reader");
            }
            do
            {
                while (reader.Read())
                {
                    BaseHyperionSettings.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            } while (reader.NextResult());
        }

        /// <summary>
        /// Fresh groups for settings that have no stored row.
        /// </summary>
        protected override void CreateLocalSettings()
        {
            shadeMovementBehavior = new HyperionBehaviorSettings();
            workEnvironmentSettings = new HyperionWorkEnvironmentSettings();
            manualOverrideSettings = new HyperionManualOverrideSettings();
            nighttimeSettings = new HyperionNighttimeSettings();
        }

        /// <summary>
        /// Reads all four groups from the reader's current row.
        /// </summary>
        protected override void InitializeHyperionSettingsProperties(IBelridorDataReader reader)
        {
            shadeMovementBehavior = HyperionBehaviorSettings.CreateFrom(reader);
            workEnvironmentSettings = HyperionWorkEnvironmentSettings.CreateFrom(reader);
            manualOverrideSettings = HyperionManualOverrideSettings.CreateFrom(reader);
            nighttimeSettings = HyperionNighttimeSettings.CreateFrom(reader);
        }

        /// <summary>
        /// Writes each group into the same writer, in the same order as the area settings.
        /// </summary>
        protected override void WriteHyperionSettingsProperties(IWriter writer)
        {
            ShadeMovementBehaviorSettings.WriteProperties(writer);
            NighttimeSettings.WriteProperties(writer);
            ManualOverrideSettings.WriteProperties(writer);
            WorkEnvironmentSettings.WriteProperties(writer);
        }
    }
}
