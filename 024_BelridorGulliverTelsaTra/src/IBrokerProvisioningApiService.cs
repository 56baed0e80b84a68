/*
 * Sends one broker provisioning request to the cloud service and returns the response object.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Belridor.Gulliver.TelsaTra
{
    public interface IBrokerProvisioningApiService
    {
        Task<ProvisioningResponseDto> ProvisionBrokersAsync(ProvisioningRequestDto request, CancellationToken cancellationToken);
    }
}
