/*
 * Five view modes numbered 0 to 4; VerifyTrimMode = 0 is the default.
 */
namespace Belridor.Gulliver.QuantumResi
{
    public enum TrimViewModes
    {
        VerifyTrimMode = 0,
        AdjustLowEndTrimMode = 1,
        AdjustHighEndTrimMode = 2,
        AreaNodeMode = 3,
        ZoneWithMultiLoadMode = 4
    }
}
