/*
 * Command that adds disable dates to a TimeClockEventSchedule by passing the stored dates to
 * AddDisableDatesInternal.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    internal class AddDisableDatesCommand : AddCustomDatesCommandBase
    {
        public AddDisableDatesCommand(ProjectDomainObjectBase currentObject, IList<CustomDate> dates)
            : base(currentObject, dates)
        { }

        public AddDisableDatesCommand(ProjectDomainObjectBase currentObject, CustomDate date)
            : base(currentObject, date)
        { }

        /// <summary>
        /// The target must be a TimeClockEventSchedule; otherwise the as-cast yields null and the
        /// call throws NullReferenceException.
        /// </summary>
        protected override void ExecuteDo()
        {
            (currentObject as TimeClockEventSchedule).AddDisableDatesInternal(dates);
        }

        protected override string GetName()
        {
            return "AddDisableDatesCommand";
        }
    }
}
