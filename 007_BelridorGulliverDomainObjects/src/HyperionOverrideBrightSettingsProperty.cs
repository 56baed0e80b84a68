/*
 * Indexes the bright-override settings from zero, each with a text id; unlike the hold-visor and
 * shadow sets, it has indirect threshold and hysteresis entries and no ramp slope.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using Infrastructure.I18N;

    public enum HyperionOverrideBrightSettingsProperty
    {
        [I18NInformation(26104)]
        IsHyperionSensorOverrideEnabled = 0,

        [I18NInformation(26260)]
        VisorPosition,

        [I18NInformation(26973)]
        LightLevelThresholdValue,

        [I18NInformation(26262)]
        TimeUntilOverride,

        [I18NInformation(26974)]
        Hysteresis,

        [I18NInformation(26972)]
        IndirectHysteresis,

        [I18NInformation(26971)]
        IndirectLightLevelThresholdValue,
        // members named by 047, written here; numbers not in the first commit
        AdvanceDownAngle = 7,
        AdvanceDownMinPercent = 8,
        AdvanceUpAngle = 9,
        AdvanceUpMinPercent = 10,
        ElevationAngleAdjustOffSiteMinutes = 11,
        LowMedThreshold = 12,
        MaxAzimuthAngle = 13,
        MaxToMinPercentage = 14,
        MinAzimuthAngle = 15,
        MinToMaxPercentage = 16,
        ShadeGroupingMethod = 17,
        ShadowMapNarrowNarrowType = 18,
        UseElevationAzimuthAndMinPercentThresholds = 19,
        VeryHighMaxPercentage = 20
    }
}
