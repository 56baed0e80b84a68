/*
 * Written from its callers (declared nowhere in the first commit): 047's HWQSFontWeightConverter
 * derives from it and hands it every style key (the converter parameter) it does not name itself,
 * unboxing the result as a FontWeight. A key that names Bold (ReportTitleBoldFontStyle) is bold;
 * any other key is normal.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Belridor.Gulliver.WpfResources.BelridorConverters
{
    public class BelridorFontWeightConverter : IValueConverter
    {
        public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string key = parameter?.ToString() ?? string.Empty;
            return key.Contains("Bold", StringComparison.Ordinal) ? FontWeights.Bold : FontWeights.Normal;
        }

        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
