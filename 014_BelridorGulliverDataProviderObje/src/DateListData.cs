/*
 * Exposes a date list's recurrence override setting and list type as numbers for the processor
 * configuration, reading both from the wrapped DateList.
 */
using System;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// DateListData is the class the wraps the DateList and allows
    /// for dynamic properties to be set on the DataObjects
    /// </summary>
    public class DateListData : DataObjectBase
    {
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="domainObject"></param>
        public DateListData(IDomainObject domainObject) : base(domainObject)
        {
            dateList = domainObject as DateList;
        }

        /// <summary>
        /// Set by an as-cast in the constructor, read without null checks, and cleared by Dispose.
        /// </summary>
        private DateList dateList = null;

        /// <summary>
        /// Converted with Convert.ToUInt32 and then widened to long, so the exported value is never
        /// negative.
        /// </summary>
        public long RecurrenceOverrideSetting => Convert.ToUInt32(dateList.RecurrenceOverrideSetting);

        public long DateListType => (long)dateList.DateListType;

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
                    dateList = null;
                }
                base.Dispose(disposing);
            }
        }
    }
}
