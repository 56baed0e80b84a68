/*
 * Adds an extension that is true only for the adjust high-end and adjust low-end TrimViewModes.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi
{
    public static class TrimViewModesExtensionMethod
    {
        public static bool IsTrimModeInAdjustHighLowEnd(this TrimViewModes trimViewMode)
        {
            return (trimViewMode == TrimViewModes.AdjustHighEndTrimMode || trimViewMode == TrimViewModes.AdjustLowEndTrimMode);
        }
    }
}
