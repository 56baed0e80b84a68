/*
 * Pages through the area tree of a design option, then through the logical devices in one area,
 * both scoped by a logical system ID. All IDs are strings and each result may be null.
 */
using Belridor.Gulliver.TelsaTra.Dto;
using System.Threading;
using System.Threading.Tasks;

namespace Belridor.Gulliver.TelsaTra
{
    public interface IWorkspaceApiService
    {
        Task<PagedDTO<NdtAreaDto>?> GetAreaTreeFromDesignOption(string placeId, string workspaceId, string designOptionId, string logicalSystemId, string? continuationToken, CancellationToken cancellationToken);

        Task<PagedDTO<NdtLogicalDeviceDto>?> GetLogicalDevicesFromArea(string projectId, string designId, string logicalSystemId, string areaId, string? continuationToken, CancellationToken cancellationToken);
    }
}
