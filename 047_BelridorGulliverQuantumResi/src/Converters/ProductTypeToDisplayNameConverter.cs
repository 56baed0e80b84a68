/*
 * Turns a product type into its display name. A ProductTypeViewModel has both its product type and
 * template product type passed to ProductStringManager, while a configuration ProductType is named
 * through QuantumResiUtilities. Any other value gives an empty string.
 */
using System;
using System.Windows.Data;

using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Main;

namespace Belridor.Gulliver.QuantumResi.Converters
{
    public class ProductTypeToDisplayNameConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string displayName = string.Empty;

            if (value is ProductTypeViewModel productType)
            {
                displayName = ProductStringManager.GetProductName(productType.ProductType, productType.TemplateProductType);
            }
            else if (value is Infrastructure.Configuration.ProductType productTypeProduct)
            {
                displayName = QuantumResiUtilities.GetProductName(productTypeProduct);
            }

            return displayName;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Binding.DoNothing leaves the source untouched when the target value changes.
            return Binding.DoNothing;
        }
    }
}
