/*
 * Models one default schedule entry owned by a Schedule: a day of week, an occurrence, and
 * optional lazy links to a ReusableRoutine and a Season, whose start and end dates it exposes with
 * whole-year defaults. Instances come from Create for new entries or from FetchInternal.
 * FetchInternal returns null for ids pending deletion, reuses a cached instance if one exists, and
 * otherwise loads a row either by id or from a reader already positioned on it.
 * InitializeFromDatabase fills the fields, marks the object old and caches it before resolving the
 * associations. The association interfaces hand out getter, setter and unassign delegates, and
 * WriteProperties serializes the current state, including the derived season dates.
 */
namespace Belridor.Gulliver.DomainObjects;

using System;
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities;
using Belridor.PCDesigner.DatabaseAccessServices;

/// <summary>
/// Class to represent a Default Schedule
/// </summary>
public class DefaultSchedule : ProjectDomainObjectBase, IAssociationObject<DefaultSchedule, ReusableRoutine>, IAssociationObject<DefaultSchedule, Season>
{
    #region Properties

    /// <summary>
    /// The day of week.
    /// </summary>
    private DayOfWeekType dayOfWeek;

    /// <summary>
    /// The occurrence.
    /// </summary>
    private OccurrenceType occurrence;

    #region Reference Properties

    /// <summary>
    /// The reusable routine associated with this default schedule
    /// </summary>
    private ReferenceLazyLoad<uint, ObjectType, ReusableRoutine> associatedReusableRoutine;

    /// <summary>
    /// The season associated with this default schedule
    /// </summary>
    private ReferenceLazyLoad<uint, ObjectType, Season> associatedSeason;

    #endregion

    #endregion

    #region Constructors
    /// <summary>
    /// Initializes a new instance of the <see cref="DefaultSchedule"/> class.
    /// </summary>
    private DefaultSchedule()
    {
        // Used only by FetchInternal before a row is loaded; no object type reaches the base here,
        // so it is set directly, and the other fields stay at their defaults until
        // InitializeFromDatabase fills them.
        this.ObjectType = ObjectType.DefaultSchedule;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="DefaultSchedule"/> class.
    /// </summary>
    /// <param name="name">Name of default schedule</param>
    /// <param name="belridorParent">Parent schedule.</param>
    private DefaultSchedule(string name, Schedule belridorParent) : base(ObjectType.DefaultSchedule, name, belridorParent)
    {
        // Initializes the day of week and all kind of week.
        this.dayOfWeek = DayOfWeekType.Sunday;
        // New entries start as Sunday with occurrence All.
        this.occurrence = OccurrenceType.All;
    }
    #endregion

    #region Public Properties
    /// <summary>
    /// Gets or sets the day of week.
    /// </summary>
    /// <value>The day of week.</value>
    public DayOfWeekType DayOfWeek
    {
        get
        {
            return this.dayOfWeek;
        }

        internal set
        {
            // Both setters are internal, so changes from outside go through SetPropertyInternal,
            // which runs business-rule pre-validation first; the change event and dirty mark fire
            // only when the value actually differs.
            if (this.dayOfWeek != value)
            {
                this.dayOfWeek = value;
                this.RaisePropertyChangeAndMarkDirty("DayOfWeek");
            }
        }
    }

    /// <summary>
    /// Gets or sets the occurrence.
    /// </summary>
    /// <value>The occurrence.</value>
    public OccurrenceType Occurrence
    {
        get
        {
            return this.occurrence;
        }

        internal set
        {
            if (this.occurrence != value)
            {
                this.occurrence = value;
                this.RaisePropertyChangeAndMarkDirty("Occurrence");
            }
        }
    }

    /// <summary>
    /// Gets the start month.
    /// </summary>
    /// <value>The start month.</value>
    public MonthOfYear StartMonth
    {
        get
        {
            // With no season linked, the range defaults to the whole year, January 1 through
            // December 31, and WriteProperties stores these derived values.
            if (this.AssociatedSeason == null)
            {
                return MonthOfYear.January;
            }

            return this.AssociatedSeason.StartMonth;
        }
    }

    /// <summary>
    /// Gets the start day of start month.
    /// </summary>
    /// <value>The start day of start month.</value>
    public uint StartDayOfStartMonth
    {
        get
        {
            if (this.AssociatedSeason == null)
            {
                // Paired with the month defaults, 1 and 31 give the January 1 to December 31 span.
                return 1;
            }

            return this.AssociatedSeason.StartDayOfStartMonth;
        }
    }

    /// <summary>
    /// Gets the end month.
    /// </summary>
    /// <value>The end month.</value>
    public MonthOfYear EndMonth
    {
        get
        {
            if (this.AssociatedSeason == null)
            {
                return MonthOfYear.December;
            }

            return this.AssociatedSeason.EndMonth;
        }
    }

    /// <summary>
    /// Gets the end day of end month.
    /// </summary>
    /// <value>The end day of end month.</value>
    public uint EndDayOfEndMonth
    {
        get
        {
            if (this.AssociatedSeason == null)
            {
                return 31;
            }

            return this.AssociatedSeason.EndDayOfEndMonth;
        }
    }

    /// <summary>
    /// Gets the Associated ReusableRoutine.
    /// </summary>
    /// <value>The Associated ReusableRoutine</value>
    public ReusableRoutine AssociatedReusableRoutine
    {
        get
        {
            // The lazy reference is null until SetAssociatedReusableRoutine or
            // LoadAssociatedReusableRoutine creates it; reading Value resolves the referenced
            // routine.
            if (this.associatedReusableRoutine != null)
            {
                return this.associatedReusableRoutine.Value;
            }

            return null;
        }
    }

    /// <summary>
    /// Gets the Associated Season.
    /// </summary>
    /// <value>The Associated Season</value>
    public Season AssociatedSeason
    {
        get
        {
            // Only SetAssociatedSeason creates this reference, because the season association
            // registers no load delegate.
            if (this.associatedSeason != null)
            {
                return this.associatedSeason.Value;
            }

            return null;
        }
    }
    #endregion

    #region Fetch & create
    /// <summary>
    /// Fetches the internal.
    /// </summary>
    /// <param name="id">The id of the object to be fetched.</param>
    /// <param name="reader">The data reader.</param>
    /// <returns>The fetched object</returns>
    private static DefaultSchedule FetchInternal(uint id, IBelridorDataReader reader)
    {
        // Ids pending deletion are hidden before the cache is consulted, so even a cached instance
        // is not returned for them.
        if (DeleteManager.IsContained(ObjectType.DefaultSchedule, id))
        {
            return null;
        }

        // A cached instance is returned as it is, and in that case the reader's row is ignored, so
        // it never refreshes an object that is already loaded.
        var defaultSchedule = Cache.GetCache().Get(ObjectType.DefaultSchedule, id) as DefaultSchedule;
        if (defaultSchedule == null)
        {
            defaultSchedule = new DefaultSchedule();
            if (reader == null)
            {
                // With no reader, the row is fetched by id; if the query returns no row, the new
                // instance is left unloaded and uncached.
                defaultSchedule.DBFetch(id);
            }
            else
            {
                defaultSchedule.InitializeFromDatabase(reader);
            }
        }

        // Both cached and newly loaded instances pass through ValidateAndReturn.
        return DomainObjectBase.ValidateAndReturn(defaultSchedule);
    }

    /// <summary>
    /// Creates a new default schedule.
    /// </summary>
    /// <param name="name">Name of object to be created.</param>
    /// <param name="belridorParent">The parent schedule.</param>
    /// <returns>New Default Schedule</returns>
    internal static DefaultSchedule Create(string name, Schedule belridorParent)
    {
        return new DefaultSchedule(name, belridorParent);
    }

    /// <summary>
    /// Creates the new if not in cache else return cached version.
    /// </summary>
    /// <param name="reader">The reader.</param>
    /// <returns>Default schedule.</returns>
    internal static DefaultSchedule CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
    {
        // The reader must be positioned on a row, and that row's id decides whether the cached
        // instance is reused.
        return FetchInternal(GetDefaultScheduleIdFromReader(reader), reader);
    }

    /// <summary>
    /// Fetches a default schedule based on a ID
    /// </summary>
    /// <param name="id">ID of the default schedule</param>
    /// <returns>Fetched default schedule</returns>
    public static DefaultSchedule Fetch(uint id)
    {
        return FetchInternal(id, null);
    }

    /// <summary>
    /// Gets the default schedule id from reader.
    /// </summary>
    /// <param name="reader">The IBelridorDataReader.</param>
    /// <returns>Default schedule ID</returns>
    public static uint GetDefaultScheduleIdFromReader(IBelridorDataReader reader)
    {
        // The column is read as a nullable value and cast, so a null DefaultScheduleID cannot be
        // read through this method; casting the null throws.
        return (uint)reader.GetUInt32("DefaultScheduleID");
    }

    /// <summary>
    /// DBs the fetch of the base object.
    /// </summary>
    /// <param name="id">The ID to be fetched.</param>
    protected void DBFetch(uint id)
    {
        // Only the first row returned by sel_DefaultSchedule is used.
        using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_DefaultSchedule"))
        {
            provider.Add("@InpDefaultScheduleID", id);
            IBelridorDataReader reader = provider.ExecuteReader();
            if (reader.Read())
            {
                this.InitializeFromDatabase(reader);
            }
        }
    }

    /// <summary>
    /// Initializes from the database reader.
    /// </summary>
    /// <param name="reader">The reader.</param>
    protected override void InitializeFromDatabase(IBelridorDataReader reader)
    {
        // SuppressEvent stays on for the whole load, including the association fetches below, and
        // is cleared at the end.
        this.SuppressEvent = true;
        this.id = GetDefaultScheduleIdFromReader(reader);
        uint originalObjectId = reader.GetNotNullUInt32("WhereUsedId");
        // The id recorded here through SetWhereUsed is written back by WriteProperties through
        // GetWhereUsedId.
        this.SetWhereUsed(originalObjectId);
        this.name = (string)reader.GetNotNullString("Name");
        this.databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
        this.sortOrder = (int)reader.GetNotNullInt32("SortOrder");
        if (reader.GetInt32("DayOfWeek") != null)
        {
            // A null DayOfWeek column leaves the field at the enum default from the parameterless
            // constructor. The integer is turned into an invariant-culture string and parsed, and
            // Enum.Parse accepts numeric strings even when no named member has that value.
            this.dayOfWeek = (DayOfWeekType)Enum.Parse(typeof(DayOfWeekType), reader.GetNotNullInt32("DayOfWeek").ToString(I18NManager.InvariantCulture));
        }

        // Occurrence is cast directly from the stored unsigned value, with no parse step.
        this.occurrence = (OccurrenceType)reader.GetNotNullUInt32("Occurrence");
        this.needsTransfer = reader.GetBool("NeedsTransfer");

        // The parent is held lazily and resolved through Schedule.Fetch on first use, so loading a
        // child does not load its schedule at this point.
        this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentScheduleID"), Schedule.Fetch));

        // MarkOld and the cache entry come before the association fetches. As a result, a lookup
        // of this id made while the routine or season loads its assigned default schedules finds
        // this instance instead of starting another load.
        this.MarkOld();

        // add to cache
        Cache.GetCache().Add(this);

        // Set Association.
        if (reader.GetUInt32("AssociatedReusableRoutineID") != null)
        {
            // This step loads the routine's assigned default schedules and discards the result,
            // and deleted routines are skipped. This object's own routine reference is not
            // assigned in this method; LoadAssociatedReusableRoutine, registered as the load
            // delegate, assigns it without marking dirty.
            ReusableRoutine associatedReusableRoutine = ReusableRoutine.Fetch(reader.GetNotNullUInt32("AssociatedReusableRoutineID"));
            if (associatedReusableRoutine != null && !associatedReusableRoutine.IsDeleted)
            {
                associatedReusableRoutine.GetAssignedDefaultSchedules();
            }
        }

        if (reader.GetUInt32("AssociatedSeasonID") != null)
        {
            // The season is handled the same way as the routine, but the season association
            // registers no load delegate.
            Season associatedSeason = Season.Fetch(reader.GetNotNullUInt32("AssociatedSeasonID"));
            if (associatedSeason != null && !associatedSeason.IsDeleted)
            {
                associatedSeason.GetAssignedDefaultSchedules();
            }
        }

        this.SuppressEvent = false;
    }

    /// <summary>
    /// This method is used to remove the object from the object model.
    /// </summary>
    protected override void DeleteDescendants()
    {
        // No Child object exists for Default schedule
    }
    #endregion

    #region Cloning

    /// <summary>
    /// Performs the Cloning .Creates a new object of the same type and copies all of the persisted property values from this object to the target object.
    /// </summary>
    /// <param name="parent">The Parent object to be cloned under.</param>
    /// <returns>The cloned object</returns>
    protected override DomainObjectBase CloneInternal(DomainObjectBase parent)
    {
        DefaultSchedule targetDefaultSchedule = null;
        // Cloning is supported only under a Schedule; any other parent throws
        // NotImplementedException.
        if (parent.ObjectType == ObjectType.Schedule)
        {
            // The clone is created through the parent's AddNewDefaultSchedule under the same name,
            // and the source-to-clone pair goes into the clipboard cache; IDictionary.Add throws
            // if this source is already a key there.
            targetDefaultSchedule = ((Schedule)parent).AddNewDefaultSchedule(this.Name);
            ((IDictionary<object, object>)ClipboardContext.Instance.Cache).Add(this, targetDefaultSchedule);
        }
        else
        {
            throw new NotImplementedException("Cannot create clone  for " + this.GetType().ToString() + "parent" + parent.GetType().ToString() + ".");
        }

        // Properties are copied only after the clone is attached to its parent.
        this.CopySingleChildPropertyInternal(targetDefaultSchedule);
        return targetDefaultSchedule;
    }

    /// <summary>
    /// Performs the Property copy by operating on the given target object.
    /// </summary>
    /// <param name="target">The target object.</param>
    protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
    {
        (target as DefaultSchedule).DayOfWeek = this.DayOfWeek;
        (target as DefaultSchedule).Occurrence = this.Occurrence;
    }

    /// <summary>
    /// Checks if the target object is a clone of this default schedule.
    /// </summary>
    /// <param name="target">the target default schedule object.</param>
    /// <returns>True if target is a clone of this default schedule else false.</returns>
    protected override bool IsCloneOfInternal(DomainObjectBase target)
    {
        // A target that is not a DefaultSchedule makes this cast throw InvalidCastException, and
        // the comparison below looks at DayOfWeek alone.
        DefaultSchedule targetDefaultSchedule = (DefaultSchedule)target;

        if (this.DayOfWeek != targetDefaultSchedule.DayOfWeek)
        {
            return false;
        }

        return true;
    }
    #endregion

    /// <summary>
    /// Sets the specified property name.
    /// </summary>
    /// <param name="propertyName">Name of the property.</param>
    /// <param name="propertyValue">The property value.</param>
    /// <returns>Old value of the property</returns>
    public override object SetPropertyInternal(string propertyName, object propertyValue)
    {
        // Pre-validation runs for every property name, including names passed on to the base,
        // before any old value is read or any field changes.
        BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);
        object oldValue;
        switch (propertyName)
        {
            case "DayOfWeek":
                oldValue = this.DayOfWeek;
                // DayOfWeek is unboxed directly, whereas Occurrence below goes through
                // Convert.ToUInt32 and so accepts any convertible numeric value, such as a boxed
                // byte or int.
                this.DayOfWeek = (DayOfWeekType)propertyValue;
                break;
            case "Occurrence":
                oldValue = this.Occurrence;
                this.Occurrence = (OccurrenceType)Convert.ToUInt32(propertyValue);
                break;
            default:
                // Other names go to the base, whose return value supplies the old value.
                oldValue = base.SetPropertyInternal(propertyName, propertyValue);
                break;
        }

        return oldValue;
    }

    /// <summary>
    /// Sets the association callback.
    /// </summary>
    /// <param name="callbackMethods">callback method.</param>
    void IAssociationObject<DefaultSchedule, ReusableRoutine>.SetAssociationCallback(AssociationCallbackMethods<DefaultSchedule, ReusableRoutine> callbackMethods)
    {
        // The unassign delegate is fixed at this call: the null delegate when no routine is
        // linked, otherwise UnassignDefaultSchedule bound to the routine linked right now. A later
        // change of routine is not reflected until the callbacks are set again.
        callbackMethods.SetCallbackMethods(this.GetAssociatedReusableRoutine, this.SetAssociatedReusableRoutine, this.AssociatedReusableRoutine == null ? callbackMethods.NullUnassignDelegate : this.AssociatedReusableRoutine.UnassignDefaultSchedule, this.LoadAssociatedReusableRoutine);
    }

    /// <summary>
    /// Sets the association callback.
    /// </summary>
    /// <param name="callbackMethods">callback method.</param>
    void IAssociationObject<DefaultSchedule, Season>.SetAssociationCallback(AssociationCallbackMethods<DefaultSchedule, Season> callbackMethods)
    {
        // Works like the routine association, but only three delegates are passed and there is no
        // load method.
        callbackMethods.SetCallbackMethods(this.GetAssociatedSeason, this.SetAssociatedSeason, this.AssociatedSeason == null ? callbackMethods.NullUnassignDelegate : this.AssociatedSeason.UnassignDefaultSchedule);
    }

    /// <summary>
    /// Gets the associated reusable routine.
    /// </summary>
    /// <returns>Associated ReusableRoutine</returns>
    private ReusableRoutine GetAssociatedReusableRoutine()
    {
        return this.AssociatedReusableRoutine;
    }

    /// <summary>
    /// Sets the associated reusable routine.
    /// </summary>
    /// <param name="newReusableRoutine">New associated ReusableRoutine</param>
    private void SetAssociatedReusableRoutine(ReusableRoutine newReusableRoutine)
    {
        // When a reference already exists, only its Value changes, and the event and dirty mark
        // fire only if the routine differs; the first assignment always raises them, even for
        // null.
        if (this.associatedReusableRoutine != null)
        {
            if (this.associatedReusableRoutine.Value != newReusableRoutine)
            {
                this.associatedReusableRoutine.Value = newReusableRoutine;
                this.RaisePropertyChangeAndMarkDirty("AssociatedReusableRoutine");
            }
        }
        else
        {
            this.associatedReusableRoutine = new ReferenceLazyLoad<uint, ObjectType, ReusableRoutine>(newReusableRoutine);
            this.RaisePropertyChangeAndMarkDirty("AssociatedReusableRoutine");
        }
    }

    /// <summary>
    /// Loads the associated reusable routine.
    /// </summary>
    /// <param name="newReusableRoutine">New associated ReusableRoutine</param>
    private void LoadAssociatedReusableRoutine(ReusableRoutine newReusableRoutine)
    {
        // Same steps as SetAssociatedReusableRoutine but with no event and no dirty mark, so
        // linking during a load does not flag the object as changed.
        if (this.associatedReusableRoutine != null)
        {
            if (this.associatedReusableRoutine.Value != newReusableRoutine)
            {
                this.associatedReusableRoutine.Value = newReusableRoutine;
            }
        }
        else
        {
            this.associatedReusableRoutine = new ReferenceLazyLoad<uint, ObjectType, ReusableRoutine>(newReusableRoutine);
        }
    }

    /// <summary>
    /// Gets the associated season.
    /// </summary>
    /// <returns>Associated Season</returns>
    private Season GetAssociatedSeason()
    {
        return this.AssociatedSeason;
    }

    /// <summary>
    /// Sets the associated season.
    /// </summary>
    /// <param name="newSeason">New associated Season</param>
    private void SetAssociatedSeason(Season newSeason)
    {
        // Season counterpart of SetAssociatedReusableRoutine, with the same first-assignment
        // behavior.
        if (this.associatedSeason != null)
        {
            if (this.associatedSeason.Value != newSeason)
            {
                this.associatedSeason.Value = newSeason;
                this.RaisePropertyChangeAndMarkDirty("AssociatedSeason");
            }
        }
        else
        {
            this.associatedSeason = new ReferenceLazyLoad<uint, ObjectType, Season>(newSeason);
            this.RaisePropertyChangeAndMarkDirty("AssociatedSeason");
        }
    }

    /// <summary>
    /// Writes the properties to the writer.
    /// </summary>
    /// <param name="writer">The IWriter.</param>
    internal override void WriteProperties(IWriter writer)
    {
        // Id and NeedsTransfer are written for every object, the rest only for objects that are
        // not deleted, so a deleted entry yields just those two values.
        writer.Write("Id", this.Id);

        if (!this.IsDeleted)
        {
            writer.Write("WhereUsedId", this.GetWhereUsedId());
            writer.Write("ObjectType", this.ObjectType);
            // The parent must be resolvable here to supply its id and type.
            writer.Write("ParentScheduleID", this.BelridorParent.Id);
            writer.Write("ParentType", (ushort)this.BelridorParent.ObjectType);
            writer.Write("DesignRevision", (ushort)SoftwareRevision.DesignRevisionNumber);
            writer.Write("DatabaseRevision", this.DatabaseRevision);
            writer.Write("SortOrder", this.SortOrder);
            writer.Write("Name", this.Name);
            // Enum and day values are narrowed to byte. The season dates come from the derived
            // getters, so an entry without a season writes January 1 through December 31.
            writer.Write("DayOfWeek", (byte)this.DayOfWeek);
            writer.Write("Occurrence", (byte)this.Occurrence);
            writer.Write("StartMonth", (byte)this.StartMonth);
            writer.Write("StartDayOfStartMonth", (byte)this.StartDayOfStartMonth);
            writer.Write("EndMonth", (byte)this.EndMonth);
            writer.Write("EndDayOfEndMonth", (byte)this.EndDayOfEndMonth);

            if (this.AssociatedReusableRoutine != null)
            {
                writer.Write("AssociatedReusableRoutineId", this.AssociatedReusableRoutine.Id);
            }
            else
            {
                // A typed null uint? marks a missing link, so the writer gets a nullable value
                // rather than an untyped null.
                writer.Write("AssociatedReusableRoutineId", (uint?)null);
            }

            if (this.AssociatedSeason != null)
            {
                writer.Write("AssociatedSeasonID", this.AssociatedSeason.Id);
            }
            else
            {
                writer.Write("AssociatedSeasonID", (uint?)null);
            }
        }

        writer.Write("NeedsTransfer", this.NeedsTransfer);
    }

    /// <summary>
    /// Loads the all default schedule from DB.
    /// </summary>
    /// <param name="reader">The reader.</param>
    public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
    {
        // The loop walks every result set: when the current set runs out, NextResult moves to the
        // next one, and the loop ends once none remain.
        while (true)
        {
            if (!reader.Read())
            {
                if (reader.NextResult())
                {
                    continue;
                }

                break;
            }

            // Each row either creates and caches a new instance or returns the cached one; the
            // result is discarded because new instances enter the cache during
            // InitializeFromDatabase.
            CreateNewIfNotInCacheElseReturnCachedVersion(reader);
        }
    }
}
