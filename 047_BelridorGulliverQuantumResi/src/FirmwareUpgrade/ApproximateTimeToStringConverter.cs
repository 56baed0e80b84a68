/*
 * Turns a bound approximate-time value into the localized ApproximateTimeFormat message for
 * display; conversion runs one way only.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.FirmwareUpgrade
{
    /// <summary>
    /// Converts int of Approximate time to String property
    /// </summary>
    public class ApproximateTimeToStringConverter : IValueConverter
    {
        /// <summary>
        /// Fetched once in the static constructor and shared by every converter instance.
        /// </summary>
        private static IBelridorI18NReaderInstance I18Manager;

        static ApproximateTimeToStringConverter()
        {
            ApproximateTimeToStringConverter.I18Manager = BelridorI18NReader.GetReader().GetInstance();
        }
        /// <summary>
        /// Converts a String going from the viewmodel to the UI
        /// </summary>
        /// <param name="value">The approximate time key</param>
        /// <param name="targetType">not used</param>
        /// <param name="parameter">not used</param>
        /// <param name="culture">not used</param>
        /// <returns>The approximate time message for the given approximate time key</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string approxTime = string.Empty;
            // Compares the reference with UnsetValue; any other value, including null, is passed
            // to GetString as the format argument.
            if (value != DependencyProperty.UnsetValue) // This will happen at Startup if the databinding isn't ready.
            {
                approxTime = I18Manager.GetString(BelridorI18N.ApproximateTimeFormat, value);
            }

            return approxTime;
        }
        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Binding.DoNothing leaves the source untouched, so nothing is ever written back.
            return Binding.DoNothing;
        }
    }
}
