/*
 * Exposes a domain date list to the UI and forwards every query and change to it. Each method that
 * changes the list raises a notice for Dates afterwards, so bindings re-read the list after dates
 * are added, removed, replaced, or converted by ToRecurring or ToNonRecurring.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// ModelView class reflecting DateList DomainObject
    /// </summary>
    public class DateListModelView : DomainObjectModelViewBase
    {
        /// <summary>
        /// Reference to a <see cref="DateList"/> DomainObject
        /// </summary>
        private DateList DateList => (DateList)DomainObject;

        /// <summary>
        /// Returns the domain list's read-only view; changes must go through the methods below,
        /// which raise the notice.
        /// </summary>
        public ReadOnlyCollection<CustomDate> Dates => DateList.Dates;
        public DateListType DateListType => DateList.DateListType;

        /// <summary>
        /// Passes the domain's nullable answer through unchanged.
        /// </summary>
        public bool? IsRecurring()
        {
            return DateList.IsRecurring();
        }

        public void AddDate(CustomDate date)
        {
            DateList.AddDate(date);
            OnPropertyChanged(nameof(Dates));
        }

        public void AddDate(IList<CustomDate> dates)
        {
            DateList.AddDate(dates);
            OnPropertyChanged(nameof(Dates));
        }

        public void RemoveDate(CustomDate date)
        {
            DateList.RemoveDate(date);
            OnPropertyChanged(nameof(Dates));
        }

        public void RemoveDate(IList<CustomDate> date)
        {
            DateList.RemoveDate(date);
            OnPropertyChanged(nameof(Dates));
        }

        public void OverwriteAll(IList<CustomDate> dates)
        {
            DateList.OverwriteAll(dates);
            OnPropertyChanged(nameof(Dates));
        }

        public void ToRecurring()
        {
            DateList.ToRecurring();
            OnPropertyChanged(nameof(Dates));
        }

        public void ToNonRecurring(ushort year)
        {
            DateList.ToNonRecurring(year);
            OnPropertyChanged(nameof(Dates));
        }

        public bool Contains(CustomDate customDate)
        {
            return DateList.Contains(customDate);
        }
    }
}
