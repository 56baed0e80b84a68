/*
 * Looks up change-order revisions by opportunity id or by project id. It also creates two kinds of
 * server-side requests, difference requests and quote requests. Each Create method returns a
 * status object, and the matching Get method reads that request's status again by its Guid.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Belridor.Gulliver.TelsaTra
{
    public interface IChangeOrderApiService
    {
        Task<RevisionsSearchResult> GetRevisionsByOpportunityIdAsync(string opportunityId, CancellationToken cancellationToken);
        Task<RevisionsSearchResult> GetRevisionsByProjectIdAsync(string projectId, CancellationToken cancellationToken);
        Task<DifferenceRequestStatusDto> CreateDifferenceRequestAsync(DifferenceRequestDto differenceRequest, CancellationToken cancellationToken);
        Task<DifferenceRequestStatusDto> GetDifferenceRequestStatusAsync(System.Guid requestId, CancellationToken cancellationToken);
        Task<QuoteRequestStatusDto> CreateQuoteRequestAsync(QuoteRequestDto quoteRequestDto, CancellationToken cancellationToken);
        Task<QuoteRequestStatusDto> GetQuoteRequestStatusAsync(System.Guid requestId, CancellationToken cancellationToken);
    }
}
