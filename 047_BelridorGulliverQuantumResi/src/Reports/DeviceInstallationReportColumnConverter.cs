/*
 * Decides whether a column's checkbox is ticked in the device installation report column list. The
 * multi-binding supplies the current combined column flags and the column's identifier. The
 * identifier is parsed into its flag value and tested against the selection with a bitwise AND.
 * Conversion runs one way only.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Belridor.Gulliver.DomainObjects.Preferences;
using static Belridor.Gulliver.DomainObjects.Preferences.PreferenceEnumerations;

namespace Belridor.Gulliver.QuantumResi.Reports;

/// <summary>
/// A simple multi value converter which helps to generate the value for which tick mark has to be 
/// enabled in checkbox list
/// </summary>
/// <seealso cref="System.Windows.Data.IMultiValueConverter" />
public class DeviceInstallationReportColumnConverter : IMultiValueConverter
{
    /// <summary>
    /// Converts source values to a value for the binding target. The data binding engine calls this method when it propagates the values from source bindings to the binding target.
    /// </summary>
    /// <param name="values">The array of values that the source bindings in the <see cref="T:System.Windows.Data.MultiBinding"/> produces. The value <see cref="F:System.Windows.DependencyProperty.UnsetValue"/> indicates that the source binding has no value to provide for conversion.</param>
    /// <param name="targetType">The type of the binding target property.</param>
    /// <param name="parameter">The converter parameter to use.</param>
    /// <param name="culture">The culture to use in the converter.</param>
    /// <returns>
    /// true if the column is among the selected column options to enable tick mark, else false
    /// </returns>
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        // values[0] must already be the flags enum. values[1] can be any object whose text is a
        // member name or number of the enum; anything else makes Enum.Parse throw.
        DeviceInstallationReportColumnOptions count = (DeviceInstallationReportColumnOptions)values[0];
        DeviceInstallationReportColumnOptions column = (DeviceInstallationReportColumnOptions)Enum.Parse(typeof(DeviceInstallationReportColumnOptions), values[1].ToString());
        // Example with raw values: a selection of 5 and a column of 4 give 5 & 4 = 4, so the
        // result is true. A column of 2 gives 0, so the result is false.
        if ((count & column) != 0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Converts a binding target value to the source binding values. 
    /// </summary>
    /// <param name="value">The value that the binding target produces.</param>
    /// <param name="targetTypes">The array of types to convert to. The array length indicates the number and types of values that are suggested for the method to return.</param>
    /// <param name="parameter">The converter parameter to use.</param>
    /// <param name="culture">The culture to use in the converter.</param>
    /// <returns>
    /// No Implementation.
    /// </returns>
    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
        // Always returns null, so nothing is pushed back to the source bindings.
        return null;
    }
}
