/*
 * Checks that a gateway property number is one of the eight supported runtime properties. It
 * rejects any other value with an exception instead of returning false.
 */
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    public static class GatewayRuntimePropertyNumberEnumExtension
    {
        /// <summary>
        /// Returns true if passed Gateway runtime property is a runtime property (i.e. True for Level and OccupancyStatus)
        /// </summary>
        /// <param name="gatewayRTP">GatewayRuntimePropertyNumberEnum value</param>
        /// <returns>True if passed Gateway runtime property is RTP; throws otherwise</returns>
        public static bool IsRuntimeProperty(this GatewayRuntimePropertyNumberEnum gatewayRTP)
        {
            // Returns true for the listed values and throws for everything else, so the result is
            // never false. A caller that wants a yes-or-no answer must catch the exception.
            switch (gatewayRTP)
            {
                case GatewayRuntimePropertyNumberEnum.Level:
                case GatewayRuntimePropertyNumberEnum.OccupancyStatus:
                case GatewayRuntimePropertyNumberEnum.SubsystemActiveStates:
                case GatewayRuntimePropertyNumberEnum.CurrentSpaceUtilization:
                case GatewayRuntimePropertyNumberEnum.ActiveAlertCount:
                case GatewayRuntimePropertyNumberEnum.InstantaneousMaxPower:
                case GatewayRuntimePropertyNumberEnum.InstantaneousPower:
                case GatewayRuntimePropertyNumberEnum.OccupancyMode:
                    return true;
                default:
                    // Any value not listed lands here, including a number cast to the enum that
                    // has no named member.
                    throw new BelridorException("Not a valid property name at gateway.");
            }
        }
    }
}
