/*
 * Moves the current project's system cluster to a cloud place during project upload, through one
 * shared instance. MoveSystemClusterForPlace reads the cloud id of the project's first processor
 * system. It builds the move request from the caller's place, client cluster id and name, plus the
 * app display version and the project Guid. It then awaits the cloud system cluster API's
 * MoveAsync with that request.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.QuantumResi.Common;

namespace Belridor.Gulliver.QuantumResi.ProjectUploadToCloud
{
    /// <summary>
    /// This service class handles all the operations for system cluster dedicated to Project upload.
    /// </summary>
    public class SystemClusterDataService
    {

        /// <summary>
        /// Protected, so callers go through Instance instead of creating their own copies.
        /// </summary>
        protected SystemClusterDataService()
        {

        }

        public static SystemClusterDataService Instance
        {
            get
            {
                return lazyIntance.Value;
            }
        }
        #region Private Data Members
        /// <summary>
        /// Lazy&lt;T&gt; with a factory builds the instance on the first read of Instance and, by
        /// default, runs the factory only once even under concurrent access.
        /// </summary>
        private readonly static Lazy<SystemClusterDataService> lazyIntance = new Lazy<SystemClusterDataService>(() =>
                 new SystemClusterDataService());
        #endregion
        #region Public Methods
        internal async Task<SystemClusterDTO> MoveSystemClusterForPlace(Guid placeId, string clientSystemClusterId, string systemName, CancellationToken cancellationToken)
        {
            // First throws if the project has no processor systems, and .Value below throws if
            // that system has no cloud object id, so the cluster must already be synced to the
            // cloud.
            Guid? systemClusterGuid = Project.Fetch().AllProcessorSystems.First().GetCloudSyncableObjectDetails().CloudObjectId;
            return await TelsaTraContainer.GetSystemClusterAPIService().MoveAsync(systemClusterGuid.Value, GetMoveSystemClusterDTO(placeId, clientSystemClusterId, systemName),cancellationToken);
        }
        #endregion
        #region PrivateMethods
        private static MoveSystemClusterDTO GetMoveSystemClusterDTO(Guid placeId, string clientSystemClusterId, string systemName)
        {
            return new MoveSystemClusterDTO()
            {
                Name = systemName,
                PlaceId = placeId,
                ClientSystemClusterId=clientSystemClusterId,
                GuiVersion = QuantumResiUtilities.GetAppDisplayVersion(),
                GuiProjectId = Project.Fetch().Guid
            };
        }
        #endregion
    }
}
