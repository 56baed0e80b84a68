/*
 * Written from its caller (declared nowhere in the first commit): 018's
 * DomesticToInternationalStringConverter hands it the chosen string key as the converter parameter
 * and takes the localized text. Without a parameter the bound value is the key.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.WpfResources
{
    public class InternationalizeStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            I18NStringKey key = I18NStringKey.FromObject(parameter ?? value);
            return BelridorI18NReader.GetReader().GetInstance().GetString(key);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
