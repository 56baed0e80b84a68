/*
 * Single DaliCCT zone level, WarmCool = 1; a zero value matches no member.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.TerminalWindow
{
    public enum ZoneDaliCCTLevel
    {
        [I18NInformation(33499)]
        WarmCool = 1
    }
}
