/*
 * Creates a logical processor under a system cluster by posting it to the back-end cloud. The
 * request goes through the inherited token refresher, with headers taken from the base class.
 */
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CommonServices.TokenRefresher;
using static Belridor.Gulliver.CommonServices.ApiConstants;

namespace Belridor.Gulliver.TelsaTra
{
    public class ProcessorSyncApiService : APIServiceBase, IProcessorSyncApiService
    {
        internal const string RelativePathForCreatingLogicalDevice = "/api/v2/system/{0}/processor";

        public ProcessorSyncApiService(IRestClientProvider restClient, ITokenRefresher tokenRefresher)
            : base(restClient, tokenRefresher)
        {
        }

        /// <summary>
        /// Builds the URL by putting systemClusterId into "/api/v2/system/{0}/processor" after
        /// BackendCloudBaseUrl. It posts logicalDevice as the body and returns the processor that
        /// the response deserializes into. The request is passed as a delegate, not as a started
        /// task, so the token helper decides when and how often it is sent.
        /// </summary>
        public async Task<LogicalProcessorDto> CreateLogicalDevice(LogicalProcessorDto logicalDevice, Guid systemClusterId , CancellationToken cancellationToken)
        {
            var createdLogicalDevice = await this.tokenRefresher.RefreshTokenHelperAsync<LogicalProcessorDto>(
                 () => this.restClient.PostAsync<LogicalProcessorDto, LogicalProcessorDto>(
                    BackendCloudBaseUrl + UtilityFuntions.Format(RelativePathForCreatingLogicalDevice, systemClusterId),
                    logicalDevice,
                    this.GetRequestHeaders(),
                    cancellationToken));
            return createdLogicalDevice;
        }
    }
}
