/*
 * CCO zone levels Open = 1 and Closed = 2, so the default zero matches neither.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.TerminalWindow
{
    public enum ZoneCCOLevel
    {
        [I18NInformation(916)]
        Open = 1,
        [I18NInformation(12465)]
        Closed = 2
    }
}
