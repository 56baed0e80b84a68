/*
 * Byte-backed Hyperion states numbered from zero in declaration order, so inserting a member
 * shifts every later value.
 */
namespace Belridor.Gulliver.Infrastructure.Hyperion
{
    public enum HyperionState : byte
    {
        Unknown,
        InHyperion,
        DarkOverride,
        DirectBrightOverride,
        HoldVisorOverride,
        ManualOverride,
        IndirectBrightOverride
    }
}
