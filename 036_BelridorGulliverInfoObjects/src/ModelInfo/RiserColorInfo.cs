/*
 * Loads riser colors and caches them by id. Both public entry points go through FetchInternal,
 * which checks the shared model-info cache. On a miss it fills a new object either from a row the
 * caller supplies or by querying the database. It caches the object only when a valid id was read.
 */
using System.Data;

using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class RiserColorInfo : TemplateColorInfo
    {
        /// <summary>
        /// Initializes a new instance of the RiserColorInfo class
        /// </summary>
        private RiserColorInfo() : base(ModelInfoObjectType.RiserColorInfo)
        {
        }

        /// <summary>
        /// Creates a new RiserColorInfo instance if not in cache else returns the cached version
        /// </summary>
        /// <param name="reader">IBelridorDataReader instance</param>
        /// <returns>RiserColorInfo instance</returns>
        public static RiserColorInfo CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            // The id is read as a nullable column, so a null id makes .Value throw. The same
            // reader row is then used for initialization.
            return RiserColorInfo.FetchInternal(reader.GetUInt32("RiserColorInfoID").Value, reader);
        }

        public static RiserColorInfo Fetch(uint id)
        {
            return RiserColorInfo.FetchInternal(id, null);
        }

        /// <summary>
        /// The reader decides the source on a miss. Null means query the database; otherwise the
        /// current row is used. On a cache hit, the reader's row is not read at all.
        /// </summary>
        private static RiserColorInfo FetchInternal(uint id, IBelridorDataReader reader)
        {
            RiserColorInfo riserColorInfo = (RiserColorInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.RiserColorInfo, id);

            if (riserColorInfo == null)
            {
                riserColorInfo = new RiserColorInfo();
                if (reader == null)
                {
                    riserColorInfo.DBFetch(id);
                }
                else
                {
                    riserColorInfo.InitializeFromDatabase(reader);
                }

                // valid ids are always > 0
                if (!riserColorInfo.HasValidId)
                {
                    // Returns null for a missing row or a zero id. Nothing is cached in that case.
                    riserColorInfo = null;
                }
                else
                {
                    ModelInfoController.GetController().ModelInfoObjectCache.Add(riserColorInfo);
                }
            }

            return riserColorInfo;
        }

        /// <summary>
        /// Fetch the riser color object from the database
        /// </summary>
        protected override void DBFetch(uint id)
        {
            using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_RiserColorInfo", true))
            {
                provider.Add("@InpRiserColorInfoID", id);
                IBelridorDataReader creader = provider.ExecuteReader();

                // Only the first row is read. With no row, Id stays at its default and
                // FetchInternal drops the object.
                if (creader.Read())
                {
                    this.InitializeFromDatabase(creader);
                }
            }
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            this.Id = reader.GetNotNullUInt32("RiserColorInfoId");
            this.BackgroundColor = reader.GetString("BackgroundColor");
            // SortOrder must be non-null in the row. BackgroundColor may come back as whatever
            // GetString returns for a null column.
            this.SortOrder = reader.GetNotNullInt16("SortOrder");
        }
    }
}
