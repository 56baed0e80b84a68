/*
 * Declared nowhere in the first commit; written from its caller, OccupancyAssignableObjectHandler, which compares
 * occupancy preset levels and the display values of its level list with it. Unaffected is the display value of 036's
 * occupancy list's unaffected entry (0xFF00), On the level 007's FilterParameterForOccupancy removes under the same
 * condition (1), Off no level (0); AsCaptured is given by nothing, so it takes a number of its own that no level takes.
 */
namespace Belridor.Gulliver.QuantumResi.Common
{
    public enum LevelParameterSpecialValue
    {
        Off = 0,
        On = 1,
        Unaffected = 0xFF00,
        AsCaptured = 0xFF01,
    }
}
