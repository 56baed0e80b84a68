/*
 * Holds one set of override values in user units: the lux threshold, the timeout in minutes, the
 * hysteresis, the visor position and the sun-angle ramp. It also holds the hysteresis direction
 * and derives the sunny threshold from these values. Instances are built through Create or by
 * HyperionOverrideSettings while loading from the database. They compare by value: Equals checks
 * the four numeric values and all six ramp angles, while the hash code mixes only the four
 * numbers.
 */
namespace Belridor.Gulliver.DomainObjects;
public class HyperionOverrideParameters
{
    private uint lightLevelThreshold;
    private uint timeUntilOverride;
    private uint hysteresis;
    private uint visorPosition;
    private RampSlopeParameters rampSlopeParameter;
    /// <summary>
    /// Set only by the constructor and read only by SunnyThreshold. It is not part of Equals or
    /// GetHashCode.
    /// </summary>
    private HysteresisType hysteresisType;

    internal HyperionOverrideParameters(uint lightLevelThreshold, uint timeUntilOverride, uint hysteresis, uint visorPosition,
        RampSlopeParameters rampSlopeParameter, HysteresisType hysteresisType)
    {
        LightLevelThresholdValue = lightLevelThreshold;
        TimeUntilOverride = timeUntilOverride;
        Hysteresis = hysteresis;
        VisorPosition = visorPosition;
        RampSlopeParameter = rampSlopeParameter;
        this.hysteresisType = hysteresisType;
    }

    /// <summary>
    /// Public entry point, since the constructor is internal to the assembly.
    /// </summary>
    public static HyperionOverrideParameters Create(uint lightLevelThreshold, uint timeUntilOverride, uint hysteresis, uint visorPosition,
        RampSlopeParameters rampSlopeParameter, HysteresisType hysteresisType)
    {
        return new HyperionOverrideParameters(lightLevelThreshold, timeUntilOverride, hysteresis, visorPosition, rampSlopeParameter, hysteresisType);
    }

    /// <summary>
    /// With HysteresisType.Add, a threshold of 500 and a hysteresis of 50 give 550. With any other
    /// type they give 450. The value is computed on every read, so it follows later changes to the
    /// threshold or the hysteresis.
    /// </summary>
    public uint SunnyThreshold
    {
        get
        {
            uint sunnyThreshold = 0;
            if (hysteresisType == HysteresisType.Add)
            {
                sunnyThreshold = Convert.ToUInt32(LightLevelThresholdValue + Hysteresis);
            }
            else
            {
                sunnyThreshold = Convert.ToUInt32(Math.Max(0L, (long)LightLevelThresholdValue - Hysteresis));
            }
            return sunnyThreshold;
        }
    }

    public uint LightLevelThresholdValue
    {
        get
        {
            return lightLevelThreshold;
        }
        set
        {
            lightLevelThreshold = value;
        }
    }
    public uint Hysteresis
    {
        get
        {
            return hysteresis;
        }
        set
        {
            hysteresis = value;
        }
    }
    public uint TimeUntilOverride
    {
        get
        {
            return timeUntilOverride;
        }
        set
        {
            timeUntilOverride = value;
        }
    }
    public uint VisorPosition
    {
        get
        {
            return visorPosition;
        }
        set
        {
            visorPosition = value;
        }
    }
    public RampSlopeParameters RampSlopeParameter
    {
        get
        {
            return rampSlopeParameter;
        }
        set
        {
            rampSlopeParameter = value;
        }
    }

    /// <summary>
    /// XOR of the four values that Equals compares first, so equal objects always share a hash.
    /// Objects that differ only in ramp angles or hysteresis type collide.
    /// </summary>
    public override int GetHashCode()
    {
        return (int)(this.LightLevelThresholdValue ^ this.Hysteresis ^ this.TimeUntilOverride ^ this.VisorPosition);
    }

    /// <summary>
    /// Requires the exact same runtime type, so a derived instance never equals a base one, even
    /// with identical values.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (obj == null || GetType() != obj.GetType())
        {
            return false;
        }
        HyperionOverrideParameters hyperionOverrideParametersObject = obj as HyperionOverrideParameters;

        return hyperionOverrideParametersObject.LightLevelThresholdValue == this.LightLevelThresholdValue &&
               hyperionOverrideParametersObject.TimeUntilOverride == this.TimeUntilOverride &&
               hyperionOverrideParametersObject.Hysteresis == this.Hysteresis &&
               hyperionOverrideParametersObject.VisorPosition == this.VisorPosition && IsRampSlopeEqual(hyperionOverrideParametersObject);
    }
    /// <summary>
    /// Compares the six ramp angles field by field.
    /// </summary>
    private bool IsRampSlopeEqual(HyperionOverrideParameters hyperionShadowParametersObject)
    {
        return hyperionShadowParametersObject.RampSlopeParameter.sunriseDarkLowAngleCutOff == this.RampSlopeParameter.sunriseDarkLowAngleCutOff &&
            hyperionShadowParametersObject.RampSlopeParameter.sunriseDarkRampEnd == this.RampSlopeParameter.sunriseDarkRampEnd &&
            hyperionShadowParametersObject.RampSlopeParameter.sunriseDarkRampStart == this.RampSlopeParameter.sunriseDarkRampStart &&
            hyperionShadowParametersObject.RampSlopeParameter.sunsetDarkLowAngleCutOff == this.RampSlopeParameter.sunsetDarkLowAngleCutOff &&
            hyperionShadowParametersObject.RampSlopeParameter.sunsetDarkRampEnd == this.RampSlopeParameter.sunsetDarkRampEnd &&
            hyperionShadowParametersObject.RampSlopeParameter.sunsetDarkRampStart == this.RampSlopeParameter.sunsetDarkRampStart;
    }

}
