/*
 * Reported fan speed; High is 2 here but 4 in HvacFanMode, so convert between them by name.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.HvacResourceRepresentation
{
    public enum HvacFanStatus
    {
        Unknown = 0,
        Off = 1,
        High = 2,
        Medium = 3,
        Low = 4
    }
}
