/*
 * Quote requests to the myProjects service. Absent from the first commit; written from
 * myProjectsService, which implements it by forwarding to myProjectsServiceManager.
 */
namespace Belridor.Gulliver.Infrastructure.Services.myProjects
{
    public interface ImyProjectsServiceManager
    {
        QuoteSubmissionResponseDto GenerateQuote(BOMDto BomDto);

        QuoteSubmissionResponseDto CheckQuoteStatus(string submissionId);

        void LogBomData(string bomData);
    }
}
