/*
 * Builds a save request: a saver name checked against two known values, and a model string. An
 * add-products response passes its stored text straight through; any other object is serialized to
 * JSON, so Model always holds a string even though it is typed as object.
 */
using Newtonsoft.Json;
using System;

namespace Belridor.Gulliver.TelsaTra
{
    internal class SalesforceCpqPostRequestDto
    {
        [JsonProperty("saver")]
        public string Saver { get; }

        [JsonProperty("model")]
        public object Model { get; }

        public SalesforceCpqPostRequestDto(
            string saver,
            object salesforceCpqPostRequestContext)
        {
            // String != compares by value, so any saver other than the two SalesforceCpqSaverType
            // values, including null, throws before any field is set.
            if (saver != SalesforceCpqSaverType.SaveQuote && saver != SalesforceCpqSaverType.SaveQuoteProposal)
            {
                throw new Exception("Saver must be one of SalesforceCpqSaverType.");
            }
            this.Saver = saver;

            // A null context falls to the default branch and is serialized as the JSON text null.
            switch (salesforceCpqPostRequestContext)
            {
                case SalesforceCpqAddProductsResponse salesforceCpqAddProductsResponse:
                    this.Model = salesforceCpqAddProductsResponse.AddProductsResponse;
                    break;
                default:
                    this.Model = JsonConvert.SerializeObject(salesforceCpqPostRequestContext);
                    break;
            }
        }
    }
}
