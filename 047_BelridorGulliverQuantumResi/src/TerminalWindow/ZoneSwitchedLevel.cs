/*
 * Switched zone levels On = 1 and Off = 2; Off shares its display string with
 * ZoneFanSpeedLevel.Off.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.TerminalWindow
{
    public enum ZoneSwitchedLevel
    {
        [I18NInformation(947)]
        On = 1,
        [I18NInformation(944)]
        Off = 2
    }
}
