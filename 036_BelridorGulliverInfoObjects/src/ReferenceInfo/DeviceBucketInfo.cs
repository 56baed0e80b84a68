/*
 * One device bucket of a device toolbox (ReferenceInfoObjectType.DeviceBucketInfo): its id, kind and
 * description, and the family placeholders it offers, read on first access. DeviceToolboxInfo builds it
 * from the rows of SEL_DEVICEBUCKETSINFOS, and each bucket id is built once and shared through
 * ReferenceInfoObjectCache. Declared nowhere in the first commit; written from its callers and its
 * siblings (DeviceToolboxInfo, FamilyCategoryPlaceholderInfo). The placeholder query's name is not in the
 * first commit; it follows the bucket query's.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    public class DeviceBucketInfo : ReferenceInfoObjectBase, IDeviceBucket
    {
        private DeviceBucketType bucketType;
        private List<IFamilyCategoryPlaceholder> familyCategoryPlaceholders;

        private DeviceBucketInfo() : base(ReferenceInfoObjectType.DeviceBucketInfo)
        {
        }

        public string Name
        {
            get { return Description; }
        }

        public DeviceBucketType BucketType
        {
            get { return bucketType; }
        }

        public IList<IFamilyCategoryPlaceholder> FamilyCategoryPlaceholders
        {
            get
            {
                if (familyCategoryPlaceholders == null)
                {
                    familyCategoryPlaceholders = new List<IFamilyCategoryPlaceholder>();
                    using (IDBProvider dbProvider = DataAccessManager.NewReferenceInfoProvider("SEL_FAMILYPLACEHOLDERINFOS", true))
                    {
                        dbProvider.Add("INPDEVICEBUCKETINFOID", Id);
                        IBelridorDataReader reader = dbProvider.ExecuteReader();
                        while (reader.Read())
                        {
                            familyCategoryPlaceholders.Add(FamilyCategoryPlaceholderInfo.CreateNewIfNotInCacheElseReturnCachedVersion(reader));
                        }
                    }
                }

                return familyCategoryPlaceholders;
            }
        }

        internal static DeviceBucketInfo CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            DeviceBucketInfo info = (DeviceBucketInfo)ReferenceInfoObjectCache.GetCache().Cache.Get(ReferenceInfoObjectType.DeviceBucketInfo, reader.GetNotNullUInt32("DEVICEBUCKETINFOID"));
            if (info == null)
            {
                info = new DeviceBucketInfo();
                info.InitializeFromDatabase(reader);
                ReferenceInfoObjectCache.GetCache().Cache.Add(info);
            }

            return info;
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            Id = reader.GetNotNullUInt32("DEVICEBUCKETINFOID");
            bucketType = (DeviceBucketType)reader.GetNotNullInt32("BUCKETTYPE");
            DescriptionStringKey = reader.GetNotNullI18NStringKey("DescriptionStringKey", "DescriptionStringID");
        }
    }
}
