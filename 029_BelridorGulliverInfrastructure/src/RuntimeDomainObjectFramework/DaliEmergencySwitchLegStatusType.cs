/*
 * Byte states of a DALI emergency switch leg. Values 0 to 3 are consecutive, and Unknown is placed
 * at 0xFF, so zero means normal operation rather than unknown.
 */
namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    using Belridor.Gulliver.Infrastructure.I18N;

    public enum DaliEmergencySwitchLegStatusType : byte
    {
        NormalOperation = 0,

        /// <summary>Test In Progress (11639)</summary>
        [I18NInformation(11639)]
        TestInProgress = 1,

        /// <summary>Emergency (13606)</summary>
        [I18NInformation(13606)]
        Emergency = 2,

        /// <summary>Stopping Test (13584)</summary>
        [I18NInformation(13584)]
        StoppingTest = 3,

        Unknown = 0xFF,
        Emergfailure_lampfailure = 4,
        Emergfailure_batteryfailure = 5,
        Emergfailure_othrefailure = 6,
        DataNotAvailable = 7
    }
}
