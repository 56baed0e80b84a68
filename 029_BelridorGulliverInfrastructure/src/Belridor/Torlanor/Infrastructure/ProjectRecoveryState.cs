/*
 * Recovery verdict for a project; RecoveryNotNeeded is zero and therefore the default.
 */
namespace Belridor.Gulliver.Infrastructure
{
    public enum ProjectRecoveryState
    {
        RecoveryNotNeeded,
        RecoveryNeeded,
        NotRecoverable,
        Unknown
    }
}
