/*
 * Provides cached one-way transmitter records, which carry only their own id and their linked
 * model info. There are two entry points, and both probe the model-info cache first so the same id
 * always yields the same instance. CreateNew builds from a row the caller already holds in a
 * reader. Fetch runs its own stored procedure by id.
 */
using System.Data.Common;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class OneWayTransmitterInfo : ModelInfoComponentObjectBase
    {
        private OneWayTransmitterInfo()
            : base(ModelInfoObjectType.OneWayTransmitterInfo)
        {
        }

        /// <summary>
        /// The cache is probed with the id from the reader's current row, so the reader must
        /// already be positioned on a row. Unlike Fetch, there is no validity check here: a new
        /// instance is initialised from that row and cached as read.
        /// </summary>
        internal static OneWayTransmitterInfo CreateNew(PCDesignerDataAccessServices.IBelridorDataReader reader)
        {
            OneWayTransmitterInfo retInfo = (OneWayTransmitterInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.OneWayTransmitterInfo, reader.GetNotNullUInt32("OneWayTransmitterInfoID"));
            if (retInfo == null)
            {
                retInfo = new OneWayTransmitterInfo();
                retInfo.InitializeFromDatabase(reader);

                ModelInfoController.GetController().ModelInfoObjectCache.Add(retInfo);
            }
            return retInfo;
        }

        /// <summary>
        /// Same cache-first flow as CreateNew, but the row comes from this class's own query. It
        /// returns null when no row matches, and that null is never cached.
        /// </summary>
        public static OneWayTransmitterInfo Fetch(uint id)
        {
            OneWayTransmitterInfo retInfo = (OneWayTransmitterInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.OneWayTransmitterInfo, id);
            if (retInfo == null)
            {
                retInfo = new OneWayTransmitterInfo();
                retInfo.DBFetch(id);
                if (!retInfo.HasValidId)
                {
                    retInfo = null;
                }
                else
                {
                    ModelInfoController.GetController().ModelInfoObjectCache.Add(retInfo);
                }
            }

            return retInfo;
        }

        #region Database fetch

        /// <summary>
        /// Reads only the first row; zero rows leave Id unassigned, which Fetch detects through
        /// HasValidId.
        /// </summary>
        protected void DBFetch(uint id)
        {
            using (IDBProvider dbProvider = DataAccessManager.NewModelInfoProvider("sel_OneWayTransmitterInfo"))
            {
                dbProvider.Add("@OneWayTransmitterInfoID", id);
                var reader = dbProvider.ExecuteReader();
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        #endregion

        #region Initialization

        protected override void InitializeFromDatabase(PCDesignerDataAccessServices.IBelridorDataReader reader)
        {
            Id = reader.GetNotNullUInt32("OneWayTransmitterInfoID");
            SetModelInfo(reader.GetNotNullUInt32("ModelInfoID"));
        }

        #endregion
    }
}
