/*
 * Lists HVAC operating modes, with Off at 0 through Dry at 7, Unaffected at 0xFF (255) and Unknown
 * at 0xFE (254). Invalid sits inside that range at 5, so a plain check for 0 to 7 accepts it.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    public enum HvacOperatingMode
    {
        [I18NInformation(18968)]
        Unaffected = 0xFF,

        [I18NInformation(1004)]
        Off = 0x00,

        [I18NInformation(18741)]
        Heat = 0x01,

        [I18NInformation(18742)]
        Cool = 0x02,

        [I18NInformation(18743)]
        Auto = 0x03,

        [I18NInformation(29350)]
        EmergencyHeat = 0x04,

        [I18NInformation(18967)]
        Invalid = 0x05, 

        [I18NInformation(18746)]
        Fan = 0x06,

        [I18NInformation(18745)]
        Dry = 0x07,

        [I18NInformation(9767)]
        Unknown = 0xFE,
        // members named by 007, written here; numbers not in the first commit
        FanOnly = 0x100,
        DryAirMode = 0x101,
        NotExist = 0x102,
        PowerOff = 0x103,
        NotAssigned = 0x104,
        None = 0x105,
        // named by 033, written here; numbers not in the first commit
        Null = 0x106,
        // members named by 047, written here; numbers not in the first commit
        NoChange = 263
    }
}
