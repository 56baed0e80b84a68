/*
 * Levels at which daylighting gain is calibrated; Unknown zero, others 1 to 3.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public enum DaylightingSetPointGainCalibrationType
    {
        Unknown = 0,
        Region,
        GainGroup,
        SwitchLeg,
        // members named by 007, written here; numbers not in the first commit
        FixtureManager = 4,
        Balanced = 5,
        // members named by 047, written here; numbers not in the first commit
        JustifyGainFlatAndSwitchingOff = 6
    }
}
