/*
 * Fetches the area list of one solution option. The base class Fetch requests the URI given at
 * construction, reads the JSON array as AreaDto items and removes invalid ones, logging the
 * warning defined here.
 */
using System.Collections.Generic;
using Belridor.Gulliver.MyProjectsImport.MyProjectsFetcher.DTO;

namespace Belridor.Gulliver.MyProjectsImport.MyProjectsFetcher
{
    /* This class fetches json body to return a List of AreaDto */
    internal class AreaListRequest : MyProjectsBaseRequest
    {
        private readonly string areaListUri;
        private const string logMessageForFilteredDto = "Warning, some Area DTO were dropped in AreaListRequest due to validation issues!";

        public AreaListRequest(string areaListUri)
        {
            this.areaListUri = areaListUri;
        }

        protected override IEnumerable<IMyProjectImportDto> FetchInternal(IDictionary<string, string> requestHeaders)
        {
            return DoFetchInternal<AreaDto>(areaListUri, requestHeaders);
        }

        protected override string LogMessageForFilteredDto => logMessageForFilteredDto;
    }
}
