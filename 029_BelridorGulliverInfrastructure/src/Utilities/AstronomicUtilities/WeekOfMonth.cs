/*
 * Names the week within a month with localized strings. Values 1 to 5 count from the month's
 * start, and 6 to 9 count back from its end.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities
{
    public enum WeekOfMonth
    {
        [I18NInformation(I18NStringIDs.Unknown)]
        Unknown = 0,

        [I18NInformation(I18NStringIDs.FirstWeek)]
        FirstWeek = 1,

        [I18NInformation(I18NStringIDs.SecondWeek)]
        SecondWeek = 2,

        [I18NInformation(I18NStringIDs.ThirdWeek)]
        ThirdWeek = 3,

        [I18NInformation(I18NStringIDs.FourthWeek)]
        FourthWeek = 4,

        [I18NInformation(I18NStringIDs.FifthWeek)]
        FifthWeek = 5,

        /// <summary>
        /// From here the values count from the month's end. LastWeek (6) is a different value from
        /// FifthWeek (5), so code must not treat 6 as the week after 5.
        /// </summary>
        [I18NInformation(I18NStringIDs.LastWeek)]
        LastWeek = 6,

        [I18NInformation(I18NStringIDs.SecondToLastWeek)]
        SecondToLastWeek = 7,

        [I18NInformation(I18NStringIDs.ThirdToLastWeek)]
        ThirdToLastWeek = 8,

        [I18NInformation(I18NStringIDs.FourthToLastWeek)]
        FourthToLastWeek = 9
    }
}
