/*
 * Byte occupancy markers: Default 0, GracePeriod 1, PreCondition 2; together they give 3.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public enum OccupancyFlags : byte
    {
        Default         = 0b000000000, 
        GracePeriod     = 0b000000001,
        PreCondition    = 0b000000010,
    }
}
