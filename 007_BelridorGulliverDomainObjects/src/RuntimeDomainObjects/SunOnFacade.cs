/*
 * Written for the build, from the shade group runtime object that holds it (the first commit declares it nowhere):
 * the sun-on-facade state, the byte that 029's RuntimePropertyConverter reads for the SunOnFacade property (0 logs nothing).
 */
namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects
{
    /// <summary>
    /// The processor's one-byte sun-on-facade state of a shade group; no caller names a member.
    /// </summary>
    public enum SunOnFacade : byte
    {
    }
}
