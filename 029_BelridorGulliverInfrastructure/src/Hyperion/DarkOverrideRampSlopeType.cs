/*
 * Byte-backed ramp slope choices numbered implicitly from zero, so Unknown is the default and
 * Custom is 3.
 */
namespace Belridor.Gulliver.Infrastructure.Hyperion
{
    public enum DarkOverrideRampSlopeType : byte
    {
        Unknown, // should never happen unless we're in 3.0 with old data where we never told NWK the slope.
        Default,
        Conservative, // sends its conservative slope to NWK when it changes to this.
        Custom
    }
}
