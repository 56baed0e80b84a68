/*
 * Submits a design option as a request and then reads that request's status by a string request
 * id, not a Guid.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Belridor.Gulliver.TelsaTra
{
    public interface IDesignOptionRequestApiService
    {
        Task<DesignOptionRequestStatusDto> CreateNewDesignOptionRequestAsync(DesignOptionDto designOptionDto, CancellationToken cancellationToken);
        Task<DesignOptionRequestStatusDto> GetDesignOptionRequestAsync(string requestId, CancellationToken cancellationToken);
    }
}
