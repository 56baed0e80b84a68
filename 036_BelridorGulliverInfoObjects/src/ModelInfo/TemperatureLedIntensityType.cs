/*
 * Temperature LED intensity levels with display text; unlike SeeTempModeLedIntensityType this adds
 * NoDim at 3, and only Unknown shares its identifier, 13151, with that type.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public enum TemperatureLedIntensityType
    {
        [I18NInformation(13151)] Unknown = 0,
        [I18NInformation(16697)] Low = 1,
        [I18NInformation(16696)] High = 2,
        [I18NInformation(16695)] NoDim = 3,
        // members named by 007, written here; numbers not in the first commit
        Off = 4,
        // members named by 047, written here; numbers not in the first commit
        Undefined = 5
    }
}
