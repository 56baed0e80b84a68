/*
 * Turns a boolean, or text that parses as one, into the localized Yes or No string for display.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using System.Windows.Data;

namespace Belridor.Gulliver.QuantumResi.Design.EquipmentLocations.Converters
{
    public class BooleanToYesNoConverter : IValueConverter
    {
        /// <summary>
        /// Both strings are read once, when the type is initialized, and every later conversion
        /// reuses that text.
        /// </summary>
        static string Yes = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.YesText);

        static string No = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.NoText);

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return Binding.DoNothing;
            }

            if (parameter == null)
            {
                parameter = false;
            }

            bool valueToConvert = false;
            // Gives Yes only when the text parses and is true, e.g. True or "true", while "false",
            // "abc" or any other value gives No. Null returns Binding.DoNothing instead, which
            // leaves the target as it is.
            if (Boolean.TryParse(value.ToString(), out valueToConvert) & valueToConvert)
            {
                return Yes;
            }
            return No;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
