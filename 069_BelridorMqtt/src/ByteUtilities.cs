/*
 * Splits a byte into its two nibbles and joins two nibbles back into one byte, as the fixed header
 * byte of every control packet needs.
 */
namespace Belridor.Mqtt;

internal static class ByteUtilities
{
    /// <summary>
    /// Creates a byte from two nibbles; 3 and 2 give 0x32.
    /// </summary>
    public static byte Create(Nibble mostSignificantNibble, Nibble leastSignificantNibble)
    {
        return (byte)((mostSignificantNibble << Constants.BitsPerNibble) | leastSignificantNibble);
    }

    public static Nibble GetLeastSignificantNibble(this byte value)
    {
        return value & Constants.LowerNibbleOfByteMask;
    }

    public static Nibble GetMostSignificantNibble(this byte value)
    {
        return (value & Constants.UpperNibbleOfByteMask) >> Constants.BitsPerNibble;
    }
}
