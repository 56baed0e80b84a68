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
        Unknown,
        // members named by 047, written here; numbers not in the first commit
        AvailableForRecovery = 4,
        CannotBeRecovered = 5
    }
}
