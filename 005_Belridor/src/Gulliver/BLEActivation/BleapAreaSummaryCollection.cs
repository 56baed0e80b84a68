/*
 * Holds the area summary list of an activation file. Each area refers to its parent by href and
 * carries a leaf flag and a sort order.
 */
namespace Belridor.Gulliver.BLEActivation
{
    public class BleapAreaSummaryCollection : IBleapObjectDTO
    {
        public IEnumerable<BleapArea> AreaSummaries { get; set; }
    }

    public class BleapArea : IBleapObject
    {
        public string href { get; set; }
        public BleapBelridorParentDTO Parent { get; set; }
        public string Name { get; set; }
        public bool IsLeaf { get; set; }
        public int SortOrder { get; set; }
    }
}
