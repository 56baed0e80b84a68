/*
 * Power measurement units: Watts 0 as default, Clicks 1.
 */
namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Types of DLC Measurements
    /// </summary>
    public enum PowerMeasuringType
    {
        Watts,
        Clicks,
    }
}
