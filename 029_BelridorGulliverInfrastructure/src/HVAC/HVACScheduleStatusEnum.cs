/*
 * Byte-backed schedule state. No member is zero, so a default value matches none of them, and
 * Unaffected takes 255.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.HVAC
{
    public enum HVACScheduleStatusEnum : byte
    {
        [I18NInformation(ResourceIndex.HVACScheduleStatusRun)]
        Run = 1,
        [I18NInformation(ResourceIndex.HVACScheduleStatusHold)]
        Hold = 2,
        [I18NInformation(ResourceIndex.HVACScheduleStatusUnaffected)]
        Unaffected = 255
    }
}
