/*
 * Shared sizes and masks for splitting a ushort into two bytes and a byte into two nibbles.
 */
namespace Belridor.Mqtt;

internal static class Constants
{
    public const int BitsPerByte = 8;
    public const int BitsPerNibble = 4;
    /// <summary>
    /// For example, 0x1234 masked with this gives 0x34, and masked with UpperByteOfUShortMask gives
    /// 0x1200.
    /// </summary>
    public const ushort LowerByteOfUShort16Mask = 0x00FF;
    public const byte LowerNibbleOfByteMask = 0b00001111;
    public const int NumberOfBytesInUShort = sizeof(ushort);
    public const int NumberOfBytesInInt = sizeof(int);
    public const ushort UpperByteOfUShortMask = 0xFF00;
    public const byte UpperNibbleOfByteMask = 0b11110000;
}
