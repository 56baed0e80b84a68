/*
 * Shade fullness choices that mix multipliers and percentages; each value is a code rather than
 * the ratio, so ThreeX is stored as 3 and EightyPercent as 4.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ModelInfo;

public enum ShadeFullness
{
    [I18NInformation(1262)] None = 0,
    [I18NInformation(31401)] TwoX = 1,
    [I18NInformation(31402)] TwoPointFiveX = 2,
    [I18NInformation(31403)] ThreeX = 3,
    [I18NInformation(31404)] EightyPercent = 4,
    [I18NInformation(6109)] OneHundredPercent = 5,
    [I18NInformation(31405)] OneHundredTwentyPercent = 6,
    // members named by 007, written here; numbers not in the first commit
    Fluffy = 7,
    IntermediateDesign = 8,
    Glamorous = 9,
    Low = 10,
    Medium = 11,
    High = 12,
    DoubleFullNoAcousticDampener = 13,
    DoubleFullWithAcousticDampener = 14,
    TripleFull = 15,
    DoubleFull = 16,
    HalfFull = 17,
    SingleFull = 18,
    NotApplicable = 19,
    // members named by 047, written here; numbers not in the first commit
    Undefined = 20
}
