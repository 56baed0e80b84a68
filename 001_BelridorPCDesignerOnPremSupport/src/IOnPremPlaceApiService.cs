/*
 * Talks to the on-premises server about places: pages through them, fetches one place and its
 * system clusters, checks health and diagnostics, deletes places or clusters, and requests
 * pre-signed URLs; every call takes a cancellation token.
 */
using System.Collections.Generic;
using System.Threading;
using shareddata = Belridor.PCDesigner.OnPremSupport.OnPremExports.OnPremServerDTOs;
using System.Threading.Tasks;

namespace Belridor.PCDesigner.OnPremSupport
{
    public interface IOnPremPlaceApiService
    {
        /// <summary>
        /// Pages are requested by continuation token; the page size is a string, not an int, and
        /// comes after the cancellation token.
        /// </summary>
        Task<shareddata.PagedPlaceDto<shareddata.OnPremPlaceDto>> GetAllPlaces(
            string continuationToken,
            CancellationToken cancellationToken,
            string pageSize);

        Task<shareddata.OnPremPlaceDto> GetPlace(string placeXid, CancellationToken cancellationToken);

        Task<IReadOnlyList<shareddata.OnPremSystemClusterDto>> GetSystemsForPlace(
            string placeXid,
            CancellationToken cancellationToken);

        Task<ServerDiagnosticsResponse> GetServerDiagnosticsResult(CancellationToken cancellationToken);

        Task<bool> CheckServerHealthAsync(CancellationToken cancellationToken);

        Task<DeleteResponse> DeletePlace(string placeXid, CancellationToken cancellationToken);

        Task<DeleteResponse> DeleteSystemCluster(string systemClusterXid, CancellationToken cancellationToken);

        /// <summary>
        /// Unlike the other calls, this one takes its target API URL from the caller.
        /// </summary>
        Task<PreSignedUrlResponse> PostPresignedUrlRequestAsync(
            string apiUrl,
            PreSignedUrlRequest request,
            CancellationToken cancellationToken);
    }
}
