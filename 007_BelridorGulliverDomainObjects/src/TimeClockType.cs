/*
 * Time clock kinds: Default 0 and VacationMode 1, by position.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    public enum TimeClockType
    {
        Default,
        VacationMode,
        // members named by 014, written here; numbers not in the first commit
        Schedule = 2,
        // named by 033 (ModelViews), written here; numbers not in the first commit
        AudioTimeClock = 3,
        FivePointSystemTimeClock = 5,
        // members named by 047, written here; numbers not in the first commit
        ActiveTimeClock = 6,
        Astro = 7,
        Emergency = 8,
        OlaOla = 9,
        SolarClock = 10
    }
}
