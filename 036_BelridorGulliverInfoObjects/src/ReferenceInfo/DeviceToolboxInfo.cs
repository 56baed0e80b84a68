/*
 * Represents one device toolbox from the reference database, holding its id and the design step it
 * belongs to, and loads its device buckets on first access. Instances are shared through the
 * reference object cache. Fetch looks in the cache by id and queries the database only on a miss.
 * CreateNewIfNotInCacheElseReturnCachedVersion instead builds an instance from a row that a caller
 * is already reading. Both paths add a new object to the cache, so later lookups for that id
 * return the same instance.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;
using System.Collections.Generic;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    public class DeviceToolboxInfo : ReferenceInfoObjectBase, IDeviceToolbox
    {
        private DesignAction actionId;
        private List<IDeviceBucket> childDeviceBuckets;

        private DeviceToolboxInfo() :
            base(ReferenceInfoObjectType.DeviceToolboxInfo)
        { }

        public string Name
        {
            get
            {
                // Every toolbox returns the same localized string; the name does not depend on Id
                // or ActionId.
                return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DevicesToolbox);
            }
        }

        public DesignAction ActionId
        {
            get
            {
                return actionId;
            }
        }

        public IList<IDeviceBucket> DeviceBuckets
        {
            get
            {
                // Loaded once per instance and reused afterwards, so the bucket query runs at most
                // once for each toolbox object.
                if (childDeviceBuckets == null)
                {
                    List<IDeviceBucket> buckets = new List<IDeviceBucket>();

                    using (IDBProvider dbProvider = DataAccessManager.NewReferenceInfoProvider("SEL_DEVICEBUCKETSINFOS", true))
                    {
                        dbProvider.Add("INPTOOLBOXINFOID", Id);

                        IBelridorDataReader reader = dbProvider.ExecuteReader();
                        while (reader.Read())
                        {
                            // Each row is passed to DeviceBucketInfo, which builds or returns the
                            // bucket object for that row.
                            buckets.Add(DeviceBucketInfo.CreateNewIfNotInCacheElseReturnCachedVersion(reader));
                        }
                    }

                    childDeviceBuckets = buckets;
                }

                return childDeviceBuckets;
            }
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            this.Id = reader.GetNotNullUInt32("DeviceToolboxInfoID");
            // FromCode searches only DesignAction.Values, so actionId is null when the stored code
            // has no match there.
            actionId = DesignAction.FromCode(reader.GetNotNullInt32("ActionId"));
        }

        public static DeviceToolboxInfo Fetch(uint id)
        {
            DeviceToolboxInfo info = (DeviceToolboxInfo)ReferenceInfoObjectCache.GetCache().Cache.Get(ReferenceInfoObjectType.DeviceToolboxInfo, id);

            if (info == null)
            {
                info = new DeviceToolboxInfo();
                info.DBFetch(id);

                // An object left with HasValidId false is discarded rather than cached, so a later
                // Fetch with the same id queries the database again.
                if (!info.HasValidId)
                {
                    info = null;
                }
                else
                {
                    ReferenceInfoObjectCache.GetCache().Cache.Add(info);
                }
            }

            return info;
        }

        protected void DBFetch(uint id)
        {
            using (IDBProvider dbProvider = DataAccessManager.NewReferenceInfoProvider("sel_DeviceToolBoxInfo", true))
            {
                dbProvider.Add("@InpDeviceToolboxInfoID", id);

                IBelridorDataReader reader = dbProvider.ExecuteReader();
                // Reads at most one row; with no row, InitializeFromDatabase is not called and the
                // object keeps whatever Id the base class gives it.
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        internal static DeviceToolboxInfo CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            return FetchInternal(reader);
        }

        private static DeviceToolboxInfo FetchInternal(IBelridorDataReader reader)
        {
            // The id is read from the row first, so a cached instance is returned without reading
            // ActionId again. This path makes no HasValidId check before caching.
            DeviceToolboxInfo info = (DeviceToolboxInfo)ReferenceInfoObjectCache.GetCache().Cache.
                Get(ReferenceInfoObjectType.DeviceToolboxInfo, reader.GetNotNullUInt32("DeviceToolboxInfoID"));

            if (info == null)
            {
                info = new DeviceToolboxInfo();
                info.InitializeFromDatabase(reader);

                ReferenceInfoObjectCache.GetCache().Cache.Add(info);
            }

            return info;
        }
    }
}
