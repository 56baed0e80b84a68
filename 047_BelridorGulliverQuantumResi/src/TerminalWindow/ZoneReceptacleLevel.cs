/*
 * Receptacle zone levels with the same values and display strings as ZoneCCOLevel: Open = 1,
 * Closed = 2.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.TerminalWindow
{
    public enum ZoneReceptacleLevel
    {
        [I18NInformation(916)]
        Open = 1,
        [I18NInformation(12465)]
        Closed = 2
    }
}
