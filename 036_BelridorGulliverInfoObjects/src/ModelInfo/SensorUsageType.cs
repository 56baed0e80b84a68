/*
 * Sensor usage locations without display text; Unknown is the zero default.
 */
namespace Belridor.Gulliver.InfoObjects.ModelInfo;

public enum SensorUsageType
{
    Unknown = 0,
    Outdoor = 1,
    Indoor = 2,
    Atrium = 3,
    Skylight = 4
}
