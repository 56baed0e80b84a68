/*
 * Every drawable layer kind on a floor plan.
 */
namespace Belridor.Gulliver.DomainObjects.FloorPlan
{
    public enum LayerType
    {
        Background, Area, Child, EcoSystemDaliDevices,
        BallastNumber, LoopName, RFRange,
        Selection, PolyLine, Note, Adorner,
        WiredConnection, DeviceName, WirelessConnection,
        OutputConnection, CrossFloorConnection, DeviceGroup,
        ConnectionGroup, CrossFloorReferenceText,
        Popup, ActiveShapesForConnections, ZoneName,
        DaylightRow, DaylightRowConnection, OccupancyCoverage,
        SensorDevices, PanelDevices, LinkConnectionHiddenLayer,
        QuantumLinkConnection, MyRoomLinkConnections, StandaloneQSConnections,
        WirelessLinkConnection, TTapShapesLayer, Snapping,
        PowerInformation, EcoAndSensorDevice, PowerDirection,
        Perimeter, NonSmartLoadNumber, RubberBandConnection,
        FixtureGroup, AreaGroup, AreaName, AreaTemplate,
        AreaTemplateWarning, RFDeviceRange, PowerInformationForBallast,
        Measurement, ShadeGroup, Shade, EDUCallout, EDUCalloutConnectionLine,
        EDUCalloutWithValidationMessage, EDUCalloutWithValidationMessageConnectionLine,
        /// <summary>
        /// DeviceWarning is pinned to 58, but AssignmentWarning is 56, so 57 is unused. Members
        /// after this one continue from 59, ending with LTEModem at 75.
        /// </summary>
        ShadeConnection, RFI, AssignmentWarning, DeviceWarning = 58,
        HiddenFromVue, Cloud, CoverageForSelectedArea, Riser,
        OblaniaNet, LimelightNet, OblaniaNetRangeForHub, OblaniaNetRangeForDevice,
        OblaniaCable, LimelightGatewayRange, LimelightDeviceRange,
        AlwaysOnCoverageRange,
        ClearConnectTypeXConnection, CCXHubRange, CCXLampRange, PoEConnection, LTEModem
    }
}
