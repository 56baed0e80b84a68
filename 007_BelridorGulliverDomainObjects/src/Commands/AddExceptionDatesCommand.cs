/*
 * Command that adds exception dates to a TimeClockEventScheduleByDay by passing the stored dates
 * to AddExceptionDatesInternal.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    internal class AddExceptionDatesCommand : AddCustomDatesCommandBase
    {
        public AddExceptionDatesCommand(ProjectDomainObjectBase currentObject, IList<CustomDate> dates)
            : base(currentObject, dates)
        { }

        public AddExceptionDatesCommand(ProjectDomainObjectBase currentObject, CustomDate date)
            : base(currentObject, date)
        { }

        /// <summary>
        /// The target must be a TimeClockEventScheduleByDay; otherwise the as-cast yields null and
        /// the call throws NullReferenceException.
        /// </summary>
        protected override void ExecuteDo()
        {
            (currentObject as TimeClockEventScheduleByDay).AddExceptionDatesInternal(dates);
        }
        
        protected override string GetName()
        {
            return "AddExceptionDatesCommand";
        }
    }
}
