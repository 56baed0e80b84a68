/*
 * Maps each brightness override property shown in the custom editors to its localized tooltip
 * text. GetToolTip switches on the property and fetches the matching I18N key through the shared
 * I18N reader. The indirect hysteresis and indirect threshold properties have their own keys,
 * separate from the direct brightness ones.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects;
#region Extension Methods
/// <summary>
/// A lot of <see cref="HyperionBrightnessSettings"/> data is captured from the user via custom editors.
/// These extension methods provide functionality to extract relevant information from the 
/// HyperionOverrideBrightSettingsPropertyValues and refer a specific field/s.
/// </summary>
public static class HyperionOverrideBrightSettingsPropertyExtensions
{

    /// <summary>
    /// Gets the tool tip.
    /// </summary>
    /// <param name="property">The property.</param>
    public static string? GetToolTip(this HyperionOverrideBrightSettingsProperty property)
    {
        // For example, Hysteresis yields the HysteresisTooltipBrightness text while
        // IndirectHysteresis yields HysteresisTooltipIndirect, so the two editors show different
        // help for the same kind of value.
        switch (property)
        {
            case HyperionOverrideBrightSettingsProperty.IsHyperionSensorOverrideEnabled:
                return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.IsSensorOverrideEnabledTooltip);
            case HyperionOverrideBrightSettingsProperty.VisorPosition:
                return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.VisorPositionTooltip);
            case HyperionOverrideBrightSettingsProperty.LightLevelThresholdValue:
                return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.LightLevelThresholdTooltipBrightness);
            case HyperionOverrideBrightSettingsProperty.TimeUntilOverride:
                return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.OverrideTimeoutTooltip);
            case HyperionOverrideBrightSettingsProperty.Hysteresis:
                return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.HysteresisTooltipBrightness);
            case HyperionOverrideBrightSettingsProperty.IndirectHysteresis:
                return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.HysteresisTooltipIndirect);
            case HyperionOverrideBrightSettingsProperty.IndirectLightLevelThresholdValue:
                return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.LightLevelThresholdTooltipIndirect);

        }
        // Any property value without a case gets null rather than an empty string, so callers must
        // handle a missing tooltip.
        return null;
    }
}
#endregion
