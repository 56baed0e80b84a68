/*
 * Attribute mapping a product type to a colour given as hex text; the text is stored as passed,
 * without parsing or checks.
 */
using Belridor.Gulliver.Infrastructure.Configuration;
using System;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    /// <summary>
    /// Multiple use lets one field carry a colour for each of several product types.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    class ProductTypeToColorValueAttribute : Attribute
    {
        private string colorValueInHex;

        public string ColorValueInHex
        {
            get { return colorValueInHex; }
        }

        private ProductType productType;

        public ProductType ProductType
        {
            get { return productType; }
        }

        public ProductTypeToColorValueAttribute(ProductType productType, string colorValueInHex)
        {
            this.colorValueInHex = colorValueInHex;
            this.productType = productType;
        }
    }
}
