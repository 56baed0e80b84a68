/*
 * Produces the localized product name for a product type, read from its I18NInformation attribute
 * through BelridorEnum.GetValueString. The parameterless overload uses the configured product type,
 * and the one-argument overload passes template type None, so every call ends in the
 * three-argument method.
 */
namespace Belridor.Gulliver.Infrastructure.myBelridorService
{
    using Configuration;
    using I18N;

    /// <summary>
    /// Class for getting the product string associated with the product type.
    /// </summary>
    public static class ProductStringManager
    {
        /// <summary>
        /// Gets the currently selected product name from myBelridor service.
        /// </summary>
        /// <returns>Product Tag which will be used to initialize myBelridor Service.</returns>
        public static string GetProductName()
        {
            ProductType productType  = GulliverConfiguration.Instance.ProductType;
            return GetProductName(productType);
        }

        /// <summary>
        /// Accordingly return the product name i.e.: right now return the product name for only MyRoomXC and MyRoom.
        /// </summary>
        /// <param name="productType">Current ProductType</param>
        /// <returns>Returns Product name for particular given ProductType.</returns>
        public static string GetProductName(ProductType productType)
        {
            return GetProductName(productType, MyRoomXCProductTemplateType.None);
        }

        /// <summary>
        /// Displays the Product Name of the integrated QS Solution with MyRoomXC when Quantum is the Current Product Type and it is integrated with MyRoomXC Connected template type.
        /// </summary>
        /// <param name="productType">Current ProductType</param>
        /// <param name="selectedTemplateType">selectedTemplateType for particular productType</param>
        /// <returns>Returns Product name for particular given ProductType and MyRoomXCProductTemplateType.</returns>
        public static string GetProductName(ProductType productType, MyRoomXCProductTemplateType selectedTemplateType)
        {
            string productName;
            // The Connected template takes precedence: its own localized name is returned whatever
            // productType is passed.
            if (selectedTemplateType == MyRoomXCProductTemplateType.Connected)
            {
                productName = (BelridorEnum.GetValueString(MyRoomXCProductTemplateType.Connected, typeof(I18NInformationAttribute)));
            }
            else
            {
                // Without the Connected template, only design-tool products get a name; any other
                // type yields an empty string rather than null.
                productName = productType.IsDesignToolProduct() ? BelridorEnum.GetValueString(productType, typeof(I18NInformationAttribute)) : string.Empty;
            }

            return productName;
        }
    }
}
