/*
 * Holds three converters for relative temperatures and for lists of them.
 * RelativeTemperatureConverter and RelativeFloorTemperatureConverter share one shape: the
 * converter parameter is parsed into TemperatureUnitType, Celsius passes values through, and
 * Fahrenheit calls TemperatureConverter.GetRelativeCelsius toward the view. The two differ only in
 * ConvertBack, which uses GetRelativeFahrenheit in one and GetRelativeFloorFahrenheit in the
 * other. RelativeTemperatureListConverter applies the same forward mapping to every element of a
 * byte, sbyte or int sequence, drops duplicate results and is one-way. No state is kept between
 * calls, so one instance can serve many bindings.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.UIFramework.WpfCore.Converters
{
    /// <summary>
    /// Converter to convert absolute Celsius/Fahrenheit values represented in LEAP back into relative values in Celsius/Fahrenheit using the temperature unit type
    /// parameter which can either be 1 for Celsius or 2 for Fahrenheit
    /// </summary>
    public class RelativeTemperatureConverter : FrameworkElement, IValueConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// Converts an incoming value to a different value
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <param name="targetType">The target type of the conversion</param>
        /// <param name="parameter">The parameter associated with this converter</param>
        /// <param name="culture">The culture of the current system</param>
        /// <returns>The converted value</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value or a null parameter gives null; the switch is reached only when both
            // are present.
            if (value != null && parameter != null)
            {
                // Enum.Parse takes a member name or a numeric string; an unknown name throws
                // ArgumentException, and an undefined number matches no case and ends in the null
                // below.
                switch ((Infrastructure.TemperatureUnitType)Enum.Parse(typeof(Infrastructure.TemperatureUnitType), parameter.ToString()))
                {
                    case TemperatureUnitType.Celsius:
                        return value;
                    case TemperatureUnitType.Fahrenheit:
                        // Only the Fahrenheit branch changes the value; the boxed input goes to
                        // GetRelativeCelsius as is, so its numeric type is whatever the source
                        // property holds.
                        return TemperatureConverter.GetRelativeCelsius(value);
                }
            }
            return null;
        }

        /// <summary>
        /// Converts a value 
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>A converted value, where applicable. If the value cannot be converted, Binding.DoNothing is returned.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null input or parameter leaves the source unchanged through Binding.DoNothing,
            // while Convert returned null for the same case.
            if (value != null && parameter != null)
            {
                switch ((Infrastructure.TemperatureUnitType)Enum.Parse(typeof(Infrastructure.TemperatureUnitType), parameter.ToString()))
                {
                    case TemperatureUnitType.Celsius:
                        return value;
                    case TemperatureUnitType.Fahrenheit:
                        // This pairs with the GetRelativeCelsius call in Convert for the same
                        // parameter.
                        return TemperatureConverter.GetRelativeFahrenheit(value);
                }
            }
            return System.Windows.Data.Binding.DoNothing;
        }

        #endregion
    }

    /// <summary>
    /// This behaves the same as RelativeTemperatureConverter toward the view; only the Fahrenheit
    /// write-back differs, going through GetRelativeFloorFahrenheit.
    /// </summary>
    public class RelativeFloorTemperatureConverter : FrameworkElement, IValueConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// Converts an incoming value to a different value
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <param name="targetType">The target type of the conversion</param>
        /// <param name="parameter">The parameter associated with this converter</param>
        /// <param name="culture">The culture of the current system</param>
        /// <returns>The converted value</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value or a null parameter returns null, as in the other converters in this
            // file.
            if (value != null && parameter != null)
            {
                // The parse rules match RelativeTemperatureConverter: an unknown name throws, and
                // an undefined number falls through to null.
                switch ((Infrastructure.TemperatureUnitType)Enum.Parse(typeof(Infrastructure.TemperatureUnitType), parameter.ToString()))
                {
                    case TemperatureUnitType.Celsius:
                        return value;
                    case TemperatureUnitType.Fahrenheit:
                        return TemperatureConverter.GetRelativeCelsius(value);
                }
            }
            return null;
        }

        /// <summary>
        /// Converts a value 
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>A converted value, where applicable. If the value cannot be converted, Binding.DoNothing is returned.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null && parameter != null)
            {
                switch ((Infrastructure.TemperatureUnitType)Enum.Parse(typeof(Infrastructure.TemperatureUnitType), parameter.ToString()))
                {
                    case TemperatureUnitType.Celsius:
                        return value;
                    case TemperatureUnitType.Fahrenheit:
                        // This is the only line that differs from RelativeTemperatureConverter:
                        // the value written to the source comes from GetRelativeFloorFahrenheit
                        // instead of GetRelativeFahrenheit.
                        return TemperatureConverter.GetRelativeFloorFahrenheit(value);
                }
            }
            return System.Windows.Data.Binding.DoNothing;
        }

        #endregion
    }

    /// <summary>
    /// Converts a sequence of relative temperatures in one pass; the result is a List&lt;object&gt;
    /// of distinct converted values in first-seen order, and edits made in the target are never
    /// written back.
    /// </summary>
    public class RelativeTemperatureListConverter : FrameworkElement, IValueConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// Converts an incoming value to a different value
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <param name="targetType">The target type of the conversion</param>
        /// <param name="parameter">The parameter associated with this converter</param>
        /// <param name="culture">The culture of the current system</param>
        /// <returns>The converted value</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value or a null parameter returns null.
            if (value != null && parameter != null)
            {
                // Each as-cast yields null when the value is not that sequence type. The else-if
                // chain below takes the first match in byte, sbyte, int order, and any other
                // sequence type ends with an empty list in Fahrenheit mode.
                IEnumerable<int> intList = value as IEnumerable<int>;
                IEnumerable<byte> byteList = value as IEnumerable<byte>;
                IEnumerable<sbyte> sbyteList = value as IEnumerable<sbyte>;

                switch ((Infrastructure.TemperatureUnitType)Enum.Parse(typeof(Infrastructure.TemperatureUnitType), parameter.ToString()))
                {
                    case TemperatureUnitType.Celsius:
                        // In Celsius mode the original collection object itself is returned, so
                        // its element type and any duplicates are kept.
                        return value;
                    case TemperatureUnitType.Fahrenheit:
                        // A fresh list is built on every call, and its elements are the boxed
                        // results of GetRelativeCelsius.
                        List<object> output = new List<object>();
                        if (byteList != null)
                        {
                            foreach (byte relativeVal in byteList)
                            {
                                object relative = TemperatureConverter.GetRelativeCelsius(relativeVal);
                                // List.Contains compares the boxed results with Equals, so inputs
                                // that map to the same value collapse into one entry. For example,
                                // inputs 1, 2, 1 give at most two entries, and only one if 1 and 2
                                // convert to equal values.
                                if (!output.Contains(relative))
                                {
                                    output.Add(relative);
                                }
                            }
                        }
                        else if(sbyteList != null)
                        {
                            foreach (sbyte relativeVal in sbyteList)
                            {
                                // This applies the same conversion and de-duplication as the byte
                                // branch, to signed bytes.
                                object relative = TemperatureConverter.GetRelativeCelsius(relativeVal);
                                if (!output.Contains(relative))
                                {
                                    output.Add(relative);
                                }
                            }
                        }
                        else if (intList != null)
                        {
                            foreach (int relativeVal in intList)
                            {
                                // This applies the same conversion and de-duplication to int
                                // sequences; each int is boxed on the way in.
                                object relative = TemperatureConverter.GetRelativeCelsius(relativeVal);
                                if (!output.Contains(relative))
                                {
                                    output.Add(relative);
                                }
                            }
                        }
                        // The list is returned even when no branch matched, so the view receives
                        // an empty list rather than null.
                        return output;
                }
            }
            return null;
        }

        /// <summary>
        /// Converts a value 
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>Always Binding.DoNothing.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The list is display-only: edits in the target never reach the source.
            return System.Windows.Data.Binding.DoNothing;
        }

        #endregion
    }
}
