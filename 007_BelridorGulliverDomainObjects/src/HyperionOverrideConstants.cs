/*
 * Keeps per-type default values and allowed ranges for override settings in a static registry
 * keyed by the concrete settings Type. Each settings type registers one instance through
 * RegisterHyperionOverrideConstants, and HyperionOverrideSettings looks it up by GetType() when
 * loading and writing. A lookup for an unregistered type yields null. GetValidDefaultHysteresis
 * adjusts a proposed default hysteresis so that it stays below the light level threshold for
 * brightness settings.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.DomainObjects;

[BelridorLogging]
public class HyperionOverrideConstants
{
    /// <summary>
    /// Shared by all callers for the life of the process, with at most one entry per settings Type.
    /// </summary>
    private static Dictionary<Type, HyperionOverrideConstants> typeToHyperionOverrideConstants = new Dictionary<Type, HyperionOverrideConstants>();
    public ushort SunnyTimeOut;
    public ushort DefaultTimeUntilOverride;
    public ushort DefaultHysteresis;
    public HysteresisType HysteresisType;
    public LightLevelThreshold DefaultLightLevelThreshold;
    public ushort MinimumValueForTimeUntilOverride;
    public ushort MaximumValueForTimeUntilOverride;
    public ushort MinimumValueForHysteresis;
    public ushort MaximumValueForHysteresis;
    public uint MinimumValueForLightLevelThreshold;
    public uint MaximumValueForLightLevelThreshold;
    public ushort MinimumValueForVisorPosition;
    public ushort MaximumValueForVisorPosition;
    public uint PartiallyDefaultLightLevel;
    public uint MostlyDefaultLightLevel;
    public uint CompletelyDefaultLightLevel;
    public string CompletelyLightLevel;
    public string MostlyLightLevel;
    public string PartiallyLightLevel;
    public uint DefaultVisorPosition;
    public RampSlopeParameters DefaultRampSlopeParameter;
    public RampSlopeParameters ConservativeRampSlopeParameter;

    /// <summary>
    /// Returns null instead of throwing when no constants were registered for the type.
    /// </summary>
    public static HyperionOverrideConstants GetHyperionOverrideConstants(Type type)
    {
        HyperionOverrideConstants hyperionOverrideConstants = null;
        if (typeToHyperionOverrideConstants.ContainsKey(type))
        {
            hyperionOverrideConstants = typeToHyperionOverrideConstants[type];
        }

        return hyperionOverrideConstants;
    }
    /// <summary>
    /// Uses Dictionary.Add, so registering the same type a second time throws ArgumentException.
    /// </summary>
    public static void RegisterHyperionOverrideConstants(Type type, HyperionOverrideConstants hyperionOverrideConstants)
    {
        typeToHyperionOverrideConstants.Add(type, hyperionOverrideConstants);
    }

    /// <summary>
    /// Only HyperionBrightnessSettings is adjusted, and every other type gets the value back
    /// unchanged. With a threshold of 100 and a proposed hysteresis of 150 or 100, the result is
    /// 99. With a threshold of 100 and a hysteresis of 40, 40 is returned.
    /// </summary>
    public static ushort GetValidDefaultHysteresis<HOS>(uint lightLevelThreshold, ushort valueToBeValidated) where HOS : HyperionOverrideSettings
    {
        ushort hyperionDefaultHysteresis = valueToBeValidated;
        if (typeof(HOS) == typeof(HyperionBrightnessSettings) && lightLevelThreshold <= valueToBeValidated)
        {
            Log.LogInformation("Since (lightLevelThreshold-1) < HyperionDefaultsConfiguration.Instance.BrightOverrideHysteresis, HyperionBrightnessSettings.DefaultHysteresis is made equal to (lightLevelThreshold-1)");
            hyperionDefaultHysteresis = (ushort)(lightLevelThreshold - 1);
        }

        return hyperionDefaultHysteresis;
    }
    private static ILogger<HyperionOverrideConstants> Log => BelridorLogging<HyperionOverrideConstants>.Log;
}
