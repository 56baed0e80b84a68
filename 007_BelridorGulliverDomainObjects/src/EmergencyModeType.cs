/*
 * Emergency mode choices, each with a localized text id; numbering starts at one, so zero matches
 * no member.
 */
namespace Belridor.Gulliver.DomainObjects
{
    #region public enums

    using Infrastructure.I18N;

    /// <summary>
    /// The type of emergency mode
    /// </summary>
    public enum EmergencyModeType
    {
        [I18NInformation(1251)]
        Normal = 1,

        [I18NInformation(1252)]
        Emergency = 2,

        [I18NInformation(1253)]
        NormalEmergency = 3,
        // named by 060's AthenaLinearMigrationStep; number not in the first commit
        Programmable = 11,
        // named by 033 (ModelViews), written here; numbers not in the first commit
        ElectronicBypassHighAndOff100 = 12,
        ElectronicBypassOff = 13,
    }

    #endregion public enums
}
