/*
 * Turns an enum value into display text for a binding. A plain System.Enum is looked up through
 * BelridorEnum, using the culture and either the TextFlavor passed as the parameter or
 * I18NInformationAttribute. A TypeSafeEnum supplies its own Description, and any other value,
 * including null, becomes an empty string.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.CommonWpfControls.Converters
{
    /// <summary>
    /// Enum and TypeSafe Enum to description conveter
    /// </summary>
    [ValueConversion(typeof(System.Enum), typeof(string))]
    public class EnumToDescriptionConverter : IValueConverter
    {
        /// <summary>
        /// This method convert the Type safe enum or 'normal' enum into its description.
        /// </summary>
        /// <param name="value">Type Safe enum</param>
        /// <param name="targetType">Type of the binded property</param>
        /// <param name="parameter">Optional TextFlavor; otherwise I18NInformationAttribute is used</param>
        /// <param name="culture">The culture to use in the converter</param>
        /// <returns>Description of the enum</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is System.Enum)
            {
                // Any parameter that is not a TextFlavor, including null, falls through to the
                // attribute-based lookup.
                if (parameter is TextFlavor)
                {
                    return BelridorEnum.GetValueString((System.Enum)value, (TextFlavor)parameter, culture);
                }
                else
                {
                    return BelridorEnum.GetValueString((System.Enum)value, typeof(I18NInformationAttribute), culture);
                }
            }
            // This branch uses neither culture nor parameter.
            if (value is TypeSafeEnum)
            {
                return ((TypeSafeEnum)value).Description;
            }
            return string.Empty;
        }

        /// <summary>
        /// Convert back is not supported at this time
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Bindings must be one-way, because converting back always throws.
            throw new NotImplementedException();
        }
    }
}
