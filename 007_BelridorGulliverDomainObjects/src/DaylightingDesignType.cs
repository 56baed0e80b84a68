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
        // members named by 014, written here; numbers not in the first commit
        InFixture = 5,
        // named by 033 (ModelViews), written here; numbers not in the first commit
        D2_InFixture = 6,
        IFS = 7,
        // named by 020 (the floor plan), written here; numbers not in the first commit
        InsideSensor = 8,
        NotSet = 9,
        PerRow = 10,
        // members named by 047, written here; numbers not in the first commit
        ActiveDaylight = 11,
        Continuous = 12,
        DaylightingDesigner = 13,
        Indeterminate = 14,
        Manual = 15,
        NOTASSIGNED = 16,
        None = 17,
        NotDaylit = 18,
        Occupancy = 19,
        Qsf = 20,
        Sensor = 21,
        Stacking = 22,
        Switching = 23,
        VirtualControl = 24
    }
}
