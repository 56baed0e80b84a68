/*
 * The fault state a sensor reports, one byte from the processor. The first commit names the members
 * but holds no declaration and no table of the processor's numbers. The members are numbered in the
 * order of SensorFaultStateExtensionMethods.GroupFaultPriority; Invalid is 255, the value a sensor
 * group stores when no state has arrived (SensorGroupRuntimeDomainObject).
 */
namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    /// <summary>
    /// Fault states of a sensor.
    /// </summary>
    public enum SensorFaultState : byte
    {
        UNKNOWN = 0,
        SENSOR_VANISHED = 1,
        QSM_VANISHED = 2,
        SENSOR_LOW_BATTERY = 3,
        QSM_WAIT = 4,
        NORMAL = 5,
        Invalid = 255
    }
}
