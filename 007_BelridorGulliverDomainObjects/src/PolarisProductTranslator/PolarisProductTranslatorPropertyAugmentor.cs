/*
 * Adds the configured product type under the key ProductType. A null dictionary throws, and
 * Dictionary.Add throws ArgumentException when the key is already present.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.DomainObjects.PolarisProductTranslator
{
    public static class PolarisProductTranslatorPropertyAugmentor
    {
        public const string ProductTypeKey = "ProductType";
        public static void AddProductTypeToProperties(Dictionary<string, string> properties)
        {
          ArgumentNullException.ThrowIfNull(properties);
          properties.Add(ProductTypeKey, GulliverConfiguration.Instance.ProductType.ToString()); 
        }
    }
}
