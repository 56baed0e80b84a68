/*
 * Links a space type to one area and saves that link to the project database. An association is
 * either built by Create, which needs an area and registers itself with that area, or loaded by
 * FetchInternal. FetchInternal returns null for ids pending deletion, reuses a cached instance, or
 * else fills a new one from a supplied reader or from a sel_SpaceTypeAreaAssn query. Loading
 * caches the object and keeps the area only as an id, resolved through Area.Fetch on first read.
 * The list class loads all associations of one space type and adds new ones under the default
 * name. WriteProperties and CompileProcessorsToTransferTo both read AreaAssignedTo and need it to
 * be set.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
using System.Collections.Generic;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// SpaceTypeAreaAssociation deals with th functionality of mapping space type to multiple AreaType Zones.
    /// </summary>
    public class SpaceTypeAreaAssociation : ProjectDomainObjectBase, IAssociationObject<SpaceTypeAreaAssociation, Area>
    {
        #region private private member variables

        /// <summary>
        /// Holds either an area id to be resolved on first read through Area.Fetch, set while
        /// loading, or an area assigned directly through the private setter. It is null until one
        /// of those happens, and AreaAssignedTo then returns null.
        /// </summary>
        private ReferenceLazyLoad<uint, ObjectType, Area> areaAssignedTo;

        #endregion

        #region Private constant

        /// <summary>
        /// Loaded associations get this name because InitializeFromDatabase reads no name column.
        /// </summary>
        private const string DEFAULTNAME = "Default";

        #endregion

        #region Private constructor methods

        /// <summary>
        /// Used only by FetchInternal; DBFetch or InitializeFromDatabase fills the fields
        /// afterwards.
        /// </summary>
        private SpaceTypeAreaAssociation()
        {
            this.ObjectType = ObjectType.SpaceTypeAreaAssociation;
        }

        /// <summary>
        /// The base constructor runs first with the space type as parent, then a null area is
        /// rejected. This constructor never sets areaAssignedTo itself; the link is made through
        /// area.AssignItemInternal.
        /// </summary>
        private SpaceTypeAreaAssociation(string name, Area area, SpaceType belridorParent)
            : base(ObjectType.SpaceTypeAreaAssociation, name, belridorParent)
        {
            if (area == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.SpaceTypeAreaAssociation_BelridorPolygon_MustNotBeNull);
            }

            area.AssignItemInternal(this);
        }
        #endregion

        #region Public Properties

        public Area AreaAssignedTo
        {
            get
            {
                return this.LazyLoadedAreaAssignedTo;
            }
        }

        #endregion

        #region Private properties

        /// <summary>
        /// Reading with no reference yet gives null. The first write creates the lazy reference
        /// around the given area, and later writes replace its value.
        /// </summary>
        private Area LazyLoadedAreaAssignedTo
        {
            get
            {
                if (areaAssignedTo != null)
                {
                    return this.areaAssignedTo.Value;
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if (areaAssignedTo == null)
                {
                    areaAssignedTo = new ReferenceLazyLoad<uint, ObjectType, Area>(value);
                }
                else
                {
                    this.areaAssignedTo.Value = value;
                }
            }
        }
        #endregion

        #region Private Static Methods

        /// <summary>
        /// Order matters here: the delete check runs before the cache lookup, so an id pending
        /// deletion yields null even when a cached instance exists. On a cache miss the reader, if
        /// given, must already be on this row; with a null reader the row is queried by id. For
        /// example, Fetch(12) with 12 pending deletion returns null, while an undeleted, cached 12
        /// returns the cached object without touching the database.
        /// </summary>
        private static SpaceTypeAreaAssociation FetchInternal(uint id, IBelridorDataReader reader)
        {
            if (DeleteManager.IsContained(ObjectType.SpaceTypeAreaAssociation, id))
            {
                return null;
            }
            SpaceTypeAreaAssociation spaceTypeAreaAssociationToReturn = Cache.GetCache().Get(ObjectType.SpaceTypeAreaAssociation, id) as SpaceTypeAreaAssociation;
            if (spaceTypeAreaAssociationToReturn == null)
            {
                spaceTypeAreaAssociationToReturn = new SpaceTypeAreaAssociation();
                if (reader == null)
                {
                    spaceTypeAreaAssociationToReturn.DBFetch(id);
                }
                else
                {
                    spaceTypeAreaAssociationToReturn.InitializeFromDatabase(reader);
                }
            }
            return SpaceTypeAreaAssociation.ValidateAndReturn(spaceTypeAreaAssociationToReturn);
        }
        #endregion

        #region Internal Methods

        /// <summary>
        /// Builds an association that has never been stored; SpaceTypeAreaAssociationList.AddNew
        /// uses it.
        /// </summary>
        internal static SpaceTypeAreaAssociation Create(string name, Area area, SpaceType belridorParent)
        {
            return new SpaceTypeAreaAssociation(name, area, belridorParent);
        }

        /// <summary>
        /// Reads the id from the reader's current row and, on a cache miss, loads the association
        /// from that same row.
        /// </summary>
        internal static SpaceTypeAreaAssociation CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            return FetchInternal(GetSpaceTypeAreaAssociationIdFromReader(reader), reader);
        }
        public static SpaceTypeAreaAssociation Fetch(uint id)
        {
            return SpaceTypeAreaAssociation.FetchInternal(id, null);
        }

        public static uint GetSpaceTypeAreaAssociationIdFromReader(IBelridorDataReader reader)
        {
            return (uint)reader.GetUInt32("SpaceTypeAreaAssnID");
        }

        /// <summary>
        /// With no matching row, the object stays unfilled and is not added to the cache, since
        /// only InitializeFromDatabase adds it.
        /// </summary>
        protected void DBFetch(uint id)
        {
            using (IDBProvider databaseProvider = DataAccessManager.NewProjectProvider("sel_SpaceTypeAreaAssn"))
            {
                databaseProvider.Add("@InpSpaceTypeAreaAssnID", id);

                IBelridorDataReader reader = databaseProvider.ExecuteReader();
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        /// <summary>
        /// Copies the area's processor ids into a new list and registers this object against all of
        /// them, with the first as the main processor; with no processors only the id is
        /// registered. For example, area processors {4, 9} map this object to [4, 9] with 4 first.
        /// </summary>
        public override void CompileProcessorsToTransferTo()
        {
            //first we need to compile all of the processors that this Area is mapped to.
            List<uint> processorIds = new List<uint>();

            System.Collections.ObjectModel.ReadOnlyCollection<uint> processors = this.AreaAssignedTo.ProcessorsToTransferToIds;
            if (processors.Count != 0)
            {
                foreach (uint processorId in processors)
                {
                    processorIds.Add(processorId);
                }

                //register the map based on the first-level processors all other are child/dependent processors.
                ObjectToProcessorMap.Add(this, processorIds, processorIds[0]);
            }
            else
            {
                ObjectToProcessorMap.Add(this.Id);
            }
        }

        /// <summary>
        /// Fills every field from the current row with events suppressed, so loading raises no
        /// change notifications. The parent space type and the area are both stored as lazy
        /// references, fetched on first use. The object is cached once its own fields are set,
        /// before the area reference is attached.
        /// </summary>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            this.SuppressEvent = true;
            this.id = SpaceTypeAreaAssociation.GetSpaceTypeAreaAssociationIdFromReader(reader);
            uint parentID = reader.GetNotNullUInt32("WhereUsedId");
            this.templateID = reader.GetUInt32("TemplateID");
            this.templateUsedID = reader.GetUInt32("TemplateUsedID");
            this.templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            this.templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");
            this.SetWhereUsed(parentID);

            //The name is never stored into the database for this connection so we should set a default name.
            this.name = SpaceTypeAreaAssociation.DEFAULTNAME;

            this.databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
            this.sortOrder = reader.GetNotNullInt32("SortOrder");

            // The parent is kept as the ParentSpaceTypeID and resolved through SpaceType.Fetch
            // when first needed.
            this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentSpaceTypeID"), SpaceType.Fetch));

            this.needsTransfer = reader.GetBool("NeedsTransfer");

            this.MarkOld();
            Cache.GetCache().Add(this);

            // Only the area id is stored here; Area.Fetch runs when AreaAssignedTo is first read.
            this.areaAssignedTo = new ReferenceLazyLoad<uint, ObjectType, Area>(reader.GetNotNullUInt32("AreaAssignedToID"), Area.Fetch);
            this.MarkOld();
            this.SuppressEvent = false;
        }

        protected override void DeleteDescendants()
        {
        }

        /// <summary>
        /// Runs the base deletion, then clears the area link through SetAssociatedArea, which also
        /// raises the change and marks the object dirty. The step is skipped when no area is set.
        /// </summary>
        protected override void DeleteInternal()
        {
            base.DeleteInternal();
            if (this.LazyLoadedAreaAssignedTo != null)
            {
                this.SetAssociatedArea(null);
            }
        }

        /// <summary>
        /// Id and NeedsTransfer are always written; a deleted object writes nothing else. Template
        /// ids are recalculated from the parent just before they are written, and DesignRevision is
        /// always 1. No name is written, matching the load path that never reads one.
        /// </summary>
        internal override void WriteProperties(IWriter writer)
        {
            writer.Write("Id", this.Id);

            if (!this.IsDeleted)
            {
                writer.Write("WhereUsedId", this.GetWhereUsedId());
                this.SetTemplateIDBasedOnParent();
                writer.Write("TemplateID", this.TemplateID);
                writer.Write("TemplateUsedID", this.TemplateUsedID);
                writer.Write("TemplateReferenceID", this.TemplateReferenceID);
                writer.Write("TemplateInstanceNumber", this.TemplateInstanceNumber);

                writer.Write("ObjectType", (ushort)this.ObjectType);
                writer.Write("DesignRevision", (ushort)1);
                writer.Write("DatabaseRevision", this.DatabaseRevision);
                writer.Write("ParentID", (uint)this.BelridorParent.Id);
                writer.Write("ParentType", (ushort)this.BelridorParent.ObjectType);
                writer.Write("SortOrder", this.SortOrder);

                writer.Write("AreaAssignedToID", this.AreaAssignedTo.Id);
                
            }

            writer.Write("NeedsTransfer", this.NeedsTransfer);
        }

        /// <summary>
        /// Walks every row of every result set and caches each association not already cached; the
        /// returned objects are dropped.
        /// </summary>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            do
            {
                while (reader.Read())
                {
                    SpaceTypeAreaAssociation.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            }
            while (reader.NextResult());
        }
        #endregion

        #region IAssociationObject< SpaceTypeAreaAssociation,Area> Members

        /// <summary>
        /// Gives the association framework delegates to get, set and load the area. The unassign
        /// delegate is bound to the area set at this moment, or to the framework's null delegate
        /// when no area is set.
        /// </summary>
        void IAssociationObject<SpaceTypeAreaAssociation, Area>.SetAssociationCallback(AssociationCallbackMethods<SpaceTypeAreaAssociation, Area> callbackMethods)
        {
            callbackMethods.SetCallbackMethods(this.GetAssociatedArea,
                                               this.SetAssociatedArea,
                                               (this.LazyLoadedAreaAssignedTo != null) ? new AssociationBase<SpaceTypeAreaAssociation, Area>.UnassignObjectMethod(this.LazyLoadedAreaAssignedTo.UnassignItemInternal) : callbackMethods.NullUnassignDelegate,
                                               new AssociationBase<SpaceTypeAreaAssociation, Area>.LoadAssignedObjectMethod(this.LoadAssociatedArea)
            );
        }
        #endregion

        #region IAssociationObject<SpaceTypeAreaAssociation,Area> Members


        public Area GetAssociatedArea()
        {
            return this.AreaAssignedTo;
        }

        /// <summary>
        /// Compares by reference. Only a different area is stored, and only then is the change
        /// raised and the object marked dirty.
        /// </summary>
        public void SetAssociatedArea(Area area)
        {
            if (this.LazyLoadedAreaAssignedTo != area)
            {
                this.LazyLoadedAreaAssignedTo = area;
                this.RaisePropertyChangeAndMarkDirty("AreaAssignedTo");
            }
        }

        /// <summary>
        /// Works like SetAssociatedArea but raises no change and leaves the dirty state alone; it
        /// is the load delegate handed to the framework.
        /// </summary>
        void LoadAssociatedArea(Area area)
        {
            if (this.LazyLoadedAreaAssignedTo != area)
            {
                this.LazyLoadedAreaAssignedTo = area;
            }
        }
        #endregion

    }

    /// <summary>
    /// Holds the associations owned by one space type.
    /// </summary>
    internal class SpaceTypeAreaAssociationList : DomainObjectListBase<SpaceTypeAreaAssociation, SpaceType>
    {
        #region Private constant

        private const string DEFAULTNAME = "Default";

        #endregion

        public SpaceTypeAreaAssociationList(SpaceType parent, string listName)
            : base(parent, listName)
        {
            this.DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Map_DefaultSpaceTypeAreaAssociation);
        }

        public override void Fetch()
        {
            uint ownerTypeId = this.OwnerOfTheList.Id;
            this.FetchSpaceTypeAreaAssociationList(ownerTypeId);
        }

        /// <summary>
        /// A space type that is still new has nothing stored, so no query is made. List-change
        /// events on the owner stay suppressed while the loaded rows are added.
        /// </summary>
        private void FetchSpaceTypeAreaAssociationList(uint parentSpaceTypeId)
        {
            if (!this.OwnerOfTheList.IsNew)
            {
                using (IDBProvider databaseProvider = DataAccessManager.NewProjectProvider("sel_AssociationsForSpcTypId"))
                {
                    databaseProvider.Add("@SpaceTypeID", parentSpaceTypeId);

                    IBelridorDataReader reader = databaseProvider.ExecuteReader();

                    //Set this flag just in case the RuleInterface is trying to inform the system 
                    // that object needs to be added to the cache.
                    this.OwnerOfTheList.SuppressListChangedEvent = true;

                    while (reader.Read())
                    {
                        SpaceTypeAreaAssociation spaceTypeAreaAssoHolder = SpaceTypeAreaAssociation.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        //We call base since we know the item is not in the list and we do not need to check again.
                        base.Add(spaceTypeAreaAssoHolder);
                    }

                    //Turn the Supress flag so that the list can be monitored again.
                    this.OwnerOfTheList.SuppressListChangedEvent = false;
                }
            }
        }

        /// <summary>
        /// The association is created with the fixed default name. Its constructor has already
        /// registered it with the area before it is added to this list.
        /// </summary>
        public SpaceTypeAreaAssociation AddNew(Area area)
        {
            SpaceTypeAreaAssociation spaceTypeAreaAssoHolderToReturn = SpaceTypeAreaAssociation.Create(SpaceTypeAreaAssociationList.DEFAULTNAME, area, this.OwnerOfTheList);
            this.Add(spaceTypeAreaAssoHolderToReturn);
            return spaceTypeAreaAssoHolderToReturn;
        }
    }
}
