/*
 * Defines the duration and offset values offered for time-clock events, and the typed list that
 * holds a time clock's events. TimeclockEventDurationValues builds these values as plain integer
 * arrays without any database access. TimeClockEventList fills itself from the project database
 * through a stored-procedure reader. For each row it returns the cached event instance when one
 * exists, and it adds all rows with the owner's list-changed events switched off. Its AddNew and
 * InsertNew overloads create an event under the owning time clock, then either append it or place
 * it at a given index.
 */
using System;
using System.Data.SqlTypes;
using System.Linq;
using System.Text;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;
namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// TimeClockEvent has different values for different occupancy levels, this class encapsulates
    /// all the possible time dureations for different occupancy levels
    /// </summary>
    public class TimeclockEventDurationValues
    {
        //By design we only allow 2 hrs offset before and after sunrise/sunset. If this is change please cascade the changes appropriately.
        private const int MAXEVENT_OFFSET_VALUE = 2;
        /// <summary>
        /// Exposes the fixed upper bound for offsets around sunrise and sunset, in hours, so
        /// callers don't rely on the private constant directly.
        /// </summary>
        public static int MaxEventOffsetValue
        {
            get { return MAXEVENT_OFFSET_VALUE; }
        }

        // Returns an array of time durations from zero up to the given number of hours, in steps of the given interval
        public static int[] GetTimeDurations (uint NoOfHours, uint TimeInterval)
        {
            // Counts whole intervals that fit into the requested hours, using integer division.
            // For example, 2 hours at 15 minutes gives 120 / 15 = 8. A zero interval makes this
            // division throw DivideByZeroException.
            uint arraySizeToInitialize = (NoOfHours * 60) / TimeInterval;

            // One extra slot holds the starting zero, so 8 intervals produce 9 values: 0, 15, 30
            // and so on up to 120.
            int[] timeDurations = new int[arraySizeToInitialize+1];
            int firstElement = 0;
            // The loop is inclusive, matching the extra slot. When the interval does not divide
            // the hours evenly, the last value falls short of the full span. For example, 1 hour
            // at 25 minutes yields 0, 25, 50.
            for (int i = 0; i <= arraySizeToInitialize; i++)
            {
                timeDurations[i] = firstElement;
                firstElement += Convert.ToInt32(TimeInterval);
               
            }
            return timeDurations;
        }

        //Return the Time offsets for UI
        public static int[] GetTimeDurations ()
        {
            // Returns a fixed set of minute offsets rather than an evenly stepped range, and
            // allocates a fresh array on every call.
            int[] values = { 0, 15, 30, 45, 60, 120, 240 };
            return values;
        }
    }

    /// <summary>
    /// Provides a custom typed list for Time Clock Events.
    /// </summary>
    internal class TimeClockEventList : DomainObjectListBase<TimeClockEvent, TimeClock>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TimeClockEventList"/> class.
        /// </summary>
        /// <param name="parent">Parent of the list.</param>
		/// <param name="listName">Name of the list property.</param>
		public TimeClockEventList (TimeClock parent, string listName)
			: base (parent, listName)
		{
            // Runs in the constructor so that names for new events are available before the first
            // AddNew call.
            SetDefaultItemBaseName ();
		}

        /// <summary>
        /// Sets the default name to be used for new objects created in the list.
        /// </summary>
        public void SetDefaultItemBaseName ()
        {
            // The base name comes from the localized string table, so generated event names follow
            // the current UI language.
            DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.cTIMECLOCKEVENT_9hbpe, null);
        }

        /// <summary>
		/// Fetches time clock event list for parent  from the Database.
		/// </summary>
        public override void Fetch()
        {
			// Delegates to the private fetch using the id of the owning time clock.
			uint parentTimeClockId = OwnerOfTheList.Id;

			FetchTimeClockEventList (parentTimeClockId);
        }

        /// <summary>
        /// Fetches time clock event list for parent  from the Database.
        /// </summary>
        private void FetchTimeClockEventList (uint parentTimeClockId)
        {
            // An unsaved time clock has no rows in the database, so the query is skipped and the
            // list stays as it is.
            if (OwnerOfTheList.IsNew)
                return;

			using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider ("sel_TimeClockEventsInTimeClock"))
            {
				dbProvider.Add ("@TimeClockID", parentTimeClockId);

                IBelridorDataReader reader = dbProvider.ExecuteReader ();

                // List-changed notifications on the owner are switched off while rows are added
                // one by one, and switched back on once the reader is exhausted.
                OwnerOfTheList.SuppressListChangedEvent = true;
                try
                {
				
                    while (reader.Read())
                    {
                        // Goes through the cache, so an event already loaded elsewhere is reused as
                        // the same instance instead of being built again from this row.
                        TimeClockEvent newTimeClockEvent = TimeClockEvent.CreateNewIfNotInCacheElseReturnCachedVersion (reader);

                        base.Add (newTimeClockEvent);
                    }

                }
                finally
                {
                    OwnerOfTheList.SuppressListChangedEvent = false;
                }
            }
        }

        /// <summary>
        /// Creates a new instance of type <see cref="TimeClockEvent"/> 
        /// and populates the child item list with default values.
        /// </summary>
        /// <returns><see cref="TimeClockEvent"/> taken as item type for child item list.</returns>
        public TimeClockEvent AddNew(int offset, uint timeOfDay, TimeclockEventScheduleType scheduleType)
        {
			// Takes a generated name from the list, then appends the new event at the end.
			TimeClockEvent child = TimeClockEvent.Create (GetNextObjectName(), offset, timeOfDay, OwnerOfTheList, scheduleType);
            base.Add(child);
            return child;
        }

        /// <summary>
        /// Creates a new instance of type <see cref="TimeClockEvent"/> 
        /// and populates the child item list with default values.
        /// </summary>
        /// <returns><see cref="TimeClockEvent"/> taken as item type for child item list.</returns>
        public TimeClockEvent AddNew(string name, int offset, uint timeOfDay, TimeclockEventScheduleType scheduleType)
        {
			// Uses the caller's name exactly as given, with no fallback to a generated name.
			TimeClockEvent child = TimeClockEvent.Create (name, offset, timeOfDay, OwnerOfTheList, scheduleType);
            base.Add(child);
            return child;
        }

        /// <summary>
        /// Creates a new instance of type <see cref="TimeClockEvent"/> 
        /// and populates the child item list with default values.
        /// </summary>
        /// <returns><see cref="TimeClockEvent"/> taken as item type for child item list.</returns>
        public TimeClockEvent AddNew(string name, int offset, uint timeOfDay, bool isDefaultModeAssociated, TimeclockEventScheduleType scheduleType)
        {
            // Only this overload replaces a null or empty name with the next generated name.
            if (string.IsNullOrEmpty(name))
            {
                name = GetNextObjectName();
            }
            TimeClockEvent child = TimeClockEvent.Create(name, offset, timeOfDay, OwnerOfTheList, isDefaultModeAssociated, scheduleType);
            base.Add(child);
            return child;
        }

        /// <summary>
        /// Add a new object in the collection property at the specified index.
        /// </summary>
        /// <param name="index">The index value.</param>
        public TimeClockEvent InsertNew(int index, int offset, uint timeOfDay, TimeclockEventScheduleType scheduleType)
        {
			TimeClockEvent child = TimeClockEvent.Create (GetNextObjectName(), offset, timeOfDay, OwnerOfTheList, scheduleType);
            // Places the new event at the given position instead of appending it, which shifts
            // later items down by one.
            base.Insert(index, child);
            return child;
        }

        /// <summary>
        /// Add a new object in the collection property at the specified index.
        /// </summary>
        /// <param name="index">The index value.</param>
        public TimeClockEvent InsertNew(int index, string name, int offset, uint timeOfDay, TimeclockEventScheduleType scheduleType)
        {
			// Same as the other InsertNew overload, but uses the caller's name as given.
			TimeClockEvent child = TimeClockEvent.Create (name, offset, timeOfDay, OwnerOfTheList, scheduleType);
            base.Insert(index, child);
            return child;
        }
    }
}
