/*
 * Byte-backed on/off eco setting; Off is zero, so an unset value reads as Off.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.HVAC
{
    public enum HVACEcoModeEnum : byte
    {
        [I18NInformation(ResourceIndex.ModeOptionOff)]
        Off = 0, // Also OptionID 6738 for Off (Mode Option)
        [I18NInformation(ResourceIndex.On)]
        On = 1
    }
}
