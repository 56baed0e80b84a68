/*
 * Turns a SpecSheetsReportOptions mask and one item-group name into a check box state. The result
 * is true when any bit of the named group is set in the mask. For example, a mask of 3 against a
 * group of value 2 gives true, and against 4 gives false. values[1] must parse as a member name or
 * as a numeric string.
 */
namespace Belridor.Gulliver.QuantumResi.Reports;

using Belridor.Gulliver.DomainObjects.Preferences;
using System;
using System.Globalization;
using System.Windows.Data;

/// <summary>
/// Converter to convert SpecSheetsReport user option into SpecSheetsReport sub-options.
/// </summary>
public class SpecSheetsReportOptionsConverter : IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        PreferenceEnumerations.SpecSheetsReportOptions selectedUserOptions = (PreferenceEnumerations.SpecSheetsReportOptions)values[0];
        PreferenceEnumerations.SpecSheetsReportOptions currentReportItemGroup = (PreferenceEnumerations.SpecSheetsReportOptions)Enum.Parse(typeof(PreferenceEnumerations.SpecSheetsReportOptions), values[1].ToString());

        if ((selectedUserOptions & currentReportItemGroup) != 0)
        {
            return true;
        }
        return false;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
        return null;
    }
}
