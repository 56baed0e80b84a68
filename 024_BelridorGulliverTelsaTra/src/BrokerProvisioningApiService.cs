/*
 * Asks the backend cloud to provision message brokers for this client by posting a provisioning
 * request and returning the response. The access token is first refreshed if needed. The POST then
 * goes through the same refresh helper as the other services, with headers built inside the
 * lambda.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CommonServices.TokenRefresher;

namespace Belridor.Gulliver.TelsaTra
{
    public class BrokerProvisioningApiService : APIServiceBase, IBrokerProvisioningApiService
    {
        internal const string RelativePathForProvisioning = "/api/v2/provisioning/client";

        internal BrokerProvisioningApiService(IRestClientProvider restClient, ITokenRefresher tokenRefresher)
            : base(restClient, tokenRefresher)
        {
        }

        public async Task<ProvisioningResponseDto> ProvisionBrokersAsync(ProvisioningRequestDto request, CancellationToken cancellationToken)
        {
            await tokenRefresher.RefreshAccessTokenIfNeededAsync();
            
            return await tokenRefresher.RefreshTokenHelperAsync(() =>
                restClient.PostAsync<ProvisioningRequestDto, ProvisioningResponseDto>(
                        ApiConstants.BackendCloudBaseUrl + RelativePathForProvisioning,
                        request,
                        GetRequestHeaders(),
                        cancellationToken));
        }
    }
}
