/*
 * Dehumidification mode values; Unknown is zero, so default(DehumidificationMode) is Unknown.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.HvacResourceRepresentation
{
    public enum DehumidificationMode
    {
        Unknown = 0,
        OverCoolOnly = 1,
        OverCoolWithHeat = 2
    }
}
