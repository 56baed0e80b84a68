/*
 * Gives each AreaHyperionSettingProperty value its localized tooltip text by looking up a fixed
 * I18N string key. The reader instance is fetched afresh on every call, and null is passed as the
 * second argument to GetString throughout.
 */
using Belridor.Gulliver.Infrastructure.I18N;


namespace Belridor.Gulliver.DomainObjects
{
    public static class HyperionSettingPropertyExtensions
    {
        /// <summary>
        /// Extension method, so it is called as property.GetToolTip(). Several cases reuse keys
        /// named for third-party load settings, and HyperionScheduleEnds uses the
        /// OffsetEndTimeOfDay key. The text shown for an area property comes from those keys.
        /// </summary>
        public static string GetToolTip(this AreaHyperionSettingProperty property)
        {
            switch (property)
            {
                case AreaHyperionSettingProperty.WorkSurfaceHeight:
                    return BelridorI18NReader.GetReader()
                                           .GetInstance()
                                           .GetString(I18NStringKey.ThirdPartyLoadHyperionSettingsWorkSurfaceHeight, null);
                case AreaHyperionSettingProperty.MaxSunlightPenetration:
                    return BelridorI18NReader.GetReader()
                                           .GetInstance()
                                           .GetString(I18NStringKey.ThirdPartyLoadHyperionSettingsMaxSunlightPenetration, null);
                case AreaHyperionSettingProperty.MinTimeInShadeMovement:
                    return BelridorI18NReader.GetReader()
                                           .GetInstance()
                                           .GetString(I18NStringKey.ThirdPartyLoadHyperionSettingsMinTimeInShadeMovement, null);
                case AreaHyperionSettingProperty.ShadeMovement:
                    return BelridorI18NReader.GetReader()
                                           .GetInstance()
                                           .GetString(I18NStringKey.ToolTipHyperionSettingsShadeMovement, null);
                case AreaHyperionSettingProperty.ManualOverride:
                    return BelridorI18NReader.GetReader()
                                           .GetInstance()
                                           .GetString(I18NStringKey.ToolTipHyperionSettingsManualOverride, null);
                case AreaHyperionSettingProperty.StartHyperion:
                    return BelridorI18NReader.GetReader()
                                           .GetInstance()
                                           .GetString(I18NStringKey.ToolTipHyperionSettingsStartHyperion, null);
                case AreaHyperionSettingProperty.EndHyperion:
                    return BelridorI18NReader.GetReader()
                                           .GetInstance()
                                           .GetString(I18NStringKey.ToolTipHyperionSettingsEndHyperion, null);
                case AreaHyperionSettingProperty.HyperionScheduleEnds:
                    return BelridorI18NReader.GetReader()
                                           .GetInstance()
                                           .GetString(I18NStringKey.ThirdPartyLoadHyperionSettingsOffsetEndTimeOfDay, null);
                case AreaHyperionSettingProperty.HyperionSensitivity:
                    return BelridorI18NReader.GetReader()
                                           .GetInstance()
                                           .GetString(I18NStringKey.ToolTipHyperionSettingsSensitivity, null);
                // Any value without a case returns null rather than throwing, so callers must
                // accept a null tooltip.
                default:
                    return null;
            }
            
        }
    }
}
