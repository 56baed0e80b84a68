/*
 * Daily routine kinds, each tagged with a localized text id; Unknown is zero and therefore the
 * default value.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Definition of the type of the daily routine for Experia
    /// </summary>
    public enum DailyRoutineType
    {
        [I18NInformation(893)]
        Unknown,

        [I18NInformation(1081)]
        ReusableRoutine,

        [I18NInformation(1082)]
        OneTimeRoutine,
    }
}
