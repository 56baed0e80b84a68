/*
 * Abstract base that both schedule views derive from. It exposes the disable-date list through a
 * cached DateListModelView and forwards disable-date edits to the domain schedule without raising
 * notifications. Each subclass supplies recurrence conversion and clearing for its own date list.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.ModelViews
{
    public abstract class TimeclockEventScheduleModelView : DomainObjectModelViewBase, IParentModelViewType<TimeClockEventModelView, TimeClockEvent>
    {
        #region Properties

        public TimeClockEventSchedule TimeclockEventSchedule
        {
            get { return (TimeClockEventSchedule)DomainObject; }
        }

        public DateListModelView DisableDateList
        {
            // The view is looked up in ModelViewCache on every read, not stored in a field.
            get { return ModelViewCache.GetModelView<DateListModelView>(TimeclockEventSchedule.DisableDateList); }
        }

        #endregion

        #region Methods

        internal virtual void AddDisableDates(CustomDate date)
        {
            TimeclockEventSchedule.AddDisableDates(date);
        }

        internal virtual void AddDisableDates(IList<CustomDate> dates)
        {
            TimeclockEventSchedule.AddDisableDates(dates);
        }

        internal virtual void RemoveDisableDates(CustomDate date)
        {
            TimeclockEventSchedule.RemoveDisableDates(date);
        }

        internal virtual void RemoveDisableDates(IList<CustomDate> dates)
        {
            TimeclockEventSchedule.RemoveDisableDates(dates);
        }

        #endregion

        #region Abstract Methods

        internal abstract void MakeDatesAsRecurring();
        internal abstract void MakeDatesNonRecurring(UInt16 year);
        public abstract void ClearAllDates();

        #endregion
    }
}
