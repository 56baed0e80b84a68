/*
 * Links one RFI to one Area and classifies the link as project, floor or area level from the Area
 * it points at. Objects are made either through Create, which registers the new link with the
 * area, or through the fetch path. The fetch path returns null for a deleted Id, otherwise a
 * cached instance, otherwise a new one filled from a reader or from the sel_ContextRFIAssociation
 * query. Loaded instances hold their parent RFI and their Area as lazy references keyed by Id,
 * resolved only on first access. WriteProperties sends the link to the writer, and
 * SetAssociationCallback gives shared association code the area getter and setters.
 */
using System;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Represents the association linking an RFI document to a specific context (Project, Floor, or Area).
    /// </summary>
    public class ContextRFIAssociation : ProjectDomainObjectBase, IAssociationObject<ContextRFIAssociation, Area>
    {
        /// <summary>
        /// Physical backing field holding the category of the target context.
        /// </summary>
        private RFIContextType contextType;

        /// <summary>
        /// Lazy loading holder for the actual target context (Area).
        /// </summary>
        private ReferenceLazyLoad<uint, ObjectType, Area> associatedArea;

        /// <summary>
        /// Gets the category of the associated context (Project, Area, or Floor).
        /// </summary>
        public RFIContextType ContextType
        {
            get 
            { 
                // Worked out on every read and stored in contextType as it goes; it reads
                // AssociatedArea, so that area must be set.
                return contextType = GetContextType(); 
            }
        }

        /// <summary>
        /// Gets the actual Area domain object this context association points to.
        /// </summary>
        public Area AssociatedArea
        {
            get
            {
                return GetAssociatedArea();
            }
        }

        /// <summary>
        /// Gets or sets the sort order of this association item within its parent list.
        /// </summary>
        public override int SortOrder
        {
            get
            {
                return sortOrder;
            }

            internal set
            {
                // The change notification is raised only when the value differs, so setting the
                // same order again does nothing.
                if (sortOrder != value)
                {
                    sortOrder = value;
                    OnPropertyChanged("SortOrder");
                }
            }
        }

        /// <summary>
        /// Internal physical property for managing the lazy-loaded Area context reference.
        /// </summary>
        private Area LazyLoadedAssociatedArea
        {
            get
            {
                // No holder yet means no area has been given or loaded, so null is returned
                // without touching a lazy reference.
                if (associatedArea != null)
                {
                    return associatedArea.Value;
                }
                return null;
            }

            set
            {
                // The first assignment creates the holder around the given object; later ones
                // replace the value inside the existing holder.
                if (associatedArea == null)
                {
                    associatedArea = new ReferenceLazyLoad<uint, ObjectType, Area>(value);
                }
                else
                {
                    associatedArea.Value = value;
                }
            }
        }

        /// <summary>
        /// Private default constructor for database fetching.
        /// </summary>
        private ContextRFIAssociation()
        {
            // Only the object type is set; Id, name and links are filled afterwards by
            // InitializeFromDatabase.
            ObjectType = ObjectType.ContextRFIAssociation;
        }

        /// <summary>
        /// Private constructor initialized with specific names, RFI parent, and area context.
        /// </summary>
        private ContextRFIAssociation(string name, RFI belridorParent, Area area) : base(ObjectType.ContextRFIAssociation, name, belridorParent)
        {
            // The area is told about this association during construction, which is how a new link
            // becomes known on the area side.
            area.AssignItemInternal(this);
        }

        /// <summary>
        /// Factory method entry point to create a context association instance.
        /// </summary>
        internal static ContextRFIAssociation Create(string name, RFI ownerOfTheList, Area area)
        {
            return new ContextRFIAssociation(name, ownerOfTheList, area);
        }

        /// <summary>
        /// Populates a domain object or returns an in-memory cached instance from an open database reader.
        /// </summary>
        internal static ContextRFIAssociation CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            // The Id column is read as a nullable and unwrapped, so a row with a null Id cannot be
            // turned into an object.
            return FetchInternal(reader.GetUInt32("Id").Value, reader);
        }

        /// <summary>
        /// Fetches and retrieves or initializes a ContextRFIAssociation object from the database using its ID.
        /// </summary>
        internal static ContextRFIAssociation Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        /// <summary>
        /// Executes the flow to locate a memory-cached entry or orchestrate database queries to build the context mapping.
        /// </summary>
        private static ContextRFIAssociation FetchInternal(uint id, IBelridorDataReader reader)
        {
            // An Id held by the delete manager yields null, so a removed association is not
            // brought back from the cache or the database.
            if (DeleteManager.IsContained(ObjectType.ContextRFIAssociation, id))
            {
                return null;
            }

            // A cached instance is returned as is, without rereading the database or the supplied
            // reader row.
            ContextRFIAssociation objItem = (ContextRFIAssociation)Cache.GetCache().Get(ObjectType.ContextRFIAssociation, id);

            if (objItem == null)
            {
                objItem = new ContextRFIAssociation();

                // With no reader the row is queried by Id; with one, the caller's current row is
                // used, which spares a query per item when lists are loaded.
                if (reader == null)
                {
                    objItem.DBFetch(id);
                }
                else
                {
                    objItem.InitializeFromDatabase(reader);
                }
            }

            return DomainObjectBase.ValidateAndReturn(objItem);
        }

        /// <summary>
        /// Executes the stored procedure to pull data records and maps them back into the memory model structures.
        /// </summary>
        protected void DBFetch(uint id)
        {
            using (var provider = DataAccessManager.NewProjectProvider("sel_ContextRFIAssociation"))
            {
                provider.Add("@Id", new uint?(id));
                IBelridorDataReader reader = provider.ExecuteReader();
                
                // Only the first row is used; if the query returns none, the object keeps only its
                // type.
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        /// <summary>
        /// Enumerates all rows of all result sets of a reader and instantiates all context associations.
        /// </summary>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
            {
                throw new Infrastructure.ExceptionFramework.BelridorInvalidArgumentException(Infrastructure.I18N.I18NStringKey.FromApplication, new object[] { "reader" });
            }

            // The do-while reads the first result set before calling NextResult, so every set the
            // reader holds is walked; rows whose Id is already cached come back from the cache
            // instead of being reloaded.
            do
            {
                while (reader.Read())
                {
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            }
            while (reader.NextResult());
        }

        /// <summary>
        /// Serializes index links (Parent index and Area context ID) and standard fields onto the database writer.
        /// </summary>
        internal override void WriteProperties(IWriter writer)
        {
            // Id is written in every case but the other columns only for a live object, so a
            // deleted association gives the writer its Id alone.
            writer.Write("Id", this.Id);

            if (!(this.IsDeleted))
            {
                writer.Write("ParentID", this.BelridorParent.Id);
                // Needs a set AssociatedArea; the area's Id is stored as ContextID.
                writer.Write("ContextID", this.AssociatedArea.Id);
                writer.Write("Name", this.Name);

                // DesignRevision is always written as 1.
                ushort designRevision = 1;
                writer.Write("DesignRevision", designRevision);
                writer.Write("DatabaseRevision", DatabaseRevision);

                writer.Write("WhereUsedId", this.GetWhereUsedId());
            }
        }

        /// <summary>
        /// Populates properties from standard reader and resolves local nested cross-links.
        /// </summary>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Events stay off while fields are copied in, so loading raises no property changes.
            SuppressEvent = true;

            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            SetWhereUsed(whereUsedId);

            this.id = GetContextRFIIdFromReader(reader);
            this.name = reader.GetString("Name");

            // MarkOld flags the object as already stored before it goes into the cache.
            MarkOld();
            SuppressEvent = false;

            // Added to the cache before its links are bound; from here on FetchInternal returns
            // this instance for the same Id.
            Cache.GetCache().Add(this);

            // ContextID is nullable; when it is null no area holder is made and AssociatedArea
            // stays null.
            uint? areaContextId = reader.GetUInt32("ContextID");

            // Bind parent RFI reference
            this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentID"), RFI.Fetch));

            if (areaContextId != null)
            {
                // Only the Id is kept now; Area.Fetch runs the first time the area is read.
                this.associatedArea = new ReferenceLazyLoad<uint, ObjectType, Area>(areaContextId, Area.Fetch);
            }
        }

        /// <summary>
        /// This object has no descendants to delete.
        /// </summary>
        protected override void DeleteDescendants()
        {
        }

        /// <summary>
        /// Reads identifier values from columns.
        /// </summary>
        private uint GetContextRFIIdFromReader(IBelridorDataReader reader)
        {
            return reader.GetUInt32("Id").Value;
        }

        /// <summary>
        /// Accessor pulling the reference context area.
        /// </summary>
        private Area GetAssociatedArea()
        {
            return LazyLoadedAssociatedArea;
        }

        /// <summary>
        /// Wires Area change event hook callbacks to retain bidirectional consistency.
        /// </summary>
        public void SetAssociationCallback(AssociationCallbackMethods<ContextRFIAssociation, Area> callbackMethods)
        {
            // The unassign delegate is chosen now from the area currently linked, either its
            // UnassignContextRFIAssociation or the null delegate when there is none, so it does
            // not follow a later change of area.
            callbackMethods.SetCallbackMethods(
                GetAssociatedArea,
                SetAssociatedArea,
                LazyLoadedAssociatedArea == null ? callbackMethods.NullUnassignDelegate : LazyLoadedAssociatedArea.UnassignContextRFIAssociation,
                LoadAssociatedContextRFI);
        }

        /// <summary>
        /// Direct setter callback triggered during memory-graph reconciliations.
        /// </summary>
        private void LoadAssociatedContextRFI(Area area)
        {
            // Unlike SetAssociatedArea it neither raises a property change nor marks the object
            // dirty, so using it to load the link leaves the object clean.
            if (this.AssociatedArea != area)
            {
                LazyLoadedAssociatedArea = area;
            }
        }

        /// <summary>
        /// Assigns the target area context safely and raises UI updates.
        /// </summary>
        private void SetAssociatedArea(Area areaToAssociate)
        {
            // An equal area returns early, so assigning the current area raises nothing and leaves
            // the object clean.
            if (AssociatedArea != areaToAssociate)
            {
                LazyLoadedAssociatedArea = areaToAssociate;
                RaisePropertyChangeAndMarkDirty("AssociatedArea");
            }
        }

        /// <summary>
        /// Evaluates the context categories by checking area characteristics (Root Project, Floor Level, or General Area).
        /// </summary>
        private RFIContextType GetContextType()
        {
            // The checks run in order, so a root area counts as Project even if IsSheet would also
            // hold; a non-root sheet gives Floor and any other area gives Area.
            if(this.AssociatedArea.IsRoot)
            {
                return RFIContextType.Project;
            }
            else if (this.AssociatedArea.IsSheet())
            {
                return RFIContextType.Floor;
            }

            return RFIContextType.Area;
        }
    }
}
