/*
 * Holds a telnet port's id and its owning model, one cached object per id. CreateNew builds an
 * object from a reader row that another query has already positioned, using the row's id as the
 * cache key. Fetch loads by id through DBFetch when the object is not cached. Both paths end in
 * InitializeFromDatabase and share the model-info cache.
 */
using System.Diagnostics.CodeAnalysis;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class TelnetPortInfo : ModelInfoComponentObjectBase
    {
        private TelnetPortInfo() : base(ModelInfoObjectType.TelnetPortInfo)
        {
        }

        /// <summary>
        /// This method either returns the object from the
        /// cache or instantiates a new one if it isn't already there.
        /// </summary>
        /// <param name="reader">IDataReader instance with the model string column</param>
        /// <returns>ModelInfoTelnetPortInfo instance</returns>
        internal static TelnetPortInfo CreateNew(IBelridorDataReader reader)
        {
            // The reader must already be on a row. The cache key comes from that row's
            // TelnetPortInfoID column.
            TelnetPortInfo telnetPortInfo = (TelnetPortInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.TelnetPortInfo, reader.GetNotNullUInt32("TelnetPortInfoID"));

            if (telnetPortInfo == null)
            {
                telnetPortInfo = new TelnetPortInfo();
                // Unlike Fetch, this path has no HasValidId check, so whatever id the row holds is
                // cached.
                telnetPortInfo.InitializeFromDatabase(reader);
                ModelInfoController.GetController().ModelInfoObjectCache.Add(telnetPortInfo);
            }

            return telnetPortInfo;
        }

        public static TelnetPortInfo Fetch(uint id)
        {
            TelnetPortInfo telnetPortInfo = (TelnetPortInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.TelnetPortInfo, id);

            if (telnetPortInfo == null)
            {
                telnetPortInfo = new TelnetPortInfo();
                // If no row comes back, Id stays at its default and the object is dropped, not
                // cached.
                telnetPortInfo.DBFetch(id);

                // valid ids are always > 0
                if (!telnetPortInfo.HasValidId)
                {
                    telnetPortInfo = null;
                }
                else
                {
                    ModelInfoController.GetController().ModelInfoObjectCache.Add(telnetPortInfo);
                }
            }

            return telnetPortInfo;
        }

        protected void DBFetch(uint id)
        {
            using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_TelnetPortInfo", true))
            {
                provider.Add("@TelnetPortInfoID", id);
                IBelridorDataReader creader = provider.ExecuteReader();
                // Only the first returned row is read.
                if (creader.Read())
                {
                    this.InitializeFromDatabase(creader);
                }
            }
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            this.Id = reader.GetNotNullUInt32("TelnetPortInfoID");
            // SetModelInfo receives only the model id. Resolving it to a model object is left to
            // the base class.
            this.SetModelInfo(reader.GetNotNullUInt32("ModelInfoID"));
        }
    }
}
