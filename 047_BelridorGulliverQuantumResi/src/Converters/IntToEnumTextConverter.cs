/*
 * Written here (not in the first commit), from the Oblania activation screen that looks it up (a summary count, a
 * sensor's motion threshold): shows a number as text; where the converter parameter is an enum type, the number is
 * shown as the text of that enum's member, as EnumToDescriptionConverter shows an enum value.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Converters
{
    public class IntToEnumTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null && parameter is Type enumType && enumType.IsEnum)
            {
                return BelridorEnum.GetValueString((Enum)Enum.ToObject(enumType, value), culture);
            }
            return System.Convert.ToString(value, culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
