/*
 * Defines the zone section of an activation file. Each zone names its area by href and carries a
 * name and a sort order.
 */
namespace Belridor.Gulliver.BLEActivation
{
    public class BleapZoneCollection : IBleapObjectDTO
    {
        public IEnumerable<BleapZone> Zones { get; set; }
    }

    public class BleapZone : IBleapObject
    {
        public string href { get; set; }
        public BleapBelridorParentDTO AssociatedArea { get; set; }
        public string Name { get; set; }
        public int SortOrder { get; set; }
    }
}
