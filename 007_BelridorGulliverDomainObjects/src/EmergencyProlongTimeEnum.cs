/*
 * Prolong-time choices for emergency mode, held in a byte with localized text ids; every nonzero
 * value is twice the minutes its name gives, e.g. FiveMinutes is 10 and TwoHours is 240.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    #region enum EmergencyProlongTimeEnum

    public enum EmergencyProlongTimeEnum : byte
    {
        [I18NInformation(1116)]
        None = 0,

        [I18NInformation(11301)]
        TwoMinutes = 4,

        [I18NInformation(11302)]
        FiveMinutes = 10,

        [I18NInformation(11303)]
        FifteenMinutes = 30,

        [I18NInformation(11304)]
        HalfHour = 60,

        [I18NInformation(11305)]
        Hour = 120,

        [I18NInformation(11687)]
        TwoHours = 240,
        // members named by 007, written here; numbers not in the first commit
        TWELVE = 241
    }

    #endregion enum EmergencyProlongTimeEnum
}
