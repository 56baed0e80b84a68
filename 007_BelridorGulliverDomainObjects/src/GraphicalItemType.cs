/*
 * Unknown is 65535, not zero, so a default value reads as FloorPlan; values 2 and 8 are skipped,
 * with Enclosure restarting at 3 and Line at 9.
 */
namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Encapsulates the unique identity of different graphical items on plans
    /// </summary>
    public enum GraphicalItemType
    {
        Unknown = 65535,
        FloorPlan = 0,
        Area,
        Enclosure = 3,
        FixtureAssignment,
        Sensor,
        SwitchLegGroup,
        ControlStation,
        Line = 9,
        Note,
        TLinkNode,
        Perimeter,
        ShadeSwitchLeg,
        Cloud,
        SmartLamp,
        // members named by 007, written here; numbers not in the first commit
        Void = 65536,
        // members named by 007, written here; numbers not in the first commit
        FancyGraphics = 65537,
        // named by 020 (the floor plan)
        CrossSheetRefNote = 65538,
        PoweredCircuit = 65539
    }
}
