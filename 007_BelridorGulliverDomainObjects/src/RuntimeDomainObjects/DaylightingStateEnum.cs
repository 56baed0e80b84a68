/*
 * Byte-sized states; Off is 0, so it is the default.
 */
namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects
{
    public enum DaylightingStateEnum:byte
    {
        On=0x01,
        Off=0x00,
        Unknown=0x02,
        Mixed=0x03,
        // members named by 007, written here; numbers not in the first commit
        Enabled = 0x4,
        // members named by 047, written here; numbers not in the first commit
        Adjust = 5,
        ProjectDesign = 6
    }
}
