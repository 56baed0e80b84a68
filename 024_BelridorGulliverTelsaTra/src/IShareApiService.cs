/*
 * Creates share codes for an entity given by href, and claims codes already received; the claim
 * result may be null.
 */
namespace Belridor.Gulliver.TelsaTra
{
    public interface IShareApiService
    {
        Task<ShareClaimCodeResponseDTO?> ClaimCodeAsync(ShareClaimCodeDTO shareDto, CancellationToken cancellationToken);

        Task<ShareCreateCodeResponseDTO> CreateNewCodeAsync(ShareCreateCodeDTO shareDto, string entityHref, CancellationToken cancellationToken);
    }
}
