using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    /// <summary>
    /// This is the list of the LevelValues for the LockState
    /// controlType.
    /// </summary>
    public enum LevelValuesForLockState : int
    {
        /// <summary>
        /// Unknown.  This is not a valid Level, it should never happen, but
        /// the server might value it.
        /// </summary>
        [I18NInformation(I18NLabels.UnkownIntensity)]
        Unknown = 0,

        /// <summary>
        /// Unlocked state.
        /// </summary>
        [I18NInformation(I18NLabels.Unlocked)]
        Unlocked = 1,

        /// <summary>
        /// Locked state.
        /// </summary>
        [I18NInformation(I18NLabels.Locked)]
        Locked = 2,
        // members named by 007, written here; numbers not in the first commit
    }
}
