/*
 * Holds one sensor entry from the model catalogue: its parent model and its component number.
 * Fetch looks in the model-info cache first. On a miss, it runs a single-row query and fills a new
 * object from it. The object is cached and returned only if it ended up with a valid ID; otherwise
 * Fetch returns null, and the same ID is queried again on the next call.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class ALDSensorInfo : ModelInfoComponentObjectBase
    {
        private uint componentNumber;

        /// <summary>
        /// Private constructor: instances come only from Fetch.
        /// </summary>
        private ALDSensorInfo()
            : base(ModelInfoObjectType.ALDSensorInfo)
        {
        }

        /// <summary>
        /// Read straight from the ComponentNumber column; no range is checked here.
        /// </summary>
        public uint ComponentNumber
        {
            get { return componentNumber; }
        }

        public override ComponentType ComponentType
        {
            // Fixed for this type, whatever the database row holds.
            get { return ComponentType.ALDSensor; }
        }

        public static ALDSensorInfo Fetch(uint id)
        {
            ALDSensorInfo aldSensorInfo = (ALDSensorInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.ALDSensorInfo, id);
            if (aldSensorInfo == null)
            {
                aldSensorInfo = new ALDSensorInfo();
                aldSensorInfo.DBFetch(id);

                // With no matching row, Id stays unset, so nothing is cached.
                if (aldSensorInfo.HasValidId)
                {
                    ModelInfoController.GetController().ModelInfoObjectCache.Add(aldSensorInfo);
                }
                else
                {
                    aldSensorInfo = null;
                }
            }

            return aldSensorInfo;
        }

        protected void DBFetch(uint id)
        {
            using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("Sel_ALDSensorInfo", true))
            {
                provider.Add("@aldSensorInfoId", id);

                IBelridorDataReader reader = provider.ExecuteReader();
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            Id = reader.GetNotNullUInt32("ALDSensorInfoID");
            // Links the sensor to its parent model by ID.
            SetModelInfo(reader.GetNotNullUInt32("ModelInfoID"));
            componentNumber = reader.GetNotNullUInt32("ComponentNumber");
        }
    }
}
