/*
 * Gives each shadow-settings property a tooltip text read from the localized string table.
 * GetToolTip is an extension method on the property enum, so callers write property.GetToolTip().
 * Each case fetches its own string key, passing a null CultureInfo to the reader's GetString.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using System.Globalization;
using System.Text;

namespace Belridor.Gulliver.DomainObjects
{
    public static class HyperionOverrideShadowSettingsPropertyExtensions
    {
         public static string GetToolTip(this HyperionOverrideShadowSettingsProperty property)
        {
            // Values without a case fall through to the return below and yield null, so callers
            // must handle a missing tooltip.
            switch (property)
            {
                case HyperionOverrideShadowSettingsProperty.IsHyperionSensorOverrideEnabled:
                    return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.__Enable_HyperionSensorOverride, (CultureInfo)null);

                case HyperionOverrideShadowSettingsProperty.VisorPosition:
                    return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.__HyperionSensorDarkModeVisorPosition, (CultureInfo)null);

                case HyperionOverrideShadowSettingsProperty.LightLevelThresholdValue:
                    return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.__HyperionSensorLightLevelThresholdValue, (CultureInfo)null);

                case HyperionOverrideShadowSettingsProperty.TimeUntilOverride:
                    return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.__HyperionSensorTimeUntilOverride, (CultureInfo)null);

                case HyperionOverrideShadowSettingsProperty.Hysteresis:
                    return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.__HyperionSensorHysteresis, (CultureInfo)null);

                case HyperionOverrideShadowSettingsProperty.RampSlope:
                    return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.__Hyperion_RampSlopeTitle, (CultureInfo)null);

            }
            return null;
        }
    }
}
