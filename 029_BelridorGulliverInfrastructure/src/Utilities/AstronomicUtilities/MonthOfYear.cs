/*
 * Names the calendar months with localized strings through I18NInformation attributes.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities
{
    public enum MonthOfYear
    {
        [I18NInformation(I18NStringIDs.Unknown)]
        Unknown = 0,

        /// <summary>
        /// January = 1 through December = 12 match DateTime.Month, so (MonthOfYear)date.Month
        /// converts directly. Unknown (0) never comes from a DateTime; it is what an unset field
        /// holds.
        /// </summary>
        [I18NInformation(I18NStringIDs.January)]
        January = 1,

        [I18NInformation(I18NStringIDs.February)]
        February = 2,

        [I18NInformation(I18NStringIDs.March)]
        March = 3,

        [I18NInformation(I18NStringIDs.April)]
        April = 4,

        [I18NInformation(I18NStringIDs.May)]
        May = 5,

        [I18NInformation(I18NStringIDs.June)]
        June = 6,

        [I18NInformation(I18NStringIDs.July)]
        July = 7,

        [I18NInformation(I18NStringIDs.August)]
        August = 8,

        [I18NInformation(I18NStringIDs.September)]
        September = 9,

        [I18NInformation(I18NStringIDs.October)]
        October = 10,

        [I18NInformation(I18NStringIDs.November)]
        November = 11,

        [I18NInformation(I18NStringIDs.December)]
        December = 12,
        // members named by 007, written here; numbers not in the first commit
        Feb = 13,
        Any = 14,
        Jan = 15,
    }
}
