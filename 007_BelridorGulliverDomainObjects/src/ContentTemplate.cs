/*
 * Holds one lighting content template and its light layers. A template is loaded either row by row
 * from a shared reader or by id from the database, and each loaded instance is registered in the
 * object cache, so later fetches return the same object. Callers create templates through Create
 * with a preset-facing ContentTemplateId, while the per-object Id comes from the database row. The
 * layer list is built and fetched lazily on first access, and every layer operation goes through
 * it. Deleting a template first finds curated records, from both the database and the cache, whose
 * ContentTemplateId matches, clears them on their presets, and then deletes its layers as
 * descendants.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using System.Collections.ObjectModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using Belridor.Gulliver.Infrastructure.CachingFramework;
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.ExceptionFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
    using Belridor.PCDesigner.DatabaseAccessServices;

    /// <summary>
    /// Represents a designer content template.
    /// </summary>
    public class ContentTemplate : ProjectDomainObjectBase
    {
        /// <summary>
        /// Preset-facing number, kept separate from the object Id. Curated records store and match
        /// on this value, and ContentTemplateList assigns it from 100 upward for templates it
        /// creates.
        /// </summary>
        private int contentTemplateId;
        /// <summary>
        /// Null until ChildLayers is first read; that getter creates the list and fetches its rows
        /// once.
        /// </summary>
        private ContentTemplateLayerList childLayers;

        /// <summary>
        /// Initializes a new instance of the ContentTemplate class.
        /// </summary>
        private ContentTemplate()
        {
            // Used only by FetchInternal, which fills the remaining state from a reader or through
            // DBFetch.
            ObjectType = ObjectType.ContentTemplate;
        }

        /// <summary>
        /// Initializes a new instance of the ContentTemplate class with the provided content.
        /// </summary>
        /// <param name="name">Name of the content template.</param>
        /// <param name="contentTemplateId">Identifier that presets use to reference this content template.</param>
        /// <param name="belridorParent">Parent project for this domain object.</param>
        private ContentTemplate(string name, int contentTemplateId, Project belridorParent)
            : base(ObjectType.ContentTemplate, name, belridorParent)
        {
            // Name and parent go to the base constructor; only the template number is kept here.
            this.contentTemplateId = contentTemplateId;
        }

        #region Create

        /// <summary>
        /// Create a new ContentTemplate content template with properties set to those that are provided.
        /// Except for internal use, always create new ContentTemplate via ContentTemplateList.
        /// </summary>
        /// <param name="name">Name of the content template.</param>
        /// <param name="contentTemplateId">Identifier that presets use to reference this content template.</param>
        /// <param name="belridorParent">Parent project for this domain object.</param>
        /// <returns>A new ContentTemplate content template.</returns>
        internal static ContentTemplate Create(string name, int contentTemplateId, Project belridorParent)
        {
            // The new object is not added to any list; ContentTemplateList.AddNew does that after
            // calling this.
            return new ContentTemplate(name, contentTemplateId, belridorParent);
        }

        #endregion Create

        #region Static - Fetch/Retrieve

        /// <summary>
        /// Creates a ContentTemplate object if one is not already in the cache, from the data provided by the reader.
        /// Or, if instance is already in cache, then it returns the cached version.
        /// </summary>
        /// <param name="reader">Reader that contains values to create instance with.</param>
        /// <returns>A newly created or cached instance of the ContentTemplate.</returns>
        internal static ContentTemplate CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            // The Id column is read only to key the cache lookup; FetchInternal reuses the same
            // reader row if the object must be built.
            return FetchInternal(reader.GetUInt32("Id").Value, reader);
        }

        /// <summary>
        /// If instance is not deleted and not in cache, create an instance of this object with values from database
        /// and adds it to the cache. If instance is deleted returns null. Else if the instance
        /// is in the cache, it returns the instance in the cache.
        /// </summary>
        /// <param name="id">The ID of the object to create.</param>
        /// <returns>A newly created or cached instance of the ContentTemplate.</returns>
        internal static ContentTemplate Fetch(uint id)
        {
            // A null reader tells FetchInternal to query the database by id instead.
            return FetchInternal(id, null);
        }

        /// <summary>
        /// If instance is not deleted and not in cache, create an instance of this object with the
        /// provided values and adds it to the cache. If instance is deleted returns null. Else if the instance
        /// is in the cache, it returns the instance in the cache.
        /// </summary>
        /// <param name="id">The ID of the object to create.</param>
        /// <param name="reader">Reader that contains values to create instance with.</param>
        /// <returns>A newly created or cached instance of the ContentTemplate.</returns>
        private static ContentTemplate FetchInternal(uint id, IBelridorDataReader reader)
        {
            // Ids reported by the delete manager give null even if an instance is still cached, so
            // callers such as list fetches skip null results.
            if (DeleteManager.IsContained(ObjectType.ContentTemplate, id))
            {
                return null;
            }

            // A cached instance is returned as it is. The reader row or the database is read only
            // when the cache has none, so in-memory changes on a cached object are not
            // overwritten.
            ContentTemplate theComponent = (ContentTemplate)Cache.GetCache().Get(ObjectType.ContentTemplate, id);
            if (theComponent == null)
            {
                theComponent = new ContentTemplate();
                if (reader == null)
                {
                    // If the query returns no row, DBFetch leaves the instance unpopulated and
                    // uncached.
                    theComponent.DBFetch(id);
                }
                else
                {
                    theComponent.InitializeFromDatabase(reader);
                }
            }

            return ValidateAndReturn(theComponent);
        }

        /// <summary>
        /// Populates the content of this instance of ContentTemplate from the database.
        /// </summary>
        /// <param name="id">The ID of the instance to populate.</param>
        protected void DBFetch(uint id)
        {
            using (IDBProvider dataBaseProvider = DataAccessManager.NewProjectProvider("sel_ContentTemplate"))
            {
                dataBaseProvider.Add("@InpContentTemplateId", id);

                // Only the first row is used; any further rows are ignored.
                IBelridorDataReader reader = dataBaseProvider.ExecuteReader();

                // We expect only a single row from this reader
                if (reader.Read())
                {
                    this.InitializeFromDatabase(reader);
                }
            }
        }

        /// <summary>
        /// For initial loading of the database. Create all the ContentTemplates objects from the reader to be put in cache.
        /// </summary>
        /// <param name="reader">Reader that contains values to create instances with.</param>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
            {
                // A null reader is rejected before any loop runs, so nothing is cached.
                throw new BelridorInvalidArgumentException(I18NStringKey.CmnObjectIsNull, "reader");
            }

            // Rows of every result set are read
            do
            {
                // Load all the content templates from the database and add them to the cache.
                while (reader.Read())
                {
                    // Rows whose ids are already cached or deleted add nothing; the others are
                    // built and cached by InitializeFromDatabase.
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
        /// <param name="writer">Writer that writes the properties to the database.</param>
        internal override void WriteProperties(IWriter writer)
        {
            // The Id is written for deleted objects too; the other columns are written only while
            // the object is not deleted.
            writer.Write("Id", this.Id);
            if (!this.IsDeleted)
            {
                writer.Write("Name", this.Name);
                // Writes the parent's Id. When loaded from the database, BelridorParent resolves
                // through the lazy reference set in InitializeFromDatabase.
                writer.Write("ParentId", this.BelridorParent.Id);
                writer.Write("ContentTemplateId", this.contentTemplateId);
            }
        }

        /// <summary>
        /// Creates an instance of this object from the values in the database with the provided reader.
        /// </summary>
        /// <param name="reader">Reader containing values from database for this instance.</param>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Events are suppressed while fields are assigned directly and re-enabled only after
            // MarkOld, so loading raises no property change events.
            this.SuppressEvent = true;

            this.id = reader.GetUInt32("Id").Value;
            this.name = reader.GetNotNullString("Name");
            // The parent is resolved later through Project.Fetch with the stored ParentId, so
            // loading a template does not load its project.
            this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(
                reader.GetNotNullUInt32("ParentId"),
                Project.Fetch));
            this.contentTemplateId = reader.GetNotNullInt32("ContentTemplateId");

            this.MarkOld();

            this.SuppressEvent = false;

            // Added to the cache only after all fields are set, so later FetchInternal calls get a
            // complete object.
            Cache.GetCache().Add(this);
        }

        /// <summary>
        /// Calls Delete() on this content template's child layers.
        /// </summary>
        protected override void DeleteDescendants()
        {
            // Reading ChildLayers fetches the layers if they were never loaded, so stored layers
            // are deleted too, not only those already in memory.
            this.ChildLayers.DeleteAll();
        }

        /// <summary>
        /// Deletes this content template while clearing preset/template references first.
        /// </summary>
        protected override void DeleteInternal()
        {
            // The constructor takes a Project and InitializeFromDatabase resolves the parent
            // through Project.Fetch, so this cast holds for instances made here.
            var project = (Project)this.BelridorParent;
            project.GetContentTemplates();

            // Runs before the base deletion; if it throws, base.DeleteInternal is not reached.
            this.ClearAppliedTemplateRecordsBeforeDeletion();

            base.DeleteInternal();
        }

        /// <summary>
        /// Clears the curated content template from every preset whose curated record references this content template.
        /// </summary>
        private void ClearAppliedTemplateRecordsBeforeDeletion()
        {
            // Collects records from two sources. The set keeps each record once, since the
            // database read returns the cached instance for ids already in the cache.
            var curatedTemplates = new System.Collections.Generic.HashSet<CuratedContentTemplate>();
            using (IDBProvider dataBaseProvider =
                DataAccessManager.NewProjectProvider("sel_CuratedContentTemplatesByContentTemplateId"))
            {
                // Queried by the template number, not by the object Id.
                dataBaseProvider.Add("@InpContentTemplateId", this.contentTemplateId);

                IBelridorDataReader reader = dataBaseProvider.ExecuteReader();
                while (reader.Read())
                {
                    // Null for deleted records, which are skipped.
                    CuratedContentTemplate curatedTemplate = CuratedContentTemplate.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                    if (curatedTemplate != null)
                    {
                        curatedTemplates.Add(curatedTemplate);
                    }
                }
            }

            // Every cached curated record is added, so records the query did not return are still
            // checked against this template.
            curatedTemplates.UnionWith(Cache.GetCache().GetAll(ObjectType.CuratedContentTemplate).Cast<CuratedContentTemplate>());

            // Matches by ContentTemplateId: deleting a template with number 101 clears each preset
            // whose non-deleted record holds 101. ToList runs the filter over all records before
            // any preset is cleared, so changes made during the loop do not alter which records
            // are visited.
            foreach (CuratedContentTemplate record in curatedTemplates
                .Where(record => !record.IsDeleted && record.ContentTemplateId == this.contentTemplateId)
                .ToList())
            {
                ((Preset)record.BelridorParent).ClearCuratedContentTemplate();
            }
        }

        #region Compile related Methods

        /// <summary>
        /// Register for compiling the instance, by adding the instance to ObjectToProcessorMap.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists", Justification = "ContentTemplates.CompileProcessorsToTransferTo() must match base class.")]
        public override void CompileProcessorsToTransferTo()
        {
            // Registers only this object's Id; each layer registers its own Id through its own
            // override.
            Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.ObjectToProcessorMap.Add(this.Id);
        }

        #endregion Compile related Methods

        #region Properties

        /// <summary>
        /// Gets the ID that preset content-template references use.
        /// </summary>
        public int ContentTemplateId
        {
            get
            {
                return this.contentTemplateId;
            }
        }

        /// <summary>
        /// Gets the ContentTemplateLayers in the collection and does a fetch if necessary.
        /// </summary>
        private ContentTemplateLayerList ChildLayers
        {
            get
            {
                if (this.childLayers == null)
                {
                    this.childLayers = new ContentTemplateLayerList(this, nameof(this.ChildLayers));
                    // Fetch runs once per instance. Later reads return the same list, including
                    // any layers added since.
                    this.childLayers.Fetch();
                }

                return this.childLayers;
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Gets the layer templates for this content template.
        /// </summary>
        /// <returns>A client-safe snapshot of the content template layers.</returns>
        public ReadOnlyCollection<ContentTemplateLayer> GetLayers()
        {
            // Forces the lazy layer fetch on first use, as every layer member here does.
            return this.ChildLayers.GetContents();
        }

        /// <summary>
        /// Gets an observable collection of this content template's layer templates.
        /// </summary>
        public BelridorObservableReadOnlyCollection<ContentTemplateLayer> ObservableLayers
        {
            get
            {
                // Served from the same lazily fetched list as GetLayers.
                return this.ChildLayers.GetObservableContents();
            }
        }

        /// <summary>
        /// Adds a new lighting layer to this content template.
        /// </summary>
        /// <param name="zoneLayerType">Layer type to add.</param>
        /// <param name="intensityLevel">Percent intensity for the new layer.</param>
        /// <returns>The newly created content template layer.</returns>
        public ContentTemplateLayer AddNewLayer(
            ZoneLayerType zoneLayerType,
            int intensityLevel)
        {
            // Layer type rules are enforced in ContentTemplateLayerList.AddNew: NotaLight, or a
            // second layer of a type already present, throws.
            return this.ChildLayers.AddNew(zoneLayerType, intensityLevel);
        }

        #endregion Methods

    }
}
