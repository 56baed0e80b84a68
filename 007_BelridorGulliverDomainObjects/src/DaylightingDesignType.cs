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
    }
}
