/*
 * Maps each LayerType to fixed facts used by the floor plan: a numeric overlap priority in normal
 * mode and in connection mode, and membership in groups. The groups are device coverage, mesh
 * coverage ranges, warnings, EDU callouts and the layers allowed on two reports. Every method is a
 * stateless switch or comparison over the enum, and several build on each other.
 * GetPriorityInConnectionMode falls back to GetPriority, the shade drive report and IsEqual reuse
 * the EDU callout tests, and the selection helpers reuse the mesh coverage test. A type not listed
 * gets priority 0 and false from every test.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.FloorPlan
{
    public static class LayerTypeExtensions
    {
        /// <summary>
        /// Gets the overlap priority for the layer types.
        /// </summary>
        public static uint GetPriority(this LayerType type)
        {
            // Types that share a value have the same rank; for example, all connection lines share
            // 6. The ordering between groups decides which kind of shape overlaps which.
            uint priority;

            switch (type)
            {
                // Snapping and Perimeter hold the lowest listed rank.
                case LayerType.Snapping:
                case LayerType.Perimeter:
                    priority = 1;
                    break;
                case LayerType.Cloud:
                    priority = 2;
                    break;
                case LayerType.Area:
                case LayerType.RFI:
                    priority = 3;
                    break;
                case LayerType.PolyLine:
                    priority = 4;
                    break;
                case LayerType.RubberBandConnection:
                    priority = 5;
                    break;
                // Fourteen connection-line types share rank 6.
                case LayerType.WiredConnection:
                case LayerType.WirelessConnection:
                case LayerType.OutputConnection:
                case LayerType.CrossFloorConnection:
                case LayerType.DaylightRowConnection:
                case LayerType.LinkConnectionHiddenLayer:
                case LayerType.QuantumLinkConnection:
                case LayerType.MyRoomLinkConnections:
                case LayerType.StandaloneQSConnections:
                case LayerType.WirelessLinkConnection:
                case LayerType.EDUCalloutConnectionLine:
                case LayerType.EDUCalloutWithValidationMessageConnectionLine:
                case LayerType.ShadeConnection:
                case LayerType.PoEConnection:
                    priority = 6;
                    break;
                case LayerType.TTapShapesLayer:
                case LayerType.PowerDirection:
                case LayerType.OblaniaCable:
                    priority = 7;
                    break;
                case LayerType.CrossFloorReferenceText:
                    priority = 8;
                    break;
                case LayerType.PanelDevices:
                    priority = 9;
                    break;
                case LayerType.Shade:
                    priority = 10;
                    break;
               
                // All coverage range types except RFDeviceRange share 11. RFDeviceRange is not
                // listed and falls to the default of 0.
                case LayerType.RFRange:
                case LayerType.OccupancyCoverage:
                case LayerType.CoverageForSelectedArea:
                case LayerType.OblaniaNetRangeForHub:
                case LayerType.OblaniaNetRangeForDevice:
                case LayerType.LimelightGatewayRange:
                case LayerType.LimelightDeviceRange:
                case LayerType.CCXHubRange:
                case LayerType.CCXLampRange:
                    priority = 11;
                    break;
                case LayerType.Child:
                case LayerType.EcoSystemDaliDevices:
                case LayerType.SensorDevices:
                case LayerType.EcoAndSensorDevice:
                    priority = 12;
                    break;
                case LayerType.DaylightRow:
                    priority = 13;
                    break;
                case LayerType.DeviceName:
                    priority = 14;
                    break;
                case LayerType.ZoneName:
                    priority = 15;
                    break;
                case LayerType.BallastNumber:
                case LayerType.NonSmartLoadNumber:
                    priority = 16;
                    break;
                case LayerType.LoopName:
                case LayerType.OblaniaNet:
                case LayerType.LimelightNet:
                case LayerType.ClearConnectTypeXConnection:
                    priority = 17;
                    break;
                case LayerType.PowerInformation:
                case LayerType.AreaTemplateWarning:
                case LayerType.PowerInformationForBallast:
                case LayerType.Measurement:
                case LayerType.AssignmentWarning:
                case LayerType.DeviceWarning:
                case LayerType.Riser:
                case LayerType.LTEModem:
                    priority = 18;
                    break;
                case LayerType.Note:
                    priority = 19;
                    break;
                case LayerType.EDUCallout:
                case LayerType.EDUCalloutWithValidationMessage:
                    priority = 20;
                    break;
                case LayerType.ActiveShapesForConnections:
                    priority = 21;
                    break;
                case LayerType.Selection:
                    priority = 22;
                    break;
                // Adorner and Popup take the two largest uint values. They outrank every numbered
                // type, and Popup outranks Adorner.
                case LayerType.Adorner:
                    priority = uint.MaxValue - 1;
                    break;
                case LayerType.Popup:
                    priority = uint.MaxValue;
                    break;
                // Every unlisted type, such as Background, AreaName, AreaTemplate and
                // RFDeviceRange, gets 0, below all listed types.
                default:
                    priority = 0;
                    break;
            }

            return priority;
        }

        /// <summary>
        /// Gets the overlap priority for the layer types in connecting mode.
        /// </summary>
        public static uint GetPriorityInConnectionMode(this LayerType type)
        {
            // Connection mode re-ranks only a few types; all others keep their GetPriority value.
            uint priority;

            switch (type)
            {
                // Example: Note drops from 19 to 2 and PolyLine from 4 to 2, joining Cloud at 2,
                // while Perimeter rises from 1 to 2.
                case LayerType.PolyLine:
                case LayerType.Note:
                case LayerType.Perimeter:
                case LayerType.Cloud:
                    priority = 2;
                    break;
                // EDU callouts drop from 20 to 7, level with TTapShapesLayer, PowerDirection and
                // OblaniaCable.
                case LayerType.EDUCallout:
                case LayerType.EDUCalloutWithValidationMessage:
                    priority = 7;
                    break;
                default:
                    priority = type.GetPriority();
                    break;
            }

            return priority;
        }

        /// <summary>
        /// Covers the coverage types ranked 11 in GetPriority, plus RFDeviceRange.
        /// </summary>
        public static bool IsLayerForDeviceCoverage(this LayerType type)
        {
            switch (type)
            {
                case LayerType.RFRange:
                case LayerType.OccupancyCoverage:
                case LayerType.RFDeviceRange:
                case LayerType.CoverageForSelectedArea:
                case LayerType.OblaniaNetRangeForHub:
                case LayerType.OblaniaNetRangeForDevice:
                case LayerType.LimelightGatewayRange:
                case LayerType.LimelightDeviceRange:
                case LayerType.CCXHubRange:
                case LayerType.CCXLampRange:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Only these three mesh range types may override the border color of a coverage layer.
        /// </summary>
        public static bool CanOverrideCoverageLayerBorderColor(this LayerType layerType)
        {
            switch (layerType)
            {
                case LayerType.OblaniaNetRangeForHub:
                case LayerType.LimelightGatewayRange:
                case  LayerType.CCXHubRange:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// The device coverage types without RFRange, OccupancyCoverage, RFDeviceRange and
        /// CoverageForSelectedArea.
        /// </summary>
        public static bool IsLayerForMeshCoverageRange(this LayerType type)
        {
            switch (type)
            {
                case LayerType.OblaniaNetRangeForHub:
                case LayerType.OblaniaNetRangeForDevice:
                case LayerType.LimelightGatewayRange:
                case LayerType.LimelightDeviceRange:
                case LayerType.CCXHubRange:
                case LayerType.CCXLampRange:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Only these three types can show a warning.
        /// </summary>
        public static bool CanShowWarning(this LayerType type)
        {
            switch (type)
            {
                case LayerType.AssignmentWarning:
                case LayerType.DeviceWarning:
                case LayerType.LTEModem:
                    return true;
                default:
                    return false;
            }
        }

        public static bool IsLayerForReferenceText(this LayerType type)
        {
            switch (type)
            {
                case LayerType.CrossFloorReferenceText:
                    return true;
                default:
                    return false;
            }
        }

        public static bool IsLayerForEDUCallout(this LayerType type)
        {
            return type == LayerType.EDUCallout || type == LayerType.EDUCalloutWithValidationMessage;
        }

        public static bool IsLayerForEDUCalloutConnectionLine(this LayerType type)
        {
            return type == LayerType.EDUCalloutConnectionLine ||
                   type == LayerType.EDUCalloutWithValidationMessageConnectionLine;
        }

        public static bool IsLayerForReferenceLine(this LayerType type)
        {
            return type == LayerType.CrossFloorConnection;
        }

        /// <summary>
        /// WirelessLinkConnection is not part of this group.
        /// </summary>
        public static bool IsLayerForWiredLinkConnection(this LayerType type)
        {
            return type == LayerType.QuantumLinkConnection ||
                   type == LayerType.MyRoomLinkConnections ||
                   type == LayerType.StandaloneQSConnections;
        }

        /// <summary>
        /// Allowlist for the area templates report; every other type, including connections and
        /// devices, returns false.
        /// </summary>
        public static bool IsLayerSupportedOnAreaTemplatesReport(this LayerType type)
        {
            switch (type)
            {
                case LayerType.Background:
                case LayerType.LinkConnectionHiddenLayer:
                case LayerType.Selection:
                case LayerType.Area:
                case LayerType.AreaName:
                case LayerType.AreaTemplate:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Allowlist for the shade drive layout report.
        /// </summary>
        public static bool IsLayerSupportedOnShadeDriveLayoutReport(this LayerType type)
        {
            switch (type)
            {
                case LayerType.Background:
                case LayerType.Shade:
                case LayerType.LinkConnectionHiddenLayer:
                case LayerType.Selection:
                case LayerType.Area:
                case LayerType.AreaName:
                case LayerType.CrossFloorConnection:
                case LayerType.CrossFloorReferenceText:
                case LayerType.StandaloneQSConnections:
                case LayerType.MyRoomLinkConnections:
                case LayerType.QuantumLinkConnection:
                case LayerType.Child:
                case LayerType.PanelDevices:
                case LayerType.ShadeConnection:
                    return true;
                default:
                    // An unlisted type still qualifies if it is either EDU callout variant or
                    // either EDU callout connection line.
                    return (type.IsLayerForEDUCallout() || type.IsLayerForEDUCalloutConnectionLine() );
            }
        }

        /// <summary>
        /// Identical types match. Apart from that, only the two EDU callout types count as equal,
        /// so EDUCallout.IsEqual(EDUCalloutWithValidationMessage) is true, while the two
        /// connection-line types are not paired this way.
        /// </summary>
        public static bool IsEqual(this LayerType type, LayerType otherLayerType)
        {
            return type == otherLayerType || (type.IsLayerForEDUCallout() && otherLayerType.IsLayerForEDUCallout());
        }

        /// <summary>
        /// Only RFDeviceRange shapes are added just when something is selected.
        /// </summary>
        public static bool IsShapeAddedOnlyOnSelection(this LayerType type)
        {
            switch (type)
            {
                case LayerType.RFDeviceRange:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Mesh coverage ranges stay visible on selection whatever the layer's state.
        /// </summary>
        public static bool IsShapeVisibleOnSelectionRegardlessOfState(this LayerType type)
        {
            return type.IsLayerForMeshCoverageRange();
        }

        /// <summary>
        /// Mesh coverage types are redirected to AlwaysOnCoverageRange; every other type maps to
        /// itself.
        /// </summary>
        public static LayerType GetDummyLayerOnShapeSelection(this LayerType layerType)
        {
            return layerType.IsLayerForMeshCoverageRange() ? LayerType.AlwaysOnCoverageRange : layerType;
        }
    }
}
