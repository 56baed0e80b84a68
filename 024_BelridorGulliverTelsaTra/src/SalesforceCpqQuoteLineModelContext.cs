/*
 * Quote line record: a constant attributes block, a product reference and an Id. Id has no
 * JsonProperty, so Newtonsoft writes it under the key Id.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Belridor.Gulliver.TelsaTra
{
    public class SalesforceCpqQuoteLineModelContext
    {
        private static readonly SalesforceCpqAttributes attributes = new SalesforceCpqAttributes(
            type: "SBQQ__QuoteLine__c");

        /// <summary>
        /// Attributes.
        /// </summary>
        [JsonProperty("attributes")]
        public SalesforceCpqAttributes Attributes
        {
            // Returns the shared static instance built with type SBQQ__QuoteLine__c; there is no
            // setter.
            get { return attributes; }
        }

        /// <summary>
        /// Product reference.
        /// </summary>
        [JsonProperty("SBQQ__Product__r")]
        public SalesforceCpqProductModelContext ProductReference { get; set; }

        /// <summary>
        /// Id.
        /// </summary>
        public string Id { get; set; }
    }
}
