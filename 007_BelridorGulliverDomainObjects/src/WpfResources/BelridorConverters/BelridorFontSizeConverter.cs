/*
 * Written from its callers (declared nowhere in the first commit): 047's HWQSFontSizeConverter
 * derives from it and hands it every style key (the converter parameter) it does not name itself,
 * unboxing the result as a double. Every such key gets the default size, the one the derived
 * converter starts from.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Belridor.Gulliver.WpfResources.BelridorConverters
{
    public class BelridorFontSizeConverter : IValueConverter
    {
        private const double DefaultFontSize = 11;

        public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return DefaultFontSize;
        }

        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
