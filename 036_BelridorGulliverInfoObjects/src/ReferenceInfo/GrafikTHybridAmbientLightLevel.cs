/*
 * Lists keypad ambient light thresholds as raw values rising unevenly from Low at 256 to High at
 * 16383, each with an I18NInformation id.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    public enum GrafikTHybridAmbientLightLevel
    {
        [I18NInformation(6336)]
        Low = 256,
        [I18NInformation(27284)]
        MediumLow = 555,
        [I18NInformation(6337)]
        Medium = 1205,
        [I18NInformation(6338)]
        MediumHigh = 4443,
        [I18NInformation(6339)]
        High = 16383,
    }
}
