/*
 * Outcome recorded for a DALI emergency test group: success or failure of a function or duration
 * test, or that one is past due; zero is Unknown.
 */
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.DaliEmergencyResourceRepresentation
{
    [DataContract]
    public enum DaliEmergencyTestGroupResultType
    {
        Unknown,
        BatteryDurationFailure,
        BatteryDurationSuccess,
        FunctionTestFailure,
        FunctionTestSuccess,
        DurationTestPastDue,
        FunctionTestPastDue
    }
}
