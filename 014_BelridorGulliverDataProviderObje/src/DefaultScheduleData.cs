/*
 * Flattens a default schedule entry into its day of week, its occurrence and the ID of the
 * reusable routine associated with it, each read from the wrapped DefaultSchedule.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class DefaultScheduleData : DataObjectBase
    {
        private DefaultSchedule defaultSchedule;

        public DefaultScheduleData(IDomainObject domainObject) : base(domainObject)
        {
            defaultSchedule = domainObject as DefaultSchedule;
        }

        public Int64 DayOfWeek
        {
            get
            {
                // Day of week and occurrence are stored as the numeric values of their types,
                // widened to Int64.
                return (Int64)defaultSchedule.DayOfWeek;
            }
        }

        public Int64 Occurrence
        {
            get
            {
                return (Int64)defaultSchedule.Occurrence;
            }
        }

        public Int64 AssociatedReusableRoutineId
        {
            get
            {
                // The associated routine becomes an ID through the base class's GetDefaultID.
                return GetDefaultID(defaultSchedule.AssociatedReusableRoutine);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    // Cleared only on explicit disposal, so properties must not be read after it.
                    defaultSchedule = null;
                }
                base.Dispose(disposing);
            }
        }
    }
}
