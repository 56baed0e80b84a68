/*
 * Loads a radio-frequency controller record: its component number plus a link to its model, with
 * ComponentType fixed as RFController. Fetch uses the shared model-info cache, runs DBFetch on a
 * miss, caches the object only when HasValidId holds, and returns null for an unknown id.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class RFControllerInfo : ModelInfoComponentObjectBase
    {
        /// <summary>
        /// Stays 0 until InitializeFromDatabase reads the ComponentNumber column.
        /// </summary>
        private uint componentNumber = 0;

        private RFControllerInfo() : base(ModelInfoObjectType.RFControllerInfo) { }

        public uint ComponentNumber { get { return componentNumber; } }

        /// <summary>
        /// Fixed for this class; it is never read from the database.
        /// </summary>
        public override ComponentType ComponentType
        {
            get
            {
                return ComponentType.RFController;
            }
        }

        /// <summary>
        /// A cache hit returns the existing instance. After a miss, the new object is cached only
        /// if HasValidId, so an unknown id is queried again on every call.
        /// </summary>
        public static RFControllerInfo Fetch(uint id)
        {
            RFControllerInfo rfControllerInfo = (RFControllerInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.RFControllerInfo, id);
            if (rfControllerInfo == null)
            {
                rfControllerInfo = new RFControllerInfo();
                rfControllerInfo.DBFetch(id);

                if (!rfControllerInfo.HasValidId)
                {
                    rfControllerInfo = null;
                }
                else
                {
                    ModelInfoController.GetController().ModelInfoObjectCache.Add(rfControllerInfo);
                }
            }

            return rfControllerInfo;
        }

        protected void DBFetch(uint id)
        {
            using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_RFControllerInfo"))
            {
                provider.Add("@RFControllerInfoId", id);
                IBelridorDataReader reader = (IBelridorDataReader)provider.ExecuteReader();
                if (reader.Read())
                {
                    this.InitializeFromDatabase(reader);
                }
            }
        }

        #region Overrides

        /// <summary>
        /// Id comes from this record's own key column, and the model is linked through a separate
        /// ModelInfoID column.
        /// </summary>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            Id = reader.GetNotNullUInt32("RFControllerInfoID");
            SetModelInfo(reader.GetNotNullUInt32("ModelInfoID"));
            componentNumber = reader.GetNotNullUInt32("ComponentNumber");
        }

        #endregion
    }
}
