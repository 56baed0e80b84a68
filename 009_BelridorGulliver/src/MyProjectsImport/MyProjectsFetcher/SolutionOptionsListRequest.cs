/*
 * Fetches the solution options of one project from the URI given at construction and reads the
 * JSON array as SolutionOptionDto items. The base class drops options missing a name, a UID, an
 * area link or a unit item instance link, and logs the message defined here.
 */
using System.Collections.Generic;
using Belridor.Gulliver.MyProjectsImport.MyProjectsFetcher.DTO;

namespace Belridor.Gulliver.MyProjectsImport.MyProjectsFetcher
{
    /* This class fetches json body to return a List of SolutionOptionDto */
    internal class SolutionOptionsListRequest : MyProjectsBaseRequest
    {
        private readonly string solutionOptionUri;

        private const string logMessageForFilteredDto = "Warning, some SolutionOption DTO were dropped in SolutionOptionsListRequest due to validation issues!";

        public SolutionOptionsListRequest(string solutionOptionUri)
        {
            this.solutionOptionUri = solutionOptionUri;
        }

        protected override IEnumerable<IMyProjectImportDto> FetchInternal(IDictionary<string, string> requestHeaders)
        {
            return DoFetchInternal<SolutionOptionDto>(solutionOptionUri, requestHeaders);
        }

        protected override string LogMessageForFilteredDto => logMessageForFilteredDto;
    }
}
