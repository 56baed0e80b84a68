/*
 * Describes one product to add: its record, currency symbol and code, and feature categories.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using Newtonsoft.Json.Converters;

namespace Belridor.Gulliver.TelsaTra
{
    public class SalesforceCpqProductModelDto
    {
        /// <summary>
        /// Context representing fields for the product.
        /// </summary>
        [JsonProperty("record")]
        public SalesforceCpqProductModelContext Record { get; set; }

        [JsonProperty("currencySymbol")]
        public string CurrencySymbol { get; set; }

        [JsonProperty("currencyCode")]
        public string CurrencyCode { get; set; }

        /// <summary>
        /// Starts as an empty list, so an untouched instance sends [] rather than null.
        /// </summary>
        [JsonProperty("featureCategories")]
        public List<string> FeatureCategories { get; set; } = new List<string>();
    }
}
