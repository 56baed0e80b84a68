/*
 * Holds a project's single daylight manager: whether it is enabled, which bucket is the default,
 * and its list of cloud-coverage buckets. A new manager builds two buckets covering 0–80 and
 * 81–100 and makes the first the default. A loaded manager reads only its own columns, and its
 * buckets are fetched the first time the child list is touched. The project owns it through
 * CloudCoverageManagerSingleChild, which either queries for the one manager under the project or
 * creates a new one. Loading, caching and the deletion check follow the same FetchInternal pattern
 * as the buckets.
 */
using System;

using System.Linq;

using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    public class CloudCoverageManager : ProjectDomainObjectBase
    {
        internal const string IdDbField = "Id";
        internal const string ParentIdDbField = "ParentID";
        internal const string ParentTypeDbField = "ParentType";
        internal const string IsEnabledDbField = "IsEnabled";
        internal const string DefaultStateDbField = "DefaultState";

        /// <summary>
        /// New managers start enabled, and loaded ones take the stored flag.
        /// </summary>
        private bool isEnabled = true;

        /// <summary>
        /// Holds the Id of the default bucket, not its position; DefaultCloudCoverageBucketIndex
        /// turns it into that bucket's sort order.
        /// </summary>
        private uint defaultState;

        protected CloudCoverageManager()
        {
            this.ObjectType = (ObjectType.CloudCoverageManager);
        }

        private CloudCoverageManager(string name, ProjectDomainObjectBase belridorParent)
            : base(ObjectType.CloudCoverageManager, name, belridorParent)
        {
            // Touching the child list here creates it, and its fetch skips the database because
            // the manager is still new.
            CloudCoverageBucket darkBucket = this.ChildCloudCoverageBuckets.AddNew(DomainObjectBase.stringManager.GetString(I18NStringKey.TEXT_LABEL_CLOUD_COVERAGE_BUCKET_DARK));
            darkBucket.MinCloudCoverage = (0);
            darkBucket.MaxCloudCoverage = (80);
            CloudCoverageBucket brightBucket = this.ChildCloudCoverageBuckets.AddNew(DomainObjectBase.stringManager.GetString(I18NStringKey.TEXT_LABEL_CLOUD_COVERAGE_BUCKET_BRIGHT));
            // The default ranges meet with no gap or overlap, so every whole percentage from 0 to
            // 100 falls in exactly one: 0–80 dark, 81–100 bright.
            brightBucket.MinCloudCoverage = (81);
            brightBucket.MaxCloudCoverage = (100);
            // The dark bucket's Id is read after it has been created and added.
            defaultState = darkBucket.Id;
        }

        public bool IsAnyCloudBucketProgrammed
        {
            get
            {
                // True when at least one bucket's model reports programming; an empty list gives
                // false.
                return ChildCloudCoverageBuckets.Any(bucket => bucket.ProgrammingModel.IsProgrammed());
            }
        }

        /// <summary>
        /// overriden this since we shouldnt send objects to processor when we don't have any programs on cloudbuckets.
        /// </summary>
        public override void CompileProcessorsToTransferTo()
        {
            if (this.IsAnyCloudBucketProgrammed)
            {
                base.CompileProcessorsToTransferTo();
            }
            else
            {
                // With nothing programmed, the base compilation is skipped and only the manager's
                // Id goes into the compiler's object-to-processor map.
                Infrastructure.DomainObjectFramework.Compiler.ObjectToProcessorMap.Add(this.Id);
            }
        }

        public int DefaultCloudCoverageBucketIndex
        {
            get
            {
                // Returns the SortOrder of the bucket whose Id matches the stored default; First
                // throws InvalidOperationException when no bucket in the list matches.
                return this.ChildCloudCoverageBuckets.First( bucket => bucket.Id == this.defaultState).SortOrder;
            }
        }

        public bool IsEnabled
        {
            get { return this.isEnabled; }
            set { this.SetProperty(CloudCoverageManager.IsEnabledDbField, value); }
        }

        #region Children
        private CloudCoverageBucketList childCloudCoverageBuckets;
        private CloudCoverageBucketList ChildCloudCoverageBuckets
        {
            get
            {
                // The list is created and fetched once; later reads reuse it, so a loaded
                // manager's buckets are read from the database at the first access.
                if (this.childCloudCoverageBuckets == null)
                {
                    this.childCloudCoverageBuckets = new CloudCoverageBucketList(this, "ChildCloudCoverageBuckets");
                    this.childCloudCoverageBuckets.Fetch();
                }
                return this.childCloudCoverageBuckets;
            }
        }

        public BelridorObservableReadOnlyCollection<CloudCoverageBucket> ObservableCloudCoverageBuckets
        {
            // Reading this triggers the child fetch if it has not happened yet.
            get { return this.ChildCloudCoverageBuckets.GetObservableContents(); }
        }
        #endregion

        public override int SortOrder
        {
            get { return sortOrder; }
            internal set
            {
                // A change is raised only when the value differs, and it goes through
                // OnPropertyChanged rather than the dirty-marking path used by the other
                // properties.
                if (sortOrder != value)
                {
                    sortOrder = value;
                    this.OnPropertyChanged("SortOrder");
                }
            }
        }

        internal static CloudCoverageManager Create(string name, Project parent)
        {
            return new CloudCoverageManager(name, parent);
        }

        public static uint GetCloudCoverageManagerIdFromReader(IBelridorDataReader reader)
        {
            return reader.GetUInt32(IdDbField).Value;
        }

        public static CloudCoverageManager Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        private static CloudCoverageManager FetchInternal(uint id, IBelridorDataReader reader)
        {
            // Same lookup order as for buckets: deleted ids give null, then the cache is tried,
            // then the database or the given reader row.
            if (DeleteManager.IsContained(ObjectType.CloudCoverageManager, id))
            {
                return null;
            }

            CloudCoverageManager result = Cache.GetCache().Get(ObjectType.CloudCoverageManager, id) as CloudCoverageManager;
            if (null == result)
            {
                result = new CloudCoverageManager();
                if (null == reader)
                {
                    result.DBFetch(id);
                }
                else
                {
                    result.InitializeFromDatabase(reader);
                }
            }
            return CloudCoverageManager.ValidateAndReturn(result);
        }

        protected void DBFetch(uint id)
        {
            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_CloudCoverageManager"))
            {
                provider.Add("@Id", id);
                IBelridorDataReader reader = provider.ExecuteReader();
                // If no row comes back, the manager stays unfilled and uncached.
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (null == reader)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.INVALID_ARGUMENT_EXCEPTION, new object[] { "reader" });
            }

            do
            {
                // Rows are loaded only for the cache, and already cached managers are not reread.
                while (reader.Read()) { CreateNewIfNotInCacheElseReturnCachedVersion(reader); }
            } while (reader.NextResult());
        }

        internal static CloudCoverageManager CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            return CloudCoverageManager.FetchInternal(CloudCoverageManager.GetCloudCoverageManagerIdFromReader(reader), reader);
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Reads the id, the parent (resolved lazily through Project.Fetch), the enabled flag
            // and the default bucket id with events suppressed, then caches the manager; buckets
            // are not read here.
            this.SuppressEvent = true;
            this.id = GetCloudCoverageManagerIdFromReader(reader);
            SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32(ParentIdDbField), Project.Fetch));
            this.isEnabled = reader.GetBool(IsEnabledDbField);
            this.defaultState = reader.GetNotNullUInt32(DefaultStateDbField);
            this.MarkOld();
            this.SuppressEvent = false;
            Cache.GetCache().Add(this);
        }

        internal override void WriteProperties(IWriter writer)
        {
            // A deleted manager writes only its Id.
            writer.Write(IdDbField, Id);
            if (!IsDeleted)
            {
                writer.Write(ParentIdDbField, BelridorParent.Id);
                writer.Write(ParentTypeDbField, (ushort)BelridorParent.ObjectType);
                writer.Write(IsEnabledDbField, isEnabled);
                writer.Write(DefaultStateDbField, defaultState);
            }
        }

        protected override void DeleteDescendants()
        {
            // Deleting the descendants and deleting the manager both clear every bucket, which
            // first loads the list if needed.
            this.ChildCloudCoverageBuckets.DeleteAll();
        }

        internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType, String name)
        {
            // The requested object type is ignored, so any child added this way is a bucket.
            DomainObjectBase cloudCoverageBucket = this.ChildCloudCoverageBuckets.AddNew(name);
            return cloudCoverageBucket;
        }

        protected override void DeleteInternal()
        {
            this.ChildCloudCoverageBuckets.DeleteAll();
        }

        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Prevalidation runs first. The (bool) unboxing throws unless the value is a boxed
            // bool, and the old value is returned whether or not it changed.
            Infrastructure.BusinessRuleFramework.BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);

            if (propertyName == IsEnabledDbField)
            {
                object oldIsEnabled = this.isEnabled;
                if (this.isEnabled != (bool)propertyValue)
                {
                    this.isEnabled = (bool)propertyValue;
                    RaisePropertyChangeAndMarkDirty(IsEnabledDbField);
                }
                return oldIsEnabled;
            }

            return base.SetPropertyInternal(propertyName, propertyValue);
        }
    }

    internal class CloudCoverageManagerSingleChild : DomainObjectSingleChildBase<CloudCoverageManager, Project>
    {
        public CloudCoverageManagerSingleChild(Project parent, string defaultName)
            : base(parent, defaultName)
        {
        }

        public override void Fetch()
        {
            // A new project skips the query. Only the first row is used, and if there is none
            // nothing is set.
            if (!Owner.IsNew)
            {
                using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_CloudCoverageManagerInParent"))
                {
                    provider.Add("@ParentID", Owner.Id);
                    IBelridorDataReader reader = provider.ExecuteReader();
                    Owner.SuppressListChangedEvent = true;

                    if (reader.Read())
                    {
                        CloudCoverageManager cloudCoverageManager = CloudCoverageManager.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        Set(cloudCoverageManager);
                    }

                    Owner.SuppressListChangedEvent = false;
                }
            }
        }

        public CloudCoverageManager SetNew()
        {
            // Create builds the two default buckets, and Set installs the manager as the project's
            // only child.
            CloudCoverageManager cloudCoverageManager = CloudCoverageManager.Create(DefaultName, Owner);
            Set(cloudCoverageManager);
            return cloudCoverageManager;
        }
    }
}
