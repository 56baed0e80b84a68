/*
 * Indexes the shadow override settings from zero with text ids; the first five match the bright
 * set's order, then RampSlope follows at 5.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using Infrastructure.I18N;

    public enum HyperionOverrideShadowSettingsProperty
    {
        [I18NInformation(26103)]
        IsHyperionSensorOverrideEnabled = 0,

        [I18NInformation(26257)]
        VisorPosition,

        [I18NInformation(26258)]
        LightLevelThresholdValue,

        [I18NInformation(26259)]
        TimeUntilOverride,

        [I18NInformation(26102)]
        Hysteresis,

        [I18NInformation(28057)]
        RampSlope,
        // members named by 047, written here; numbers not in the first commit
        AdvanceDownAngle = 6,
        AdvanceUpAngle = 7,
        ElevationAngleAdjustOffSiteMinutes = 8,
        LowMedThreshold = 9,
        MaxAzimuthAngle = 10,
        MaxToMinPercentage = 11,
        MedHighThreshold = 12,
        MinAzimuthAngle = 13,
        MinToMaxPercentage = 14,
        RampSlopePresets = 15,
        ShadeGroupingMethod = 16,
        UseElevationAzimuthThresholds = 17
    }
}
