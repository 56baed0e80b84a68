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
    [I18NInformation(31405)] OneHundredTwentyPercent = 6
}
