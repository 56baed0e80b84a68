/*
 * Converts thermostat values, held in Fahrenheit, to Celsius and back, working on boxed numbers of
 * several types. The absolute methods convert readings and apply the 32-degree offset; the
 * relative methods scale differences by 5/9 or 9/5 without it. The setpoint methods use both
 * directions so a Celsius limit stays inside the Fahrenheit limit. The string methods pick a
 * conversion by unit and append the unit's Notation() text. Integer results are rounded with
 * Math.Round on decimal, which rounds midpoints to even.
 */
using System;
using System.Text;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.Utilities
{
    public class TemperatureConverter
    {
        #region Static Methods

        /// <summary>
        /// The double form the callers use (007's HVAC set points and conditions): the double branch of the boxed form,
        /// unrounded; 212.0 gives 100.
        /// </summary>
        public static double GetAbsoluteCelsius(double value)
        {
            return (double)GetAbsoluteCelsius((object)value);
        }

        /// <summary>
        /// The double form the callers use: the double branch of the boxed form, unrounded; 100.0 gives 212.
        /// </summary>
        public static double GetAbsoluteFahrenheit(double value)
        {
            return (double)GetAbsoluteFahrenheit((object)value);
        }

        /// <summary>
        /// Converts Fahrenheit to Celsius as (F − 32) × 5/9, rounded for integer types and boxed as
        /// the input's type, or as int for uint and ushort. Each branch formats the result and
        /// parses it back; a failed parse, or an unlisted type, returns the input unchanged.
        /// Example: byte 72 gives 40 × 5/9 = 22.2, so 22.
        /// </summary>
        public static object GetAbsoluteCelsius(object value)
        {
            if (value is byte)
            {
                byte val;
                if (byte.TryParse((Math.Round((decimal)(((byte)value - 32) * 5 / 9.0))).ToString(), out val))
                    return val;
            }
            else if (value is int)
            {
                int val;
                if (int.TryParse((Math.Round((decimal)(((int)value - 32) * 5 / 9.0))).ToString(),
                    out val))
                    return val;
            }
            else if (value is uint)
            {
                int val;
                if (int.TryParse((Math.Round((decimal)((Convert.ToInt32(value) - 32) * 5 / 9.0))).ToString(),
                out val))
                    return val;
            }
            else if (value is ushort)
            {
                int val;
                if (int.TryParse((Math.Round((decimal)((Convert.ToUInt16(value) - 32) * 5 / 9.0))).ToString(),
                out val))
                    return val;
            }
            else if (value is double)
            {
                // The double branch does not round; for example, 212.0 gives 100.
                double val;
                if (double.TryParse((decimal)((Convert.ToDouble(value) - 32.0) * 5.0 / 9.0) + "",
                out val))
                    return val;
            }
            return value;
        }

        /// <summary>
        /// Converts Celsius to Fahrenheit as C × 9/5 + 32, with the same format-and-parse fallback;
        /// for example, int 22 gives 71.6, so 72. A string is parsed as ushort, so negative or
        /// non-numeric text is returned unchanged.
        /// </summary>
        public static object GetAbsoluteFahrenheit(object value)
        {
            if (value is byte)
            {
                byte centigrade = (byte)value;
                byte val;
                if (byte.TryParse((Math.Round((decimal)((9 * centigrade / 5.0) + 32.0))).ToString(), out val))
                    return val;
            }
            else if (value is int)
            {
                int centigrade = (int)value;
                int val;
                if (int.TryParse((Math.Round((decimal)((9 * centigrade / 5.0) + 32.0))).ToString(), out val))
                    return val;
            }
            else if (value is string)
            {
                ushort centigrade;
                if (ushort.TryParse(value.ToString(), out centigrade
                    ))
                {
                    ushort val;
                    if (ushort.TryParse((Math.Round((decimal)((9 * centigrade / 5.0) + 32.0))).ToString(), out val))
                        return val;
                }
            }
            else if (value is double)
            {
                double val;
                double centigrade = (double)value;
                if (double.TryParse(((decimal)((9 * centigrade / 5.0) + 32.0)).ToString(), out val))
                    return val;
            }

            return value;
        }

        /// <summary>
        /// Converts a temperature difference by scaling by 5/9 with no offset; for example, 9 gives
        /// 5, and 1 gives 0.56, so 1. Types not listed are returned unchanged.
        /// </summary>
        public static object GetRelativeCelsius(object value)
        {
            if (value is byte)
            {
                return Convert.ToByte((Math.Round((decimal)((byte)value * 5 / 9.0))));
            }
            else if (value is int)
            {
                return Convert.ToInt32((Math.Round((decimal)((int)value * 5 / 9.0))));
            }
            else if (value is sbyte)
            {
                return Convert.ToSByte((Math.Round((decimal)((sbyte)value * 5 / 9.0))));
            }
            else if (value is double)
            {
                return Convert.ToDouble((decimal)((double)value * 5.0 / 9.0));
            }
            return value;
        }

        /// <summary>
        /// Scales a difference by 9/5 with no offset, so 5 gives 9. Strings are parsed as int and
        /// are returned unchanged if that fails.
        /// </summary>
        public static object GetRelativeFahrenheit(object value)
        {
            if (value is byte)
            {
                byte centigrade = (byte)value;
                byte val;
                if (byte.TryParse((Math.Round((decimal)((9 * centigrade / 5.0)))).ToString(), out val))
                    return val;
            }
            else if (value is sbyte)
            {
                sbyte centigrade = (sbyte)value;
                sbyte val;
                if (sbyte.TryParse((Math.Round((decimal)((9 * centigrade / 5.0)))).ToString(), out val))
                    return val;
            }
            else if (value is int)
            {
                int centigrade = (int)value;
                int val;
                if (int.TryParse((Math.Round((decimal)((9 * centigrade / 5.0)))).ToString(), out val))
                    return val;
            }
            else if (value is string)
            {
                int centigrade;
                if (int.TryParse(value.ToString(), out centigrade
                    ))
                {
                    int val;
                    if (int.TryParse((Math.Round((decimal)((9 * centigrade / 5.0)))).ToString(), out val))
                        return val;
                }
            }
            else if (value is double)
            {
                double val;
                double centigrade = (double)value;
                if (double.TryParse(((decimal)((9 * centigrade / 5.0))).ToString(), out val))
                    return val;
            }

            return value;
        }

        /// <summary>
        /// This byte-only variant floors instead of rounding: 1 gives 1.8, so 1 here, where
        /// GetRelativeFahrenheit gives 2.
        /// </summary>
        public static object GetRelativeFloorFahrenheit(object value)
        {
            if (value is byte)
            {
                byte centigrade = (byte)value;
                byte val;
                if (byte.TryParse((Math.Floor((decimal)((9 * centigrade / 5.0)))).ToString(), out val))
                    return val;
            }


            return value;
        }

        /// <summary>
        /// The input is always Fahrenheit. Fahrenheit returns it as is, Celsius converts it, and
        /// any other unit returns null.
        /// </summary>
        public static object GetAbsoluteTemperature(TemperatureUnitType temperatureUnits, object fahrenheitValue)
        {
            switch (temperatureUnits)
            {
                case TemperatureUnitType.Fahrenheit:
                    return fahrenheitValue;

                case TemperatureUnitType.Celsius:
                    return GetAbsoluteCelsius(fahrenheitValue);

                default:
                    return null;
            }
        }

        /// <summary>
        /// Gives the lowest setpoint in the chosen unit that is not below the Fahrenheit minimum.
        /// It rounds to Celsius, converts back, and steps up one degree if the round trip fell
        /// below. For example, 47°F gives 8.3, so 8°C; that is 46°F, below 47, so 9°C is returned.
        /// </summary>
        public static byte GetAbsoluteMinSetPoint(TemperatureUnitType temperatureUnits, byte fahrenheitValue)
        {
            byte val = fahrenheitValue;

            if (temperatureUnits == TemperatureUnitType.Celsius)
            {
                byte i = 0;
                // If the parse fails, i is left at 0.
                byte.TryParse(GetAbsoluteCelsius(fahrenheitValue).ToString(), out i);

                byte converted = 0;
                byte.TryParse(GetAbsoluteFahrenheit(i).ToString(), out converted);
                if (converted < fahrenheitValue)
                {
                    i++;
                }

                val = i;
            }

            return val;
        }

        /// <summary>
        /// Mirrors the minimum: it steps down one degree if the round trip lands above the
        /// Fahrenheit maximum. For example, 87°F gives 30.6, so 31°C; that is 88°F, so 30°C is
        /// returned. The result is boxed as a byte.
        /// </summary>
        public static object GetAbsoluteMaxSetPoint(TemperatureUnitType temperatureUnits, byte fahrenheitValue)
        {
            object val = fahrenheitValue;

            if (temperatureUnits == TemperatureUnitType.Celsius)
            {
                byte i = 0;
                byte.TryParse(GetAbsoluteCelsius(fahrenheitValue).ToString(), out i);

                byte converted = 0;
                byte.TryParse(GetAbsoluteFahrenheit(i).ToString(), out converted);

                if (converted > fahrenheitValue)
                {
                    i -= 1;
                }

                val = i;
            }

            return val;
        }

        public static object GetRelativeTemperature(TemperatureUnitType temperatureUnits, object fahrenheitValue)
        {
            switch (temperatureUnits)
            {
                case TemperatureUnitType.Fahrenheit:
                    return fahrenheitValue;

                case TemperatureUnitType.Celsius:
                    return GetRelativeCelsius(fahrenheitValue);

                default:
                    return null;
            }
        }

        /// <summary>
        /// A null value yields the localized string for its key instead of a number and unit.
        /// </summary>
        public static string GetAbsoluteTemperatureString(TemperatureUnitType temperatureUnits, object fahrenheitValue)
        {
            return fahrenheitValue != null ? $"{GetAbsoluteTemperature(temperatureUnits, fahrenheitValue)}{temperatureUnits.Notation()}" : BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.StringM1989_5_);
        }

        /// <summary>
        /// A null value formats as empty text followed by the notation, because interpolation
        /// renders null as nothing.
        /// </summary>
        public static string GetRelativeTemperatureString(TemperatureUnitType temperatureUnits, object fahrenheitValue)
        {
            return $"{GetRelativeTemperature(temperatureUnits, fahrenheitValue)}{temperatureUnits.Notation()}";
        }

        #endregion
    }
}
