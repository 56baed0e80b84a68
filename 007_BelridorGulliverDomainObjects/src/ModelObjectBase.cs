/*
 * Written here from its one caller: HvacDailySchedule reads its two schedule columns through
 * ModelObjectBase.DaysAssignedToKey and ModelObjectBase.ScheduleEnabledKey, which the first commit declares
 * nowhere. They are the columns the same class writes (SpParameterNames).
 */
namespace Belridor.Gulliver.DomainObjects
{
    internal static class ModelObjectBase
    {
        internal const string DaysAssignedToKey = SpParameterNames.DaysAssignedTo;
        internal const string ScheduleEnabledKey = SpParameterNames.ScheduleEnabled;
    }
}
