/*
 * One quote line as sent to the quoting service: its record, several keys, flags, configuration
 * strings and target amounts. Every bool, int and decimal here is a value type, so an unset field
 * is still sent with its default rather than left out. For example, Upliftable and
 * ProductQuantityEditable go out as false unless the caller sets them, even though the notes
 * mention testing with true.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Belridor.Gulliver.TelsaTra
{
    public class SalesforceCpqQuoteLineModelDto
    {
        /// <summary>
        /// Context representing fields for QuoteLine.
        /// </summary>
        [JsonProperty("record")]
        public SalesforceCpqQuoteLineModelContext Record { get; set; }

        /// <summary>
        /// Amount discount prorated.
        /// To provide dynamically we tested with as false.
        /// </summary>
        [JsonProperty("amountDiscountProrated")]
        public bool AmountDiscountProrated { get; set; }

        /// <summary>
        /// ParentGroupKey, ParentItemKey and Key are plain ints that default to 0; nothing here
        /// checks that they point at a real group or item.
        /// </summary>
        [JsonProperty("parentGroupKey")]
        public int ParentGroupKey { get; set; }

        [JsonProperty("parentItemKey")]
        public int ParentItemKey { get; set; }

        [JsonProperty("key")]
        public int Key { get; set; }

        /// <summary>
        /// Upliftable.
        /// To provide dynamically we tested with as true.
        /// </summary>
        [JsonProperty("upliftable")]
        public bool Upliftable { get; set; }

        /// <summary>
        /// Configuration type.
        /// To provide dynamically we tested with as null.
        /// </summary>
        [JsonProperty("configurationType")]
        public string ConfigurationType { get; set; }

        /// <summary>
        /// Configuration event.
        /// To provide dynamically we tested with as null.
        /// </summary>
        [JsonProperty("configurationEvent")]
        public string ConfigurationEvent { get; set; }

        /// <summary>
        /// Reconfiguration disabled.
        /// To provide dynamically we tested with as false.
        /// </summary>
        [JsonProperty("reconfigurationDisabled")]
        public bool ReconfigurationDisabled { get; set; }

        /// <summary>
        /// Defaults to false when not set, like the other bools.
        /// </summary>
        [JsonProperty("descriptionLocked")]
        public bool DescriptionLocked { get; set; }

        /// <summary>
        /// Product quantity editable.
        /// To provide dynamically we tested with as true.
        /// </summary>
        [JsonProperty("productQuantityEditable")]
        public bool ProductQuantityEditable { get; set; }

        /// <summary>
        /// Product quantity scale.
        /// To provide dynamically we tested with 0.
        /// </summary>
        [JsonProperty("productQuantityScale")]
        public decimal ProductQuantityScale { get; set; }

        /// <summary>
        /// Dimension type.
        /// To provide dynamically we tested with empty string.
        /// </summary>
        [JsonProperty("dimensionType")]
        public string DimensionType { get; set; }

        /// <summary>
        /// Product has dimensions.
        /// To provide dynamically we tested with false.
        /// </summary>
        [JsonProperty("productHasDimensions")]
        public bool ProductHasDimensions { get; set; }

        /// <summary>
        /// Target customer amount.
        /// To provide dynamically we tested with 0.
        /// </summary>
        [JsonProperty("targetCustomerAmount")]
        public decimal TargetCustomerAmount { get; set; }

        /// <summary>
        /// Target customer total.
        /// To provide dynamically we tested with 0.
        /// </summary>
        [JsonProperty("targetCustomerTotal")]
        public decimal TargetCustomerTotal { get; set; }
    }
}
