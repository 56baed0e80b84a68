/*
 * Names sensor attributes by position, SensorType 0 through PoleType 10; inserting a member shifts
 * every later value.
 */
using System;

namespace Belridor.Gulliver.DomainObjects
{
    public enum SensorProperty
    {
        SensorType,
        SystemType,
        MountType,
        TechType,
        Range,
        AuxiliaryRelay,
        ModelNumber,
        SensorLensAngleType,
        SensorUsageType,
        SensorVoltageType,
        PoleType,
    }
}
