/*
 * Maps a schedule type to the matching concrete schedule's Create method and passes the parent on.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    static class TimeclockEventScheduleFactory
    {
        #region internal methods
        internal static TimeClockEventSchedule Create(TimeclockEventScheduleType scheduleType, ProjectDomainObjectBase parent)
        {
            // Only ByDay and ByDate are supported. Any other enum value throws
            // BelridorInvalidArgumentException rather than returning null.
            switch (scheduleType)
            {
                case TimeclockEventScheduleType.ByDay:
                    return TimeClockEventScheduleByDay.Create(parent);
                case TimeclockEventScheduleType.ByDate:
                    return TimeClockEventScheduleByDate.Create(parent);
                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.CatalogValidation_InvalidTimeClockEventScheduleType, typeof(ProjectDomainObjectBase).ToString());
            }
        }
        #endregion
    }
}
