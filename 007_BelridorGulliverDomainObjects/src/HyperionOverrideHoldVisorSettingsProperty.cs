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
        RampSlope
    }
}
