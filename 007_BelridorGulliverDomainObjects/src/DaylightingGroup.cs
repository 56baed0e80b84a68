/*
 * Keeps a daylighting group of areas in step with the project database, along with its links to
 * timeclock associations and preset assignments. A group is taken from the cache when one is
 * there. Otherwise it is built from a data reader or from its own query, and
 * InitializeFromDatabase registers it in the cache. Member areas and timeclock associations are
 * loaded on first access through AssociationLists, and the group's dirty state is kept across
 * those loads. The component number is worked out against the communications master processor
 * through DeviceLookup, then written out with the other fields by WriteProperties.
 * DaylightingGroupList loads the groups that belong to a Domain or ProcessorSystem owner and
 * creates new ones with default names.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.Interfaces;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Groups Area objects under one set of daylighting settings. Area association events for the
    /// assignable-object interfaces are handed on to an AreaBasedAssignableObject helper.
    /// </summary>
    public class DaylightingGroup : DomainObjectGroupBase<Area, DaylightingGroup>, IComponent, IAssignableObject, IAreaBasedAssignableObject
    {
        /// <summary>
        /// Stays at UInt16.MaxValue until CalculateComponentNumber runs. WriteProperties writes
        /// this field as it stands and never recomputes it.
        /// </summary>
        ushort componentNumber = UInt16.MaxValue;
        /// <summary>
        /// Null until Members is first read or InitializeFromDatabase builds it; the list loads its
        /// contents through FetchGroupMembers.
        /// </summary>
        AssociationList<Area, DaylightingGroup> members = null;
        uint communicationsMasterDeviceId;
        DomainDeviceBase communicationsMasterDevice;
        /// <summary>
        /// Built on first read of TimeclockAssignableObjectAssociations, which also queries the
        /// database when the group is not new.
        /// </summary>
        AssociationList<TimeclockAssignableObjectAssociation, ProjectDomainObjectBase> timeclockAssignableObjectAssociations = null;
        /// <summary>
        /// Created on first use by the AssignableObjectHelper property.
        /// </summary>
        AreaBasedAssignableObject assignableObjectHelper;

        #region Constructors

        /// <summary>
        /// Used only by FetchInternal before the fields are filled from a reader. The base
        /// constructor gets no arguments, so ObjectType is set here.
        /// </summary>
        private DaylightingGroup()
            : base()
        {
            ObjectType = ObjectType.DaylightingGroup;
        }

        /// <summary>
        /// Used by Create for groups that do not yet exist in the database.
        /// </summary>
        private DaylightingGroup(string name, ProjectDomainObjectBase belridorParent)
            : base(ObjectType.DaylightingGroup, name, belridorParent)
        { }
        #endregion Constructors

        #region Properties

        /// <summary>
        /// Builds the association list on first access, so a group built without
        /// InitializeFromDatabase still gets one.
        /// </summary>
        internal override AssociationList<Area, DaylightingGroup> Members
        {
            get
            {
                if (members == null)
                    CreateAssociatedAreaList();
                return members;
            }
        }

        public BelridorObservableReadOnlyCollection<Area> AssociatedMembers()
        {
            return Members.GetObservableContents();
        }

        /// <summary>
        /// On first access the list is built, and it is filled from sel_TmclkAsnbleObjAssnAsndToObj
        /// unless the group is new.
        /// </summary>
        private AssociationList<TimeclockAssignableObjectAssociation, ProjectDomainObjectBase> TimeclockAssignableObjectAssociations
        {
            get
            {
                if (timeclockAssignableObjectAssociations == null)
                {
                    FetchTimeclockAssignableObjectAssociationsForThisDaylightingGroup();
                }
                return timeclockAssignableObjectAssociations;
            }
        }
        public ReadOnlyCollection<TimeclockAssignableObjectAssociation> GetAssignedTimeclockAssignableObjectAssociations()
        {
            return TimeclockAssignableObjectAssociations.GetContents();
        }
        #endregion Properties

        #region Initialization and Factory Methods - Instance level

        /// <summary>
        /// Returns null for ids that DeleteManager holds as deleted. Otherwise it returns the
        /// cached instance, or a new one filled from the reader when one is given and from DBFetch
        /// when it is not. Every result passes through ValidateAndReturn.
        /// </summary>
        private static DaylightingGroup FetchInternal(uint id, IBelridorDataReader reader)
        {
            if (DeleteManager.IsContained(ObjectType.DaylightingGroup, id)) return null;

            DaylightingGroup obj = Cache.GetCache().Get(ObjectType.DaylightingGroup, id) as DaylightingGroup;
            if (obj == null)
            {
                obj = new DaylightingGroup();
                // Fetch passes a null reader, so a query by id is run. Bulk loads pass a reader
                // already positioned on the group's row, which avoids a second query.
                if (reader == null)
                    obj.DBFetch(id);
                else
                    obj.InitializeFromDatabase(reader);
            }

            return ValidateAndReturn<DaylightingGroup>(obj);
        }

        internal static DaylightingGroup Create(string name, ProjectDomainObjectBase belridorParent)
        {
            return new DaylightingGroup(name, belridorParent);
        }

        /// <summary>
        /// The reader must be positioned on a row that has a non-null DaylightingGroupID column.
        /// </summary>
        internal static DaylightingGroup CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            return FetchInternal(GetDaylightingGroupIdFromReader(reader), reader);
        }

        /// <summary>
        /// Clear handler of the area association list. When the affected object is already deleted
        /// it calls Delete(false); otherwise it calls the parameterless Delete.
        /// </summary>
        void OnAssociatedAreaClear(IDomainObject objectAffected)
        {
            if (objectAffected.IsDeleted)
                Delete(false);
            else
                Delete();
        }
        /// <summary>
        /// Wires the list name, the clear handler and FetchGroupMembers as the loader. Calling it
        /// again replaces any list already held.
        /// </summary>
        private void CreateAssociatedAreaList()
        {
            members = new AssociationList<Area, DaylightingGroup>(this, "AreasAssignedToDaylightingGroup",
                OnAssociatedAreaClear,
                FetchGroupMembers);
        }

        /// <summary>
        /// Loads the areas assigned to this group from sel_AreasAssignedToDLGroup, reusing cached
        /// Area instances, and routes each one into Members through LoadItemInternal. The group's
        /// dirty flag is read first and restored afterwards, so a clean group stays clean after
        /// loading.
        /// </summary>
        protected override void FetchGroupMembers()
        {
            bool wasDirty = false;

            wasDirty = IsDirty;

            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_AreasAssignedToDLGroup"))
            {
                provider.Add("@InpDaylightingGroupAssignedToID", Id);

                IBelridorDataReader reader = provider.ExecuteReader();
                while (reader.Read())
                {
                    Area area = Area.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                    // Null results from the area factory are skipped rather than loaded.
                    if (area != null)
                        LoadItemInternal(area);
                }
            }

            if (wasDirty == false)
            {
                MarkClean();
            }
        }

        public static DaylightingGroup Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        /// <summary>
        /// If GetUInt32 yields null, calling .Value on the nullable throws
        /// InvalidOperationException.
        /// </summary>
        public static uint GetDaylightingGroupIdFromReader(IBelridorDataReader reader)
        {
            return reader.GetUInt32("DaylightingGroupID").Value;
        }

        /// <summary>
        /// When the query returns no row, the object is left with its constructor defaults.
        /// </summary>
        protected void DBFetch(uint id)
        {
            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_DaylightingGroup"))
            {
                provider.Add("@InpDaylightingGroupID", id);

                IBelridorDataReader reader = provider.ExecuteReader();
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }
        /// <summary>
        /// Events are suppressed while the fields are set. MarkOld flags the object as existing in
        /// the database before it is cached. The area list is created last and empty, so members
        /// load only when first read.
        /// </summary>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            SuppressEvent = true;
            id = GetDaylightingGroupIdFromReader(reader);
            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            templateID = reader.GetUInt32("TemplateID");
            templateUsedID = reader.GetUInt32("TemplateUsedID");
            templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");
            SetWhereUsed(whereUsedId);

            name = reader.GetNotNullString("Name");
            databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
            sortOrder = reader.GetNotNullInt32("SortOrder");
            isDefaultGroup = reader.GetBool("IsDefaultGroup");

            // The parent type is stored as a byte. SetParent acts only on Domain and
            // ProcessorSystem.
            ObjectType parentType = (ObjectType)reader.GetByte("ParentType");
            SetParent(parentType, reader.GetUInt32("ParentID"));
            MarkOld();
            SuppressEvent = false;
            Cache.GetCache().Add(this);

            CreateAssociatedAreaList();
        }

        protected override void DeleteDescendants()
        {

        }

        /// <summary>
        /// Deletes every timeclock association and runs the preset-assignment query before the base
        /// deletion.
        /// </summary>
        protected override void DeleteInternal()
        {
            DeleteAllTimeClockAssignableObjectAssociation();
            LoadAllPresetAssignments();
            base.DeleteInternal();
        }

        /// <summary>
        /// Collects the union of the member areas' processor ids, keeping first-seen order. For
        /// example, areas with [3,5] and [5,7] give [3,5,7], and 3 is passed as the leading
        /// processor.
        /// </summary>
        public override void CompileProcessorsToTransferTo()
        {
            ReadOnlyCollection<Area> areas = Members.GetContents();
            Collection<uint> newList = new Collection<uint>();

            foreach (Area area in areas)
            {
                foreach (uint processorId in area.ProcessorsToTransferToIds)
                {
                    if (!newList.Contains(processorId))
                        newList.Add(processorId);
                }
            }

            // With no processors, or when the configured product type passes the check, only the
            // group's Id is registered.
            if (newList.Count > 0 && !GulliverConfiguration.Instance.ProductType.IsRadioRaProduct())
                ObjectToProcessorMap.Add(this, newList, newList[0]);
            else
                ObjectToProcessorMap.Add(Id);
        }

        /// <summary>
        /// Assignment goes through AssignItemCommand instead of editing Members directly.
        /// </summary>
        public void AssignArea(Area area)
        {
            AssignItemCommand command = new AssignItemCommand(this, area);
            command.Execute();
        }

        /// <summary>
        /// Copies DaylightingAlwaysEnabled and DaylightingToOff from the first member other than
        /// the given area. For example, with member A set to always enabled, a newly added B
        /// becomes always enabled. If the area is the only member, nothing changes.
        /// </summary>
        private void UpdateAreaDaylightingProperties(Area area)
        {
            var list = members.GetContents();
            if (list != null & list.Count > 0)
            {
                foreach (var mem in list)
                {
                    if (mem.Id != area.Id)
                    {
                        area.DaylightingAlwaysEnabled = mem.DaylightingAlwaysEnabled;
                        area.DaylightingToOff = mem.DaylightingToOff;
                        break;
                    }
                }
            }

        }
        /// <summary>
        /// Unassignment goes through UnassignItemCommand, mirroring AssignArea.
        /// </summary>
        public void UnassignArea(Area area)
        {
            UnassignItemCommand command = new UnassignItemCommand(this, area);
            command.Execute();
        }
        /// <summary>
        /// Builds the timeclock association list and fills it from the database only for groups
        /// that are not new. SuppressEvent is set back to its earlier value instead of false, so a
        /// suppression already in force by the caller survives.
        /// </summary>
        private void FetchTimeclockAssignableObjectAssociationsForThisDaylightingGroup()
        {
            bool wasDirty = false;
            bool suppress = SuppressEvent;
            SuppressEvent = true;
            wasDirty = IsDirty;

            timeclockAssignableObjectAssociations = new AssociationList<TimeclockAssignableObjectAssociation, ProjectDomainObjectBase>(this,
                "TimeclockAssignableObjectAssociations");

            if (IsNew == false)
            {
                using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_TmclkAsnbleObjAssnAsndToObj"))
                {
                    provider.Add("@InpAssignableObjectAssignedToID", Id);

                    IBelridorDataReader reader = provider.ExecuteReader();
                    while (reader.Read())
                    {
                        TimeclockAssignableObjectAssociation timeclockAssignableObjectAssociation = TimeclockAssignableObjectAssociation.CreateNewIfNotInCacheElseReturnCachedVersion(reader);

                        // The association's own dirty flag is saved so that adding it to the list
                        // leaves it clean unless it was already dirty. MarkOld keeps it treated as
                        // stored.
                        bool isDirty = timeclockAssignableObjectAssociation.IsDirty;
                        AssignItemInternal(timeclockAssignableObjectAssociation);
                        if (isDirty == false)
                        {
                            timeclockAssignableObjectAssociation.MarkClean();
                        }
                        timeclockAssignableObjectAssociation.MarkOld();
                    }
                }
            }

            // Restores the group's clean state if loading the associations was its only change.
            if (wasDirty == false)
            {
                MarkClean();
            }
            SuppressEvent = suppress;
        }

        /// <summary>
        /// Sends areas and timeclock associations to their own lists. Any other object type throws
        /// BelridorInvalidArgumentException.
        /// </summary>
        internal void LoadItemInternal(ProjectDomainObjectBase child)
        {
            switch (child.ObjectType)
            {
                case ObjectType.Area:
                    Members.LoadItem((Area)child);
                    break;
                case ObjectType.TimeclockAssignableObjectAssociation:
                    TimeclockAssignableObjectAssociations.LoadItem((TimeclockAssignableObjectAssociation)child);
                    break;
                default:
                    throw new BelridorInvalidArgumentException(BelridorI18NStringKeys.Messages.InvalidItemTypeTryingToBeLoaded, typeof(DaylightingGroup).ToString());
            }
        }

        /// <summary>
        /// Returns an empty list for new groups. Otherwise each row's PresetAssignmentID is fetched
        /// as a PresetAssignment, matched on both the group's Id and its ObjectType.
        /// </summary>
        internal List<PresetAssignment> LoadAllPresetAssignments()
        {
            List<PresetAssignment> presetAssignmentList = new List<PresetAssignment>();
            if (IsNew == false)

            {
                using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_PresetAssignmentsForObject"))
                {
                    provider.Add("@InpAssignableObjectID", Id);
                    provider.Add("@InpAssignableObjectType", (byte)ObjectType);

                    IBelridorDataReader reader = provider.ExecuteReader();
                    while (reader.Read())
                    {
                        presetAssignmentList.Add(PresetAssignment.Fetch(reader.GetNotNullUInt32("PresetAssignmentID")));
                    }
                }
            }

            return presetAssignmentList;

        }

        /// <summary>
        /// True as soon as one member has a design type other than NoDaylighting or
        /// OutdoorNoControl. An empty group gives false.
        /// </summary>
        private bool IsDaylightingEnabledForAtleastOneArea()
        {
            foreach (Area area in GetMembers())
            {
                if (area.DaylightingDesignType != DaylightingDesignType.NoDaylighting && area.DaylightingDesignType != DaylightingDesignType.OutdoorNoControl)
                {
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// Runs the group's preset-assignment query first, then scans every cached PresetAssignment
        /// and deletes those whose AssignableObject equals this group.
        /// </summary>
        internal void DeleteAllPresetAssignments()
        {
            LoadAllPresetAssignments();
            foreach (PresetAssignment presetAssignment in Cache.GetCache().GetAll(ObjectType.PresetAssignment))
            {
                if (presetAssignment.AssignableObject != null && presetAssignment.AssignableObject.Equals(this))
                {
                    presetAssignment.Delete();
                }
            }
        }

        /// <summary>
        /// Enumerates a copy, so deletions that change the association list do not disturb the
        /// loop.
        /// </summary>
        internal void DeleteAllTimeClockAssignableObjectAssociation()
        {
            List<TimeclockAssignableObjectAssociation> timeClockAssignableObjectAssociationCopy = new List<TimeclockAssignableObjectAssociation>();
            timeClockAssignableObjectAssociationCopy.AddRange(TimeclockAssignableObjectAssociations.GetContents());
            foreach (TimeclockAssignableObjectAssociation timeClockAssignableObjectAssociation in timeClockAssignableObjectAssociationCopy)
            {
                timeClockAssignableObjectAssociation.Delete();
            }
        }

        /// <summary>
        /// Preset and timeclock programming is removed only when no member area still has
        /// daylighting.
        /// </summary>
        internal void DeleteAllProgrammingIfNoDaylighting()
        {
            if (IsDaylightingEnabledForAtleastOneArea() == false)
            {
                DeleteAllPresetAssignments();
                DeleteAllTimeClockAssignableObjectAssociation();
            }
        }

        /// <summary>
        /// Id is always written. The remaining fields are written only for groups that are not
        /// deleted.
        /// </summary>
        internal override void WriteProperties(IWriter writer)
        {
            writer.Write("Id", Id);
            if (IsDeleted == false)
            {
                writer.Write("WhereUsedId", GetWhereUsedId());

                // Refreshes the template ids from the first associated area before they are
                // written; with no areas they keep their current values.
                SetTemplateIDBasedOnParent();
                writer.Write("TemplateID", TemplateID);
                writer.Write("TemplateUsedID", TemplateUsedID);
                writer.Write("TemplateReferenceID", TemplateReferenceID);
                writer.Write("TemplateInstanceNumber", TemplateInstanceNumber);

                writer.Write("ObjectType", (ushort)ObjectType);

                writer.Write("ParentId", BelridorParent.Id);
                writer.Write("ParentType", (ushort)BelridorParent.ObjectType);

                writer.Write("IsDefaultGroup", IsDefaultGroup);

                // DesignRevision is always written as 1, and IntegrationID below as 0.
                ushort designRevision = 1;
                writer.Write("DesignRevision", designRevision);
                writer.Write("DatabaseRevision", DatabaseRevision);
                writer.Write("SortOrder", SortOrder);

                writer.Write("IntegrationID", 0u);

                // Writes the value from the last CalculateComponentNumber call, or UInt16.MaxValue
                // if it has never run.
                writer.Write("ComponentNumberInCommunicationsMaster", componentNumber);

                // Checks the cached field instead of the CommunicationsMasterDevice property, so
                // writing never fetches a processor.
                if (communicationsMasterDevice != null)
                {
                    writer.Write("CommunicationsMasterDeviceID", communicationsMasterDeviceId);
                }
                else
                {
                    writer.Write("CommunicationsMasterDeviceID", (int?)null);
                }

                writer.Write("Name", Name);
                writer.Write("IsDefaultGroup_1", IsDefaultGroup);
            }
        }

        /// <summary>
        /// Throws on a null reader. Each row is built or taken from the cache, and nothing is
        /// returned; new groups are added to the cache during initialization.
        /// </summary>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
                throw new BelridorInvalidArgumentException(BelridorI18NStringKeys.Messages.ReaderNotSuppliedForSpecifiedMethod, "reader");

            while (reader.Read())
            {
                DaylightingGroup.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
            }
        }

        /// <summary>
        /// Uses the first associated area as the template parent, or null when the group has no
        /// areas.
        /// </summary>
        protected override void MarkTemplateObjectDirty()
        {
            var areas = GetAssociatedAreas();
            Area parent = areas.Count == 0 ? null : areas[0];
            MarkTemplateObjectDirty(parent);
        }

        /// <summary>
        /// Leaves the template ids unchanged when there is no associated area.
        /// </summary>
        internal override void SetTemplateIDBasedOnParent()
        {
            var areas = GetAssociatedAreas();
            Area parent = areas.Count == 0 ? null : areas[0];

            if (parent == null)
                return;

            SetTemplateIDBasedOnObject(parent);
        }

        /// <summary>
        /// Fetches the processor again when MasterProcessorId is set and differs from the stored
        /// id. Otherwise it returns the cached field, which may be null.
        /// </summary>
        public DomainDeviceBase CommunicationsMasterDevice
        {
            get
            {

                if (MasterProcessorId != null && communicationsMasterDeviceId != MasterProcessorId)
                {
                    communicationsMasterDevice = Processor.FetchProcessor(MasterProcessorId.Value);
                    communicationsMasterDeviceId = MasterProcessorId.Value;
                }
                return communicationsMasterDevice;
            }
        }
        /// <summary>
        /// Timeclock associations go to their own list and everything else to the base class. An
        /// assigned area then takes its daylighting flags from the existing members.
        /// </summary>
        internal override void AssignItemInternal(ProjectDomainObjectBase child)
        {
            if (child.ObjectType == ObjectType.TimeclockAssignableObjectAssociation)
            {
                TimeclockAssignableObjectAssociations.AddItem((TimeclockAssignableObjectAssociation)child);
            }
            else
            {
                base.AssignItemInternal(child);
            }

            // Update Area's Daylighting properties
            // to sync with daylighting group
            if (child is Area)
                UpdateAreaDaylightingProperties((Area)child);

        }
        /// <summary>
        /// Mirrors AssignItemInternal, but no area properties are changed on unassignment.
        /// </summary>
        internal override void UnassignItemInternal(ProjectDomainObjectBase child)
        {
            if (child.ObjectType == ObjectType.TimeclockAssignableObjectAssociation)
            {
                TimeclockAssignableObjectAssociations.RemoveItem((TimeclockAssignableObjectAssociation)child);
            }
            else
            {
                base.UnassignItemInternal(child);
            }
        }

        /// <summary>
        /// Calculates the component number of the Device control.
        /// </summary>
        /// <returns>Component number</returns>
        public ushort CalculateComponentNumber()
        {
            // Reuses the number DeviceLookup already holds for this group on the master processor.
            // If there is none, it allocates the next free number and registers it, with the
            // processor system's id when the processor has one.
            ushort? compNum = null;

            Processor processor = CommunicationsMasterDevice as Processor;
            if (processor != null)
            {
                compNum = DeviceLookup.GetComponentNumber(Id, processor.Id);
                if (compNum == null)
                {
                    compNum = DeviceLookup.GetNextComponentNumber(processor.Id);
                    if (processor.ProcessorSystemAssignedTo != null)
                    {
                        DeviceLookup.Add(Id, ObjectType, processor.Id, compNum.Value, processor.ProcessorSystemAssignedTo.Id);
                    }
                    else
                        DeviceLookup.Add(Id, ObjectType, processor.Id, compNum.Value);
                }
            }

            // Without a processor master, or with no number found, 4095 is used.
            if (compNum == null)
            {
                compNum = 4095;
            }

            // Stored so that WriteProperties writes the same value.
            componentNumber = compNum.Value;

            return componentNumber;
        }

        /// <summary>
        /// Deleted groups get 0 without any lookup, so no number is allocated for them.
        /// </summary>
        public ushort CalculateComponentNumberInCommunicationsMaster()
        {
            ushort compNum;

            if (IsDeleted)
            {
                compNum = 0;
            }
            else
            {
                compNum = CalculateComponentNumber();
            }

            return compNum;
        }

        #endregion

        #region Commands

        /// <summary>
        /// Fixed control type used for every default parameter lookup below.
        /// </summary>
        public Infrastructure.DomainObjectFramework.ControlType ControlType
        {
            get { return ControlType.DaylightingGroup; }
        }

        public ReadOnlyCollection<ParameterValueDisplayObject> GetListOfDisplayParameterValues()
        {
            // Uses the default command group for this control type, then defers to the overload
            // that takes a group.
            AssignmentCommandGroup assignmentCommandGroup = DefaultAssignableObjectValues.Instance.GetDefaultControlToCommandGroupType(ControlType);
            return GetListOfDisplayParameterValues(assignmentCommandGroup);
        }

        public ReadOnlyCollection<ParameterValueDisplayObject> GetListOfDisplayParameterValues(AssignmentCommandGroup assignmentCommandGroup)
        {
            return ControlTypeCommandTypeParameterTypeReference.GetDefaultListOfParameters(ControlType, assignmentCommandGroup).AsReadOnly();
        }

        public ReadOnlyCollection<ParameterValueDisplayObject> GetListOfDisplayParameterValues(AssignmentCommandType assignmentCommandType)
        {
            return ControlTypeCommandTypeParameterTypeReference.GetDefaultListOfParameters(ControlType, assignmentCommandType).AsReadOnly();
        }
        #endregion Commands

        #region Preset Assignment Methods

        public void AddPresetAssignmentToAssociationList(PresetAssignment presetAssignment)
        {

        }

        public void RemovePresetAssignmentToAssociationList(PresetAssignment presetAssignment)
        {

        }

        /// <summary>
        /// Always throws BelridorException with MethodNotApplicableForTheObject.
        /// </summary>
        public List<PresetAssignment> GetAllAssociatedPresetAssignments()
        {
            throw new BelridorException(BelridorI18NStringKeys.Messages.MethodNotApplicableForTheObject, this.GetType());
        }

        #endregion

        #region Parent reference holders
        /// <summary>
        /// Only Domain and ProcessorSystem parents are set, through lazy references resolved by
        /// their Fetch methods. Any other type leaves the parent unchanged.
        /// </summary>
        protected override void SetParent(ObjectType parentObjectType, uint? parentID)
        {
            switch (parentObjectType)
            {
                case ObjectType.Domain:
                    SetParent(new Infrastructure.ReferenceLazyLoad.ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, Domain.Fetch));
                    break;
                case ObjectType.ProcessorSystem:
                    SetParent(new Infrastructure.ReferenceLazyLoad.ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, ProcessorSystem.Fetch));
                    break;
            }
        }
        #endregion

        #region IAreaBasedAssignableObject

        /// <summary>
        /// Copies into a new list, so callers get a snapshot instead of the live observable
        /// collection.
        /// </summary>
        public ReadOnlyCollection<Area> GetAssociatedAreas()
        {
            var areas = new List<Area>();
            areas.AddRange(AssociatedMembers());
            return areas.AsReadOnly();
        }

        /// <summary>
        /// Subscriptions are forwarded to the helper, which is created on first subscribe.
        /// </summary>
        event AreaAssociated IAreaBasedAssignableObject.AreaAssociatedEvent
        {
            add
            { AssignableObjectHelper.AreaAssociatedEvent += value; }
            remove
            { AssignableObjectHelper.AreaAssociatedEvent -= value; }
        }
        event AreaUnassociated IAreaBasedAssignableObject.AreaUnAssociatedEvent
        {
            add
            { AssignableObjectHelper.AreaUnAssociatedEvent += value; }
            remove
            { AssignableObjectHelper.AreaUnAssociatedEvent -= value; }
        }

        /// <summary>
        /// Created once on first access and then reused for events and notifications.
        /// </summary>
        private AreaBasedAssignableObject AssignableObjectHelper
        {
            get
            {
                if (assignableObjectHelper == null)
                    assignableObjectHelper = new AreaBasedAssignableObject(this);

                return assignableObjectHelper;
            }
        }
        /// <summary>
        /// Notifications go straight to the helper that raises the association events.
        /// </summary>
        public void OnAreaAssociated(Area area)
        {
            AssignableObjectHelper.OnAreaAssociated(area);
        }
        public void OnAreaUnAssociated(Area area)
        {
            AssignableObjectHelper.OnAreaUnAssociated(area);
        }
        #endregion

    }

    /// <summary>
    /// Owns the daylighting groups of one Domain or ProcessorSystem.
    /// </summary>
    class DaylightingGroupList : DomainObjectListBase<DaylightingGroup, ProjectDomainObjectBase>
    {
        /// <summary>
        /// The cast to IRootAreaParent throws InvalidCastException for parents that do not
        /// implement it. The validation runs before the default item name is set.
        /// </summary>
        public DaylightingGroupList(ProjectDomainObjectBase parent, string listName)
            : base(parent, listName)
        {
            ((IRootAreaParent)parent).ValidateAsParentForCurrentProductType();
                DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(BelridorI18NStringKeys.DefaultNames.DaylightingGroupDefaultName);
        }

        /// <summary>
        /// Fetches the owner again by id for the Domain and ProcessorSystem types, then loads its
        /// groups. Other owner types keep the current owner object.
        /// </summary>
        public override void Fetch()
        {
            uint id = (uint)this.OwnerOfTheList.Id;

            switch (this.OwnerOfTheList.ObjectType)
            {
                case ObjectType.Domain:
                    this.OwnerOfTheList = Domain.Fetch(id);
                    break;
                case ObjectType.ProcessorSystem:
                    this.OwnerOfTheList = ProcessorSystem.Fetch(id);
                    break;
            }

            FetchDaylightingGroupList(id);
        }

        /// <summary>
        /// Owners not yet stored are skipped. List-changed events are suppressed during the bulk
        /// add and turned on again afterwards.
        /// </summary>
        private void FetchDaylightingGroupList(uint objectId)
        {
            if (!OwnerOfTheList.IsNew)
            {
                using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_DaylightingGroupsInObject"))
                {
                    provider.Add("@ObjectID", objectId);

                    IBelridorDataReader reader = provider.ExecuteReader();

                    OwnerOfTheList.SuppressListChangedEvent = true;

                    while (reader.Read())
                    {
                        DaylightingGroup dayLG = DaylightingGroup.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        Add(dayLG);
                    }
                    OwnerOfTheList.SuppressListChangedEvent = false;
                }
            }

        }

        /// <summary>
        /// The name comes from GetNextObjectName, and the new group is appended.
        /// </summary>
        public override DaylightingGroup AddNew()
        {
            DaylightingGroup item = DaylightingGroup.Create(this.GetNextObjectName(3), this.OwnerOfTheList);
            this.Add(item);
            return item;
        }

        /// <summary>
        /// Same as AddNew, but inserts the new group at the given index.
        /// </summary>
        public override DaylightingGroup InsertNew(int index)
        {
            DaylightingGroup item = DaylightingGroup.Create(this.GetNextObjectName(3), this.OwnerOfTheList);
            this.Insert(index, item);
            return item;
        }

        /// <summary>
        /// Uses the caller's name as given, with no generated default.
        /// </summary>
        public override DaylightingGroup AddNew(string name)
        {
            DaylightingGroup newItem = DaylightingGroup.Create(name, this.OwnerOfTheList);
            this.Add(newItem);
            return newItem;
        }

        public override DaylightingGroup InsertNew(int index, string name)
        {
            DaylightingGroup newItem = DaylightingGroup.Create(name, this.OwnerOfTheList);
            this.Insert(index, newItem);
            return newItem;
        }
    }
}
