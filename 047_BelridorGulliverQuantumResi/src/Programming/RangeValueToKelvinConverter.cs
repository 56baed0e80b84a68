/*
 * Shows colour-temperature range values as Kelvin text and removes the Kelvin sign again when the
 * text is edited; all other values pass through unchanged.
 */
using System;
using System.Windows.Data;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class RangeValueToKelvinConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            uint rangeValue;

            // Only values whose text parses as an unsigned integer are formatted; a negative
            // number, a decimal or null is returned unchanged.
            if ((value != null) && (uint.TryParse(value.ToString(), out rangeValue)) )
            {
                string kelvinString = I18NUtilities.ConvertToKelvinString(rangeValue);
                return kelvinString;
            }
            else
            {
                return value;
            }

        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Text that does not end in I18NUtilities.KelvinSign, such as a bare number the user
            // typed, is returned as it is.
            if (value != null && value.ToString().EndsWith(I18NUtilities.KelvinSign)) 
            { 
                return I18NUtilities.RemoveKelvinSymbol(value.ToString());
            }
            return value;
        }

        #endregion
    }
}
