/*
 * Sends one bundle of place-first integration details to the orchestrator API and gets back a
 * single response DTO describing the outcome.
 */
namespace Belridor.Gulliver.TelsaTra
{
    public interface IPlaceFirstOrchestratorApiService
    {
        /// <summary>
        /// Call the place first orchestrator API using the passed parameter.
        /// </summary>
        Task<PlaceFirstOrchestratorResponseDto> CreateUpdatePlaceFirstEntitiesAsync(PlaceFirstIntegrationDetails placeFirstIntegrationDetails, CancellationToken cancellationToken);
    }
}
