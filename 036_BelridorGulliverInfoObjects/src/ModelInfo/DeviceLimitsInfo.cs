/*
 * Reads the preset and zone limits of a device from the catalogue, keeping one cached object per
 * limits ID. Fetch checks ModelInfoObjectCache first. On a miss, DBFetch runs sel_DeviceLimitsInfo
 * and InitializeFromDatabase fills the ID and both counts from the first row. Unlike the component
 * objects in this namespace, it derives from ModelInfoObjectBase and records no owning model.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class DeviceLimitsInfo : ModelInfoObjectBase
    {
        private uint numberOfPresets;
        private uint numberOfZones;

        private DeviceLimitsInfo() : base(ModelInfoObjectType.DeviceLimitsInfo) { }

        public uint NumberOfPresets
        {
            get { return numberOfPresets; }
        }

        public uint NumberOfZones
        {
            get { return numberOfZones; }
        }

        public static DeviceLimitsInfo Fetch(uint id)
        {
            DeviceLimitsInfo info = (DeviceLimitsInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.DeviceLimitsInfo, id);

            if (info == null)
            {
                info = new DeviceLimitsInfo();
                info.DBFetch(id);

                // When no valid Id was read, nothing is cached and null goes back, so every call
                // for an unknown ID hits the database again.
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
            using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_DeviceLimitsInfo", true))
            {
                provider.Add("@InpDeviceLimitsInfoID", id);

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
            Id = reader.GetNotNullUInt32("DeviceLimitsInfoID");
            numberOfPresets = reader.GetNotNullUInt32("NumberOfPresets");
            numberOfZones = reader.GetNotNullUInt32("NumberOfZones");
        }
    }
}
