/*
 * Ties one timeclock to one assignable item (zone, area, shade group, station device, sequence and
 * others) together with the command group it uses. A new link built through Create rejects items
 * that are not IAssignableObject and adds an unaffected preset assignment for the item to every
 * event of the parent timeclock. Loading goes through FetchInternal, which prefers the cache and
 * otherwise reads a row, either from a reader passed in or from its own query. While loading, the
 * item is looked up by the stored type and id, and the item's change events are watched. When a
 * watched zone or sequence changes type, the command group resets to its default. Deleting removes
 * the timeclock's preset assignments for this link and stops watching the item.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.PCDesigner.DatabaseAccessServices;
namespace Belridor.Gulliver.DomainObjects;

public class TimeclockAssignableObjectAssociation : ProjectDomainObjectBase, IAssociationObject<TimeclockAssignableObjectAssociation, ProjectDomainObjectBase>
{
    #region Private Fields
    /// <summary>
    /// Lazy reference to the linked item; it stays null until the link is first set, and the
    /// property getter then returns null.
    /// </summary>
    private ReferenceLazyLoad<UInt32, ObjectType, ProjectDomainObjectBase> assignableObjectAssignedTo;
    /// <summary>
    /// Command group for the link; the constructor, the database load and the zone or sequence
    /// change handler all write this field directly.
    /// </summary>
    private AssignmentCommandGroup assignmentCommandGroup;
    private const string DefaultTimeClockAssignableObjectAssociationName = "TimeClockAssignableObjectAssociation";
#endregion
    #region Constructor                     

    /// <summary>
    /// Used only on the load path; every field except ObjectType is filled in afterwards by
    /// InitializeFromDatabase.
    /// </summary>
    private TimeclockAssignableObjectAssociation()
    {
        this.ObjectType = ObjectType.TimeclockAssignableObjectAssociation;
    }
    private TimeclockAssignableObjectAssociation(string name, ProjectDomainObjectBase assignableObject, AssignmentCommandGroup assignmentCommandGroup, TimeClock belridorParent)
        : base(ObjectType.TimeclockAssignableObjectAssociation, name, belridorParent)
    {
        // Null items and items that are not IAssignableObject are rejected with the same message
        // key. The casts to IAssignableObject in ControlType and in the preset loop below depend
        // on this check.
        if (assignableObject == null)
            throw new BelridorInvalidArgumentException(I18NStringKey.IDS_ERROR_NULL_ASSOCIATION_OBJECT);
        if (!(assignableObject is IAssignableObject))
            throw new BelridorInvalidArgumentException(I18NStringKey.IDS_ERROR_NULL_ASSOCIATION_OBJECT);
        this.assignmentCommandGroup = assignmentCommandGroup;
        // The item records this link first; the preset loop below reads AssignableObjectAssignedTo
        // rather than the assignableObject parameter.
        assignableObject.AssignItemInternal(this);
        // Preset seeding is skipped when the current application is GulliverViewer or
        // MacintoshProjectDesigner, so in those applications a new link adds no presets to the
        // timeclock's events.
        if (GulliverConfiguration.Instance.CurrentApplicationId != GulliverApplicationId.GulliverViewer
            && GulliverConfiguration.Instance.CurrentApplicationId != GulliverApplicationId.MacintoshProjectDesigner)
        {
            // Every existing event of the parent timeclock gets an unaffected preset entry for the
            // new item, so a timeclock with 4 events gains 4 preset assignments.
            List<TimeClockEvent> timeClockEvents = ((TimeClock)BelridorParent).GetChildTimeClockEvents().ToList();
            foreach (TimeClockEvent timeClockEvent in timeClockEvents)
            {
                // An event with no programming model is given a SingleActionProgrammingModel
                // first, so the cast to SingleActionProgrammingModel on the next statement has a
                // model to work on.
                if (timeClockEvent.ProgrammingModel == null)
                    timeClockEvent.CreateProgrammingModel(ObjectType.SingleActionProgrammingModel);
                ((SingleActionProgrammingModel)timeClockEvent.ProgrammingModel).Preset.AddNewUnaffectedPresetAssignment((IAssignableObject)AssignableObjectAssignedTo, this.assignmentCommandGroup);
            }
        }

    }

    #endregion
    #region Public Properties                
    /// <summary>
    /// This is the core object which is represented by this TimeclockAssignableObjectAssociation.
    /// </summary>
    public ProjectDomainObjectBase AssignableObjectAssignedTo
    {
        get
        {
            return LazyLoadedAssignableObjectAssignedTo;
        }
    }

    private ProjectDomainObjectBase LazyLoadedAssignableObjectAssignedTo
    {
        get
        {
            // Null-safe, because the wrapper is only created on the first assignment.
            return assignableObjectAssignedTo == null ? null : assignableObjectAssignedTo.Value;
        }
        set
        {
            // The first assignment creates the wrapper around the value. Later assignments reuse
            // that wrapper and replace its Value.
            if (assignableObjectAssignedTo == null)
            {
                assignableObjectAssignedTo = new ReferenceLazyLoad<uint, ObjectType, ProjectDomainObjectBase>(value);
            }
            else
            {
                assignableObjectAssignedTo.Value = value;
            }
        }
    }

    /// <summary>
    /// This is the field which contains the encoding for what command assigned to the tap dial assigned to the button.
    /// </summary>
    public AssignmentCommandGroup AssignmentCommandGroup
    {
        get { return this.assignmentCommandGroup; }
    }

    /// <summary>
    /// This the control type of the button assigned to the core object.
    /// </summary>
    public Belridor.Gulliver.Infrastructure.DomainObjectFramework.ControlType ControlType
    {
        get
        {
            // Reads from the linked item through the IAssignableObject cast, so the link must
            // already be set.
            return ((IAssignableObject)LazyLoadedAssignableObjectAssignedTo).ControlType;
        }
    }
    #endregion
    #region Private Methods 
    #region Internal Methods        
    /// <summary>
    /// Returns null for an id that DeleteManager holds as deleted. Otherwise it returns the cached
    /// instance; on a cache hit the reader is not consulted, even when one is passed. On a miss it
    /// builds an empty instance and fills it from the reader, or from DBFetch(id) when the reader
    /// is null. Every result then passes through ValidateAndReturn.
    /// </summary>
    static TimeclockAssignableObjectAssociation FetchInternal(UInt32 id, IBelridorDataReader reader)
    {
        if (DeleteManager.IsContained(ObjectType.TimeclockAssignableObjectAssociation, id))
            return null;

        TimeclockAssignableObjectAssociation timeclockAssignableObjectAssociation;

        timeclockAssignableObjectAssociation = Cache.GetCache().Get(ObjectType.TimeclockAssignableObjectAssociation, id) as TimeclockAssignableObjectAssociation;
        if (timeclockAssignableObjectAssociation == null)
        {
            timeclockAssignableObjectAssociation = new TimeclockAssignableObjectAssociation();
            if (reader == null)
            {
                timeclockAssignableObjectAssociation.DBFetch(id);
            }
            else
            {
                timeclockAssignableObjectAssociation.InitializeFromDatabase(reader);
            }
        }

        return ValidateAndReturn(timeclockAssignableObjectAssociation);
    }
    //this method gets called whenever assignable object assigned property is changed
    private void AssignableObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        switch (e.PropertyName)
        {
            case "ControlType":
                if (LazyLoadedAssignableObjectAssignedTo is Zone)
                {
                    this.assignmentCommandGroup = Singleton<DefaultAssignableObjectValues>.Instance.GetDefaultControlToCommandGroupType(ControlType);
                    RaisePropertyChangeAndMarkDirty("AssignmentCommandGroup");
                }
                break;
            case "SequenceType":
                // The Sequence case also picks the default from ControlType, so the sequence's
                // control type is read after its sequence type has changed.
                if (LazyLoadedAssignableObjectAssignedTo is Sequence)
                {
                    this.assignmentCommandGroup = Singleton<DefaultAssignableObjectValues>.Instance.GetDefaultControlToCommandGroupType(ControlType);
                    RaisePropertyChangeAndMarkDirty("AssignmentCommandGroup");
                }
                break;
        }
    }
    #endregion
    #region Database Interaction    

    #endregion  	      
    #endregion
    #region Internal Methods

    /// <summary>
    /// This is the only way shown here to build a new link, so every new link goes through the
    /// validation and preset seeding in the constructor.
    /// </summary>
    internal static TimeclockAssignableObjectAssociation Create(string name, ProjectDomainObjectBase assignableObject, AssignmentCommandGroup assignmentCommandGroup, TimeClock belridorParent)
    {
        return new TimeclockAssignableObjectAssociation(name, assignableObject, assignmentCommandGroup, belridorParent);
    }

    /// <summary>
    /// The row's id comes from the reader first. A cached instance with that id wins over the row's
    /// contents.
    /// </summary>
    internal static TimeclockAssignableObjectAssociation CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
    {
        return FetchInternal(GetTimeclockAssignableObjectAssociationIdFromReader(reader), reader);
    }

    /// <summary>
    /// Passing a null reader makes FetchInternal run DBFetch with this id on a cache miss.
    /// </summary>
    public static TimeclockAssignableObjectAssociation Fetch(UInt32 id)
    {
        return FetchInternal(id, null);
    }

    /// <summary>
    /// This function helps extract the ID of the TimeclockAssignableObjectAssociation from the provided SQL reader object.
    /// </summary>
    /// <param name="reader">The SQL reader object.</param>
    /// <returns>ID of a Timeclock Assignable Object Association.</returns>
    /// <exception cref="InvalidOperationException">When TimeclockAssignableObjectAssociationId doesn't exist.</exception>
    public static UInt32 GetTimeclockAssignableObjectAssociationIdFromReader(IBelridorDataReader reader)
    {
        // Reads the TmclkAssignableObjectAssnID column of the current row.
        return (UInt32)reader.GetUInt32("TmclkAssignableObjectAssnID");
    }

    #endregion Internal Methods

    /// <summary>
    /// This method is used to fetch data for a particular id.
    /// </summary>
    /// <param name="id">This is the id of the data which needs to be fetched from the database.</param>
    protected void DBFetch(UInt32 id)
    {
        // Reads at most one row. If the query returns no row, InitializeFromDatabase never runs,
        // so the object is neither filled in nor added to the cache.
        using (IDBProvider sqlProvider = DataAccessManager.NewProjectProvider("sel_TimeclockAssignableObjAssn"))
        {
            sqlProvider.Add("@InpTmclkAssignableObjectAssnID", id);
            IBelridorDataReader reader = sqlProvider.ExecuteReader();
            if (reader.Read())
            {
                InitializeFromDatabase(reader);
            }
        }
    }

    /// <summary>
    /// This method performs the initialization of the object data from the database.
    /// </summary>
    /// <param name="reader">This is SQL reader object which has been initialized with the SELECT stored procedure call for this object.</param>
    protected override void InitializeFromDatabase(IBelridorDataReader reader)
    {
        // SuppressEvent is true for the whole load, including the lookup of the linked item, and
        // becomes false again only at the end.
        SuppressEvent = true;
        this.id = GetTimeclockAssignableObjectAssociationIdFromReader(reader);
        UInt32 whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
        SetWhereUsed(whereUsedId);
        this.name = reader.GetString("Name");
        databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
        sortOrder = reader.GetNotNullInt32("SortOrder");
        needsTransfer = reader.GetBool("NeedsTransfer");
        // The stored byte is cast straight to AssignmentCommandGroup without a range check.
        assignmentCommandGroup = (AssignmentCommandGroup)reader.GetByte("AssignmentCommandGroup");
        // The parent is only a lazy reference built from ParentTimeClockID with TimeClock.Fetch as
        // its loader, so the timeclock itself is not loaded here.
        SetParent(new ReferenceLazyLoad<UInt32, ObjectType, DomainObjectBase>(
                reader.GetUInt32("ParentTimeClockID"), (ReferenceLazyLoad<UInt32, ObjectType, DomainObjectBase>.TypeFetchMethod)TimeClock.Fetch));
        // The object is marked old and added to the cache before the linked item is looked up. Any
        // fetch of this id made while that lookup runs then finds this instance instead of
        // building a second one.
        MarkOld();
        Cache.GetCache().Add(this);
        ObjectType assignableObjectType = (ObjectType)reader.GetUInt16("AssignableObjectType");
        // This call does not assign the link. It only fetches the item by its stored type and id
        // and asks it for its timeclock associations.
        SetAssignableObject(assignableObjectType, reader.GetNotNullUInt32("AssignableObjectAssignedToID"));
        // Marking old a second time clears any dirty state raised while the link was being
        // resolved.
        MarkOld();
        SuppressEvent = false;

    }
    /// <summary>
    /// This method does pre validation before setting the property value
    /// </summary>
    /// <param name="propertyName"></param>
    /// <param name="propertyValue"></param>
    /// <returns></returns>
    public override object SetPropertyInternal(string propertyName, object propertyValue)
    {

        // Business-rule pre-validation runs on the raw value before the base class applies it.
        BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);
        return base.SetPropertyInternal(propertyName, propertyValue);
    }

    /// <summary>
    /// This method is part of delete sequence. This is called on the descendants of the object being deleted in order to delete them. 
    /// </summary>
    protected override void DeleteDescendants()
    {
    }

    /// <summary>
    /// This method removes the preset assignments of this association from the parent timeclock, stops listening to the
    /// assigned object and then performs the base delete.
    /// </summary>
    protected override void DeleteInternal()
    {
        // the below condition is added to fix the hang when the timeclock is being deleted.If timeclock is deleted the parent will be null when this code executed either through ctd or
        //when timeclock is delete.
        TimeClock timeClock = BelridorParent as TimeClock;
        // Preset cleanup runs only while the parent timeclock exists and is not itself deleted.
        if (BelridorParent != null && BelridorParent.IsDeleted == false)
        {
            // Removes from the timeclock the preset assignments that refer to this link.
            timeClock.DeleteAllPresetAssignments(this);
        }
        ProjectDomainObjectBase assignableObject = LazyLoadedAssignableObjectAssignedTo;
        if (assignableObject != null)
        {
            // A new delegate removes the earlier subscription, because delegates on the same
            // target and method compare equal.
            assignableObject.PropertyChanged -= new PropertyChangedEventHandler(AssignableObject_PropertyChanged);
        }
        // The base delete runs last, after the timeclock's presets and the event subscription have
        // been cleaned up.
        base.DeleteInternal();
    }

    /// <summary>
    /// This function is internally used to save data for the correct properties to the database.
    /// </summary>
    /// <param name="writer">DBProvider class.</param>
    internal override void WriteProperties(IWriter writer)
    {
        // Id and NeedsTransfer are always written. A deleted link writes only those two values.
        writer.Write(SerializerPropertyNames.Id, Id);
        if (IsDeleted == false)
        {
            writer.Write(SerializerPropertyNames.WhereUsedId, GetWhereUsedId());
            writer.Write(SerializerPropertyNames.ObjectType, (ushort)this.ObjectType);
            // This block needs a parent and a linked item; both are dereferenced without null
            // checks.
            writer.Write(SerializerPropertyNames.ParentId, BelridorParent.Id);
            writer.Write(SerializerPropertyNames.ParentType, (ushort)BelridorParent.ObjectType);
            writer.Write(SerializerPropertyNames.DesignRevision, DomainObjectBase.DesignRevision);
            writer.Write(SerializerPropertyNames.DatabaseRevision, DatabaseRevision);
            writer.Write(SerializerPropertyNames.SortOrder, SortOrder);
            writer.Write(SerializerPropertyNames.Name, Name);
            writer.Write(SerializerPropertyNames.AssignableObjectAssignedToIDForTimeClock, AssignableObjectAssignedTo.Id);
            // ControlType is read from the linked item at write time and stored as a byte next to
            // the command group.
            writer.Write(SerializerPropertyNames.ControlType, (byte)ControlType);
            writer.Write(SerializerPropertyNames.AssignmentCommandGroup, (byte)AssignmentCommandGroup);
            writer.Write(SerializerPropertyNames.AssignableObjectTypeForTimeClock, (ushort)AssignableObjectAssignedTo.ObjectType);
        }
        writer.Write(SerializerPropertyNames.NeedsTransfer, NeedsTransfer);
    }

    /// <summary>
    /// This method is used to fetch data of zero or more object of this type for the parent and marks all the objects so fetched old.
    /// </summary>
    /// <param name="reader">This is SQL reader object which has been initialized with the SELECT stored procedure call for this object. 
    /// The stored procedure should take the ID of the parent as the parameter and all the returned results should belong to the objects which belong to that parent. </param>

    public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
    {
        // Each iteration reads every row of the current result set before moving on. With two
        // result sets of 3 and 2 rows, five links are fetched or taken from the cache. Nothing is
        // returned and nothing is added to any list.
        do
        {
            while (reader.Read())
            {
                CreateNewIfNotInCacheElseReturnCachedVersion(reader);
            }
        } while (reader.NextResult());
    }

    /// <summary>
    /// Gives the association framework the get, set, unassign and load delegates. The unassign
    /// delegate is bound to the linked item at the moment of this call, or to NullUnassignDelegate
    /// when no item is linked, so a link set later is not seen by it.
    /// </summary>
    void IAssociationObject<TimeclockAssignableObjectAssociation, ProjectDomainObjectBase>.SetAssociationCallback(AssociationCallbackMethods<TimeclockAssignableObjectAssociation, ProjectDomainObjectBase> callbackMethods)
    {
        // Explicit implementation, so it is reachable only through IAssociationObject.
        callbackMethods.SetCallbackMethods(GetAssociatedAssignableObject, SetAssociatedAssignableObject,
            LazyLoadedAssignableObjectAssignedTo != null ? LazyLoadedAssignableObjectAssignedTo.UnassignItemInternal : callbackMethods.NullUnassignDelegate,
            LoadAssociatedAssignableObject);
    }

    public ProjectDomainObjectBase GetAssociatedAssignableObject()
    {
        return AssignableObjectAssignedTo;
    }

    /// <summary>
    /// Changes the link only when the reference differs. It re-subscribes to the new item's events,
    /// raises AssignableObjectAssignedTo and marks the object dirty. Passing null clears the link
    /// and subscribes to nothing.
    /// </summary>
    public void SetAssociatedAssignableObject(ProjectDomainObjectBase assignableObject)
    {
        if (LazyLoadedAssignableObjectAssignedTo != assignableObject)
        {
            LazyLoadedAssignableObjectAssignedTo = assignableObject;
            if (LazyLoadedAssignableObjectAssignedTo != null)
            {
                // Removing the handler before adding it leaves at most one subscription on the
                // item.
                LazyLoadedAssignableObjectAssignedTo.PropertyChanged -= new PropertyChangedEventHandler(AssignableObject_PropertyChanged);
                LazyLoadedAssignableObjectAssignedTo.PropertyChanged += new PropertyChangedEventHandler(AssignableObject_PropertyChanged);
            }
            RaisePropertyChangeAndMarkDirty("AssignableObjectAssignedTo");
        }
    }

    /// <summary>
    /// Same as SetAssociatedAssignableObject, but it raises no notification and does not mark the
    /// object dirty, as loading requires.
    /// </summary>
    void LoadAssociatedAssignableObject(ProjectDomainObjectBase assignableObject)
    {
        if (LazyLoadedAssignableObjectAssignedTo != assignableObject)
        {
            LazyLoadedAssignableObjectAssignedTo = assignableObject;
            if (LazyLoadedAssignableObjectAssignedTo != null)
            {
                LazyLoadedAssignableObjectAssignedTo.PropertyChanged -= new PropertyChangedEventHandler(AssignableObject_PropertyChanged);
                LazyLoadedAssignableObjectAssignedTo.PropertyChanged += new PropertyChangedEventHandler(AssignableObject_PropertyChanged);
            }
        }
    }

    /// <summary>
    /// Looks up the item by its stored type and id and calls LoadItemInternal with this link. All
    /// four station device types resolve through ControlStationDevice.Fetch.
    /// </summary>
    private void SetAssignableObjectForExtractedDO(ObjectType assignableObjectType, UInt32 assignableObjectAssignedToId)
    {
        switch (assignableObjectType)
        {
            case ObjectType.Area:
                Area.Fetch(assignableObjectAssignedToId).LoadItemInternal(this);
                break;

            case ObjectType.ShadeGroup:
                ShadeGroup.Fetch(assignableObjectAssignedToId).LoadItemInternal(this);
                break;

            case ObjectType.Zone:
                Zone.Fetch(assignableObjectAssignedToId).LoadItemInternal(this);
                break;

            case ObjectType.ControlStationDevice:
            case ObjectType.KeypadStationDevice:
            case ObjectType.VisorControlReceiverStationDevice:
            case ObjectType.KeypadStationDevicev2:
                ControlStationDevice.Fetch(assignableObjectAssignedToId).LoadItemInternal(this);
                break;

            case ObjectType.OccupancyGroup:
                OccupancyGroup.Fetch(assignableObjectAssignedToId).LoadItemInternal(this);
                break;

            case ObjectType.EnclosureDevice:
                EnclosureDevice.Fetch(assignableObjectAssignedToId).LoadItemInternal(this);
                break;

            case ObjectType.PartitionWall:
                PartitionWall.Fetch(assignableObjectAssignedToId).LoadItemInternal(this);
                break;

            case ObjectType.Sequence:
                Sequence.Fetch(assignableObjectAssignedToId).LoadItemInternal(this);
                break;
            // Unlike SetAssignableObject, this switch has no case for NaturalLightOptimizer,
            // HIPZone or ThirdParty, so those types fall to the default case.
            case ObjectType.HyperionInfo:
                HyperionInfo.Fetch(assignableObjectAssignedToId).LoadItemInternal(this);
                break;
            case ObjectType.DaylightingGroup:
                DaylightingGroup.Fetch(assignableObjectAssignedToId).LoadItemInternal(this);
                break;
            case ObjectType.DaliEmergencyTestGroup:
                DaliEmergencyTestGroup.Fetch(assignableObjectAssignedToId).LoadItemInternal(this);
                break;
            case ObjectType.Variable:
                Variable.Fetch(assignableObjectAssignedToId).LoadItemInternal(this);
                break;
            default:
                // For an unhandled type, only a debug trace is written and the link stays unset.
                Debug.WriteLineIf(true, "'SetAssignableObjectForExtractedDO' does not handle the type '" + assignableObjectType.ToString() + "'");
                break;
        }
    }

    /// <summary>
    /// Resolves the stored item and calls its GetAssignedTimeclockAssignableObjectAssociations.
    /// HIPZone ids are fetched through Zone.Fetch, the four station device types through
    /// ControlStationDevice.Fetch, and ThirdParty through FetchThirdPartyDevice.
    /// </summary>
    private void SetAssignableObject(ObjectType assignableObjectType, UInt32 assignableObjectAssignedToId)
    {
        switch (assignableObjectType)
        {
            case ObjectType.Area:
                Area.Fetch(assignableObjectAssignedToId).GetAssignedTimeclockAssignableObjectAssociations();
                break;
            case ObjectType.NaturalLightOptimizer:
                NaturalLightOptimizer.Fetch(assignableObjectAssignedToId).GetAssignedTimeclockAssignableObjectAssociations();
                break;
            case ObjectType.ShadeGroup:
                ShadeGroup.Fetch(assignableObjectAssignedToId).GetAssignedTimeclockAssignableObjectAssociations();
                break;

            case ObjectType.Zone:
            case ObjectType.HIPZone:
                Zone.Fetch(assignableObjectAssignedToId).GetAssignedTimeclockAssignableObjectAssociations();
                break;

            case ObjectType.ControlStationDevice:
            case ObjectType.KeypadStationDevice:
            case ObjectType.VisorControlReceiverStationDevice:
            case ObjectType.KeypadStationDevicev2:
                ControlStationDevice.Fetch(assignableObjectAssignedToId).GetAssignedTimeclockAssignableObjectAssociations();
                break;

            case ObjectType.OccupancyGroup:
                OccupancyGroup.Fetch(assignableObjectAssignedToId).GetAssignedTimeclockAssignableObjectAssociations();
                break;

            case ObjectType.EnclosureDevice:
                EnclosureDevice.Fetch(assignableObjectAssignedToId).GetAssignedTimeclockAssignableObjectAssociations();
                break;

            case ObjectType.PartitionWall:
                PartitionWall.Fetch(assignableObjectAssignedToId).GetAssignedTimeclockAssignableObjectAssociations();
                break;

            case ObjectType.Sequence:
                Sequence.Fetch(assignableObjectAssignedToId).GetAssignedTimeclockAssignableObjectAssociations();
                break;

            case ObjectType.HyperionInfo:
                HyperionInfo.Fetch(assignableObjectAssignedToId).GetAssignedTimeclockAssignableObjectAssociations();
                break;
            case ObjectType.DaylightingGroup:
                DaylightingGroup.Fetch(assignableObjectAssignedToId).GetAssignedTimeclockAssignableObjectAssociations();
                break;
            case ObjectType.DaliEmergencyTestGroup:
                DaliEmergencyTestGroup.Fetch(assignableObjectAssignedToId).GetAssignedTimeclockAssignableObjectAssociations();
                break;
            case ObjectType.Variable:
                Variable.Fetch(assignableObjectAssignedToId).GetAssignedTimeclockAssignableObjectAssociations();
                break;
            case ObjectType.ThirdPartyDevice:
                ThirdPartyDevice.FetchThirdPartyDevice(assignableObjectAssignedToId).GetAssignedTimeclockAssignableObjectAssociations();
                break;
            default:
                // An unhandled type writes only a debug trace, so the loaded link has no item and
                // ControlType or WriteProperties would fail on it.
                Debug.WriteLineIf(true, "'SetAssignableObject' does not handle the type '" + assignableObjectType.ToString() + "'");
                break;
        }
    }
}
