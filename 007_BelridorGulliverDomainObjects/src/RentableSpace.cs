/*
 * Loads, caches, saves and edits a rentable space together with three child lists:
 * presence-detection groups, programming criteria and links to areas. Each child list is created
 * and fetched the first time it is accessed. Objects come from the shared cache or from a database
 * reader, and are written back through WriteProperties. Public edits go through command objects
 * whose Execute returns the space; the new child is then read as the last item of its list.
 * Presence detection counts as enabled exactly when at least one presence-detection group exists.
 * Enabling adds a default group; disabling deletes all groups and programming criteria.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo.Enums;
using Microsoft.Extensions.Logging;
using Belridor.PCDesigner.DatabaseAccessServices;
using RoomPropertyState = Belridor.Gulliver.InfoObjects.ReferenceInfo.Enums.RoomPropertyState;
using RentedSpaceState = Belridor.Gulliver.InfoObjects.ReferenceInfo.Enums.RentedSpaceState;
using GuestInitialEntryState = Belridor.Gulliver.InfoObjects.ReferenceInfo.Enums.GuestInitialEntryState;
using GuestPresenceStatus = Belridor.Gulliver.InfoObjects.ReferenceInfo.Enums.GuestPresenceStatus;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// A rentable space whose only valid parent is a ProcessorSystem, and whose only generic child
    /// type is PresenceDetectionGroup.
    /// </summary>
    [BelridorLogging]
    public class RentableSpace : AssignableObjectBase
    {
        /// <summary>
        /// Shared static logger, read from BelridorLogging on every access.
        /// </summary>
        private static ILogger<RentableSpace> Log { get => BelridorLogging<RentableSpace>.Log; }
        /// <summary>
        /// These three fields stay null until their matching Child… property first creates and
        /// fetches the list. Read them directly only where the list is known to be loaded.
        /// </summary>
        PresenceDetectionGroupList childPresenceDetectionGroups;
        RentableSpaceProgrammingCriteriaList childRentableSpaceProgrammingCriteria;
        RentableSpaceAreaAssociationList childRentableSpaceAreaAssociations;

        /// <summary>
        /// Runs once, before the type is first used. It registers the occupancy-sensor-and-door
        /// rule for EnablePresenceDetectionCommand on RentableSpace, with the message key to report
        /// when the rule fails.
        /// </summary>
        static RentableSpace()
        {
            OccSensorAndDoorRequiredForPresenceDetectionProgramming.Create(typeof(EnablePresenceDetectionCommand), typeof(RentableSpace), I18NStringKey.MustContainOccupancySensorAndDoorForEnablingPresenceDetectionProgrammingWhenIncludingAllOblaniaMotionSensorUnitsForLights);
        }

        /// <summary>
        /// Construct a RentableSpace
        /// </summary>
        RentableSpace()
        {
            // Used only by FetchInternal before InitializeFromDatabase. The base constructor is
            // bypassed, so the object type must be set here.
            this.ObjectType = ObjectType.RentableSpace;
        }
        /// <summary>
        /// Construct an RentableSpace
        /// </summary>
        public RentableSpace(string name, ProjectDomainObjectBase belridorParent)
            : base(ObjectType.RentableSpace, name, belridorParent)
        {
        }

        /// <summary>
        /// List of grouped PresenceDetectionGroup.
        /// </summary>
        public BelridorObservableReadOnlyCollection<PresenceDetectionGroup> ObservablePresenceDetectionGroups
        {
            get
            {
                // Goes through ChildPresenceDetectionGroups, so the first read also fetches the
                // groups.
                return ChildPresenceDetectionGroups.GetObservableContents();
            }
        }
        private PresenceDetectionGroupList ChildPresenceDetectionGroups
        {
            get
            {
                // Lazy creation: the list is built and fetched once, and later reads reuse the
                // same instance.
                if (this.childPresenceDetectionGroups == null)
                {
                    this.childPresenceDetectionGroups = new PresenceDetectionGroupList(this, "PresenceDetectionGroupList");
                    this.childPresenceDetectionGroups.Fetch();
                }

                return this.childPresenceDetectionGroups;
            }
        }

        private RentableSpaceProgrammingCriteriaList ChildRentableSpaceProgrammingCriteria
        {
            get
            {
                if (this.childRentableSpaceProgrammingCriteria == null)
                {
                    // Same lazy pattern as the groups. InitializeFromDatabase forces this fetch
                    // when the space is loaded.
                    this.childRentableSpaceProgrammingCriteria = new RentableSpaceProgrammingCriteriaList(this, "RSProgrammingCriteriaList");
                    this.childRentableSpaceProgrammingCriteria.Fetch();
                }

                return childRentableSpaceProgrammingCriteria;
            }
        }

        public BelridorObservableReadOnlyCollection<RentableSpaceAreaAssociation> ObservableRentableSpaceAreaAssociations
        {
            get
            {
                return ChildRentableSpaceAreaAssociations.GetObservableContents();
            }
        }

        private RentableSpaceAreaAssociationList ChildRentableSpaceAreaAssociations
        {
            get
            {
                if (this.childRentableSpaceAreaAssociations == null)
                {
                    // The list is named after the property itself, while the other two lists use
                    // fixed strings.
                    this.childRentableSpaceAreaAssociations = new RentableSpaceAreaAssociationList(this, nameof(ChildRentableSpaceAreaAssociations));
                    this.childRentableSpaceAreaAssociations.Fetch();
                }

                return this.childRentableSpaceAreaAssociations;
            }
        }

        /// <summary>
        /// Presence detection has no separate flag; it is enabled when a group exists. Reading it
        /// fetches the groups if they are not yet loaded. Enable and Disable raise a change
        /// notification for this name.
        /// </summary>
        public bool IsPresenceDetectionEnabled => ChildPresenceDetectionGroups.Any();

        public BelridorObservableReadOnlyCollection<RentableSpaceProgrammingCriteria> ObservableRentableSpaceProgrammingCriterias
        {
            get
            {
                return ChildRentableSpaceProgrammingCriteria.GetObservableContents();
            }
        }

        /// <summary>
        /// Gets the control type of this instance.
        /// </summary>
        public override ControlType ControlType
        {
            get
            {
                return ControlType.RentableSpace;
            }
        }

        /// <summary>
        /// Create an rentable space
        /// </summary>
        internal static RentableSpace Create(string name, ProjectDomainObjectBase belridorParent)
        {
            // Makes a new, unsaved space through the public constructor; nothing is read from the
            // cache or database.
            return new RentableSpace(name, belridorParent);
        }
        /// <summary>
        /// Fetches the Rentable Space with the given id
        /// </summary>
        /// <returns>The Rentable Space</returns>
        public static RentableSpace Fetch(uint id)
        {
            // Returns null when the id is pending deletion. Otherwise it returns the cached object
            // or loads one from the database.
            return FetchInternal(id);
        }

        internal static RentableSpace CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            // The reader must already be on a row; the id is read from its RentableSpaceID column.
            return FetchInternal(GetObjectIdFromReader(reader), reader);
        }

        private static uint GetObjectIdFromReader(IBelridorDataReader reader)
        {
            return reader.GetUInt32("RentableSpaceID").Value;
        }

        /// <summary>
        /// Resolution order: pending deletion returns null, then the cache, then a new object. The
        /// new object is filled from the given reader row, or from a fresh sel_RentableSpace query
        /// by id. If that query returns no row, the new object stays uninitialized and uncached,
        /// and is still passed to ValidateAndReturn.
        /// </summary>
        private static RentableSpace FetchInternal(uint id, IBelridorDataReader reader = null)
        {
            // Checked before the cache, so a deleted object is not returned even while it is still
            // cached.
            if (DeleteManager.IsContained(ObjectType.RentableSpace, id))
            {
                return null;
            }
            RentableSpace rentableSpace = (RentableSpace)Cache.GetCache().Get(ObjectType.RentableSpace, id);
            if (rentableSpace == null)
            {
                rentableSpace = new RentableSpace();

                // A null reader means the call came from Fetch(id), so a provider is opened just
                // for this lookup and disposed afterwards.
                if (reader == null)
                {
                    using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_RentableSpace"))
                    {
                        provider.Add("@RentableSpaceID", id);
                        reader = provider.ExecuteReader();
                        if (reader.Read())
                        {
                            // InitializeFromDatabase also adds the object to the cache, so later
                            // fetches of this id hit the cache.
                            rentableSpace.InitializeFromDatabase(reader);
                        }
                    }
                }
                else
                {
                    rentableSpace.InitializeFromDatabase(reader);
                }
            }
            return ValidateAndReturn<RentableSpace>(rentableSpace);

        }

        /// <summary>
        /// Clears every child list when the space is deleted: groups, then programming criteria,
        /// then area links. The criteria list is fetched first if it has not yet been loaded.
        /// </summary>
        protected override void DeleteDescendants()
        {
            DeleteAllChildPresenceDetectionGroups();
            ChildRentableSpaceProgrammingCriteria.DeleteAll();
            DeleteAllChildRentableSpaceProgrammingCriteria();
            ChildRentableSpaceAreaAssociations.DeleteAll();
        }

        #region Operations on child RentableSpaceAreaAssociation

        /// <summary>
        /// Called from the add-association command. It adds directly to the list without going
        /// through a command.
        /// </summary>
        internal RentableSpaceAreaAssociation AddNewRentableSpaceAreaAssociationInternal(Area associatedArea)
        {
            return this.ChildRentableSpaceAreaAssociations.AddNew(associatedArea);
        }

        /// <summary>
        /// The command's Execute returns the affected space, and the association it added is
        /// assumed to be the last item in that space's list.
        /// </summary>
        public RentableSpaceAreaAssociation AddNewRentableSpaceAreaAssociation(Area associatedArea)
        {
            AddNewRentableSpaceAreaAssociationCommand command = new AddNewRentableSpaceAreaAssociationCommand(this, associatedArea);
            RentableSpace rentableSpace = (RentableSpace)command.Execute();
            return rentableSpace.ChildRentableSpaceAreaAssociations[rentableSpace.ChildRentableSpaceAreaAssociations.Count - 1];
        }

        public ReadOnlyCollection<RentableSpaceAreaAssociation> GetChildRentableSpaceAreaAssociations()
        {
            return ChildRentableSpaceAreaAssociations.GetContents();
        }

        /// <summary>
        /// Walks every result set and every row in each one. A row whose id is already cached is
        /// not re-read; the cached object is kept.
        /// </summary>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
                throw new BelridorInvalidArgumentException(I18NStringKey.NullNotAllowed, "reader");

            // The do/while reads the current result set before NextResult is called, so the first
            // set is never skipped.
            do
            {
                while (reader.Read())
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
            }
            while (reader.NextResult());
        }


        /// <summary>
        /// Fills fields from one reader row while events are suppressed. The earlier SuppressEvent
        /// value is restored rather than set to false, so an outer suppression stays in effect.
        /// MarkOld flags the object as already persisted. A missing Xid is generated, and the
        /// programming criteria are loaded last, after the object is cached.
        /// </summary>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            bool oldSuppressEventValue = SuppressEvent;
            SuppressEvent = true;
            id = reader.GetUInt32("RentableSpaceID").Value;
            name = reader.GetNotNullString("Name");
            // ParentType is stored as a byte and cast to ObjectType; SetParent rejects every type
            // except ProcessorSystem.
            SetParent((ObjectType)reader.GetByte("ParentType"), reader.GetUInt32("ParentID"));
            SetWhereUsed(reader.GetNotNullUInt32("WhereUsedId"));
            this.sortOrder = reader.GetInt32("SortOrder").Value;

            this.xid = reader.GetString("Xid");
            MarkOld();

            // Rows with a null Xid get one generated here, after MarkOld.
            if (xid == null)
                generateXID(true);

            SuppressEvent = oldSuppressEventValue;
            Cache.GetCache().Add(this);
            GetChildRentableSpaceProgrammingCriteria();
        }

        /// <summary>
        /// The parent is wrapped in a lazy reference, so ProcessorSystem.Fetch runs only when the
        /// parent is first needed. Any other parent type throws an invalid-argument exception.
        /// </summary>
        protected override void SetParent(ObjectType parentObjectType, uint? parentID)
        {
            switch (parentObjectType)
            {
                case ObjectType.ProcessorSystem:
                    SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, ProcessorSystem.Fetch));
                    break;

                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.ParentIsInvalidObjectTypeException, parentObjectType, ObjectType);
            }
        }

        /// <summary>
        /// A deleted space writes only its Id. Live spaces also write name, parent id and type,
        /// sort order, where-used id and Xid.
        /// </summary>
        internal override void WriteProperties(IWriter visitor)
        {
            visitor.Write("Id", Id);
            if (!IsDeleted)
            {
                visitor.Write("Name", Name);
                visitor.Write("ParentID", BelridorParent.Id);
                // The parent's object type is written as a ushort, while InitializeFromDatabase
                // reads ParentType back as a byte.
                visitor.Write("ParentType", (ushort)BelridorParent.ObjectType);
                visitor.Write("SortOrder", (int?)SortOrder);
                visitor.Write("WhereUsedId", GetWhereUsedId());
                visitor.Write("Xid", Xid);
            }
        }

        public ReadOnlyCollection<PresenceDetectionGroup> GetChildPresenceDetectionGroups()
        {
            return ChildPresenceDetectionGroups.GetContents();
        }

        /// <summary>
        /// Uses the generic add-child command with the group type, which the PresenceDetectionGroup
        /// case of AddNewChildInternal accepts. The new group is taken from the end of the list.
        /// </summary>
        public PresenceDetectionGroup AddNewPresenceDetectionGroup()
        {
            ICommand command = new AddNewChildCommand(this, ObjectType.PresenceDetectionGroup);
            RentableSpace r = (RentableSpace)command.Execute();
            return r.ChildPresenceDetectionGroups[r.ChildPresenceDetectionGroups.Count - 1];
        }

        /// <summary>
        /// Adds a group only when none exists, so calling it again leaves exactly one default
        /// group.
        /// </summary>
        internal void AddDefaultPresenceDetectionGroup()
        {
            if (!ChildPresenceDetectionGroups.Any())
            {
                this.AddNewPresenceDetectionGroup();
            }
        }

        /// <summary>
        /// Always targets the first group, so presence detection must be enabled first. With no
        /// groups, First throws InvalidOperationException.
        /// </summary>
        public void AddNewPDGroupPDIndicatorAssociation(IPresenceDetectionGroupIndicator pdIndicator)
        {
            Log.LogInformation("RentableSpace | Adding associations for pd indicator {PdIndicatorName} ", pdIndicator.Name);

            ChildPresenceDetectionGroups.First().AddNewPDGroupPDIndicatorAssociation((ProjectDomainObjectBase)pdIndicator);
        }

        public void DeletePDGroupPDIndicatorAssociation(IPresenceDetectionGroupIndicator pdIndicator)
        {
            Log.LogInformation("RentableSpace | Deleting PresenceDetectionGroup association for PDIndicator: {PdIndicatorName}:{PdIndicatorId}", pdIndicator.Name, pdIndicator.Id);
            // Also uses only the first group; the list needs at least one group for the index to
            // be valid.
            ChildPresenceDetectionGroups[0].DeletePDGroupPDIndicatorAssociation(pdIndicator);
        }
        #region Operations on child RentableSpaceProgrammingCriteria

        public ReadOnlyCollection<RentableSpaceProgrammingCriteria> GetChildRentableSpaceProgrammingCriteria()
        {
            return ChildRentableSpaceProgrammingCriteria.GetContents();
        }

        /// <summary>
        /// Returns false when there are no groups. The casts to object force a reference
        /// comparison, so only the same indicator instance counts as a match.
        /// </summary>
        public bool IsAnyAssociationPresentForPDIndicator(IPresenceDetectionGroupIndicator presenceDetectionGroupIndicator)
        {
            var observablePDGroupPDIndicatorAssociations = ChildPresenceDetectionGroups.FirstOrDefault()?.ObservablePDGroupPDIndicatorAssociations;
            return observablePDGroupPDIndicatorAssociations?.Any(item => (object)item.AssociatedObject == (object)presenceDetectionGroupIndicator) ?? false;
        }

        /// <summary>
        /// The command returns the space, and the new criteria are read from the end of its list
        /// through the backing field.
        /// </summary>
        public RentableSpaceProgrammingCriteria AddNewRentableSpaceProgrammingCriteria(PresenceDetectionProgrammingType presenceDetectionProgrammingType)
        {
            ICommand command = new AddNewRentableSpaceProgrammingCriteriaCommand(this, presenceDetectionProgrammingType);
            RentableSpace r = (RentableSpace)command.Execute();
            return r.childRentableSpaceProgrammingCriteria[r.childRentableSpaceProgrammingCriteria.Count - 1];
        }

        /// <summary>
        /// Adds directly to the criteria list without a command; the public overload routes through
        /// AddNewRentableSpaceProgrammingCriteriaCommand.
        /// </summary>
        public RentableSpaceProgrammingCriteria AddNewRentableSpaceProgrammingCriteriaInternal(PresenceDetectionProgrammingType presenceDetectionProgrammingType)
        {
            return ChildRentableSpaceProgrammingCriteria.AddNew(presenceDetectionProgrammingType);
        }

        #endregion

        #region Operations on child PresenceDetectionGroup

        internal void DeleteAllChildPresenceDetectionGroups()
        {
            ChildPresenceDetectionGroups.DeleteAll();
        }

        internal void DeleteAllChildRentableSpaceProgrammingCriteria()
        {
            ChildRentableSpaceProgrammingCriteria.DeleteAll();
        }

        /// <summary>
        /// Only PresenceDetectionGroup is accepted by this overload and the three below it; any
        /// other child type throws an invalid-argument exception.
        /// </summary>
        internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType)
        {
            switch (childObjectType)
            {
                case ObjectType.PresenceDetectionGroup:
                    return ChildPresenceDetectionGroups.AddNew();

                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.ChildIsInvalidObjectTypeException, typeof(ProcessorSystem).ToString());
            }
        }

        internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType, string name)
        {
            switch (childObjectType)
            {
                case ObjectType.PresenceDetectionGroup:
                    return ChildPresenceDetectionGroups.AddNew(name);

                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.ChildIsInvalidObjectTypeException, typeof(ProcessorSystem).ToString());
            }
        }

        /// <summary>
        /// Inserts the new group at the given index instead of appending it.
        /// </summary>
        internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType, int index)
        {
            switch (childObjectType)
            {
                case ObjectType.PresenceDetectionGroup:
                    return ChildPresenceDetectionGroups.InsertNew(index);

                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.ChildIsInvalidObjectTypeException, typeof(ProcessorSystem).ToString());
            }
        }

        internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType, int index, string name)
        {
            switch (childObjectType)
            {
                case ObjectType.PresenceDetectionGroup:
                    return ChildPresenceDetectionGroups.InsertNew(index, name);

                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.ChildIsInvalidObjectTypeException, typeof(ProcessorSystem).ToString());
            }
        }

        /// <summary>
        /// Attaches an existing group through the lazy property, so the list is fetched first if it
        /// has not yet been loaded.
        /// </summary>
        internal override void MoveChildInternal(DomainObjectBase child)
        {
            switch (child.ObjectType)
            {
                case ObjectType.PresenceDetectionGroup:
                    ChildPresenceDetectionGroups.Add((PresenceDetectionGroup)child);
                    break;

                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.ChildIsInvalidObjectTypeException, typeof(RentableSpace).ToString());
            }
        }

        internal override void MoveChildInternal(DomainObjectBase child, int index)
        {
            switch (child.ObjectType)
            {
                case ObjectType.PresenceDetectionGroup:
                    ChildPresenceDetectionGroups.Insert(index, (PresenceDetectionGroup)child);
                    break;

                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.ChildIsInvalidObjectTypeException, typeof(RentableSpace).ToString());
            }
        }
        #endregion

        #region Operations to enable/disable presence detection indication
        /// <summary>
        /// Runs through EnablePresenceDetectionCommand, so the occupancy-sensor-and-door rule
        /// registered in the static constructor applies to it.
        /// </summary>
        public void EnablePresenceDetectionIndication()
        {
            var command = new EnablePresenceDetectionCommand(this);
            command.Execute();
        }

        internal void EnablePresenceDetectionIndicationInternal()
        {
            // The default group is added first, so IsPresenceDetectionEnabled is already true when
            // the conditions are reloaded and the change is announced.
            AddDefaultPresenceDetectionGroup();
            LoadAllConditions();
            OnPropertyChanged(nameof(IsPresenceDetectionEnabled));
        }

        internal void DisablePresenceDetectionIndicationInternal()
        {
            // Groups and criteria are removed before the conditions reload, so the reload sees
            // presence detection as disabled.
            DeleteAllChildPresenceDetectionGroups();
            DeleteAllChildRentableSpaceProgrammingCriteria();
            LoadAllConditions();
            OnPropertyChanged(nameof(IsPresenceDetectionEnabled));
        }

        public void DisablePresenceDetectionIndication()
        {
            var command = new DisablePresenceDetectionCommand(this);
            command.Execute();
        }

        /// <summary>
        /// Spaces that are already disabled are skipped. Each enabled one runs its own disable
        /// command and is logged by name.
        /// </summary>
        public static void DisablePresenceDetectionForAssociatedRentableSpaces(IEnumerable<RentableSpace> rentableSpaces)
        {
            foreach (var rentableSpace in rentableSpaces)
            {
                if (rentableSpace.IsPresenceDetectionEnabled)
                {
                    rentableSpace.DisablePresenceDetectionIndication();
                    Log.LogInformation("Disabled Presence Detection for {RentableSpaceName}", rentableSpace.Name);
                }
            }
        }

        #endregion

        /// <summary>
        /// Supplies the fixed choices offered for room-state conditions. For example,
        /// GuestDoorState offers True and False, and RentedSpaceState offers Vacant and Occupied.
        /// Properties not listed here fall through to the base implementation.
        /// </summary>
        public override ConditionOperandValueBase GetConditionOperandValue(RuntimePropertyNumberEnum propertyEnum, ConditionType conditionType)
        {
            switch (propertyEnum)
            {
                case RuntimePropertyNumberEnum.OccupancySensorState:
                case RuntimePropertyNumberEnum.GuestDoorState:
                case RuntimePropertyNumberEnum.AttendantDoorState:
                case RuntimePropertyNumberEnum.ValetServiceCallState:
                    return new EnumBasedConditionOperand(new List<object> { RoomPropertyState.True, RoomPropertyState.False });
                case RuntimePropertyNumberEnum.RentedSpaceState:
                    return new EnumBasedConditionOperand(new List<object> { RentedSpaceState.Vacant, RentedSpaceState.Occupied });
                case RuntimePropertyNumberEnum.GuestInitialEntryState:
                    return new EnumBasedConditionOperand(new List<object> { GuestInitialEntryState.NotEntered, GuestInitialEntryState.Entered });
                case RuntimePropertyNumberEnum.GuestPresenceStatus:
                    return new EnumBasedConditionOperand(new List<object> { GuestPresenceStatus.Out, GuestPresenceStatus.In });
            }
            return base.GetConditionOperandValue(propertyEnum, conditionType);
        }

        #endregion
    }
}
