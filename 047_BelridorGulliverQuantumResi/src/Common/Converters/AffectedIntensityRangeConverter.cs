/*
 * One-way binding converter that reports whether a numeric value lies between 1 and 100 inclusive.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Belridor.Gulliver.QuantumResi.Common.Converters;

/// <summary>
/// Class to convert value for validating Affected Intensity.
/// </summary>
public class AffectedIntensityRangeConverter : IValueConverter
{
    /// <summary>
    /// Returns whether the value lies between 1 and 100.
    /// </summary>
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Convert.ToUInt32 turns null into 0, which gives false; negative or non-numeric
        // input also gives false; 100 gives true, 101 false.
        try
        {
            uint parsed = System.Convert.ToUInt32(value);
            return parsed >= 1 && parsed <= 100;
        }
        catch (Exception ex) when (ex is FormatException || ex is OverflowException || ex is InvalidCastException)
        {
            return false;
        }
    }

    public object ConvertBack(object value, Type targetTypes, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
