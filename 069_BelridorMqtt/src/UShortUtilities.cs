/*
 * Splits a 16-bit value into its two bytes and joins two bytes back into one value, giving the
 * most-significant-first order that the stream reader and writer use on the wire.
 */
namespace Belridor.Mqtt
{
    internal static class UShortUtilities
    {
        /// <summary>
        /// Gets the least significant 8-bits from a 16-bit number.
        /// </summary>
        /// <param name="value">
        /// A <see cref="ushort"/> value representing the ushort from which to retrieve the least significant bits.
        /// </param>
        /// <returns>
        /// A <see cref="byte"/> containing the least significant 8 bits of the value parameter.
        /// </returns>
        public static byte GetLeastSignificantByte(this ushort value)
        {
            // Masks off the high byte; for 0x1234 the result is 0x34.
            return (byte) (value & 0xff);
        }

        /// <summary>
        /// Gets the most significant 8-bits from a 16-bit number.
        /// </summary>
        /// <param name="value">
        /// A <see cref="ushort"/> value representing the ushort from which to retrieve the most significant bits.
        /// </param>
        /// <returns>
        /// A <see cref="byte"/> containing the most significant 8-bits of the value parameter.
        /// </returns>
        public static byte GetMostSignificantByte(this ushort value)
        {
            // Keeps the high byte and shifts it down; for 0x1234 the result is 0x12.
            return (byte) ((value & 0xff00) >> 8);
        }

        /// <summary>
        /// Creates a ushort from two bytes
        /// </summary>
        /// <param name="mostSignificantByte">Bits to populate the most significant byte value.</param>
        /// <param name="leastSignificantByte">Bits to populate the least significant byte value.</param>
        /// <returns>
        /// A ushort created from the specified values.
        /// </returns>
        public static ushort Create(byte mostSignificantByte, byte leastSignificantByte)
        {
            // The arithmetic happens in int, so 0x12 and 0x34 give 0x1200 + 0x34 = 0x1234 (4660);
            // the sum never exceeds 0xFFFF, so the cast loses nothing.
            return (ushort) ((mostSignificantByte << 8) + leastSignificantByte);
        }
    }
}
