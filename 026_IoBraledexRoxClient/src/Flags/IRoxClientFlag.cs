/*
 * A client flag as FlagOverrides sees it: it is handed the override registry, can be thawed, and
 * gives its current value (overrides included) and its original value (without them) as strings.
 */
namespace Io.Braledex.Rox.Client.Flags
{
    interface IRoxClientFlag
    {
        void SetOverrides(FlagOverrides overrides);

        void Unfreeze(Freeze freeze);

        string PeekCurrentValue();

        string GetOriginalValue();
    }
}
