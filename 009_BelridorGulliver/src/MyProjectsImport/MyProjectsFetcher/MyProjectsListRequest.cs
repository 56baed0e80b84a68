/*
 * Fetches the project list as MyProjectDto items from a fixed relative URI, which the REST client
 * appends to its configured base URL. The base class then drops projects that lack a solution
 * options link or a ModifiedAt value.
 */
using System.Collections.Generic;
using Belridor.Gulliver.MyProjectsImport.MyProjectsFetcher.DTO;

namespace Belridor.Gulliver.MyProjectsImport.MyProjectsFetcher
{
    /* This class fetches json body to return a List of MyProjects */
    internal class MyProjectsListRequest : MyProjectsBaseRequest
    {
        static private readonly string getProjectListUri = "api/scope-of-works?sortOrder=DESC&AccountID=";

        private const string logMessageForFilteredDto = "Warning, some Project List DTO were dropped in MyProjectsListRequest due to validation issues!";

        protected override IEnumerable<IMyProjectImportDto> FetchInternal(IDictionary<string, string> requestHeaders)
        {
            return DoFetchInternal<MyProjectDto>(getProjectListUri, requestHeaders);
        }

        protected override string LogMessageForFilteredDto => logMessageForFilteredDto;
    }
}
