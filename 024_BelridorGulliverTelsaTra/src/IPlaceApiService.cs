/*
 * Reads and writes places in the cloud place service: create, fetch, replace, patch, and list them
 * either all at once or a page at a time through a continuation token.
 */
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Belridor.Gulliver.TelsaTra
{
    public interface IPlaceApiService
    {
        /// <summary>
        /// Create and get wrap the place in ShareableDto, while update and patch return a bare
        /// PlaceDto.
        /// </summary>
        Task<ShareableDto<PlaceDto>> CreateNewPlaceAsync(PlaceDto placeDto, CancellationToken cancellationToken);

        Task<IEnumerable<PlaceDto>> GetAllPlacesAsync(CancellationToken cancellationToken);

        /// <summary>
        /// The claim code is nullable; pass null when none is held.
        /// </summary>
        Task<ShareableDto<PlaceDto>> GetPlaceAsync(Guid placeId, ShareClaimCodeDTO? code, CancellationToken cancellationToken = default);

        Task<PlaceDto> UpdatePlaceAsync(PlaceDto placeDto, CancellationToken cancellationToken);

        /// <summary>
        /// The patch body is typed as object, so the compiler does not check its shape.
        /// </summary>
        Task<PlaceDto> PatchPlace(Guid placeId, object patchPlace, CancellationToken cancellationToken);

        /// <summary>
        /// Gets the Paginated list of places.
        /// </summary>
        /// <param name="continuationToken">To pass continuation token.</param>
        /// <returns> Paginated places of places entities, If no continuation token, it gives first batch of paginated places. </returns>
        Task<PagedDTO<PlaceDto>> GetPlacesWithPaginationAsync(string? continuationToken, CancellationToken cancellationToken);
    }
}
