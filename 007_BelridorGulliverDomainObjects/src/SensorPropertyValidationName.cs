/*
 * Names of validated sensor properties, Unknown 0 through Range 4.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public enum SensorPropertyValidationName
    {
        Unknown,
        Name,
        LowEnd,
        HighEnd,
        Range
    }
}
