/*
 * Byte-backed shade position relative to the visor position, with Unknown as zero.
 */
namespace Belridor.Gulliver.Infrastructure.Hyperion
{
    public enum ShadePosition : byte
    {
        Unknown,
        AtHyperionVisorPosition,
        BelowHyperionVisorPosition
    }
}
