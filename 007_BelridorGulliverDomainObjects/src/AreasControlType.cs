/*
 * Written here from its one caller, PresetAssignment's occupancy check, which compares it by number
 * with OccupancyGroup.AssociatedAreasControlType; inferred: NoArea is the number of that enum's None (0, no associated area).
 */
namespace Belridor.Gulliver.DomainObjects
{
    public enum AreasControlType
    {
        NoArea = 0
    }
}
