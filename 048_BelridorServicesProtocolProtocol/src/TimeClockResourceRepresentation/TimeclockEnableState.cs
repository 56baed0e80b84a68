namespace Belridor.Services.Protocol.ProtocolDataContract.TimeClockResourceRepresentation
{
    /// <summary>
    /// TimeclockEnableState specifies the timeclock enable state
    /// </summary>
    public enum TimeclockEnableState
    {
        /// <summary>
        /// Unknown Time clock enable state
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// Disabled indefinitely
        /// </summary>
        DisabledIndefintely = 1,
        /// <summary>
        /// Disabled until end of day without catch up
        /// </summary>
        DisabledUntilEndOfDayWithoutCatchup = 2,
        /// <summary>
        /// Disabled until end of day with catch up
        /// </summary>
        DisabledUntilEndOfDayWithCatchup = 3,
        /// <summary>
        /// Enabled without catch up
        /// </summary>
        EnabledWithoutCatchup = 4,
        /// <summary>
        /// Enabled with catch up
        /// </summary>
        EnabledWithCatchup = 5,
        /// <summary>
        /// Enabled
        /// </summary>
        Enabled = 6,
        /// <summary>
        /// Enabled and run last event
        /// </summary>
        EnabledAndRunLastEvent = 7
    }
}
