/*
 * Sensor enable-time modes: Unknown 0, Custom 1, Always 2.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public enum SensorEnableTimeMode
    {
        Unknown = 0,
        Custom,
        Always
    }
}
