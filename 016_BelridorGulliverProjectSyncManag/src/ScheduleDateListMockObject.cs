/*
 * Mirrors one date list of a by-date or by-day schedule, holding field tweaks to its dates,
 * recurrence override setting and list type until they are written back. Values arrive either
 * through SetProperty or through MergeValueTweak, and each marks a property Updated only when it
 * differs from the stored value. ValidateState checks the new values, ValidateChildObjects keeps
 * the object only when dates or the recurrence override changed, and PrepareDataForReports turns a
 * date change into an inclusive or exclusive report line. SyncState then brings the stored list's
 * dates into line with the new list by removing and adding single dates.
 */
namespace Belridor.Gulliver.ProjectSyncManager
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
    using Belridor.Gulliver.DomainObjects;

    /// <summary>
    /// Represents date list for adding dates to certain schedule types.
    /// </summary>
    public class ScheduleDateListMockObject : MockObject
    {
        /// <summary>
        /// Filled on first read of ParentObjectTypeList and reused afterwards.
        /// </summary>
        private IList<ObjectType> parentObjectTypeList = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="ScheduleDateListMockObject"/> class. 
        /// </summary>
        /// <param name="objectId">The datelist object id.</param>
        /// <param name="objectType">Datelist object type.</param>
        /// <param name="parentId">Datelist parent id.</param>
        /// <param name="parentObjectType">Datelist parent object type.</param>
        public ScheduleDateListMockObject(uint objectId, ObjectType objectType, uint parentId, ObjectType parentObjectType)
            : base(objectId, objectType, parentId, parentObjectType)
        {
            // With no stored date list, all three properties start with null old and new values.
            object recurrenceOverrideSetting = null;
            IList<CustomDate> dates = null;
            object dateListType = null;
            if (this.UnderlyingDomainObject != null)
            {
                recurrenceOverrideSetting = this.UnderlyingDomainObject.RecurrenceOverrideSetting;
                dates = this.UnderlyingDomainObject.Dates;
                dateListType = this.UnderlyingDomainObject.DateListType;
            }

            this.RecurrenceOverrideSetting = new TweakedProperty(TweakType.None, recurrenceOverrideSetting, recurrenceOverrideSetting);
            this.DateListType = new TweakedProperty(TweakType.None, dateListType, dateListType);
            this.Dates = new ListTweakedProperty<CustomDate>(TweakType.None, dates, dates);
        }

        /// <summary>
        /// Gets or sets RecurrenceOverrideSetting property value.
        /// </summary>
        public TweakedProperty RecurrenceOverrideSetting { get; set; }

        /// <summary>
        /// Gets or sets DateListType property value.
        /// </summary>
        public TweakedProperty DateListType { get; set; }

        /// <summary>
        /// Gets or sets the list of custom dates.
        /// </summary>
        public ListTweakedProperty<CustomDate> Dates { get; set; }

        /// <summary>
        /// Gets the last synced underlying LEOM.
        /// </summary>
        internal DateList UnderlyingDomainObject
        {
            // Fetched by id on every access, so it always reflects the current stored list.
            get { return DateList.Fetch(this.DomainObjectId); }
        }

        internal override IEnumerable<ObjectType> ParentObjectTypeList
        {
            get
            {
                if (this.parentObjectTypeList == null)
                {
                    this.parentObjectTypeList = new List<ObjectType>
                    {
                        ObjectType.ByDateEventSchedule,
                        ObjectType.WeeklyEventSchedule
                    };
                }

                return this.parentObjectTypeList;
            }
        }

        internal override ProjectDomainObjectBase GetUnderlyingDomainObject()
        {
            return this.UnderlyingDomainObject;
        }

        internal override DomainObjectBase GetParentDomainObjectForTreeType(MockObjectTreeType treeType)
        {
            // The tree type is not used; the parent is found from the parent object type and the
            // old parent id, and any other parent type gives null.
            DomainObjectBase parentDomainObject = null;
            switch (this.ParentObjectType)
            {
                case ObjectType.WeeklyEventSchedule:
                    parentDomainObject = TimeClockEventScheduleByDay.Fetch((uint)this.ParentId.OldValue);
                    break;
                case ObjectType.ByDateEventSchedule:
                    parentDomainObject = TimeClockEventScheduleByDate.Fetch((uint)this.ParentId.OldValue);
                    break;
            }

            return parentDomainObject;
        }

        internal override MockObject FindChildMockObject(uint mockObjectId)
        {
            MockObject settingMock = null;
            // A date list has no child mocks, so only its own id finds anything: itself.
            if (mockObjectId.Equals(this.DomainObjectId))
            {
                settingMock = this;
            }

            return settingMock;
        }

        internal override void SetProperty(uint propertyNumber, object propertyValue)
        {
            switch (propertyNumber)
            {
                // Each case casts the value to the property's type; a value that does not fit
                // throws, except for Dates, where the as cast turns it into null.
                case (int)ScheduleDateListPropertyType.RecurrenceOverrideSetting:

                    /// Check for new values only. 
                    this.RecurrenceOverrideSetting.NewValue = (RecurrenceOverrideSettingType)propertyValue;
                    if (this.RecurrenceOverrideSetting.IsUpdated)
                    {
                        this.RecurrenceOverrideSetting.TweakType = TweakType.Updated;
                    }

                    break;
                case (int)ScheduleDateListPropertyType.DateListType:

                    /// Check for new values only. 
                    this.DateListType.NewValue = (DateListType)propertyValue;
                    if (this.DateListType.IsUpdated)
                    {
                        this.DateListType.TweakType = TweakType.Updated;
                    }

                    break;

                case (int)ScheduleDateListPropertyType.Dates:

                    /// Check for new values only. 
                    this.Dates.NewValue = propertyValue as IList<CustomDate>;
                    // A null list that counts as a change is still marked Updated and is rejected
                    // later by ValidateState.
                    if (this.Dates.IsUpdated == true)
                    {
                        this.Dates.TweakType = TweakType.Updated;
                    }

                    break;
            }
        }

        internal override void MergeValueTweak(SyncedObject syncObject)
        {
            // Only changeable dates and the recurrence override are merged here; the list type
            // changes only through SetProperty.
            var propertyNumber = (ConfigurationPropertyNumberEnum)syncObject.PropertyNumber;
            switch (propertyNumber)
            {
                case ConfigurationPropertyNumberEnum.TimeClockScheduleDates:
                    {
                        var updatedDates = syncObject.UpdatedValue as IList<CustomDate>;
                        // The new list is stored only when ListComparison finds it different from
                        // the old one, so a resent identical list leaves Dates untouched.
                        if (!ListComparison<CustomDate>.IsEqual(updatedDates, this.Dates.OldValue))
                        {
                            this.Dates.NewValue = updatedDates;
                            this.Dates.TweakType = TweakType.Updated;
                        }

                        break;
                    }

                case ConfigurationPropertyNumberEnum.ScheduleDateRecurrenceOverrrideSetting:
                    {
                        // The value is cast straight to the enum, so an integer outside the
                        // defined values passes here and is caught by ValidateState.
                        this.RecurrenceOverrideSetting.NewValue = (RecurrenceOverrideSettingType)syncObject.UpdatedValue;
                        if (this.RecurrenceOverrideSetting.IsUpdated)
                        {
                            this.RecurrenceOverrideSetting.TweakType = TweakType.Updated;
                        }

                        break;
                    }
            }
        }
        
        internal override void ValidateState()
        {
            // Starts valid and fails on any bad changed value; unchanged properties are not
            // checked.
            this.IsValid = true;
            if (this.Dates.IsUpdated && this.Dates.NewValue == null)
            {
                this.IsValid = false;
            }

            // For example, a recurrence override set to an integer with no matching enum member
            // fails Enum.IsDefined and marks the object invalid.
            if (this.RecurrenceOverrideSetting.IsUpdated && !Enum.IsDefined(typeof(RecurrenceOverrideSettingType), this.RecurrenceOverrideSetting.NewValue))
            {
                this.IsValid = false;
            }

            // The list type must be Inclusive or Exclusive after a change.
            if (this.DateListType.IsUpdated && (DateListType)this.DateListType.NewValue != Infrastructure.DomainObjectFramework.DateListType.Inclusive && (DateListType)this.DateListType.NewValue != Infrastructure.DomainObjectFramework.DateListType.Exclusive)
            {
                this.IsValid = false;
            }
        }

        internal override void ValidateChildObjects()
        {
            base.ValidateChildObjects();

            /// Delete if no tweaks detected
            if (this.Dates.TweakType == TweakType.None && this.RecurrenceOverrideSetting.TweakType == TweakType.None)
            {
                this.IsValid = false;
            }
            else
            {
                this.IsValid = true;
            }
        }

        internal override ReportInformation PrepareDataForReports()
        {
            this.SetDatesInReport();
            return this.ReportDetails;
        }

        private void SetDatesInReport()
        {
            // Only a change to the dates produces a report line; the new list type decides how
            // both old and new lists are worded.
            if (this.Dates.TweakType != TweakType.None)
            {
                string displayValueOld = null;
                Infrastructure.DomainObjectFramework.DateListType dateListType = (Infrastructure.DomainObjectFramework.DateListType)this.DateListType.NewValue;
                string displayValueNew = this.GetDateListAsString(this.Dates.NewValue, dateListType);
                if (this.Dates.OldValue != null)
                {
                    displayValueOld = this.GetDateListAsString(this.Dates.OldValue, dateListType);
                }

                string dateListPropertyDetail = string.Format(" {0}", this.FormatDisplayName(displayValueOld, displayValueNew));

                // With no old text the detail gets a leading colon; for example an exclusive list
                // changed from none to one date yields the exclusive label, then ":", then a space
                // and the formatted old-to-new value.
                if (string.IsNullOrEmpty(displayValueOld))
                {
                    dateListPropertyDetail = string.Format(":{0}", dateListPropertyDetail);
                }

                if (dateListType == Infrastructure.DomainObjectFramework.DateListType.Inclusive)
                {
                    this.ReportDetails.AddPropertyDetails(string.Format("{0}{1}", BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.TimeclockEventInclusiveDate), dateListPropertyDetail));
                    // Returns early so an inclusive change adds exactly one line; list types other
                    // than Inclusive or Exclusive add no line.
                    return;
                }

                if (dateListType == Infrastructure.DomainObjectFramework.DateListType.Exclusive)
                {
                    this.ReportDetails.AddPropertyDetails(string.Format("{0}{1}", BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.TimeclockEventExclusiveDate), dateListPropertyDetail));
                }
            }
        }

        private string GetDateListAsString(IList<CustomDate> dates, Infrastructure.DomainObjectFramework.DateListType dateListType)
        {
            // An empty inclusive list reads as the TimeclockEventAlways text and an empty
            // exclusive list as an empty string; any dates replace this with their long form
            // joined by ", ".
            string dateString = dateListType == Infrastructure.DomainObjectFramework.DateListType.Inclusive ? BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.TimeclockEventAlways) : string.Empty;

            List<string> datesResult = CustomDate.ToLongDateString(dates, false);

            if (datesResult.Any())
            {
                dateString = string.Join(", ", datesResult);
            }

            return dateString;
        }

        /// <summary>
        /// Any child tweak is ignored.
        /// </summary>
        internal override void AddChildInternal(ObjectType childType, TweakedProperty childValue)
        {
        }

        internal override void SyncState()
        {
            if (this.Dates.TweakType != TweakType.None)
            {
                // The stored dates are copied with ToList first, so removing dates in the loop
                // does not disturb the enumeration.
                IList<CustomDate> dbDates = this.UnderlyingDomainObject.Dates.ToList();
                foreach (var date in dbDates)
                {
                    // Dates missing from the new list are removed, then new dates missing from the
                    // snapshot are added; for example stored {A, B} and new {B, C} remove A and
                    // add C. Both tests rely on CustomDate equality.
                    if (!this.Dates.NewValue.Contains(date))
                    {
                        this.UnderlyingDomainObject.RemoveDate(date);
                    }
                }

                foreach (var date in this.Dates.NewValue)
                {
                    if (!dbDates.Contains(date))
                    {
                        this.UnderlyingDomainObject.AddDate(date);
                    }
                }
            }

            // The base sync runs after the dates, whether or not they changed.
            base.SyncState();
        }
    }
}
