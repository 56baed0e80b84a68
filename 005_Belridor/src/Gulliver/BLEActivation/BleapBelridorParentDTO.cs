/*
 * Holds an href-only reference, used wherever one record points at another object.
 */
namespace Belridor.Gulliver.BLEActivation
{
    public class BleapBelridorParentDTO : IBleapObject
    {
        public string href { get; set; }
    }
}
