using System;

using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure
{
    #region DayOfWeek Types Enum

    /// <summary>
    /// It indicates the day type of a user day
    /// 1 - Sunday
    /// 2 - Monday
    /// 4 - Tuesday
    /// 8 - Wednesday
    /// 16 - Thursday
    /// 32 - Friday
    /// 64 - Saturday
    /// </summary>
    [Flags]
    public enum DayOfWeekTypes
    {
        /// <summary>
        /// Day is defined by Astronomic Data
        /// </summary>
        None = 0,

        /// <summary>
        /// Day is User-defined with day of week type as Sunday
        /// </summary>
        [I18NInformation(TextFlavor.Abbreviation, Strings.SundayAbbr)]
        [I18NInformation(Strings.Sunday)]
        Sunday = 1,

        /// <summary>
        /// Day is User-defined with day of week type as Monday
        /// </summary>
        [I18NInformation(TextFlavor.Abbreviation, Strings.MondayAbbr)]
        [I18NInformation(Strings.Monday)]
        Monday = 2,

        /// <summary>
        /// Day is User-defined with day of week type as Tuesday
        /// </summary>
        [I18NInformation(TextFlavor.Abbreviation, Strings.TuesdayAbbr)]
        [I18NInformation(Strings.Tuesday)]
        Tuesday = 4,

        /// <summary>
        /// Day is User-defined with day of week type as Wednesday
        /// </summary>
        [I18NInformation(TextFlavor.Abbreviation, Strings.WednesdayAbbr)]
        [I18NInformation(Strings.Wednesday)]
        Wednesday = 8,

        /// <summary>
        /// Day is User-defined with day of week type as Thursday
        /// </summary>
        [I18NInformation(TextFlavor.Abbreviation, Strings.ThursdayAbbr)]
        [I18NInformation(Strings.Thursday)]
        Thursday = 16,

        /// <summary>
        /// Day is User-defined with day of week type as Friday
        /// </summary>
        [I18NInformation(TextFlavor.Abbreviation, Strings.FridayAbbr)]
        [I18NInformation(Strings.Friday)]
        Friday = 32,

        /// <summary>
        /// Day is User-defined with day of week type as Saturday
        /// </summary>
        [I18NInformation(TextFlavor.Abbreviation, Strings.SaturdayAbbr)]
        [I18NInformation(Strings.Saturday)]
        Saturday = 64,
        // members named by 007, written here; numbers not in the first commit
        All = Sunday | Monday | Tuesday | Wednesday | Thursday | Friday | Saturday,
    }
    #endregion
}
