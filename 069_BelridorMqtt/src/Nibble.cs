/*
 * A four-bit value, as the fixed header byte holds two: the packet type in the upper nibble and
 * the flags in the lower. Publish flags use the bits one by one: duplicate in the most significant
 * bit, the quality of service in the two middle bits and retain in the least significant bit.
 */
using System;

namespace Belridor.Mqtt;

internal readonly record struct Nibble
{
    private const byte mostSignificantBitMask = 0b1000;
    private const byte middleBitsMask = 0b0110;
    private const byte leastSignificantBitMask = 0b0001;

    private readonly byte value;

    public Nibble(int value)
    {
        if (value < 0 || value > Constants.LowerNibbleOfByteMask)
        {
            throw new ArgumentOutOfRangeException(nameof(value));
        }

        this.value = (byte)value;
    }

    public bool LeastSignificantBit => (value & leastSignificantBitMask) != 0;

    public int MiddleBitsValue => (value & middleBitsMask) >> 1;

    public bool MostSignificantBit => (value & mostSignificantBitMask) != 0;

    public static implicit operator Nibble(int value) => new(value);

    public static implicit operator int(Nibble nibble) => nibble.value;

    public Nibble SetLeastSignificantBit(bool set) => new(set ? value | leastSignificantBitMask : value & ~leastSignificantBitMask);

    public Nibble SetMiddleBitsValue(int middleBitsValue) => new((value & ~middleBitsMask) | ((middleBitsValue << 1) & middleBitsMask));

    public Nibble SetMostSignificantBit(bool set) => new(set ? value | mostSignificantBitMask : value & ~mostSignificantBitMask);

    public override string ToString() => value.ToString();
}
