using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    /// <summary>
    /// Intensity levels for Hyperion.
    /// </summary>
    public enum LevelValuesForHyperionState : int
    {
        /// <summary>
        /// Enable
        /// </summary>
        [I18NInformation(I18NLabels.HyperionStateEnabled)]
        Enable = 1,

        /// <summary>
        /// Disable Until End Of Day
        /// </summary>
        [I18NInformation(I18NLabels.DisableUntilEndOfDay)]
        DisableUntilEndOfDay = 2,

        /// <summary>
        /// Disable Indefinitely.
        /// </summary>
        [I18NInformation(I18NLabels.DisableIndefinitely)]
        DisableIndefinitely = 3,

        /// <summary>
        /// Overriden  Until End Of Day
        /// </summary>
        [I18NInformation(I18NLabels.OverridenUntilEndOfDay)]
        OverriddenUntilEndOfDay = 4,

        /// <summary>
        /// Cleare Overriden State
        /// </summary>
        [I18NInformation(I18NLabels.ClearOverride)]
        ClearOverride = 16,
        // members named by 007, written here; numbers not in the first commit
        Override = 17,
        OverrideWithoutCalibration = 18
    }
}
