/*
 * Builds the canvas feature flags for an item from its connection types. Every item gets
 * selection, context menu, delete and copy. Further flags come from the first link connection
 * found, or else from power-supply-output, wired-input or power-over-ethernet types.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.FloorPlan
{
    public static class ConnectionTypeExtensionMethods
    {
        /// <summary>
        /// Gets the SupportedFeatureType by a list of ConnectionTypes
        /// </summary>
        /// <param name="connectionTypes">A list of ConnectionTypes</param>
        /// <returns>The combined SupportedFeatureType</returns>
        public static SupportedFeatureType GetDefaultSupportedFeatureType(this IEnumerable<ConnectionType> connectionTypes)
        {
            var result = SupportedFeatureType.Selection | SupportedFeatureType.ContextMenu | SupportedFeatureType.Delete | SupportedFeatureType.Copy;

            // Only the first connection type whose parent is Link is examined. If that type is not
            // a LinkConnection, the cast yields null and both link checks below are skipped.
            var linkConnection = connectionTypes.FirstOrDefault(connectionType => connectionType.Parent == ConnectionType.Link) as LinkConnection;

            // Tooltip is added for any link type that supports canvas connections, independent of
            // the T-tap chain below.
            if (linkConnection != null && ((LinkType)linkConnection.LinkType).IsCanvasConnectionSupported() == true)
            {
                result = result | SupportedFeatureType.ToolTip;
            }

            // The branches are exclusive. T-tap support from the link wins, so a power supply
            // output is ignored whenever such a link is present. OR-ing ToolTip again is harmless
            // if it was already set.
            if (linkConnection != null && ((LinkType)linkConnection.LinkType).IsTTapSupported() == true)
            {
                result = result | SupportedFeatureType.SupportTTap;
            }
            else if (connectionTypes.Any(connectionType => connectionType == OutputConnection.PowerSupplyOutput))
            {
                // Example: a PowerSupplyOutput with no link gives Selection, ContextMenu, Delete,
                // Copy, SupportTTap and ToolTip.
                result = result | SupportedFeatureType.SupportTTap | SupportedFeatureType.ToolTip;
            }
            else if (connectionTypes.Any(connectionType => connectionType.IsWiredInputConnection() || connectionType == ConnectionType.PowerOverEthernet))
            {
                result = result | SupportedFeatureType.ToolTip;
            }

            return result;
        }
    }
}
