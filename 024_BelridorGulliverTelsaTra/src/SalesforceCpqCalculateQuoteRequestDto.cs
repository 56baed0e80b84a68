/*
 * Request body that wraps a single quote under the quote key.
 */
using Newtonsoft.Json;

namespace Belridor.Gulliver.TelsaTra
{
    public class SalesforceCpqCalculateQuoteRequestDto
    {
        [JsonProperty("quote")]
        public SalesforceCpqQuoteModelDto Quote { get; set; }
    }
}
