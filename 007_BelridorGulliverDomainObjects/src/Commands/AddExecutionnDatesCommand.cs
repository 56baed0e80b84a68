/*
 * Command that adds execution dates to a TimeClockEventScheduleByDate by passing the stored dates
 * to AddExecutionDatesInternal.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    internal class AddExecutionnDatesCommand : AddCustomDatesCommandBase
    {
        public AddExecutionnDatesCommand(ProjectDomainObjectBase currentObject, IList<CustomDate> dates)
            : base(currentObject, dates)
        { }

        public AddExecutionnDatesCommand(ProjectDomainObjectBase currentObject, CustomDate date)
            : base(currentObject, date)
        { }

        /// <summary>
        /// The target must be a TimeClockEventScheduleByDate; otherwise the as-cast yields null and
        /// the call throws NullReferenceException.
        /// </summary>
        protected override void ExecuteDo()
        {
            (currentObject as TimeClockEventScheduleByDate).AddExecutionDatesInternal(dates);
        }
        
        protected override string GetName()
        {
            return "AddExecutionnDatesCommand";
        }
    }
}
