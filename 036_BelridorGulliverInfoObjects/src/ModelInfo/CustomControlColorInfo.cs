/*
 * Loads the model colour name and sort order of a custom control colour and caches one instance
 * per id. Both entry points go through FetchInternal. Fetch has only an id, so it queries
 * sel_CustomControlColorInfo. CreateNewIfNotInCacheElseReturnCachedVersion is given a reader
 * already on a row and builds from it. Either way, an instance is cached only when loading leaves
 * it with a valid id.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Microsoft.Extensions.Logging;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class CustomControlColorInfo : ModelInfoComponentObjectBase
    {
        private CustomControlColorInfo() : base(ModelInfoObjectType.CustomControlColorInfo)
        { }

        public string ModelColor
        {
            get { return this.modelColor; }
        }

        public short SortOrder
        {
            get { return this.sortOrder; }
        }

        #region Private and Protected

        /// <summary>
        /// The reader must already be positioned on a row. The id from that row is used for the
        /// cache lookup, and the rest of the row is read only on a cache miss.
        /// </summary>
        internal static CustomControlColorInfo CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            return CustomControlColorInfo.FetchInternal(reader.GetUInt32("CustomControlColorInfoID").Value, reader);
        }

        /// <summary>
        /// Only the first returned row is used. With no row, InitializeFromDatabase is never called
        /// and the fields keep their defaults.
        /// </summary>
        protected void DBFetch(uint id)
        {
            using (IDBProvider db = DataAccessManager.NewModelInfoProvider("sel_CustomControlColorInfo"))
            {
                db.Add("@InpCustomControlColorInfoID", id);

                IBelridorDataReader reader = db.ExecuteReader();
                if (reader.Read())
                {
                    this.InitializeFromDatabase(reader);
                }
            }
        }

        #endregion

        #region Public Static Methods

        public static CustomControlColorInfo Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        private static CustomControlColorInfo FetchInternal(uint id, IBelridorDataReader reader)
        {
            CustomControlColorInfo customColorInfo = (CustomControlColorInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.CustomControlColorInfo, id);
            if (customColorInfo == null)
            {
                customColorInfo = new CustomControlColorInfo();

                if (reader == null)
                {
                    customColorInfo.DBFetch(id);
                }
                else
                {
                    customColorInfo.InitializeFromDatabase(reader);
                }

                // A failed load returns null and is not cached, so the next Fetch for the same id
                // queries the database again.
                if (customColorInfo.HasValidId)
                {
                    ModelInfoController.GetController().ModelInfoObjectCache.Add(customColorInfo);
                }
                else
                {
                    customColorInfo = null;
                }
            }

            return customColorInfo;
        }

        #endregion

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            this.Id = reader.GetNotNullUInt32("CustomControlColorInfoId");
            this.modelColor = reader.GetString("ModelColor");
            this.sortOrder = reader.GetNotNullInt16("SortOrder");
        }


        private string modelColor;
        private short sortOrder;
    }
}
