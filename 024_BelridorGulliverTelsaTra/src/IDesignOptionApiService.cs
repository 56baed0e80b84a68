/*
 * Creates, reads, lists and updates design options. A single option is fetched by its own Guid
 * alone, while listing needs the place Guid. Create and update each take and return a whole
 * DesignOptionDto.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace Belridor.Gulliver.TelsaTra
{
    public interface IDesignOptionApiService
    {
        Task<DesignOptionDto> CreateNewDesignOptionAsync(DesignOptionDto designOptionDto, CancellationToken cancellationToken);
        Task<DesignOptionDto> GetDesignOptionAsync(Guid designOptionId, CancellationToken cancellationToken);
        Task<IEnumerable<DesignOptionDto>> GetAllDesignOptionsOfPlace(Guid placeId, CancellationToken cancellationToken);
        Task<DesignOptionDto> UpdateDesignOptionAsync(DesignOptionDto designOptionDto, CancellationToken cancellationToken);
    }
}
