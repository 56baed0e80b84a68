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
        // members named by 047, written here; numbers not in the first commit
        Family = 11,
        Model = 12,
        ModelFilter = 13,
        SensorCoverageRange = 14,
        SensorModelInfo = 15,
        SensorMountType = 16,
        SensorMountingType = 17,
        SensorPoleType = 18,
        SensorSystemType = 19,
        Technology = 20
    }
}
