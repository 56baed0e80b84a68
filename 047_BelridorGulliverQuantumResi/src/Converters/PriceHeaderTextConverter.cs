/*
 * Builds the price column header from a multi-binding whose second value is a currency type. With
 * no currency the header is the plain price text; otherwise it is the price text formatted with
 * that currency's display string. An unset second value gives an empty header.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Converters
{
    internal class PriceHeaderTextConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            string value = string.Empty;

            // The binding engine passes DependencyProperty.UnsetValue while the currency source is
            // not yet resolved; returning early keeps that value from being cast to CurrencyType.
            if (values[1] == DependencyProperty.UnsetValue)
            {
                return value;
            }

            if ((CurrencyType)values[1] == CurrencyType.None)
            {
                value = VisualIdManager.GetManager().GetString(I18NStringKey.PriceTextHeader);
            }
            else
            {
                // The currency's value string is passed as the format argument of the header text,
                // so the header names the chosen currency.
                value = VisualIdManager.GetManager().GetString(I18NStringKey.PriceWithCurrencyTextHeader, BelridorEnum.GetValueString((CurrencyType)values[1]));
            }
            return value;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
