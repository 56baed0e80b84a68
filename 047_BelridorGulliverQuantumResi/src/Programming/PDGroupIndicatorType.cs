/*
 * The kinds of object that can take part in a presence-detection group's indicator.
 */
namespace Belridor.Gulliver.QuantumResi.Programming
{
    public enum PDGroupIndicatorType
    {
        Keypads,
        DoorSensors,
        OccupancyGroups
    }
}
