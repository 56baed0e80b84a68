/*
 * Oblania zone levels WarmCool = 1 and FullColor = 2; WarmCool shares its display string with the
 * other WarmCool members.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.TerminalWindow
{
    public enum ZoneOblaniaLevel
    {
        [I18NInformation(33499)]
        WarmCool = 1,
        [I18NInformation(33497)]
        FullColor = 2
    }
}
