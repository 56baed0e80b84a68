/*
 * Represents a named group of family category placeholders under a device toolbox, loaded from the
 * project database and kept in a shared cache so that one id maps to one instance. Fetch and the
 * reader-based factory both go through FetchInternal. It skips ids queued for deletion, reuses a
 * cached object, or builds one and fills it from a row, and InitializeFromDatabase then registers
 * that object in the cache. The placeholder list is created and fetched lazily on first use, and
 * every add, move, load and delete of placeholders goes through it. The public add and move calls
 * run as commands, and WriteProperties emits the fields used for saving.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;
using System.Collections.ObjectModel;
using System;
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Class for DeviceBucket domain object
    /// </summary>
    public class DeviceBucket : ProjectDomainObjectBase
    {
        #region Member Variables

        /// <summary>
        /// Backing field for the lazily built placeholder list; it stays null until
        /// ChildFamilyCategoryPlaceholders is first read, so a bucket that never touches its
        /// placeholders never queries for them.
        /// </summary>
        private FamilyCategoryPlaceholderList childFamilyCategoryPlaceholders;

        /// <summary>
        /// The the type of bucket
        /// </summary>
        private DeviceBucketType bucketType;

        /// <summary>
        /// IsFiltered Empty DeviceBucket
        /// </summary>
        private bool isFilteredEmptyDeviceBucket;
#endregion

        #region Constructors
        static DeviceBucket()
        {
            // Using the create method is important specifically not because
            // of accessing class fields but because it makes sure that the
            // rules are created before Create or fetch is called.
            // Validation that is done in a constructor bypasses the rule manager.

            DeviceBucketNameUniqueAtSameLevel.Create(
                typeof(DeviceBucket),
                "Name",
                I18NStringKey.StringID11618);
            // The same uniqueness rule is also registered against DeviceToolbox for its add-child
            // and move-child commands, so a clash is checked when a bucket enters a toolbox as
            // well as when its Name changes; all three registrations share one message key.
            DeviceBucketNameUniqueAtSameLevel.Create(
            typeof(DeviceToolbox),
            typeof(AddNewChildCommand),
                I18NStringKey.StringID11618);
            DeviceBucketNameUniqueAtSameLevel.Create(
                typeof(DeviceToolbox),
            typeof(MoveChildCommand),
                I18NStringKey.StringID11618);
        }

        /// <summary>
        ///  Constructor for DeviceBucket Fetched from database
        /// </summary>
        private DeviceBucket() => ObjectType = ObjectType.DeviceBucket;

        /// <summary>
        /// Constructor for Devicebucket -For AddNew child
        /// </summary>
        /// <param name="name">The name attribute</param>
        /// <param name="belridorParent">Parent DeviceToolbox </param>
        private DeviceBucket(string name, DeviceToolbox belridorParent)
            : base(ObjectType.DeviceBucket, name, belridorParent)
        {
        }

        /// <summary>
        /// Constructor for Devicebucket -For AddNew child with bucket type
        /// </summary>
        /// <param name="name">The name attribute</param>
        /// <param name="belridorParent">Parent DeviceToolbox </param>
        /// <param name="deviceBucketType">DeviceBucket Type </param>
        private DeviceBucket(string name, DeviceToolbox belridorParent, DeviceBucketType deviceBucketType)
            : base(ObjectType.DeviceBucket, name, belridorParent)
        {
            // Only this constructor sets bucketType; buckets made through the two-argument
            // constructor keep the enum's default value unless a database row later sets it.
            bucketType = deviceBucketType;
        }

        /// <summary>
        /// Gets DeviceBucket Type
        /// </summary>
        public DeviceBucketType BucketType => this.bucketType;

        /// <summary>
        /// Gets or Sets IsFiltered Empty DeviceBucket
        /// </summary>
        public bool IsFilteredEmptyDeviceBucket
        {
            get
            {
                return isFilteredEmptyDeviceBucket;
            }

            set
            {
                isFilteredEmptyDeviceBucket = value;
            }
        }

        /// <summary>
        /// Every placeholder operation in this class reads through this property, so the list is
        /// built with this bucket as owner and fetched on first access only; later reads return the
        /// same instance.
        /// </summary>
        private FamilyCategoryPlaceholderList ChildFamilyCategoryPlaceholders
        {
            get
            {
                if (childFamilyCategoryPlaceholders == null)
                {
                    childFamilyCategoryPlaceholders = new FamilyCategoryPlaceholderList(this, "ChildFamilyCategoryPlaceholders");
                    childFamilyCategoryPlaceholders.Fetch();
                }

                return childFamilyCategoryPlaceholders;
            }
        }


        /// <summary>
        /// Read only by DeleteDescendants, so that placeholders not available in the current
        /// product are deleted along with the ones the list holds.
        /// </summary>
        private List<FamilyCategoryPlaceholder> ChildFamilyCategoryPlaceHoldersNotAvailableInCurrentProduct
        {
            get
            {
                return ChildFamilyCategoryPlaceholders.FamilyCategoryPlaceHoldersNotAvailableInCurrentProduct;
            }
        }
#endregion

        #region Public Methods
        /// <summary>
        /// Shared lookup behind Fetch and CreateNewIfNotInCacheElseReturnCachedVersion. An id
        /// queued for deletion yields null, so callers must handle a missing bucket. Otherwise the
        /// cache is tried first. On a miss, a blank instance is filled either by a fresh query by
        /// id (reader null) or from the row the caller's reader is on, and InitializeFromDatabase
        /// caches it so the next lookup returns the same object.
        /// </summary>
        private static DeviceBucket FetchInternal(uint id, IBelridorDataReader reader)
        {
            if (DeleteManager.IsContained(ObjectType.DeviceBucket, id))
            {
                return default;
            }

            DeviceBucket deviceBucket = Cache.GetCache().Get(ObjectType.DeviceBucket, id) as DeviceBucket;
            if (deviceBucket == null)
            {
                deviceBucket = new DeviceBucket();
                if (reader == null)
                {
                    deviceBucket.DBFetch(id);
                }
                else
                {
                    deviceBucket.InitializeFromDatabase(reader);
                }
            }

            // Both cached and newly loaded buckets pass through ValidateAndReturn before being
            // handed back.
            return ValidateAndReturn(deviceBucket);
        }

        /// <summary>
        /// Method to create a new instance of the DeviceBucket object
        /// </summary>
        /// <param name="name">The Name attribute</param>
        /// <param name="belridorParent">Parent DeviceToolbox object</param>
        /// <returns>Domain object of type DeviceBucket</returns>
        internal static DeviceBucket Create(string name, DeviceToolbox belridorParent)
        {
            // Builds an in-memory bucket only; the DeviceBucketList methods add it to the
            // toolbox's list right after.
            DeviceBucket deviceBucket = new DeviceBucket(name, belridorParent);
            return deviceBucket;
        }

        /// <summary>
        /// Method to create a new instance of the DeviceBucket object
        /// </summary>
        /// <param name="name">The Name attribute</param>
        /// <param name="belridorParent">Parent DeviceToolbox object</param>
        /// <param name="deviceBucketType">Bucket Type</param>
        /// <returns>Domain object of type DeviceBucket</returns>
        internal static DeviceBucket Create(string name, DeviceToolbox belridorParent, DeviceBucketType deviceBucketType)
        {
            DeviceBucket deviceBucket = new DeviceBucket(name, belridorParent, deviceBucketType);
            return deviceBucket;
        }

        /// <summary>
        /// Gets the reader attributes of deviceBucket and fetch corresponding object
        /// </summary>
        /// <param name="reader">Belridor DataReader</param>
        /// <returns>Domain object of type DeviceBucket</returns>
        internal static DeviceBucket CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            // The reader must already be on a row; the id is read first so the cache can be
            // checked before the rest of the row is parsed.
            return FetchInternal(GetDeviceBucketIdFromReader(reader), reader);
        }


        public static DeviceBucket Fetch(uint id)
        {
            // A null reader makes FetchInternal query the database by id when the bucket is not
            // cached.
            return FetchInternal(id, reader: null);
        }
        #endregion

        #region Static Methods

        public static uint GetDeviceBucketIdFromReader(IBelridorDataReader reader)
        {
            return (uint)reader.GetUInt32("DeviceBucketID");
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// fetch denormalized properties of DeviceBucket from database
        /// </summary>
        /// <param name="id">Id of the object</param>
        protected void DBFetch(uint id)
        {
            // Queries sel_DeviceBucket for this id; if no row comes back, the object stays
            // unfilled and uncached, because only InitializeFromDatabase adds to the cache.
            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_DeviceBucket"))
            {
                provider.Add("@InpDeviceBucketId", id);
                var reader = provider.ExecuteReader();

                if (reader.Read())
                {
                    this.InitializeFromDatabase(reader);
                }
            }
        }

        /// <summary>
        /// Intialize DeviceBucket Properties
        /// </summary>
        /// <param name="reader">Denormalized data for DeviceBucket Object</param>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Events are suppressed while fields are filled from the row, so loading does not
            // raise them; they are switched back on before the object is cached.
            this.SuppressEvent = true;

            this.id = GetDeviceBucketIdFromReader(reader);

            uint whereUndId = reader.GetNotNullUInt32("WhereUsedId");
            SetWhereUsed(whereUndId);

            this.name = reader.GetNotNullString("Name");
            // The LegacyDevice byte column holds the bucket type; WriteProperties writes it back
            // as a byte under the same name, so the value round-trips unchanged.
            this.bucketType = (DeviceBucketType)reader.GetByte("LegacyDevice");

            this.sortOrder = reader.GetNotNullInt32("SortOrder");

            // Only the parent's id is kept here; DeviceToolbox.Fetch runs when the parent is first
            // needed, so loading a bucket row does not load its toolbox.
            SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentDeviceToolboxID"), DeviceToolbox.Fetch));
            this.MarkOld();

            this.SuppressEvent = false;

            // Caching happens last, after all fields and the parent reference are set, so a cache
            // hit in FetchInternal returns a fully loaded bucket.
            Cache.GetCache().Add(this);
        }
        #endregion

        #region AbstractDomainObject Members

        /// <summary>
        /// Removes the bucket's placeholders: first every placeholder in the list, then each one
        /// held apart as not available in the current product, deleted one by one.
        /// </summary>
        protected override void DeleteDescendants()
        {
            ChildFamilyCategoryPlaceholders.DeleteAll();
            foreach (FamilyCategoryPlaceholder emptyFamilyCategoryPlaceHolder in ChildFamilyCategoryPlaceHoldersNotAvailableInCurrentProduct)
            {
                emptyFamilyCategoryPlaceHolder.Delete();
            }
        }
        /// <summary>
        /// Sets Property value
        /// </summary>
        /// <param name="propertyName">Property name</param>
        /// <param name="propertyValue">Property Value</param>
        /// <returns>Modified Property Value</returns>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Rules registered for this type, including the Name uniqueness rule from the static
            // constructor, check the new value before the base class stores it.
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);
            return base.SetPropertyInternal(propertyName, propertyValue);
        }

        internal DomainObjectBase AddNewChildInternalFamilyCategoryPlaceholder(FamilyCategoryInfo familyCategoryInfo, ModelInfo selectedModelInfo, bool isAuto)
        {
            // Appends to the end; the public AddNewFamilyCategoryPlaceholder overload reads the
            // last element, so the new placeholder must land there.
            return this.ChildFamilyCategoryPlaceholders.AddNew(familyCategoryInfo, selectedModelInfo, isAuto);
        }

        internal DomainObjectBase AddNewChildInternalFamilyCategoryPlaceholder(int index, FamilyCategoryInfo familyCategoryInfo, ModelInfo selectedModelInfo, bool isAuto)
        {
            // Inserts at index; the public index overload returns the element at that same index,
            // so the placeholder must end up exactly there.
            return this.ChildFamilyCategoryPlaceholders.InsertNew(index, familyCategoryInfo, selectedModelInfo, isAuto);
        }

        /// <summary>
        /// Only family category placeholders can be children of a bucket; any other type throws
        /// NotSupportedException with both type names in the message. A valid placeholder is
        /// appended to this bucket's list.
        /// </summary>
        internal override void MoveChildInternal(DomainObjectBase child)
        {
            switch (child.ObjectType)
            {
                case ObjectType.FamilyCategoryPlaceholder:
                    {
                        this.ChildFamilyCategoryPlaceholders.Add((FamilyCategoryPlaceholder)child);
                        break;
                    }

                default:
                    {
                        throw new NotSupportedException(stringManager.GetExceptionString(I18NStringKey.StringID8437, new object[] { child.ObjectType.ToString(), this.ObjectType.ToString() }));
                    }
            }
        }

        /// <summary>
        /// Same type rule as the one-argument overload, but the placeholder is inserted at index
        /// instead of appended.
        /// </summary>
        internal override void MoveChildInternal(DomainObjectBase child, int index)
        {
            switch (child.ObjectType)
            {
                case ObjectType.FamilyCategoryPlaceholder:
                    {
                        this.ChildFamilyCategoryPlaceholders.Insert(index, (FamilyCategoryPlaceholder)child);
                        break;
                    }

                default:
                    {
                        throw new NotSupportedException(stringManager.GetExceptionString(I18NStringKey.StringID8437, new object[] { child.ObjectType.ToString(), this.ObjectType.ToString() }));
                    }
            }
        }

        /// <summary>
        /// Gets the FamilyCategory Placeholders for the device bucket.
        /// </summary>
        /// <returns>Return the list of FamilyCategory placeholders</returns>
        public ReadOnlyCollection<FamilyCategoryPlaceholder> GetChildFamilyCategoryPlaceholders()
        {
            // Returns a read-only view of the list, triggering the lazy fetch if this is the first
            // access.
            return this.ChildFamilyCategoryPlaceholders.GetContents();
        }

        /// <summary>
        /// Gets an observable collection of FamilyCategory Placeholders for the device bucket.
        /// </summary>
        /// <returns>Return an observble collection of FamilyCategory placeholders</returns>
        public BelridorObservableReadOnlyCollection<FamilyCategoryPlaceholder> ObservableFamilyCategoryPlaceholders
        {
            get
            {
                return this.ChildFamilyCategoryPlaceholders.GetObservableContents();
            }
        }

        /// <summary>
        /// Adds a FamilyCategoryPlaceholder to the end of the collection.
        /// </summary>
        /// <param name="familyCategoryInfo">The familyCategoryInfo attribute.</param>
        /// <param name="selectedModelInfo">The selectedmodelInfo.</param>
        /// <param name="isAuto">Is the device added automatically.</param>
        /// <returns>Returns the newly created FamilyCategoryPlaceholder object.</returns>
        public FamilyCategoryPlaceholder AddNewFamilyCategoryPlaceholder(FamilyCategoryInfo familyCategoryInfo, ModelInfo selectedModelInfo, bool isAuto)
        {
            // Execute returns the bucket, which is cast back, and the new placeholder is taken as
            // the last element. Example: with 4 placeholders before the call, Count is 5
            // afterwards and the item at index 4 is returned.
            DeviceBucket deviceBucket = (DeviceBucket)new AddNewFamilyCategoryPlaceholderCommand(this, familyCategoryInfo, selectedModelInfo, isAuto).Execute();
            return deviceBucket.ChildFamilyCategoryPlaceholders[deviceBucket.ChildFamilyCategoryPlaceholders.Count - 1];
        }

        /// <summary>
        /// Adds a new FamilyCategoryPlaceholder to the index specified.
        /// </summary>
        /// <param name="index">The index where to add the new device.</param>
        /// <param name="familyCategoryInfo">The familyCategoryInfo attribute.</param>
        /// <param name="selectedModelInfo">The selectedmodelInfo.</param>
        /// <param name="isAuto">Is the device added automatically.</param>
        /// <returns>Returns the newly created FamilyCategoryPlaceholder object.</returns>
        public FamilyCategoryPlaceholder AddNewFamilyCategoryPlaceholder(int index, FamilyCategoryInfo familyCategoryInfo, ModelInfo selectedModelInfo, bool isAuto)
        {
            DeviceBucket deviceBucket = (DeviceBucket)new AddNewFamilyCategoryPlaceholderCommand(this, index, familyCategoryInfo, selectedModelInfo, isAuto).Execute();
            // Returns the element at the requested index, so with index 2 the placeholder just
            // inserted at position 2 comes back.
            return deviceBucket.ChildFamilyCategoryPlaceholders[index];
        }

        /// <summary>
        /// Moves a FamilyCategoryPlaceholder to the end of the collection.
        /// </summary>
        /// <param name="child">The placeholder to move.</param>
        public void MoveFamilyCategoryPlaceholder(FamilyCategoryPlaceholder child)
        {
            new MoveChildCommand(this, child).Execute();
        }

        /// <summary>
        /// Moves a FamilyCategoryPlaceholder to the index specified.
        /// </summary>
        /// <param name="index">The index where to move the placeholder.</param>
        /// <param name="child">The placeholder to move.</param>
        public void MoveFamilyCategoryPlaceholder(int index, FamilyCategoryPlaceholder child)
        {
            new MoveChildCommand(this, child, index).Execute();
        }
#endregion

        internal override void WriteProperties(IWriter writer)
        {
            // Id is written before the deleted check, so a deleted bucket is written as its id
            // only.
            writer.Write("Id", this.Id);

            if (this.IsDeleted)
            {
                return;
            }

            writer.Write("WhereUsedId", this.GetWhereUsedId());
            writer.Write("ObjectType_Processor", this.ObjectType);
            // The _Processor fields carry the parent link for processor transfer; with no parent,
            // the name-only Write overload is called for both.
            if (this.BelridorParent != null)
            {
                writer.Write("ParentID_Processor", this.BelridorParent.Id);
                writer.Write("ParentType_Processor", this.BelridorParent.ObjectType);
            }
            else
            {
                writer.Write("ParentID_Processor");
                writer.Write("ParentType_Processor");
            }

            // For processor transfer.
            writer.Write("SortOrder_Processor", this.SortOrder);

            writer.Write("Name", this.Name);
            // Cast to byte to match the LegacyDevice column that InitializeFromDatabase reads back
            // into bucketType.
            writer.Write("LegacyDevice", (byte)bucketType);
            if (this.BelridorParent != null)
            {
                writer.Write("ParentID", BelridorParent.Id);
            }
            else
            {
                writer.Write("ParentID");
            }

            // DesignRevision is written as the constant 1, while DatabaseRevision comes from the
            // object.
            ushort designRevision = 1;
            writer.Write("DesignRevision", designRevision);
            writer.Write("DatabaseRevision", this.DatabaseRevision);

            // For Roomview UI
            writer.Write("SortOrder", this.SortOrder);
        }

        /// <summary>
        /// Create objects from the Reader
        /// </summary>
        /// <param name="reader">The reader from which to load all the All DeviceBucket Objects</param>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.StringID722, "reader");
            }

            // Handles every result set the reader returns. Each row of the current set is loaded
            // or matched in the cache, then NextResult moves on until no set remains. Example: two
            // sets of 3 and 2 rows give 5 lookups.
            do
            {
                while (reader.Read())
                {
                    DeviceBucket.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            }
            while (reader.NextResult());
        }

        public override void CompileProcessorsToTransferTo()
        {
        }

        internal override void LoadChildInternal(DomainObjectBase child)
        {
            // Loading accepts only family category placeholders, adding them through LoadItem; any
            // other type throws BelridorInvalidArgumentException naming DeviceBucket.
            switch (child.ObjectType)
            {
                case ObjectType.FamilyCategoryPlaceholder:
                    {
                        this.ChildFamilyCategoryPlaceholders.LoadItem((FamilyCategoryPlaceholder)child);
                        break;
                    }

                default:
                    {
                        throw new BelridorInvalidArgumentException(I18NStringKey.StringID369, new object[] { typeof(DeviceBucket).ToString() });
                    }
            }
        }
    }
}
