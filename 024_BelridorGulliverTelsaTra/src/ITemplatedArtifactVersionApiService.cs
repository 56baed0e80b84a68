/*
 * Reads and creates versions of templated artifacts in the cloud, for artifacts owned either by a
 * template or by a templated system. Reads go by artifact href, or by place, parent and artifact
 * IDs. Creates go by place, owner and artifact IDs, each with a request DTO specific to that kind
 * of artifact.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Belridor.Gulliver.TelsaTra
{
    public interface ITemplatedArtifactVersionApiService
    {
        /// <summary>
        /// maxTryCount defaults to 10, and unlike the other calls this one takes no cancellation
        /// token.
        /// </summary>
        Task<bool> IsVersionUploaded(string versionHref, int maxTryCount = 10);

        Task<TemplateArtifactVersionResponseDto?> GetTemplatedArtifactVersionAsync(string artifactHref, CancellationToken cancellationToken);

        /// <summary>
        /// Takes an IArtifactParent alongside parentId; both the template and templated system
        /// service contracts extend that interface, so either can be passed here.
        /// </summary>
        Task<TemplateArtifactVersionResponseDto?> GetTemplatedArtifactLatestVersionAsync(
            Guid placeId,
            Guid parentId,
            Guid artifactId,
            IArtifactParent artifactParent,
            CancellationToken cancellationToken = default);

        /// <summary>
        /// Created templated system project database artifact version in the cloud
        /// </summary>
        /// <returns>CreateTemplateArtifactVersionResponseDto</returns>
        Task<CreateTemplateArtifactVersionResponseDto?> CreateTemplateArtifactVersionAsync(Guid placeId, Guid templateId, Guid artifactId, CreateTemplateArtifactVersionRequestDto createTemplateArtifactVersionRequestDTO, CancellationToken cancellationToken = default);

        /// <summary>
        /// The templated-system creates declare non-null results, unlike the nullable template
        /// create above.
        /// </summary>
        Task<CreateTemplateArtifactVersionResponseDto> CreateTemplatedSystemArtifactVersionAsync(Guid placeId, Guid systemId, Guid artifactId, CreateTemplatedSystemProjectDatabaseArtifactVersionRequestDTO createdTemplatedSystemArtifactVersionRequestDto, CancellationToken cancellationToken);

        Task<CreateTemplateArtifactVersionResponseDto> CreateTemplatedSystemProgrammingArtifactVersionAsync(Guid placeId, Guid systemId, Guid systemArtifactId, TemplatedSystemSystemProgrammingDatabaseArtifactVersionRequestDTO systemProgrammingDbArtifactVersionRequestDto, CancellationToken cancellationToken);

        /// <summary>
        /// Gets the Paginated list of Templated Artifact Versions.
        /// </summary>
        /// <param name="placeId">The place id.</param>
        /// <param name="artifactHref">The Artifact href for which versions list is to be fetched.</param>
        /// <returns> Paginated artifact versions, If no continuation token, it gives first batch of paginated templated artifact version entities. </returns>
        Task<PagedDTO<TemplateArtifactVersionResponseDto>?> GetAllTemplatedArtifactVersionsAsync(Guid placeId, string artifactHref, CancellationToken cancellationToken);
    }
}
