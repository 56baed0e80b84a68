/*
 * Classifies and compares VoltageTypes values. Low and high are judged by a bit test against the
 * LowVoltage mask, while the CE, domestic and counterpart checks use exact equality, so a value
 * that combines several flags matches none of them. GetValue turns single members into volts,
 * GetFirstVoltage picks one set member out of a combined value, and IsCompatibleWithVoltage
 * compares two values in volts against Allowed_Voltage_Difference.
 */
namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
    /// <summary>
    /// Extension methods for VoltageType
    /// </summary>
    public static class VoltageTypesExtensionMethods
    {
        /// <summary>
        /// Value within which two voltages are considered matching
        /// </summary>
        public const int Allowed_Voltage_Difference = 10;

        /// <summary>
        /// Whether this voltage is a high voltage
        /// </summary>
        /// <param name="voltageTypes">VoltageTypes</param>
        /// <returns>True if the voltageType is a high voltage</returns>
        public static bool IsHighVoltage(this VoltageTypes voltageTypes)
        {
            // This is the exact negation of IsLowVoltage, so None is never high.
            return !voltageTypes.IsLowVoltage();
        }

        /// <summary>
        /// Whether this voltage is a low voltage
        /// </summary>
        /// <param name="voltageTypes">VoltageTypes</param>
        /// <returns>True if the voltageType is a low voltage</returns>
        public static bool IsLowVoltage(this VoltageTypes voltageTypes)
        {
            // A value is low only if every bit it carries lies inside the LowVoltage mask. Any
            // value with a bit outside that mask, including one that mixes a low bit with a high
            // bit, is reported as high.
            return (((voltageTypes & VoltageTypes.LowVoltage) == voltageTypes) || (voltageTypes == VoltageTypes.None));
        }

        /// <summary>
        /// Whether this voltage is a CE voltage
        /// </summary>
        /// <param name="voltageTypes">VoltageTypes</param>
        /// <returns>True if the voltageType is a CE voltage</returns>
        public static bool IsCEVoltage(this VoltageTypes voltageTypes)
        {
            // Uses exact equality, so TwohundredFortyVoltsCEIES, TwohundredFortyVoltsCEIEC and
            // TwohundredThirtyVoltsCEIEC, as well as any combined value, return false.
            return ((voltageTypes == VoltageTypes.TwoHundredFortyVoltsCE) || (voltageTypes == VoltageTypes.TwoHundredThirtyVoltsCE) || (voltageTypes == VoltageTypes.TwohundredTwentyVoltsCE));
        }

        /// <summary>
        /// Returns true if the voltage choosen is a Domestic Voltage
        /// </summary>
        /// <param name="voltage">The Voltagetype</param>
        /// <returns>returns whether the voltage is a domestic voltage or not</returns>
        public static bool IsDomesticVoltage(this VoltageTypes voltage)
        {
            return voltage == VoltageTypes.OneHundredTenVolts ||
                   voltage == VoltageTypes.OneHundredFifteenVolts ||
                   voltage == VoltageTypes.OneHundredTwentyVolts ||
                   voltage == VoltageTypes.OneHundredTwentySevenVolts ||
                   voltage == VoltageTypes.TwoHundredSeventySevenVolts;
        }
        /// <summary>
        /// Whether the supplied voltage could have the counterpart voltage
        /// </summary>
        /// <param name="voltageTypes">VoltageTypes</param>
        /// <returns>True if the supplied voltage has a counterpart</returns>
        public static bool HasCECounterpart(this VoltageTypes voltageTypes)
        {
            // True only for the plain 220, 230 and 240 volt members. Their CE variants map to the
            // same volts in GetValue.
            return (voltageTypes == VoltageTypes.TwoHundredTwentyVolts) ||
                   (voltageTypes == VoltageTypes.TwoHundredThirtyVolts) ||
                   (voltageTypes == VoltageTypes.TwoHundredFortyVolts);
        }

        /// <summary>
        /// Gets the value from the associated VoltageType enum
        /// </summary>
        /// <param name="voltageTypes">VoltageType that holds the value in volts</param>
        /// <returns>Volts</returns>
        public static int GetValue(this VoltageTypes voltageTypes)
        {
            // Every member for the same nominal voltage shares one number, so
            // TwoHundredThirtyVolts and TwoHundredThirtyVoltsCE both give 230.
            switch (voltageTypes)
            {
                case VoltageTypes.FourHundredEightyVolts:
                    return 480;
                case VoltageTypes.OneHundredFifteenVolts:
                    return 115;
                case VoltageTypes.OneHundredTenVolts:
                    return 110;
                case VoltageTypes.OneHundredTwentySevenVolts:
                    return 127;
                case VoltageTypes.OneHundredTwentyVolts:
                    return 120;
                case VoltageTypes.OneHundredVolts:
                    return 100;
                case VoltageTypes.ThreeHundredFortySevenVolts:
                    return 347;
                case VoltageTypes.TwoHundredFortyVolts:
                case VoltageTypes.TwohundredFortyVoltsCEIES:
                case VoltageTypes.TwohundredFortyVoltsCEIEC:
                case VoltageTypes.TwoHundredFortyVoltsCE:
                    return 240;
                case VoltageTypes.TwoHundredSeventySevenVolts:
                    return 277;
                case VoltageTypes.TwoHundredThirtyVolts:
                case VoltageTypes.TwoHundredThirtyVoltsCE:
                case VoltageTypes.TwohundredThirtyVoltsCEIEC:
                    return 230;
                case VoltageTypes.TwoHundredTwentyVolts:
                case VoltageTypes.TwohundredTwentyVoltsCE:
                    return 220;
                case VoltageTypes.TwoHundredVolts:
                    return 200;
                case VoltageTypes.TwohundredEightVolts:
                    return 208;
                // None, All, any combination of flags and any member not listed above all give 0.
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Gets the first voltage from a voltage
        /// </summary>
        /// <param name="voltage">The voltage to check</param>
        /// <returns>The first voltage found that was set on the source voltage</returns>
        public static VoltageTypes GetFirstVoltage(this VoltageTypes voltage)
        {
            VoltageTypes firstVoltage = VoltageTypes.None;

            // Enum.GetValues returns members sorted by their underlying value, so the first match
            // is the lowest-valued member whose bits are all set in voltage. Composite members
            // other than All can match.
            foreach (VoltageTypes v in System.Enum.GetValues(typeof(VoltageTypes)))
            {
                if (((voltage & v) == v) && (v != VoltageTypes.All) && (v != VoltageTypes.None))
                {
                    firstVoltage = v;

                    break;
                }
            }

            // Returns None when no member qualifies, for example when voltage is None.
            return firstVoltage;
        }

        /// <summary>
        /// Checks whether the two voltages are within the allowed threshold.
        /// </summary>
        /// <param name="sourceVoltage">Source voltage</param>
        /// <param name="targetVoltage">The voltage trying to assign or copy</param>
        /// <returns></returns>
        public static bool IsCompatibleWithVoltage(this VoltageTypes sourceVoltage, VoltageTypes targetVoltage)
        {
            // Example: 220 against 230 differs by 10, which is within 10, so the result is true.
            // 220 against 240 differs by 20, so it is false. Two values that both map to 0 always
            // compare as compatible.
            return System.Math.Abs(GetValue(sourceVoltage) - GetValue(targetVoltage)) <= Allowed_Voltage_Difference;
        }

    }
}
