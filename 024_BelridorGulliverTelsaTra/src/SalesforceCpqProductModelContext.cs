/*
 * Product record sent inside product and quote line payloads: a constant attributes block plus the
 * model number.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Belridor.Gulliver.TelsaTra
{
    public class SalesforceCpqProductModelContext
    {
        /// <summary>
        /// One shared instance with type Product2 backs every record, so all products serialize the
        /// same attributes and there is no setter.
        /// </summary>
        private static readonly SalesforceCpqAttributes attributes = new SalesforceCpqAttributes(
            type: "Product2");

        /// <summary>
        /// Attributes.
        /// </summary>
        [JsonProperty("attributes")]
        public SalesforceCpqAttributes Attributes
        {
            get
            {
                return attributes;
            }
        }

        /// <summary>
        /// E1 model number.
        /// </summary>
        [JsonProperty("E1_Model_Number__c")]
        public string FullyQualifiedModelNumber { get; set; }
    }
}
