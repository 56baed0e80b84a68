/*
 * Converts an AssignmentCommandGroup into the name returned by
 * AssignObjectTypeExtended.GetControlTypeName. Null becomes an empty string, and a non-null value
 * of another type fails the cast.
 */
using System;
using System.Windows.Data;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.CommonWpfControls
{
    public class AssignmentTypeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null)
            {
                return AssignObjectTypeExtended.GetControlTypeName((AssignmentCommandGroup)value);
            }
            else
            {
                return string.Empty;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
