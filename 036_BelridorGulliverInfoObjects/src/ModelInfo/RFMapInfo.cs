/*
 * Loads a radio map record, which holds only its own id and a link to a model. Fetch looks in the
 * shared model-info cache and, on a miss, runs DBFetch and caches the object when HasValidId
 * holds. An unknown id returns null and is queried again on the next call.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class RFMapInfo : ModelInfoComponentObjectBase
    {
        /// <summary>
        /// Private, so new instances exist only through Fetch.
        /// </summary>
        private RFMapInfo() : base(ModelInfoObjectType.RFMapInfo) { }

        public static RFMapInfo Fetch(uint id)
        {
            RFMapInfo rfMapInfo = (RFMapInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.RFMapInfo, id);
            if (rfMapInfo == null)
            {
                rfMapInfo = new RFMapInfo();
                rfMapInfo.DBFetch(id);

                if (!rfMapInfo.HasValidId)
                {
                    rfMapInfo = null;
                }
                else
                {
                    ModelInfoController.GetController().ModelInfoObjectCache.Add(rfMapInfo);
                }
            }

            return rfMapInfo;
        }

        protected void DBFetch(uint id)
        {
            using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_RFMapInfo"))
            {
                provider.Add("@RFMapInfoID", id);
                IBelridorDataReader reader = (IBelridorDataReader)provider.ExecuteReader();
                if (reader.Read())
                {
                    this.InitializeFromDatabase(reader);
                }
            }
        }

        #region Overrides

        /// <summary>
        /// Only the key and the model link are read, and the model is linked through its own
        /// ModelInfoID column.
        /// </summary>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            Id = reader.GetNotNullUInt32("RFMapInfoID");
            SetModelInfo(reader.GetNotNullUInt32("ModelInfoID"));
        }
        #endregion
    }
}
