/*
 * Lists backlight intensities as raw values from Off at 0 to High at 0x31 (49); Low through High
 * share their I18NInformation ids with the ambient light levels.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    public enum GrafikTHybridBacklightIntensity
    {
        [I18NInformation(1004)]
        Off = 0x00,
        [I18NInformation(27283)]
        Sleep = 0x04,
        [I18NInformation(6336)]
        Low = 0x09,
        [I18NInformation(27284)]
        MediumLow = 0x0D,
        [I18NInformation(6337)]
        Medium = 0x15,
        [I18NInformation(6338)]
        MediumHigh = 0x21,
        [I18NInformation(6339)]
        High = 0x31,
        // members named by 047, written here; numbers not in the first commit
        Level0 = 50
    }
}
