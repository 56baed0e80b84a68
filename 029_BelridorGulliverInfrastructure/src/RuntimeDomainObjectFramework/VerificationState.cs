/*
 * Whether an area's light level matched the level expected of it, the first byte of the
 * AreaLightLevelMatch property (RuntimePropertyConverter). The first commit names the members but
 * holds no declaration.
 */
namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    /// <summary>
    /// Result of a light-level verification.
    /// </summary>
    public enum VerificationState : byte
    {
        Match = 0,
        Mismatch = 1
    }
}
