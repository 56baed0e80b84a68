/*
 * Bit flags for a DALI emergency test result, one failure per bit, so a single byte can report
 * several failures at once. The zero value, named Unknown, means no bit is set.
 */
namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    using System;
    using Belridor.Gulliver.Infrastructure.I18N;

    [Flags]
    public enum DaliEmergencyTestResultType : byte
    {
        Unknown = 0,

        /// <summary>Circuit Failure (11597)</summary>
        [I18NInformation(11597)]
        CircuitFailure = 0x01,

        /// <summary>Battery Duration Failure (11598)</summary>
        [I18NInformation(11598)]
        BatteryDurationFailure = 0x02,

        /// <summary>Battery Failure (11599)</summary>
        [I18NInformation(11599)]
        BatteryFailure = 0x04,

        /// <summary>Emergency Lamp Failure (11600)</summary>
        [I18NInformation(11600)]
        EmergencyLampFailure = 0x08,

        /// <summary>
        /// These two bits are members too, so a value such as 0x31 carries CircuitFailure plus both
        /// of them, and a test of value != Unknown counts them as set.
        /// </summary>
        DonotCare1 = 0x10,

        DonotCare2 = 0x20,

        FunctionTestFailed = 0x40,

        DurationTestFailed = 0x80,
        // members named by 007, written here; numbers not in the first commit
        NoData = 0x30,
    }
}
