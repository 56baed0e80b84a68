/*
 * Names the variable kinds: manual, time-based and vacation mode, with zero meaning unknown.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.VariableResourceRepresentation
{

    public enum VariableType
    {
        Unknown = 0,

        Manual = 1,

        TimeBased = 2,

        VacationMode = 3,
    }

}
