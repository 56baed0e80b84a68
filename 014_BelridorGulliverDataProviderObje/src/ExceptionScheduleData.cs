/*
 * Exposes an exception schedule's date, as month, day of month and year, together with the id of
 * its associated reusable routine. Month is exported through the enum's int value, while day and
 * year are returned as stored. The routine link is defaulted by GetDefaultID. Dispose clears the
 * wrapped reference.
 */
using System;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Object providing data for ExceptionSchedule.
    /// </summary>
    public class ExceptionScheduleData : DataObjectBase
    {
        private ExceptionSchedule exceptionSchedule;

        /// <summary>
        /// Constructor for the ExceptionScheduleData class.
        /// </summary>
        /// <param name="domainObject">Object that is the data source.</param>
        public ExceptionScheduleData(IDomainObject domainObject)
            : base(domainObject)
        {
            // The as cast gives null for any other type, so the getters then throw
            // NullReferenceException.
            this.exceptionSchedule = domainObject as ExceptionSchedule;
        }

        /// <summary>
        /// Gets Month.
        /// </summary>
        public long Month
        {
            get
            {
                // Exports the month enum's underlying number.
                return (int)exceptionSchedule.Month;
            }
        }

        /// <summary>
        /// Gets date.
        /// </summary>
        public long Date
        {
            get
            {
                return exceptionSchedule.DayOfMonth;
            }
        }

        /// <summary>
        /// Gets Ref DailyRoutine.
        /// </summary>
        public long RefDailyRoutine
        {
            get
            {
                // RefDailyRoutine is filled from AssociatedReusableRoutine and defaulted when no
                // routine is linked.
                return this.GetDefaultID(exceptionSchedule.AssociatedReusableRoutine);
            }
        }

        /// <summary>
        /// Gets Year.
        /// </summary>
        public long Year
        {
            get
            {
                return exceptionSchedule.Year;
            }
        }

		/// <summary>
		/// Releases unmanaged and - optionally - managed resources
		/// </summary>
		/// <param name="disposing">True to release both unmanaged and managed resources; false to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			// The guard means only the first Dispose clears the reference and calls the base.
			if(!isDisposed)
            {
                if(disposing)
                {
                    this.exceptionSchedule=null;
                }
               base.Dispose(disposing);
            }
		}
    }
}
