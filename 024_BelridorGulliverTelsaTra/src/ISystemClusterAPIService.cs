/*
 * Reads, creates and moves system clusters, and also handles cloud escalation requests, ownership
 * transfer, project tweaks and processor database status.
 */
namespace Belridor.Gulliver.TelsaTra
{
    public interface ISystemClusterAPIService
    {
        /// <summary>
        /// Returns a list, found by a design option ID together with a client-side cluster ID
        /// string.
        /// </summary>
        Task<List<SystemClusterDTO>> GetSystemClusterForDesignOptionAsync(Guid designOptionId, string clientSystemClusterId, CancellationToken cancellationToken);

        /// <summary>
        /// A place's clusters come back one page at a time, and the continuation token is nullable.
        /// </summary>
        Task<PagedDTO<SystemClusterDTO>> GetSystemClustersForPlaceAsync(Guid placeId, string? continuationToken, CancellationToken cancellationToken);

        Task<SystemClusterDTO> MoveAsync(Guid systemClusterId, MoveSystemClusterDTO moveSystemClusterDTO, CancellationToken cancellationToken);

        Task<SystemClusterDTO> CreateNewSystemClusterAsync(Guid designOptionId, SystemClusterDTO systemClusterDTO, CancellationToken cancellationToken);

        Task<SystemClusterCloudEscalationResponseDTO?> RequestCSRForCloudEscalation(SystemClusterCloudEscalationDTO systemClusterCloudEscalationDTO, CancellationToken cancellationToken);

        /// <summary>
        /// Ownership transfer targets a deployed cluster given by href and returns a nullable
        /// string.
        /// </summary>
        Task<string?> TransferOwnerShipForCloudEscalation(TransferClusterOwnershipRequestDTO transferClusterOwnershipRequestDTO, string deployedClusterHref, CancellationToken cancellationToken);

        Task<ProjectTweaksDTO?> GetProjectTweaks(Guid placeId, Guid systemClusterId, CancellationToken cancellationToken);

        Task<SystemClusterDTO> GetSystemClusterAsync(Guid systemClusterId, CancellationToken cancellationToken);

        /// <summary>
        /// Processor database status is keyed by a logical system ID string, not a Guid.
        /// </summary>
        Task<ProcessorDbStatusDto?> GetProcessorDbStatusAsync(string logicalSystemId, CancellationToken cancellationToken);
    }
}
