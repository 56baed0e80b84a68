/*
 * Parameters of DALI emergency test commands: which test to run, a SwitchLegHref, or stopping
 * running tests.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.DaliEmergencyResourceRepresentation
{
    public enum DaliEmergencyTestCommandParameterType
    {
        Unknown,
        TestTypeToExecute,
        SwitchLegHref,
        StopRunningTests
    }
}
