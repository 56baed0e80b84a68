/*
 * Represents one schedule's date list. Dates come from the project database either by id (DBFetch
 * via sel_DateList) or from a reader row, are resolved through DeleteManager and the cache, and
 * are held in a private list that callers see only read-only. Edits go through AddDate,
 * RemoveDate, OverwriteAll, ToRecurring and ToNonRecurring, each raising a "Dates" change that
 * marks the object dirty. A handler on every held date does the same when a date itself changes.
 * WriteProperties saves the dates both as text and as the processor byte block built by
 * ToByteArray, and ToCustomDate reads such 4-byte records back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using Belridor.Gulliver.Infrastructure.Utilities;
using MonthOfYear = Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities.MonthOfYear;

#region FeatureFlag Service Imports
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;

using System.Collections.ObjectModel;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.CoreInfrastructure;
#endregion

namespace Belridor.Gulliver.DomainObjects
{
    public class DateList : ProjectDomainObjectBase
    {
        #region Member Variables
        private const string NameDateList = "DateList";
        /// <summary>
        /// Backing list for Dates; created by the public constructors and by
        /// InitializeFromDatabase, and replaced outright by OverwriteAll.
        /// </summary>
        private List<CustomDate> customDates;
        private DateListType dateListType;
        #endregion

        #region members
        /// <summary>
        /// Used only to spot the Feb 29 case in GetYearOfNextOccurrence.
        /// </summary>
        private const byte DaysInFebruaryInLeapYear = 29;

        /// <summary>
        /// Exposed as an IList in the ITimeclockEventScheduleItem interface, but as
        /// a total hack, we return a ReadOnlyCollection here because we have to implement
        /// an IList in the interface for databound GUI collection with double-click functionality, and
        /// copy/paste capabilities. The Read-only collection keeps us from having to maintain the
        /// PropertyChangeAndMarkDirty for every change.
        /// </summary>
        public ReadOnlyCollection<CustomDate> Dates
        {
            // AsReadOnly wraps the current list without copying it, so the wrapper shows later
            // adds and removes; a wrapper obtained before OverwriteAll keeps showing the replaced
            // list.
            get { return customDates.AsReadOnly(); }
        }

        public DateListType DateListType
        {
            get { return dateListType; }
            // Goes through SetProperty, which reaches SetPropertyInternal below, so pre-validation
            // and change notification apply.
            private set { SetProperty("DateListType", value); }
        }
        #endregion

        #region Constructors
        static DateList()
        { }

        /// <summary>
        /// Used only when loading from the database; customDates stays unset until
        /// InitializeFromDatabase runs.
        /// </summary>
        private DateList()
        {
            ObjectType = ObjectType.DateList;
        }

        private DateList(string name, IList<CustomDate> dates, TimeClockEventSchedule belridorParent)
            : base(ObjectType.DateList, name, belridorParent)
        {
            // The list must exist before AddDate, which calls Contains on it.
            customDates = new List<CustomDate>();
            if (dates != null)
            {
                AddDate(dates);
            }
        }

        private DateList(string name, IList<CustomDate> dates, TimeClockEventSchedule belridorParent, DateListType dateListType)
            : this(name, dates, belridorParent)
        {
            // Assigned to the field directly after the chained constructor has run, so setting the
            // type raises no change event.
            this.dateListType = dateListType;
        }
        #endregion Constructors

        #region Fetch

        private static DateList FetchInternal(uint id, IBelridorDataReader reader)
        {
            // An object queued for deletion is reported as missing even if it is still in the
            // cache.
            if (DeleteManager.IsContained(ObjectType.DateList, id))
            {
                return null;
            }

            // A cached instance is reused as is, so a reader passed in for an already cached id is
            // not read.
            DateList dateList = Cache.GetCache().Get(ObjectType.DateList, id) as DateList;
            if (dateList == null)
            {
                dateList = new DateList();
                if (reader == null)
                {
                    // With no reader the row is loaded by id; InitializeFromDatabase, reached on
                    // either branch, also adds the new object to the cache.
                    dateList.DBFetch(id);
                }
                else
                {
                    dateList.InitializeFromDatabase(reader);
                }
            }

            return ValidateAndReturn(dateList);
        }

        internal static DateList CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            // The reader must already be positioned on a row, since the id is taken from its
            // current "DateListID" column.
            return FetchInternal(GetDateListIdFromReader(reader), reader);
        }

        public static DateList Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        #endregion


        #region Create

        internal static DateList Create(string name, List<CustomDate> dates, TimeClockEventSchedule belridorParent, DateListType dateListType)
        {
            return new DateList(name, dates, belridorParent, dateListType);

        }

        internal static DateList Create(string name, List<CustomDate> dates, TimeClockEventSchedule belridorParent)
        {
            return new DateList(name, dates, belridorParent);

        }

        internal static DateList Create(string name, TimeClockEventSchedule belridorParent, DateListType dateListType)
        {
            return new DateList(name, null, belridorParent, dateListType);
        }

        #endregion

        #region Static Properties
        public static uint GetDateListIdFromReader(IBelridorDataReader reader)
        {
            return (uint)reader.GetUInt32("DateListID");
        }
        #endregion

        #region Loads all objects from database
        /// <summary>
        /// Create the DateList objects from the provided IBelridorDataReader and add
        /// them to the cache.
        /// Note: caller must call Read on the reader before calling this static method.
        /// </summary>
        /// <param name="reader"></param>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
                throw new BelridorInvalidArgumentException(I18NStringKey.LOG_MSG_TEXT_BELRIDOR_INVALID_ARGUMENT_PARAMETER_INVALID, "reader");

            // The do/while walks every result set the reader returns and reads all rows of each,
            // not just the first set.
            do
            {
                while (reader.Read())
                {
                    DateList dateList = DateList.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                    if (dateList != null && Cache.GetCache().LoadRuntimeDomainObjects)
                        //As we want to load the RuntimeDomain object in the cache, retriving just once will do.
                        _ = dateList.RuntimeDomainObject;
                }
            }
            while (reader.NextResult());
        }
        #endregion

        #region Custom Date Conversions
        /// <summary>
        /// Reads consecutive 4-byte records starting at index 0: a month byte, a day byte, then a
        /// big-endian 16-bit year. For example, year bytes 0x01, 0x02 give 258, and a year of 0
        /// yields a yearly date with no year. Length / 4 records are read, so 1 to 3 trailing bytes
        /// are ignored.
        /// </summary>
        public IList<CustomDate> ToCustomDate(byte[] dateArray)
        {
            IList<CustomDate> customdDate = new List<CustomDate>();
            //Default Value byte array will be 4 bytes length
            if (dateArray.SequenceEqual(CustomDate.DefaultValueForProcessor))
                return customdDate;
            byte[] dateBytes;
            MonthOfYear monthOfYear;
            byte dayOfMonth;
            int index = 0;
            ushort year;

            for (int i = dateArray.Length / 4; i > 0; --i)
            {
                monthOfYear = (MonthOfYear)dateArray[index];
                dayOfMonth = dateArray[index + 1];
                dateBytes = new byte[] { dateArray[index + 2], dateArray[index + 3] };

                // The year is stored high byte first; on little-endian machines the two bytes are
                // swapped so BitConverter reads them in the right order.
                if (BitConverter.IsLittleEndian)
                    Array.Reverse(dateBytes);
                year = (ushort)BitConverter.ToInt16(dateBytes, 0);
               
                // Advance to next date for loop
                index = index + 4;
                if (year == 0)
                    customdDate.Add(Belridor.Gulliver.Infrastructure.DomainObjectFramework.CustomDate.Create(monthOfYear, dayOfMonth));
                else
                    customdDate.Add(Belridor.Gulliver.Infrastructure.DomainObjectFramework.CustomDate.Create(monthOfYear, dayOfMonth, year));
            }
            return customdDate;
        }


        /// <summary>
        /// Builds a 2-byte big-endian length header followed by each date's 4-byte record. For 3
        /// dates the array is 3 * 4 + 2 = 14 bytes, and the header holds 12 (0x00, 0x0C). An empty
        /// list gives only the header 0x00, 0x00, but WriteProperties writes 0 for that case
        /// instead of calling this.
        /// </summary>
        public byte[] ToByteArray(IList<CustomDate> customDateList)
        {
            byte[] byteDate = new byte[customDateList.Count * 4 + 2];
            var dateValueCount = BitConverter.GetBytes((Int16)(customDateList.Count * 4));
            if (BitConverter.IsLittleEndian)
                Array.Reverse(dateValueCount);

            Array.Copy(dateValueCount, 0, byteDate, 0, 2);
            var index = 2;
            foreach (CustomDate customDate in customDateList)
            {
                // Append the date data to the total array
                Buffer.BlockCopy(customDate.ToByteArray(), 0, byteDate, index, 4);

                // Update the position index within the array
                index += 4;
            }
            return byteDate;
        }
        #endregion

        /// <summary>
        /// Protected to allow DateListSingleChild to use with ObjectType.DateList
        /// </summary>
        protected void DBFetch(uint id)
        {
            // Loads by id through the sel_DateList procedure and reads only the first row; if no
            // row comes back, the object is left uninitialized.
            using (IDBProvider db = DataAccessManager.NewProjectProvider("sel_DateList"))
            {
                //providing the standard Parameters
                db.Add("@InpDateListID", id);

                IBelridorDataReader reader = db.ExecuteReader();
                if (reader.Read())
                    InitializeFromDatabase(reader);
            }
        }

        /// <summary>
        /// Returns false if no date is recurring, true if all dates are recurring, else null
        /// </summary>
        /// <returns></returns>
        public bool? IsRecurring()
        {
            // All is true on an empty sequence, so an empty list reports false here, while
            // RecurrenceOverrideSetting reports Recurring for it.
            if (Dates.All(dt => dt.Year.HasValue))
                return false;

            // Reached only when at least one date has no year; a mix of dated and yearly entries
            // falls through to null.
            if (Dates.All(dt => dt.IsRecurring()))
                return true;
            return null;
        }

        internal RecurrenceOverrideSettingType RecurrenceOverrideSetting
        {
            get
            {
                // A single date with a year makes the whole list NotRecurring; an empty list
                // counts as Recurring.
                if (Dates.Any(dt => dt.Year.HasValue))
                    return RecurrenceOverrideSettingType.NotRecurring;
                return RecurrenceOverrideSettingType.Recurring;
            }
        }

        /// <summary>
        /// Returns the year in which the date next falls on or after today, and a date equal to
        /// today counts as this year. A day that does not exist in its month makes the DateTime
        /// constructor throw ArgumentOutOfRangeException.
        /// </summary>
        internal ushort GetYearOfNextOccurrence(CustomDate date)
        {
            ushort Year = (UInt16)DateTime.Today.Year;
            // Feb 29 needs a leap year. In a leap year the current year is kept unless the day has
            // already passed, in which case the search starts at the following year. In a non-leap
            // year GetLeapYear steps forward from the current year to the next leap year.
            if (date.MonthOfYear == MonthOfYear.Feb && date.DayOfMonth == DaysInFebruaryInLeapYear)
            {
                //covers the case where Date is 2/29 so  the Year of Occurance need tbe in Leap year
                if (DateTimeHelper.IsLeapYear(Year))
                {
                    DateTime dtDay = new DateTime(Year, (byte)date.MonthOfYear, date.DayOfMonth);
                    if (dtDay < DateTime.Today)
                        Year = GetLeapYear(++Year);
                }
                else
                    Year = GetLeapYear(Year);

            }
            else
            {
                var day = new DateTime(Year, (byte)date.MonthOfYear, date.DayOfMonth);
                // The day has already passed this year, so the next occurrence is in the following
                // year.
                if (day < DateTime.Today)
                    Year++;
            }
            return Year;
        }

        /// <summary>
        /// Counts upward from the given year, that year included, until DateTimeHelper.IsLeapYear
        /// accepts one.
        /// </summary>
        private UInt16 GetLeapYear(UInt16 year)
        {
            while (!DateTimeHelper.IsLeapYear(year))
            {
                year++;
            }
            return year;
        }

        private void SubscribeToDatesPropertyChange()
        {
            // Attaches the handler to every loaded date so that editing any one of them marks the
            // list dirty.
            foreach (CustomDate item in Dates)
            {
                item.PropertyChanged += new PropertyChangedEventHandler(Date_PropertyChanged);
            }
        }

        private void Date_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any change inside a date is reported as a change of the whole Dates property.
            RaisePropertyChangeAndMarkDirty("Dates");
        }

        internal override bool CanTransferToProcessor()
        {
            // Whether the list can be transferred is decided entirely by the parent schedule.
            return BelridorParent.CanTransferToProcessor();
        }

        /// <summary>
        /// AddDate skips dates the target already holds, so this merges into the target's list
        /// rather than replacing it.
        /// </summary>
        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            (target as DateList).AddDate(Dates);
        }

        #region InitializeFromDatabase
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Events are suppressed so that filling fields and the parent reference does not mark
            // the freshly loaded object dirty.
            SuppressEvent = true;

            id = GetDateListIdFromReader(reader);

            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            SetWhereUsed(whereUsedId);
            // ParentID may be null; SetParent wraps it in a lazy reference, so the parent is
            // fetched only when it is first used.
            uint? parentID = reader.GetUInt32("ParentID");
            ushort parentType = (UInt16)reader.GetUInt16("ParentType");
            SetParent((ObjectType)parentType, parentID);
            name = reader.GetNotNullString("Name");
            databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
            sortOrder = reader.GetNotNullInt32("SortOrder");
            needsTransfer = reader.GetBool("NeedsTransfer");

            dateListType = (DateListType)reader.GetByte("DateListType");

            //Dates can be empty. Its allowed
            IList<CustomDate> dates = CustomDate.ToCustomDate(reader.GetStringIfFieldNameExists("Dates"));
            // A fresh list is always created, so customDates is non-null after loading even when
            // no dates are stored.
            customDates = new List<CustomDate>();
            if (dates != null)
            {
                customDates.AddRange(dates);
                SubscribeToDatesPropertyChange();
            }

            // MarkOld runs while events are still suppressed, leaving the object flagged as
            // matching the database.
            MarkOld();
            SuppressEvent = false;
            Cache.GetCache().Add(this); // must come AFTER having suppress event off otherwise we won't get notified of our events.
        }
        #endregion
        #region Delete/update/save
        protected override void DeleteDescendants() { } // no descendants

        /// <summary>
        /// Write the properties of the date list to the database
        /// </summary>
        /// <param name="writer"></param>
        internal override void WriteProperties(IWriter writer)
        {
            // Id and NeedsTransfer are written even for a deleted object; the other columns are
            // written only while it still exists.
            writer.Write("Id", Id);
            if (!IsDeleted)
            {
                writer.Write("WhereUsedId", GetWhereUsedId());
                writer.Write("ObjectType", (UInt16)ObjectType);
                // BelridorParent must be set here, since its Id and ObjectType are read directly.
                writer.Write("ParentId", BelridorParent.Id);
                writer.Write("ParentType", (UInt16)BelridorParent.ObjectType);
                writer.Write("DesignRevision", (UInt16)1);
                writer.Write("DatabaseRevision", DatabaseRevision);
                // Force this to be written to DB because this can'be NULL
                writer.Write("SortOrder", SortOrder);
                writer.Write("Name", Name);
                // IsRecurring returns null for a mixed list, and that null is what gets written.
                writer.Write("Recurring", IsRecurring());
                writer.Write("DateListType", (byte)dateListType);
                writer.Write("Dates", CustomDate.ToString(customDates));
                // An empty list stores the number 0 in Dates_Processor instead of a byte block.
                if (customDates == null || customDates.Count <= 0)
                    writer.Write("Dates_Processor", (UInt16)0);
                else
                    writer.Write("Dates_Processor", ToByteArray(customDates));
            }
            writer.Write("NeedsTransfer", NeedsTransfer);

        }
        #endregion

        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Business-rule pre-validation runs before any property, DateListType included, is
            // changed.
            BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);
            object oldValue;

            if (propertyName== "DateListType")
            {
                oldValue = DateListType;
                // The event is raised and the object marked dirty only on an actual change; the
                // old value is returned either way.
                if (this.dateListType != (DateListType)propertyValue)
                {
                    this.dateListType = (DateListType)propertyValue;
                    RaisePropertyChangeAndMarkDirty("DateListType");
                }
            }
            else
                oldValue = base.SetPropertyInternal(propertyName, propertyValue);
            
            return oldValue;
        }

        /// <summary>
        /// Sets the parent.
        /// </summary>
        /// <param name="parentObjectType">Type of the parent object.</param>
        /// <param name="parentID">The parent id.</param>
        protected override void SetParent(ObjectType parentObjectType, uint? parentID)
        {
            // Only the two schedule kinds are accepted as parents. Each gets a lazy reference that
            // calls that type's Fetch when resolved, and any other type throws.
            switch (parentObjectType)
            {
                case ObjectType.EventScheduleByDay:
                    SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, TimeClockEventScheduleByDay.Fetch));
                    break;

                case ObjectType.EventScheduleByDate:
                    SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, TimeClockEventScheduleByDate.Fetch));
                    break;

                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.BELRIDOR_EXCEPTION_INVALID_PARENT, parentObjectType, ObjectType);
            }

        }

        public void AddDate(CustomDate customDate)
        {
            // Duplicates are judged by List.Contains, that is, by CustomDate.Equals. The object
            // stored and subscribed to is the one returned by CustomDate.Create, not the caller's
            // argument, so later edits should go through Dates.
            if (customDates != null && !customDates.Contains(customDate))
            {
                var newDate = CustomDate.Create(customDate);
                customDates.Add(newDate);
                newDate.PropertyChanged += new PropertyChangedEventHandler(Date_PropertyChanged);
                RaisePropertyChangeAndMarkDirty("Dates");
            }
        }

        /// <summary>
        /// Follows the same rules as the single-date overload, but raises the Dates change once at
        /// the end and only if something was added.
        /// </summary>
        public void AddDate(IList<CustomDate> dates)
        {
            bool isDirty = false;
            foreach (CustomDate item in dates)
            {
                if (!customDates.Contains(item))
                {
                    var newDate = CustomDate.Create(item);
                    customDates.Add(newDate);
                    newDate.PropertyChanged += new PropertyChangedEventHandler(Date_PropertyChanged);
                    isDirty = true;
                }
            }

            if (isDirty)
                RaisePropertyChangeAndMarkDirty("Dates");
        }
        /// <summary>
        /// Removes all dates that are matching to given date
        /// </summary>
        /// <param name="date"></param>
        public void RemoveDate(CustomDate date)
        {
            // Removes only the first entry equal to date and unhooks its handler; a newly created
            // delegate unsubscribes because delegates compare by target and method.
            if (customDates != null)
            {
                CustomDate dateFromDB = customDates.FirstOrDefault(d => d.Equals(date));
                if (dateFromDB != null)
                {
                    customDates.Remove(dateFromDB);
                    dateFromDB.PropertyChanged -= new PropertyChangedEventHandler(Date_PropertyChanged);
                    RaisePropertyChangeAndMarkDirty("Dates");
                }                
            }
        }

        public void RemoveDate(IList<CustomDate> dates)
        {
            // Each argument removes at most one matching entry, so passing an equal date twice
            // removes two entries if the list holds two.
            bool isDirty = false;
            foreach (var date in dates)
            {
                CustomDate dateFromDB = customDates.FirstOrDefault(d => d.Equals(date));
                if (dateFromDB != null)
                {
                    customDates.Remove(dateFromDB);
                    dateFromDB.PropertyChanged -= new PropertyChangedEventHandler(Date_PropertyChanged);
                    isDirty = true;
                }
            }

            if (isDirty)
                RaisePropertyChangeAndMarkDirty("Dates");
        }

        public void OverwriteAll(IList<CustomDate> dates)
        {
            // Copies the references into a new list, so later changes to the caller's list do not
            // affect this one.
            foreach (CustomDate oldDate in customDates)
                oldDate.PropertyChanged -= new PropertyChangedEventHandler(Date_PropertyChanged);
            customDates = new List<CustomDate>(dates);
            SubscribeToDatesPropertyChange();
            RaisePropertyChangeAndMarkDirty("Dates");
        }

        /// <summary>
        /// Clears the year in place on every non-recurring date. A date that now equals another
        /// entry is queued, and RemoveDate then removes one matching entry per queued date, so the
        /// list does not keep two equal yearly dates. RemoveDate may raise its own Dates change
        /// before the one raised here.
        /// </summary>
        public void ToRecurring()
        {
            bool isDirty = false;
            var duplicateDates = new List<CustomDate>();

            foreach (var date in customDates.Where(d => !d.IsRecurring()))
            {
                date.Year = null;
                isDirty = true;

                //Make sure to check for Duplicates when changing it to Recurring
                if (customDates.Count(d => d.Equals(date)) > 1)
                    duplicateDates.Add(date);
            }

            RemoveDate(duplicateDates);


            if (isDirty)
                RaisePropertyChangeAndMarkDirty("Dates");
        }

        public void ToNonRecurring(ushort? year)
        {
            bool isDirty = false;

            foreach (var date in customDates.Where(d => d.IsRecurring()))
            {
                // An explicit year is applied to every yearly date; otherwise each date gets the
                // year of its next occurrence.
                date.Year = year.HasValue ? year : GetYearOfNextOccurrence(date);
                isDirty = true;
            }

            if (isDirty)
                RaisePropertyChangeAndMarkDirty("Dates");
        }


        public bool Contains(CustomDate customDate)
        {
            // Uses the same Equals test as AddDate and RemoveDate.
            return Dates.Any(date => date.Equals(customDate));
        }

        internal void Clear()
        {
            // No event is raised when the list is already empty.
            if (customDates.Any())
            {
                customDates.Clear();
                RaisePropertyChangeAndMarkDirty("Dates");
            }
        }
    }
}
