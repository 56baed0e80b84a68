/*
 * Maps a connection's type to how a riser draws it: a line style taken from the shared
 * FloorPlanShapeConfigurationManager configurations, and a named CAD layer for DXF output. Both
 * dispatch first on whether the connection is a LinkConnection or a NetworkConnectionType, then on
 * LinkType. Several link types share one configuration or one layer.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan.Configuration;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.Reports.Riser
{
    public static class RiserStyleFactory
    {
        public static DomainObjects.IShapeData GetConnectionShapeStyle(ConnectionType connectionType)
        {
            // Null only if the configuration manager returns null, since every path falls back to
            // DefaultShapeConfiguration.
            var lineConfig = GetConnectionConfiguration(connectionType);
            if (lineConfig == null)
            {
                return null;
            }

            DomainObjects.IShapeData lineData = new DomainObjects.LineData();
            lineData.BorderColor = lineConfig.Border.BorderColor;
            lineData.LineWidth = lineConfig.Border.BorderWidth;
            // Dash width and offset are copied only when the configuration defines a shape
            // dimension. Otherwise they stay at the LineData defaults.
            if (lineConfig.ShapeDimension != null)
            {
                lineData.DashWidth = lineConfig.ShapeDimension.DashWidth;
                lineData.DashOffset = lineConfig.ShapeDimension.DashOffset;
            }
            return lineData;
        }

        public static string GetLayerName(ConnectionType connectionType)
        {
            // Any connection that is neither of these types gets the empty string.
            if (connectionType is NetworkConnectionType)
            {
                return "Belridor - Network Connection";
            }
            else if (connectionType is LinkConnection)
            {
                LinkType linkType = ((LinkConnection)connectionType).LinkType;
                switch (linkType)
                {
                    case LinkType.Wired:
                        return "Belridor - QS Link Wiring";
                    // Ecosystem and link panels share a layer, and so do the two Prime link types.
                    case LinkType.EcosystemPanel:
                    case LinkType.LinkPanel:
                        return "Belridor - Panel Link Wiring";
                    case LinkType.StandaloneLink:
                        return "Belridor - StandAlone Link Wiring";
                    case LinkType.RinconPlusLink:
                        return "Belridor - MyRoom Plus Link Wiring";
                    case LinkType.MyRoomPrimeLink:
                    case LinkType.RinconPrimeLink:
                        return "Belridor - MyRoom Prime Link Wiring";
                    case LinkType.RFLink:
                        return "Belridor - Vive Link";
                }
            }

            // Reached by every link type not listed above, such as NetworkRf, WirelessKeypadLink
            // and PseudoLink, which therefore have no layer name even though they get a line
            // style.
            return string.Empty;
        }

        #region Private Methods

        private static LineConfig GetConnectionConfiguration(ConnectionType connectionType)
        {
            // Link connections are tested before network connections, the reverse of the order in
            // GetLayerName.
            if (connectionType is LinkConnection)
            {
                return GetLinkConnectionConfiguration_Private(((LinkConnection)connectionType).LinkType);
            }
            else if (connectionType is NetworkConnectionType)
            {
                return Singleton<FloorPlanShapeConfigurationManager>.Instance.RiserNetworkConnectionConfiguration;
            }
            // Any other connection type is drawn with the default shape configuration.
            return Singleton<FloorPlanShapeConfigurationManager>.Instance.DefaultShapeConfiguration;
        }

        private static LineConfig GetLinkConnectionConfiguration_Private(LinkType linkType)
        {
            switch (linkType)
            {
                // Wired QS links and the standalone and room-controller links all share the QS
                // link style.
                case LinkType.Wired:
                case LinkType.StandaloneLink:
                case LinkType.MyRoomPrimeLink:
                case LinkType.RinconPlusLink:
                case LinkType.RinconPrimeLink:
                    return Singleton<FloorPlanShapeConfigurationManager>.Instance.RiserQsLinkConnectionConfiguration;
                case LinkType.LinkPanel:
                case LinkType.EcosystemPanel:
                    return Singleton<FloorPlanShapeConfigurationManager>.Instance.RiserPowerPanelLinkConnectionConfiguration;
                // All three RF link kinds share the RF style, though only RfLink has a layer name.
                case LinkType.NetworkRf:
                case LinkType.WirelessKeypadLink:
                case LinkType.RFLink:
                    return Singleton<FloorPlanShapeConfigurationManager>.Instance.RfLinkConnectionConfiguration;
                case LinkType.PseudoLink:
                    return Singleton<FloorPlanShapeConfigurationManager>.Instance.WiredInputConnectionConfiguration;
            }
            // Link types not listed above fall back to the default configuration rather than null.
            return Singleton<FloorPlanShapeConfigurationManager>.Instance.DefaultShapeConfiguration;
        }

        #endregion
    }
}
