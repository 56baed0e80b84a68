/*
 * Address size codes: each value is an index from 0 to 7, not the size itself, so Sixteen is
 * stored as 4.
 */
namespace Belridor.Gulliver.InfoObjects.ModelInfo;

public enum ShortFormPropertyAddressSize
{
    Zero = 0,
    One = 1,
    Two = 2,
    Eight = 3,
    Sixteen = 4,
    TwentyFour = 5,
    ThirtyTwo = 6,
    SixtyFour = 7
}
