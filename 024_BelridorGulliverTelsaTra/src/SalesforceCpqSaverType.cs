/*
 * Two fixed saver names that SalesforceCpqPostRequestDto accepts as its only valid values.
 */
namespace Belridor.Gulliver.TelsaTra
{
    public class SalesforceCpqSaverType
    {
        public static readonly string SaveQuote = "SBQQ.QuoteAPI.QuoteSaver";
        public static readonly string SaveQuoteProposal = "SBQQ.QuoteDocumentAPI.Save";
    }
}
