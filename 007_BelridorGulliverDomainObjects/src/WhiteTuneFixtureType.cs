/*
 * Fixture kinds for white tuning: Unknown 0, ColorTemperature 1, Intensity 2.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public enum WhiteTuneFixtureType
    {
        Unknown = 0,
        ColorTemperature = 1,
        Intensity = 2,
        // members named by 007, written here; numbers not in the first commit
        ColorTunable = 3,
        WhiteTune = 4
    }
}
