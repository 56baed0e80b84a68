/*
 * Things the terminal window can monitor. Their explicit values 4, 5 and 23 are not contiguous, so
 * they cannot serve as indexes.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.TerminalWindow
{
    public enum MonitoringType
    {
        [I18NInformation(18010)]
        LED = 4 ,
        [I18NInformation(18011)]
        Zone = 5,
        [I18NInformation(21482)]
        ShadeGroup = 23
    }
}
