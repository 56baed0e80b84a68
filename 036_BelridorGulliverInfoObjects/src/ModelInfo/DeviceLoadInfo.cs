/*
 * Describes one load of a device model: its load type, how many loads, an optional ballast and an
 * optional zone number. Fetch serves a cached object by load ID or reads it through DBFetch.
 * CreateNew instead builds one straight from a reader row supplied by the caller, without
 * consulting or filling the cache. Both paths go through InitializeFromDatabase, which links the
 * object to its model through SetModelInfo and resolves the ballast during the same read.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class DeviceLoadInfo : ModelInfoComponentObjectBase
    {
        private LoadType loadType;
        private int numberOfLoads;
        private BallastInfo ballastInfo;
        private int zoneNumber;

        private DeviceLoadInfo() : base(ModelInfoObjectType.DeviceLoadInfo) { /* Nothing additional */ }

        public LoadType LoadType
        {
            get { return loadType; }
        }

        public int NumberOfLoads
        {
            get { return numberOfLoads; }
        }

        public BallastInfo BallastInfo
        {
            get { return ballastInfo; }
        }

        public int ZoneNumber
        {
            get { return zoneNumber; }
        }

        public static DeviceLoadInfo Fetch(uint id)
        {
            DeviceLoadInfo info = (DeviceLoadInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.DeviceLoadInfo, id);

            if (info == null)
            {
                info = new DeviceLoadInfo();
                info.DBFetch(id);

                // Only objects with a valid Id are cached; a missing row returns null and is
                // looked up again on the next call.
                if (!info.HasValidId)
                {
                    info = null;
                }
                else
                {
                    ModelInfoController.GetController().ModelInfoObjectCache.Add(info);
                }
            }
            return info;
        }

        #region DBFetch
        protected void DBFetch(uint id)
        {
            using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_DeviceLoadInfo", true))
            {
                provider.Add("@DeviceLoadInfoID", id);

                IBelridorDataReader reader = provider.ExecuteReader();

                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }
        #endregion

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            Id = reader.GetNotNullUInt32("DeviceLoadInfoID");
            SetModelInfo(reader.GetNotNullUInt32("ModelInfoID"));
            loadType = (LoadType)reader.GetNotNullUInt32("LoadType");
            numberOfLoads = reader.GetNotNullInt32("NumberOfLoads");

            // A NULL BallastModelInfoID leaves ballastInfo null; otherwise BallastInfo.Fetch is
            // called while this row is being read.
            int? ballastModelInfoId = reader.GetInt32("BallastModelInfoID");
            if (ballastModelInfoId != null)
            {
                ballastInfo = BallastInfo.Fetch((uint)ballastModelInfoId);
            }

            // A NULL ZoneNumber leaves zoneNumber at its default of 0.
            int? zoneNbr = reader.GetInt32("ZoneNumber");
            if (zoneNbr != null)
            {
                zoneNumber = (int)zoneNbr;
            }
        }

        /// <summary>
        /// This method create new DeviceLoadInfo object from reader.
        /// </summary>
        /// <param name="reader">Database reader</param>
        /// <returns>Newly created DeviceLoadInfo</returns>
        public static DeviceLoadInfo CreateNew(IBelridorDataReader reader)
        {
            // The reader must already be positioned on a row. This method neither calls Read nor
            // checks HasValidId, and the result is not added to ModelInfoObjectCache.
            DeviceLoadInfo loadInfo = new DeviceLoadInfo();
            loadInfo.InitializeFromDatabase(reader);
            return loadInfo;
        }
    }
}
