/*
 * Full quote model: a header record, line items, line item groups, a next key, three
 * discount-ordering flags and three totals. It travels inside add-products and calculate requests
 * and is serialized into patch and post contexts. Both lists start empty, so a new instance
 * serializes [] for them rather than null. All flags and totals are value types, so unset ones go
 * out as false or 0; ApplyPartnerDiscountFirst, for example, sends false unless set, although its
 * note mentions testing with true.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using Newtonsoft.Json.Converters;

namespace Belridor.Gulliver.TelsaTra
{
    public class SalesforceCpqQuoteModelDto
    {
        /// <summary>
        /// Context representing fields for quote header.
        /// </summary>
        [JsonProperty("record")]
        public SalesforceCpqQuoteModelContext Record { get; set; }

        /// <summary>
        /// Line item list.
        /// </summary>
        [JsonProperty("lineItems")]
        public List<SalesforceCpqQuoteLineModelDto> LineItems { get; set; } = new List<SalesforceCpqQuoteLineModelDto>();

        /// <summary>
        /// Line item group list.
        /// </summary>
        [JsonProperty("lineItemGroups")]
        public List<SalesforceCpqQuoteLineGroupModelDto> LineItemGroups { get; set;  } = new List<SalesforceCpqQuoteLineGroupModelDto>();

        /// <summary>
        /// Next key.
        /// To provide dynamically we tested with as 0.
        /// </summary>
        [JsonProperty("nextKey")]
        public int NextKey { get; set; }

        /// <summary>
        /// Apply additional discount last.
        /// To provide dynamically we tested with as false.
        /// </summary>
        [JsonProperty("applyAdditionalDiscountLast")]
        public bool ApplyAdditionalDiscountLast { get; set; }

        /// <summary>
        /// Apply partner discount first.
        /// To provide dynamically we tested with as true.
        /// </summary>
        [JsonProperty("applyPartnerDiscountFirst")]
        public bool ApplyPartnerDiscountFirst { get; set; }

        /// <summary>
        /// Channel discounts off list.
        /// To provide dynamically we tested with as false.
        /// </summary>
        [JsonProperty("channelDiscountsOffList")]
        public bool ChannelDiscountsOffList { get; set; }

        /// <summary>
        /// Customer total.
        /// To provide dynamically we tested with as 0.
        /// </summary>
        [JsonProperty("customerTotal")]
        public decimal CustomerTotal { get; set; }

        /// <summary>
        /// Net total.
        /// To provide dynamically we tested with as 0.
        /// </summary>
        [JsonProperty("netTotal")]
        public decimal NetTotal { get; set; }

        /// <summary>
        /// Net nonsegmentTotal.
        /// To provide dynamically we tested with as 0.
        /// </summary>
        [JsonProperty("netNonSegmentTotal")]
        public decimal NetNonSegmentTotal { get; set; }
    }
}
