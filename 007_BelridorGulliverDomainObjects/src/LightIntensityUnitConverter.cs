/*
 * Converts light levels between foot-candles, lux and sensor ticks using integer arithmetic, which
 * truncates. Foot-candle and lux values are converted into each other only when the current
 * culture is exactly en-US. Tick conversions always apply the fixed factor of 10 and the
 * multiplier for the sensor type.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects;

public static class LightIntensityUnitConverter
{
    /// <summary>
    /// The comparison is exact, so cultures such as en-GB or neutral "en" skip the conversion.
    /// </summary>
    private const string CultureNameUS = "en-US";
    public const ushort FCToLUXUnitMultiplier = 10;
    public const ushort FCToTicksUnitMultiplier = 4;
    private static IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();

    public static uint ConvertFcToLuxIfRequired(uint fcValue)
    {
        var result = fcValue;
        if (I18NManager.CurrentCulture.Name == CultureNameUS)
        {
            // For example, 5 becomes 50.
            result = Convert.ToUInt32(fcValue * FCToLUXUnitMultiplier);
        }
        return result;
    }

    public static uint ConvertLuxToFcIfRequired(uint luxValue)
    {
        var result = luxValue;
        if (I18NManager.CurrentCulture.Name == CultureNameUS)
        {
            // Integer division truncates, so 57 becomes 5.
            result = Convert.ToUInt32(luxValue / FCToLUXUnitMultiplier);
        }
        return result;
    }

    public static uint ConvertTicksToLux(ushort ticks, SensorTypes sensorType)
    {
        var multiplier = sensorType.GetFCToTicksUnitsMultiplier();
        // For example, with a multiplier of 4, 10 ticks give 10 × 10 / 4 = 25.
        return Convert.ToUInt32((ticks * FCToLUXUnitMultiplier) / multiplier);
    }

    public static uint ConvertTicksToLux(ushort? ticks, SensorTypes sensorType)
    {
        // Convert.ToUInt16 turns a null value into 0, so null ticks give 0 lux.
        var convertedTicks = Convert.ToUInt16(ticks);
        return ConvertTicksToLux(convertedTicks, sensorType);
    }

    public static ushort ConvertLuxToTicks(uint lux, SensorTypes sensorType)
    {
        var multiplier = sensorType.GetFCToTicksUnitsMultiplier();
        // For example, with a multiplier of 4, 25 lux give 25 × 4 / 10 = 10 ticks.
        // Convert.ToUInt16 throws OverflowException when the result is above 65535.
        return Convert.ToUInt16((lux * multiplier) / FCToLUXUnitMultiplier);
    }
}
