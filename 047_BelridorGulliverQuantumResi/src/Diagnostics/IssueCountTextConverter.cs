/*
 * Formats an issue count as localised text. Exactly one issue uses the singular message, and every
 * other count, including zero, uses the plural message. The localisation reader is fetched once,
 * on first use of the type, and shared by all instances.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Belridor.Gulliver.QuantumResi.Diagnostics
{
    public class IssueCountTextConverter : IValueConverter
    {
        static IBelridorI18NReaderInstance I18Manager;
        
        static IssueCountTextConverter()
        {
            I18Manager = BelridorI18NReader.GetReader().GetInstance();
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string sRet = string.Empty;

            if (value == System.Windows.DependencyProperty.UnsetValue)
            {
                return sRet;
            }

            // The bound value must be a boxed uint; an int or any other type makes this unboxing
            // cast throw.
            uint count = (uint)value;

            if (count == 1)
            {
                sRet = I18Manager.GetString(I18NStringKey.DASHBOARD_ISSUE_FOUND, count); //Issue Found format
            }
            else
            {
                sRet = I18Manager.GetString(I18NStringKey.DASHBOARD_ISSUE_FOUND_PLURAL, count); //Issues Found format
            }

            return sRet;
        }

        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return System.Windows.Data.Binding.DoNothing;
        }
    }
}
