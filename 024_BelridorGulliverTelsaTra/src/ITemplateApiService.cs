/*
 * Reads, creates and pages through templates within a place.
 */
using Belridor.Gulliver.CoreInfrastructure;
using System.Threading;
using System.Threading.Tasks;

namespace Belridor.Gulliver.TelsaTra
{
    /// <summary>
    /// Extends IArtifactParent, so a template service can be passed wherever an artifact parent is
    /// expected, such as the latest templated artifact version lookup.
    /// </summary>
    public interface ITemplateApiService : IArtifactParent
    {
        /// <summary>
        /// GetTemplateAsync may return null, while CreateNewTemplateAsync declares a non-null
        /// result.
        /// </summary>
        Task<TemplateResponseDto?> GetTemplateAsync(Guid placeId, Guid templateId, CancellationToken cancellationToken);

        Task<CreateTemplateResponseDto> CreateNewTemplateAsync(Guid placeId, CreateTemplateRequestDto createTemplateRequestDto, CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets the Paginated list of templates.
        /// </summary>
        /// <param name="placeId">The place id.</param>
        /// <param name="continuationToken">To pass continuation token.</param>
        /// <returns> Paginated templates, If no continuation token, it gives first batch of paginated templates. </returns>
        Task<PagedDTO<TemplateResponseDto>?> GetAllTemplates(Guid placeId, string continuationToken, CancellationToken cancellationToken);
    }
}
