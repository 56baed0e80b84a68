/*
 * One quote line group: a record string, a net non-segment total and an integer key.
 */
using Newtonsoft.Json;

namespace Belridor.Gulliver.TelsaTra
{
    public class SalesforceCpqQuoteLineGroupModelDto
    {
        /// <summary>
        /// Group record.
        /// To provide dynamically we tested with empty.
        /// </summary>
        [JsonProperty("record")]
        public string Record { get; set; }

        /// <summary>
        /// Net nonsegmentTotal.
        /// To provide dynamically we tested with 0.
        /// </summary>
        [JsonProperty("netNonSegmentTotal")]
        public decimal NetNonSegmentTotal { get; set; }

        /// <summary>
        /// Defaults to 0 when not set, since int cannot be null.
        /// </summary>
        [JsonProperty("key")]
        public int Key { get; set; }
    }
}
