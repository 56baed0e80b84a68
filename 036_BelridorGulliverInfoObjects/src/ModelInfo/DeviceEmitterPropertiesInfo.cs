/*
 * Loads the component number of a device emitter's properties, keyed by id. Fetch checks the
 * model-info cache and otherwise queries SEL_DEVICEEMITTERPROPERTIESINFO. It caches the result
 * only when that load yields a valid id, and otherwise returns null. CreateNew builds from a
 * reader that another loader has already positioned on a row.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Microsoft.Extensions.Logging;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class DeviceEmitterPropertiesInfo : ModelInfoObjectBase
    {
        private DeviceEmitterPropertiesInfo() : base(ModelInfoObjectType.DeviceEmitterPropertiesInfo)
        { }

        public uint ComponentNumber { get; private set; }

        #region Public Static Methods

        public static DeviceEmitterPropertiesInfo Fetch(uint id)
        {
            DeviceEmitterPropertiesInfo deviceEmitterPropertiesInfo = (DeviceEmitterPropertiesInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.DeviceEmitterPropertiesInfo, id);

            if (deviceEmitterPropertiesInfo == null)
            {
                deviceEmitterPropertiesInfo = new DeviceEmitterPropertiesInfo();

                deviceEmitterPropertiesInfo.DBFetch(id);
                if (deviceEmitterPropertiesInfo.HasValidId)
                {
                    ModelInfoController.GetController().ModelInfoObjectCache.Add(deviceEmitterPropertiesInfo);
                }
                else
                {
                    deviceEmitterPropertiesInfo = null;
                }
            }

            return deviceEmitterPropertiesInfo;
        }
        /// <summary>
        /// Always constructs a new instance and neither looks in nor adds to the cache. Two calls
        /// for the same row therefore give two distinct objects, and neither is the object that
        /// Fetch returns.
        /// </summary>
        internal static DeviceEmitterPropertiesInfo CreateNew(IBelridorDataReader reader)
        {
            DeviceEmitterPropertiesInfo deviceEmitterPropertiesInfo = new DeviceEmitterPropertiesInfo();
            deviceEmitterPropertiesInfo.InitializeFromDatabase(reader);

            return deviceEmitterPropertiesInfo;
        }

        #endregion

        #region Private and Protected

        /// <summary>
        /// Reads only the first returned row. With none, the fields keep their defaults.
        /// </summary>
        protected void DBFetch(uint id)
        {
            using (IDBProvider db = DataAccessManager.NewModelInfoProvider("SEL_DEVICEEMITTERPROPERTIESINFO"))
            {
                db.Add("@DEVICEEMITTERPROPERTIESINFOID", id);

                IBelridorDataReader reader = db.ExecuteReader();
                if (reader.Read())
                {
                    this.InitializeFromDatabase(reader);
                }
            }
        }

        #endregion

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            this.Id = reader.GetNotNullUInt32("DeviceEmitterPropertiesInfoID");
            // Both columns are read as required unsigned 32-bit values.
            this.ComponentNumber = reader.GetNotNullUInt32("ComponentNumber");
        }
    }
}
