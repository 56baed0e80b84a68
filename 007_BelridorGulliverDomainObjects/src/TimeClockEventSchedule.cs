/*
 * Abstract base for schedules that own one list of dates on which they are disabled. The list is
 * created and fetched on first access, or attached by LoadChildInternal when the schedule's
 * children are loaded. Adding dates goes through AddDisableDatesCommand, whose rule is registered
 * in the static constructor. Removing dates, and AddDisableDatesInternal, act on the list
 * directly. IsOccurrenceEnabled combines the disabled dates with the runtime state of the parent
 * event and of the time clock above it, so it needs a parent chain of schedule, then event, then
 * time clock.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects.DatabaseIntegrity;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Base class for time clock schedules that keep a list of disabled dates.
    /// </summary>
    public abstract class TimeClockEventSchedule : ProjectDomainObjectBase
    {
        // Defined a constant to limit max count for multiple dates. 
        public const int MaxAllowedDisableDates = 100;
        /// <summary>
        /// Stays null until the DisableDateListSingleChild getter first runs.
        /// </summary>
        private DateListSingleChild disableDateListSingleChild;

        /// <summary>
        /// Subclasses decide how their dates are made to repeat every year.
        /// </summary>
        public abstract void MakeDatesAsRecurring();

        /// <summary>
        /// Subclasses decide how recurring dates are pinned to the given year.
        /// </summary>
        public abstract void MakeDatesNonRecurring(ushort year);

        static TimeClockEventSchedule()
        {
            // Registers a date-verification rule that runs when AddDisableDatesCommand is executed
            // on a schedule.
            VerifyDatesInSchedules.Create(typeof(TimeClockEventSchedule), typeof(AddDisableDatesCommand), I18NStringKey.cTIMECLOCKSCHEDULE_e2sdj);
        }

        protected TimeClockEventSchedule()
        {
            ObjectType = ObjectType.Sensor;
        }

        protected TimeClockEventSchedule(ObjectType objectType, string name, ProjectDomainObjectBase belridorParent)
            : base(objectType, name, belridorParent)
        {
            // The getter creates and fetches the wrapper first; SetNew then gives the new schedule
            // a date list of the DateList type.
            this.DisableDateListSingleChild.SetNew(DateListType.TimeClockEventDisabledDates);
        }

        private DateListSingleChild DisableDateListSingleChild
        {
            get
            {
                // The wrapper is created and fetched only once, and later accesses reuse the same
                // wrapper.
                if (this.disableDateListSingleChild == null)
                {
                    this.disableDateListSingleChild = new DateListSingleChild(this,
                        "DisableDateList", DateListType.TimeClockEventDisabledDates);
                    this.disableDateListSingleChild.Fetch();
                }

                return this.disableDateListSingleChild;
            }
        }

        public DateList DisableDateList
        {
            get
            {
                return this.DisableDateListSingleChild.Value;
            }
            set
            {
                // The list is replaced, and the object marked dirty, only when a different list
                // instance is assigned.
                if (this.DisableDateListSingleChild.Value != value)
                {
                    this.DisableDateListSingleChild.Set(value);
                    this.RaisePropertyChangeAndMarkDirty("DisableDateList");
                }
            }
        }

        internal override void LoadChildInternal(DomainObjectBase child)
        {
            // Only a DateList child whose DateListType is DateList is attached; any other child is
            // ignored without error.
            if (child.ObjectType == ObjectType.DateList)
            {
                DateList dateList = (DateList)child;
                if (dateList.DateListType == DateListType.TimeClockEventDisabledDates)
                {
                    this.DisableDateListSingleChild.Set(dateList);
                }
            }
        }

        /// <summary>
        /// Clears the private DateSet datamember
        /// Used in TimeClockEvent and DaliEmergencyTestSchedule
        /// </summary>
        public virtual void ClearAllDates()
        {
            this.DisableDateList.Clear();
        }

        /// <summary>
        /// Adds given dates to the disable date dataset.
        /// </summary>
        /// <param name="date">The date. The value of date should be >= 1/1/(current year in the system)
		/// and should not be a future date. A current date > day 359 will be ignored.
		/// The year value is ignored.</param>
		/// <example>
		/// AddDisableDates (new CustomDate (DateTime.Now));
		/// (Current date is the 3rd of March.)
		/// (The disable date stored will be 3rd of March.)
		/// (Subsequent calls of this function for the 3rd of March will not have any effect.)
		/// 
		/// AddDisableDates (new CustomDate (new DateTime (2014, 5, 6)));
		/// (Current date is the 3rd of March 2012.)
		/// ( Disable dates: 3rd of March 2012)
		/// (Date constructed corresponds to  6th of May, 2014 day in year)
        /// (This date will be considered for 2012, not 2014.)
        /// (The disable date stored will be 6th of May.)
		/// </example>
		/// <exception cref="Belridor.Gulliver.DomainObjects.CommandExecutionException">Attempting to add a date that falls on a day in the past.</exception>
		public virtual void AddDisableDates (CustomDate date)
		{
            // Going through the command lets the rule registered in the static constructor check
            // the date before it is stored.
            AddDisableDatesCommand command = new AddDisableDatesCommand(this, date);
            command.Execute();
		}

		/// <summary>
		/// Adds given dates (where "interesting" date >= current date, and date > day 0 this year)
		/// to the disable date dataset.
		/// </summary>
		/// <param name="dates">A set of dates.</param>
        /// <exception cref="Belridor.Gulliver.DomainObjects.CommandExecutionException">Attempting to add dates that add to more than the allowed total, or there are other problems with the dates.</exception>
		public virtual void AddDisableDates (IList<CustomDate> dates)
		{
            AddDisableDatesCommand command = new AddDisableDatesCommand(this, dates);
            // The whole set is handed to one command, so the dates are checked together against
            // the rule, including the limit on their total count.
            command.Execute();
		}

		/// <summary>
		/// Removes the specified date (if it exists) from the exception date set.
		/// </summary>
		/// <param name="date">The date to remove.</param>
		/// <exception cref="ArgumentException">Attempting to remove a date that doesn't exist.</exception>
		public virtual void RemoveDisableDates (CustomDate date)
		{
            // Removal acts on the list directly, without a command, so the add-date rule is not
            // involved.
            this.DisableDateList.RemoveDate(date);
		}

		/// <summary>
		/// Removes the specified dates (if they exists) from the exception date set.
		/// </summary>
		/// <param name="dates">The dates to remove.</param>
		/// <exception cref="ArgumentException">Attempting to remove a date that doesn't exist.</exception>
        public virtual void RemoveDisableDates(IList<CustomDate> dates)
        {
            this.DisableDateList.RemoveDate(dates);            
        }        

        public void AddDisableDatesInternal(IList<CustomDate> dates)
        {
            // Adds straight to the list, skipping AddDisableDatesCommand and its rule.
            this.DisableDateList.AddDate(dates);
        }

        public override List<DatabaseIntegrityIssueDetail> CheckObjectIntegrityAndAttemptToFix()
        {
            // Passes this schedule to the shared association integrity resolver, which also
            // produces the list of issues returned.
            return DomainObjectAssociationIntegrityIssueResolver.FixAssociationDatabaseIntegrity(this);
        }

        protected override void SetParent(ObjectType parentObjectType, uint? parentID)
        {
            // The parent type decides which Fetch the lazy parent reference uses; only an event, a
            // DALI emergency test schedule or a natural light optimizer is accepted.
            switch (parentObjectType)
            {
                case ObjectType.TimeClockEvent:
                    SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(
                        parentID, TimeClockEvent.Fetch));
                    break;
                case ObjectType.DaliEmergencyTestSchedule:
                    SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(
                            parentID, DaliEmergencyTestSchedule.Fetch));
                    break;
                case ObjectType.NaturalLightOptimizer:
                    SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(
                                parentID, NaturalLightOptimizer.Fetch));
                    break;
                default:
                    // Any other parent type is rejected with an exception naming both the parent
                    // type and this object's type.
                    throw new BelridorInvalidArgumentException(I18NStringKey.sDB_INVALID_PARENTTYPE_CONSTRUCTED_xsd23,
                        parentObjectType, this.ObjectType);
            }
        }

        protected override void DeleteDescendants()
        {
             // Deleting the schedule clears its date-list child along with it.
             this.DisableDateListSingleChild.Clear();
        }

        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            TimeClockEventSchedule temp = target as TimeClockEventSchedule;
            // Expects the target to be a TimeClockEventSchedule, because the as-cast leaves temp
            // null for any other type.
            this.DisableDateList.CopySingleChildProperty(temp.DisableDateList);
        }

        protected bool IsOccurrenceEnabled(CustomDate occurrenceDate)
        {
            // All three checks must pass. The && operator stops at the first failure, so a date
            // that is in the disable list returns false before either runtime object is read.
            return IsEnableDate(occurrenceDate) && this.IsTimeClockEnabled() && this.IsTimeClockEventEnabled();
        }

        private bool IsEnableDate(CustomDate tempCustomDate)
        {
            // A missing list counts as not enabled, just as a date that is listed in it does.
            return (this.DisableDateList != null && !this.DisableDateList.Dates.Contains(tempCustomDate));
        }

        private bool IsTimeClockEnabled()
        {
            // The runtime object is read from the schedule's grandparent and cast to
            // TimeClockRuntimeDomainObject. Either of the two listed states returns false; every
            // other state returns true.
            TimeclockEnableStateEnum timeClockState = ((TimeClockRuntimeDomainObject)this.BelridorParent.BelridorParent.RuntimeDomainObject).TimeclockEnableState;
            if (timeClockState == TimeclockEnableStateEnum.AlwaysDisabled
                || timeClockState == TimeclockEnableStateEnum.DiscreteEnable)
            {
                return false;
            }

            return true;
        }

        private bool IsTimeClockEventEnabled()
        {
            // A null state, or any state other than AlwaysDisabled, leaves the event enabled.
            TimeclockEventEnableStateEnum? timeClockEventState = ((TimeClockEventRuntimeDomainObject)this.BelridorParent.RuntimeDomainObject).EnableState;
            if (timeClockEventState.HasValue && timeClockEventState.Value == TimeclockEventEnableStateEnum.AlwaysDisabled)
            {
                return false;
            }

            return true;
        }
    }
}
