/*
 * Single Lumaris zone level, WarmCool = 1, with the same display string as the Oblania and DaliCCT
 * WarmCool.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.TerminalWindow
{
    public enum ZoneLumarisLevel
    {
        [I18NInformation(33499)]
        WarmCool = 1
    }
}
