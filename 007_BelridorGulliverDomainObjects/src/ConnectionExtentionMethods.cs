/*
 * Tells whether a connection is a power supply output that serves shades, either by being a shade
 * supply output itself or by powering at least one shade enclosure device.
 */
using System.Linq;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Provides extension method relate to connection object.
    /// </summary>
    public static class ConnectionExtentionMethods
    {
        /// <summary>
        /// Whether connection is Shade powerSuupply
        /// </summary>
        /// <param name="connection">IConnection</param>
        /// <returns>Connection is Shade powerSuupply</returns>
        public static bool IsConnectionShadePowerSupplyOrSupplyingPowerToShade(this IConnection connection)
        {
            if (connection is PowerSupplyOutput powerSupply)
            {
                // A non-shade output with no powered devices returns false, as does any connection
                // that is not a PowerSupplyOutput, including null.
                if (!powerSupply.IsShadePowerSupplyOutput)
                {
                    return powerSupply.ObservableAssignedPowerDrawnDevices.Any(d => d.IsShadeEnclosureDevice());
                }

                return true;
            }

            return false;
        }
    }
}
