/*
 * Creates a quote from a design option and fetches the quote-management URL and the available
 * currencies. ValidateQuoteAccess returns no value, so it can report a problem only by faulting or
 * cancelling its task.
 */
using Belridor.Gulliver.TelsaTra.Dto.Quote;
using System.Threading;
using System.Threading.Tasks;

namespace Belridor.Gulliver.TelsaTra
{
    public interface ICloudQuotingApiService
    {
        Task<CreateQuoteResponse> CreateQuote(DesignOptionDto designOptionDto, CancellationToken cancellationToken);
        Task ValidateQuoteAccess(CancellationToken cancellationToken);
        Task<string> GetManageQuotesUrl(CancellationToken cancellationToken);
        Task<QuoteCurrencies> GetQuoteCurrencies(CancellationToken cancellationToken);
    }
}
