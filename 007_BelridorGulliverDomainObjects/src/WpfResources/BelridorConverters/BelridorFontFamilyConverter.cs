/*
 * Written from its callers (declared nowhere in the first commit): 047's HWQSFontFamilyConverter
 * derives from it and hands it every style key (the converter parameter) it does not name itself;
 * the report utility reads fonts through that converter. Every such key gets the default family.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace Belridor.Gulliver.WpfResources.BelridorConverters
{
    public class BelridorFontFamilyConverter : IValueConverter
    {
        private static readonly FontFamily DefaultFontFamily = new FontFamily("Segoe UI");

        public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return DefaultFontFamily;
        }

        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
