/*
 * Ushort fade options: Normal is 120 and Fast is 4; 04 is a plain decimal literal.
 */
namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects
{
    public enum FadeTime:ushort
    {
        Normal=120,
        Fast=04,
        // members named by 047, written here; numbers not in the first commit
        AreaRuntimeDaylighting = 122,
        Four = 123,
        Two_Minutes = 124,
    }
}
