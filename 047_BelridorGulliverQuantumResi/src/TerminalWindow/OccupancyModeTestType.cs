/*
 * Occupancy test modes, numbered from zero, each with its own display string.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.TerminalWindow
{
    public enum OccupancyModeTestType
    {
        [I18NInformation(20588)]
        Programming = 0,
        [I18NInformation(35890)]
        Coverage = 1
    }
}
