/*
 * Gathers an area's output objects from its switch legs, smart lamps and emitters, either as
 * general loads or as zonable items sorted by Id.
 */
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.DomainObjects;

/// <summary>
/// Extension methods for the <see cref="Area"/> class.
/// </summary>
public static class AreaExtensionMethods
{
    /// <summary>
    /// Gets a list of all the loads in an area.
    /// </summary>
    /// <param name="area">The Area to get the loads of.</param>
    /// <returns>An enumerable collection of all loads.</returns>
    public static IEnumerable<DomainObjectBase> GetLoads(this Area area)
    {
        // Union removes duplicates by default equality, so an object returned by two getters
        // appears once.
        return area.GetSwitchLegs().Union<DomainObjectBase>(area.GetSmartLamps()).Union<DomainObjectBase>(area.GetEmitters());
    }

    /// <summary>
    /// Get all IZonable objects in the specified Area.
    /// </summary>
    /// <param name="area">The Area to search for IZonable objects in.</param>
    /// <returns>A  read-only collection of the zonable objects.</returns>
    public static ReadOnlyCollection<IZonable> GetZonables(this Area area)
    {
        List<IZonable> zonables = area.GetSwitchLegs().Union<IZonable>(area.GetEmitters()).ToList();
        // Smart lamps are zoned through their emitters; these are appended without the duplicate
        // removal that Union applies above.
        zonables.AddRange(area.GetSmartLamps().OfType<SmartLamp>().Select(lamp => lamp.Emitter));

        // Sorting by Id gives callers a fixed order, so Ids 9, 2, 5 come back as 2, 5, 9.
        return zonables.OrderBy(zonable => zonable.Id).ToList().AsReadOnly();
    }
}
