/*
 * Bit flags reported by a DALI emergency test, one power of two per condition. For example
 * BatteryFailure | FunctionTestFailed is 4 | 64 = 68; bits 16 and 32 belong to the DonotCare
 * members.
 */
using System;
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.DaliEmergencyResourceRepresentation
{
    [Flags]
    [DataContract]
    public enum DaliEmergencyTestResultType
    {
        Unknown = 0,
        CircuitFailure = 0b1 << 0,
        BatteryDurationFailure = 0b1 << 1,
        BatteryFailure = 0b1 << 2,
        EmergencyLampFailure = 0b1 << 3,
        DonotCare1 = 0b1 << 4,
        DonotCare2 = 0b1 << 5,
        FunctionTestFailed = 0b1 << 6,
        DurationTestFailed = 0b1 << 7,
    }
}
