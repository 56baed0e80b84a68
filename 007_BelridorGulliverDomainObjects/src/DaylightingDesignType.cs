/*
 * Daylighting design choices; Unknown is zero, the others follow as 1 to 3.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public enum DaylightingDesignType
    {
        Unknown = 0,
        NoDaylighting,
        InternalSensor,
        ExternalSensor,
        // members named by 007, written here; numbers not in the first commit
        OutdoorNoControl = 4,
        // members named by 047, written here; numbers not in the first commit
        Continuous = 12,
        Indeterminate = 14,
        Occupancy = 19,
        Qsf = 20,
        Stacking = 22,
        Switching = 23
    }
}
