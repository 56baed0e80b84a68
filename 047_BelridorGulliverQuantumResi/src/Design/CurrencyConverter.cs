/*
 * Binding converter between stored prices and text in the project's currency. Convert formats a
 * double with the currency culture held by the ProjectModelView singleton and shows negative
 * prices as the localised "Unassigned" string. It can also return the raw number for edit mode.
 * ConvertBack parses typed currency text in that same culture and returns -1 when it cannot.
 */
using System;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using System.Windows;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Class providing the conversion of currency.
    /// </summary>
    class CurrencyConverter : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// Distributor's price equal to 0 means that the product either is not defined in the price list, or not in the selected price list set,
        /// or does not have a valid dealer's price.
        /// A negative price is shown as unassigned; any other price is shown as a currency amount.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The price starts at 0.0, so a null value or a value that is not a boxed double is
            // shown as a zero amount rather than failing.
            var lPriceValue = 0.0;
            try
            {
                if (value != null)
                {
                    // A boxed value of any type other than double throws here and is caught below,
                    // leaving the price at 0.0.
                    lPriceValue = (double)value;
                    // The negative test runs before the "Editable" check, so a negative price
                    // yields the unassigned text even in edit mode.
                    if (lPriceValue < 0)
                    {
                        return VisualIdManager.GetManager().GetString(I18NStringKey.Unassigned);
                    }
                }
              
            }
            catch (InvalidCastException)
            {
            }
           
            var lCultureInfo = ProjectModelView.GetInstance.CurrentCurrencyCultureInfo;
            // In edit mode the caller receives the raw double instead of formatted text.
            if("Editable".Equals(parameter)) //Used to get the proper currency symbol in edit mode
                return lPriceValue;
            // With the standard "C" format and an en-US culture, 12.5 becomes "$12.50"; the symbol
            // and separators follow the project's currency culture, not the binding's culture
            // argument.
            return lPriceValue.ToString("C", lCultureInfo);
        }

        /// <summary>
        /// Convert back the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">The target type.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
	        double lPriceValue;
            // NumberStyles.Currency accepts the currency symbol and group separators, so text
            // produced by Convert parses back in the same culture.
            if (value != null && double.TryParse(value.ToString(), System.Globalization.NumberStyles.Currency, ProjectModelView.GetInstance.CurrentCurrencyCultureInfo, out lPriceValue))
            {
                return lPriceValue;
            }
            // A null or unparsable input gives -1, which falls in the negative range that Convert
            // shows as unassigned.
            return -1.0;
        }
    }
}
