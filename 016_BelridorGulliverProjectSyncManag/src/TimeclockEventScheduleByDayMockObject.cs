/*
 * Holds pending offline edits to a weekday-repeating time-clock schedule's start date, end date
 * and chosen week days. Each edit is a TweakedProperty that pairs the saved value with a proposed
 * one. The constructor seeds all three from the stored schedule. SetProperty and MergeValueTweak
 * then record incoming values and mark changed ones as Updated. ValidateState and
 * ValidateChildObjects set IsValid, SyncState writes updated values into the stored schedule
 * before the base class handles date-list children, and PrepareDataForReports turns each changed
 * property into a report line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;

namespace Belridor.Gulliver.ProjectSyncManager
{
    /// <summary>
    /// The TimeClockScheduleByDayMockObject class is responsible for managing the record, add, modify and 
    /// delete state of the TimeclockEventScheduleByDay Domain Object.
    /// </summary>
    public class TimeclockEventScheduleByDayMockObject : TimeClockEventScheduleMockObject
    {
        #region Constructor

        /// <summary>
        /// Constructs an object of TimeclockEventScheduleByDayMockObject
        /// </summary>
        /// <param name="objectId">Id of TimeclockEventScheduleByDay object which is been instantiated.</param>
        /// <param name="objectType">Type of TimeclockEventScheduleByDay is Element</param>
        public TimeclockEventScheduleByDayMockObject(uint objectId, ObjectType objectType, uint parentId, ObjectType parentObjectType)
            : base(objectId, objectType, parentId, parentObjectType)
        {
            // Old values stay null when the schedule is not yet stored, so a mock for a newly
            // added schedule starts with empty properties.
            CustomDate oldStartDate = null, oldEndDate = null;
            object oldWeekDays = null;

            if (this.UnderlyingDomainObject != null)
            {
                // The cast holds because the UnderlyingDomainObject override below only ever
                // fetches a TimeClockEventScheduleByDay.
                TimeClockEventScheduleByDay timeclockEventScheduleByDay = (TimeClockEventScheduleByDay)UnderlyingDomainObject;
                oldStartDate = timeclockEventScheduleByDay.StartDate;
                oldEndDate = timeclockEventScheduleByDay.EndDate;
                oldWeekDays = timeclockEventScheduleByDay.WeekDays;
            }

            // Each property starts untouched: old and new value are the same stored value, and the
            // tweak type stays None until SetProperty or MergeValueTweak changes it.
            StartDate = new TweakedProperty(TweakType.None, oldStartDate, oldStartDate);
            EndDate = new TweakedProperty(TweakType.None, oldEndDate, oldEndDate);
            WeekDays = new TweakedProperty(TweakType.None, oldWeekDays, oldWeekDays);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// This is a helper property used to access the start date of the TimeclockEventScheduleByDay domain object
        /// </summary>
        public TweakedProperty StartDate { get; set; }

        /// <summary>
        /// This is a helper property used to access the end date of the TimeclockEventScheduleByDay domain object
        /// </summary>
        public TweakedProperty EndDate { get; set; }

        /// <summary>
        /// This is a helper property used to access the week days of the TimeclockEventScheduleByDay domain object
        /// </summary>
        public TweakedProperty WeekDays { get; set; }

        #endregion

        #region Internal functions

        /// <summary>
        /// Queries the DB and returns the TimeclockEventScheduleByDay domain object corresponding to this mock object
        /// </summary>
        internal override TimeClockEventSchedule UnderlyingDomainObject
        {
            // Nothing is cached, so every read calls Fetch; methods below that read this property
            // several times query it each time.
            get { return TimeClockEventScheduleByDay.Fetch(this.DomainObjectId); }
        }

        /// <summary>
        /// Provides the TimeclockEventScheduleByDay time clock event schedule type
        /// </summary>
        public override TimeclockEventScheduleType ScheduleType
        {
            get { return TimeclockEventScheduleType.ByDay; }
        }

        /// <summary>
        /// Sets the property values in the current mock object based on given input for corresponding 
        /// property number and property value. This method is called for setting up the new 
        /// TimeclockEventScheduleByDayMockObject's tweaked TimeclockEventScheduleByDay properties.
        /// </summary>
        /// <param name="propertyNumber">a propertyValue of enum type ConfigurationPropertyNumberEnum, 
        /// where it's property identified uniquely using it's property number</param>
        /// <param name="propertyValue">new property value</param>
        internal override void SetProperty(uint propertyNumber, object propertyValue)
        {
            switch (propertyNumber)
            {
                // If the schedule has no stored object yet, a null start date is still flagged
                // Updated, so the new schedule reports the no-data indicator for it; otherwise a
                // value is flagged only when IsUpdated is true.
                case (uint)ConfigurationPropertyNumberEnum.WeeklyTimeClockEventStartDate:
                    {
                        // The as cast turns a value of any other type into null rather than
                        // throwing.
                        StartDate.NewValue = propertyValue as CustomDate;
                        if ((StartDate.IsUpdated) || ((this.UnderlyingDomainObject == null) && (StartDate.NewValue == null)))
                        {
                            StartDate.TweakType = TweakType.Updated;
                        }
                        break;
                    }
                case (uint)ConfigurationPropertyNumberEnum.WeeklyTimeClockEventEndDate:
                    {
                        // The end date follows the same rule as the start date, including the
                        // special case for a new schedule with a null value.
                        EndDate.NewValue = propertyValue as CustomDate;
                        if ((EndDate.IsUpdated) || ((this.UnderlyingDomainObject == null) && (EndDate.NewValue == null)))
                        {
                            EndDate.TweakType = TweakType.Updated;
                        }
                        break;
                    }
                case (uint)ConfigurationPropertyNumberEnum.WeeklyTimeClockEventDaysOfWeek:
                    {
                        // Unlike the dates, week days use a direct cast, so a value of another
                        // type throws here; there is also no special case for new schedules.
                        WeekDays.NewValue = (WeekDays)propertyValue;
                        if (WeekDays.IsUpdated)
                        {
                            WeekDays.TweakType = TweakType.Updated;
                        }
                        break;
                    }
                // Property numbers this schedule does not own are ignored.
                default:
                    break;
            }
        }

        /// <summary>
        /// Copies/Merges the value from SyncedObject. The method is called when the user chooses to merge the tweaked TimeclockEventScheduleByDay 
        /// object with the system TimeclockEventScheduleByDay object. 
        /// </summary>
        /// <param name="syncObject">The SyncedObject containing the property information for the updated TimeclockEventScheduleByDay</param>
        internal override void MergeValueTweak(SyncedObject syncObject)
        {
            // Merging switches on the sync object's property identifiers rather than the domain
            // object's property numbers. Unlike SetProperty, it flags a property only when
            // IsUpdated is true, even for a new schedule.
            switch (syncObject.PropertyNumber)
            {
                case ConfigurationPropertyNumberEnum.WeeklyTimeClockEventStartDate:
                    {
                        StartDate.NewValue = syncObject.UpdatedValue as CustomDate;
                        if (StartDate.IsUpdated)
                        {
                            StartDate.TweakType = TweakType.Updated;
                        }
                        break;
                    }
                case ConfigurationPropertyNumberEnum.WeeklyTimeClockEventEndDate:
                    {
                        EndDate.NewValue = syncObject.UpdatedValue as CustomDate;
                        if (EndDate.IsUpdated)
                        {
                            EndDate.TweakType = TweakType.Updated;
                        }
                        break;
                    }
                case ConfigurationPropertyNumberEnum.WeeklyTimeClockEventDaysOfWeek:
                    {
                        WeekDays.NewValue = (WeekDays)syncObject.UpdatedValue;
                        if (WeekDays.IsUpdated)
                        {
                            WeekDays.TweakType = TweakType.Updated;
                        }
                        break;
                    }
                default:
                    break;
            }
        }

        /// <summary>
        /// Validations if any of the time clock event schedule by date properties are tweaked
        /// </summary>
        internal override void ValidateState()
        {
            // Starts valid and can only turn invalid. Only changed properties are checked, each
            // against the other date's proposed value, which still equals the stored one if that
            // date was not edited.
            IsValid = true;
            CustomDate startDate = StartDate.NewValue as CustomDate;
            CustomDate endDate = EndDate.NewValue as CustomDate;
            if (StartDate.IsUpdated)
            {
                // Example: a proposed start of 10 March with an end of 1 March fails, and so does
                // the same day for both; a null on either side skips the check, so an open-ended
                // range passes.
                if (startDate != null && endDate != null && startDate >= endDate)
                {
                    IsValid = false;
                }
            }
            if (EndDate.IsUpdated)
            {
                if (startDate != null && endDate != null && endDate <= startDate)
                {
                    IsValid = false;
                }
            }
            // A week-day selection whose GetDaysOfWeek yields no days is rejected.
            if (WeekDays.IsUpdated && !((WeekDays)WeekDays.NewValue).GetDaysOfWeek().Any())
            {
                IsValid = false;
            }
        }

        /// <summary>
        /// The method identifies the validating the Date List children and sets the IsValid flag accordingly.
        /// </summary>
        internal override void ValidateChildObjects()
        {
            // The base result is replaced: the schedule counts as valid if it has any date-list
            // child or any of its three properties has a tweak type other than None.
            base.ValidateChildObjects();
            if (this.ChildDateList.Count == 0 && StartDate.TweakType == TweakType.None && EndDate.TweakType == TweakType.None && WeekDays.TweakType == TweakType.None)
            {
                this.IsValid = false;
            }
            else
            {
                this.IsValid = true;
            }
        }

        /// <summary>
        /// The method syncs up the TimeClockScheduleByDay state with that of the underlying TimeClockScheduleByDay domain object
        /// </summary>
        internal override void SyncState()
        {            
            // The freshly fetched stored schedule receives the changes; only updated properties
            // are written, so unchanged ones keep their database values.
            TimeClockEventScheduleByDay mockObject = (TimeClockEventScheduleByDay)this.UnderlyingDomainObject;
            // Both dates are written inside one validation-suspended block, so business rules are
            // not applied between the first and second assignment, when the stored range is only
            // half changed.
            using (BusinessRuleManager.GetInstance().SuspendValidationsBlock())
            {
                if (StartDate.IsUpdated)
                {
                    mockObject.StartDate = (CustomDate)(StartDate.NewValue);
                }
                if (EndDate.IsUpdated)
                {
                    mockObject.EndDate = (CustomDate)(EndDate.NewValue);
                }
            }
            // Week days are assigned after the suspension block has closed.
            if (WeekDays.IsUpdated)
            {
                mockObject.WeekDays = (WeekDays)(WeekDays.NewValue);
            }
            // The base call then syncs the date-list children against the stored schedule.
            base.SyncState();
        }

        /// <summary>
        /// Prepares data for generation of project sync reports
        /// </summary>
        /// <returns>Report details collected from the tweaked properties and child mock objects</returns>
        internal override ReportInformation PrepareDataForReports()
        {
            // Property lines are added before the base adds the child date-list reports, so this
            // schedule's own changes come first in ReportDetails.
            this.SetStartDateInReport();
            this.SetEndDateInReport();
            this.SetWeekDaysInReport();
            base.PrepareDataForReports();
            return this.ReportDetails;
        }

        /// <summary>
        /// Prepares the start date property to display in report
        /// </summary>
        private void SetStartDateInReport()
        {
            // Only properties whose tweak type is not None appear in the report.
            if (this.StartDate.TweakType != TweakType.None)
            {
                string oldValue = null;
                string noDataIndicator = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.LNModel_NoDataIndicator);
                // For a new schedule, oldValue stays null and the line gets a colon prefix; for a
                // stored schedule whose date was empty, the no-data indicator is shown instead.
                if (this.UnderlyingDomainObject != null)
                {
                    oldValue = (this.StartDate.OldValue != null) ? ((CustomDate)this.StartDate.OldValue).ToLongDateString() : noDataIndicator;
                }
                string newValue = (this.StartDate.NewValue != null) ? ((CustomDate)this.StartDate.NewValue).ToLongDateString() : noDataIndicator;

                // Example: for a new schedule the line is the start-date label, then ':', a space
                // and the formatted values; for an existing schedule only a space separates the
                // label from the values.
                string displayName = string.Format(" {0}", this.FormatDisplayName(oldValue, newValue));
                if (string.IsNullOrEmpty(oldValue))
                {
                    displayName = string.Format(":{0}", displayName);
                }
                this.ReportDetails.AddPropertyDetails(string.Format("{0}{1}", BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.SchedulePropertyReportString_StartDate), displayName));
            }
        }

        /// <summary>
        /// Prepares the end date property to display in report
        /// </summary>
        private void SetEndDateInReport()
        {
            if (this.EndDate.TweakType != TweakType.None)
            {
                string oldValue = null;
                string noDataIndicator = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.LNModel_NoDataIndicator);
                if (this.UnderlyingDomainObject != null)
                {
                    // Same layout as the start-date line, but with the end-date values and label.
                    oldValue = (this.EndDate.OldValue == null) ? noDataIndicator : ((CustomDate)this.EndDate.OldValue).ToLongDateString();
                }
                string newValue = (this.EndDate.NewValue == null) ? noDataIndicator : ((CustomDate)this.EndDate.NewValue).ToLongDateString();

                string displayName = string.Format(" {0}", this.FormatDisplayName(oldValue, newValue));
                if (string.IsNullOrEmpty(oldValue))
                {
                    displayName = string.Format(":{0}", displayName);
                }
                this.ReportDetails.AddPropertyDetails(string.Format("{0}{1}", BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.SchedulePropertyReportString_EndDate), displayName));
            }
        }

        /// <summary>
        /// Prepares the week days property to display in report
        /// </summary>
        private void SetWeekDaysInReport()
        {
            if (this.WeekDays.TweakType != TweakType.None)
            {
                // The old text is left null whenever the old week-day value is null, which
                // includes every new schedule, and that produces the colon prefix.
                string newValue = ((WeekDays)this.WeekDays.NewValue).ToString();
                string oldValue = null;
                if (this.WeekDays.OldValue != null)
                {
                    oldValue = ((WeekDays)this.WeekDays.OldValue).ToString();
                }
                string displayName = string.Format(" {0}", this.FormatDisplayName(oldValue, newValue));
                if (string.IsNullOrEmpty(oldValue))
                {
                    displayName = string.Format(":{0}", displayName);
                }
                this.ReportDetails.AddPropertyDetails(string.Format("{0}{1}", BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.SchedulePropertyReportString_WeekDays), displayName));
            }
        }
        #endregion                
    }
}
