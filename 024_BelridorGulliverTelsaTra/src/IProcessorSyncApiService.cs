/*
 * Creates a logical processor device under the given system cluster ID.
 */
namespace Belridor.Gulliver.TelsaTra;

public interface IProcessorSyncApiService
{
    Task<LogicalProcessorDto> CreateLogicalDevice(LogicalProcessorDto logicalDevice, Guid systemClusterId, CancellationToken cancellationToken);
}
