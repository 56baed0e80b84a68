/*
 * Asks the support-file service for an upload address and tracker code by POSTing to its
 * provisioning path, authenticated only by an API key header. The two methods differ solely in the
 * addressing_style=virtual query that GetSupportFileUploadMetaData appends.
 */
using System.Threading;
using System.Threading.Tasks;
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.TelsaTra.Dto.UploadSupportFile;

namespace Belridor.Gulliver.TelsaTra.Services.UploadSupportFile
{
    public class IoTSupportFileUploadApiService : IIoTSupportFileUploadApiService
    {
        internal const string RelativePathForProvisioning = "/api/v1/app/support-file";
        /// <summary>
        /// Appended as is after the path, so it must keep its leading question mark.
        /// </summary>
        internal const string UploadUrlQueryParam = "?addressing_style=virtual";
        protected readonly IRestClientProvider restClient;

        internal IoTSupportFileUploadApiService(IRestClientProvider restClient)
        {
            this.restClient = restClient;
        }

        /// <summary>
        /// Posts without a body or token refresh; the response is deserialized straight into
        /// IoTSupportFileUploadDto.
        /// </summary>
        public async Task<IoTSupportFileUploadDto> GetLegacySupportFileUploadMetaData(CancellationToken cancellationToken)
        {
            return await restClient.PostAsync<IoTSupportFileUploadDto>(
            ApiConstants.IoTSupportFileUploadApiBaseUrl + RelativePathForProvisioning,
            GetRequestHeaders(),
            cancellationToken);
        }

        public async Task<IoTSupportFileUploadDto> GetSupportFileUploadMetaData(CancellationToken cancellationToken)
        {
            return await restClient.PostAsync<IoTSupportFileUploadDto>(
            ApiConstants.IoTSupportFileUploadApiBaseUrl + RelativePathForProvisioning + UploadUrlQueryParam,
            GetRequestHeaders(),
            cancellationToken);
        }

        /// <summary>
        /// A new dictionary is built on every call and holds only the x-api-key entry taken from
        /// ApiConstants.
        /// </summary>
        private System.Collections.Generic.IDictionary<string, string> GetRequestHeaders()
        {
            return new System.Collections.Generic.Dictionary<string, string>() { { "x-api-key", ApiConstants.IoTSupportFileXApiKeyValue } };
        }
    }
}
