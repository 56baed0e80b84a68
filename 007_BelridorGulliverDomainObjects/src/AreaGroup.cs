/*
 * Models a project object that groups areas through AreaGroupAreaAssociation children, each
 * holding a lazy reference to one Area; AreaGroupAreaAssociationList owns these children and loads
 * them from the project database the first time the group's list is read. Both object types load
 * the same way: Fetch returns null for Ids the DeleteManager holds, then tries the cache, and
 * otherwise reads a row from a given reader or a stored procedure; InitializeFromDatabase sets the
 * fields with events suppressed, calls MarkOld and adds the object to the cache. WriteProperties
 * emits the export columns, and a deleted object writes only its Id. Public assignment runs
 * through a command that ends in the list's AddNew, and the list's clear callback can delete a
 * ParentArea group.
 */
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects
{
    public class AreaGroup : ProjectDomainObjectBase
    {
        #region Properties

        /// <summary>
        /// These names are SetProperty keys, the switch labels in SetPropertyInternal, and the
        /// column names for both export and database reads, so renaming one changes all three.
        /// </summary>
        private const string SortOrderProperty = "SortOrder";
        private const string GroupTypeProperty = "GroupType";
        private const string IsActiveProperty = "IsActive";

        /// <summary>
        /// These defaults apply to objects made by the parameterless fetch constructor until
        /// InitializeFromDatabase overwrites them; the named constructor makes groups active.
        /// </summary>
        private AreaGroupType groupType = AreaGroupType.ParentArea;
        private bool isActive = false;
        private AreaGroupAreaAssociationList childAreaGroupAreaAssociations;

        public AreaGroupType GroupType
        {
            get { return groupType; }
            set { SetProperty(GroupTypeProperty, value); }
        }

        public bool IsActive
        {
            get { return isActive; }
            set
            {
                SetProperty(IsActiveProperty, value);
            }
        }

        /// <summary>
        /// Built and fetched on the first read only, with OnAreaGroupAreaAssociationListClear as
        /// the clear callback; later reads return the same list, and a new group's list starts
        /// empty because Fetch skips the database for IsNew owners.
        /// </summary>
        public AreaGroupAreaAssociationList ChildAreaGroupAreaAssociations
        {
            get
            {
                if (childAreaGroupAreaAssociations == null)
                {
                    childAreaGroupAreaAssociations = new AreaGroupAreaAssociationList(this, "ChildAreaGroupAreaAssociations",
                        OnAreaGroupAreaAssociationListClear);
                    childAreaGroupAreaAssociations.Fetch();
                }

                return childAreaGroupAreaAssociations;
            }
        }

        public override GraphicalSheet DefaultParentFloor
        {
            get 
            {
                //Return the default Parent Floor for AreaGroup based on associated Areas
                //If one of the associated area belongs to Indoor -> Default Parent floor returns indoor floor
                //If one of the associated area belongs to Outdoor -> Default Parent Floor returns Outdoor Floor
                if (GroupType == AreaGroupType.ParentArea && ObservableAreaGroupAreaAssociations.Any())
                {
                    // When the associated areas lie on different floors, the first association in
                    // list order decides the result, so reordering can change the floor.
                    AreaGroupAreaAssociation firstAssociation = ObservableAreaGroupAreaAssociations.First();
                    return firstAssociation.AssociatedArea.DefaultParentFloor;
                }
                return base.DefaultParentFloor;
            }
        }
        #endregion

        #region Constructors and Factory Methods
        /// <summary>
        /// Used only by the fetch paths; InitializeFromDatabase sets every other field afterwards.
        /// </summary>
        private AreaGroup()
        {
            ObjectType = ObjectType.AreaGroup;
        }

        private AreaGroup(string name, ProjectDomainObjectBase belridorParent, AreaGroupType groupType) :
            base(ObjectType.AreaGroup, name, belridorParent)
        {
            this.groupType = groupType;
            isActive = true;
        }
        #endregion

        #region IO

        internal override void WriteProperties(IWriter writer)
        {
            // A deleted group writes only its Id, and every other column is written only for live
            // groups.
            writer.Write("Id", Id);

            if (!IsDeleted)
            {
                writer.Write("WhereUsedId", GetWhereUsedId());
                writer.Write("ObjectType", (ushort)ObjectType);
                writer.Write("Name", Name);
                // Requires a parent, because BelridorParent.Id is read here without a null check.
                writer.Write("ParentId", BelridorParent.Id);
                writer.Write("ParentType", (ushort)BelridorParent.ObjectType);
                const ushort designRevision = (ushort)1;
                writer.Write("DesignRevision", designRevision);
                writer.Write("DatabaseRevision", DatabaseRevision);
                writer.Write(SortOrderProperty, SortOrder);
                writer.Write(IsActiveProperty, IsActive);
                // GroupType is written as uint and read back with GetUInt32 in
                // InitializeFromDatabase, so the enum round-trips through the same width.
                writer.Write(GroupTypeProperty, (uint)GroupType);
            }
        }

        /// <summary>
        /// Business-rule pre-validation runs before any change, including properties handled by the
        /// base class. The method returns the previous value, and assigning an equal value returns
        /// it without raising a change or marking the object dirty.
        /// </summary>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            object oldValue = null;

            BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);

            switch (propertyName)
            {
                case SortOrderProperty:
                    oldValue = SortOrder;
                    // The comparison goes through Convert.ToInt32, so any boxed value equal to the
                    // current order counts as unchanged.
                    if (sortOrder == Convert.ToInt32(propertyValue, CultureInfo.InvariantCulture))
                        break;
                    this.sortOrder = (int)propertyValue;
                    RaisePropertyChangeAndMarkDirty(SortOrderProperty);
                    break;
                case IsActiveProperty:
                    oldValue = IsActive;
                    if ((bool)oldValue == (bool)propertyValue)
                        break;
                    this.isActive = (bool)propertyValue;
                    RaisePropertyChangeAndMarkDirty(IsActiveProperty);
                    break;
                case GroupTypeProperty:
                    oldValue = GroupType;
                    // object.Equals compares the boxed enum values by value, not by reference.
                    if (object.Equals(oldValue, propertyValue))
                        break;
                    this.groupType = (AreaGroupType)propertyValue;
                    RaisePropertyChangeAndMarkDirty(GroupTypeProperty);
                    break;
                default:
                    oldValue = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }
            return oldValue;
        }
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Most fields are written directly to skip change handling, but GroupType goes through
            // its setter and so through SetProperty; all of this happens before MarkOld and with
            // events suppressed.
            SuppressEvent = true;

            // Value throws when the AreaGroupId or ParentID column is null; only WhereUsedId and
            // Name use the not-null readers.
            id = reader.GetUInt32("AreaGroupId").Value;
            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            SetWhereUsed(whereUsedId);
            name = reader.GetNotNullString("Name");
            uint parentId = reader.GetUInt32("ParentID").Value;
            // The parent is resolved through Project.Fetch only when it is first used, so bulk
            // loading does not load parents.
            SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentId, Project.Fetch));
            sortOrder = reader.GetInt32(SortOrderProperty).Value;
            isActive = reader.GetBool(IsActiveProperty);
            GroupType = (AreaGroupType)reader.GetUInt32(GroupTypeProperty).Value;

            MarkOld();
            SuppressEvent = false;

            // Added to the cache last, so later Fetch calls for this Id return this instance
            // instead of reading the database again.
            Cache.GetCache().Add(this);
        }

        protected override void DeleteDescendants()
        {
            // OnAreaGroupAreaAssociationListClear skips its own Delete while the list reports
            // IsDeletingAll, so this cascade does not delete the group a second time.
            ChildAreaGroupAreaAssociations.DeleteAll();
        }

        public override void CompileProcessorsToTransferTo()
        {
            Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.ObjectToProcessorMap.Add(Id);
        }
        #endregion

        #region Fetch

        public static AreaGroup Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        /// <summary>
        /// Checks run in this order: an Id pending deletion gives null even when cached, a cached
        /// instance wins over the reader's row, and otherwise a new object loads from the reader or
        /// the database. If DBFetch finds no row, the new object keeps its defaults and still goes
        /// to ValidateAndReturn.
        /// </summary>
        private static AreaGroup FetchInternal(uint id, IBelridorDataReader reader)
        {
            if (DeleteManager.IsContained(ObjectType.AreaGroup, id))
            {
                return null;
            }

            var areaGroup = Cache.GetCache().Get(ObjectType.AreaGroup, id) as AreaGroup;
            if (areaGroup == null)
            {
                areaGroup = new AreaGroup();
                if (reader == null)
                {
                    areaGroup.DBFetch(id);
                }
                else
                {
                    areaGroup.InitializeFromDatabase(reader);
                }
            }

            return ValidateAndReturn(areaGroup);
        }

        internal static AreaGroup CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            // The reader must be on a row with an AreaGroupId column, and a null value there
            // throws.
            return FetchInternal(reader.GetUInt32("AreaGroupId").Value, reader);
        }

        internal static AreaGroup Create(string name, ProjectDomainObjectBase parent, AreaGroupType grouptype = AreaGroupType.ParentArea)
        {
            return new AreaGroup(name, parent, grouptype);
        }


        protected void DBFetch(uint id)
        {
            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_AreaGroup"))
            {
                provider.Add("@InpAreaGroupID", id);
                IBelridorDataReader reader = provider.ExecuteReader();
                // Only the first row of the result is used.
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
                throw new BelridorInvalidArgumentException(I18NStringKey.ErrArgMsg_1, "reader");

            // Walks every result set, not just the first one. Rows for groups that are already
            // cached are ignored, and the cached instances stay as they are.
            while (reader.Read())
            {
                CreateNewIfNotInCacheElseReturnCachedVersion(reader);
            }
            while (reader.NextResult())
            {
                while (reader.Read())
                {
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            }
        }

        /// <summary>
        /// Adds straight to the list without the command that AddNewAreaGroupAreaAssociation uses.
        /// </summary>
        internal AreaGroupAreaAssociation AddNewAreaGroupAreaAssociationInternal(Area area)
        {
            return ChildAreaGroupAreaAssociations.AddNew(area);
        }

        public AreaGroupAreaAssociation AddNewAreaGroupAreaAssociation(Area area)
        {
            // Execute returns the group, and the new association is then taken as the last item in
            // the list, so this depends on the add appending at the end.
            ICommand importCommand = new AddNewAreaGroupAreaAssociationCommand(this, area);
            AreaGroup areaGroup = (AreaGroup)importCommand.Execute();
            return areaGroup.ChildAreaGroupAreaAssociations[areaGroup.ChildAreaGroupAreaAssociations.Count - 1];
        }

        public ReadOnlyCollection<AreaGroupAreaAssociation> GetAreaGroupAreaAssociations()
        {
            // Returns a read-only snapshot, while ObservableAreaGroupAreaAssociations gives the
            // observable view of the same list.
            return ChildAreaGroupAreaAssociations.GetContents();
        }

        public BelridorObservableReadOnlyCollection<AreaGroupAreaAssociation> ObservableAreaGroupAreaAssociations 
        { 
            get
            {
                return ChildAreaGroupAreaAssociations.GetObservableContents();
            }
        }

        public ReadOnlyCollection<Area> GetAssociatedAreas()
        {
            // Keeps list order; an association without an area reference contributes a null entry.
            return GetAreaGroupAreaAssociations().Select(AGAassociation => AGAassociation.AssociatedArea).ToList().AsReadOnly();
        }
        /// <summary>
        /// Only raises a notification: DefaultParentFloor is recomputed on every read, so bindings
        /// just need telling to read it again.
        /// </summary>
        internal void UpdateDefaultParentFloor()
        {
            
            OnPropertyChanged("DefaultParentFloor");
        }
        /// <summary>
        /// Deletes the group when the list's clear callback fires, but only for ParentArea groups
        /// that CanBeDeletedExternally allows and only when the list is not inside DeleteAll; other
        /// group types survive.
        /// </summary>
        private void OnAreaGroupAreaAssociationListClear(AreaGroupAreaAssociation objectAffected)
        {
            if (GroupType == AreaGroupType.ParentArea && CanBeDeletedExternally() &&
                !((AreaGroupAreaAssociationList)objectAffected.ParentList).IsDeletingAll)
            {
                Delete();
            }
        }

        public void AssignArea(Area area)
        {
            this.AddNewAreaGroupAreaAssociation(area);
        }

        public void UnassignArea(Area area)
        {
            // SingleOrDefault throws when two associations in this group point to the same area;
            // an area with no association is a no-op.
            AreaGroupAreaAssociation agaa = this.GetAreaGroupAreaAssociations().SingleOrDefault(p => p.AssociatedArea == area);
            if (agaa != null)
            {
                agaa.Delete();
            }
        }

      
        public override string ToString()
        {
            return string.Format("AreaGroupId = {0}, IsActive = {1}, GroupType = {2}", Id, IsActive, GroupType);
        }
        #endregion
    }

    /// <summary>
    /// Links one parent AreaGroup to one Area and implements IAssociationObject, so the association
    /// framework reads, sets, loads and unassigns the area through the callbacks registered below.
    /// </summary>
    public class AreaGroupAreaAssociation : ProjectDomainObjectBase, IAssociationObject<AreaGroupAreaAssociation, Area>
    {
        #region Properties
        /// <summary>
        /// Stays null until an area is assigned or a loaded row has a non-null AssociatedAreaId.
        /// </summary>
        private ReferenceLazyLoad<uint, ObjectType, Area> associatedArea = null;

        #endregion

        #region Constructors and Factory Methods
        static AreaGroupAreaAssociation() {
            // Runs once per type and registers the unique-name rule for the Name property of every
            // association.
            BusinessRules.UniqueName.Create(typeof(AreaGroupAreaAssociation), "Name", I18NStringKey.ErrClsMsg_4);
        }
        private AreaGroupAreaAssociation(){
            ObjectType = ObjectType.AreaGroupAreaAssociation;
        }

        private AreaGroupAreaAssociation(string name, Area area, AreaGroup belridorParent) :
            base(ObjectType.AreaGroupAreaAssociation, name, belridorParent)
        {

            // A null area is rejected before anything is registered with an area.
            if (area == null)
                throw new BelridorInvalidArgumentException(I18NStringKey.ErrLayoutDoesNotHaveRoom);

            // The constructor does not set associatedArea itself; it hands this association to the
            // area through AssignItemInternal.
            area.AssignItemInternal(this);
        }

        internal static AreaGroupAreaAssociation Create(string name, Area area, AreaGroup belridorParent)
        {
            return new AreaGroupAreaAssociation(name, area, belridorParent);
        }

        internal static AreaGroupAreaAssociation CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            return FetchInternal(reader.GetUInt32("AreaGroupAreaAssociationId").Value, reader);
        }

        internal static AreaGroupAreaAssociation Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        private static AreaGroupAreaAssociation FetchInternal(uint id, IBelridorDataReader reader)
        {
            // Same lookup order as AreaGroup.FetchInternal: pending deletion first, then the
            // cache, then the reader or the database.
            if (DeleteManager.IsContained(ObjectType.AreaGroupAreaAssociation, id))
            {
                return null;
            }

            AreaGroupAreaAssociation areaGroupAreaAssociation = (AreaGroupAreaAssociation)Cache.GetCache().Get(ObjectType.AreaGroupAreaAssociation, id);
            if (areaGroupAreaAssociation == null)
            {
                areaGroupAreaAssociation = new AreaGroupAreaAssociation();
                if (reader == null)
                {
                    areaGroupAreaAssociation.DBFetch(id);
                }
                else
                {
                    areaGroupAreaAssociation.InitializeFromDatabase(reader);
                }
            }

            return ValidateAndReturn(areaGroupAreaAssociation);
        }

        protected void DBFetch(uint id)
        {
            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_AreaGroupAreaAssociation"))
            {
                provider.Add("@InpAreaGroupAreaAssociationId", id);
                IBelridorDataReader reader = provider.ExecuteReader();
                if (reader.Read())
                {
                    this.InitializeFromDatabase(reader);
                }
            }           
        }

        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
                throw new BelridorInvalidArgumentException(I18NStringKey.ErrArgMsg_1, "reader");

            while (reader.Read())
            {
                CreateNewIfNotInCacheElseReturnCachedVersion(reader);
            }
            while (reader.NextResult())
            {
                while (reader.Read())
                {
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            }
        }
        #endregion

        #region IO

        internal override void WriteProperties(IWriter writer)
        {
            writer.Write("Id", Id);

            if (!IsDeleted)
            {
                writer.Write("WhereUsedId", GetWhereUsedId());
                // Gulliver Change to loosen design export, with fixed templateID 
                {
                    // Runs on every export of a live association, before the template columns are
                    // written, so those columns reflect the parent at write time.
                    SetTemplateIDBasedOnParent();
                }
                writer.Write("TemplateID", TemplateID);
                writer.Write("TemplateUsedID", TemplateUsedID);
                writer.Write("TemplateReferenceID", TemplateReferenceID);
                writer.Write("TemplateInstanceNumber", TemplateInstanceNumber);

                writer.Write("ObjectType", (ushort)ObjectType);
                writer.Write("ParentId", BelridorParent.Id);
                writer.Write("ParentType", (ushort)BelridorParent.ObjectType);
                const ushort designRevision = (ushort)1;
                writer.Write("DesignRevision", designRevision);
                writer.Write("DatabaseRevision", DatabaseRevision);
                writer.Write("SortOrder", SortOrder);
                writer.Write("Name", Name);

                if (AssociatedArea != null)
                {
                    // Reading AssociatedArea forces the lazy reference to load the area.
                    writer.Write("AssociatedAreaId", AssociatedArea.Id);
                }
                else
                {
                    // Written as a null uint? so the column is still present when the association
                    // has no area.
                    writer.Write("AssociatedAreaId", (uint?)null);
                }
            }
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            SuppressEvent = true;

            id = reader.GetUInt32("AreaGroupAreaAssociationId").Value;
            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            
            // Gulliver Change to loosen design export, with fixed templateID 
            //Fetch the TemplateIDs also!!
            templateID = reader.GetUInt32("TemplateID");
            // The template fields use nullable reads without Value, so null columns stay null
            // instead of throwing.
            templateUsedID = reader.GetUInt32("TemplateUsedID");
            templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");

            SetWhereUsed(whereUsedId);
            // ParentId is passed as a nullable uint, and the parent group is fetched through
            // AreaGroup.Fetch only on first use.
            SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentId"), AreaGroup.Fetch));
            name = reader.GetNotNullString("Name");
            sortOrder = reader.GetNotNullInt32("SortOrder");

            MarkOld();
            SuppressEvent = false;

            // Cached before the area reference is set, with events suppressed again for that later
            // step.
            Cache.GetCache().Add(this);

            SuppressEvent = true;

            // A null AssociatedAreaId leaves associatedArea null, so AssociatedArea then returns
            // null.
            uint? assignedObjectId = reader.GetUInt32("AssociatedAreaId");
            if (assignedObjectId.HasValue)
            {
                this.associatedArea = new ReferenceLazyLoad<uint, ObjectType, Area>(assignedObjectId.Value,
                    Area.Fetch);
            }

            SuppressEvent = false;
        }

        protected override void DeleteDescendants()
        {
            // No descendents currently.
        }

        protected override void DeleteInternal()
        {
            // This is a purposeful side-effect. During actual delete operations, the list of Area assignments was
            // not updated. It caused subsequet deletes (e.g. selected objects) of AARs to Save Design in corrupt
            // states. This code prevents this from happening in the future.
            ((AreaGroup)BelridorParent).GetAreaGroupAreaAssociations();

            // The cast requires the parent to be an AreaGroup.
            base.DeleteInternal();
        }

        public override void CompileProcessorsToTransferTo()
        {
            Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.ObjectToProcessorMap.Add(Id);
        }
        #endregion

        #region Association Implementation

        #region Properties

        /// <summary>
        /// The getter forces the lazy load through Value; the private setter reuses an existing
        /// reference by assigning its Value and wraps the area in a new reference only when none
        /// exists yet.
        /// </summary>
        public Area AssociatedArea
        {
            get
            {
                if (associatedArea != null)
                {
                    return this.associatedArea.Value;
                }
                return null;
            }
            private set
            {
                if (associatedArea != null)
                {
                    associatedArea.Value = value;
                }
                else
                {
                    associatedArea = new ReferenceLazyLoad<uint, ObjectType, Area>(value);
                }
            }
        }
        #endregion

        #region Association Methods

        private Area GetAssociatedArea()
        {
            return AssociatedArea;
        }

        /// <summary>
        /// The reference comparison makes assigning the same area a no-op. Unlike
        /// LoadAssociatedArea, this path raises AssociatedArea and marks the object dirty.
        /// </summary>
        private void SetAssociatedArea(Area newArea)
        {
            if (this.AssociatedArea == newArea)
                return;

            this.AssociatedArea = newArea;
            RaisePropertyChangeAndMarkDirty("AssociatedArea");
        }

        /// <summary>
        /// Stores the area without notification or dirty marking, so loading does not register as
        /// an edit.
        /// </summary>
        private void LoadAssociatedArea(Area newArea)
        {
            if (this.AssociatedArea == newArea)
                return;

            this.AssociatedArea = newArea;
        }

        void IAssociationObject<AreaGroupAreaAssociation, Area>.SetAssociationCallback(AssociationCallbackMethods<AreaGroupAreaAssociation, Area> callbackMethods)
        {
            // The unassign delegate is chosen when the callbacks are registered: with an area, its
            // UnassignAreaGroupAreaAssociation is used, and without one, the framework's null
            // delegate is used. A later area change does not rebind it.
            callbackMethods.SetCallbackMethods(GetAssociatedArea, SetAssociatedArea,
                this.AssociatedArea == null ? 
                callbackMethods.NullUnassignDelegate :
                this.AssociatedArea.UnassignAreaGroupAreaAssociation,
                LoadAssociatedArea
             );
        }
        #endregion

        #endregion
    }

    public class AreaGroupAreaAssociationList : DomainObjectListBase<AreaGroupAreaAssociation, AreaGroup>
    {
        public AreaGroupAreaAssociationList(AreaGroup parent, string listName, OnItemsClearHandler<AreaGroupAreaAssociation> onAreaGroupAreaAssociationListClear)
            : base(parent, listName, onAreaGroupAreaAssociationListClear) 
        {
            // The base name for names generated by GetNextObjectName.
            DefaultItemBaseName = "AreaGroupAreaAssociation";
        }

        // Fetch the list from DB
        public override void Fetch()
        {
            // A list without an owner cannot be fetched, because the owner's Id is the query key.
            if (OwnerOfTheList == null)
            {
                throw new BelridorException(I18NStringKey.ErrInternalFetchingAGAAssociation);
            }

            uint parentAreaGroupId = this.OwnerOfTheList.Id;

            // Fetch the AreaGroupAreaAssociations from DB
            FetchAreaGroupAreaAssociationList(parentAreaGroupId);

        }

        private void FetchAreaGroupAreaAssociationList(uint parentAreaGroupId)
        {
            // A new owner has no stored rows, so the database is not queried.
            if (!this.OwnerOfTheList.IsNew)
            {
                using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_AreaGroupAreaAssociationInParent"))
                {
                    provider.Add("@InpParentID", parentAreaGroupId);
                    IBelridorDataReader reader = provider.ExecuteReader();
                    // List-changed events stay suppressed while fetched rows are added. Ids
                    // pending deletion come back as null and are skipped.
                    this.OwnerOfTheList.SuppressListChangedEvent = true;
                    while (reader.Read())
                    {
                        AreaGroupAreaAssociation candidateRoom = AreaGroupAreaAssociation.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        if (candidateRoom != null)
                            Add(candidateRoom);
                    }
                    this.OwnerOfTheList.SuppressListChangedEvent = false;
                }
            }
        }

        public AreaGroupAreaAssociation AddNew(Area area)
        {
            // The name comes from GetNextObjectName(3), the same call InsertNew uses. The area is
            // attached inside the association's constructor before the association is added to
            // this list.
            AreaGroupAreaAssociation areaGroupAreaAssociation =
                AreaGroupAreaAssociation.Create(GetNextObjectName(3), area, OwnerOfTheList);
            Add(areaGroupAreaAssociation);
            return areaGroupAreaAssociation;
        }

        public override AreaGroupAreaAssociation InsertNew(int index)
        {
            // Uses the same naming as AddNew, but this overload passes no area.
            return InsertNew(index, GetNextObjectName(3));
        }

    }

}
