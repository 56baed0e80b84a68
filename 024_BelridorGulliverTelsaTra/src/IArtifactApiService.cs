/*
 * Declares the cloud calls for artifacts and their versions. An artifact is created either
 * directly or under a design option and a system cluster. It can be fetched by place and artifact
 * Guids or by a full href string, listed per place, or updated. Version lists are paged and chosen
 * through an ArtifactVersionParameters object.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace Belridor.Gulliver.TelsaTra
{
    public interface IArtifactApiService
    {
        Task<ArtifactDto> CreateNewArtifactAsync(ArtifactDto artifactDto, CancellationToken cancellationToken);
        Task<ArtifactDto> CreateNewArtifactUsingSystemClusterAsync(ArtifactDto artifactDto, Guid designOptionId, Guid systemClusterId, CancellationToken cancellationToken);
        Task<ArtifactDto> GetArtifactAsync(Guid placeId, Guid artifactId, CancellationToken cancellationToken);
        Task<ArtifactDto> GetArtifactAsync(string artifactHref, CancellationToken cancellationToken);
        Task<PagedDTO<ArtifactVersionDto>> GetAllArtifactVersions(ArtifactVersionParameters artifactVersionParameters, CancellationToken cancellationToken);
        Task<IEnumerable<ArtifactDto>> GetAllArtifactsOfPlace(Guid placeId, CancellationToken cancellationToken);
        Task<ArtifactDto> UpdateArtifactAsync(ArtifactDto artifactDto, CancellationToken cancellationToken);
    }
}
