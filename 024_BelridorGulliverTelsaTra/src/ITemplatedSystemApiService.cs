/*
 * Reads templated systems and pages through them, and patches one addressed by place, template and
 * system IDs.
 */
using Belridor.Gulliver.CoreInfrastructure;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System;

namespace Belridor.Gulliver.TelsaTra
{
    /// <summary>
    /// Also an IArtifactParent, so it can act as the parent in templated artifact version lookups.
    /// </summary>
    public interface ITemplatedSystemApiService : IArtifactParent
    {
        Task<TemplatedSystemDTO?> GetTemplatedSystemAsync(Guid systemId, CancellationToken cancellationToken);

        Task<PagedDTO<TemplatedSystemDTO>?> GetAllTemplatedSystemsAsync(Guid placeId, string continuationToken, CancellationToken cancellationToken);

        /// <summary>
        /// Returns the raw HttpResponseMessage, so the caller checks the status; the patch body
        /// reuses PatchSystemClusterDto.
        /// </summary>
        Task<HttpResponseMessage> PatchTemplatedSystem(Guid placeId, Guid templateId, Guid templatedSystemId, PatchSystemClusterDto templateSystemToUpdate, CancellationToken cancellationToken = default);
    }
}
