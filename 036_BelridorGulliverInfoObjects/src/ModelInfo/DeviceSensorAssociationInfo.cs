/*
 * Holds which sensor types can be associated with a given component of a device model, identified
 * by a component number and an association number. Each object is read from one row of the
 * association table plus every row of a second query listing its sensor types, which are OR-ed
 * into one SensorTypes value. Fetch reads by ID through DBFetch, while CreateNew takes the
 * caller's current reader row. Both share ModelInfoObjectCache, so an association already loaded
 * by either path is returned as that same instance.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class DeviceSensorAssociationInfo : ModelInfoComponentObjectBase
    {
        private int componentNumber;
        private int sensorAssociationNumber;
        private SensorTypes sensorTypes;

        public SensorTypes SensorTypes
        {
            get { return sensorTypes; }
        }

        public int ComponentNumber
        {
            get { return componentNumber; }
        }

        public int SensorAssociationNumber
        {
            get { return sensorAssociationNumber; }
        }

        public DeviceSensorAssociationInfo() : base(ModelInfoObjectType.DeviceSensorAssociationInfo) { }

        /// <summary>
        /// This method create new DeviceSensorAssociationInfoId object from reader.
        /// </summary>
        /// <param name="reader">Database reader</param>
        /// <returns>Newly created DeviceSensorAssociationInfoId</returns>
        internal static DeviceSensorAssociationInfo CreateNew(IBelridorDataReader reader)
        {
            // The ID is read from the row before anything else so the cache can be checked first;
            // on a hit the rest of the row is ignored and no sensor-type query runs.
            DeviceSensorAssociationInfo info = (DeviceSensorAssociationInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.DeviceSensorAssociationInfo, reader.GetNotNullUInt32("DeviceSensorAssociationInfoId"));

            if (info == null)
            {
                info = new DeviceSensorAssociationInfo();
                info.InitializeFromDatabase(reader);
                ModelInfoController.GetController().ModelInfoObjectCache.Add(info);
            }

            return info;
        }

        public static DeviceSensorAssociationInfo Fetch(uint id)
        {
            DeviceSensorAssociationInfo info = (DeviceSensorAssociationInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.DeviceSensorAssociationInfo, id);

            if (info == null)
            {
            info = new DeviceSensorAssociationInfo();
            info.DBFetch(id);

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
            using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_DeviceSensorAssociationInfo", true))
            {
                provider.Add("@DeviceSensorAssociationInfoID", id);

                IBelridorDataReader reader = provider.ExecuteReader();

                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }
        #endregion

        #region InitializeFromDatabase

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Id must be set before LoadSensorTypes runs, because that method uses it as its query
            // parameter.
            Id = reader.GetNotNullUInt32("DeviceSensorAssociationInfoId");
            SetModelInfo(reader.GetNotNullUInt32("ModelInfoID"));
            componentNumber = reader.GetNotNullInt32("ComponentNumber");
            sensorAssociationNumber = reader.GetNotNullInt32("SensorAssociationNumber");
            LoadSensorTypes();
        }

        #endregion

        #region LoadSensorTypes

        private void LoadSensorTypes()
        {
            // Runs a separate query per association, so building many associations costs one extra
            // database round trip each.
            using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_DevSnsrAssnInfosSnsrTypeLst", true))
            {
                provider.Add("@DeviceSensorAssociationInfoID", Id);

                IBelridorDataReader reader = provider.ExecuteReader();

                while (reader.Read())
                {
                    // Each row adds its flag with a bitwise OR, so rows with SensorTypeID 1 and 4
                    // give (SensorTypes)5. No rows leave the value at 0, and a repeated ID changes
                    // nothing.
                    sensorTypes |= (SensorTypes)reader.GetNotNullUInt32("SensorTypeID");
                }
            }
        }

        #endregion
    }
}
