namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    /// <summary>
    /// Runtime properties and corresponding property numbers.
    /// </summary>
    public enum GatewayRuntimePropertyNumberEnum
    {
        /// <summary>
        /// Property number for InstantaneousMaxPower.
        /// </summary>
        InstantaneousMaxPower = 0xF7,

        /// <summary>
        /// Property number for InstantaneousPower.
        /// </summary>
        InstantaneousPower = 0xFD,

        /// <summary>
        /// Property number for ActiveAlertCount.
        /// </summary>
        ActiveAlertCount = 0xF0,

        /// <summary>
        /// Property number for SubsystemActiveStates.
        /// </summary>
        SubsystemActiveStates = 0xE3,

        /// <summary>
        /// Property number for CurrentSpaceUtilization.
        /// </summary>
        CurrentSpaceUtilization = 0xE7,

        /// <summary>
        /// Property number for OccupancyStatus.
        /// </summary>
        OccupancyStatus = 0x10,

        /// <summary>
        /// Property number for Level.
        /// </summary>
        Level = 0x01,

        /// <summary>
        /// Property number for AreaOnOff.
        /// </summary>
        AreaOnOff = 0xFE,

        /// <summary>
        /// Property number for OccupancyMode.
        /// </summary>
        OccupancyMode = 0xB039
    }
}
