/*
 * Fetches the configuration of one unit item instance. The response is a single object, not a
 * list, so this does not use the base request pipeline: there is no internet check and no
 * validation.
 */
using System.Threading;
using System.Threading.Tasks;
using Belridor.Gulliver.MyProjectsImport.MyProjectsFetcher.DTO;

namespace Belridor.Gulliver.MyProjectsImport.MyProjectsFetcher
{
    /* This class fetches json body to return a UnitItemInstanceConfiguration */
    internal class UnitItemInstanceConfigurationRequest
    {
        private readonly string unitItemInstanceConfigurationUri;

        public UnitItemInstanceConfigurationRequest(string unitItemInstanceConfigurationUri)
        {
            this.unitItemInstanceConfigurationUri = unitItemInstanceConfigurationUri;
        }

        /// <summary>
        /// Blocks on Result. Headers are built by the REST client's own overload at call time, and
        /// a request failure surfaces wrapped in an AggregateException.
        /// </summary>
        internal virtual UnitItemInstanceConfiguration GetConfiguration()
        {
            var fetchTask = Task.Run(() => MyProjectsRestClient.Instance.GetAsync<UnitItemInstanceConfiguration>(unitItemInstanceConfigurationUri, CancellationToken.None));
            return fetchTask.Result;
        }
    }
}
