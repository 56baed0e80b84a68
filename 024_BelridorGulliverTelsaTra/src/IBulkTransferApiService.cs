/*
 * Reports errors for a bulk transfer session and updates its artifact. The session is addressed by
 * place Guid, session id string and logical system Guid. Both calls return the raw HTTP response,
 * so the caller checks its status.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Belridor.Gulliver.TelsaTra
{
    public interface IBulkTransferApiService
    {
        Task<HttpResponseMessage> ReportTransferErrors(SystemSessionError<ISystemSessionError> bulkTransferErroDto, Guid placeId, string sessionId, Guid logicalSystemId, CancellationToken cancellationToken);
        Task<HttpResponseMessage> UpdateSession(UpdateTransferSystemSessionArtifactDto updateTransferSystemSessionArtifactDto, Guid placeId, string sessionId, 
            Guid logicalSystemId, CancellationToken cancellationToken);
    }
}
