/*
 * Dehumidification on or off status; Unknown is zero, so an unset field reads Unknown.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.HvacResourceRepresentation
{
    public enum DehumidificationStatus
    {
        Unknown = 0,
        Off = 1,
        On = 2
    }
}
