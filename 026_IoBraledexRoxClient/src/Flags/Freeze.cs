/*
 * Freeze levels of a flag, in the order FreezeContext.Unfreeze compares them: a request thaws every
 * flag whose level is at or above it, so UntilLaunch thaws both frozen levels and UntilForeground
 * only its own.
 */
namespace Io.Braledex.Rox.Client.Flags
{
    public enum Freeze
    {
        None,
        UntilLaunch,
        UntilForeground
    }
}
