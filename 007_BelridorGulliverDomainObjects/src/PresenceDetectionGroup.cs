/*
 * Models a group, owned by a rentable space, that gathers presence indicators (control-station
 * devices, doors and occupancy groups) and holds four vacancy timeouts. Every load goes through
 * FetchInternal, which returns the cached instance when there is one; otherwise
 * InitializeFromDatabase fills the fields from a row and then adds the object to the cache. The
 * timeout properties are set through SetProperty and handled in SetPropertyInternal, where
 * business rules are checked first and the object is marked dirty only when a value really
 * changes. The association list is built and fetched lazily on first use. The public constructor
 * fills that list with default associations taken from the parent space's leaf areas.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.DomainObjects;

/// <summary>
/// Class representing presence detection group domain object
/// </summary>
[BelridorLogging]
public class PresenceDetectionGroup : ProjectDomainObjectBase
{
    #region private members

    /// <summary>
    /// Stays null until ChildPDGroupPDIndicatorAssociations is first read, which creates and
    /// fetches it.
    /// </summary>
    private PDGroupPDIndicatorAssociationList? childPDGroupPDIndicatorAssociations;
    /// <summary>
    /// Defaults for a newly created group; InitializeFromDatabase replaces them with stored values
    /// that are read as unsigned 16-bit numbers, so loaded values lie between 0 and 65535.
    /// </summary>
    private int initialVacancyTimeoutInSeconds = 1825;
    private int delayedVacancyTimeoutInSeconds = 900;
    private int gracePeriodTimeoutInSeconds = 15;
    private int failsafeTimeoutSeconds = 5;

    #endregion

    /// <summary>
    /// Only FetchInternal calls this, and InitializeFromDatabase fills the fields right after;
    /// ObjectType is set here because the base constructor that takes a name and a parent is not
    /// used.
    /// </summary>
    private PresenceDetectionGroup()
    {
        ObjectType = ObjectType.PresenceDetectionGroup;
    }

    /// <summary>
    /// Creates a new PresenceDetectionGroup
    /// </summary>
    /// <param name="name">Name of the presence detection group</param>
    /// <param name="belridorParent">Parent of the preesence detection group</param>
    public PresenceDetectionGroup(string name, ProjectDomainObjectBase belridorParent) : base(
        ObjectType.PresenceDetectionGroup, name, belridorParent)
    {
        // Runs after the base constructor has set the parent; the parent must be a RentableSpace,
        // or the cast inside leaves null and the call throws a NullReferenceException.
        CreateDefaultPresenceDetectionIndicatorAssociations();
    }

    /// <summary>
    /// The governing timeout used before any of the PD indicators have been vacant long enough to become actively
    /// contributing PD indicators.
    /// </summary>
    public int InitialVacancyTimeoutInSeconds
    {
        get => initialVacancyTimeoutInSeconds;

        // The value reaches the field through SetPropertyInternal, so the business-rule check and
        // the dirty marking apply.
        set => SetProperty(nameof(InitialVacancyTimeoutInSeconds), value);
    }

    /// <summary>
    /// Controlling timeout if any of the actively contributing PD Indicators lose their vacancy <br />
    /// and then become vacant again after satisfying the initial vacancy. If more available then it's taken instead of the initial timeout.<br />
    /// This timeout is meant to keep the space's vacancy time prolonged until all of the control-station devices <br />
    /// and (indirectly) shared calendar occupancy groups have fully timed out before triggering vacancy behavior to the fixtures.
    /// </summary>
    public int DelayedVacancyTimeoutInSeconds
    {
        get => delayedVacancyTimeoutInSeconds;

        set => SetProperty(nameof(DelayedVacancyTimeoutInSeconds), value);
    }

    /// <summary>
    /// Controlling timeout if the last remaining actively contributing PD indicator regains occupancy <br />
    /// and then becomes vacant again after satisfying the initial vacancy, and all individual timeouts for this space <br />
    /// are complete. This timeout is meant to keep the space's vacancy time prolonged a bit longer; holding open the "grace period" for rentable-spaces with many doors.
    /// </summary>
    public int GracePeriodTimeoutInSeconds
    {
        get => gracePeriodTimeoutInSeconds;

        set => SetProperty(nameof(GracePeriodTimeoutInSeconds), value);
    }

    /// <summary>
    /// Controlling timeout that all rooms that contribute to a PD group keep reporting occupancy in the case that the <br />
    /// Smart Bridge does not receive data/time update from the project for equal or longer than the longest calendar occupancy schedule.
    /// </summary>
    public int FailsafeTimeoutSeconds
    {
        get => failsafeTimeoutSeconds;

        set => SetProperty(nameof(FailsafeTimeoutSeconds), value);
    }

    /// <summary>
    /// Observable list of <see cref="PDGroupPDIndicatorAssociation"/>
    /// </summary>
    public BelridorObservableReadOnlyCollection<PDGroupPDIndicatorAssociation> ObservablePDGroupPDIndicatorAssociations =>
        ChildPDGroupPDIndicatorAssociations.GetObservableContents();

    /// <summary>
    /// The first read creates the list with this group as its owner and fetches its rows, and later
    /// reads reuse it; for a new group that first read happens while the constructor adds the
    /// default associations.
    /// </summary>
    private PDGroupPDIndicatorAssociationList ChildPDGroupPDIndicatorAssociations
    {
        get
        {
            if (childPDGroupPDIndicatorAssociations is null)
            {
                childPDGroupPDIndicatorAssociations = new PDGroupPDIndicatorAssociationList(this, nameof(ChildPDGroupPDIndicatorAssociations));
                childPDGroupPDIndicatorAssociations.Fetch();
            }

            return childPDGroupPDIndicatorAssociations;
        }
    }

    /// <summary>
    /// Factory that PresenceDetectionGroupList uses for every group it adds or inserts.
    /// </summary>
    internal static PresenceDetectionGroup Create(string name, ProjectDomainObjectBase belridorParent)
    {
        return new PresenceDetectionGroup(name, belridorParent);
    }

    /// <summary>
    ///     Fetch Presence Detection Group based on Unique Id
    /// </summary>
    /// <param name="id">Unique Id</param>
    /// <returns>Presence Detection Group object</returns>
    public static PresenceDetectionGroup Fetch(uint id)
    {
        // No reader is passed, so FetchInternal runs its own single-row query when the group is
        // not cached.
        return FetchInternal(id, null);
    }

    /// <summary>
    /// Returns null for an id already held by DeleteManager; returns the cached instance if there
    /// is one; otherwise builds a new object from the caller's current row, or from its own query
    /// when reader is null.
    /// </summary>
    private static PresenceDetectionGroup? FetchInternal(uint id, IBelridorDataReader? reader)
    {
        // A group already recorded as deleted is neither returned nor loaded again.
        if (DeleteManager.IsContained(ObjectType.PresenceDetectionGroup, id))
        {
            return null;
        }

        // On a cache hit the reader is not touched, so a cached group keeps its in-memory values
        // and is not refreshed from the row.
        PresenceDetectionGroup? presenceDetectionGroup = (PresenceDetectionGroup?)Cache.GetCache().Get(
            ObjectType.PresenceDetectionGroup, id);

        if (presenceDetectionGroup == null)
        {
            presenceDetectionGroup = new PresenceDetectionGroup();

            if (reader == null)
            {
                using IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_PresenceDetectionGroup");
                dbProvider.Add("@PresenceDetectionGroupID", id);

                reader = dbProvider.ExecuteReader();

                // If the query returns no row, the object keeps its default field values and is
                // never cached, because only InitializeFromDatabase adds to the cache.
                if (reader!.Read())
                {
                    presenceDetectionGroup.InitializeFromDatabase(reader);
                }
            }
            else
            {
                // The caller has already called Read, so the reader sits on this group's row.
                presenceDetectionGroup.InitializeFromDatabase(reader);
            }
        }

        return ValidateAndReturn(presenceDetectionGroup);
    }

    /// <summary>
    /// Loads all PresenceDetectionGroups from the given reader.
    /// </summary>
    /// <param name="reader">DB reader object</param>
    public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
    {
        // A null reader is rejected before any reading is attempted.
        if (reader == null)
        {
            throw new BelridorInvalidArgumentException(I18NStringKey.ArgumentNull, nameof(reader));
        }

        // The outer loop steps through every result set and the inner loop through every row; each
        // row passes through the cache, so a group that is already loaded is not created twice.
        do
        {
            while (reader.Read())
            {
                CreateNewIfNotInCacheElseReturnCachedVersion(reader);
            }
        } while (reader.NextResult());
    }

    private static uint GetObjectIdFromReader(IBelridorDataReader reader)
    {
        // Throws if the id column is null, because .Value is read without a check.
        return reader.GetUInt32("PresenceDetectionGroupID")!.Value;
    }

    internal static PresenceDetectionGroup? CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
    {
        return FetchInternal(GetObjectIdFromReader(reader), reader);
    }

    /// <summary>
    /// Convert values from reader to member fields
    /// </summary>
    /// <param name="reader">The reader</param>
    protected override void InitializeFromDatabase(IBelridorDataReader reader)
    {
        // The earlier flag is saved and restored at the end instead of being reset to false, so a
        // caller that had events suppressed keeps them suppressed.
        var wasSuppressEvent = SuppressEvent;
        SuppressEvent = true;

        // Writes backing fields directly, which skips business-rule prevalidation, change events
        // and dirty marking for loaded values.
        id = reader.GetUInt32("PresenceDetectionGroupID")!.Value;
        name = reader.GetNotNullString(nameof(Name));

        // The parent type is read as Int16 and must be RentableSpace, or SetParent throws.
        SetParent(
            (ObjectType)reader.GetInt16("ParentType")!.Value,
            reader.GetUInt32("ParentID"));

        SetWhereUsed(reader.GetNotNullUInt32("WhereUsedId"));
        sortOrder = reader.GetInt32(nameof(SortOrder))!.Value;
        // Each timeout column is read as an unsigned 16-bit value and widened into an int field.
        initialVacancyTimeoutInSeconds = reader.GetNotNullUInt16(nameof(InitialVacancyTimeoutInSeconds));
        delayedVacancyTimeoutInSeconds = reader.GetNotNullUInt16(nameof(DelayedVacancyTimeoutInSeconds));
        gracePeriodTimeoutInSeconds = reader.GetNotNullUInt16(nameof(GracePeriodTimeoutInSeconds));
        failsafeTimeoutSeconds = reader.GetNotNullUInt16(nameof(FailsafeTimeoutSeconds));

        // Marks the loaded object as persisted once its stored values are in place, before any xid
        // is generated.
        MarkOld();

        xid = reader.GetString(nameof(Xid));

        // Rows stored without an xid receive a generated one at load time.
        if (xid == null)
        {
            generateXID(true);
        }

        SuppressEvent = wasSuppressEvent;

        // Caching happens only after the object is fully initialized, so later FetchInternal calls
        // for this id return this same instance.
        Cache.GetCache().Add(this);
    }

    /// <summary>
    /// Sets parent as given object with its type and id.
    /// </summary>
    /// <param name="parentObjectType">Parent Object Type</param>
    /// <param name="parentID">Parent Object Id</param>
    /// <exception cref="BelridorInvalidArgumentException">Thrown if the <paramref name="parentObjectType"/> is invalid.</exception>
    protected override void SetParent(ObjectType parentObjectType, uint? parentID)
    {
        // Only a RentableSpace is accepted as parent; it is wrapped in a lazy reference that calls
        // RentableSpace.Fetch when first needed, so loading a group does not load its space at
        // once.
        if (parentObjectType == ObjectType.RentableSpace)
        {
            SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, RentableSpace.Fetch));
        }
        else
        {
            throw new BelridorInvalidArgumentException(I18NStringKey.PresenceDetectionGroupParentTypeExpected,
                parentObjectType, ObjectType);
        }
    }
    
    /// <summary>
    /// See <see cref="SetProperty{T}"/>. Denotes how to set timeout in DB in case it has changed.
    /// </summary>
    /// <param name="propertyName">Name of the property to be set</param>
    /// <param name="propertyValue">New value</param>
    /// <exception cref="BelridorInvalidArgumentException"></exception>
    public override object? SetPropertyInternal(string propertyName, object propertyValue)
    {
        // Prevalidation runs for every property name, including names passed on to the base class,
        // and runs before any field changes.
        BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);

        switch (propertyName)
        {
            // Every timeout case returns the old value whether or not it changed; for example,
            // setting 900 when the delayed timeout is already 900 returns 900 and raises no event.
            // propertyValue must be a boxed int, since any other boxed type makes the cast throw
            // InvalidCastException.
            case nameof(InitialVacancyTimeoutInSeconds):
            {
                var oldValue = InitialVacancyTimeoutInSeconds;
                int newValue = (int)propertyValue;
                if (initialVacancyTimeoutInSeconds != newValue)
                {
                    initialVacancyTimeoutInSeconds = newValue;
                    RaisePropertyChangeAndMarkDirty(propertyName);
                }

                return oldValue;
            }
            case nameof(DelayedVacancyTimeoutInSeconds):
            {
                var oldValue = DelayedVacancyTimeoutInSeconds;
                int newValue = (int)propertyValue;
                if (delayedVacancyTimeoutInSeconds != newValue)
                {
                    delayedVacancyTimeoutInSeconds = newValue;
                    RaisePropertyChangeAndMarkDirty(propertyName);
                }

                return oldValue;
            }
            case nameof(GracePeriodTimeoutInSeconds):
            {
                var oldValue = GracePeriodTimeoutInSeconds;
                int newValue = (int)propertyValue;
                if (gracePeriodTimeoutInSeconds != newValue)
                {
                    gracePeriodTimeoutInSeconds = newValue;
                    RaisePropertyChangeAndMarkDirty(propertyName);
                }

                return oldValue;
            }
            case nameof(FailsafeTimeoutSeconds):
            {
                var oldValue = FailsafeTimeoutSeconds;
                int newValue = (int)propertyValue;
                if (failsafeTimeoutSeconds != newValue)
                {
                    failsafeTimeoutSeconds = newValue;
                    RaisePropertyChangeAndMarkDirty(propertyName);
                }

                return oldValue;
            }
            default:
                // Property names other than the four timeouts, such as Name, are handled by the
                // base class.
                return base.SetPropertyInternal(propertyName, propertyValue);
        }
    }

    /// <summary>
    /// See <see cref="ProjectDomainObjectBase.WriteProperties"/>
    /// </summary>
    internal override void WriteProperties(IWriter writer)
    {
        // Id is always written; a deleted group writes only its Id and skips every other field.
        writer.Write(nameof(Id), Id);

        if (!IsDeleted)
        {
            writer.Write(nameof(Name), Name);
            writer.Write("ParentID", BelridorParent.Id);
            // The parent type is narrowed to ushort here and read back as Int16 in
            // InitializeFromDatabase.
            writer.Write("ParentType", (ushort)BelridorParent.ObjectType);
            writer.Write(nameof(SortOrder), SortOrder);
            writer.Write("WhereUsedId", GetWhereUsedId());
            writer.Write(nameof(InitialVacancyTimeoutInSeconds), InitialVacancyTimeoutInSeconds);
            writer.Write(nameof(DelayedVacancyTimeoutInSeconds), DelayedVacancyTimeoutInSeconds);
            writer.Write(nameof(GracePeriodTimeoutInSeconds), GracePeriodTimeoutInSeconds);
            writer.Write(nameof(FailsafeTimeoutSeconds), FailsafeTimeoutSeconds);
            writer.Write(nameof(Xid), Xid);
        }
    }

    /// <summary>
    /// See <see cref="ProjectDomainObjectBase.DeleteDescendants"/>
    /// </summary>
    protected override void DeleteDescendants()
    {
        // Deleting a group deletes all of its indicator associations; reading the property loads
        // the list first if it has not been loaded yet.
        ChildPDGroupPDIndicatorAssociations.DeleteAll();
    }

    internal PDGroupPDIndicatorAssociation AddNewPDGroupPDIndicatorAssociation(ProjectDomainObjectBase associatedObject)
    {
        // AddNew appends to the end of the list, so the new association is the last item, at index
        // Count - 1.
        ChildPDGroupPDIndicatorAssociations.AddNew(associatedObject);
        return ChildPDGroupPDIndicatorAssociations[ChildPDGroupPDIndicatorAssociations.Count - 1];
    }

    internal void DeletePDGroupPDIndicatorAssociation(IPresenceDetectionGroupIndicator pdIndicator)
    {
        // Matches only on the Id of the associated object and takes the first match; when there is
        // no match the method returns without deleting or logging anything.
        PDGroupPDIndicatorAssociation? associationToDelete = ObservablePDGroupPDIndicatorAssociations.FirstOrDefault(
            item => item.AssociatedObject.Id == pdIndicator.Id);
        if (associationToDelete == null)
        {
            return;
        }

        associationToDelete.Delete();
        Log.LogInformation("Presence detection group | Deleted PDGroupPDIndicatorAssociation with Id: {AssociationId}", associationToDelete.Id);
    }

    private void CreateDefaultPresenceDetectionIndicatorAssociations()
    {
        Log.LogInformation("Presence detection: creating default PDGroupPDIndicatorAssociations");
            
        // The areas come from the parent space's area associations, so the parent must already be
        // a RentableSpace that has those associations set.
        var areasSelectedForThisPDGroup = (BelridorParent as RentableSpace)!.ObservableRentableSpaceAreaAssociations.Select(assoc => assoc.AssociatedArea);
        foreach (Area rootAreaSelectedForThisPDGroup in areasSelectedForThisPDGroup)
        {
            // For each leaf area under each selected area, adds every control-station device and
            // door flagged to contribute by default, then the area's assigned occupancy group if
            // it is flagged too.
            foreach(Area nonZoneArea in rootAreaSelectedForThisPDGroup.GetAllLeafAreas(true)){
                nonZoneArea.GetControlStationDevices().Where(csd => csd.ShouldContributeToPresenceDetectionByDefault)
                    .ForEach(csd => AddNewPDGroupPDIndicatorAssociation(csd));
                nonZoneArea.ObservableDoors.Where(door => door.ShouldContributeToPresenceDetectionByDefault)
                    .ForEach(door => AddNewPDGroupPDIndicatorAssociation(door));
                // This value is used without a null check, so every leaf area visited must have an
                // occupancy group assigned.
                OccupancyGroup assignedOccGroup = nonZoneArea.OccupancyGroupAssignedTo;
                if(assignedOccGroup.ShouldContributeToPresenceDetectionByDefault){
                    AddNewPDGroupPDIndicatorAssociation(assignedOccGroup);
                }
            }
        }
    }

    /// <summary>
    /// If the <see cref="InitialVacancyTimeoutInSeconds"/> field is smaller than the
    /// combined <see cref="OccupancyGroup.SensorTimeout"/> and <see cref="OccupancyGroup.SensorManualTimeout"/>,
    /// then the vacancy period will be triggered prematurely.
    /// </summary>
    /// <returns>True if Initial Timeout is too small. False if its ok</returns>
    public bool AreAssociatedOccGroupTimeoutsLargerThanInitialTimeout ()
    {
        // Counts an occupancy group only if one of its areas uses Sensor occupancy control; the
        // limit is (sensor timeout + manual timeout) in minutes × 60 + 25. For example, with 15
        // and 5 minutes the limit is 20 × 60 + 25 = 1225 s, so the default 1825 passes and 1200
        // fails. SensorManualTimeout.Value throws if it is null.
        static bool isInitialTimeoutShortAndSensorOccupied (OccupancyGroup occGroup, int initialTimeout) => occGroup.GetAssociatedAreas()
            .Any (area => area.AreaOccupancyControlType == Area.OccupancyControlType.Sensor) &&
            initialTimeout < (occGroup.SensorTimeout + occGroup.SensorManualTimeout.Value) * 60 + TIMEOUT_BUFFER_IN_SECONDS;

        IEnumerable<ProjectDomainObjectBase> associatedOccGroups = ChildPDGroupPDIndicatorAssociations
            .Select(association => association.AssociatedObject);

        // Returns true when at least one associated occupancy group makes the initial timeout too
        // short; with no occupancy-group associations it returns false.
        return associatedOccGroups.OfType<OccupancyGroup>().Any(occGroup => isInitialTimeoutShortAndSensorOccupied(occGroup, InitialVacancyTimeoutInSeconds));
    }

    /// <summary>
    /// Searches for all associated Occupancy Groups which have an occupancy sensor participating in Area Occupancy Determination
    /// </summary>
    /// <returns>Occupancy Groups associated with Presence Detection Group which have an Occupancy Sensor</returns>
    public IEnumerable<OccupancyGroup> GetAssociatedOccupancyGroupsWithOccSensor ()
    {
        // Each call builds a new list, so callers can change the result without touching the
        // associations.
        List<OccupancyGroup> associatedOccupancyGroupsWithOccSensor = new ();
        IEnumerable<PDGroupPDIndicatorAssociation> occGroupAssns =
            ChildPDGroupPDIndicatorAssociations.Where(assn => assn.AssociatedObject.ObjectType == ObjectType.OccupancyGroup);
        foreach (var occGroupAssn in occGroupAssns)
        {
            // Only the single area from GetAssociatedArea is checked here, while the timeout check
            // above looks at all areas returned by GetAssociatedAreas.
            Area ownerArea = (occGroupAssn.AssociatedObject as OccupancyGroup)!.GetAssociatedArea();
            if (ownerArea.HasOccupancySensorParticipatingInAreaOccupancy())
            {
                associatedOccupancyGroupsWithOccSensor.Add(occGroupAssn.AssociatedObject as OccupancyGroup);
            }
        }
        return associatedOccupancyGroupsWithOccSensor;
    }

    /// <summary>
    /// Returns the associated door objects of this presence detection group.
    /// </summary>
    /// <returns>enumerable collection of door objects</returns>
    public IEnumerable<Door> GetAssociatedDoors ()
    {
        // Each call returns a new list of doors in the same order as their associations.
        List <Door> doors = [];
        
        IEnumerable<PDGroupPDIndicatorAssociation> doorAssns =
            ChildPDGroupPDIndicatorAssociations.Where(assn => assn.AssociatedObject.ObjectType == ObjectType.Door);
        
        foreach(var doorAssn in doorAssns){
            doors.Add(doorAssn.AssociatedObject as Door);
        }
        return doors;
    }

    #region Fields
    
    /// <summary>
    /// Seconds added to the sensor timeouts in
    /// AreAssociatedOccGroupTimeoutsLargerThanInitialTimeout, so the initial timeout must be longer
    /// than the sensor timeouts by at least this amount.
    /// </summary>
    private static readonly int TIMEOUT_BUFFER_IN_SECONDS = 25;

    #endregion

    #region Logger

    /// <exclude/>
    private static ILogger<PresenceDetectionGroup> Log => BelridorLogging<PresenceDetectionGroup>.Log;

    #endregion
}
