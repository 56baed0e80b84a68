/*
 * Maps the manageQuotesUrl JSON field to a string.
 */
using Newtonsoft.Json;

namespace Belridor.Gulliver.TelsaTra
{
    public class SalesforceCpqManageQuotesUrl
    {
        [JsonProperty("manageQuotesUrl")]
        public string ManageQuotesUrl { get; set; }
    }
}
