/*
 * Async client contract for the online service: it submits a scope of work, polls its status by
 * request ID, then reads line items, solution options and areas from hrefs.
 */
using Belridor.Gulliver.Infrastructure.Services.myProjects;
using Belridor.Gulliver.MyProjectsImport.MyProjectsFetcher.DTO;

namespace Belridor.Gulliver.MyProjectsImportExport
{
    public interface IScopeOfWorkApiService
    {
        Task<QuoteSubmissionResponseDto> SubmitProjectAsync(ScopeOfWorkDto scopeOfWorkDto,
            CancellationToken cancellationToken);

        Task<QuoteSubmissionResponseDto> GetSubmissionStatusAsync(
            string submissionRequestId,
            CancellationToken cancellationToken);

        /// <summary>
        /// Unlike the areas call, these two may return null, so callers must handle a missing list.
        /// </summary>
        Task<List<UnitItemInstanceDto>?> GetLineItemsAsync(string lineItemsHref, CancellationToken cancellationToken);
        Task<List<SolutionOptionDto>?> GetSolutionOptionDetailsAsync(string solutionOptionHref, CancellationToken cancellationToken);

        Task<List<MyProjectExportResponseAreaDto>> GetAreasAsync(string areaHref, 
            CancellationToken cancellationToken);
    }
}
