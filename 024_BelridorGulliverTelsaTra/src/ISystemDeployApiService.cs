/*
 * Gets a presigned download URL for a named thing and prepares a deployment database for a system
 * cluster; both results are nullable.
 */
namespace Belridor.Gulliver.TelsaTra
{
    public interface ISystemDeployApiService
    {
        Task<PresignedUrlDto?> GetFileDownloadUrlAsync(string thingName, CancellationToken cancellationToken);

        Task<PrepareDeploymentDatabaseResponseDto?> PrepareDeploymentDatabaseAsync(string systemClusterId, PrepareDeploymentDatabaseRequestDto requestDto, CancellationToken cancellationToken);
    }
}
