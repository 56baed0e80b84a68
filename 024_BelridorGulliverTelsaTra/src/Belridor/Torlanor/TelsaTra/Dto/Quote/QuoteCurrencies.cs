/*
 * Describes which currencies a quote's product family can be sold in, with IsEmpty letting callers
 * tell a filled record from one holding only default values.
 */
using Newtonsoft.Json;

namespace Belridor.Gulliver.TelsaTra.Dto.Quote
{
    [Serializable]
    public record QuoteCurrencies
    {
        /// <summary>
        /// The default currency for the product family that the quote belongs to.
        /// </summary>
        [JsonProperty("defaultCurrency")]
        public string? DefaultCurrency { get; init; }

        /// <summary>
        /// List of currencies the product family that the quote belongs to can be sold in.
        /// </summary>
        [JsonProperty("availableCurrencies")]
        public required List<string> AvailableCurrencies { get; init; }

        /// <summary>
        /// Check equality with all default values.  Does not check forreference equality.
        /// </summary>
        /// <returns>Returns true if all default values are present.</returns>
        public bool IsEmpty()
        {
            // Null and an empty list both count as empty, because deserialization can leave
            // AvailableCurrencies null even though it is required; for example, a null default
            // with ["USD"] is not empty.
            return string.IsNullOrEmpty(DefaultCurrency)
                && (AvailableCurrencies == null || AvailableCurrencies.Count == 0);
        }
    }
}
