/*
 * Lists HVAC fan speeds within a byte: real settings run from Auto at 0 to Top at 7, while 0xFF
 * (255) marks Unaffected and 0xFE (254) Unknown. Unaffected is declared first but sorts last by
 * value.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    public enum HvacFanSpeed
    {
        [I18NInformation(18964)]
        Unaffected = 0xFF,

        [I18NInformation(18748)]
        Auto = 0x00,

        [I18NInformation(19395)]
        On = 0x01,

        [I18NInformation(18752)]
        Cycler = 0x02,

        [I18NInformation(18965)]
        NoFan = 0x03,

        [I18NInformation(18749)]
        High = 0x04,

        [I18NInformation(18750)]
        Medium = 0x05,

        [I18NInformation(18751)]
        Low = 0x06,

        [I18NInformation(18753)]
        Top = 0x07,

        [I18NInformation(9767)]
        Unknown = 0xFE,
        // members named by 007, written here; numbers not in the first commit
        Off = 0x100,
        Circulate = 0x101,
        NotExist = 0x102,
        NotAssigned = 0x103,
        None = 0x104,
        // named by 033, written here; numbers not in the first commit
        Null = 0x105,
        // members named by 047, written here; numbers not in the first commit
        NoChange = 262
    }
}
