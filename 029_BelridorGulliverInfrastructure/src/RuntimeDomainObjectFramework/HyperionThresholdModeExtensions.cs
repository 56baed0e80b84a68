/*
 * Adds helpers to the HyperionThresholdMode enum. One returns a display string looked up through
 * BelridorEnum. The other two test whether a mode is one of the AM/PM pair of modulated modes or of
 * unreliable modes.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    /// <summary> Extension methods for the HyperionThresholdMode enum </summary>
    public static class HyperionThresholdModeExtensions
    {
        public static string GetHyperionThresholdDescription(this HyperionThresholdMode hyperionThresholdMode)
        {
            return BelridorEnum.GetValueString(hyperionThresholdMode);
        }

        public static bool IsModulated(this HyperionThresholdMode hyperionThresholdMode)
        {
            // True for either the AM or the PM modulated member. Every other mode, including the
            // unreliable ones, gives false.
            return hyperionThresholdMode == HyperionThresholdMode.ModulatedAM || hyperionThresholdMode == HyperionThresholdMode.ModulatedPM;
        }

        public static bool IsUnreliable(this HyperionThresholdMode hyperionThresholdMode)
        {
            return hyperionThresholdMode == HyperionThresholdMode.UnreliableAM || hyperionThresholdMode == HyperionThresholdMode.UnreliablePM;
        }
    }
}
