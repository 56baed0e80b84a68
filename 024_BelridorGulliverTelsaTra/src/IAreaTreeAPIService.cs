/*
 * Reads the area tree of a place or creates a new one. Both calls need only the place Guid.
 */
using Belridor.Gulliver.TelsaTra.Dto;
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Belridor.Gulliver.TelsaTra
{
    public interface IAreaTreeAPIService
    {
        Task<AreaTreeDTO> GetAreaTree(Guid placeId, CancellationToken cancellationToken);
        Task<AreaTreeDTO> CreateNewAreaTree(Guid placeId, CancellationToken cancellationToken);
    }
}
