/*
 * Exports one fixed date from a date list as month, day and year numbers. The date itself arrives
 * as a separate CustomDate argument. The domain object is only handed to the base class, and none
 * of the properties read it.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// DateListFixedDatesData is the class the wraps the DateListFixedDates data from within a DateList and allows
    /// for dynamic properties to be set on the DataObjects
    /// </summary>
    public class DateListFixedDatesData : DataObjectBase
    {
        /// <summary>
        /// The date whose parts are exported. It must not be null, since the properties read it
        /// unchecked, and Dispose clears it.
        /// </summary>
        private CustomDate timeClockDateListFixedDates = null;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="domainObject"></param>
        public DateListFixedDatesData(IDomainObject domainObject, CustomDate customDate) : base(domainObject)
        {
            timeClockDateListFixedDates = customDate;
        }

        public long Month => (long)timeClockDateListFixedDates.MonthOfYear;

        public long DayOfMonth => (long)timeClockDateListFixedDates.DayOfMonth;

        /// <summary>
        /// Month and day are cast directly, but the year goes through GetDefaultValue.
        /// </summary>
        public long Year => GetDefaultValue(timeClockDateListFixedDates.Year);

        /// <summary>
        /// dispose method
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    timeClockDateListFixedDates = null;
                }
                base.Dispose(disposing);
            }
        }

    }
}
