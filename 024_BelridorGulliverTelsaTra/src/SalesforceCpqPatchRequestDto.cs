/*
 * Builds the context string for a patch request from one of three inputs. The two request DTOs are
 * serialized to JSON, while an add-products response already holds text and is passed through
 * unchanged.
 */
using Newtonsoft.Json;

namespace Belridor.Gulliver.TelsaTra
{
    internal class SalesforceCpqPatchRequestDto
    {
        [JsonProperty("context")]
        public string Context { get; }

        public SalesforceCpqPatchRequestDto(
            SalesforceCpqAddProductsRequestDto salesforceCpqAddProductsRequestDto)
        {
            this.Context = JsonConvert.SerializeObject(salesforceCpqAddProductsRequestDto);
        }

        /// <summary>
        /// Using the stored text directly avoids serializing it a second time, which would wrap it
        /// in extra quotes.
        /// </summary>
        public SalesforceCpqPatchRequestDto(SalesforceCpqAddProductsResponse salesforceCpqAddProductsResponse)
        {
            this.Context = salesforceCpqAddProductsResponse.AddProductsResponse;
        }

        public SalesforceCpqPatchRequestDto(SalesforceCpqCalculateQuoteRequestDto calculateQuoteRequest)
        {
            this.Context = JsonConvert.SerializeObject(calculateQuoteRequest);
        }
    }
}
