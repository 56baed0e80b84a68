/*
 * Wraps a by-date timeclock event schedule and exposes one flag: whether it overrides the weekly
 * events. The flag is read from the schedule on every access.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.DataProviderObjects {
  public class ByDateEventScheduleData : DataObjectBase {
    TimeClockEventScheduleByDate timeclockEventScheduleByDate;

    public ByDateEventScheduleData(IDomainObject domainObject)
        : base(domainObject) {
      timeclockEventScheduleByDate = domainObject as TimeClockEventScheduleByDate;
    }

    public bool DoesOverrideWeeklyEvents { get { return timeclockEventScheduleByDate.DoesOverrideWeeklyEvents; } }
  }
}
