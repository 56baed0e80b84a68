/*
 * Picks a localized column header through VisualIdManager from a bool binding. Non-bool values,
 * null included, give an empty header, and ConvertBack is not supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Common.PresetAssignmentGrid.Converters
{
    /// <summary>
    /// Display "Level" or "%" as the column header from boolean value
    /// </summary>
    public class LevelHeaderTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is bool)
            {
                if ((bool)value)
                {
                    // True selects the percent-sign header string and false selects the level
                    // header string; both are looked up from the manager on every call.
                    return VisualIdManager.GetManager().GetString(I18NStringKey.Grid_Column_Header_Percent_Sign);
                }
                else
                {
                    return VisualIdManager.GetManager().GetString(I18NStringKey.Grid_Column_Header_Level);
                }
            }

            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
