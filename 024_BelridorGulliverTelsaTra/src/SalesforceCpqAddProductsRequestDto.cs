/*
 * Request body for adding products to a quote: the quote, the products to add and a group key.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Belridor.Gulliver.TelsaTra
{
    public class SalesforceCpqAddProductsRequestDto
    {
        [JsonProperty("quote")]
        public SalesforceCpqQuoteModelDto Quote { get; set; }

        [JsonProperty("products")]
        public List<SalesforceCpqProductModelDto> Products { get; set; }

        /// <summary>
        /// Get-only with an initializer, so every request sends ignoreCalculate as true and callers
        /// cannot change it.
        /// </summary>
        [JsonProperty("ignoreCalculate")]
        public bool IgnoreCalculate { get; } = true;

        [JsonProperty("groupKey")]
        public int GroupKey { get; set; }
    }
}
