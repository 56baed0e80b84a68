using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    /// <summary>
    /// Levels supported for TimeClockState
    /// </summary>
    public enum LevelValuesForTimeClockStateControlType : int
    {
        /// <summary>
        /// Disabled
        /// </summary>
        [I18NInformation(I18NLabels.TimeClockDisabled)]
        Disabled = 1,

        /// <summary>
        /// DisabledUntilEndOfDay
        /// </summary>
        [I18NInformation(I18NLabels.DisabledUntilEndOfDay)]
        DisabledUntilEndOfDay = 2,

        /// <summary>
        /// Enabled
        /// </summary>
        [I18NInformation(I18NLabels.TimeClockEnabled)]
        Enabled = 4,

        /// <summary>
        /// EnabledAndRunMissedEvents
        /// </summary>
        [I18NInformation(I18NLabels.EnabledAndRunMissedEvents)]
        EnabledAndRunMissedEvents = 5,

        /// <summary>
        /// EnabledAndRunLastEvent
        /// </summary>
        [I18NInformation(I18NLabels.EnabledAndRunLastEvent)]
        EnabledAndRunLastEvent = 7,
        // members named by 007, written here; numbers not in the first commit
        Active = 8,
        ToggleForTimeClock = 9,
        Cycle = 10,
        Increment = 11,
        ForceAllOn = 12,
        Off = 13
    }
}
