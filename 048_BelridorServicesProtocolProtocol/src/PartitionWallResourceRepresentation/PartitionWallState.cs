/*
 * Partition wall position: Close is 1 and Open is 2, with zero meaning Unknown.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.PartitionWallResourceRepresentation
{
    public enum PartitionWallState
    {
        Unknown = 0,
        Close = 1,
        Open = 2
    }
}
