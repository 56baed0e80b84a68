/*
 * Distinguishes two regions; NorthAmerica is 0, so it is the default value.
 */
namespace Belridor.Gulliver.Infrastructure.Configuration
{
public enum RegionType
{
    /// <summary>
    /// The North America
    /// </summary>
    NorthAmerica = 0,
    /// <summary>
    /// The Europe&amp;Asia
    /// </summary>
    EuropeAndAsia = 1
}
}
