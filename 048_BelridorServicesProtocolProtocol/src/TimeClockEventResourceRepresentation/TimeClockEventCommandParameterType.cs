/*
 * Parameter kinds for time clock event commands; only Unknown is defined.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.TimeClockEventResourceRepresentation
{
    public enum TimeClockEventCommandParameterType
    {
        Unknown = 0
    }
}
