/*
 * Fixture kinds for white tuning: Unknown 0, ColorTemperature 1, Intensity 2.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public enum WhiteTuneFixtureType
    {
        Unknown = 0,
        ColorTemperature = 1,
        Intensity = 2
    }
}
