/*
 * Names the days of the week with localized strings. Values run from Sunday = 1 to Saturday = 7,
 * one above System.DayOfWeek, so converting from DayOfWeek needs +1. Casting DayOfWeek.Sunday (0)
 * directly would give Unknown.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities
{
    public enum DayOfWeekType
    {
        [I18NInformation(I18NStringIDs.Unknown)]
        Unknown = 0,

        [I18NInformation(I18NStringIDs.Sunday)]
        Sunday = 1,

        [I18NInformation(I18NStringIDs.Monday)]
        Monday = 2,

        [I18NInformation(I18NStringIDs.Tuesday)]
        Tuesday = 3,

        [I18NInformation(I18NStringIDs.Wednesday)]
        Wednesday = 4,

        [I18NInformation(I18NStringIDs.Thursday)]
        Thursday = 5,

        [I18NInformation(I18NStringIDs.Friday)]
        Friday = 6,

        [I18NInformation(I18NStringIDs.Saturday)]
        Saturday = 7,
        // members named by 007, written here; numbers not in the first commit
        Any = 8,
        // members named by 007, written here; numbers not in the first commit
        Sun = 9,
        Mon = 10,
    }
}
