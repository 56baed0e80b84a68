/*
 * Exposes a recurring exception schedule as long fields: its start year, month and date, how and
 * how often it recurs, its priority, and the ID of the reusable routine it is linked to.
 * Enum-typed values are cast to int and widened to long.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
#nullable enable
namespace Belridor.Gulliver.DataProviderObjects
{
    public class RecurringExceptionScheduleData : DataObjectBase
    {
        private RecurringExceptionSchedule? recurringExceptionSchedule;
        public RecurringExceptionScheduleData(IDomainObject domainObject) : base(domainObject)
        {
            recurringExceptionSchedule = domainObject as RecurringExceptionSchedule;
        }

        public long StartYear { get => recurringExceptionSchedule.StartYear; }

        public long StartMonth { get => (int)recurringExceptionSchedule.StartMonth; }

        public long StartDate { get => recurringExceptionSchedule.StartDate; }

        public long RecurrenceType { get => (int)recurringExceptionSchedule.RecurrenceType; }

        public long Recurrence { get => recurringExceptionSchedule.Recurrence; }

        public long DayOrDate { get => recurringExceptionSchedule.DayOrDate; }

        public long DayOccurenceInMonth { get => recurringExceptionSchedule.DayOccurenceInMonth; }

        public long Priority { get => recurringExceptionSchedule.Priority; }
        /// <summary>
        /// ID of the associated reusable routine, obtained through GetDefaultID.
        /// </summary>
        public long AssociatedReusableRoutine => GetDefaultID(recurringExceptionSchedule.AssociatedReusableRoutine);

        /// <summary>
        /// Clears the schedule reference only on explicit disposal and only while isDisposed is
        /// false; base.Dispose runs in both paths.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    recurringExceptionSchedule = null;
                }
                base.Dispose(disposing);
            }
        }
    }
}
