/*
 * Holds a date on which a time-clock event falls and whether it fires then; both values are set
 * once in the constructor and cannot change afterwards, because the setters are private.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// This object holds the details of when will the Time Clock
    /// event occurs
    /// </summary>
    public class TimeClockEventOccurrence
    {
        /// <summary>
        /// Indicates when will the event occurs in the current year. If it is a
        /// recurring event then this will indicate the time at which the event
        /// is going to occur in the day stored in the Date property
        /// </summary>
        public CustomDate Date
        {
            get;
            private set;
        }

        /// <summary>
        /// This indicates whether the timeclock event will fire on the date stored
        /// in the Date property
        /// </summary>
        public bool IsEnabled
        {
            get;
            private set;
        }

        public TimeClockEventOccurrence ( CustomDate date, bool isEnabled  )
        {
            IsEnabled = isEnabled ;
            Date = date ;
        }

    }
}
