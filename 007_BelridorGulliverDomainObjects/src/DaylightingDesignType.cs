/*
 * Daylighting design choices; Unknown is zero, the others follow as 1 to 3.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public enum DaylightingDesignType
    {
        Unknown = 0,
        NoDaylighting,
        InternalSensor,
        ExternalSensor
    }
}
