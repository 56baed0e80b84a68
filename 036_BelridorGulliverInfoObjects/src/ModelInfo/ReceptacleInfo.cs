/*
 * Describes an outlet by its breaker size and load type, loaded by its own ReceptacleInfoId and
 * linked to a model through SetModelInfo. Fetch uses the shared model-info cache: a miss triggers
 * DBFetch, and only records with a valid id are cached. The three flags combine the stored load
 * type with the load types that the linked model's switch-leg controllers can control.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.PCDesigner.DatabaseAccessServices;
using System.Linq;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class ReceptacleInfo : ModelInfoComponentObjectBase
    {
        private BreakerSizeTypes breakerSizeType;

        private LoadType loadType;

        public BreakerSizeTypes BreakerSizeType
        {
            get
            {
                return breakerSizeType;
            }
        }

        public LoadType LoadType
        {
            get
            {
                return loadType;
            }
        }

        /// <summary>
        /// True only when a load type is recorded and the model can control a receptacle load.
        /// </summary>
        public bool IsReceptacleControllerWithLoad
        {
            get
            {
                return LoadType != LoadType.Unknown && IsReceptacleController;
            }
        }

        /// <summary>
        /// Rescans every switch-leg controller's controllable load types on each read. One
        /// receptacle load type on any controller is enough to return true.
        /// </summary>
        public bool IsReceptacleController
        {
            get
            {
                return ModelInfo.SwitchLegControllerInfoList.Any(swlc => swlc.ControllableLoadTypeList.Any(lType => lType.IsReceptacleLoad()));
            }
        }

        /// <summary>
        /// Requires a known load type on a model with no receptacle-load controller. This flag and
        /// IsReceptacleControllerWithLoad can never both be true, and both are false when LoadType
        /// is Unknown.
        /// </summary>
        public bool IsDownstream
        {
            get
            {
                return LoadType != LoadType.Unknown && !IsReceptacleController;
            }
        }

        /// <summary>
        /// Public, unlike the constructors of the neighbouring info classes, so callers can create
        /// an instance outside Fetch.
        /// </summary>
        public ReceptacleInfo()
            : base(ModelInfoObjectType.ReceptacleInfo)
        {
        }

        /// <summary>
        /// Returns the cached instance when there is one. Otherwise it loads one and caches it only
        /// if HasValidId. An unknown id returns null and is queried again on later calls.
        /// </summary>
        public static ReceptacleInfo Fetch(uint id)
        {
            ReceptacleInfo receptacleInfo = (ReceptacleInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.ReceptacleInfo, id);
            if (receptacleInfo == null)
            {
                receptacleInfo = new ReceptacleInfo();
                receptacleInfo.DBFetch(id);

                if (!receptacleInfo.HasValidId)
                {
                    receptacleInfo = null;
                }
                else
                {
                    ModelInfoController.GetController().ModelInfoObjectCache.Add(receptacleInfo);
                }
            }
            return receptacleInfo;
        }

        protected void DBFetch(uint id)
        {
            using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_ReceptacleInfo"))
            {
                provider.Add("@ReceptacleInfoId", id);
                IBelridorDataReader reader = (IBelridorDataReader)provider.ExecuteReader();
                if (reader.Read())
                {
                    this.InitializeFromDatabase(reader);
                }
            }
        }

        #region Overrides

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // The model is linked by its own ModelInfoId column, separate from this record's id.
            this.Id = reader.GetNotNullUInt32("ReceptacleInfoId");
            this.SetModelInfo(reader.GetNotNullUInt32("ModelInfoId"));
            this.breakerSizeType = (BreakerSizeTypes)reader.GetNotNullUInt32("BreakerSizeType");
            this.loadType = (LoadType)reader.GetNotNullUInt32("LoadTypeId");
        }

        #endregion
    }
}
