/*
 * LED intensity levels with display text; Unknown is zero, so an unset field reads as Unknown.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public enum SeeTempModeLedIntensityType
    {
        [I18NInformation(13151)] Unknown = 0,
        [I18NInformation(13148)] Low = 1,
        [I18NInformation(16548)] High = 2,
        // members named by 007, written here; numbers not in the first commit
        Off = 3,
        // members named by 047, written here; numbers not in the first commit
        Undefined = 4
    }
}
