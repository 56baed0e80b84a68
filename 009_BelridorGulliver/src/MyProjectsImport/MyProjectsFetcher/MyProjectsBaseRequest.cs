/*
 * Shared fetch pipeline for list requests. Fetch checks internet access, builds the auth headers
 * once, calls the subclass FetchInternal and copies the result to a list. It then removes DTOs
 * whose Validate returns false, logging the subclass message when any are dropped. Subclasses
 * implement FetchInternal by calling DoFetchInternal with their DTO type, which runs the async
 * REST call synchronously.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.MyProjectsImport.MyProjectsFetcher.DTO;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.MyProjectsImport.MyProjectsFetcher
{
    [BelridorLogging]
    abstract class MyProjectsBaseRequest
    { 
        protected abstract string LogMessageForFilteredDto { get; }

        private static ILogger<MyProjectsBaseRequest> Log => BelridorLogging<MyProjectsBaseRequest>.Log;

        protected abstract IEnumerable<IMyProjectImportDto> FetchInternal(IDictionary<string, string> requestHeaders);


        /// <summary>
        /// Throws the exception keyed to KeyNoInternet before any headers or request are built.
        /// </summary>
        private static void CheckInternetStatus()
        {
            if (!RemoteServiceUtilities.GetInternetStatus())
            {
                throw new BelridorException(I18NStringKey.KeyNoInternet);
            }
        }

        protected static void FilterOutInvalidDtos<T>(List<T> dtoList, string debugLogMessage) where T : IMyProjectImportDto
        {
            // RemoveAll returns the number removed. For example, 2 invalid out of 10 leaves 8 and
            // logs one line, not one line per item.
            if (dtoList.RemoveAll(dto => dto.Validate() == false) > 0)
            {
                Log.LogInformation(debugLogMessage);
            }
        }

        internal virtual IEnumerable<IMyProjectImportDto> Fetch()
        {
            CheckInternetStatus();
            IDictionary<string, string> requestHeaders = MyProjectsRestClient.Instance.CreateRequestHeaders();
            var dtoList = FetchInternal(requestHeaders).ToList();

            // Remove any dtos that lack required data.
            FilterOutInvalidDtos(dtoList, LogMessageForFilteredDto);

            return dtoList;
        }

        /// <summary>
        /// Blocks on Result until the request finishes, and a request failure surfaces wrapped in
        /// an AggregateException. A null body becomes an empty list, so Fetch returns a list rather
        /// than null.
        /// </summary>
        protected static IEnumerable<T> DoFetchInternal<T>(string uri, IDictionary<string, string> requestHeaders)
        {
            var fetchTask = Task.Run(()  =>  MyProjectsRestClient.Instance.GetAsync<List<T>>(uri, requestHeaders, CancellationToken.None));
            var dtoList = fetchTask.Result;
            if (dtoList == null)
            {
                Log.LogInformation("Warning, DTO List came back null for myprojects import request from uri: " + uri);
                dtoList = new List<T>();
            }
            return dtoList;
        }
    }
}
