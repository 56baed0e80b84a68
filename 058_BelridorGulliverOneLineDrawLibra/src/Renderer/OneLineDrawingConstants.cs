/*
 * Supplies one shared table of fixed placement numbers that the drawing code reads while laying
 * out diagram pages. Most members are getters that return a literal, so every read yields the same
 * value and nothing is cached. Some getters choose between two values by comparing the static,
 * settable PageSizeType with PageSizeType.D; every other enum value takes the first branch. A few
 * values are built from other members here, such as QSLinkRightVerticalOffset from
 * MarginBetweenSections, ESNSetupKitInsertionPoint from LoadInsertionPointX and
 * PowPakPlugInSensorVerticalFactor from PowPakCCOEcoRelayStartPoint. PageSizeType is the only
 * mutable state, so it must be set before page-dependent values are read, and changing it changes
 * later reads for every caller in the process.
 */
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using System.Windows;

namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer
{
    /// <summary>
    /// DrawingConstants: This static class is used to define the all constants and scaling factor which are used while drawing in Equipment Catalog and One Line Wiring.
    /// </summary>
    public static class OneLineDrawingConstants
    {
        /// <summary>
        /// Configured Page size Type for the project
        /// </summary>
        public static PageSizeType PageSizeType { get; set; }

        /// <summary>
        /// QS Link refers to the 'squiggly' patterned link that interconnects Panels (such as HomeWorks QS Panels)
        /// </summary>
        public const string QSRightLink = "QS Link right";

        /// <summary>
        /// QS Link refers to the 'squiggly' patterned link that interconnects Panels (such as HomeWorks QS Panels)
        /// </summary>
        public const string QSLeftLink = "QS Link left";


        /// <summary>
        /// One Line Font Name
        /// </summary>
        public const string OneLineFont = "Arial Unicode MS";

        /// <summary>
        /// One Line Font Arial Name
        /// </summary>
        public const string OneLineFontArial = "Arial";
        
        /// <summary>
        /// One Line Font SimSun Name
        /// </summary>
        public const string OneLineFontSimSun = "SimSun";

        /// <summary>
        /// The first character code of the chinese character range.
        /// </summary>
        public const int chineseCharacterStart = 8192;

        /// <summary>
        /// The last character code of the chinese character range.
        /// </summary>
        public const int chineseCharacterEnd = 64045;

        /// <summary>
        /// A constant string for Ellipses.
        /// </summary>
        public const string Ellipses = " …";

        /// <summary>
        /// The total height of the page for the D layout used default for two panel.---Configurable
        /// </summary>
        public static double TotalPageHeight { get { return 20.292; } }

        /// <summary>
        /// The maximum section width in inches for the E layout used.---Configurable
        /// </summary>
        public static double MaximumSectionWidth { get { return 28.78; } }

        /// <summary>
        /// The height of row cell for device insertion.---Configurable
        /// </summary>
        public static double DeviceCellHeight { get { return 2.015; } }

        /// <summary>
        /// The PowPak hidden RF offset.---NonConfigurable
        /// </summary>
        public static Point PowPakHiddenRFOffset { get { return new Point(0.70 + 0.08, 1.1); } }

        /// <summary>
        /// The network diagram block width for horizontal line.
        /// </summary>
        public static double NetworkHorizontalFactor { get { return 0.82; } }

        /// <summary>
        /// The network diagram block width for horizontal line added to distance  between two consecutive ethernet device.
        /// </summary>
        public static double EthernetDeviceHorizontalFactor { get { return 3.79; } }

        /// <summary>
        /// The horizontal offset between processor to emergency lighting interface.---Configurable
        /// </summary>
        public static double ProcessorToEmergencyHorizontalOffset { get { return PageSizeType != PageSizeType.D ? 16.5 : 17.6; } }

        /// <summary>
        /// The vertical offset between processor to emergency lighting interface.---Configurable
        /// </summary>
        public static double ProcessorToEmergencyVerticalOffset { get { return PageSizeType != PageSizeType.D ? 22.2 : 1.8; } }

        /// <summary>
        /// Margin between two sections.---Configurable
        /// </summary>
        public static double MarginBetweenRows { get { return PageSizeType != PageSizeType.D ? 0.125 : 0.109; } }

        /// <summary>
        /// The power drawing device insertion x spacing for QSPS30PNL device. 
        /// </summary>
        public static double PowerDrawingDeviceInsertionPointForQSPS30PNL { get { return (0.10); } }

        /// <summary>
        /// The QS Shade PowerSupply 30 Panel insertion point offset
        /// </summary>
        public static Point QSShadePowerSupply30PanelInsertionPointOffset { get { return (new Point(0.48, 0.01)); } }

        /// <summary>
        /// Margin between two sections.---Configurable
        /// </summary>
        public static double MarginBetweenSections { get { return 0.55; } }

        /// <summary>
        /// The vertical factor for bottom left corner of devices for outdoor photocell lines on the page.---Configurable
        /// </summary>
        public static double OutdoorPhotoCellLineVerticalFactor { get { return 0.1; } }

        /// <summary>
        /// Margin between two Columns.---Configurable
        /// </summary>
        public static double MarginBetweenColumns { get { return 0.5; } }

        /// <summary>
        /// The DPage top left cell corner point y.--Non Configurable
        /// </summary>
        public static double DPageTopLeftCellPointY { get { return 21.096; } }

        /// <summary>
        /// LV Panel vertical factor.--Non Configurable
        /// </summary>
        public static double LVPanelVerticalFactor { get { return 0.4; } }

        /// <summary>
        /// Architrave sensor vertical load factor applicable only for D Page.
        /// </summary>
        public static double ArchitraveSensorVerticalLoadFactor { get { return PageSizeType != PageSizeType.D ? 2.5 : 0.56; } }

        /// <summary>
        /// The Extender Block second LV Load wire starting Point.
        /// </summary>
        public static double LVPanelLinkAVerticalPosition { get { return 1.45; } }

        /// <summary>
        /// The LV panel Wire Legend horizontal poistion.
        ///  </summary>
        public static double LVPanelWireLegendHorizontalPoistion { get { return (2); } }

        /// <summary>
        /// The LV Panel horizontal factor.
        /// </summary>
        public static double LVPanelHorizontalFactor { get { return 64; } }

        /// <summary>
        /// The my room link vertical factor.--Not Used.
        /// </summary>
        public static double myRoomLinkAVerticalFactor { get { return 0.408; } }

        /// <summary>
        /// The my room link B vertical factor.--Not Used.
        /// </summary>
        public static double myRoomLinkBVerticalFactor { get { return 0.051; } }

        /// <summary>
        /// The my room horizontal factor.--Not Used.
        /// </summary>
        public static double myRoomHorizontalFactor { get { return 72; } }

        /// <summary>
        /// The my room vertical factor.--Not Used
        /// </summary>
        public static double myRoomVerticalFactor { get { return 12; } }

        /// <summary>
        /// Athena network diagram uses a vertical offset factor for LV/MV and Checkdrop Athena panels.
        /// </summary>
        public static double AthenaNetworkVerticalFactor { get { return 0.3; } }

        /// <summary>
        /// The height of the row cell for device, reference and load loop representation.
        /// </summary>
        public static double CellHeight { get { return 0.5; } }

        /// <summary>
        /// The width of the column cell for device.
        /// </summary>
        public static double CellWidth { get { return 3.281; } }

        /// <summary>
        /// This is used to get the distance between T-Tap and control station. This is the factor value. 
        /// </summary>
        public static double DistanceBetweenTTapControlStation { get { return PageSizeType != PageSizeType.D ? 0.17 : 0.203125; } }

        /// <summary>
        /// This is used to move the control station based on T-Tap location. This is the factor value.
        /// </summary>
        public static double TTapControlStationFactor { get { return 0.36; } }

        /// <summary>
        /// The page height of main body of the page.
        /// </summary>
        public static double SectionHeight { get { return 7.020; } }

        /// <summary>
        /// The bottom left cell point x of the main body of the page.
        /// </summary>
        public static double BottomLeftCellPointX { get { return (0.6250); } }

        /// <summary>
        /// The DPage specific bottom left cell point x of the main body of the page.
        /// </summary>
        public static double DPageBottomLeftCellPointX { get { return (1.735); } }

        /// <summary>
        /// The bottom left cell point y of the main body of the page.
        /// </summary>
        public static double BottomLeftCellPointY { get { return (1.1875); } }

        /// <summary>
        ///  The DPage specific bottom left cell point y of the main body of the page.
        /// </summary>
        public static double DPageBottomLeftCellPointY { get { return (0.8125); } }

        /// <summary>
        /// The space between two loads.
        /// </summary>
        public static double SpaceBetweenTwoLoads { get { return (0.0625); } }

        /// <summary>
        /// The space to the next triac zone.
        /// </summary>
        public static double SpaceBetweenToNextTriacZone { get { return (0.15); } }

        /// <summary>
        /// Fixed height of 0.23 that does not depend on PageSizeType, so letter and D-size layouts
        /// get the same value. It is in the same drawing units as the other lengths in this class,
        /// which the class's own comments give in inches. Because the getter returns a literal,
        /// callers that change a layout by adjusting this number change every Pico wall control
        /// drawing at once. No other member here reads it. If a caller needs a different height for
        /// one page size, it has to add its own condition, because this getter never checks the
        /// page size.
        /// </summary>
        public static double HeightOfRFTextInPicoWallControl { get { return 0.23; } }

        /// <summary>
        /// The base vertical factor for QP2 device.
        /// </summary>
        public static double BaseVerticalFactorForQP2Device { get { return 1.44; } }

        /// <summary>
        /// The base vertical factor for athena DIN Rail Panel.
        /// </summary>
        public static double BaseVerticalFactorForAthenaDinRailPanel { get { return 1.6725; } }

        /// <summary>
        /// The base vertical factor for phoenix QP2L processor link.
        /// </summary>
        public static double BaseVerticalFactorForPhoenixQP2LProcessorLink { get { return 0.1586; } }

        /// <summary>
        /// The control station device width
        /// </summary>
        public static double ControlStationDeviceWidth { get { return 0.21; } }

        /// <summary>
        /// The horizontal offset for power pack power supply
        /// </summary>
        public static double HorizontalOffsetForPowerPack { get { return 1.164; } }

        /// <summary>
        /// The horizontal offset for partition power supply
        /// </summary>
        public static double HorizontalOffsetForPartitionPowerSupply { get { return 0.9d + 0.15d; } }

        /// <summary>
        /// The vertical offset for partition power supply
        /// </summary>
        public static double VerticalOffsetForPartitionPowerSupply { get { return (0.3); } }

        /// <summary>
        /// The horizontal offset between power supply and to next page
        /// </summary>
        public static double HorizontalOffsetBetweenPowerSupplyAndToNextPage { get { return 0.1; } }

        /// <summary>
        /// The vertical factor for first row for partition power supply
        /// </summary>
        public static double VerticalFactorForFirstRowForPartitionPowerSupply { get { return 0.58; } }

        /// <summary>
        /// The vertical factor for second row onwards for partition power supply
        /// </summary>
        public static double VerticalFactorForSecondRowOnwardsForPartitionPowerSupply { get { return 0.62; } }

        /// <summary>
        /// The horizontal factor for first column for partition power supply
        /// </summary>
        public static double HorizontalFactorForFirstColumnForPartitionPowerSupply { get { return 1.8; } }

        /// <summary>
        /// The horizontal factor for second column onwards for partition power supply
        /// </summary>
        public static double HorizontalFactorForSecondColumnOnwardsForPartitionPowerSupply { get { return 3.26; } }

        /// <summary>
        /// The horizontal factor for partition power supply up turn
        /// </summary>
        public static double HorizontalFactorForPartitionPowerSupplyUpTurn { get { return 2.4; } }

        /// <summary>
        /// The contact closure interface next page vertical offset
        /// </summary>
        public static double ContactClosureInterfaceNextPageVerticalOffset { get { return 0.22; } }

        /// <summary>
        /// The power supply text y insertion factor
        /// </summary>
        public static double PowerSupplyTextYInsertionFactor { get { return 0.225; } }

        /// <summary>
        /// The wire gauge d size insertion factor
        /// </summary>
        public static double WireGaugeDSizeInsertionFactor { get { return 1.88; } }

        /// <summary>
        /// The horizontal offset for t-tap legend
        /// </summary>
        public static double HorizontalOffsetForTraicZoneLegend { get { return 0.2d - 0.0582d; } } //0.2 is margin for line ends, 0.0582 getting the center of dimmer package.

        /// <summary>
        /// The horizontal offset for ganged pico
        /// </summary>
        public static double HorizontalOffsetForGangedPico { get { return 0.675; } }

        /// <summary>
        /// The vertical load wire for partition power supply connection.
        /// </summary>
        public static double VerticalLoadWireForPartitionPowerSupplyConnection { get { return 1.36; } }

        /// <summary>
        /// The vertical for first row of partition power supply
        /// </summary>
        public static double VerticalForFirstRowOfPartitionPowerSupply { get { return (0.660); } }

        /// <summary>
        /// The vertical load wire for CCI - Partition Power Supply connection.
        /// </summary>
        public static double VerticalLoadWireForContactClosureInterfacePartitionPowerSupply { get { return 3.30; } }

        /// <summary>
        /// The slider insertion point
        /// </summary>
        public static double SliderInsertionPoint { get { return (1.110); } }

        /// <summary>
        /// The vertical factor for occupancy power supply
        /// </summary>
        public static double VerticalFactorForOccupancyPowerSupply { get { return 0.2; } }

        #region Load Insertion Points and Gaps

        /// <summary>
        /// The load insertion point on X
        /// </summary>
        public static double LoadInsertionPointX { get { return 1.1706; } }// It is converted for 11/17 size page.

        /// <summary>
        /// The HVAC load insertion point x
        /// </summary>
        public static double HVACLoadInsertionPointX { get { return 2.1706; } }


        /// <summary>
        /// The CCX load insertion point x.
        /// </summary>
        public static double CCXConnectableInsertionPointX { get { return 1.3706; } }

        /// <summary>
        /// The vertical offset for mixed emergency loads with ELCD
        /// </summary>
        public static double VerticalOffsetForMixedEmergencyLoadsWithELCD { get { return -0.7; } }

        /// <summary>
        /// The load connection offset for dimmers
        /// </summary>
        public static double LoadConnectionOffsetForDimmers { get { return 4d; } }

        /// <summary>
        /// The vertical load factor for companions
        /// </summary>
        public static double VerticalLoadFactorForCompanions { get { return PageSizeType != PageSizeType.D ? 2.5 : 0.59; } }

        /// <summary>
        /// The load insertion point on Y.
        /// </summary>
        public static double LoadInsertionPointY { get { return PageSizeType != PageSizeType.D ? 0.25 : 0.04; } }

        /// <summary>
        /// The load insertion point on Y.
        /// </summary>
        public static double LoadInsertionPointYForMullion { get { return 0.08; } }

        /// <summary>
        /// The number of rows to plot device.
        /// </summary>
        public static int NumberOfRowsToPlotDevice { get { return 7; } }

        /// <summary>
        /// The row index for device to fill the references in the container for device row.--Not Configurable
        /// </summary>
        public static int DeviceRowIndex { get { return 7; } }

        /// <summary>
        /// The load connection for loads connected to any Device.--Not Configurable
        /// </summary>
        public static int LoadConnectionLineForEcoSystem { get { return 6; } } //6th load line on eco system.

        /// <summary>
        /// The next right page reference top left offset point on x axis.---Configurable 
        /// </summary>
        public static double RighMostPointForNextPageReference { get { return PageSizeType != PageSizeType.D ? 9.2 : 28.2; } }

        /// <summary>
        /// The Graphic eye first load connection point x to beginning of the page.--Not Configurable
        /// </summary>
        public static double GraphicEyeFirstLoadConnectionPointX { get { return (0.7331); } }

        /// <summary>
        /// The Graphic eye first load connection point y to beginning of the page.
        /// </summary>
        public static double GraphicEyeFirstLoadConnectionPointY { get { return (1.3039); } }

        /// <summary>
        /// The processor zone distance from connection line between the processor to element below it.--Not Configurable.
        /// </summary>
        public static double ProcessorZoneDistanceFromConnectionLine { get { return (0.3); } }

        /// <summary>
        /// The default horizontal factor for processor zones.--Not Configurable.
        /// </summary>
        public static double DefaultHorizontalFactorForProcessorZones { get { return 5; } }

        /// <summary>
        /// The QS DFC load factor Y
        /// </summary>
        public static double QSDfcLoadFactorY { get { return 6.35; } }

        #endregion

        /// <summary>
        /// The keypad gang insert insertion point
        /// </summary>
        public static Point KeypadGangInsertionPoint { get { return new Point(.6081, .7233); } }

        /// <summary>
        /// Athena DIN Rail Panel PoE reference point
        /// </summary>
        public static Point AthenaDinRailPanelPoEReferencePoint { get { return new Point(-0.0071, .6); } }

        /// <summary>
        /// Gets the athena din rail panel NWK_ ethernet reference point.
        /// </summary>
        /// <value>
        /// The athena din rail panel NWK_ ethernet reference point.
        /// </value>
        public static Point AthenaDinRailPanelNWK_Ethernet_ReferencePoint { get { return new Point(0, 2); } }

        /// <summary>
        /// Gets the DMX input insertion point.
        /// </summary>
        /// <value>
        /// The DMX input insertion point.
        /// </value>
        public static Point LargeAthenaDinRailPanel120VDMXInputInsertionPoint { get { return new Point(0.7, 4.1438); } }

        /// <summary>
        /// Gets the athena din rail panel 120 V dmx input insertion point.
        /// </summary>
        /// <value>
        /// The athena din rail panel 120 V dmx input insertion point.
        /// </value>
        public static Point AthenaDinRailPanel120VDMXInputInsertionPoint { get { return new Point(0.7, 2.7053); } }

        /// <summary>
        /// Gets the Panel DMX input insertion point.
        /// </summary>
        /// <value>
        /// The LV Panel DMX input insertion point.
        /// </value>
        public static Point LVPanelDMXInputInsertionPoint { get { return new Point(0.7, 1.8300); } }

        /// <summary>
        /// Gets the DMX input insertion point.
        /// </summary>
        /// <value>
        /// The DMX input insertion point.
        /// </value>
        public static Point DMXInputInsertionPoint { get { return new Point(0.7, 1.389); } }

        /// <summary>
        /// Gets the mini athena din rail panel 120 V load reference insertion point.
        /// </summary>
        /// <value>
        /// The mini athena din rail panel 120 V load reference insertion point.
        /// </value>
        public static Point MiniAthenaDinRailPanel120VLoadReferenceInsertionPoint { get { return new Point(0.75, 1.0814); } }

        /// <summary>
        /// Gets the large athena din rail panel 120 V load reference insertion point.
        /// </summary>
        /// <value>
        /// The large athena din rail panel 120 V load reference insertion point.
        /// </value>
        public static Point LargeAthenaDinRailPanel120VLoadReferenceInsertionPoint { get { return new Point(0.75, 4.1438); } }

        /// <summary>
        /// Gets the athena din rail panel 120 V load reference insertion point.
        /// </summary>
        /// <value>
        /// The athena din rail panel 120 V load reference insertion point.
        /// </value>
        public static Point AthenaDinRailPanel120VLoadReferenceInsertionPoint { get { return new Point(0.75, 2.7058); } }

        /// <summary>
        /// Gets the QS Panel 120 V load reference insertion point.
        /// </summary>
        /// <value>
        /// The QS Panel load reference insertion point.
        /// </value>
        public static Point QSPanelLoadReferenceInsertionPoint { get { return new Point(0.75, 1.389); } }

        /// <summary>
        /// The Belridor EliminatorLoad connection vertical offset.--Not Configurable.
        /// </summary>
        public static double LoadConnectionLineForTelneriaEliSensor { get { return 1; } }

        /// <summary>
        /// The base vertical load for processor zone
        /// </summary>
        public static double BaseVerticalLoadForProcessorZone { get { return PageSizeType != PageSizeType.D ? 22.35 : 1.81; } }

        /// <summary>
        /// The vertical seperation between load wires or zones for Any Processor
        /// </summary>
        public static double VerticalSeperationBetweenitemsForProcessor { get { return 0.6; } }

        /// <summary>
        /// The vertical seperation between Processor Block and Reference Line
        /// </summary>
        public static double VerticalSeperationBetweenProcessorReference { get { return 0.433; } }

        /// <summary>
        /// The horizontal factor for device connected to QP2 processor
        /// </summary>
        public static double HorizontalFactorForDeviceConnectedToQP2 { get { return PageSizeType != PageSizeType.D ? 37.8 : 39.4; } }

        /// <summary>
        /// The horizontal factor for device connected to phoenix processor
        /// </summary>
        public static double HorizontalFactorForDeviceConnectedToPhoenixProcessor { get { return 54.4; } }

        /// <summary>
        /// The horizontal factor for device connected to athena din rail panel
        /// </summary>
        public static double HorizontalFactorForDeviceConnectedToAthenaDinRailPanel { get { return 48.25; } }

        /// <summary>
        /// The horizontal factor for device connected to phoenix QP 2L processor link
        /// </summary>
        public static double HorizontalFactorForDeviceConnectedToPhoenixQP2LProcessorLink { get { return 50; } }

        /// <summary>
        /// The vertical factor for device connected to QP2 (phoeniz) processor
        /// </summary>
        public static double VerticalFactorForDeviceConnectedToQP2 { get { return PageSizeType != PageSizeType.D ? 7.436 : 0.463; } } //Eight of the QP is 6.436, also the diff between two link a and b is 1

        /// <summary>
        /// The vertical Factor For One Line Information Item With QP2
        /// </summary>
        public static double VerticalFactorForOneLineInformationItemWithQP2 { get { return 1.81; } }

        /// <summary>
        /// The first load connection point x1
        /// </summary>
        public static double FirstLoadConnectionPointX1 { get { return 0.6706; } }

        /// <summary>
        /// The space between two key pads
        /// </summary>
        public static double SpaceBetweenTwoKeyPads { get { return 0.32 - 0.1147; } }   // 0.1147 space contains around keypad graphics is 0.1353 in so that we are subtracting with that. 

        /// <summary>
        /// The space between two Vierti keypads
        /// </summary>
        public static double SpaceBetweenTwoViertiKeyPads { get { return 0.33; } }

        /// <summary>
        /// The offset for non insert keypad
        /// </summary>
        public static Point OffsetForNonInsertKeypad { get { return new Point(0.02, 0); } }

        /// <summary>
        /// The first keypad insertion point for insert
        /// </summary>
        public static Point FirstKeypadInsertionPointForInsert { get { return new Point(0.07, 0.4903); } }

        /// <summary>
        /// The first keypad insertion point for non insert
        /// </summary>
        public static Point FirstKeypadInsertionPointForNonInsert { get { return new Point(0.09, 0.4903); } }

        /// <summary>
        /// The QSD in panel insertion point
        /// </summary>
        public static Point QSDINPanelInsertionPoint { get { return (new Point(.2, .0828)); } }

        /// <summary>
        /// The Qslink insertion point
        /// </summary>
        public static Point QSLinkInsertionPoint { get { return (new Point(.39205, .0835)); } }

        /// <summary>
        /// The repeater Qslink reference insertion point
        /// </summary>
        public static Point RepeaterQSLinkRefInsertionPoint { get { return new Point(-0.07, 0.08); } }

        /// <summary>
        /// The Dual RF squiggly PowPack insertion point
        /// </summary>
        public static Point DualRFSquigglyPowPackInsertionPoint { get { return new Point(.71, .572); } }
        /// <summary>
        /// The RF squiggly receive power pack insertion point
        /// </summary>
        public static Point RFSquigglyReceivePowPackInsertionPoint { get { return new Point(.8720, .7340); } }

        /// <summary>
        /// The from connection start x
        /// </summary>
        public static double FromConnectionStartX { get { return 0.275; } }

        /// <summary>
        /// The stairwell fixture horizontal offset
        /// </summary>
        public static double StairwellFixtureHorizontalOffset { get { return -0.1701; } }

        /// <summary>
        /// The power supply insertion point
        /// </summary>
        public static Point PowerSupplyInsertionPoint { get { return new Point(0, 0.25); } }

        /// <summary>
        /// The device insertion point
        /// </summary>
        public static Point DeviceInsertionPoint { get { return PageSizeType != PageSizeType.D ? new Point(.6081, .723) : new Point(0, 0.05); } }

        /// <summary>
        /// The horizontal factor for remote dimmers
        /// </summary>
        public static int HorizontalFactorForRemoteDimmers { get { return 2; } }

        /// <summary>
        /// The Eco System Network Interface setup kit insertion point
        /// </summary>
        public static Point ESNSetupKitInsertionPoint { get { return new Point(LoadInsertionPointX, 0.125); } }

        /// <summary>
        /// The WCI insertion point- No OL ER Given
        /// </summary>
        public static Point WCIInsertionPoint { get { return new Point(0.34, 0); } }

        /// <summary>
        /// The Right most horizontal load wire for device not connected to any zone.--Not Configurable
        /// </summary>
        public static double RightMostHorizontalLoadWireForDevice { get { return 11.5; } }

        /// <summary>
        /// The right most horizontal load wire for qsm.--Not Configurable
        /// </summary>
        public static double RightMostHorizontalLoadWireForQSM { get { return 9.5; } }

        /// <summary>
        /// The right most horizontal load wire for ESN dali.--Not Configurable
        /// </summary>
        public static double RightMostHorizontalLoadWireForESNDali { get { return (15.5); } }

        /// <summary>
        /// The base vertical factor for QSM sensor
        /// </summary>
        public static double BaseVerticalFactorForQSMSensor { get { return 0.6; } }// to place the second QSM sensor

        /// <summary>
        /// The base vertical factor for keypad sensor
        /// </summary>
        public static double BaseVerticalFactorForKeypadSensor { get { return -1.3; } }

        /// <summary>
        /// The base vertical factor for contact closure interface sensor
        /// </summary>
        public static double BaseVerticalFactorForContactClosureInterfaceSensor { get { return 1.5; } }

        /// <summary>
        /// The base vertical factor for sensor power supply
        /// </summary>
        public static double BaseVerticalFactorForSensorPowerSupply { get { return 0.6366; } }

        /// <summary>
        /// The vertical offest for sensor power supply
        /// </summary>
        public static double VerticalOffestForSensorPowerSupply { get { return (0.503); } }

        /// <summary>
        /// The vertical offest fro NextPageSensor
        /// </summary>
        public static double VerticalOffestFroNextPageSensor { get { return 6; } }

        /// <summary>
        /// The start index- could not make constant, we are geting some Cross-Thread exception
        /// </summary>
        public static int StartIndex { get { return (0); } }

        /// <summary>
        /// The To page insertion load wire
        /// </summary>
        public static double ToPageInsertionLoadWire { get { return (8); } }

        /// <summary>
        /// The vertical load wire count
        /// </summary>
        public static double VerticalLoadWireCount { get { return (13); } }

        /// <summary>
        /// The DBI load connection reference point
        /// </summary>
        public static double DBILoadConnectionReferencePoint { get { return (0.550); } }

        /// <summary>
        /// The from page insertion point
        /// </summary>
        public static double FromPageInsertionPoint { get { return 0.4082; } }

        /// <summary>
        /// The middle load wire
        /// </summary>
        public static double MiddleLoadWire { get { return (1); } }

        /// <summary>
        /// The block connection load wire
        /// </summary>
        public static double BlockConnectionLoadWire { get { return 8; } }

        /// <summary>
        /// The horizontal load wire for square palladiom
        /// </summary>
        public static double HorizontalLoadWireForSquarePalladiom { get { return 1; } }

        /// <summary>
        /// The horizontal load factor for palladiom thermostat
        /// </summary>
        public static double HorizontalLoadFactorForPalladiomThermostat { get { return 0.4; } }

        /// <summary>
        /// The horizontal load wire for multiple photo sensors on same input
        /// </summary>
        public static double HorizontalLoadWireForMultiplePhotoSensorsOnSameInput { get { return (PageSizeType != PageSizeType.D ? 8 : 8.3); } }

        /// <summary>
        /// The grafik eye ballast zone load wire
        /// </summary>
        public static double GrafikEyeBallastZoneLoadWire { get { return PageSizeType == PageSizeType.D ? 1 : 10; } }

        /// <summary>
        /// The RF reference QSM offset
        /// </summary>
        public static Point RFReferenceQSMOffset { get { return new Point(0.14, 1.5 + 0.1); } }

        /// <summary>
        /// Pow pak reference offset
        /// </summary>
        public static Point PowPakRefPoint { get { return (new Point(0.25, 0.05)); } }

        /// <summary>
        /// The integrated control reference point
        /// </summary>
        public static Point IntegratedControlRefPoint { get { return (new Point(0.65, 0.15)); } }

        /// <summary>
        /// The RF reference QSG offset
        /// </summary>
        public static Point RFReferenceQSGOffset { get { return (new Point(0.1, 0.05)); } }

        /// <summary>
        /// The RF reference stairwell offset
        /// </summary>
        public static Point RFReferenceStairwellOffset { get { return new Point(0.35 + 0.15, 0.15); } }

        /// <summary>
        /// The RF reference maestro offset
        /// </summary>
        public static double RFReferenceMaestroOffset { get { return 0.65 + 0.1; } }

        /// <summary>
        /// The eco reference text horizontal factor
        /// </summary>
        public static double EcoRefTextHorizontalFactor { get { return (6); } }

        /// <summary>
        /// The device row first load wire
        /// </summary>
        public static double DeviceRowFirstLoadWire { get { return (12); } }

        /// <summary>
        /// The ballast zone loop1 load wire
        /// </summary>
        public static double BallastZoneLoop1LoadWire { get { return 6; } }

        /// <summary>
        /// The grafik eye zone without power booster vertical offset
        /// </summary>
        public static double GrafikEyeZoneWithoutPowerBoosterVerticalOffset { get { return 1.38; } }

        /// <summary>
        /// The grafik eye vertical offset
        /// </summary>
        public static double GrafikEyeVerticalOffset { get { return 0.59; } }

        /// <summary>
        /// The ESN vertical offset
        /// </summary>
        public static double ESNVerticalOffset { get { return 1.17; } }

        /// <summary>
        /// The ESN non us vertical offset
        /// </summary>
        public static double ESNNonUSVerticalOffset { get { return 0.83; } }

        /// <summary>
        /// The ESN sensor vertical offset
        /// </summary>
        public static double ESNSensorVerticalOffset { get { return ESNVerticalOffset - 0.04; } }

        /// <summary>
        /// The ESN non us sensor vertical offset
        /// </summary>
        public static double ESNNonUSSensorVerticalOffset { get { return ESNNonUSVerticalOffset - 0.04; } }

        /// <summary>
        /// The margin between sensors
        /// </summary>
        public static double MarginBetweenSensors { get { return 0.06; } }

        /// <summary>
        /// The control station sensor sensor offset
        /// </summary>
        public static double ControlStationSensorOffset { get { return 1.3; } }

        /// <summary>
        /// The eco system network interface sensor offset for next section
        /// </summary>
        public static double ESNSensorOffsetForNextSection { get { return 0.45; } }

        /// <summary>
        /// The eco system network interface ballast loop1 vertical offset
        /// </summary>
        public static double ESNBallastLoop1VerticalOffset { get { return 0.1; } }

        /// <summary>
        /// The eco system network interface ballast loop2 vertical offset
        /// </summary>
        public static double ESNBallastLoop2VerticalOffset { get { return (0.1 + 0.07); } }

        /// <summary>
        /// The cell height after any device is placed.
        /// </summary>
        public static double DeviceDefaultCellHeight { get { return 1.0; } }

        /// <summary>
        /// The QS link right vertical offset
        /// </summary>
        public static double QSLinkRightVerticalOffset { get { return (MarginBetweenSections - 0.35); } }

        /// <summary>
        /// The QS link left vertical offset
        /// </summary>
        public static double QSLinkLeftVerticalOffset { get { return (MarginBetweenSections - 0.2); } }

        /// <summary>
        /// The SetUp Kit vertical load wire
        /// </summary>
        public static double SetUpKitVerticalLoadWire { get { return (14); } }

        /// <summary>
        /// The control station sensor vertical load factor applicable only for D Page.
        /// </summary>
        public static double ControlStationSensorVerticalLoadFactor { get { return PageSizeType != PageSizeType.D ? 2.6 : 0.59; } }

        /// <summary>
        /// The EuroSee Touch Sensor vertical load factor applicable only for D Page.
        /// </summary>
        public static double EuroSeetouchSensorVerticalLoadFactor { get { return PageSizeType != PageSizeType.D ? 1.3 : 0.52; } }

        /// <summary>
        /// The QSM sensor vertical load factor applicable only for D Page.
        /// </summary>
        public static double QSMSensorVerticalLoadFactor { get { return PageSizeType != PageSizeType.D ? 1.2 : 0.35; } }

        /// <summary>
        /// The ESN zero to ten switch vertical load factor applicable only for D Page.
        /// </summary>
        public static double ESNZeroToTenSwitchVerticalLoadFactor { get { return 6.44; } }

        /// <summary>
        /// The qsm sensor first vertical factor.
        /// </summary>
        public static double QSMSensorFirstVerticalFactor { get { return 0.47; } }

        /// <summary>
        /// The qsm sensor second vertical factor.
        /// </summary>
        public static double QSMSensorSecondVerticalFactor { get { return 0.49; } }

        /// <summary>
        /// The qsm sensor third vertical factor.
        /// </summary>
        public static double QSMSensorThirdVerticalFactor { get { return 0.5; } }

        /// <summary>
        /// The control station vertical load factor
        /// </summary>
        public static double ControlStationVerticalLoadFactor { get { return 1.63; } }

        /// <summary>
        /// The sensor margin offset for standalone maestro
        /// </summary>
        public static double SensorMarginOffsetForStandaloneMaestro { get { return 0.14; } }

        /// <summary>
        /// The vertical offset for stand alone maestro
        /// </summary>
        public static double VerticalOffsetForStandaloneMaestro { get { return 1.45; } } // 1.4(default) then added the 0.05 because of the placement of the RF transmitting items

        /// <summary>
        /// The horizontal line vertical factor.
        /// </summary>
        public static double HorizontalLineVerticalFactor { get { return -6.8125; } }

        /// <summary>
        /// The power pack vertical load factor
        /// </summary>
        public static double PowPakVerticalLoadFactor { get { return 0.43; } }

        /// <summary>
        /// ESNP Vertical Load Wire
        /// </summary>
        public static double ESNPVerticalLoadWire { get { return 0.58; } }

        /// <summary>
        /// The control station device gap factor
        /// </summary>
        public static double ControlStationDeviceGapFactor { get { return 4.5; } }

        /// <summary>
        /// The QS Power Supply vertical factor.
        /// </summary>
        public static double QSPowerSupplyVerticalFactor { get { return 0.45; } }

        /// <summary>
        /// The qp4 processor horizontal factor.
        /// </summary>
        public static double QP4ProcessorHorizontalFactor { get { return 26.2; } }

        /// <summary>
        /// The vertical offset for reference place holder
        /// </summary>
        public static double VerticalOffsetForReferencePlaceHolder { get { return 0.8; } }

        /// <summary>
        /// The horizontal offset for reference place holder
        /// </summary>
        public static double HorizontalOffsetForReferencePlaceHolder { get { return 3; } }

        /// <summary>
        /// The horizontal offset for T-Tap
        /// </summary>
        public static double HorizontalOffsetForTTap { get { return 11.5; } }

        /// <summary>
        /// The horizontal load wire for T-Tap
        /// </summary>
        public static double HorizontalLoadWireForTTap { get { return 0.55; } }

        /// <summary>
        /// The default horizontal offset for control station
        /// </summary>
        public static double DefaultHorizontalOffsetForControlStation { get { return -0.575; } }

        /// <summary>
        /// The default horizontal offset for WCI
        /// </summary>
        public static double DefaultHorizontalOffsetForWCI { get { return -0.405; } }

        /// <summary>
        /// The reference line horizontal offset
        /// </summary>
        public static double ReferenceLineHorizontalOffset { get { return (0.5); } }

        /// <summary>
        /// The horizontal offset for partition sensor power supply
        /// </summary>
        public static double HorizontalOffsetForPartitionSensorPowerSupply { get { return (8); } }

        /// <summary>
        /// The horizontal offset factor for power pack
        /// </summary>
        public static double HorizontalOffsetFactorForPowerPack { get { return (-8.25); } }

        /// <summary>
        /// The control station vertical normalization value
        /// </summary>
        public static double ControlStationVerticalNormalizationValue { get { return (2.70); } }

        /// <summary>
        /// The Telneria Eli horizontal from vertical factor.
        /// </summary>
        public static double TelneriaEliHorizontalFromVerticalFactor { get { return 8.30; } }

        /// <summary>
        /// The stairwell fixture from vertical factor.
        /// </summary>
        public static double StairwellFixtureFromVerticalFactor { get { return PageSizeType != PageSizeType.D ? 8.2 : 0.94; } }

        /// <summary>
        /// The gap between control station device
        /// </summary>
        public static double GapBetweenControlStationDevice { get { return 3.25; } } 

        /// <summary>
        /// The gap between maestro dimmers
        /// </summary>
        public static double GapBetweenMaestroDimmers { get { return 1.5; } }

        /// <summary>
        /// The horizontal Factor For DMX Input
        /// </summary>
        public static double HorizontalFactorForDMXInput { get { return -0.3; } }



        #region QSLink Constants

        /// <summary>
        /// The QS Link insert insertion point
        /// </summary>
        public static double QSLinkInsertionPointInColumn { get { return (35.5); } }

        /// <summary>
        /// The QS Link insert insertion column
        /// </summary>
        public static int QSLinkInsertionColumn { get { return (2); } }

        #endregion
        /// <summary>
        /// The emergency lighting Interface power supply factor X.
        /// </summary>
        public static double EmergencyLightingInterfacePowerSupplyFactorX { get { return (0.039999999999); } }
        /// <summary>
        /// The emergency lighting Interface factor Y.
        /// </summary>
        public static double EmergencyLightingInterfaceFactorY { get { return (0.0038); } }
        /// <summary>
        /// The emergency lighting Interface fire alarm vertical factor.
        /// </summary>
        public static double EmergencyLightingInterfaceFireAlarmVerticalFactor { get { return (0.1280); } } // item height + label height + RF label
        /// <summary>
        /// The emergency lighting Interface "Sense Voltage Input" vertical factor.
        /// </summary>
        public static double EmergencyLightingInterfaceSenseVoltageInput { get { return (0.1265); } } // item height + label height + RF label
        /// <summary>
        /// The emergency lighting Interface power supply vertical factor.
        /// </summary>
        public static double EmergencyLightingInterfacePowerSupplyVerticalFactor { get { return 0.35; } }

        /// <summary>
        /// The emergency lighting interface horizontal factor for power supply.(EmergencyLightingInterfacePowerSupply--block name in file)
        /// </summary>
        public static double EmergencyLightingInterfacePowerSupplyHorizontalFactor { get { return (11.8); } }

        /// <summary>
        /// The emergency lighting interface horizontal factor.
        /// </summary>
        public static double EmergencyLightingInterfaceHorizontalFactor { get { return 8.3; } }

        /// <summary>
        /// The emergency lighting interface vertical factor power supply.
        /// </summary>
        public static double EmergencyLightingInterfaceVerticalFactorPowerSupply { get { return 0.39; } }

        /// <summary>
        /// The horizontal factor for power booster.
        /// </summary>
        public static double HorizontalFactorForPowerBooster { get { return 31.7; } }

        /// <summary>
        /// The horizontal Factor For LRF_BRJXPJ
        /// </summary>
        public static double HorizontalFactorForBMJXPJ { get { return 51.5; } }

        /// <summary>
        /// The QS Link Insert insertion Location
        /// </summary>
        public static int QSLinkDeviceConnectionHorizontalFactor { get { return (-1); } }

        /// <summary>
        /// The QS link center distance from left for non insert.
        /// </summary>
        public static double QSLinkCenterDistanceFromLeftForNonInsert { get { return (0.06); } }

        /// <summary>
        /// The warning message insertion point.
        /// </summary>
        public static Point WarningMessageInsertionPoint { get { return (new Point(10.75, 0.25)); } }

        /// <summary>
        /// The not for construction message D size.
        /// </summary>
        public static Point NotForConstructionMessageDSize { get { return (new Point(30.7, 2.5)); } }

        /// <summary>
        /// The not for construction message A size.
        /// </summary>
        public static Point NotForConstructionMessageASize { get { return (new Point(8.5, 7.8)); } }

        /// <summary>
        /// The information item insertion point
        /// </summary>
        public static Point InformationItemInsertionPoint { get { return new Point(0.35, 8.2); } }

        /// <summary>
        /// The note to contractor D size insertion point
        /// </summary>
        public static Point NoteToContractorDSizeInsertionPoint { get { return new Point(0.3, 0.3); } }

        /// <summary>
        /// The wire gauge D size horizontal insertion factor
        /// </summary>
        public static Point WireGaugeDSizeHorizontalInsertionFactor { get { return new Point(0.0475, 0); } }

        /// <summary>
        /// The control station Qslink y
        /// </summary>
        public static double ControlStationQSLinkY { get { return -0.49; } }


        /// <summary>
        /// The control station Qslink start
        /// </summary>
        public static double ControlStationQSLinkStart { get { return -0.085; } }

        /// <summary>
        /// The control station wire legend start
        /// </summary>
        public static double ControlStationWireLegendStart { get { return 0.18; } }

        /// <summary>
        /// The device wire legend start
        /// </summary>
        public static double DeviceWireLegendStart { get { return 0.15; } }

        /// <summary>
        /// The ballast sensor text offset
        /// </summary>
        public static double BallastSensorTextOffset { get { return -0.125; } } // this is the horizontal offset for the text item 'Input' 'A' beside Ballast sensor

        /// <summary>
        /// The ballast zone loop2 load wire
        /// </summary>
        public static double BallastZoneLoop2LoadWire { get { return 8; } }

        /// <summary>
        /// The total loads in one column for ESN.
        /// </summary>
        public static int TotalLoadsInOneColumnForESN { get { return (6); } }

        /// <summary>
        /// This is the power feed insertion point
        /// </summary>
        public static double PowerFeedInsertionPointY { get { return (PageSizeType != PageSizeType.D ? 0.25 : 0.16); } }

        /// <summary>
        /// The ESN zero to ten switched zone off set
        /// </summary>
        public static double ESNZeroToTenSwitchedZoneOffSet { get { return 0.3; } } // horizontal line width for swithced loads or zones for SensorBlock

        /// <summary>
        /// The contact closure interface vertical load factor for D page
        /// </summary>
        public static double ContactClosureInterfaceVerticalLoadFactor { get { return PageSizeType != PageSizeType.D ? 2d : 0.562; } }

        /// <summary>
        /// CCI sensor Vertical offset
        /// </summary>
        public static double ContactClosureInterfaceSensorVerticalFactorNextPageReference { get { return 0.05; } }

        /// <summary>
        /// CCI first sensor Vertical offset
        /// </summary>
        public static double ContactClosureInterfaceFirstSensorVerticalFactorNextPageReference { get { return 0.1; } }

        /// <summary>
        /// ContactClosureInterface Third sensor vertical offset
        /// </summary>
        public static double ContactClosureInterfaceThirdSensorVerticalFactorNextPageReference { get { return 0.2; } }

        /// <summary>
        /// Gets the QS panel horizontal factor.
        /// </summary>
        public static double QSPanelHorizontalFactor { get { return 10d; } }

        /// <summary>
        /// The qs panel empty vertical factor.
        /// </summary>
        public static double QSPanelVerticalFactor { get { return 1.4; } }

        /// <summary>
        /// The qs panel empty horizontal factor for reference.
        /// </summary>
        public static double QSPanelHorizontalFactorForRef { get { return 11.5; } }

        /// <summary>
        /// The qs panel empty horizontal factor for sensors.
        /// </summary>
        public static double QSPanelHorizontalFactorForSensors { get { return 12d; } }

        /// <summary>
        /// The DRP empty horizontal factor for sensors.
        /// </summary>
        public static double DRPHorizontalFactorForSensors { get { return 21.6; } }

        /// <summary>
        /// Vertical partner of DRPHorizontalFactorForSensors just above, so a sensor position built
        /// from both factors uses the pair 21.6 and 1.36. The 1.36 also appears in
        /// VerticalLoadWireForPartitionPowerSupplyConnection, but the two are separate getters with
        /// no link between them, so editing one leaves the other unchanged. As with the QS panel
        /// sensor factors nearby, the value is fixed and ignores PageSizeType. A layout that needs
        /// a D-size variant therefore gets the same 1.36 on both page sizes unless the calling code
        /// applies its own scaling.
        /// </summary>
        public static double DRPVerticalFactorForSensors { get { return 1.36; } }

        /// <summary>
        /// The qs panel empty vertical factor for reference.
        /// </summary>
        public static double QSPanelVerticalFactorForRef { get { return 2.2; } }

        /// <summary>
        /// CCI sensor Vertical offset
        /// </summary>
        public static double ContactClosureInterfaceSecondSensorVerticalFactorNextPageReference { get { return 0.15; } }

        /// <summary>
        /// CCI sensor Load wire factor
        /// </summary>
        public static double ContactClosureInterfaceSensorLoadWireFactor { get { return 0.23; } }

        /// <summary>
        /// CCI Sensor Horizontal offset
        /// </summary>
        public static int ContactClosureInterfaceSensorHorizontalFactor { get { return (8); } }

        /// <summary>
        /// For ganged items connection line is smaller than single items by 120 no.
        /// </summary>
        public static double ConnectionLineForGangedItemsAdjust { get { return 0.12; } }

        /// <summary>
        /// The wireless sensor load wire
        /// </summary>
        public static double WirelessSensorLoadWire { get { return 0.4925; } }

        /// <summary>
        /// The single sensor connection load wire
        /// </summary>
        public static double SingleSensorConnectionLoadWire { get { return 3; } }

        /// <summary>
        /// The output loop1 connected load wire
        /// </summary>
        public static double OutputLoop1ConnectedLoadWire { get { return 3; } }

        /// <summary>
        /// The from processor reference horizontal factor
        /// </summary>
        public static double FromProcessorReferenceHorizontalFactor { get { return -5; } }

        /// <summary>
        /// The triac zones padding.
        /// </summary>
        public static double TriacZonesPadding { get { return 20; } }
        /// <summary>
        /// The triac zones padding for QSG.
        /// </summary>
        public static double TriacZonesPaddingForQSG { get { return 1.8; } }


        /// <summary>
        /// The default gap between Load Wires
        /// </summary>
        public static double GapBetweenLoadWires { get { return 2; } }

        /// <summary>
        /// The vertical load factor for grafik eye
        /// </summary>
        public static double VerticalLoadFactorForGrafikEye { get { return 0.41; } }

        /// <summary>
        /// The vertical load factor for stand alone maestro
        /// </summary>
        public static double VerticalLoadFactorForStandaloneMaestro { get { return PageSizeType != PageSizeType.D ? 5 : 0.59; } }

        #region Wireless Sensor


        /// <summary>
        /// The base vertical factor for wireless sensor
        /// </summary>
        public static double BaseVerticalFactorForWirelessSensor { get { return PageSizeType != PageSizeType.D ? 2 : -0.1; } }

        /// <summary>
        /// The horizontal load factor for wireless sensor
        /// </summary>
        public static double HorizontalLoadFactorForWirelessSensor { get { return 3.7; } }

        /// <summary>
        /// The offset for horizontal load wire for ganged see touch
        /// </summary>
        public static double HorizontalLoadWireOffsetForGangedSeeTouch { get { return 3.3; } }

        
        /// <summary>
        /// The letter size page margin.
        /// </summary>
        public static double LetterSizePageMargin { get { return 0.5; } }

        /// <summary>
        /// The D Size page margin.
        /// </summary>
        public static double DSizePageMargin { get { return 0.75; } }

        /// <summary>
        /// The base vertical factor for power pack plug in sensor.
        /// </summary>
        public static double PowPakPlugInSensorVerticalFactor { get { return PageSizeType != PageSizeType.D ? 5 : PowPakCCOEcoRelayStartPoint + 0.133; } }
        /// <summary>
        /// The default vertical load factor
        /// </summary>
        public static double DefaultVerticalFactor { get { return 0; } }

        /// <summary>
        /// The power pack plug in horizontal factor.
        /// </summary>
        public static double PowPakPlugInHorizontalFactor { get { return 3; } }

        /// <summary>
        /// The base vertical factor for PowPak CCO/ECO Relay Sensor VerticalFactor
        /// </summary>
        public static double PowPakCCOEcoRelayStartPoint { get { return (PageSizeType != PageSizeType.D ? 3 : 0.6); } }

        /// <summary>
        /// The base vertical factor for PowPak CCO/ECO Relay Sensor VerticalFactor
        /// </summary>
        public static double PowPakCCOEcoRelayVerticalFactor { get { return PageSizeType != PageSizeType.D ? 7 : 0.4; } }

        /// <summary>
        /// Used only for D Size page. To add L/E Page Refereance beyond 28 inch location for  PowPakCCOEcoRelay sensor
        /// </summary>
        public static double PowPakCCOECORelaySensorLoadWire { get { return 0.1 + 12.4; } }

        /// <summary>
        /// The JBox power supply vertical factor.
        /// </summary>
        public static double JBoxPowerSupplyVerticalFactor { get { return PageSizeType != PageSizeType.D ? 1.5 : 0.52; } }

        /// <summary>
        /// The plug in power supply connection load wire. To draw the vertical line between Power Supply Block and Sensor Block.
        /// </summary>
        public static double PlugInPowerSupplyConnectionLoadWire { get { return 4; } }

        #endregion

        /// <summary>
        /// The QS link left margin for a size page.
        /// </summary>
        public static double QSLinkLeftMargin { get { return PageSizeType != PageSizeType.D ? 1 : 0.9; } }
        /// <summary>
        /// The QS link right margin x for a size page.
        /// </summary>
        public static double QSLinkRightMarginX { get { return PageSizeType != PageSizeType.D ? 30.4 : 30.5; } }

        /// <summary>
        /// For the right page, QSlink connects to input of page block, and page block refer to the diagram is drawn in page block.
        /// this refers to the third column in the D Page layout
        /// </summary>
        public static double InputToPageBlockWidth { get { return 2.6; } }

        /// <summary>
        /// The QS link right margin y for a size page.
        /// The distance from bottom left most point of Container to the dotted margin line is '0.1' inch. Here using '-1.1'
        /// because from 'Container' we want '-1' inch distance to reach the bottom left most point of the margin and then substartion 40cm ('0.4' inch).
        /// So total '-1.4'. From margin we need '0.1(1.4-1.3)' inch distance to reach 'PageTopLeftQSPoint' and '1.3' is just a adjustment factor.
        /// </summary>
        public static double QSLinkRightMarginY { get { return -1.1; } }

        /// <summary>
        /// The vertical factor for vertical line from continuation in Paged design to the D Size QS line.
        /// </summary>
        public static double QSLinkFromPageRightFactor { get { return (0.3); } }

        /// <summary>
        /// The QS link right margin initial y for a size page.
        /// </summary>
        public static double QSLinkRightMarginInitialY { get { return 0; } }

        /// <summary>
        /// The QS link left insertion point x for A SIZE page
        /// </summary>
        public static double QSLinkLeftInsertionPointX { get { return (8.2 - 0.5); } }

        /// <summary>
        /// The horizontal factor for din rail power supply.
        /// </summary>
        public static double HorizontalFactorForDinRailPowerSupply { get { return -0.7; } }

        /// <summary>
        /// The horizontal Factor For Last Column TLink
        /// </summary>
        public static double HorizontalFactorForLastColumnTLink { get { return 9; } }

        /// <summary>
        /// The power pack last column horizontal factor.
        /// </summary>
        public static double PowPakLastColumnHorizontalFactor { get { return 0.3; } }

        /// <summary>
        /// Reference point for QS link left insertion point(Right point)
        /// </summary>
        public static Point QSLinkLeftInsertionPoint { get { return (new Point(.15205, .0835)); } }

        /// <summary>
        /// Reference point for QS link left insertion point(Right point)
        /// </summary>
        public static Point QSLinkLeftInsertionPointForDINRail { get { return (new Point(.11205, .0835)); } }

        /// <summary>
        /// The esn adaptive non US horizontal factor.
        /// </summary>
        public static double EsnAdaptiveNonUSHorizontalFactor { get { return (20.75); } }

        /// <summary>
        /// The esn non us start index.
        /// </summary>
        public static double ESNNonUSStartIndex { get { return 6.5; } }

        /// <summary>
        /// The processor horizontal factor.
        /// </summary>
        public static double ProcessorHorizontalFactor { get { return 30; } }

        /// <summary>
        /// The processor link A vertical factor.
        /// </summary>
        public static double ProcessorLinkAVerticalFactor { get { return PageSizeType != PageSizeType.D ? 5.85 : 0.792; } }

        /// <summary>
        /// The processor link B vertical factor.
        /// </summary>
        public static double ProcessorLinkBVerticalFactor { get { return PageSizeType != PageSizeType.D ? -0.15 : 0.417; } }

        /// <summary>
        /// The key pad D dize page margin.. Dpage and Apage are 7 which for bottom left corner. It is 11 for top left item.
        /// </summary>
        public static double KeyPadDDizePageMargin { get { return (4.5); } }

        /// <summary>
        /// The ganged pico insertion point y
        /// </summary>
        public static double GangedPicoInsertionPointY { get { return -0.1; } }

        /// <summary>
        /// The pico pedestal insertion point x
        /// </summary>
        public static double PicoPedestalInsertionPointX { get { return 0.17; } }

        /// <summary>
        /// The Vierti keypad insertion point
        /// </summary>
        public static Point ViertiKeypadInsertionPoint { get { return new Point(-0.01, 0.12); } }

        /// <summary>
        /// The Vierti ganged keypads insertion point
        /// </summary>
        public static Point ViertiGangedKeypadInsertionPoint { get { return (new Point(-0.165, 0.1)); } }

        /// <summary>
        /// Offset required only for 4B(2/2) gang for proper placement of buttons
        /// </summary>
        public static Point Vierti2BGangedKeypadInsertionPoint { get { return (new Point(-0.163, 0.128)); } }

        /// <summary>
        /// The ganged pico pedestal insertion point
        /// </summary>
        public static Point GangedPicoPedestalInsertionPoint { get { return (new Point(0.07, 0.1)); } }

        /// <summary>
        /// The processor link-A x factor from processor.
        /// </summary>
        public static double ProcessorLinkAXFactor { get { return (0.92); } }//0.73+0.19

        /// <summary>
        /// The processor link A y factor from processor.
        /// </summary>
        public static double ProcessorLinkAYFactor { get { return (0.79); } }

        /// <summary>
        /// The processor link B y factor from processor.
        /// </summary>
        public static double ProcessorLinkBYFactor { get { return (0.415); } }

        /// <summary>
        /// The processor point2 x factor.
        /// </summary>
        public static double ProcessorPoint2XFactor { get { return 0.25; } }

        /// <summary>
        /// The processor next page Start x point refer from processor.
        /// </summary>
        public static double ProcessorNextPageStartPointXFactor { get { return (0.92); } }

        /// <summary>
        /// The processor next page Point3 Y-Factor refer from processor.
        /// </summary>
        public static double ProcessorNextPagePoint3YFactor { get { return (0.79); } }

        /// <summary>
        /// The processor link B next page Point3 Y-Factor
        /// </summary>
        public static double ProcessorLinkBNextPagePoint3YFactor { get { return (0.425); } }

        /// <summary>
        /// The see touch vertical placement x factor
        /// </summary>
        public static double EuroSeeTouchVerticalPlacementXFactor { get { return 1.1; } }

        /// <summary>
        /// The Domestic see touch vertical placement x factor
        /// </summary>
        public static double DomesticSeeTouchVerticalPlacementXFactor { get { return 1.15; } }

        /// <summary>
        /// The ESN Adaptive vertical NON US load offset factor
        /// </summary>
        public static double ESNAdaptiveVerticalLoadOffset { get { return 1.15; } }

        /// <summary>
        /// The M-ESeSwitching Horizontal LoadFactor
        /// </summary>
        public static double MQSESwitchingHorizontalLoadFactor { get { return 19; } }

        /// <summary>
        /// The ESN Adaptive margin between zones
        /// </summary>
        public static double ESNAdaptiveMarginBetweenZones { get { return 0.2; } }

        /// <summary>
        /// The see touch vertical placement y factor
        /// </summary>
        public static double SeeTouchVerticalPlacementYFactor { get { return 0.25; } }

        /// <summary>
        /// The Euro see touch insert x offset factor
        /// </summary>
        public static double EuroSeeTouchInsertX { get { return 0.255; } }

        /// <summary>
        /// The Euro see touch insert y offset factor
        /// </summary>
        public static double EuroSeeTouchInsertY { get { return 0.19; } }

        /// <summary>
        /// The Euro see touch Non insert x offset
        /// </summary>
        public static double EuroSeeTouchNonInsertX { get { return 0.3; } }

        /// <summary>
        /// The Euro see touch Non insert y offset
        /// </summary>
        public static double EuroSeeTouchNonInsertY { get { return 0.15; } }

        /// <summary>
        /// The Domestic see touch insert x offset factor
        /// </summary>
        public static double DomesticSeeTouchInsertX { get { return 0.3; } }

        /// <summary>
        /// The palladiomInternational
        /// </summary>
        public static double palladiomInternationalX { get { return 0.35; } }

        /// <summary>
        /// The Domestic see touch insert y offset factor
        /// </summary>
        public static double DomesticSeeTouchInsertY { get { return 0.17; } }

        /// <summary>
        /// The Domestic see touch Non insert x offset
        /// </summary>
        public static double DomesticSeeTouchNonInsertX { get { return 0.32; } }

        /// <summary>
        /// The Domestic see touch Non insert y offset
        /// </summary>
        public static double DomesticSeeTouchNonInsertY { get { return 0.15; } }
        /// <summary>
        /// The RF link reference point
        /// </summary>
        public static Point RepeaterRFLinkReferenceInsertionPoint { get { return new Point(0.15, 0.4); } }

        /// <summary>
        /// The shade power panel point1 y offset.
        /// </summary>
        public static double ShadePowerPanelPoint1YOffset { get { return 4.125; } }

        /// <summary>
        /// The shade power panel point1 row factor.
        /// </summary>
        public static double ShadePowerPanelPoint1RowFactor { get { return PageSizeType != PageSizeType.D ? 0.625 : 0.825; } }

        /// <summary>
        /// The shade power panel point2 x offset.
        /// </summary>
        public static double ShadePowerPanelPoint2XOffset { get { return 0.7; } }

        /// <summary>
        /// The shade power panel start point y offset.
        /// </summary>
        public static double ShadePowerPanelStartPointYOffSet { get { return PageSizeType != PageSizeType.D ? 0.68 : 0.58; } }

        /// <summary>
        /// The shade power panel from page x offset.
        /// </summary>
        public static double ShadePowerPanelFromPageXOffSet { get { return 0.8; } }

        /// <summary>
        /// The shade power panel from page y offset.
        /// </summary>
        public static double ShadePowerPanelFromPageYOffSet { get { return (0.555); } }

        /// <summary>
        /// The shade power panel from page1 x offset.
        /// </summary>
        public static double ShadePowerPanelFromPage1XOffSetLetterSize { get { return 0.5; } }

        /// <summary>
        /// The shade power panel from page1 y offset.
        /// </summary>
        public static double ShadePowerPanelFromPage1YOffSetLetterSize { get { return (0.555); } }

        /// <summary>
        /// The shade power panel from page2 x offset.
        /// </summary>
        public static double ShadePowerPanelFromPage2XOffSetLetterSize { get { return (0.29); } }

        /// <summary>
        /// The shade power panel start point horizontal factor.
        /// </summary>
        public static double ShadePowerPanelStartPointHorizontalFactor { get { return -5; } }

        /// <summary>
        /// The input voltage insertion point
        /// </summary>
        public static Point InputVoltageInsertionPoint { get { return (new Point(-0.605, 1.5)); } }

        /// <summary>
        /// The input voltage insertion point for Domestic ESN
        /// </summary>
        public static Point InputVoltageInsertionPointForDomesticESN { get { return (new Point(-0.605, 1.505 + 0.03)); } }

        /// <summary>
        /// The input voltage insertion point for Phase Adaptive And Switched NonUS Esn
        /// </summary>
        public static Point InputVoltageInsertionPointForPhaseAdaptiveAndSwitchedNonUSEsn { get { return (new Point(-0.605, 0.97)); } }

        /// <summary>
        /// The input voltage insertion point for ModularPanelScale
        /// </summary>
        public static Point InputVoltageInsertionPointForModularPanel { get { return (new Point(-0.605, 1.15)); } }

        /// <summary>
        /// The input voltage insertion point for power pack
        /// </summary>
        public static Point InputVoltageInsertionPointForPowPack { get { return (new Point(-0.603, 0.945)); } }

        /// <summary>
        /// The input voltage insertion point for integrated control power pack
        /// </summary>
        public static Point InputVoltageInsertionPointForIntegratedControlPowPack { get { return (new Point(-0.603, 0.645)); } }

        /// <summary>
        /// The input voltage insertion point for power pak phase control
        /// </summary>
        public static Point InputVoltageInsertionPointForPowPakPhaseControl { get { return (new Point(-0.603, 0.895)); } }

        /// <summary>
        /// The input voltage insertion point for vive inline dimmer
        /// </summary>
        public static Point InputVoltageInsertionPointForViveInlineDimmer { get { return (new Point(-0.603, 0.7924)); } }

        /// <summary>
        /// The fire alarm control panel vertical load factor
        /// </summary>
        public static double FireAlarmControlPanelVerticalLoadFactor { get { return 0.03; } }

        /// <summary>
        /// The sense voltage input vertical load factor
        /// </summary>
        public static double SenseVoltageInputVerticalLoadFactor { get { return -0.98; } }

        /// <summary>
        /// The fire alarm control panel point2 y factor
        /// </summary>
        public static double FireAlarmControlPanelPoint2YFactor { get { return 2.38; } }

        /// <summary>
        /// The sense voltage input x factor
        /// </summary>
        public static double SenseVoltageInputXFactor { get { return 0.15; } }

        /// <summary>
        /// The input voltage y factor
        /// </summary>
        public static double InputVoltageYFactor { get { return (PageSizeType != PageSizeType.D ? 1.08 : 1.507); } }

        /// <summary>
        /// The vertical load factor for power supply zone
        /// </summary>
        public static double VerticalLoadFactorForPowerSupplyZone { get { return PageSizeType != PageSizeType.D ? -1.3 : 0.315; } }

        /// <summary>
        /// The horizontal load factor for power supply zone
        /// </summary>
        public static double HorizontalLoadFactorForPowerSupplyZone { get { return -8.1; } }

        /// <summary>
        /// The horizontal load factor for power supply zone in third party
        /// </summary>
        public static double HorizontalLoadFactorForPowerSupplyZoneInThirdParty { get { return -8.6; } }

        /// <summary>
        /// The horizontal load factor for power supply sensor
        /// </summary>
        public static double HorizontalLoadFactorForPowerSupplySensor { get { return 8.2; } }

        /// <summary>
        /// The maximum number of rows for shade power panel power drawing item
        /// </summary>
        public static int MaxRowsShadePowerPanelPowerDrawingItem { get { return 2; } }

        /// <summary>
        /// The horizontal load factor for Bac net management network
        /// </summary>
        public static double BacNETManagementNetworkHorizontalLoadFactor { get { return -2.25; } }
        /// <summary>
        /// The vertical load factor for Bac net management network
        /// </summary>
        public static double BacNETManagementNetworkVerticalLKoadFactor { get { return PageSizeType != PageSizeType.D ? 49.5 : -30.3; } }//We have reduced the verticle space between first row and second row

        /// <summary>
        /// The horizontal load factor for computer system
        /// </summary>
        public static double ComputerSystemHorizontalLoadFactor { get { return -3.4; } }
        /// <summary>
        /// The start point vertical factor for Bac net management system
        /// </summary>
        public static double BacNetStartPointVerticalFactor { get { return -2.25; } }
        /// <summary>
        /// The start point horizontal factor for Bac net management system
        /// </summary>
        public static double BacNetStartPointHorizontalFactor { get { return -10; } }
        /// <summary>
        /// The start point vertical factor for computer system
        /// </summary>
        public static double ComputerSystemStartPointVerticalFactor { get { return -3.4; } }
        /// <summary>
        /// The start point horizontal factor for computer system
        /// </summary>
        public static double ComputerSystemStartPointHorizontalFactor { get { return -10; } }
        /// <summary>
        /// The Gulliver Network diagram start point horizontal factor
        /// </summary>
        public static double GulliverNetworkDiagramStartPointHorizontalFactor { get { return PageSizeType != PageSizeType.D ? 13.7 : 11.7; } }
        /// <summary>
        /// First of four related values, ComputerSystem1 to ComputerSystem4, that switch on
        /// PageSizeType. Any page size other than D returns 1.3, and D returns -29. Across the four
        /// getters the non-D results rise 1.3, 2.8, 3, 3.8 and the D results rise -29, -24.7, -24,
        /// -23.2, so the order is the same on both page sizes but the spacing is not. Steps are
        /// 1.5, 0.2, 0.8 on letter and 4.3, 0.7, 0.8 on D. The sign change on D matches
        /// BacNETManagementNetworkVerticalLKoadFactor, which also goes from positive to negative.
        /// </summary>
        public static double ComputerSystem1 { get { return PageSizeType != PageSizeType.D ? 1.3 : -29; } }
        /// <summary>
        /// Second value in the ComputerSystem series. It returns 2.8 for non-D pages and -24.7 for
        /// D pages. That places it 1.5 above ComputerSystem1 on letter pages (1.3 to 2.8) and 4.3
        /// above it on D pages (-29 to -24.7). Because each member of the series is a separate
        /// literal and none is derived from another, moving one entry does not shift the others.
        /// Keeping the four in rising order on a given page size means editing each affected getter
        /// by hand.
        /// </summary>
        public static double ComputerSystem2 { get { return PageSizeType != PageSizeType.D ? 2.8 : -24.7; } }
        /// <summary>
        /// Third value in the ComputerSystem series. Its condition is written the other way round
        /// from its neighbours, testing equality with PageSizeType.D, but the result follows the
        /// same rule: D pages get -24 and every other page size gets 3. Traced: with PageSizeType
        /// set to D the test is true and -24 is returned, and with any other value it is false and
        /// 3 is returned. Anyone who copies this getter's pattern to the neighbouring entries must
        /// keep the branches in this order, or the D and letter values swap.
        /// </summary>
        public static double ComputerSystem3 { get { return PageSizeType == PageSizeType.D ? -24 : 3; } }
        /// <summary>
        /// Last value in the ComputerSystem series. It returns 3.8 for non-D pages and -23.2 for D
        /// pages. It sits 0.8 above ComputerSystem3 on both page sizes (3 to 3.8 and -24 to -23.2),
        /// which is the only step in the series that is the same on both layouts. As with the rest
        /// of the series, the value is read from PageSizeType at call time, so a caller that reads
        /// it before the page size is set gets whatever branch the current setting selects.
        /// </summary>
        public static double ComputerSystem4 { get { return PageSizeType != PageSizeType.D ? 3.8 : -23.2; } }

        /// <summary>
        /// Horizontal Offset For PowerPack Available Option
        /// </summary>
        public static double HorizontalOffsetForPowerPackAvailableOption { get { return 0.125; } }

        /// <summary>
        /// Vertical half of the offset pair for the power pack available-option item. The
        /// horizontal half, HorizontalOffsetForPowerPackAvailableOption, is 0.125, so a caller
        /// combining them moves the item 0.125 across and 0.04 up or down, depending on the sign
        /// convention it uses. Both values are fixed literals and ignore PageSizeType, so the
        /// offset is the same on letter and D-size pages. Changing one does not change the other
        /// because they are separate getters.
        /// </summary>
        public static double VerticalOffsetForPowerPackAvailableOption { get { return 0.04; } }
        /// <summary>
        /// The computer system device row vertical factor
        /// </summary>
        public static double ComputerSystemDeviceRowVerticalFactor { get { return (4); } }

        /// <summary>
        /// The computer system vertical factor, the value is -1 because computer system is is connected
        /// </summary>
        public static double ComputerSystemVerticalFactor { get { return -1; } }

        /// <summary>
        /// The second column start point horizontal factor
        /// </summary>
        public static double SecondColumnStartPointHorizontalFactor { get { return (11); } }

        /// <summary>
        /// The emergency lighting interface device vertical factor
        /// </summary>
        public static double EmergencyLightingInterfaceDeviceVerticalFactor { get { return (PageSizeType != PageSizeType.D ? 0.4 : 0.537); } }

        /// <summary>
        /// Fixed X coordinate of 0.4081, the same on every page size because the getter never reads
        /// PageSizeType. It is close to FromPageInsertionPoint (0.4082) and to the fractional part
        /// of KeypadGangInsertionPoint's X (0.6081), but each is an independent literal. A change
        /// here affects only callers that read this getter. The Y coordinate for the same placement
        /// is not defined alongside it, so callers supply it from elsewhere.
        /// </summary>
        public static double TelneriaEliDeviceInsertionPointX { get { return 0.4081; } }

        /// <summary>
        /// The maximum no. of characters to be inserted into a name(venueGroup,project,section etc)
        /// </summary>
        public static short MaximumCharactersInName { get { return 50; } }

        /// <summary>
        /// This is for drawing font size
        /// </summary>
        public static int OneLineFontSize { get { return 11; } }

        #region Section/Project File Name ,Acad table Constants
        /// <summary>
        /// Width budget of 4.25 in the region of file-name and table widths, fixed for all page
        /// sizes. It is a length in drawing units, separate from MaximumCharactersInName, which
        /// limits a name to 50 characters. Holding a name to 50 characters does not by itself make
        /// it fit a 4.25 width. Fitting depends on font and size, and OneLineFontSize is 11 here.
        /// The Ellipses text defined above is available for shortening text that runs over a width.
        /// </summary>
        public static double AvailableProjectFileNameWidth { get { return 4.25; } }

        /// <summary>
        /// Total available file names width to use in xfrages
        /// </summary>
        public static double AvailableFileNameWidth { get { return (17.5); } }
        /// <summary>
        /// Project-number width for D-size pages, 17.5, equal to AvailableFileNameWidth but kept as
        /// its own getter, so either can be changed alone. Unlike most page-dependent values in
        /// this class, it does not switch on PageSizeType. The letter-size counterpart is a
        /// separate member, AvailableLetterSizeProjectNumberWidth. Callers must choose between the
        /// two themselves, and reading this one while laying out a letter page gives the D-size
        /// width of 17.5 rather than 5.5.
        /// </summary>
        public static double AvailableDSizeProjectNumberWidth { get { return (17.5); } }

        /// <summary>
        /// Project-number width for letter-size pages, 5.5, paired with
        /// AvailableDSizeProjectNumberWidth (17.5). It is fixed and not selected by PageSizeType,
        /// so the caller decides which of the pair applies. With both read on the same project, the
        /// D-size space is about 3.18 times the letter-size space (17.5 / 5.5). A number that fits
        /// on a D page can therefore overflow on a letter page unless it is shortened separately.
        /// </summary>
        public static double AvailableLetterSizeProjectNumberWidth { get { return (5.5); } }
        /// <summary>
        /// Project-name width of 25. It is a single value with no letter or D-size variant and no
        /// PageSizeType check, so both layouts get the same budget. It is larger than both
        /// project-number widths (17.5 and 5.5) and the file-name width (17.5). On a letter page it
        /// is also wider than the 9.2 RighMostPointForNextPageReference returns for that size, so
        /// callers that place it on such pages must clip or shorten the text themselves.
        /// </summary>
        public static double AvailableProjectNameWidth { get { return (25); } }
        #endregion

        #region QSG Link

        /// <summary>
        /// The loop number block first link y offset
        /// </summary>
        public static double LoopNumberBlockFirstLinkYOffset { get { return 0.45; } }

        /// <summary>
        /// The loop number block first link y offset for NON US implementation.
        /// </summary>

        public static double LoopNumberBlockFirstLinkYOffsetForNonUS { get { return 1; } }

        /// <summary>
        /// The loop number block second link y offset
        /// </summary>
        public static double LoopNumberBlockSecondLinkYOffset { get { return 0.12; } }

        /// <summary>
        /// The loop number block x offset
        /// </summary>
        public static double LoopNumberBlockXOffset { get { return 0.08; } }

        /// <summary>
        /// The QSG loop number block second link y offset
        /// </summary>
        public static double QSGLoopNumberBlockSecondLinkYOffset { get { return 0.28; } }

        /// <summary>
        /// The maestro dimmer horizontal load factor
        /// </summary>
        public static double MaestroDimmerHorizontalLoadFactor { get { return 8; } }

        #endregion
        #region QP4 Constant
        /// <summary>
        /// The QP4 first link horizontal start point factor
        /// </summary>
        public static double QP4FirstLinkHorizontalStartPointFactor { get { return (PageSizeType != PageSizeType.D ? 0.98 : 1.17); } }

        /// <summary>
        /// The QP4 first link vertical start point factor
        /// </summary>
        public static double QP4FirstLinkVerticalStartPointFactor { get { return 0.12; } }

        /// <summary>
        /// The QP4 first link intermediate point3 factor y
        /// </summary>
        public static double QP4FirstLinkIntermediatePoint3FactorY { get { return 0.6; } }

        /// <summary>
        /// The QP4 first link end point factor x
        /// </summary>
        public static double QP4FirstLinkEndPointFactorX { get { return 1.5; } }

        /// <summary>
        /// The QP4 first link first device start point x
        /// </summary>
        public static double QP4FirstLinkFirstDeviceStartPointX { get { return 0.09; } }

        /// <summary>
        /// The QP4 first link first device point2 horizontal fac
        /// </summary>
        public static double QP4FirstLinkFirstDevicePoint2HorizontalFac { get { return 2.3; } }

        /// <summary>
        /// The QP4 first link first device point3 vertical fac
        /// </summary>
        public static double QP4FirstLinkFirstDevicePoint3VerticalFac { get { return 0.87; } }

        /// <summary>
        /// The GP Mini panel start point vertical factor
        /// </summary>
        public static double GPMiniPanelStartPointVerticalFactor { get { return (PageSizeType != PageSizeType.D ? 7.8 : 0.9); } }

        /// <summary>
        /// The GP Standard panel start point vertical factor
        /// </summary>
        public static double GPStandardPanelStartPointVerticalFactor { get { return (PageSizeType != PageSizeType.D ? 11.8 : 1.15); } }

        /// <summary>
        /// The GP Large panel start point vertical factor
        /// </summary>
        public static double GPLargePanelStartPointVerticalFactor { get { return (PageSizeType != PageSizeType.D ? 38.5 : 2.85); } }
        /// <summary>
        /// The GPX Large panel start point vertical factor
        /// </summary>
        public static double GPXLargePanelStartPointVerticalFactor { get { return (38.5); } }

        /// <summary>
        /// The XP Mini panel start point vertical factor
        /// </summary>
        public static double XPMiniPanelStartPointVerticalFactor { get { return (PageSizeType != PageSizeType.D ? 6.0 : 0.79); } }

        /// <summary>
        /// The XP Standard panel start point vertical factor
        /// </summary>
        public static double XPStandardPanelStartPointVerticalFactor { get { return (PageSizeType != PageSizeType.D ? 20.5 : 1.7); } }

        /// <summary>
        /// The XP BKR panel start point vertical factor
        /// </summary>
        public static double XPStandardPanelBKRStartPointVerticalFactor { get { return (20.5); } }

        /// <summary>
        /// The vertical offset for before panel qs-connection connects from next page panels
        /// </summary>
        public static double VerticalFactorForPreviousPageConnection { get { return (-1.3); } }

        /// <summary>
        /// The QP4 first link intermediate point2 factor x
        /// </summary>
        public static double QP4FirstLinkIntermediatePoint2FactorX { get { return 2.3; } }
        #endregion

        /// <summary>
        /// The ESN P horizontal load wire
        /// </summary>
        public static double ESNPHorizontalLoadWire { get { return (5); } }//above 5, the zone connection is horizontal and then going down.

        /// <summary>
        /// The sense voltage input point2 y factor
        /// </summary>
        public static double SenseVoltageInputPoint2YFactor { get { return 1.627; } }

        /// <summary>
        /// The fire alarm control panel x factor
        /// </summary>
        public static double FireAlarmControlPanelXFactor { get { return 0.25; } }

        /// <summary>
        /// The control station horizontal to vertical factor.
        /// </summary>
        public static double ControlStationHorizontalToVerticalFactor { get { return 10; } }

        /// <summary>
        /// The first load wire
        /// </summary>
        public static double FirstLoadWire { get { return 2; } }

        /// <summary>
        /// The first keyswitch insertion point for non insert
        /// </summary>
        public static Point FirstKeyswitchInsertionPointForNonInsert { get { return new Point(0.097, 0.46); } }

        /// <summary>
        /// The control station device horizontal load factor
        /// </summary>
        public static double ControlStationDeviceHorizontalLoadFactor { get { return 3.4; } }

        /// <summary>
        /// The QS link center distance from left for insert.
        /// </summary>
        public static double QSLinkCenterDistanceFromLeftForInsert { get { return (0.08); } }//For D page the distance from right is 0.054

        /// <summary>
        /// The control station Qslink gap.
        /// </summary>
        public static double ControlStationQSLinkGap { get { return -0.205; } }

        /// <summary>
        /// The control station Qslink End .
        /// </summary>
        public static double ControlStationQSLinkEnd { get { return -0.12; } }

        /// <summary>
        /// The first load connection point x
        /// </summary>
        public static double FirstLoadConnectionPointX { get { return (.6706); } } //.6706 is the x coordinate for first load block point.

        /// <summary>
        /// The shade power panel point euro2 x offset
        /// </summary>
        public static double ShadePowerPanelPointEuro2XOffset { get { return (0.5); } }

        /// <summary>
        /// The ESN first load connection point y
        /// </summary>
        public static double ESNFirstLoadConnectionPointY { get { return (1.89); } } // this is for non us

        /// <summary>
        /// The warning message insertion point for D size page.
        /// Note:'AutoCad' will draw left corner as 0,0.
        /// </summary>
        public static Point DPageWarningMessageInsertionPoint { get { return (new Point(33.15, 2.75)); } }

        /// <summary>
        /// The third party sensor insertion point for D size page.
        /// Note:'AutoCad' will draw left corner as 0,0.
        /// </summary>
        public static Point DPageThirdPartySensorInsertionPoint { get { return (new Point(30.75, 9.3)); } }

        /// <summary>
        /// The default vertical offset for control station
        /// </summary>
        public static double DefaultVerticalOffsetForControlStation { get { return -0.002; } }

        /// <summary>
        /// The XP large panel start point vertical factor
        /// </summary>
        public static double XPLargePanelStartPointVerticalFactor { get { return (PageSizeType != PageSizeType.D ? 22.5 : 1.83); } }

        /// <summary>
        /// The LP Mini panel start point vertical factor
        /// </summary>
        public static double LPMiniPanelStartPointVerticalFactor { get { return PageSizeType != PageSizeType.D ? 6 : 0.79; } }

        /// <summary>
        /// The LP Standard panel start point vertical factor
        /// </summary>
        public static double LPStandardPanelStartPointVerticalFactor { get { return PageSizeType != PageSizeType.D ? 20.5 : 1.7; } }

        /// <summary>
        /// The Generic GP panel start point vertical factor
        /// </summary>
        public static double GenericGPPanelStartPointVerticalFactor { get { return (11.8); } }

        /// <summary>
        /// The generic panel start point vertical factor
        /// </summary>
        public static double GenericPanelStartPointVerticalFactor { get { return 20.5; } }

        /// <summary>
        /// The generic panel horizontal factor.
        /// </summary>
        public static double GenericPanelHorizontalFactor { get { return 11.5; } }

        /// <summary>
        /// The GenericGP panel horizontal factor
        /// </summary>
        public static double GenericGPPanelHorizontalFactor { get { return 13; } }
        /// <summary>
        /// The GP mini panel horizontal factor.
        /// </summary>
        public static double GPMiniPanelHorizontalFactor { get { return 11; } }

        /// <summary>
        /// The GP standard panel horizontal factor.
        /// </summary>

        public static double GPStandardPanelHorizontalFactor { get { return 12; } }
        /// <summary>
        /// The GP large panel horizontal factor.
        /// </summary>
        public static double GPLargePanelHorizontalFactor { get { return 14; } }
        /// <summary>
        /// The GPX large panel horizontal factor.
        /// </summary>
        public static double GPXLargePanelHorizontalFactor { get { return 11; } }
        /// <summary>
        /// The XP horizontal factor.
        /// </summary>
        public static double XPPanelHorizontalFactor { get { return 12; } }
        /// <summary>
        /// The LP horizontal factor.
        /// </summary>
        public static double LPPanelHorizontalFactor { get { return 12; } }
        /// <summary>
        /// The XP&LP panel horizontal end point factor.
        /// </summary>
        public static double XPLPPanelHorizontalEndPointfactor { get { return 6.5; } }
        /// <summary>
        /// The Reference connection line offset for Panels
        /// </summary>
        public static double PanelHorizontalLineOffset { get { return 2; } }

        /// <summary>
        /// Vertical Offset For Power Pack Sensor
        /// </summary>
        public static double VerticalFactorForPowerPackSensor { get { return -1.55; } }

        /// <summary>
        /// Horizontal Offset For Power Pack Sensor
        /// </summary>
        public static double HorizontalFactorForPowerPackSensor { get { return 7.5; } }

        /// <summary>
        /// Reference point for QS link insertion point for generic panel(Center point)
        /// </summary>
        public static Point QSLinkInsertionPointForGenericPanel { get { return (new Point(.28005, .0828)); } }

        /// <summary>
        /// Reference point for QS link insertion point for Generic GP panel(Center point)
        /// </summary>
        public static Point QSLinkInsertionPointForGenericGPPanel { get { return (new Point(.568, .0828)); } }

        /// <summary>
        /// Reference point for QS link insertion point for LP panel(Center point)
        /// </summary>
        public static Point QSLinkInsertionPointForLPPanel { get { return (new Point(.28005, .0828)); } }

        /// <summary>
        /// Reference point for QS link insertion point for GP mini panel(Center point)
        /// </summary>
        public static Point QSLinkInsertionPointForGPMiniPanel { get { return (new Point(.2, .0828)); } }

        /// <summary>
        /// Reference point for QS link insertion point for GP standard panel(Center point)
        /// </summary>
        public static Point QSLinkInsertionPointForGPStandardPanel { get { return (new Point(.568, .0828)); } }

        /// <summary>
        /// Reference point for QS link insertion point for GP large panel(Center point)
        /// </summary>
        public static Point QSLinkInsertionPointForGPLargePanel { get { return (new Point(.35, .0835)); } }

        /// <summary>
        /// Reference point for QS link insertion point for GPX large panel(Center point)
        /// </summary>
        public static Point QSLinkInsertionPointForGPXLargePanel { get { return (new Point(.8, .0832)); } }

        /// <summary>
        /// Reference point for QS link insertion point for XP panel(Center point)
        /// </summary>
        public static Point QSLinkInsertionPointForXPanel { get { return (new Point(.28005, .0828)); } }
        
        /// <summary>
        /// LP Panel Insertion Point. Right Mexico 230V Islands uses larger width for Connection Line, Hence updatine X Offset
        /// </summary>
        public static Point LPPanelInsertionPoint { get { return (new Point(.725, .723)); } }

        /// <summary>
        /// Generic Panel Insertion Point. Right Mexico 230V Islands uses larger width for Connection Line, Hence updatine X Offset
        /// </summary>
        public static Point GenericPanelInsertionPoint { get { return (new Point(0.725, .723)); } }

        /// <summary>
        /// Generic GP Panel Insertion Point. Right Mexico 230V Islands uses larger width for Connection Line, Hence updatine X Offset
        /// </summary>
        public static Point GenericGPPanelInsertionPoint { get { return (new Point(.43, .723)); } }

        /// <summary>
        /// GP Mini Panel Insertion Point. Right Mexico 230V Islands uses larger width for Connection Line, Hence updatine X Offset
        /// </summary>
        public static Point GPMiniPanelInsertionPoint { get { return (new Point(.797, .723)); } }

        /// <summary>
        /// GP Standard Panel Insertion Point. Right Mexico 230V Islands uses larger width for Connection Line, Hence updatine X Offset
        /// </summary>
        public static Point GPStandardPanelInsertionPoint { get { return (new Point(.43, .723)); } }

        /// <summary>
        /// GP Large Panel Insertion Point. Right Mexico 230V Islands uses larger width for Connection Line, Hence updatine X Offset
        /// </summary>
        public static Point GPLargePanelInsertionPoint { get { return (new Point(.645, .723)); } }

        /// <summary>
        /// GPX Large Panel Insertion Point. Right Mexico 230V Islands uses larger width for Connection Line, Hence updatine X Offset
        /// </summary>
        public static Point GPXLargePanelInsertionPoint { get { return (new Point(.2, .723)); } }
        /// <summary>
        /// XP Panel Insertion Point. Right Mexico 230V Islands uses larger width for Connection Line, Hence updatine X Offset
        /// </summary>
        public static Point XPPanelInsertionPoint { get { return (new Point(.720, .723)); } }
        /// <summary>
        ///the RF offset in the dimmer and switches
        /// </summary>
        public static Point DimmersSwitchesRFReference { get { return (new Point(.25, .75)); } }

        /// <summary>
        /// The dimmer switch P51 reference vertical factor
        /// </summary>
        public static double DimmerSwitchP51RefVerticalFactor { get { return (0.05); } }

        /// <summary>
        /// Gets the QS slider connection start offset.
        /// </summary>
        /// <value>
        /// The QS slider connection start offset.
        /// </value>
        public static double QSSliderConnectionStartOffset { get { return (0.7); } }
        /// <summary>
        /// QP2 Empty Device End point Horizontal factor
        /// </summary>
        public static double QP2EndPointHorizontalFactor { get { return 8.5; } }

        /// <summary>
        /// QP2 Empty Device End point Vertical factor, the value is 1 because qp2 device is connected to link B.
        /// </summary>
        public static double QP2EndPointVerticalFactor { get { return 1; } }

        /// <summary>
        /// QP4 Empty Horizontalfactor
        /// </summary>
        public static double QP4HorizonatalFactor { get { return (0.39); } }

        /// <summary>
        /// QP4 Empty  Horizontal Offset
        /// </summary>
        public static double QP4HorizonatalOffset { get { return 0.07; } }

        /// <summary>
        /// QP2 Empty telneriaEli  Vertical Offset compared to Processor(QP-2) for current sizePage
        /// </summary>
        public static double TelneriaEliVerticalFactorForQP2 { get { return PageSizeType != PageSizeType.D ? 17 : 1.439; } }

        /// <summary>
        /// The vertical seperation between first and second reference line
        /// </summary>
        public static double VerticalSeperationOffsetForReferenceOfQP2 { get { return 0.22; } }
        /// <summary>
        /// The Power Booster vertical offset
        /// </summary>
        public static double PowerBoosterVerticalOffset { get { return 0.14; } }
        /// <summary>
        /// The Left most first column right side margin offset factor 
        /// </summary>
        public static double MarginOfFirstColumnOnPage { get { return 0.5; } }
        /// <summary>
        /// The companion vertical factor refer from section
        /// </summary>
        public static double CompanionVerticalFactorFronSection { get { return 1; } }
        /// <summary>
        /// The Companion From Page Offset
        /// </summary>
        public static double CompanionFromPageOffset { get { return 0.2; } }

        /// <summary>
        /// The companion to Page offset
        /// </summary>
        public static double CompanionToPageOffset { get { return 0.3; } }

        /// <summary>
        /// The Horizontal offset for loads that are connected to DeviceZone with interface like Contactclosureinterface
        /// </summary>
        public static double HorizontalOffsetForLoadWithInterface { get { return -(15); } }
        /// <summary>
        /// Reference block rectangle offest
        /// </summary>
        public static double ReferenceBlockOffest { get { return (0.195); } }

        /// <summary>
        /// The final offset to makeup to the processor link B placed as end point when going to next page.
        /// </summary>
        public static double ProcessorLinkFromPageReferenceOffset { get { return (0.3); } }

        /// <summary>
        /// The GP panel 2B HorizontalEndPointfactor
        /// </summary>
        public static double GPPanelHorizontalEndPointfactor { get { return 8; } }

        /// <summary>
        /// The Ganged Picos connection Line between two Picos - horizontal factor
        /// </summary>
        public static double GangedPicosHorizontalFactor { get { return (1.95 + 1.05); } }
        /// <summary>
        /// The CCI Sensors Connection Line Offset 
        /// </summary>
        public static double ContactClosureInterfaceHorizontalOffset { get { return 2; } } // horizontal line width for Contact closure interface for SensorBlock, 

        #region Architrave sensor move to Up Right Down
        /// <summary>
        /// The UpRight Down Horizontal Factor
        /// </summary>
        public static double UpRightDownHorizontalFactor { get { return 1.05; } }
        /// <summary>
        /// Horizontal factor for the Kiwi pedestal case in the up-right-down move group, 0.4. It is
        /// 0.08 larger than UpRightDownHorizontalFactorForKiwi (0.32) on the line below. The
        /// non-Kiwi pair grows by 0.10 from UpRightDownHorizontalFactor (1.05) to
        /// UpRightDownHorizontalFactorForPedestal (1.15), so the pedestal step is not the same for
        /// both device groups. All four factors are fixed literals that ignore PageSizeType, and
        /// they share one vertical factor, UpRightDownVerticalFactor (0.205).
        /// </summary>
        public static double UpRightDownHorizontalFactorKiwiForPedestal { get { return 0.4; } }
        /// <summary>
        /// Horizontal factor for the Kiwi case without a pedestal, 0.32. It is the smallest of the
        /// four horizontal factors in this group: Kiwi 0.32, Kiwi pedestal 0.4, standard 1.05,
        /// standard pedestal 1.15. For the same up-right-down path, a Kiwi device therefore moves
        /// less than a third as far sideways as the standard case (0.32 against 1.05). The vertical
        /// step is still the shared UpRightDownVerticalFactor of 0.205.
        /// </summary>
        public static double UpRightDownHorizontalFactorForKiwi { get { return 0.32; } }

        /// <summary>
        /// The UpRight Down vertical Factor
        /// </summary>
        public static double UpRightDownVerticalFactor { get { return 0.205; } }
        /// <summary>
        /// Pedestal counterpart of UpRightDownHorizontalFactor. It returns 1.15 against 1.05, so a
        /// pedestal device is moved 0.10 further sideways on the same path while sharing the
        /// vertical factor 0.205. Like the other members of this group, the value is fixed and does
        /// not depend on PageSizeType. Changing it does not affect the Kiwi pedestal factor, which
        /// is a separate literal.
        /// </summary>
        public static double UpRightDownHorizontalFactorForPedestal { get { return 1.15; } }
        #endregion

        /// <summary>
        /// The sensor input number line offset
        /// </summary>
        public static double SensorInputNumberLineOffset { get { return 0.5; } }

        /// <summary>
        /// The T-Tap Legends Default Block Horizontal Factor
        /// </summary>
        public static double DefaultTTapLegendHorizontalFactorFor { get { return 0.385; } }
        /// <summary>
        /// The T-Tap Legends Power Supply Block Horizontal Factor
        /// </summary>
        public static double TTapLegendHorizontalFactorForPowerSupply { get { return 0.1; } }

        /// <summary>
        /// Legend horizontal factor for the DIN power supply, 0.17. It sits 0.07 above
        /// TTapLegendHorizontalFactorForPowerSupply (0.1) and below
        /// DefaultTTapLegendHorizontalFactorFor (0.385), so each legend type has its own offset
        /// rather than sharing the default. The value is fixed and ignores PageSizeType. Because
        /// there is no shared base value, a change to the plain power-supply factor does not carry
        /// over to this one.
        /// </summary>
        public static double TTapLegendHorizontalFactorForDINPowerSupply { get { return 0.17; } }

        /// <summary>
        /// The T-Tap Legends Control Station Block Horizontal Factor
        /// </summary>
        public static double TTapLegendHorizontalFactorForControlStation { get { return (0.0575); } }

        /// <summary>
        /// The T-Tap Legends Palladiom Thermostat Horizontal Factor
        /// </summary>
        public static double TTapLegendHorizontalFactorForPalladiomThermostat { get { return (0.1865); } }

        /// <summary>
        /// The T-Tap Legends Control Station Block Horizontal Factor
        /// </summary>
        public static double TTapLegendHorizontalFactorForSeeTouchControlStation { get { return (0.1075); } }

        /// <summary>
        /// The T-Tap Legends Ir Eye Block Horizontal Factor
        /// </summary>
        public static double TTapLegendHorizontalFactorForIREye { get { return (0.12); } }

        /// <summary>
        /// The T-Tap Legends Ir Euro See Touch Horizontal Factor
        /// </summary>
        public static double TTapLegendHorizontalFactorForEuroSeeTouch { get { return 0.1375; } }

        /// <summary>
        /// The T-Tap Legends KeySwitch Block Horizontal Factor
        /// </summary>
        public static double TTapLegendHorizontalFactorForKeyswitch { get { return (0.115); } }

        /// <summary>
        /// The T-Tap Legends Architrave Block Horizontal Factor
        /// </summary>
        public static double TTapLegendHorizontalFactorForArchitrave { get { return 0.1; } }

        /// <summary>
        /// The T-Tap Legends Signature series Horizontal Factor
        /// </summary>
        public static double TTapLegendHorizontalFactorForSignature { get { return 0.05; } }

        /// <summary>
        /// The T-Tap Legends WCI Block Horizontal Factor
        /// </summary>
        public static double TTapLegendHorizontalFactorForWCI { get { return 0.085; } }

        /// <summary>
        /// The T-Tap Legends Slider Block Horizontal Factor
        /// </summary>
        public static double TTapLegendHorizontalFactorForSlider { get { return (0.130); } }

        /// <summary>
        /// The T-Tap Legends Five Scene Block Horizontal Factor
        /// </summary>
        public static double TTapLegendHorizontalFactorForSPS { get { return (0.2); } }

        /// <summary>
        /// The T-Tap Legends Eco System Network Interface Block Horizontal Factor
        /// </summary>
        public static double TTapLegendHorizontalFactorForESN { get { return 0.09; } }

        /// <summary>
        /// The T-Tap Legends LV/MV Power Supply Block Horizontal Factor
        /// </summary>
        public static double TTapLegendHorizontalFactorForQSPowerSupply { get { return (0.25); } }

        /// <summary>
        /// The margin for line to end for header TTap legend container. 
        /// </summary>
        public static double ContainerHeaderTextMargin { get { return 0.7; } }

        /// <summary>
        /// The programming jack link vertical offset
        /// </summary>
        public static double ProgrammingJackVerticalFactor { get { return (-0.059); } }
        /// <summary>
        /// The programming jack connection line vertical factor
        /// </summary>
        public static double ProgrammingJackConnectionLineVerticalFactor { get { return 0.45; } }
        /// <summary>
        /// The programming jack connection line starting factor
        /// </summary>
        public static double ProgrammingJackConnectionLineStartingFactor { get { return 0.4; } }

        /// <summary>
        /// The vive receptacle line vertical factor.
        /// </summary>
        public static double ViveReceptacleLineVerticalFactor { get { return 0.6; } }

        /// <summary>
        /// The vive receptacle line gang multiplier factor.
        /// </summary>
        public static double ViveReceptacleLineGangMultiplierFactor { get { return 0.1; } }

        /// <summary>
        /// The CCA link reference position
        /// </summary>
        public static double CCALinkReferencePosition { get { return 0.18; } }

        /// <summary>
        /// The CCA link reference position wireless transmitter
        /// </summary>
        public static double CCALinkReferencePositionWirelessTransmitter { get { return 0.24; } }

        /// <summary>
        /// The CCA link reference position y wireless transmitter
        /// </summary>
        public static double CCALinkReferencePositionYWirelessTransmitter { get { return 0.1; } }

        /// <summary>
        /// The CCA link reference position for RF relay module
        /// </summary>
        public static double CCALinkReferencePositionForRFRelayModule { get { return 0.21; } }

        /// <summary>
        /// The CCA link reference position for Pedestal Visor Control
        /// </summary>
        public static double CCALinkPedestalPicoReferencePosition1Gang { get { return 0.3; } }

        /// <summary>
        /// The CCA link Pedestal Pico Reference Position
        /// </summary>
        public static double CCALinkPedestalPicoReferencePosition { get { return 0.39; } }

        /// <summary>
        /// The CCA link reference position Y
        /// </summary>
        public static double CCALinkReferencePositionY { get { return 0.3; } }

        /// <summary>
        /// The Janus With Ethernet Link Wire Legend Reference Position
        /// </summary>
        public static Point JanusWithEthernet_LinkWireLegendReferencePosition { get { return new Point(0.32, 0.3); } }

        /// <summary>
        /// The Janus With Ethernet excluding Link Wire Legend Reference Position
        /// </summary>
        public static Point JanusWithEthernet_WithoutLinkWireLegendReferencePosition { get { return new Point(0.73, -0.09); } }

        /// <summary>
        /// The Janus Without Ethernet Link Wire Legend Reference Position
        /// </summary>
        public static Point JanusWithoutEthernet_LinkWireLegendReferencePosition { get { return new Point(0.5, 0.2); } }

        /// <summary>
        /// The CCA link sensor reference position
        /// </summary>
        public static Point CCALinkSensorReferencePosition { get { return new Point(0.35, -0.025); } }
        /// <summary>
        /// Reference position for the GRX form of the CCA link sensor. It returns the point (1.93,
        /// -0.3), against (0.35, -0.025) for CCALinkSensorReferencePosition, so the GRX item is
        /// moved 1.58 further in X and 0.275 further negative in Y. Point is a value type, so each
        /// call builds a new struct, and changing a returned copy never alters what later calls
        /// receive. The value is fixed for every page size.
        /// </summary>
        public static Point CCALinkGRXSensorReferencePosition { get { return new Point(1.93, -0.3); } }

        /// <summary>
        /// The CCA link sensor description reference position
        /// </summary>
        public static Point CCALinkSensorDescriptionReferencePosition { get { return new Point(0.75, -0.7); } }
        /// <summary>
        /// Description position for the GRX form of the CCA link sensor, (0.75, -0.92). It shares
        /// its X of 0.75 with CCALinkSensorDescriptionReferencePosition and differs only in Y,
        /// which is 0.22 lower than -0.7. The text keeps its horizontal alignment while moving down
        /// by that amount. As with the other Point getters here, every call returns a new value and
        /// the position does not depend on PageSizeType.
        /// </summary>
        public static Point CCALinkGRXSensorDescriptionReferencePosition { get { return new Point(0.75, -0.92); } }

        /// <summary>
        /// Height of RF Squiggly item in Pico RF Series
        /// </summary>
        public static double PicoRFSquigglyHeight { get { return 0.0814; } }
        /// <summary>
        /// The Wireless Shade Reference Position for Wireless Receiver and CCI
        /// </summary>
        public static Point WirelessShadeReferencePosition { get { return new Point(0.6, -0.05); } }

        /// <summary>
        /// The RF Reference Offset For Wireless Shade For Wireless Receiver and CCI
        /// </summary>
        public static Point RFReferenceForWirelessShade { get { return new Point(0.6, 0.3); } }
        /// <summary>
        /// The Base vertical Factor for phoeinx 1P2L2E processor link.
        /// </summary>
        public static double BaseVerticalFactorForPhoenix1P2L2EProcessorLink { get { return 0.0642; } }

        /// <summary>
        /// The voltage reference for dart accessory
        /// </summary>
        public static Point VoltageReferenceForDartAccessory { get { return new Point(-4.725, -0.6); } }
        /// <summary>
        /// The Voltage Reference For DartDevice
        /// </summary>
        public static Point VoltageReferenceForDartDevice { get { return new Point(-4.775, -1); } }

        /// <summary>
        /// The horizontal factor for dart accessory
        /// </summary>
        public static double HorizontalLoadFactorForDartAccessory { get { return 10.4; } }

        /// <summary>
        /// The spacing between companion and device
        /// </summary>
        public static double SpaceBetweenCompanionAndLoadForDartDevice { get { return 0.1; } }

        // named by the connection helpers and line creators; not in the first commit
        /// <summary>
        /// The wire index of a control station's first sensor input: an input at this index is not shifted
        /// </summary>
        public static int SensorIndexOne { get { return 1; } }

        /// <summary>
        /// String keys of the page and section references (keys equal to their names)
        /// </summary>
        public const string PAGE_FORMAT = "PAGE_FORMAT";
        public const string SECTION_PAGE_FORMAT = "SECTION_PAGE_FORMAT";
        public const string STATION_SECTION_PAGE_DETAILS = "STATION_SECTION_PAGE_DETAILS";
    }
}
