/*
 * Loads one model's default extended-properties JSON from the catalogue and hands out a single
 * cached instance per model. Fetch first asks the shared ModelInfoObjectCache. On a miss it builds
 * an empty object and runs DBFetch with the model ID, and InitializeFromDatabase then copies the
 * row's ID and JSON. Because Id is set to the ModelInfoID, the cache key and the model ID are the
 * same number.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class DeviceExtendedPropertiesInfo : ModelInfoComponentObjectBase
    {
        private uint modelInfoID;

        public uint ModelInfoID
        {
            get { return modelInfoID; }
        }

        public string DefaultExtendedPropertiesJSON
        {
            get { return defaultExtendedPropertiesJSON; }
        }
        private string defaultExtendedPropertiesJSON = string.Empty;

        private DeviceExtendedPropertiesInfo() : base(ModelInfoObjectType.DeviceExtendedPropertiesInfo) { }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            Id = modelInfoID = reader.GetNotNullUInt32("ModelInfoID");
            defaultExtendedPropertiesJSON = reader.GetNotNullString("DEFAULTEXTENDEDPROPERTIESJSON");
        }

        #region Fetch Methods
        protected void DBFetch(uint id)
        {
            using (IDBProvider ops = DataAccessManager.NewModelInfoProvider("SEL_DEVICEEXTENDEDPROPERTIESINFO", true))
            {
                ops.Add("@MODELINFOID", id);

                IBelridorDataReader reader = ops.ExecuteReader();
                // Only the first row is used; with no row the object keeps its unset Id and Fetch
                // then discards it.
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        public static DeviceExtendedPropertiesInfo Fetch(uint modelInfoId)
        {
            DeviceExtendedPropertiesInfo info = ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.DeviceExtendedPropertiesInfo, modelInfoId) as DeviceExtendedPropertiesInfo;

            if (info == null)
            {
              info = new DeviceExtendedPropertiesInfo();
              info.DBFetch(modelInfoId);

              // A miss in the database is not cached, so a later call for the same model queries
              // again.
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
        #endregion
    }
}
