/*
 * Holds two report-setting enums: a bit-flag set of savings strategies, and a list of preset
 * report periods with a display-text key for each period.
 */
using System;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.ReportingFramework
{
    /// <summary>
    /// Each strategy owns one bit, so choices combine with |: Occupancy | Schedules is 0x2 | 0x8 =
    /// 0xA.
    /// </summary>
    [Flags()]
    public enum SavingsByStrategyTypes
    {
        None = 0,
        Tuning = 0x1,
        Occupancy = 0x2,
        PersonalControl = 0x4,
        Schedules = 0x8,
        Daylighting = 0x10,
        LoadShed = 0x20,

        /// <summary>
        /// All sets the low sixteen bits, covering the six named strategies plus ten unnamed bits,
        /// so it is not equal to the OR of the named flags, 0x3F.
        /// </summary>
        All = 0xFFFF,
        // members named by 007, written here; numbers not in the first commit
        Energy = 0x80
    }

    /// <summary>
    /// Values are explicit and not consecutive: 0, 1, 7, 30, 60, then 250 to 255.
    /// </summary>
    public enum ReportTimePeriod
    {
        [I18NInformation(2759)]
        Unknown = 0,
        [I18NInformation(I18NResourceDefine.Report_Last24Hours_2434)]
        Last24Hours = 1,
        [I18NInformation(I18NResourceDefine.Report_Last7Days_2435)]
        Last7Days = 7,
        [I18NInformation(I18NResourceDefine.Report_Last30Days_2436)]
        Last30Days = 30,
        [I18NInformation(I18NResourceDefine.Report_LastHour_23916)]
        LastHour = 60,
        [I18NInformation(I18NResourceDefine.Report_Today_7891)]
        Today = 250,
        [I18NInformation(I18NResourceDefine.Report_ThisWeek_7309)]
        ThisWeek = 251,
        [I18NInformation(I18NResourceDefine.Report_ThisMonth_7305)]
        ThisMonth = 252,
        [I18NInformation(I18NResourceDefine.Report_ThisYear_7330)]
        ThisYear = 253,

        [I18NInformation(I18NResourceDefine.Report_SinceInstallation_23917)]
        SinceInstallation = 254,
        [I18NInformation(I18NResourceDefine.Report_Custom_2437)]
        Custom = 255
    }
}
