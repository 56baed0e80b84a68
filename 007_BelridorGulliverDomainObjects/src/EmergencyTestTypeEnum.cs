/*
 * Defines two byte-sized emergency test enums: which test kinds are past due, and how often tests
 * repeat.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    #region enum EmergencyTestPastDueType

    public enum EmergencyTestPastDueType : byte
    {
        None = 0,

        [I18NInformation(12234)]
        Function = 1,

        [I18NInformation(12235)]
        Duration = 2,

        /// <summary>
        /// Both is 3, equal to Function (1) OR Duration (2).
        /// </summary>
        [I18NInformation(12236)]
        Both = 3,
    }

    #endregion

    #region enum EmergencyTestRecurrenceEnum

    /// <summary>
    /// Manual is zero, so a default value reads as Manual.
    /// </summary>
    public enum EmergencyTestRecurrence : byte
    {
        Manual = 0,
        Weekly = 1,
        BiWeekly = 2,
        Monthly = 3,
        Quarterly = 4,
        SemiAnnually = 5,
        Annually = 6,
    }

    #endregion
}
