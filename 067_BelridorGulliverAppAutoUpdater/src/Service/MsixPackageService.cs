/*
 * Fetches the latest release for a channel from the package web service and deserializes it as
 * MsixPackageInfo.
 */
using Belridor.Gulliver.CommonServices;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Belridor.Gulliver.AppAutoUpdater.Service
{
    public class MsixPackageService : IPackageService
    {
        internal const string RelativePathForGetPackage = "/api/latest?meta=true&channel={0}";

        private readonly IRestClientProvider restClient;

        public MsixPackageService(IRestClientProvider restClient)
        {
            this.restClient = restClient;
        }

        /// <summary>
        /// The package name becomes the channel query value after the base URL; the request sends
        /// no extra headers and cannot be canceled.
        /// </summary>
        public async Task<IPackageInfo> GetPackage(string packageName)
        {
            string url = ApiConstants.MSIXPackageServiceUrl + string.Format(RelativePathForGetPackage, packageName);

            return await this.restClient.GetAsync<MsixPackageInfo>(url, new Dictionary<string, string>()
                                                                            , CancellationToken.None);
        }
    }
}
