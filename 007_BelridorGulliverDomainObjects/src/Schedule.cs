/*
 * Represents one time clock's lighting schedule and owns four child lists: default days, exception
 * dates, one-time dates and recurring exceptions, each fetched from the project database only when
 * first touched. A Schedule comes from the shared cache or from a row of the sel_Schedule query,
 * is filled by InitializeFromDatabase, and then goes into the cache; WriteProperties writes it
 * back. Public add and move calls run through command objects, and the AddNewChildInternal,
 * MoveChildInternal and LoadChildInternal overrides route each child to the list that matches its
 * ObjectType. Changing the default or exception schedule type rewrites the existing child entries
 * so they fit the new type. GetDailyRoutineOnASpecificDate resolves a date by checking one-time
 * entries first, then exceptions, then default days.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Lighting Schedule Object
    /// </summary>
    public partial class Schedule : ProjectDomainObjectBase, IExceptionScheduleContainer
    {
        #region Constructors

        /// <summary>
        /// Parameterless constructor used only by FetchInternal, which fills the object from a
        /// database row straight afterwards. No base values such as name or parent are given here,
        /// so the object type must be set by hand.
        /// </summary>
        private Schedule()
        {
            // Without this line, a schedule loaded from the database would carry no object type.
            // Cache lookups, delete checks and child dispatch all key on the object type.
            this.ObjectType = ObjectType.Schedule;
        }

        /// <summary>
        /// New, unsaved schedule created through Create; the base constructor records the object
        /// type, the name and the owning time clock.
        /// </summary>
        private Schedule(string name, TimeClock belridorParent)
            : base(ObjectType.Schedule, name, belridorParent)
        {
        }

        #endregion
        //List of child objects - occurance types in the schedule
        private OneTimeScheduleList childOneTimeSchedules;
        /// <summary>
        /// Each child list stays null until its lazy property first builds and fetches it, so code
        /// in this class should read the properties, not these fields.
        /// </summary>
        private ExceptionScheduleList childExceptionSchedules;
        private DefaultScheduleList childDefaultSchedules;
        private RecurringExceptionScheduleList childRecurringExceptionSchedules;

        /// <summary>
        /// Year value 0 is what exception entries carry when they repeat every year.
        /// GetExceptionScheduleForDate falls back to it, and SetExceptionScheduleTypeInternal
        /// writes it when switching to RepeatAnnually.
        /// </summary>
        public const int ALL_YEARS = 0;
        internal const byte EXCEPTION_DATE_VALUE = 1;

        /// <summary>
        /// New schedules start as Weekly and RepeatAnnually; InitializeFromDatabase overwrites both
        /// from the stored row.
        /// </summary>
        private DefaultScheduleType defaultScheduleType = DefaultScheduleType.Weekly;
        private ExceptionScheduleType exceptionScheduleType = ExceptionScheduleType.RepeatAnnually;

        //Lazy load collection objects when accessed - prevents overhead of fetching data that will most likely not be needed
        private DefaultScheduleList ChildDefaultSchedules
        {
            // The string passed with this schedule as owner is the property name. After
            // construction, Fetch loads the stored default days once; later reads return the same
            // list.
            get
            {
                if (this.childDefaultSchedules == null)
                {
                    // Construction and fetch happen together, so the field is never left holding
                    // an unfetched list.
                    this.childDefaultSchedules = new DefaultScheduleList(this, "ChildDefaultSchedules");
                    this.childDefaultSchedules.Fetch();
                }
                return this.childDefaultSchedules;
            }
        }

        //Lazy load collection objects when accessed - prevents overhead of fetching data that will most likely not be needed
        private ExceptionScheduleList ChildExceptionSchedules
        {
            // Works the same way as ChildDefaultSchedules: the first read builds the list, owned
            // by this schedule, and fetches the stored exception entries.
            get
            {
                if (this.childExceptionSchedules == null)
                {
                    this.childExceptionSchedules = new ExceptionScheduleList(this, "ChildExceptionSchedules");
                    this.childExceptionSchedules.Fetch();
                }
                return this.childExceptionSchedules;
            }
        }

        //Lazy load collection objects when accessed - prevents overhead of fetching data that will most likely not be needed
        private OneTimeScheduleList ChildOneTimeSchedules
        {
            // Works the same way as ChildDefaultSchedules: the first read builds and fetches the
            // one-time entries; later reads reuse them.
            get
            {
                if (this.childOneTimeSchedules == null)
                {
                    this.childOneTimeSchedules = new OneTimeScheduleList(this, "ChildOneTimeSchedules");
                    this.childOneTimeSchedules.Fetch();
                }
                return this.childOneTimeSchedules;
            }
        }

        /// <summary>
        /// Recurring exceptions load lazily like the other lists. Here the check and the fetch run
        /// under lockObject, so two threads reading at once cannot both create and fetch a list.
        /// </summary>
        private RecurringExceptionScheduleList ChildRecurringExceptionSchedules
        {
            get
            {
                lock (lockObject)
                {
                    if (this.childRecurringExceptionSchedules == null)
                    {
                        this.childRecurringExceptionSchedules = new RecurringExceptionScheduleList(this, "ChildRecurringExceptionSchedules");
                        this.childRecurringExceptionSchedules.Fetch();
                    }
                    return this.childRecurringExceptionSchedules;
                }
            }
        }

        #region Public Access

        /// <summary>
        /// Weekly or Monthly; the setter is internal, so outside code changes it through
        /// SetPropertyInternal.
        /// </summary>
        public DefaultScheduleType DefaultScheduleType
        {
            get { return this.defaultScheduleType; }
            internal set
            {
                // Writing the same value again is ignored, so it neither raises a change event nor
                // marks the schedule dirty.
                if (this.defaultScheduleType != value)
                {
                    defaultScheduleType = value;
                    RaisePropertyChangeAndMarkDirty("DefaultScheduleType");
                }
            }
        }
        #endregion

        #region DB Methods

        /// <summary>
        /// Lock used only by the ChildRecurringExceptionSchedules getter. It is created by the
        /// field initializer, so it exists before any property can be read.
        /// </summary>
        private object lockObject = new object();

        /// <summary>
        /// Fetches a Schedule with the specified id - checks cache through DataAccessManager before doing a hard DB request
        /// </summary>
        /// <param name="id">Id of the Schedule being requested</param>
        /// <returns>The Schedule if found, null otherwise</returns>
        private static Schedule FetchInternal(uint id,IBelridorDataReader reader)
        {
            // A schedule that is waiting to be deleted counts as not found, even if it is still in
            // the cache or the database.
            if (DeleteManager.IsContained(ObjectType.Schedule, id))
                return null;
            // A cached instance is returned as it is; the reader is then not consumed for this
            // object.
            Schedule schedule = Cache.GetCache().Get(ObjectType.Schedule, id) as Schedule;
            if (schedule == null)
            {
                // If no reader is given, DBFetch runs its own query by id; otherwise the current
                // row of the caller's reader is used.
                schedule = new Schedule();
                if (reader == null)
                    schedule.DBFetch(id);
                else
                    schedule.InitializeFromDatabase(reader);
            }
            // Every path, whether cached or newly loaded, ends in the base ValidateAndReturn,
            // which produces the value handed back to callers.
            return DomainObjectBase.ValidateAndReturn(schedule);
        }

        internal static Schedule Create(string name, TimeClock belridorParent)
        {
            // The new schedule is only constructed here; it is not fetched or added to the cache.
            return new Schedule(name, belridorParent);
        }

        internal static Schedule CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            // Reads the id from the reader's current row first, so the caller must have already
            // called Read on the reader.
            uint id = GetScheduleIdFromReader(reader);
            return FetchInternal(id,reader);
        }

        /// <summary>
        /// Fetches a Schedule with the specified id - checks cache through DataAccessManager before doing a hard DB request
        /// </summary>
        /// <param name="id">Id of the Schedule being requested</param>
        /// <returns>The Schedule if found, null otherwise</returns>
        public static Schedule Fetch(uint id)
        {
            // Passing no reader makes FetchInternal query the database itself when the id is not
            // cached.
            return Schedule.FetchInternal(id, null);
        }

        public static uint GetScheduleIdFromReader(IBelridorDataReader reader)
        {
            // ScheduleID is the column that both FetchInternal callers and InitializeFromDatabase
            // take the id from.
            return (uint) reader.GetUInt32("ScheduleID");
        }
        /// <summary>
        /// Fetch the Schedule from the DB - should only be called by Belridor.PCDesigner.DatabaseAccessServices
        /// </summary>
        /// <param name="id">Id of the Schedule being requested</param>
        protected void DBFetch(uint id)
        {
            // The provider is disposed when the block ends, so the reader must be consumed inside
            // this block.
            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_Schedule"))
            {
                provider.Add("@InpScheduleID", id);
                IBelridorDataReader reader = provider.ExecuteReader();
                // Only the first row is used. If the query returns no row, the object keeps its
                // default field values and is not added to the cache.
                if (reader.Read())
                    this.InitializeFromDatabase(reader);
            }
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Events are suppressed while fields are filled, so loading does not look like a user
            // edit; they are turned back on before the object is cached.
            this.SuppressEvent = true;

            this.id = GetScheduleIdFromReader(reader);

            // WhereUsedId is read with a not-null accessor, so a missing value still yields a
            // number to pass to SetWhereUsed.
            uint parentID = (uint)reader.GetNotNullUInt32("WhereUsedId");
            this.SetWhereUsed(parentID);

            this.name = reader.GetNotNullString("Name");
            this.databaseRevision = this.GetDatabaseRevisionFromReader(reader);
            this.sortOrder = this.GetSortOrderFromReader(reader);
            // Both types are stored as integers and cast straight to their enums; WriteProperties
            // writes them back as uint.
            this.defaultScheduleType = (DefaultScheduleType)reader.GetNotNullInt32("DefaultScheduleType");
            this.exceptionScheduleType = (ExceptionScheduleType)reader.GetNotNullInt32("ExceptionScheduleType");
            this.needsTransfer = reader.GetBool("NeedsTransfer");

            // The parent time clock is not loaded now. Only its id is stored, and TimeClock.Fetch
            // runs when the parent is first needed.
            this.SetParent(new Infrastructure.ReferenceLazyLoad.ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentTimeClockID"), TimeClock.Fetch));

            // MarkOld flags the object as already persisted, so the next save is treated as an
            // update of an existing row.
            this.MarkOld();

            this.SuppressEvent = false;
            // The object enters the cache only after every field is set, so a cache lookup never
            // returns a half-filled schedule.
            Cache.GetCache().Add(this);
        }

        #endregion

        /// <summary>
        /// Reading each lazy property first fetches any children not yet loaded, so DeleteAll
        /// reaches stored rows as well as those already in memory.
        /// </summary>
        protected override void DeleteDescendants()
        {
            this.ChildOneTimeSchedules.DeleteAll();
            this.ChildExceptionSchedules.DeleteAll();
            this.ChildDefaultSchedules.DeleteAll();
            this.ChildRecurringExceptionSchedules.DeleteAll();
        }
        #region Clone

        /// <summary>
        /// Runs during paste. It does anything only when the clipboard cache already maps this
        /// schedule to its copy; otherwise it returns null.
        /// </summary>
        protected override DomainObjectBase CloneInternal(DomainObjectBase parent)
        {
            Schedule newSchedule = null;
            if (Infrastructure.GuiFramework.ClipboardContext.Instance.Cache.ContainsKey(this))
            {
                newSchedule = (Schedule)Infrastructure.GuiFramework.ClipboardContext.Instance.Cache[this];
                // Only a time clock may be the paste target. Into the copy it pastes the default
                // and exception lists; the one-time and recurring lists are not pasted here.
                if (parent.ObjectType == ObjectType.TimeClock)
                {
                    TimeClock timeClock = (TimeClock)parent;
                    ChildDefaultSchedules.PasteAllIn(newSchedule);
                    ChildExceptionSchedules.PasteAllIn(newSchedule);
                }
                else
                    throw new NotImplementedException("Cannot create clone  for " + this.GetType().ToString() + "parent" + parent.GetType().ToString() + ".");

                // After the children are pasted, the default schedule type is copied onto the new
                // schedule.
                CopySingleChildPropertyInternal(newSchedule);
            }
            return newSchedule;
        }

        /// <summary>
        /// Casts the target to Schedule without a check, so the target must be a Schedule.
        /// </summary>
        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            //Copy Default Schedule Type from schedule being cut
            ((Schedule)target).DefaultScheduleType = this.DefaultScheduleType;
        }

        /// <summary>
        /// Two schedules count as clones when their default lists, exception lists and default
        /// schedule type all match; one-time and recurring entries are not compared.
        /// </summary>
        protected override bool IsCloneOfInternal(DomainObjectBase target)
        {
            Schedule schedule = (Schedule)target;
            return this.ChildDefaultSchedules.IsCloneOf(schedule.ChildDefaultSchedules)
                && this.ChildExceptionSchedules.IsCloneOf(schedule.ChildExceptionSchedules)
                && this.DefaultScheduleType == schedule.DefaultScheduleType;
        }

        #endregion

        /// <summary>
        /// Public SetProperty method - Makes sure property name is exposed to external sources that want to set a property.
        /// </summary>
        /// <param name="propertyName">Name of property.</param>
        /// <param name="propertyValue">Value of property.</param>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Business rules are checked before any field changes, so a rule that rejects the
            // value leaves the schedule as it was.
            Infrastructure.BusinessRuleFramework.BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);

            object oldValue;

            switch (propertyName)
            {
                // The value is cast to DefaultScheduleType without a check, so a value of another
                // type throws InvalidCastException.
                case "DefaultScheduleType":
                    oldValue = this.DefaultScheduleType;
                    this.UpdateDefaultSchedules((DefaultScheduleType)propertyValue);
                    this.DefaultScheduleType = (DefaultScheduleType)propertyValue;
                    break;
                // The exception schedule type cannot be set by property name and always throws
                // here. It is changed through SetExceptionScheduleType, which also takes the year
                // the existing entries need.
                case  "ExceptionScheduleType":
                    throw new Infrastructure.ExceptionFramework.BelridorException(I18NStringKey.CMSC_UNHANDLED_SwitchCaseValue);
                default:
                    // Any other property name goes to the base class, which also supplies the
                    // previous value.
                    oldValue = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }
            
            // The caller gets back the value the property held before the change.
            return oldValue; 
        }

        //This function deals with changing periodicity of the default schedule.
        //This function will either add a new default schedule thats a clone of its counterpart or hard delete it
        //Called through SetProperty by the command processor when we want to undo or redo this action and the data must remain valid.
        private void UpdateDefaultSchedules(DefaultScheduleType scheduleType)
        {
            // Returns at once if the type is unchanged, so the child rewrite runs only on a real
            // change of type.
            if (this.defaultScheduleType == scheduleType)
            {
                return;
            }

            // Switching to Weekly keeps one entry per weekday. First entries turn into All
            // entries, and later occurrences are removed after their routine link is dropped.
            if (scheduleType == DefaultScheduleType.Weekly)
            {                
                List<DefaultSchedule> schedulesToBeDeleted = new List<DefaultSchedule>();
                foreach (DefaultSchedule defaultSchedule in this.GetChildDefaultSchedules())
                {
                    // All entries already fit the weekly layout and are left alone.
                    if (defaultSchedule.Occurrence != OccurrenceType.All)
                    {
                        // Relies on the enum's underlying order: any occurrence that sorts after
                        // First, such as a second or last week of the month, is removed.
                        if (defaultSchedule.Occurrence > OccurrenceType.First)
                        {
                            if (defaultSchedule.AssociatedReusableRoutine != null)
                            {
                                defaultSchedule.AssociatedReusableRoutine.UnassignDefaultSchedule(defaultSchedule);
                            }
                            // Deletion waits until the loop ends, so the list being walked is not
                            // changed during enumeration.
                            schedulesToBeDeleted.Add(defaultSchedule);
                        }
                        else if (defaultSchedule.Occurrence == OccurrenceType.First)
                        {
                            // Example: a Monday entry with Occurrence First becomes the single
                            // weekly Monday entry with Occurrence All.
                            defaultSchedule.Occurrence = OccurrenceType.All;
                        }
                    }
                }
                foreach (DefaultSchedule defaultScheduleToBeDeleted in schedulesToBeDeleted)
                {
                    defaultScheduleToBeDeleted.Delete();
                }
            }
            else if (scheduleType == DefaultScheduleType.Monthly)
            {                
                // Walks a snapshot copy, because AddNewDefaultSchedule below adds to the live list
                // while this loop runs.
                foreach (DefaultSchedule defaultSchedule in new List<DefaultSchedule>(this.GetChildDefaultSchedules()))
                {
                    // Only All entries are expanded; entries that already carry a monthly
                    // occurrence are kept as they are.
                    if (defaultSchedule.Occurrence == OccurrenceType.All)
                    {
                        // Makes one new entry for each occurrence value except Unknown, First and
                        // All, the value the source entry carries. The source entry then becomes
                        // the First entry.
                        foreach (OccurrenceType futureOccurence in Enum.GetValues(typeof(OccurrenceType)))
                        {
                            //skip First - it will only exist if monthlydefaultscheduletype
                            //and skip any occurrences that already exist
                            if (futureOccurence != OccurrenceType.Unknown
                                && futureOccurence != OccurrenceType.First
                                && futureOccurence != defaultSchedule.Occurrence)
                            {
                                // Each new entry goes through the undoable add command and copies
                                // the source's weekday and its season and routine assignments.
                                // Every occurrence of that weekday then runs the same routine as
                                // before.
                                DefaultSchedule newDefaultSchedule = this.AddNewDefaultSchedule();
                                newDefaultSchedule.Occurrence = futureOccurence;
                                newDefaultSchedule.DayOfWeek = defaultSchedule.DayOfWeek;
                                // Need to assign them to the corresponding routines 
                                if (defaultSchedule.AssociatedSeason != null)
                                {
                                    defaultSchedule.AssociatedSeason.AssignDefaultSchedule(newDefaultSchedule);
                                }
                                if (defaultSchedule.AssociatedReusableRoutine != null)
                                {
                                    defaultSchedule.AssociatedReusableRoutine.AssignDefaultSchedule(newDefaultSchedule);
                                }
                            }
                        }

                        // This check is always true here, because the outer test already required
                        // All; so the source entry becomes the First occurrence.
                        if (defaultSchedule.Occurrence == OccurrenceType.All)
                        {
                            defaultSchedule.Occurrence = OccurrenceType.First;
                        }
                    }
                }
            }
        }

        //This function deals with changing periodicity of the exception schedule.
        //This function will either add a new exception schedule thats a clone of its counterpart or hard delete it
        //Called through SetProperty by the command processor when we want to undo or redo this action and the data must remain valid.
        //Year is only valid if scheduleType is DifferentForEachYear.
        internal void SetExceptionScheduleTypeInternal(ExceptionScheduleType exceptionScheduleType, int year)
        {
            // Nothing happens, and no event is raised, when the type is already the requested one.
            if (exceptionScheduleType != this.ExceptionScheduleType)
            {
                // The field is set before the children are changed, so any code reached through
                // the child updates already sees the new type.
                this.exceptionScheduleType = exceptionScheduleType;

                // Switching to RepeatAnnually keeps only the entries of the given year, changing
                // them to Year 0. Example: with year 2030, entries for 2030 become yearly and
                // entries for every other year are removed.
                if (exceptionScheduleType == ExceptionScheduleType.RepeatAnnually)
                {
                    List<ExceptionSchedule> schedulesToBeDeleted = new List<ExceptionSchedule>();
                    foreach (ExceptionSchedule exceptionSchedule in GetExceptionSchedules())
                    {
                        // Entries that already carry Year 0 are deleted too, unless the year
                        // passed in is 0.
                        if (exceptionSchedule.Year != year)
                        {
                            //This ensures that any elements using this exception schedule will no longer be able to
                            if (exceptionSchedule.AssociatedReusableRoutine != null)
                            {
                                exceptionSchedule.AssociatedReusableRoutine.UnassignExceptionSchedule(exceptionSchedule);
                            }
                            schedulesToBeDeleted.Add(exceptionSchedule);
                        }
                        else
                        {
                            // Uses the child's SetProperty rather than its field, so the year
                            // change goes through the child's normal property path.
                            exceptionSchedule.SetProperty("Year", 0);
                        }
                    }
                    
                    // Deletions run after the loop so the collection being walked is not changed
                    // during enumeration.
                    foreach (ExceptionSchedule exceptionScheduleToBeDeleted in schedulesToBeDeleted)
                    {
                        exceptionScheduleToBeDeleted.Delete();
                    }
                }
                else if (exceptionScheduleType == ExceptionScheduleType.DifferentForEachYear)
                {
                    foreach (ExceptionSchedule exceptionSchedule in GetExceptionSchedules())
                    {                        
                        if (exceptionSchedule.Year == 0)
                        {
                            exceptionSchedule.SetProperty("Year", year);
                        }
                    }
                }

                // A single change notification for the whole switch is raised after all child
                // updates finish.
                this.RaisePropertyChangeAndMarkDirty("ExceptionScheduleType");
            }
        }

        #region Overrides for Child Collection Methods
        //Called by the child - used to reduce complexity in addNew methods for each child collecion.
        internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType)
        {
            switch (childObjectType)
            {
                case ObjectType.OneTimeSchedule:
                    return ChildOneTimeSchedules.AddNew();
                case ObjectType.ExceptionSchedule:
                    return ChildExceptionSchedules.AddNew();
                case ObjectType.DefaultSchedule:
                    return ChildDefaultSchedules.AddNew();
                case ObjectType.RecurringExceptionSchedule:
                    return ChildRecurringExceptionSchedules.AddNew();
                default:
                    throw new Infrastructure.ExceptionFramework.BelridorInvalidArgumentException(I18NStringKey.CMSC_DOMAIN_BaseInstance_ChildObjectTypeNotHandled_InVar1, this.GetType().ToString());
            }
        }

        /// <summary>
        /// Same dispatch as the overload above, but the new child gets the given name.
        /// </summary>
        internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType, string name)
        {
            switch (childObjectType)
            {
                case ObjectType.OneTimeSchedule:
                    return ChildOneTimeSchedules.AddNew(name);
                case ObjectType.ExceptionSchedule:
                    return ChildExceptionSchedules.AddNew(name);
                case ObjectType.DefaultSchedule:
                    return ChildDefaultSchedules.AddNew(name);
                case ObjectType.RecurringExceptionSchedule:
                    return ChildRecurringExceptionSchedules.AddNew(name);
                default:
                    throw new Infrastructure.ExceptionFramework.BelridorInvalidArgumentException(I18NStringKey.CMSC_DOMAIN_BaseInstance_ChildObjectTypeNotHandled_InVar1, this.GetType().ToString());
            }
        }

        /// <summary>
        /// Inserts at the given position, not at the end. The index must be valid for that list,
        /// and AddNewDefaultSchedule(int) and the like read the result back at that same position.
        /// </summary>
        internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType, int index)
        {
            switch (childObjectType)
            {
                case ObjectType.OneTimeSchedule:
                    return ChildOneTimeSchedules.InsertNew(index);
                case ObjectType.ExceptionSchedule:
                    return ChildExceptionSchedules.InsertNew(index);
                case ObjectType.DefaultSchedule:
                    return ChildDefaultSchedules.InsertNew(index);
                case ObjectType.RecurringExceptionSchedule:
                    return ChildRecurringExceptionSchedules.InsertNew(index);
                default:
                    throw new Infrastructure.ExceptionFramework.BelridorInvalidArgumentException(I18NStringKey.CMSC_DOMAIN_BaseInstance_ChildObjectTypeNotHandled_InVar1, this.GetType().ToString());
            }
        }

        /// <summary>
        /// Position and name together; otherwise the same type dispatch and error as the other
        /// overloads.
        /// </summary>
        internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType, int index, string name)
        {
            switch (childObjectType)
            {
                case ObjectType.OneTimeSchedule:
                    return ChildOneTimeSchedules.InsertNew(index, name);
                case ObjectType.ExceptionSchedule:
                    return ChildExceptionSchedules.InsertNew(index, name);
                case ObjectType.DefaultSchedule:
                    return ChildDefaultSchedules.InsertNew(index, name);
                case ObjectType.RecurringExceptionSchedule:
                    return ChildRecurringExceptionSchedules.InsertNew(index, name);
                default:
                    throw new Infrastructure.ExceptionFramework.BelridorInvalidArgumentException(I18NStringKey.CMSC_DOMAIN_BaseInstance_ChildObjectTypeNotHandled_InVar1, this.GetType().ToString());
            }
        }

        //Called by child Move methods to add each child to the proper collection.
        internal override void MoveChildInternal(DomainObjectBase child)
        {
            switch (child.ObjectType)
            {
                case ObjectType.OneTimeSchedule:
                    ChildOneTimeSchedules.Add((OneTimeSchedule)child);
                    break;
                case ObjectType.ExceptionSchedule:
                    ChildExceptionSchedules.Add((ExceptionSchedule)child);
                    break;
                case ObjectType.DefaultSchedule:
                    ChildDefaultSchedules.Add((DefaultSchedule)child);
                    break;
                case ObjectType.RecurringExceptionSchedule:
                    ChildRecurringExceptionSchedules.Add((RecurringExceptionSchedule)child);
                    break;
                default:
                    throw new Infrastructure.ExceptionFramework.BelridorInvalidArgumentException(I18NStringKey.CMSC_DOMAIN_BaseInstance_ChildObjectTypeNotHandled_InVar1, this.GetType().ToString());
            }
        }

        /// <summary>
        /// Like the overload above, but inserts the moved child at the given position in the list
        /// for its type.
        /// </summary>
        internal override void MoveChildInternal(DomainObjectBase child, int index)
        {
            switch (child.ObjectType)
            {
                case ObjectType.OneTimeSchedule:
                    ChildOneTimeSchedules.Insert(index, (OneTimeSchedule)child);
                    break;
                case ObjectType.ExceptionSchedule:
                    ChildExceptionSchedules.Insert(index, (ExceptionSchedule)child);
                    break;
                case ObjectType.DefaultSchedule:
                    ChildDefaultSchedules.Insert(index, (DefaultSchedule)child);
                    break;
                case ObjectType.RecurringExceptionSchedule:
                    ChildRecurringExceptionSchedules.Insert(index, (RecurringExceptionSchedule)child);
                    break;
                default:
                    throw new Infrastructure.ExceptionFramework.BelridorInvalidArgumentException(I18NStringKey.CMSC_DOMAIN_BaseInstance_ChildObjectTypeNotHandled_InVar1, this.GetType().ToString());
            }
        }

        //Called by child Load methods - Causes a load of all child objects from the DB.
        internal override void LoadChildInternal(DomainObjectBase child)
        {
            switch (child.ObjectType)
            {
                case ObjectType.OneTimeSchedule:
                    ChildOneTimeSchedules.LoadItem((OneTimeSchedule)child);
                    break;
                case ObjectType.ExceptionSchedule:
                    ChildExceptionSchedules.LoadItem((ExceptionSchedule)child);
                    break;
                case ObjectType.DefaultSchedule:
                    ChildDefaultSchedules.LoadItem((DefaultSchedule)child);
                    break;

                case ObjectType.RecurringExceptionSchedule:
                    ChildRecurringExceptionSchedules.LoadItem((RecurringExceptionSchedule)child);
                    break;
                default:
                    throw new Infrastructure.ExceptionFramework.BelridorInvalidArgumentException(I18NStringKey.CMSC_DOMAIN_BaseInstance_ChildObjectTypeNotHandled_InVar1, this.GetType().ToString());
            }
        }
        #endregion

        /// <summary>
        /// Returns a read-only collection of OneTimeSchedule objects
        /// </summary>
        public ReadOnlyCollection<OneTimeSchedule> GetChildOneTimeSchedules()
        {
            return ChildOneTimeSchedules.GetContents();
        }

        /// <summary>
        /// Returns a read-only collection of DefaultSchedule objects
        /// </summary>
        public ReadOnlyCollection<DefaultSchedule> GetChildDefaultSchedules()
        {
            return ChildDefaultSchedules.GetContents();
        }

        /// <summary>
        /// Reading this fetches the recurring list under the lock if it has not been loaded yet.
        /// </summary>
        public ReadOnlyCollection<RecurringExceptionSchedule> GetChildRecurringExceptionSchedules()
        {
            return ChildRecurringExceptionSchedules.GetContents();
        }

        #region Add

        /// <summary>
        /// Add a DefaultSchedule with the default name at the next available index in the child DefaultSchedule collection for this Schedule
        /// </summary>
        /// <returns>The DefaultSchedule that was added</returns>
        public DefaultSchedule AddNewDefaultSchedule()
        {
            Schedule schedule = (Schedule)(new Commands.AddNewChildCommand(this, ObjectType.DefaultSchedule).Execute());
            return schedule.ChildDefaultSchedules[schedule.ChildDefaultSchedules.Count - 1];
        }

        /// <summary>
        /// Add a DefaultSchedule with the specified name at the next available index in the child DefaultSchedule collection for this Schedule
        /// </summary>
        /// <param name="name">Name of the new DefaultSchedule</param>
        /// <returns>The DefaultSchedule that was added</returns>
        public DefaultSchedule AddNewDefaultSchedule(string name)
        {
            // Same as the parameterless overload, but with a name; the new entry is still read
            // back from the end of the list.
            Schedule schedule = (Schedule)(new Commands.AddNewChildCommand(this, ObjectType.DefaultSchedule, name).Execute());
            return schedule.ChildDefaultSchedules[schedule.ChildDefaultSchedules.Count - 1];
        }

        /// <summary>
        /// Add a DefaultSchedule with the default name at the specified index in the child DefaultSchedule collection for this Schedule
        /// </summary>
        /// <param name="index">Index at which to add the new DefaultSchedule</param>
        /// <returns>The DefaultSchedule that was added</returns>
        public DefaultSchedule AddNewDefaultSchedule(int index)
        {
            // Returns the entry now at the requested index, which is where AddNewChildInternal
            // inserted it.
            Schedule schedule = (Schedule)(new Commands.AddNewChildCommand(this, ObjectType.DefaultSchedule, index).Execute());
            return schedule.ChildDefaultSchedules[index];
        }

        /// <summary>
        /// Add a DefaultSchedule with the specified name at the specified index in the child DefaultSchedule collection for this Schedule
        /// </summary>
        /// <param name="index">Index at which to add the new DefaultSchedule</param>
        /// <param name="name">Name of the new DefaultSchedule</param>
        /// <returns>The DefaultSchedule that was added</returns>
        public DefaultSchedule AddNewDefaultSchedule(int index, string name)
        {
            Schedule schedule = (Schedule)(new Commands.AddNewChildCommand(this, ObjectType.DefaultSchedule, name, index).Execute());
            return schedule.ChildDefaultSchedules[index];
        }
        #endregion

        #region Move

        /// <summary>
        /// Move a DefaultSchedule from a different Schedule to the next available index in the child DefaultSchedule collection for this Schedule
        /// </summary>
        /// <param name="child">The DefaultSchedule being moved</param>
        public void MoveDefaultSchedule(DefaultSchedule child)
        {
            new Commands.MoveChildCommand(this, child).Execute();
        }

        /// <summary>
        /// Move a DefaultSchedule from a different Schedule to the specified index in the child DefaultSchedule collection for this Schedule
        /// </summary>
        /// <param name="index">Index at which to add the DefaultSchedule</param>
        /// <param name="child">The DefaultSchedule being moved</param>
        public void MoveDefaultSchedule(int index, DefaultSchedule child)
        {
            new Commands.MoveChildCommand(this, child, index).Execute();
        }
        #endregion
        #region Add

        /// <summary>
        /// Add a ExceptionSchedule with the default name at the next available index in the child ExceptionSchedule collection for this Schedule
        /// </summary>
        /// <returns>The ExceptionSchedule that was added</returns>
        public ExceptionSchedule AddNewExceptionSchedule()
        {
            Schedule schedule = (Schedule)(new Commands.AddNewChildCommand(this, ObjectType.ExceptionSchedule).Execute());
            return schedule.ChildExceptionSchedules[schedule.ChildExceptionSchedules.Count - 1];
        }

        /// <summary>
        /// Add a ExceptionSchedule with the specified name at the next available index in the child ExceptionSchedule collection for this Schedule
        /// </summary>
        /// <param name="name">Name of the new ExceptionSchedule</param>
        /// <returns>The ExceptionSchedule that was added</returns>
        public ExceptionSchedule AddNewExceptionSchedule(string name)
        {
            Schedule schedule = (Schedule)(new Commands.AddNewChildCommand(this, ObjectType.ExceptionSchedule, name).Execute());
            return schedule.ChildExceptionSchedules[schedule.ChildExceptionSchedules.Count - 1];
        }

        /// <summary>
        /// Add a ExceptionSchedule with the default name at the specified index in the child ExceptionSchedule collection for this Schedule
        /// </summary>
        /// <param name="index">Index at which to add the new ExceptionSchedule</param>
        /// <returns>The ExceptionSchedule that was added</returns>
        public ExceptionSchedule AddNewExceptionSchedule(int index)
        {
            Schedule schedule = (Schedule)(new Commands.AddNewChildCommand(this, ObjectType.ExceptionSchedule, index).Execute());
            return schedule.ChildExceptionSchedules[index];
        }

        /// <summary>
        /// Add a ExceptionSchedule with the specified name at the specified index in the child ExceptionSchedule collection for this Schedule
        /// </summary>
        /// <param name="index">Index at which to add the new ExceptionSchedule</param>
        /// <param name="name">Name of the new ExceptionSchedule</param>
        /// <returns>The ExceptionSchedule that was added</returns>
        public ExceptionSchedule AddNewExceptionSchedule(int index, string name)
        {
            Schedule schedule = (Schedule)(new Commands.AddNewChildCommand(this, ObjectType.ExceptionSchedule, name, index).Execute());
            return schedule.ChildExceptionSchedules[index];
        }
        #endregion

        #region Move

        /// <summary>
        /// Move a ExceptionSchedule from a different Schedule to the next available index in the child ExceptionSchedule collection for this Schedule
        /// </summary>
        /// <param name="child">The ExceptionSchedule being moved</param>
        public void MoveExceptionSchedule(ExceptionSchedule child)
        {
            new Commands.MoveChildCommand(this, child).Execute();
        }

        /// <summary>
        /// Move a ExceptionSchedule from a different Schedule to the specified index in the child ExceptionSchedule collection for this Schedule
        /// </summary>
        /// <param name="index">Index at which to add the ExceptionSchedule</param>
        /// <param name="child">The ExceptionSchedule being moved</param>
        public void MoveExceptionSchedule(int index, ExceptionSchedule child)
        {
            new Commands.MoveChildCommand(this, child, index).Execute();
        }
        #endregion
        #region Add

        /// <summary>
        /// Add a OneTimeSchedule with the default name at the next available index in the child OneTimeSchedule collection for this Schedule
        /// </summary>
        /// <returns>The OneTimeSchedule that was added</returns>
        public OneTimeSchedule AddNewOneTimeSchedule()
        {
            Schedule schedule = (Schedule)(new Commands.AddNewChildCommand(this, ObjectType.OneTimeSchedule).Execute());
            return schedule.ChildOneTimeSchedules[schedule.ChildOneTimeSchedules.Count - 1];
        }

        /// <summary>
        /// Add a OneTimeSchedule with the specified name at the next available index in the child OneTimeSchedule collection for this Schedule
        /// </summary>
        /// <param name="name">Name of the new OneTimeSchedule</param>
        /// <returns>The OneTimeSchedule that was added</returns>
        public OneTimeSchedule AddNewOneTimeSchedule(string name)
        {
            Schedule schedule = (Schedule)(new Commands.AddNewChildCommand(this, ObjectType.OneTimeSchedule, name).Execute());
            return schedule.ChildOneTimeSchedules[schedule.ChildOneTimeSchedules.Count - 1];
        }

        /// <summary>
        /// Add a OneTimeSchedule with the default name at the specified index in the child OneTimeSchedule collection for this Schedule
        /// </summary>
        /// <param name="index">Index at which to add the new OneTimeSchedule</param>
        /// <returns>The OneTimeSchedule that was added</returns>
        public OneTimeSchedule AddNewOneTimeSchedule(int index)
        {
            Schedule schedule = (Schedule)(new Commands.AddNewChildCommand(this, ObjectType.OneTimeSchedule, index).Execute());
            return schedule.ChildOneTimeSchedules[index];
        }

        /// <summary>
        /// Add a OneTimeSchedule with the specified name at the specified index in the child OneTimeSchedule collection for this Schedule
        /// </summary>
        /// <param name="index">Index at which to add the new OneTimeSchedule</param>
        /// <param name="name">Name of the new OneTimeSchedule</param>
        /// <returns>The OneTimeSchedule that was added</returns>
        public OneTimeSchedule AddNewOneTimeSchedule(int index, string name)
        {
            Schedule schedule = (Schedule)(new Commands.AddNewChildCommand(this, ObjectType.OneTimeSchedule, name, index).Execute());
            return schedule.ChildOneTimeSchedules[index];
        }
        #endregion

        #region Move

        /// <summary>
        /// Move a OneTimeSchedule from a different Schedule to the next available index in the child OneTimeSchedule collection for this Schedule
        /// </summary>
        /// <param name="child">The OneTimeSchedule being moved</param>
        public void MoveOneTimeSchedule(OneTimeSchedule child)
        {
            new Commands.MoveChildCommand(this, child).Execute();
        }

        /// <summary>
        /// Move a OneTimeSchedule from a different Schedule to the specified index in the child OneTimeSchedule collection for this Schedule
        /// </summary>
        /// <param name="index">Index at which to add the OneTimeSchedule</param>
        /// <param name="child">The OneTimeSchedule being moved</param>
        public void MoveOneTimeSchedule(int index, OneTimeSchedule child)
        {
            new Commands.MoveChildCommand(this, child, index).Execute();
        }
        #endregion
        /// <summary>
        /// Returns the first default entry with the given weekday in list order, or null if none
        /// has it. In Monthly mode several entries share a weekday, and the one listed first is
        /// returned.
        /// </summary>
        public DefaultSchedule GetDefaultScheduleForDayOfWeek(DayOfWeekType dayOfWeek)
        {
            foreach (DefaultSchedule defaultSchedule in GetChildDefaultSchedules())
            {
                if(defaultSchedule.DayOfWeek == dayOfWeek)
                {
                    return defaultSchedule;
                }
            }
            return null;
        }

        /// <summary>
        /// Searches every recurring entry and keeps the last one that matches on all five values,
        /// so later entries in the list win; returns null when none matches.
        /// </summary>
        internal RecurringExceptionSchedule GetRecurringExceptionScheduleForDayOfWeek(EventRecurrenceType recurrenceType, byte recurrence, DayOfWeekType dayOfWeek, byte dayOccurenceInMonth, byte priority)
        {
            RecurringExceptionSchedule recurringException = null;
            foreach (RecurringExceptionSchedule recurringExceptionSchedule in GetChildRecurringExceptionSchedules())
            {
                if (recurringExceptionSchedule.RecurrenceType == recurrenceType
                    && recurringExceptionSchedule.Recurrence == recurrence
                    && recurringExceptionSchedule.DayOrDate == (byte)dayOfWeek
                    && recurringExceptionSchedule.DayOccurenceInMonth == dayOccurenceInMonth
                    && recurringExceptionSchedule.Priority == priority
                    )
                {
                    recurringException = recurringExceptionSchedule;
                }
            }
            return recurringException;
        }

        #region Add
        /// <summary>
        /// Runs an undoable add, then returns the last recurring entry of the resulting schedule.
        /// </summary>
        public RecurringExceptionSchedule AddNewRecurringExceptionSchedule()
        {
            Schedule schedule = (Schedule)(new Commands.AddNewChildCommand(this, ObjectType.RecurringExceptionSchedule).Execute());
            return schedule.ChildRecurringExceptionSchedules[schedule.ChildRecurringExceptionSchedules.Count - 1];
        }

        /// <summary>
        /// Add a RecurringExceptionSchedule with the specified name at the next available index in the child RecurringExceptionSchedule collection for this Schedule
        /// </summary>
        /// <param name="name">Name of the new RecurringExceptionSchedule</param>
        /// <returns>The RecurringExceptionSchedule that was added</returns>
        public RecurringExceptionSchedule AddNewRecurringExceptionSchedule(string name)
        {
            Schedule schedule = (Schedule)(new Commands.AddNewChildCommand(this, ObjectType.RecurringExceptionSchedule, name).Execute());
            return schedule.ChildRecurringExceptionSchedules[schedule.ChildRecurringExceptionSchedules.Count - 1];
        }

        /// <summary>
        /// Add a RecurringExceptionSchedule with the default name at the specified index in the child RecurringExceptionSchedule collection for this Schedule
        /// </summary>
        /// <param name="index">Index at which to add the new RecurringExceptionSchedule</param>
        /// <returns>The RecurringExceptionSchedule that was added</returns>
        public RecurringExceptionSchedule AddNewRecurringExceptionSchedule(int index)
        {
            // The recurring entry is inserted at the index and read back from that same position.
            Schedule schedule = (Schedule)(new Commands.AddNewChildCommand(this, ObjectType.RecurringExceptionSchedule, index).Execute());
            return schedule.ChildRecurringExceptionSchedules[index];
        }

        /// <summary>
        /// Add a RecurringExceptionSchedule with the specified name at the specified index in the child RecurringExceptionSchedule collection for this Schedule
        /// </summary>
        /// <param name="index">Index at which to add the new RecurringExceptionSchedule</param>
        /// <param name="name">Name of the new RecurringExceptionSchedule</param>
        /// <returns>The RecurringExceptionSchedule that was added</returns>
        public RecurringExceptionSchedule AddNewRecurringExceptionSchedule(int index, string name)
        {
            Schedule schedule = (Schedule)(new Commands.AddNewChildCommand(this, ObjectType.RecurringExceptionSchedule, name, index).Execute());
            return schedule.ChildRecurringExceptionSchedules[index];
        }
        #endregion

        #region Move

        /// <summary>
        /// Move a RecurringExceptionSchedule from a different Schedule to the next available index in the child RecurringExceptionSchedule collection for this Schedule
        /// </summary>
        /// <param name="child">The RecurringExceptionSchedule being moved</param>
        public void MoveRecurringExceptionSchedule(RecurringExceptionSchedule child)
        {
            new Commands.MoveChildCommand(this, child).Execute();
        }

        /// <summary>
        /// Move a RecurringExceptionSchedule from a different Schedule to the specified index in the child RecurringExceptionSchedule collection for this Schedule
        /// </summary>
        /// <param name="index">Index at which to add the RecurringExceptionSchedule</param>
        /// <param name="child">The RecurringExceptionSchedule being moved</param>
        public void MoveRecurringExceptionSchedule(int index, RecurringExceptionSchedule child)
        {
            new Commands.MoveChildCommand(this, child, index).Execute();
        }
        #endregion

        /// <summary>
        /// gets the reusable routine that overlaps with the date provided
        /// </summary>
        /// <param name="dateTime">The date to find</param>
        /// <returns>The reusable routine that has been specified for that date, Null if none is found</returns>
        public DailyRoutine GetDailyRoutineOnASpecificDate(DateTime dateTime)
        {
            foreach(OneTimeSchedule oneTimeSchedule in this.ChildOneTimeSchedules)
            {
                // A one-time entry needs an exact year, month and day match; the first such entry
                // returns its own routine.
                if (((int)oneTimeSchedule.Year == dateTime.Year) &&
                    ((int)oneTimeSchedule.Month == dateTime.Month) &&
                    ((int)oneTimeSchedule.DayOfMonth == dateTime.Day))
                {
                        return oneTimeSchedule.ChildOneTimeRoutine;
                }
            }
            // Exception lookup prefers an entry for this exact year and falls back to a yearly one
            // with Year 0.
            ExceptionSchedule exceptionSchedule = GetExceptionScheduleForDate(dateTime);
            if(  exceptionSchedule != null)
            {
                    return exceptionSchedule.AssociatedReusableRoutine;              
            }
            foreach(DefaultSchedule defaultSchedule in this.ChildDefaultSchedules)
            {
                // The .NET DayOfWeek is converted to the schedule's weekday type before comparing.
                // Only the weekday is compared, so the first matching entry in list order decides.
                if (defaultSchedule.DayOfWeek == AstronomicUtilities.GetAstronomicDayOfWeekType(dateTime.DayOfWeek))
                {
                    return defaultSchedule.AssociatedReusableRoutine;
                }
            }
            return null;
        }

        //Gets the exception schedule for this date if there is none returns null.
        public ExceptionSchedule GetExceptionScheduleForDate(DateTime date)
        {
            ExceptionSchedule exceptionSchedule = null;

            //get exact match for year, month and day.
            exceptionSchedule = ChildExceptionSchedules.FirstOrDefault(exSchedule =>
                (int)exSchedule.Month == date.Month 
                && (int) exSchedule.DayOfMonth == date.Day
                && exSchedule.Year == date.Year
                );

            //Didn't find an exception schedule based on year, month and day being the same.
            //Check for an exception schedule that uses RepeatAnnually.
            if (exceptionSchedule == null)
            {
                // Yearly fallback. Example: for month 5, day 10 of any year, an entry with Year 0,
                // Month 5 and DayOfMonth 10 matches when no entry names that exact year.
                exceptionSchedule = ChildExceptionSchedules.FirstOrDefault(exSchedule =>
                (int)exSchedule.Month == date.Month
                && (int)exSchedule.DayOfMonth == date.Day
                && exSchedule.Year == 0
                );
            }
            return exceptionSchedule;            
        }

        //Gets the exception schedule for this date if there is none returns null.
        public ExceptionSchedule GetExceptionScheduleForDate(int month, uint day, int year)
        {
            // Works like the DateTime overload, but takes the day as uint and compares it to
            // DayOfMonth without a cast.
            ExceptionSchedule exceptionSchedule = null;

            //get exact match for year, month and day.
            exceptionSchedule = ChildExceptionSchedules.FirstOrDefault(exSchedule =>
                (int)exSchedule.Month == month
                && exSchedule.DayOfMonth == day
                && exSchedule.Year == year
                );
            //Didn't find an exception schedule based on year, month and day being the same.
            //Check for an exception schedule that uses RepeatAnnually.
            if (exceptionSchedule == null)
            {
                // Falls back to the yearly entry with Year 0 when no entry exists for this exact
                // year.
                exceptionSchedule = ChildExceptionSchedules.FirstOrDefault(exSchedule =>
                (int)exSchedule.Month == month
                && exSchedule.DayOfMonth == day
                && exSchedule.Year == 0
                );
            }
            return exceptionSchedule;
        }

        /// <summary>
        /// Write schedule data.
        /// </summary>
        /// <param name="writer"></param>
        internal override void WriteProperties(IWriter writer)
        {
            // Id is always written, and so is NeedsTransfer at the end; a deleted schedule writes
            // only these two values.
            writer.Write("Id", this.Id);

            if (!this.IsDeleted)
            {
                writer.Write("WhereUsedId", this.GetWhereUsedId());
                writer.Write("ObjectType", (UInt16)this.ObjectType);
				
				// Needs the parent time clock, which may trigger its lazy load here.
				writer.Write("ParentTimeClockID", this.BelridorParent.Id);
                writer.Write("ParentType", (UInt16) this.BelridorParent.ObjectType);

                // Design revision is always written as 1.
                UInt16 designRevision = 1;
                writer.Write("DesignRevision", designRevision);
                writer.Write("DatabaseRevision", this.DatabaseRevision);
                writer.Write("SortOrder", this.SortOrder);

                writer.Write("Name", this.Name);
                // The six exception start and end fields are always written as 1, whatever the
                // schedule holds.
                writer.Write("ExceptionStartMonth", (byte)1);
                writer.Write("ExceptionStartDayOfMonth", (byte)1);
                writer.Write("ExceptionStartYear", (byte)1);
                writer.Write("ExceptionEndMonth", (byte)1);
                writer.Write("ExceptionEndDayOfMonth", (byte)1);
                writer.Write("ExceptionEndYear", (byte)1);
                // Stored as unsigned numbers; InitializeFromDatabase reads them back as integers
                // and casts them to the enums.
                writer.Write("DefaultScheduleType", (uint) this.DefaultScheduleType);
                writer.Write("ExceptionScheduleType", (uint)this.ExceptionScheduleType);
            }
            writer.Write("NeedsTransfer", NeedsTransfer);
        }

        /// <summary>
        /// Reads every row of every result set. Each row becomes a cached Schedule unless that id
        /// is already cached or waiting to be deleted.
        /// </summary>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader) 
        {
            do
            {
                // The inner loop drains the current result set; NextResult then moves to the next
                // one until none remain.
                while (reader.Read())
                {
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            } while (reader.NextResult());
        }

        /// <summary>
        /// Read-only from outside. It changes only while loading or inside
        /// SetExceptionScheduleTypeInternal.
        /// </summary>
        public ExceptionScheduleType ExceptionScheduleType
        {
            get { return this.exceptionScheduleType; }
        }

        /// <summary>
        /// Reading this triggers the lazy fetch of exception entries if they have not been loaded
        /// yet.
        /// </summary>
        public ReadOnlyCollection<ExceptionSchedule> GetExceptionSchedules()
        {
            return ChildExceptionSchedules.GetContents();
        }

        /// <summary>
        /// Public entry point for changing the exception type. The year tells which entries to keep
        /// when switching to RepeatAnnually, or which year to give yearly entries when switching to
        /// DifferentForEachYear.
        /// </summary>
        public void SetExceptionScheduleType(ExceptionScheduleType exceptionScheduleType, int year)
        {
            // Wrapped in a command so the change, including deleted or re-dated exception entries,
            // goes through the command mechanism, not a direct call to
            // SetExceptionScheduleTypeInternal.
            Commands.SetExceptionScheduleTypePropertyCommand command = new Commands.SetExceptionScheduleTypePropertyCommand(this, exceptionScheduleType, year);

            command.Execute();
        }
    }
}
