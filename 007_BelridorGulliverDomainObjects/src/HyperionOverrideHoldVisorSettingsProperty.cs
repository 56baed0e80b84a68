/*
 * Indexes the hold-visor override settings from zero with text ids; it has no VisorPosition entry,
 * so RampSlope sits at 4.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using Infrastructure.I18N;

    public enum HyperionOverrideHoldVisorSettingsProperty
    {
        [I18NInformation(27631)]
        IsHyperionSensorOverrideEnabled = 0,

        [I18NInformation(27254)]
        LightLevelThresholdValue,

        [I18NInformation(27255)]
        TimeUntilOverride,

        [I18NInformation(27256)]
        Hysteresis,

        [I18NInformation(28058)]
        RampSlope,
        // members named by 047, written here; numbers not in the first commit
        CutOffPercentage = 5,
        MinHoldVisorBlockageFactor = 6,
        Override = 7,
        ScalingFactor = 10,
        UseElevationAzimuthThresholds = 11,
        VisorDownAngle = 12,
        VisorMinOpen = 13,
        VisorUpAngle = 14
    }
}
