/*
 * Holds the single Schedule owned by a time clock. Fetch loads it from the
 * sel_SchedulesInTimeClock query through the schedule's cache-aware factory, but only when the
 * clock is already stored. SetNew and ReplaceNew each create a fresh schedule with the default
 * name and hand it to Set or Replace respectively.
 */
namespace Belridor.Gulliver.DomainObjects {
    #region Using Directives

    using Belridor.Gulliver.Infrastructure.DatabaseFramework;
    using PCDesigner.DatabaseAccessServices;

    #endregion

    /// <summary>
    /// This class is the single-child object that is the owner 
    /// of a Schedule. 
    /// </summary>
    internal class ScheduleSingleChild : DomainObjectSingleChildBase<Schedule, TimeClock> {
        /// <summary>
        /// Initializes a new instance of the <see cref="ScheduleSingleChild"/> object.
        /// </summary>
        public ScheduleSingleChild(TimeClock parent, string defaultName) : base(parent, defaultName)
        {}

        /// <summary>
        /// Fetches the Schedule associated with this object.
        /// </summary>
        public override void Fetch() {
            if(!this.Owner.IsNew) {
                using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_SchedulesInTimeClock")) {
                    dbProvider.Add("@TimeClockID", this.Owner.Id);
                    IBelridorDataReader reader  = dbProvider.ExecuteReader();
                    // The owner's current event-suppression flag is saved and restored afterwards
                    // instead of being forced off. A caller that already suppressed events
                    // therefore keeps them suppressed.
                    bool existingSuppressListChangedEvent = Owner.SuppressListChangedEvent;
                    Owner.SuppressListChangedEvent = true;
                    try {
                        // Every returned row is passed to Set in order.
                        while(reader.Read()) {
                            Schedule scheduleObject = Schedule.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                            this.Set(scheduleObject);
                        }
                    }
                    finally {
                        Owner.SuppressListChangedEvent = existingSuppressListChangedEvent;
                    }
                }
            }
        }

        /// <summary>
        /// Creates a new Schedule and sets in this object.
        /// </summary>
        /// <returns>The Schedule object created.</returns>
        public Schedule SetNew() {
            Schedule scheduleObject = Schedule.Create(this.DefaultName, this.Owner);
            this.Set(scheduleObject);
            return scheduleObject;
        }

        /// <summary>
        /// Creates a new Schedule and replaces the contained Schedule object with this one.
        /// </summary>
        /// <returns>The Schedule object created.</returns>
        public Schedule ReplaceNew() {
            Schedule scheduleObject = Schedule.Create(this.DefaultName, this.Owner);
            this.Replace(scheduleObject);
            return scheduleObject;
        }
    }
}
