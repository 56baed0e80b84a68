/*
 * Records that a preset applied a content template, optionally for one area, by storing the
 * template's ContentTemplateId and an area id. Records are loaded and cached like the other domain
 * objects, with the parent preset resolved lazily through Preset.Fetch. Deleting a ContentTemplate
 * reads these records from the database and the cache and clears the presets whose records match.
 * Update changes both values in memory and marks the record dirty.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using System.Diagnostics.CodeAnalysis;
    using Belridor.Gulliver.Infrastructure.CachingFramework;
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.ExceptionFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
    using Belridor.PCDesigner.DatabaseAccessServices;

    /// <summary>
    /// Represents generated content-template application metadata for a preset.
    /// </summary>
    [SuppressMessage(
        "Microsoft.Naming",
        "CA1708:IdentifiersShouldDifferByMoreThanCase",
        Justification = "Local to this codebase.")]
    public class CuratedContentTemplate : ProjectDomainObjectBase
    {
        /// <summary>
        /// Holds a template's ContentTemplateId, not its object Id.
        /// </summary>
        private int contentTemplateId;
        /// <summary>
        /// Null when the record has no area scope; it is written and read as a nullable value.
        /// </summary>
        private uint? areaId;

        /// <summary>
        /// Initializes a new instance of the CuratedContentTemplate class.
        /// </summary>
        private CuratedContentTemplate()
        {
            // Used only by FetchInternal, which fills the fields from a reader or DBFetch.
            this.ObjectType = ObjectType.CuratedContentTemplate;
        }

        /// <summary>
        /// Initializes a new instance of the CuratedContentTemplate class with the provided content.
        /// </summary>
        /// <param name="name">Name of the curated template record.</param>
        /// <param name="contentTemplateId">Content template ID applied by the preset.</param>
        /// <param name="areaId">Area scope for the application record.</param>
        /// <param name="belridorParent">Parent preset for this domain object.</param>
        private CuratedContentTemplate(string name, int contentTemplateId, uint? areaId, Preset belridorParent)
            : base(ObjectType.CuratedContentTemplate, name, belridorParent)
        {
            this.contentTemplateId = contentTemplateId;
            this.areaId = areaId;
        }

        #region Create

        /// <summary>
        /// Create a new CuratedContentTemplate with properties set to those that are provided.
        /// Except for internal use, always create new CuratedContentTemplate via CuratedContentTemplateList.
        /// </summary>
        internal static CuratedContentTemplate Create(string name, int contentTemplateId, uint? areaId, Preset belridorParent)
        {
            // CuratedContentTemplateList.AddNew calls this and adds the result to the preset's
            // list.
            return new CuratedContentTemplate(name, contentTemplateId, areaId, belridorParent);
        }

        #endregion Create

        #region Static - Fetch/Retrieve

        /// <summary>
        /// Creates a CuratedContentTemplate object if one is not already in the cache, from the data provided by the reader.
        /// Or, if instance is already in cache, then it returns the cached version.
        /// </summary>
        internal static CuratedContentTemplate CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            // The Id keys the cache lookup, and the same row fills a new instance if one is
            // needed.
            return FetchInternal(reader.GetUInt32("Id").Value, reader);
        }

        /// <summary>
        /// If instance is not deleted and not in cache, create an instance of this object with values from database
        /// and adds it to the cache. If instance is deleted returns null. Else if the instance
        /// is in the cache, it returns the instance in the cache.
        /// </summary>
        internal static CuratedContentTemplate Fetch(uint id)
        {
            // A null reader makes FetchInternal query the database by id.
            return FetchInternal(id, null);
        }

        /// <summary>
        /// If instance is not deleted and not in cache, create an instance of this object with the
        /// provided values and adds it to the cache. If instance is deleted returns null. Else if the instance
        /// is in the cache, it returns the instance in the cache.
        /// </summary>
        private static CuratedContentTemplate FetchInternal(uint id, IBelridorDataReader reader)
        {
            // Deleted records give null, which ContentTemplate deletion and list fetches skip.
            if (DeleteManager.IsContained(ObjectType.CuratedContentTemplate, id))
            {
                return null;
            }

            // A cached record is returned without re-reading the row, so in-memory changes from
            // Update are kept.
            CuratedContentTemplate theInstance = (CuratedContentTemplate)Cache.GetCache().Get(ObjectType.CuratedContentTemplate, id);
            if (theInstance == null)
            {
                theInstance = new CuratedContentTemplate();
                if (reader == null)
                {
                    // If no row matches, the instance stays empty and is not cached.
                    theInstance.DBFetch(id);
                }
                else
                {
                    theInstance.InitializeFromDatabase(reader);
                }
            }

            return ValidateAndReturn(theInstance);
        }

        /// <summary>
        /// Populates the content of this instance of CuratedContentTemplate from the database.
        /// </summary>
        protected void DBFetch(uint id)
        {
            using (IDBProvider dataBaseProvider =
                DataAccessManager.NewProjectProvider("sel_CuratedContentTemplate"))
            {
                dataBaseProvider.Add("@InpCuratedContentTemplateId", id);

                // Only the first returned row is read.
                IBelridorDataReader reader = dataBaseProvider.ExecuteReader();

                // We expect only a single row from this reader
                if (reader.Read())
                {
                    this.InitializeFromDatabase(reader);
                }
            }
        }

        /// <summary>
        /// For initial loading of the database.
        /// </summary>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.CmnObjectIsNull, nameof(reader));
            }

            // Rows of every result set are read
            do
            {
                // Load all the curated content templates from the database and add them to the cache.
                while (reader.Read())
                {
                    // Rows already cached or deleted add nothing.
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            }
            while (reader.NextResult());
        }

        #endregion Static - Fetch/Retrieve

        /// <summary>
        /// Writes this instance's properties to the database via the provided database writer.
        /// This is an internal framework method.
        /// </summary>
        internal override void WriteProperties(IWriter writer)
        {
            // Deleted records write only their Id.
            writer.Write("Id", this.Id);
            if (!this.IsDeleted)
            {
                writer.Write("Name", this.Name);
                writer.Write("ParentId", this.BelridorParent.Id);
                // Writes the values last set by the constructor, loading or Update.
                writer.Write("AreaId", this.areaId);
                writer.Write("ContentTemplateId", this.contentTemplateId);
            }
        }

        /// <summary>
        /// Creates an instance of this object from the values in the database with the provided reader.
        /// </summary>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Events stay off while fields are set and MarkOld runs.
            this.SuppressEvent = true;

            this.id = reader.GetUInt32("Id").Value;
            this.name = reader.GetNotNullString("Name");
            // The parent preset is resolved later through Preset.Fetch by ParentId.
            this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(
                reader.GetNotNullUInt32("ParentId"),
                Preset.Fetch));
            this.areaId = reader.GetUInt32("AreaId");
            this.contentTemplateId = reader.GetNotNullInt32("ContentTemplateId");

            this.MarkOld();

            this.SuppressEvent = false;

            // Cached last, after every field is set.
            Cache.GetCache().Add(this);
        }

        /// <summary>
        /// No-op since CuratedContentTemplate has no child domain objects currently.
        /// (Nothing to be deleted that is not already deleted in DeleteInternal.)
        /// </summary>
        protected override void DeleteDescendants()
        {
            // Do nothing
        }

        /// <summary>
        /// Deletes references to BelridorParent(removes this curated content template from it by calling GetChildCuratedContentTemplates),
        /// then deletes this instance and its descendants.
        /// </summary>
        protected override void DeleteInternal()
        {
            ((Preset)this.BelridorParent).GetChildCuratedContentTemplates();

            // The parent is a Preset, because the constructor takes one and loading resolves it
            // through Preset.Fetch.
            base.DeleteInternal();
        }

        #region Compile related Methods

        /// <summary>
        /// Register for compiling the instance, by adding the instance to ObjectToProcessorMap.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists", Justification = "CuratedContentTemplate.CompileProcessorsToTransferTo() must match base class.")]
        public override void CompileProcessorsToTransferTo()
        {
            // Registers this record's Id for compiling.
            Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.ObjectToProcessorMap.Add(this.Id);
        }

        #endregion Compile related Methods

        #region Properties

        /// <summary>
        /// Gets the applied content template ID.
        /// </summary>
        public int ContentTemplateId
        {
            get
            {
                return this.contentTemplateId;
            }
        }

        /// <summary>
        /// Gets the optional area scope for this application record.
        /// </summary>
        public uint? AreaId
        {
            get
            {
                return this.areaId;
            }
        }

        /// <summary>
        /// Updates the curated preset application metadata in memory.
        /// </summary>
        internal void Update(int newContentTemplateId, uint? newAreaId)
        {
            // When both fields are equal, it returns early with no event and no dirty mark; uint?
            // comparison treats two nulls as equal.
            if (this.contentTemplateId == newContentTemplateId && this.areaId == newAreaId)
            {
                return;
            }

            this.contentTemplateId = newContentTemplateId;
            this.areaId = newAreaId;
            // Only ContentTemplateId is raised, also when just the area changed: updating 101 with
            // area 5 to 101 with null still raises it and marks the record dirty.
            this.RaisePropertyChangeAndMarkDirty(nameof(this.ContentTemplateId));
        }

        #endregion Properties
    }
}
