/*
 * Maps each hold-visor override property to the localized tooltip for its editor, using
 * hold-visor-specific I18N keys fetched through the shared I18N reader.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects;

#region Extension Methods
/// <summary>
/// A lot of <see cref="HyperionHoldVisorOverrideSettings"/> data is captured from the user via custom editors.
/// These extension methods provide functionality to extract relevant information from the 
/// HyperionOverrideHoldVisorSettingsPropertyValues and refer a specific field/s.
/// </summary>
public static class HyperionOverrideHoldVisorSettingsPropertyExtensions
{    
    /// <summary>
    /// Gets the tool tip.
    /// </summary>
    /// <param name="property">The property.</param>
    public static string? GetToolTip(this HyperionOverrideHoldVisorSettingsProperty property)
    {
        switch (property)
        {
            case HyperionOverrideHoldVisorSettingsProperty.IsHyperionSensorOverrideEnabled:
                return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.HoldVisorIsSensorOverrideEnabledTooltip);
            case HyperionOverrideHoldVisorSettingsProperty.LightLevelThresholdValue:
                return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.HoldVisorLightLevelThresholdTooltip);
            case HyperionOverrideHoldVisorSettingsProperty.TimeUntilOverride:
                return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.HoldVisorOverrideTimeoutTooltip);
            case HyperionOverrideHoldVisorSettingsProperty.Hysteresis:
                return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.HoldVisorHysteresisTooltip);
            // RampSlope has no tooltip text and gets an empty string, which differs from the null
            // returned below, so a null check alone does not tell the two cases apart.
            case HyperionOverrideHoldVisorSettingsProperty.RampSlope:
                return string.Empty;
        }
        // Property values without a case return null.
        return null;
    }
}
#endregion
