/*
 * Quote header record: a constant attributes block, an Id and a label.
 */
using Newtonsoft.Json;

namespace Belridor.Gulliver.TelsaTra
{
    public class SalesforceCpqQuoteModelContext
    {
        private static readonly SalesforceCpqAttributes attributes = new SalesforceCpqAttributes(
            type: "SBQQ__Quote__c");

        /// <summary>
        /// Attributes.
        /// To provide dynamically we tested with as "SBQQ__Quote__c".
        /// </summary>
        [JsonProperty("attributes")]
        public SalesforceCpqAttributes Attributes
        {
            // Returns the shared static instance with type SBQQ__Quote__c; there is no setter, so
            // callers cannot change it. The Id below has no JsonProperty and so is written under
            // the key Id; when it is null, default settings still send it as null.
            get
            {
                return attributes;
            }
        }

        /// <summary>
        /// Quote id.
        /// To be populated dynamically when editing.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Quote label.
        /// To provide dynamically we tested with empty string.
        /// </summary>
        [JsonProperty("QuoteLabel__c")]
        public string Label { get; set; }
    }
}
