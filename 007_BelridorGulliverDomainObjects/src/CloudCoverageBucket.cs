/*
 * Models one cloud-coverage range of a daylight manager: an integer minimum and maximum coverage
 * plus a programming model, which is created locally for new ranges and fetched by id for loaded
 * ones. Instances come from three paths: a single fetch by id, a bulk load over every result set
 * of a reader, and the owning manager's list fetch. All three go through FetchInternal, which
 * checks the delete manager and the shared cache first, so one id maps to one in-memory object.
 * Edits go through SetPropertyInternal, which prevalidates, stores the value, raises a change and
 * marks the object dirty. WriteProperties later persists the range columns.
 */
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    public class CloudCoverageBucket : ProjectDomainObjectBase, IProgrammableItem
    {
        internal const string IdDbField = "Id";
        internal const string ParentTypeDbField = "ParentType";
        internal const string ParentIdDbField = "ParentID";
        internal const string NameDbField = "Name";
        internal const string SortOrderDbField = "SortOrder";

        internal const string MinCloudCoverageDbField = "MinCloudCoverage";
        internal const string MaxCloudCoverageDbField = "MaxCloudCoverage";
        internal const string ProgrammingModelDbField = "ProgrammingModelId";

        /// <summary>
        /// Both limits start at -1, so an instance that has been neither loaded nor set reports -1
        /// for each.
        /// </summary>
        private int minCloudCoverage = -1;
        private int maxCloudCoverage = -1;


        private ProgrammingModelContainer programmingModelContainer;

        public int MinCloudCoverage
        {
            get { return this.minCloudCoverage; }
            // The setter goes through SetPropertyInternal so that business-rule prevalidation and
            // dirty marking apply, while the getter reads the field directly.
            set { this.SetPropertyInternal(MinCloudCoverageDbField, value); }
        }

        public int MaxCloudCoverage
        {
            get { return this.maxCloudCoverage; }
            set { this.SetPropertyInternal(MaxCloudCoverageDbField, value); }
        }

        /// <summary>
        /// FetchInternal uses this to build an empty shell that DBFetch or InitializeFromDatabase
        /// then fills; no programming model is created here.
        /// </summary>
        protected CloudCoverageBucket()
        {
            this.ObjectType = ObjectType.CloudCoverageBucket;
        }

        private CloudCoverageBucket(string name, ProjectDomainObjectBase belridorParent)
            : base(ObjectType.CloudCoverageBucket, name, belridorParent)
        {
            // A newly created range starts with its own local single-action programming model
            // rather than none.
            this.ProgrammingModelContainer.CreateNewLocalProgrammingModel(ObjectType.SingleActionProgrammingModel);
        }

        internal ProgrammingModelContainer ProgrammingModelContainer
        {
            get
            {
                // The container is created on first access and then reused, and both the
                // constructor and InitializeFromDatabase reach it through this getter rather than
                // the field.
                if (null == this.programmingModelContainer)
                {
                    this.programmingModelContainer = new ProgrammingModelContainer(this, "ProgrammingModel");
                }

                return this.programmingModelContainer;
            }
        }

        #region IProgrammableItem implementations

        public ProgrammingModel ProgrammingModel
        {
            get
            {
                return this.ProgrammingModelContainer.ProgrammingModel;
            }
            set
            {
                this.SetProperty("ProgrammingModel", value);
            }
        }

        public ProgrammingModel CreateProgrammingModel(ObjectType objectType)
        {
            // The command's result is cast to a bucket, so the command must return this bucket or
            // the cast throws InvalidCastException; the caller gets the bucket's model as it
            // stands after execution.
            ICommand command = new CreateProgrammingModelCommand(this, objectType);
            CloudCoverageBucket bucket = (CloudCoverageBucket)command.Execute();
            return bucket.ProgrammingModel;
        }

        internal ProgrammingModel CreateProgrammingModelInternal(ObjectType objectType)
        {
            // The model is replaced only when there is none or its type differs, so asking again
            // for the current type returns the existing model and raises no change.
            if (this.ProgrammingModel == null || this.ProgrammingModel.ObjectType != objectType)
            {
                this.ProgrammingModelContainer.CreateNewLocalProgrammingModel(objectType);
                RaisePropertyChangeAndMarkDirty("ProgrammingModel");
            }
            return this.ProgrammingModel;
        }
        #endregion IProgrammableItem implementations

        protected override void DeleteDescendants()
        {
            //there are no descendants of this like SceneReferences
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Events stay suppressed while fields are assigned directly, so loading raises no
            // property changes.
            this.SuppressEvent = true;
            this.id = GetCloudCoverageBucketIdFromReader(reader);
            this.name = reader.GetNotNullString(NameDbField);
            // The parent is wrapped in a lazy reference that resolves through
            // CloudCoverageManager.Fetch on first use.
            SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32(ParentIdDbField), CloudCoverageManager.Fetch));
            // Each .Value throws InvalidOperationException if the column holds no value.
            this.sortOrder = reader.GetInt32(SortOrderDbField).Value;
            this.minCloudCoverage = reader.GetInt32(MinCloudCoverageDbField).Value;
            this.maxCloudCoverage = reader.GetInt32(MaxCloudCoverageDbField).Value;
            MarkOld();
            // The bucket enters the cache before its programming model is fetched, so a cache
            // lookup for this id during that fetch finds this instance.
            Cache.GetCache().Add(this);
            this.SuppressEvent = false;

            this.ProgrammingModelContainer.FetchProgrammingModel(reader.GetUInt32(ProgrammingModelDbField).Value);
        }

        internal override void WriteProperties(IWriter writer)
        {
            // A deleted bucket writes only its Id, while a live one also writes parent id and
            // type, sort order, name, both coverage limits and the programming model id.
            writer.Write(IdDbField, this.Id);
            if (!IsDeleted)
            {
                writer.Write(ParentIdDbField, BelridorParent.Id);
                writer.Write(ParentTypeDbField, (ushort)BelridorParent.ObjectType);
                writer.Write(SortOrderDbField, this.SortOrder);
                writer.Write(NameDbField, this.Name);

                writer.Write(MinCloudCoverageDbField, MinCloudCoverage);
                writer.Write(MaxCloudCoverageDbField, MaxCloudCoverage);
                writer.Write(ProgrammingModelDbField, this.ProgrammingModel.Id);
            }
        }

        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Prevalidation runs before any field changes, so a rejected value leaves the bucket
            // as it was.
            Infrastructure.BusinessRuleFramework.BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);

            switch (propertyName)
            {
                case MinCloudCoverageDbField:
                    // Each case returns the old value whether or not it changed, and raises a
                    // change and marks dirty only on a real change. For example, with a minimum of
                    // 0, setting 0 returns 0 and raises nothing, while setting 5 stores 5, raises
                    // MinCloudCoverage and returns 0. The (int) unboxing throws unless the value
                    // is a boxed int.
                    object old = this.minCloudCoverage;
                    if (this.minCloudCoverage != (int)propertyValue)
                    {
                        this.minCloudCoverage = (int)propertyValue;
                        this.RaisePropertyChangeAndMarkDirty(propertyName);
                    }
                    return old;
                case MaxCloudCoverageDbField:
                    old = this.maxCloudCoverage;
                    if (this.maxCloudCoverage != (int)propertyValue)
                    {
                        this.maxCloudCoverage = (int)propertyValue;
                        this.RaisePropertyChangeAndMarkDirty(propertyName);
                    }
                    return old;
                case "ProgrammingModel":
                    old = this.ProgrammingModel;
                    // Because of the as cast, a value of any other type is treated as null and
                    // clears a set model instead of throwing.
                    ProgrammingModel programmingModelToSet = propertyValue as ProgrammingModel;
                    if (this.ProgrammingModelContainer.ProgrammingModel != programmingModelToSet)
                    {
                        this.ProgrammingModelContainer.ProgrammingModel = programmingModelToSet;
                        RaisePropertyChangeAndMarkDirty(propertyName);
                    }
                    return old;
                default:
                    // All other property names are handled by the base class.
                    return base.SetPropertyInternal(propertyName, propertyValue);
            }
        }

        public static CloudCoverageBucket Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        internal static CloudCoverageBucket Create(string name, CloudCoverageManager parent)
        {
            return new CloudCoverageBucket(name, parent);
        }

        public static uint GetCloudCoverageBucketIdFromReader(IBelridorDataReader reader)
        {
            return reader.GetUInt32(IdDbField).Value;
        }

        private static CloudCoverageBucket FetchInternal(uint id, IBelridorDataReader reader)
        {
            // Ids pending deletion yield null even if the database still has the row.
            if (DeleteManager.IsContained(ObjectType.CloudCoverageBucket, id))
            {
                return null;
            }

            // A cached instance is returned as it is, and the reader row, if one was given, is not
            // read again.
            CloudCoverageBucket result = Cache.GetCache().Get(ObjectType.CloudCoverageBucket, id) as CloudCoverageBucket;
            if (null == result)
            {
                result = new CloudCoverageBucket();
                // Without a reader, the shell loads itself with a single-row query by id; with
                // one, it takes the current row.
                if (null == reader)
                {
                    result.DBFetch(id);
                }
                else
                {
                    result.InitializeFromDatabase(reader);
                }
            }
            return CloudCoverageBucket.ValidateAndReturn(result);
        }

        protected void DBFetch(uint id)
        {
            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_CloudCoverageBucket"))
            {
                provider.Add("@Id", id);
                IBelridorDataReader reader = provider.ExecuteReader();
                // If no row comes back, the shell stays unfilled and is not added to the cache
                // here.
                if (reader.Read())
                {
                    this.InitializeFromDatabase(reader);
                }
            }
        }

        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (null == reader)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.INVALID_ARGUMENT_EXCEPTION, new object[] { "reader" });
            }

            // Walks every row of every result set. The returned buckets are discarded, because the
            // point is that each new one enters the cache in InitializeFromDatabase.
            do
            {
                while (reader.Read()) { CreateNewIfNotInCacheElseReturnCachedVersion(reader); }
            } while (reader.NextResult());
        }

        internal static CloudCoverageBucket CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            return CloudCoverageBucket.FetchInternal(CloudCoverageBucket.GetCloudCoverageBucketIdFromReader(reader), reader);
        }
    }

    /// <summary>
    /// Holds the buckets of one manager, and creates new ones with that manager as parent.
    /// </summary>
    internal class CloudCoverageBucketList : DomainObjectListBase<CloudCoverageBucket, CloudCoverageManager>
    {
        public CloudCoverageBucketList(CloudCoverageManager parent, string listName)
            : base(parent, listName)
        {
            // New items take their default base name from a localized string.
            this.DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.AREA_PROGRAMMING_DEFAULT_NAME, null);
        }

        public override void Fetch()
        {
            FetchCloudCoverageBucketList(this.OwnerOfTheList.Id);
        }

        public override CloudCoverageBucket AddNew(string name)
        {
            // Create gives the bucket this list's manager as parent and a fresh programming model
            // before it is added.
            CloudCoverageBucket newItem = CloudCoverageBucket.Create(name, OwnerOfTheList);
            this.Add(newItem);
            return newItem;
        }

        private void FetchCloudCoverageBucketList(uint managerId)
        {
            // A new owner has nothing stored yet, so the query is skipped.
            if (!OwnerOfTheList.IsNew)
            {
                using (IDBProvider provider = Infrastructure.DatabaseFramework.DataAccessManager.NewProjectProvider("sel_CloudCoverageBucketInManager"))
                {
                    provider.Add("@parentID", managerId);
                    IBelridorDataReader reader = provider.ExecuteReader();
                    // The owner's list-change events are suppressed while rows are added, and null
                    // results for ids pending deletion are left out.
                    this.OwnerOfTheList.SuppressListChangedEvent = true;
                    while (reader.Read())
                    {
                        CloudCoverageBucket item = CloudCoverageBucket.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        if (item != null)
                        {
                            this.Add(item);
                        }
                    }
                    this.OwnerOfTheList.SuppressListChangedEvent = false;
                }
            }
        }
    }
}
