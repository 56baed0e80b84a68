/*
 * Represents one daylighting set point within a domain, which processors identify by a number
 * taken from its sort order. Instances are obtained through FetchInternal, which skips ids queued
 * for deletion and returns the cached object when there is one. Otherwise it loads the object
 * either by id through the sel_DLSetPointDefinition query or from a reader already positioned on a
 * row, and loading adds the object to the cache. Deleting a definition marks the parent domain's
 * set points out of sync and then asks the domain to resynchronize. The object writes its
 * identity, parent, revisions, sort order, name and number to the transfer stream.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.CachingFramework;
    using Belridor.Gulliver.Infrastructure.Configuration;
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
    using Belridor.Gulliver.Infrastructure.ExceptionFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
    using Belridor.PCDesigner.DatabaseAccessServices;

    /// <summary>
    /// This is the DaylightingSetPointDefinition class
    /// </summary>
    public class DaylightingSetPointDefinition : ProjectDomainObjectBase
    {
        /// <summary>
        /// Initializes a new instance of the DaylightingSetPointDefinition class.
        /// </summary>
        private DaylightingSetPointDefinition()
        {
            // Only the object type is set here; the remaining state comes from
            // InitializeFromDatabase, which is how FetchInternal fills instances built with this
            // constructor.
            this.ObjectType = ObjectType.DaylightingSetPointDefinition;
        }

        /// <summary>
        /// Initializes a new instance of the DaylightingSetPointDefinition class.
        /// </summary>
        /// <param name="name">name</param>
        /// <param name="belridorParent">belridorParent</param>
        private DaylightingSetPointDefinition(string name, Domain belridorParent)
            : base(ObjectType.DaylightingSetPointDefinition, name, belridorParent)
        {
        }

        /// <summary>
        /// Gets the DaylightingSetPointDefinitionNumber.
        /// </summary>
        public uint DaylightingSetPointNumber
        {
            get
            {
                // The number is the sort order, so reordering changes it; for example, a sort
                // order of 3 gives set point number 3.
                return (uint)this.SortOrder;
            }
        }

        /// <summary>
        /// InternalFetch
        /// </summary>
        /// <param name="id">id</param>
        /// <param name="reader">reader</param>
        /// <returns>DaylightingSetPointDefinition</returns>
        private static DaylightingSetPointDefinition FetchInternal(uint id, IBelridorDataReader reader)
        {
            // An id held by the delete manager is treated as gone and yields null, even if the
            // object is still cached or in the database.
            if (DeleteManager.IsContained(ObjectType.DaylightingSetPointDefinition, id))
            {
                return null;
            }

            // A cached instance is returned as it is, without reading the reader or the database
            // again, so callers asking for the same id share one object.
            DaylightingSetPointDefinition newObject = Cache.GetCache().Get(ObjectType.DaylightingSetPointDefinition, id) as DaylightingSetPointDefinition;
            if (newObject == null)
            {
                newObject = new DaylightingSetPointDefinition();
                // Fetch passes no reader, so the row is loaded by id; the list and bulk loads pass
                // a reader that is already on the row.
                if (reader == null)
                {
                    // If the query returns no row, the object keeps only its object type when it
                    // is passed to ValidateAndReturn.
                    newObject.DBFetch(id);
                }
                else
                {
                    newObject.InitializeFromDatabase(reader);
                }
            }

            return ValidateAndReturn(newObject);
        }

        /// <summary>
        /// Create call
        /// </summary>
        /// <param name="name">name</param>
        /// <param name="belridorParent">belridorParent</param>
        /// <returns>DaylightingSetPointDefinition</returns>
        internal static DaylightingSetPointDefinition Create(string name, Domain belridorParent)
        {
            return new DaylightingSetPointDefinition(name, belridorParent);
        }

        /// <summary>
        /// If an object with the same Id provided is in the cache then the cached value is returned,
        /// else a new Object is created and returned.
        /// </summary>
        /// <param name="reader">reader</param>
        /// <returns>DaylightingSetPointDefinition</returns>
        internal static DaylightingSetPointDefinition CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            // The id is read from the row first, so the deletion and cache checks run before the
            // rest of the row is used.
            return FetchInternal(DaylightingSetPointDefinition.GetDaylightingSetPointDefinitionIdFromReader(reader), reader);
        }

        /// <summary>
        /// Fetch
        /// </summary>
        /// <param name="id">id</param>
        /// <returns>DaylightingSetPointDefinition</returns>
        public static DaylightingSetPointDefinition Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        /// <summary>
        /// Given this Datarow, will return Id, specified in the Datarow
        /// </summary>
        /// <param name="reader">reader</param>
        /// <returns>DaylightingSetPointDefinition Object Id</returns>
        public static uint GetDaylightingSetPointDefinitionIdFromReader(IBelridorDataReader reader)
        {
            return reader.GetUInt32("DaylightingSetPointDefinitionID").Value;
        }

        /// <summary>
        /// DBFetch
        /// </summary>
        /// <param name="id">id</param>
        protected void DBFetch(uint id)
        {
            // Only the first row of the result is used.
            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_DLSetPointDefinition"))
            {
                provider.Add("@InpDLSetPointDefinitionID", id);
                IBelridorDataReader reader = provider.ExecuteReader();
                if (reader.Read())
                {
                    this.InitializeFromDatabase(reader);
                }
            }
        }

        /// <summary>
        /// InitializeFromDatabase
        /// </summary>
        /// <param name="reader">reader</param>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Events are suppressed while the fields are written directly from the row, and are
            // switched back on only after the object is marked old.
            this.SuppressEvent = true;

            this.id = DaylightingSetPointDefinition.GetDaylightingSetPointDefinitionIdFromReader(reader);
            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            this.SetWhereUsed(whereUsedId);
            this.name = reader.GetNotNullString("Name");
            this.databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
            this.sortOrder = reader.GetNotNullInt32("SortOrder");

            // The parent domain is not fetched now; a lazy reference holding ParentDomainID and
            // Domain.Fetch resolves it when it is first needed.
            this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentDomainID"), Domain.Fetch));

            this.MarkOld();
            this.SuppressEvent = false;

            // Adding the object to the cache after loading is what lets later FetchInternal calls
            // for this id return this same instance.
            Cache.GetCache().Add(this);
        }

        /// <summary>
        /// Delete all decendants
        /// </summary>
        protected override void DeleteDescendants()
        {
        }

        /// <summary>
        /// Delete an object from the Database
        /// </summary>
        protected override void DeleteInternal()
        {
            // The parent domain is flagged out of sync before the base delete runs and asked to
            // resynchronize afterwards, so the resync runs after this definition is removed. Both
            // steps are skipped when there is no parent or the parent is itself deleted.
            if (this.BelridorParent != null && !this.BelridorParent.IsDeleted)
            {
                ((Domain)this.BelridorParent).SetPointsInSync = false;
            }

            base.DeleteInternal();

            if (this.BelridorParent != null && !this.BelridorParent.IsDeleted)
            {
                ((Domain)this.BelridorParent).SyncSetPointDefinitionChanges();
            }
        }

        /// <summary>
        /// CompileProcessorsToTransferTo
        /// </summary>
        public override void CompileProcessorsToTransferTo()
        {
            // Per-processor mapping needs the domain's processor list and master processor, and is
            // used only outside RadioRa products; in every other case the definition is mapped by
            // its Id alone.
            if (this.Domain.ProcessorsToTransferToIds != null && this.Domain.MasterProcessorId != null && !GulliverConfiguration.Instance.ProductType.IsRadioRaProduct())
            {
                ObjectToProcessorMap.Add(this, this.Domain.ProcessorsToTransferToIds, this.Domain.MasterProcessorId);
            }
            else
            {
                ObjectToProcessorMap.Add(this.Id);
            }
        }

        /// <summary>
        /// This method writes the data into a binary stream
        /// </summary>
        /// <param name="writer">writer</param>
        internal override void WriteProperties(IWriter writer)
        {
            // The Id is always written. A deleted definition is written as its Id only, and the
            // remaining fields follow only for a definition that is not deleted.
            writer.Write("Id", this.Id);
            if (!this.IsDeleted)
            {
                writer.Write("WhereUsedId", this.GetWhereUsedId());
                writer.Write("ObjectType", (ushort)this.ObjectType);
                writer.Write("ParentId", this.BelridorParent.Id);
                writer.Write("ParentType", (ushort)this.BelridorParent.ObjectType);
                ushort designRevision = 1;
                // DesignRevision is always written as 1, while DatabaseRevision comes from the
                // loaded row.
                writer.Write("DesignRevision", designRevision);
                writer.Write("DatabaseRevision", this.DatabaseRevision);
                writer.Write("SortOrder", this.SortOrder);
                writer.Write("Name", this.Name);
                // The number is narrowed to a single byte, so a sort order of 3 is written as 3,
                // and only values up to 255 are written unchanged.
                writer.Write("DaylightingSetPointNumber", (byte)this.DaylightingSetPointNumber);
            }
        }

        /// <summary>
        /// Loads all objects from the database.
        /// </summary>
        /// <param name="reader">reader</param>
        /// <exception cref="BelridorInvalidArgumentException">reader cannot be null.</exception>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            // A null reader is rejected with BelridorInvalidArgumentException before any reading
            // starts.
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.ErrorReaderIsNull, "reader");
            }

            // Every row of every result set is passed through the cache-aware factory. The
            // returned objects are discarded because loading already places each one in the cache,
            // and ids that are cached or queued for deletion are not loaded again.
            do
            {
                while (reader.Read())
                {
                    DaylightingSetPointDefinition.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            }
            while (reader.NextResult());
        }
    }
}
