/*
 * Holds one light layer of a content template: its layer type, a percent intensity, and optional
 * colour, warm-dim and natural-show settings. Instances are loaded and cached the same way as
 * content templates, with the parent template resolved lazily by ParentId. Colour is kept either
 * as a CCT value or as a CIE x/y pair. SetCCT and SetCIE both route through SetColor, which
 * assigns all three fields and then raises change notifications for whatever changed. Layers are
 * deleted only through their template, and deleting one first makes sure the template's layer list
 * is loaded.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using Belridor.Gulliver.Infrastructure.CachingFramework;
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.ExceptionFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
    using Belridor.PCDesigner.DatabaseAccessServices;

    /// <summary>
    /// Represents one lighting layer in a designer content template.
    /// </summary>
    public class ContentTemplateLayer : ProjectDomainObjectBase
    {
        /// <summary>
        /// Fixed at creation; there is no setter. ContentTemplateLayerList.AddNew allows one layer
        /// per type.
        /// </summary>
        private ZoneLayerType lightingLayer;
        private int intensity;
        /// <summary>
        /// SetCCT and SetCIE keep cct and the x/y pair exclusive; values loaded from the database
        /// are taken as stored.
        /// </summary>
        private int? cct;
        private uint? warmDim;
        /// <summary>
        /// x and y are set together: SetCIE rejects one without the other.
        /// </summary>
        private int? x;
        private int? y;
        private uint? naturalShow;

        /// <summary>
        /// Initializes a new instance of the ContentTemplateLayer class.
        /// </summary>
        private ContentTemplateLayer()
        {
            // Used only by FetchInternal, which fills the fields from a reader or DBFetch.
            this.ObjectType = ObjectType.ContentTemplateLayer;
        }

        /// <summary>
        /// Initializes a new instance of the ContentTemplateLayer class with the provided content.
        /// </summary>
        /// <param name="name">Name of the content layer.</param>
        /// <param name="lightingLayer">Lighting layer type.</param>
        /// <param name="intensity">Percent intensity for the layer.</param>
        /// <param name="belridorParent">Parent content template for this layer.</param>
        private ContentTemplateLayer(
            string name,
            ZoneLayerType lightingLayer,
            int intensity,
            ContentTemplate belridorParent)
            : base(ObjectType.ContentTemplateLayer, name, belridorParent)
        {
            this.lightingLayer = lightingLayer;
            // On a new layer, the colour, warm-dim and natural-show fields start as null.
            this.intensity = intensity;
        }

        #region Create

        /// <summary>
        /// Create a new content template layer with properties set to those that are provided.
        /// Except for internal use, always create new content template layers via ContentTemplateLayerList.
        /// </summary>
        internal static ContentTemplateLayer Create(
            string name,
            ZoneLayerType lightingLayer,
            int intensity,
            ContentTemplate belridorParent)
        {
            // ContentTemplateLayerList.AddNew calls this after its type checks. The layer is not
            // in any list until that method adds it.
            return new ContentTemplateLayer(name, lightingLayer, intensity, belridorParent);
        }
        #endregion

        #region Static - Fetch/Retrieve

        /// <summary>
        /// Creates a ContentTemplateLayer object if one is not already in the cache, from the data provided by the reader.
        /// Or, if instance is already in cache, then it returns the cached version.
        /// </summary>
        internal static ContentTemplateLayer CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            // The Id keys the cache lookup; the same row fills a new instance if one is needed.
            return FetchInternal(reader.GetUInt32("Id").Value, reader);
        }

        /// <summary>
        /// If instance is not deleted and not in cache, create an instance of this object with values from database
        /// and adds it to the cache. If instance is deleted returns null. Else if the instance
        /// is in the cache, it returns the instance in the cache.
        /// </summary>
        internal static ContentTemplateLayer Fetch(uint id)
        {
            // A null reader makes FetchInternal query the database by id.
            return FetchInternal(id, null);
        }

        /// <summary>
        /// If instance is not deleted and not in cache, create an instance of this object with the
        /// provided values and adds it to the cache. If instance is deleted returns null. Else if the instance
        /// is in the cache, it returns the instance in the cache.
        /// </summary>
        private static ContentTemplateLayer FetchInternal(uint id, IBelridorDataReader reader)
        {
            // Deleted ids give null even when still cached; ContentTemplateLayerList.Fetch skips
            // such nulls.
            if (DeleteManager.IsContained(ObjectType.ContentTemplateLayer, id))
            {
                return null;
            }

            // A cached instance wins over the reader row, so unsaved in-memory changes survive a
            // list fetch.
            ContentTemplateLayer theComponent = (ContentTemplateLayer)Cache.GetCache().Get(ObjectType.ContentTemplateLayer, id);
            if (theComponent == null)
            {
                theComponent = new ContentTemplateLayer();
                if (reader == null)
                {
                    // If no row is found, the instance stays empty and uncached.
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
        /// Populates the content of this instance of ContentTemplateLayer from the database.
        /// </summary>
        protected void DBFetch(uint id)
        {
            using (IDBProvider dataBaseProvider =
                DataAccessManager.NewProjectProvider("sel_ContentTemplateLayer"))
            {
                dataBaseProvider.Add("@InpContentTemplateLayerId", id);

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
                // A null reader throws before anything is read or cached.
                throw new BelridorInvalidArgumentException(I18NStringKey.CmnObjectIsNull, "reader");
            }

            // Rows of every result set are read
            do
            {
                // Load all the content template layers from the database and add them to the cache.
                while (reader.Read())
                {
                    // Each row is built and cached unless its id is already cached or deleted.
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            }
            while (reader.NextResult());
        }
        #endregion

        /// <summary>
        /// Writes this instance's properties to the database via the provided database writer.
        /// This is an internal framework method.
        /// </summary>
        internal override void WriteProperties(IWriter writer)
        {
            // Deleted layers write only their Id.
            writer.Write("Id", this.Id);
            if (!this.IsDeleted)
            {
                writer.Write("Name", this.Name);
                writer.Write("ParentId", this.BelridorParent.Id);
                // The layer type is stored as a byte and read back with GetByte, so its value must
                // fit a byte to round-trip.
                writer.Write("LightingLayer", (byte)this.lightingLayer);
                writer.Write("Intensity", this.intensity);
                writer.Write("CCT", this.cct);
                writer.Write("WarmDim", this.warmDim);
                writer.Write("X", this.x);
                writer.Write("Y", this.y);
                writer.Write("NaturalShow", this.naturalShow);
            }
        }

        /// <summary>
        /// Creates an instance of this object from the values in the database with the provided reader.
        /// </summary>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Events stay suppressed until the fields are set and MarkOld has run.
            this.SuppressEvent = true;

            this.id = reader.GetUInt32("Id").Value;
            this.name = reader.GetNotNullString("Name");
            // The parent template is resolved later through ContentTemplate.Fetch, which returns
            // null if that template is deleted.
            this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(
                reader.GetNotNullUInt32("ParentId"),
                ContentTemplate.Fetch));
            // Intensity is read with GetNotNullInt32, while the colour, warm-dim and natural-show
            // columns are read as nullable values.
            this.lightingLayer = (ZoneLayerType)reader.GetByte("LightingLayer");
            this.intensity = reader.GetNotNullInt32("Intensity");
            this.cct = reader.GetInt32("CCT");
            this.warmDim = reader.GetUInt32("WarmDim");
            this.x = reader.GetInt32("X");
            this.y = reader.GetInt32("Y");
            this.naturalShow = reader.GetUInt32("NaturalShow");

            this.MarkOld();
            this.SuppressEvent = false;

            // Cached last, so no other code gets a partly set layer from the cache.
            Cache.GetCache().Add(this);
        }

        /// <summary>
        /// Content template layers have no child domain objects.
        /// </summary>
        protected override void DeleteDescendants()
        {
        }

        /// <summary>
        /// Loads the parent content template's layers, then deletes this instance.
        /// </summary>
        protected override void DeleteInternal()
        {
            ((ContentTemplate)this.BelridorParent).GetLayers();
            // The GetLayers call above reaches ChildLayers, which creates and fetches the parent's
            // list if it was still null, before the base deletion runs.
            base.DeleteInternal();
        }

        /// <summary>
        /// Content template layers cannot be deleted externally.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "Must match base class definition.")]
        public override bool CanBeDeletedExternally()
        {
            // Layers are still deleted through their template: ContentTemplate.DeleteDescendants
            // calls DeleteAll on the layer list.
            return false;
        }

        #region Compile related Methods

        /// <summary>
        /// Register for compiling the instance, by adding the instance to ObjectToProcessorMap.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists", Justification = "ContentTemplateLayers.CompileProcessorsToTransferTo() must match base class.")]
        public override void CompileProcessorsToTransferTo()
        {
            // Each layer registers its own Id, separate from its template's.
            Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.ObjectToProcessorMap.Add(this.Id);
        }

        #endregion Compile related Methods

        #region Properties

        /// <summary>
        /// Gets the layer represented by this template row.
        /// </summary>
        public ZoneLayerType ZoneLayerType
        {
            get
            {
                return this.lightingLayer;
            }
        }

        /// <summary>
        /// Gets or sets the percent intensity for this layer.
        /// </summary>
        public int IntensityLevel
        {
            get
            {
                return this.intensity;
            }

            set
            {
                // Any int is accepted; an equal value raises no change and does not mark the
                // object dirty.
                if (this.intensity != value)
                {
                    this.intensity = value;
                    this.RaisePropertyChangeAndMarkDirty(nameof(this.IntensityLevel));
                }
            }
        }

        /// <summary>
        /// Gets the CCT value for this layer. Null means the layer does not set CCT.
        /// </summary>
        public int? CCTValue
        {
            get
            {
                return this.cct;
            }
        }

        /// <summary>
        /// Gets the CIE 1931 x value for this layer. Null means the layer does not set an XY color.
        /// </summary>
        public int? CIE1931X
        {
            get
            {
                return this.x;
            }
        }

        /// <summary>
        /// Gets the CIE 1931 y value for this layer. Null means the layer does not set an XY color.
        /// </summary>
        public int? CIE1931Y
        {
            get
            {
                return this.y;
            }
        }

        /// <summary>
        /// Gets or sets the optional warm-dim curve reference for this layer.
        /// </summary>
        public uint? WarmDimCurveId
        {
            get
            {
                return this.warmDim;
            }

            set
            {
                // Comparison on uint? treats two nulls as equal, so setting null on a null field
                // does nothing.
                if (this.warmDim != value)
                {
                    this.warmDim = value;
                    this.RaisePropertyChangeAndMarkDirty(nameof(this.WarmDimCurveId));
                }
            }
        }

        /// <summary>
        /// Gets or sets the optional natural-show object reference for this layer.
        /// </summary>
        public uint? NaturalShowObjectId
        {
            get
            {
                return this.naturalShow;
            }

            set
            {
                // Same rule as WarmDimCurveId: only a different value, null included, raises a
                // change.
                if (this.naturalShow != value)
                {
                    this.naturalShow = value;
                    this.RaisePropertyChangeAndMarkDirty(nameof(this.NaturalShowObjectId));
                }
            }
        }

        /// <summary>
        /// Sets this layer to a CCT value.
        /// Setting CCT clears any XY value.
        /// </summary>
        public void SetCCT(int? newCCT)
        {
            // A value clears x and y, while null clears only CCT and keeps x and y. With x 10 and
            // y 20, SetCCT(2700) leaves cct at 2700 and both coordinates null, and raises all
            // three properties.
            this.SetColor(newCCT, newCCT.HasValue ? null : this.x, newCCT.HasValue ? null : this.y);
        }

        /// <summary>
        /// Sets this layer to an XY color.
        /// Setting XY clears any CCT value.
        /// </summary>
        public void SetCIE(int? newX, int? newY)
        {
            // Passing one coordinate without the other throws before any field changes; for
            // example, SetCIE(5, null) throws.
            if (newX.HasValue != newY.HasValue)
            {
                throw new ArgumentException("CIE x and y must both be set or both be null.");
            }

            // Setting x and y clears CCT, whereas SetCIE(null, null) clears x and y and keeps CCT.
            this.SetColor(newX.HasValue ? null : this.cct, newX, newY);
        }

        /// <summary>
        /// All three fields are assigned before anything is raised, so handlers read the new colour
        /// state. A change to either x or y raises both CIE properties.
        /// </summary>
        private void SetColor(int? newCCT, int? newX, int? newY)
        {
            // Compares against the old values before assigning. Going from CCT 2700 to 2700 while
            // x goes from 10 to null raises only the CIE properties.
            bool cctChanged = this.cct != newCCT;
            bool cieChanged = this.x != newX || this.y != newY;

            this.cct = newCCT;
            this.x = newX;
            this.y = newY;

            if (cctChanged)
            {
                this.RaisePropertyChangeAndMarkDirty(nameof(this.CCTValue));
            }

            if (cieChanged)
            {
                this.RaisePropertyChangeAndMarkDirty(nameof(this.CIE1931X));
                this.RaisePropertyChangeAndMarkDirty(nameof(this.CIE1931Y));
            }
        }

        #endregion Properties
    }
}
