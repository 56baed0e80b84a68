/*
 * Models one special date, a day, a month and a year, inside a Schedule, linked through a lazy
 * reference to the ReusableRoutine that runs on that date. A Year of 0 is what this code treats as
 * a date that repeats every year. Instances come from FetchInternal, which returns null for ids
 * waiting to be deleted, reuses cached objects and otherwise loads from a reader or by id, then
 * registers them in the cache. Edits go through SetPropertyInternal, which first shows each value
 * to the business rules and then marks the object dirty. CancelChanges replays stored originals,
 * the association callbacks let the association framework read and change the routine link, and
 * WriteProperties writes the stored fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
namespace Belridor.Gulliver.DomainObjects
{
    using Belridor.Gulliver.Infrastructure.CachingFramework;
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
    using Belridor.PCDesigner.DatabaseAccessServices;

    /// <summary>
    /// For each type of special day for a schedule that you want to model, you should create an associated exception schedule.
    /// ExceptionSchedules allow your project to account for exceptions to its regular routines (such as for a Holiday, Vacation, or other special day).
    /// For example, suppose your office is closed each year from December 24 thru December 30. For this, you would create an exception schedule
    /// for each of those days: 25thDecember,26thDecember,27thDecember,28thDecember,29thDecember,30thDecember.
    /// Exception Schedule is the schedule that contains all the special dates such as holidays,vacation etc.,
    /// </summary>
    public class ExceptionSchedule : ProjectDomainObjectBase, IAssociationObject<ExceptionSchedule, ReusableRoutine>
    {
        #region Private Variables

        /// <summary>
        /// Backing fields are assigned directly while loading and through SetPropertyInternal
        /// during edits, so loading raises no change events.
        /// </summary>
        private uint dayOfMonth;
        private Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities.MonthOfYear month;
        /// <summary>
        /// Stays null until the routine is first assigned through
        /// LazyLoadedAssociatedReusableRoutine; after that the same wrapper is reused.
        /// </summary>
        private Belridor.Gulliver.Infrastructure.ReferenceLazyLoad.ReferenceLazyLoad<uint, Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType, ReusableRoutine> associatedReusableRoutine;
        private UInt16 year;

        #endregion
        /// <summary>
        /// YearProperty - information about yearly scheduling
        /// </summary>
        private const string YearProperty = "Year";

        /// <summary>
        /// AssociatedReusableRoutineProperty - contains the information about the associated reusable routine
        /// </summary>
        private const string AssociatedReusableRoutineProperty = "AssociatedReusableRoutine";
        #region Constructor - Private
        /// <summary>
        /// This constructor is required for methods Fetch,FetchInternal and CreateNewIfNotInCacheElseReturnCachedVersion.
        /// </summary>
        private ExceptionSchedule()
        {
            // Leaves the date fields at their defaults; DBFetch or InitializeFromDatabase must
            // fill them afterwards.
            this.ObjectType = Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.ExceptionSchedule;
        }

        /// <summary>
        /// Constructor to create/clone a new exception schedule - used by the base clone method and the Create
        /// method.
        /// </summary>
        /// <param name="name">name</param>
        /// <param name="belridorParent">parent</param>
        private ExceptionSchedule(string name, Schedule belridorParent)
            : base(Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.ExceptionSchedule, name, belridorParent)
        {
            // A new schedule starts on today's day and month, and its year stays 0. Example:
            // created on 5 March, it gets DayOfMonth 5 and Month cast from 3.
            this.dayOfMonth = (uint)DateTime.Now.Day;
            this.month = (Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities.MonthOfYear)DateTime.Now.Month;
        }
        #endregion
        #region Public Properties
        /// <summary>
        /// Gets the lazy loaded associated reusable routine.
        /// </summary>
        /// <value>The lazy loaded associated reusable routine.</value>
        public ReusableRoutine LazyLoadedAssociatedReusableRoutine
        {
            get
            {
                // With no wrapper yet there is no routine, so null is returned; otherwise the
                // wrapper supplies the value.
                if (associatedReusableRoutine != null)
                {
                    return associatedReusableRoutine.Value;
                }
                return null;
            }
            set
            {
                // The existing wrapper gets its value replaced; only the first assignment, even of
                // null, creates the wrapper.
                if (associatedReusableRoutine != null)
                {
                    associatedReusableRoutine.Value = value;
                }
                else
                {
                    associatedReusableRoutine = new Belridor.Gulliver.Infrastructure.ReferenceLazyLoad.ReferenceLazyLoad<uint, Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType, ReusableRoutine>(value);
                }
            }
        }
        /// <summary>
        /// DayOfMonth - day of the month
        /// </summary>
        public uint DayOfMonth
        {
            get
            {
                return this.dayOfMonth;
            }
            set
            {
                // The name passed here must match the "DayOfMonth" case in SetPropertyInternal.
                this.SetProperty("DayOfMonth", value);
            }
        }
        /// <summary>
        /// Month - month of the year
        /// </summary>
        public Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities.MonthOfYear Month
        {
            get
            {
                return this.month;
            }
            set
            {
                this.SetProperty("Month", value);
            }
        }
        /// <summary>
        /// Property used to access the associated reusable routine.
        /// </summary>
        public ReusableRoutine AssociatedReusableRoutine
        {
            get
            {
                return this.LazyLoadedAssociatedReusableRoutine;
            }
            internal set
            {
                // Only a real change raises a notification and marks the object dirty. Unlike
                // SetAssociatedReusableRoutine, this path never resets Year.
                if (this.LazyLoadedAssociatedReusableRoutine != value)
                {
                    this.LazyLoadedAssociatedReusableRoutine = value;
                    RaisePropertyChangeAndMarkDirty(AssociatedReusableRoutineProperty);
                }
            }
        }
        /// <summary>
        /// Year - contains the information about the selected year
        /// </summary>
        public UInt16 Year
        {
            get
            {
                return this.year;
            }
            set
            {
                // Uses the YearProperty constant so that SetPropertyInternal and CancelChanges
                // match the same key.
                this.SetProperty(YearProperty, value);
            }
        }
        #endregion
        #region Private/Internal/Protected Methods
        /// <summary>
        /// FetchInternal - Fetches an object if it exists in the database. Can be fetched from DataReader
        /// or DB by specifying its Identity.
        /// </summary>
        /// <param name="id">Identity/ID that is to be fetched</param>
        /// <param name="reader">DataReader Object. This can be null. This shoulb be used only by Load From DB.</param>
        /// <returns>An instance of this object type exisring at DB that is being fetched otherwise returns null</returns>
        private static ExceptionSchedule FetchInternal(uint id, IBelridorDataReader reader)
        {
            // An id waiting to be deleted never comes back from the cache or the database.
            if (DeleteManager.IsContained(ObjectType.ExceptionSchedule, id))
            {
                return null;
            }
            // The cache is checked first, so each id has at most one object in memory.
            ExceptionSchedule exceptionSchedule = Cache.GetCache().Get(ObjectType.ExceptionSchedule, id) as ExceptionSchedule;
            if (null == exceptionSchedule)
            {
                exceptionSchedule = new ExceptionSchedule();
                // A null reader means a lookup by id through DBFetch; otherwise the current row of
                // the reader is used, with no new query.
                if(null == reader)
                {
                    exceptionSchedule.DBFetch(id);
                }
                else
                {
                    exceptionSchedule.InitializeFromDatabase(reader);
                }
            }
            return ValidateAndReturn(exceptionSchedule);
        }
        #endregion


        #region Internal methods

        /// <summary>
        /// Create - used to create a new instance of this object. Should only be used by the constructor of the parent (this class belongs to the Schedule).
        /// </summary>
        /// <param name="name">name of the ExceptionSchedule</param>
        /// <param name="belridorParent">parent  of this class (should be of type Schedule)</param>
        /// <returns>new instance</returns>
        internal static ExceptionSchedule Create(string name, Schedule belridorParent)
        {
            return new ExceptionSchedule(name, belridorParent);
        }
        /// <summary>
        /// CreateNewIfNotInCacheElseReturnCachedVersion - used to Fetch an instance of this class.
        /// </summary>
        /// <param name="reader">reader with the raw data for this instance.</param>
        /// <returns>new (or cached) instance</returns>
        internal static ExceptionSchedule CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            // The id is read from this row, and the same reader is passed on, so a cache miss is
            // filled from this row with no second query.
            return FetchInternal(ExceptionSchedule.GetExceptionScheduleIdFromReader(reader), reader);
        }
        #endregion
        #region Public Static Methods
        /// <summary>
        /// Fetch - method to find an instance of this class by its Identity.
        /// </summary>
        /// <param name="id">Identiyt of the ExceptionSchedule to be fetched</param>
        /// <returns>An instance of ExceptionSchedule existing at DB with Id as specified or null if it is not in DB</returns>
        public static ExceptionSchedule Fetch(uint id)
        {
            return FetchInternal(id, null);
        }
        /// <summary>
        /// GetExceptionScheduleIdFromReader - Gets the ExceptionChedule ID from reader object.
        /// </summary>
        /// <param name="reader">Data Reader Object</param>
        /// <returns>ID of ExceptionSchedule</returns>
        public static uint GetExceptionScheduleIdFromReader(IBelridorDataReader reader)
        {
            // The column must not be null: reading .Value of an empty nullable throws
            // InvalidOperationException.
            return reader.GetUInt32("ExceptionScheduleID").Value;
        }
        #endregion


        #region Database Access methods
        /// <summary>
        /// DBFetch - Uses the identity value and tries to find one matching object that exists in DB and them
        /// initializes from database if one does exists.
        /// </summary>
        /// <param name="id">Identity of the ExceptionSchedule.</param>
        protected void DBFetch(uint id)
        {
            using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_ExceptionSchedule"))
            {
                dbProvider.Add("@InpExceptionScheduleID", id);
                IBelridorDataReader reader = dbProvider.ExecuteReader();
                // Only the first row is used; with no row the object keeps the defaults from the
                // private constructor.
                if (reader.Read())
                {
                    this.InitializeFromDatabase(reader);
                }
            }
        }
        /// <summary>
        /// InitializeFromDatabase - Initializes an instance ExceptionSchedule object from the database.
        /// </summary>
        /// <param name="reader">DataReader with data for fetching instance specified objects</param>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Events stay off while stored values are copied in, and come back on at the end of
            // this method.
            this.SuppressEvent = true;
            this.id = ExceptionSchedule.GetExceptionScheduleIdFromReader(reader);
            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            this.SetWhereUsed(whereUsedId);
            this.name = reader.GetNotNullString("Name");
            this.databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
            this.sortOrder = reader.GetNotNullInt32("SortOrder");
            this.dayOfMonth = reader.GetNotNullUInt32("DayOfMonth");
            // A null Month leaves the field at its default. Otherwise the integer is turned into
            // invariant-culture digits and parsed as a number by Enum.Parse.
            if (reader.GetInt32("Month").HasValue)
            {
                this.month = (Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities.MonthOfYear)Enum.Parse(typeof(Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities.MonthOfYear), reader.GetNotNullInt32("Month").ToString(I18NManager.InvariantCulture));
            }
            this.needsTransfer = reader.GetBool("NeedsTransfer");
            // The parent is not loaded now: the lazy reference calls Schedule.Fetch with
            // ParentScheduleID the first time the parent is needed.
            this.SetParent(new ReferenceLazyLoad<uint, Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType, DomainObjectBase>(
                                                reader.GetUInt32("ParentScheduleID"),
                                                new ReferenceLazyLoad<uint, Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType, DomainObjectBase>.TypeFetchMethod(Schedule.Fetch)));
            this.year = reader.GetNotNullUInt16(ExceptionSchedule.YearProperty);
            // The object is marked as stored and cached before the routine is loaded. Any
            // FetchInternal call for this id while the routine loads then finds this same
            // instance.
            this.MarkOld();
            Cache.GetCache().Add(this);
            if (reader.GetUInt32("AssociatedReusableRoutineID").HasValue)
            {
                // A missing routine id, or a routine that is null or deleted, leaves the link
                // unset.
                ReusableRoutine associatedReusableRoutine = ReusableRoutine.Fetch(reader.GetNotNullUInt32("AssociatedReusableRoutineID"));
                if (associatedReusableRoutine != null && !associatedReusableRoutine.IsDeleted)
                {
                    // The returned list is not used; the call is made only to make the routine
                    // load its exception schedules. This method never sets the routine link
                    // itself.
                    associatedReusableRoutine.GetExceptionSchedules();
                }
            }
            this.SuppressEvent = false;
        }
        #endregion


        #region Business Logic methods - Protected
        /// <summary>
        /// Method to delete all the descendants of ExceptionSchedule.(There are no Descendants for ExceptionSchedule)
        /// </summary>
        protected override void DeleteDescendants()
        {
        }
        /// <summary>
        /// This method has to be overloaded by derived class. It will be called by the Clone method. After the clone has
        /// actually been created. This function must call CopySingleChildPropertyInteral and pass in the new target
        /// instance.
        /// </summary>
        /// <param name="parent">The schedule that receives the clone.</param>
        /// <returns>
        /// Returns the clone, null if clone could not be created.
        /// </returns>
        protected override DomainObjectBase CloneInternal(DomainObjectBase parent)
        {
            // Only a Schedule parent is supported, and any other parent throws
            // NotImplementedException. The clone is made through the parent's
            // AddNewExceptionSchedule, so it already belongs to that schedule's list. Only the
            // date fields are then copied, so the routine link is not cloned.
            ExceptionSchedule exceptionScheduleClone = null;
            if (parent.ObjectType == ObjectType.Schedule)
            {
                exceptionScheduleClone = ((Schedule)parent).AddNewExceptionSchedule(this.Name);
                // Records the pairing of original and clone in the clipboard context's cache.
                Belridor.Gulliver.Infrastructure.GuiFramework.ClipboardContext.Instance.Cache.Add(this, exceptionScheduleClone);
            }
            else
            {
                throw new NotImplementedException("Cannot create clone  for " + this.GetType().ToString() + "parent" + parent.GetType().ToString() + ".");
            }
            this.CopySingleChildPropertyInternal(exceptionScheduleClone);
            return exceptionScheduleClone;
        }
        /// <summary>
        /// Called by Clone method. Sets the values for the properties of the cloned object.
        /// </summary>
        /// <param name="target">target.</param>
        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            ((target as ExceptionSchedule).DayOfMonth) = this.DayOfMonth;
            ((target as ExceptionSchedule).Month) = this.Month;
            ((target as ExceptionSchedule).Year) = this.Year;
        }
        /// <summary>
        /// IsCloneOfInternal - Checks for the equality of the ExceptionSchedule instances.
        /// </summary>
        /// <param name="target">ExceptionSchedule with which comparison is done.</param>
        /// <returns>boolean value indicating whether two instances are equal or not.</returns>
        protected override bool IsCloneOfInternal(DomainObjectBase target)
        {
            // The cast throws InvalidCastException if target is not an ExceptionSchedule. Only
            // day, month and year are compared, so name and routine are ignored.
            ExceptionSchedule exceptionSchedule = (ExceptionSchedule)target;
            if (this.DayOfMonth != exceptionSchedule.DayOfMonth || this.Month != exceptionSchedule.Month || this.Year != exceptionSchedule.Year)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// CancelChanges - This method sets all the changed properties of any instance of this class
        /// to there original value.
        /// </summary>
        public override void CancelChanges()
        {
            // propertyDictionary maps each changed property name to its original value. Only the
            // Year and AssociatedReusableRoutine keys are handled; any other key throws
            // NotSupportedException.
            foreach (string propertyName in this.propertyDictionary.Keys)
            {
                switch (propertyName)
                {
                    case ExceptionSchedule.YearProperty:
                        // The original goes back through SetPropertyInternal, so pre-validation
                        // and dirty marking apply again. Restoring Year to 0 can also delete
                        // routines on the same date, as an edit would.
                        this.SetPropertyInternal(propertyName, this.propertyDictionary[propertyName]);
                        break;
                    case ExceptionSchedule.AssociatedReusableRoutineProperty:
                        {
                            // If the original routine does not already list this schedule, the
                            // link is moved: unassign from the current routine, then assign back
                            // to the original.
                            ReusableRoutine reusableRoutine = (ReusableRoutine)this.propertyDictionary[propertyName];
                            if (!reusableRoutine.GetExceptionSchedules().Contains(this))
                            {
                                this.AssociatedReusableRoutine.UnassignExceptionSchedule(this);
                                reusableRoutine.AssignExceptionSchedule(this);
                            }
                            break;
                        }
                    default:
                        throw new NotSupportedException();
                }
            }
        }
        #endregion
        #region Base Class Methods/overrides
        #region IAssociationObject<ExceptionSchedule,ReusableRoutine> Members
        /// <summary>
        /// Sets the callback for reusable routine.
        /// </summary>
        /// <param name="callbackMethods">The callback methods.</param>
        void IAssociationObject<ExceptionSchedule, ReusableRoutine>.SetAssociationCallback(AssociationCallbackMethods<ExceptionSchedule, ReusableRoutine> callbackMethods)
        {
            // Gives the association framework four delegates: get, set with notification,
            // unassign, and load with no notification. The unassign delegate is bound to the
            // routine linked now, or is the null delegate when there is none, so a later
            // reassignment does not change it.
            callbackMethods.SetCallbackMethods(new AssociationBase<ExceptionSchedule,ReusableRoutine>.GetAssignedObjectMethod(this.GetAssociatedReusableRoutine),
                                               new AssociationBase<ExceptionSchedule,ReusableRoutine>.SetAssignedObjectMethod(this.SetAssociatedReusableRoutine),
                                               (this.AssociatedReusableRoutine == null) ? callbackMethods.NullUnassignDelegate :
                                                        new AssociationBase<ExceptionSchedule,ReusableRoutine>.UnassignObjectMethod(this.AssociatedReusableRoutine.UnassignExceptionSchedule),
                                               new AssociationBase<ExceptionSchedule,ReusableRoutine>.LoadAssignedObjectMethod(this.LoadAssociatedReusableRoutine));
        }
        #endregion
        /// <summary>
        /// GetAssociatedRoutine - method to access the associated reusable routine.
        /// </summary>
        /// <returns>associated reusable routine.</returns>
        private ReusableRoutine GetAssociatedReusableRoutine()
        {
            return this.AssociatedReusableRoutine;
        }
        /// <summary>
        /// SetAssociatedRoutine - method used to set the associated reusable routine.
        /// </summary>
        /// <param name="newReusableRoutine">Reusable routine.</param>
        private void SetAssociatedReusableRoutine(ReusableRoutine newReusableRoutine)
        {
            // A real change is stored, and the object is then marked dirty. If the new routine is
            // of type RepeatAnnually, Year is forced to 0 through the Year property. Example: Year
            // 2024 with such a routine becomes 0, and that can trigger the same-date deletion in
            // SetPropertyInternal.
            if (this.AssociatedReusableRoutine != newReusableRoutine)
            {
                this.LazyLoadedAssociatedReusableRoutine = newReusableRoutine;
                if(newReusableRoutine != null && newReusableRoutine.ExceptionScheduleType == ExceptionScheduleType.RepeatAnnually)
                {
                    this.Year = 0;
                }
                RaisePropertyChangeAndMarkDirty(ExceptionSchedule.AssociatedReusableRoutineProperty);
            }
        }
        /// <summary>
        /// LoadAssociatedReusableRoutine - method used to load the associated reusable routine without raising change notifications.
        /// </summary>
        /// <param name="newReusableRoutine">Reusable routine.</param>
        private void LoadAssociatedReusableRoutine(ReusableRoutine newReusableRoutine)
        {
            // Used while loading: the link is stored with no Year reset, no notification and no
            // dirty mark.
            if (this.AssociatedReusableRoutine != newReusableRoutine)
            {
                this.LazyLoadedAssociatedReusableRoutine = newReusableRoutine;
            }
        }
        #endregion
        #region SetPropertyInternal and WriteProperties
        /// <summary>
        /// SetPropertyInternal - sets the properties on the exception schedule
        /// </summary>
        /// <param name="propertyName">name of the property.</param>
        /// <param name="propertyValue">value of the property.</param>
        /// <returns>old value of the property.</returns>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // The business rules see the proposed value before any field changes.
            Belridor.Gulliver.Infrastructure.BusinessRuleFramework.BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);
            object oldValue;
            switch (propertyName)
            {
                case "DayOfMonth":
                    oldValue = this.DayOfMonth;
                    // Convert.ToUInt32 accepts any convertible number, for example the int 31
                    // gives 31; a negative value throws OverflowException.
                    if (this.DayOfMonth != Convert.ToUInt32(propertyValue))
                    {
                        this.dayOfMonth = Convert.ToUInt32(propertyValue);
                        RaisePropertyChangeAndMarkDirty("DayOfMonth");
                    }
                    break;
                case "Month":
                    oldValue = this.Month;
                    if (this.month != (Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities.MonthOfYear)propertyValue)
                    {
                        this.month = (Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities.MonthOfYear)propertyValue;
                        RaisePropertyChangeAndMarkDirty("Month");
                    }
                    break;
                case ExceptionSchedule.YearProperty:
                    oldValue = this.Year;
                    // Convert.ToUInt16 throws OverflowException for a value above 65535 or below
                    // 0.
                    UInt16 inputValue = Convert.ToUInt16(propertyValue);
                    if (this.Year != inputValue)
                    {
                        // Only a change to 0, meaning repeat every year, for these product types
                        // clears routines on the same day and month before the year is stored.
                        // Example: setting Year 0 on 25 December deletes the routines of other 25
                        // December schedules whose Year is already 0.
                        if (inputValue == 0 && GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
                        {
                            DeleteRepeatingExceptionScheduleOnSameDate();
                        }
                        this.year = inputValue;
                        RaisePropertyChangeAndMarkDirty(ExceptionSchedule.YearProperty);
                    }
                    break;
                case ExceptionSchedule.AssociatedReusableRoutineProperty:
                    oldValue = this.AssociatedReusableRoutine;
                    // Uses the property setter, not SetAssociatedReusableRoutine, so assigning a
                    // routine here leaves Year unchanged.
                    this.AssociatedReusableRoutine = (ReusableRoutine)propertyValue;
                    break;
                default:
                    // Any other property name, such as Name, is handled by the base class, which
                    // returns the old value.
                    oldValue = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }
            return oldValue;
        }
        /// <summary>
        /// DeleteRepeatingExceptionScheduleOnSameDate - deletes the routines of the other repeating exception schedules
        /// that use the same day and month as the current exception schedule.
        /// </summary>
        private void DeleteRepeatingExceptionScheduleOnSameDate()
        {
            // Siblings come from the parent Schedule, and this object is left out. A match needs
            // the same day and month and a Year of 0.
            List<ExceptionSchedule> exceptionSchedulesToBeDeleted =
            (this.BelridorParent as Schedule).GetExceptionSchedules().Where(exSchedule => !Object.ReferenceEquals(exSchedule, this) && (int)exSchedule.DayOfMonth == (int)this.DayOfMonth && (int)exSchedule.Month == (int)this.Month && (int)exSchedule.Year == 0).ToList();
            foreach (ExceptionSchedule exceptionScheduleToBeDeleted in exceptionSchedulesToBeDeleted)
            {
                // The routine of each match is deleted; the matching exception schedule itself is
                // kept.
                if (exceptionScheduleToBeDeleted.AssociatedReusableRoutine != null)
                {
                    exceptionScheduleToBeDeleted.AssociatedReusableRoutine.Delete();
                }
            }
        }
        /// <summary>
        /// WriteProperties - This method supports Writer class to write the PC data to a binary file.
        /// </summary>
        /// <param name="writer">IWriter</param>
        internal override void WriteProperties(IWriter writer)
        {
            // Id and NeedsTransfer are always written; a deleted object writes nothing else.
            writer.Write("Id", this.Id);
            if (!this.IsDeleted)
            {
                writer.Write("WhereUsedId", this.GetWhereUsedId());
                writer.Write("ObjectType", (UInt16)this.ObjectType);
                writer.Write("ParentScheduleID", this.BelridorParent.Id);
                writer.Write("ParentType", (ushort)this.BelridorParent.ObjectType);
                writer.Write("DesignRevision", (ushort)(ushort)Belridor.Gulliver.Infrastructure.DomainObjectFramework.ProjectReader.UCIRevision.UleBaseRevision);
                writer.Write("DatabaseRevision", this.DatabaseRevision);
                writer.Write("SortOrder", this.SortOrder);
                writer.Write("Name", this.Name);
                // Month and DayOfMonth are written as single bytes.
                writer.Write("Month", (byte)this.Month);
                writer.Write("DayOfMonth", (byte)this.DayOfMonth);

                // The routine id field is written in both cases, as null when there is no routine.
                if (AssociatedReusableRoutine != null)
                {
                    writer.Write("AssociatedReusableRoutineId", this.AssociatedReusableRoutine.Id);
                }
                else
                {
                    writer.Write("AssociatedReusableRoutineId", (uint?)null);
                }
                writer.Write(ExceptionSchedule.YearProperty, this.Year);
            }
            writer.Write("NeedsTransfer", this.NeedsTransfer);
        }
        /// <summary>
        /// LoadAllObjectsFromDB - This method will be used by the Serivce COP to load all the Object information to 
        /// create the Logic for all the daily Schedules that are present in the database.
        /// </summary>
        /// <param name="reader">Data Reader Object</param>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            // Reads every result set: all rows of one set, then NextResult, and returns once no
            // set is left.
            while (true)
            {
                while (reader.Read())
                {
                    ExceptionSchedule exceptionSchedule = ExceptionSchedule.CreateNewIfNotInCacheElseReturnCachedVersion(reader);

                    if (exceptionSchedule != null && Cache.GetCache().LoadRuntimeDomainObjects)
                    {
                        // The value is discarded; RuntimeDomainObject is read only to build it
                        // when the cache is set to load runtime objects.
                        var obj = exceptionSchedule.RuntimeDomainObject;
                    }
                }
                if (!reader.NextResult())
                {
                    return;
                }
            }
        }
        #endregion
    }
}
