/*
 * Byte-sized delay options; Fast is 0x00, so it is the default value.
 */
namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects
{
    public enum DelayTimeToOffEnum : byte
    {
        Normal = 0x24,
        Fast = 0x00,
        // members named by 047, written here; numbers not in the first commit
        AreaRuntimeDaylighting = 37,
        Twelve = 38,
        Zero = 39
    }
}
