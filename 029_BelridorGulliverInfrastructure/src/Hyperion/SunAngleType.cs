/*
 * Byte-backed sun angle, above or below fifteen degrees, with Unknown as zero.
 */
namespace Belridor.Gulliver.Infrastructure.Hyperion
{
    public enum SunAngleType : byte
    {
        Unknown,
        GreaterThanFifteenDegrees,
        LessThanFifteenDegrees
    }
}
