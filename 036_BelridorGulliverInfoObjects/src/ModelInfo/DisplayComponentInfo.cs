/*
 * Reads one display component of a device model from the catalogue and caches it by its own ID.
 * Fetch looks in ModelInfoObjectCache first. On a miss, DBFetch runs Sel_DisplayComponentInfo and
 * InitializeFromDatabase sets the ID, links the owning model through SetModelInfo and stores the
 * component number.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class DisplayComponentInfo : ModelInfoComponentObjectBase
    {
        private uint componentNumber;

        private DisplayComponentInfo() : base(ModelInfoObjectType.DisplayComponentInfo) { }

        public uint ComponentNumber
        {
            get { return componentNumber; }
        }

        /// <summary>
        /// Fixed for every instance and not read from the database, so all objects of this class
        /// report DisplayComponent.
        /// </summary>
        public override ComponentType ComponentType
        {
            get
            {
                return ComponentType.DisplayComponent;
            }
        }

        public static DisplayComponentInfo Fetch(uint id)
        {
            DisplayComponentInfo info = (DisplayComponentInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.DisplayComponentInfo, id);

            if (info == null)
            {
                info = new DisplayComponentInfo();
                info.DBFetch(id);

                // Without a valid Id after the read, null is returned and nothing is cached, so an
                // unknown ID queries the database on every call.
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
            using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("Sel_DisplayComponentInfo", true))
            {
                provider.Add("@displayComponentInfoId", id);

                IBelridorDataReader reader = provider.ExecuteReader();

                // Only the first row is read; any extra rows are ignored.
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        #endregion

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            Id = reader.GetNotNullUInt32("DisplayComponentInfoID");
            SetModelInfo(reader.GetNotNullUInt32("ModelInfoID"));
            componentNumber = reader.GetNotNullUInt32("ComponentNumber");
        }
    }
}
