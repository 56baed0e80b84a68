/*
 * The cloud place and system cluster calls of a project upload, as its callers reach them through
 * ProjectUploadToCloudHelper.Instance (written from those callers; the first commit lacks it).
 */
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.TelsaTra;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Belridor.Gulliver.QuantumResi.ProjectUploadToCloud
{
    public interface IProjectUploadToCloudHelper
    {
        Task<ShareableDto<PlaceDto>> SyncPlaceAsync(CancellationToken cancellationToken);

        Task<List<PlaceDto>> GetAllPlaces(CancellationToken cancellationToken);

        Task UpdatePlaceDetails(Guid placeID, ShareClaimCodeDTO shareCode, ProjectInfo projectInfo, CancellationToken cancellationToken);

        Task<SystemClusterDTO> SyncSystemClusterFromCloud(Guid designOptionId, string clientSystemClusterId, bool createNew, CancellationToken cancellationToken);

        Task SyncSystemClusterCertificate(ProcessorSystemModelView processorSystemMV, CancellationToken cancellationToken);

        Task ABPAFlowSyncSystemClusterCertificate(ProcessorSystemModelView processorSystemMV, CancellationToken cancellationToken);
    }
}
