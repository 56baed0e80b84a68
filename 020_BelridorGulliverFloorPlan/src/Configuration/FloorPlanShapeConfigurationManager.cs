/*
 * Supplies drawing styles for floor plan shapes, connection lines, shades, fixtures, coverage
 * areas, DXF export, and riser and PoE reports, all read from a JSON file in the application data
 * folder. The private constructor first makes sure that file exists, copying the embedded default
 * out of the assembly only when no file is there, so an existing file is kept. Each style property
 * then loads lazily: on first access it calls GetConfigurationNode, which parses the whole file
 * into a new Rootobject, and keeps one member in a private field. The fixture and shade-icon sizes
 * are constants in code and are never read from the file.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Media;
using DrawingColor = System.Drawing.Color;

namespace Belridor.Gulliver.FloorPlan.Configuration
{
    /// <summary>
    /// Has one cache slot per style, so the file is parsed once for each style that is asked for
    /// rather than once overall. Reading every property opens and deserializes the file once per
    /// property. Each slot is filled from its own parse, so styles first read at different times
    /// reflect the file as it was at each of those moments.
    /// </summary>
    public class FloorPlanShapeConfigurationManager : Singleton<FloorPlanShapeConfigurationManager>
    {   
        /// <summary>
        /// Serves as the file name in the application data directory and, with the namespace prefix
        /// added in CopyConfigFile, as the name of the embedded resource that seeds it. Changing it
        /// makes the code look for both a different file and a different resource.
        /// </summary>
        private const string configFileName = "FloorPlanShapeConfiguration.json";

        /// <summary>
        /// Cache slots for nodes that sit at the top level of the file. Each stays null until its
        /// property is first read. A slot whose node comes back null is never filled, so a node
        /// missing from the file makes its property parse the file again on every access.
        /// </summary>
        private TrackerConfiguration trackerShapeConfiguration;
        private AreaConfiguration areaShapeConfiguration;
        private CloudPolygonConfiguration cloudPolygonConfiguration;
        private DefaultConfiguration defaultShapeConfigurationValues;
        private PowerShapeConfiguration powerDrawnShapeConfiguration;
        private PowerShapeConfiguration canvasPowerSupplyShapeConfiguration;
        private DxfExportConfiguration dxfExportConfiguration;
        /// <summary>
        /// The coverage styles and the non-Oblania cable color are read straight from top-level
        /// members of the file, not from a nested group node like the line, shade and fixture
        /// styles below.
        /// </summary>
        private CoverageStyleConfiguration infraredMajorMotionConfiguration;
        private CoverageStyleConfiguration infraredMinorMotionConfiguration;
        private CoverageStyleConfiguration ultrasonicMajorMotionConfiguration;
        private CoverageStyleConfiguration ultrasonicMinorMotionConfiguration;
        private CoverageStyleConfiguration qsmRangeConfiguration;
        private CoverageStyleConfiguration viveHubSquareRangeConfiguration;
        private CoverageStyleConfiguration viveHubCircularRangeConfiguration;
        private CoverageStyleConfiguration oblaniaHubCircularRangeConfiguration;
        private CoverageStyleConfiguration nonOblaniaCableColorConfiguration;
        /// <summary>
        /// Kept only after Freeze has been called on it, so every caller of PoEReportConfiguration
        /// receives the object in the state Freeze leaves it.
        /// </summary>
        private PoEReportConfiguration poeReportConfiguration;

        /// <summary>
        /// Line styles for connections drawn on the floor plan, all taken from the
        /// connectionLineConfiguration node of the file.
        /// </summary>
        private LineConfig wirelessInputConnectionConfiguration;
        private LineConfig wiredInputConnectionConfiguration;
        private LineConfig wiredOutputConnectionConfiguration;
        private LineConfig oblaniaWiredOutputConnectionConfiguration;
        private LineConfig referenceTextConnectionConfiguration;
        private LineConfig poeConnectionConfiguration;
        private LineConfig qsLinkConnectionConfiguration;
        private LineConfig powerPanelLinkConnectionConfiguration;
        private LineConfig standAloneQSLinkConnectionConfiguration;
        private LineConfig rfLinkConnectionConfiguration;
        private LineConfig defaultShapeConfiguration;
        private LineConfig daylightConnectionConfiguration;
        private LineConfig myRoomPlusLinkConnectionConfiguration;
        private LineConfig thermostatLinkConnectionConfiguration;
        private LineConfig mouseHoverTTapShapeConnectionConfiguration;
        private LineConfig tTapShapeConnectionConfiguration;
        private LineConfig defaultTTapShapeConnectionConfiguration;
        /// <summary>
        /// A WPF Color is a struct and cannot be null, so it is wrapped in a nullable. Having no
        /// value marks it as not yet loaded, the same role null plays for the object slots.
        /// </summary>
        private Color? powerDirectionArrowColorConfiguration;

        /// <summary>
        /// Line styles for the riser report, taken from the riserConnectionLineConfiguration node.
        /// Some share member names with the floor plan node, but they are read from this separate
        /// node and can differ.
        /// </summary>
        private LineConfig riserQsLinkConnectionConfiguration;
        private LineConfig riserNetworkConnectionConfiguration;
        private LineConfig riserPowerPanelLinkConnectionConfiguration;
        private LineConfig riserMyRoomPlusLinkConnectionConfiguration;
        private LineConfig riserThermostatLinkConnectionConfiguration;


        /// <summary>
        /// Shade styles. The on-screen ones come from shadeConfiguration. The dxfExport ones come
        /// from dxfExportShadeConfiguration, which uses the same member names, so a shade can look
        /// different on screen and in DXF output.
        /// </summary>
        private ShadeShapeConfiguration couplerConfiguration;
        private ShadeShapeConfiguration shadeFabricPanelConfiguration;
        private ShadeShapeConfiguration shadeDriveConfiguration;
        private ShadeShapeConfiguration shadeValidationIndicatorConfiguration;
        private ShadeShapeConfiguration blackoutRollerShadeColorConfiguration;
        private ShadeShapeConfiguration sheerRollerShadeColorConfiguration;
        private ShadeShapeConfiguration defaultShadeColorConfiguration;
        private ShadeShapeConfiguration undefinedShadeRectangleConfiguration;
        private ShadeShapeConfiguration validShadeValidationColorConfiguration;
        private ShadeShapeConfiguration invalidShadeValidationColorConfiguration;
        private ShadeShapeConfiguration validShadeWithWarningValidationColorConfiguration;
        private ShadeShapeConfiguration validShadeWithNoticeValidationColorConfiguration;
        private ShadeShapeConfiguration shadeValidationUnknownValidationColorConfiguration;
        private ShadeSnappingConfiguration shadeSnappingConfiguration;
        private ShadeDrapeConfiguration shadeDrapeConfiguration;
        private ShadeShapeConfiguration dxfExportCouplerConfiguration;
        private ShadeShapeConfiguration dxfExportShadeFabricPanelConfiguration;
        private ShadeShapeConfiguration dxfExportShadeDriveConfiguration;
        private ShadeShapeConfiguration dxfExportBlackoutRollerShadeColorConfiguration;
        private ShadeShapeConfiguration dxfExportSheerRollerShadeColorConfiguration;
        private ShadeShapeConfiguration dxfExportDefaultShadeColorConfiguration;

        /// <summary>
        /// Fixture styles, all read from the fixtureConfiguration node.
        /// </summary>
        private FixtureShapeConfiguration zoneRectangleConfiguration;
        private FixtureShapeConfiguration daylightRowConfiguration;
        private FixtureShapeConfiguration fixtureRectangleConfiguration;
        private FixtureShapeConfiguration fixtureRectangleAssignedOnLoopConfiguration;
        private FixtureShapeConfiguration undefinedFixtureRectangleConfiguration;
        private FixtureShapeConfiguration fixtureQuantityConfiguration;
        private FixtureShapeConfiguration fixtureQuantityAssignedOnLoopConfiguration;
        private FixtureShapeConfiguration ballastNumberOnFixtureConfiguration;
        private FixtureShapeConfiguration loopNameOnFixtureConfiguration;
        private FixtureShapeConfiguration meshLoopNameOnFixtureConfiguration;
        private FixtureShapeConfiguration ballastNumberOnInterfaceConfiguration;
        private FixtureShapeConfiguration loopNameOnInterfaceConfiguration;
        private FixtureShapeConfiguration loopNameOnDeviceConfiguration;
        private FixtureShapeConfiguration backgroundColorInZoneModeConfiguration;

        /// <summary>
        /// Riser report layout styles, held through the IRiserViewConfiguration interface and all
        /// read from the riserReportConfiguration node.
        /// </summary>
        private IRiserViewConfiguration riserGridConfiguration;
        private IRiserViewConfiguration riserCellConfiguration;
        private IRiserViewConfiguration riserGroupPanelConfiguration;
        private IRiserViewConfiguration riserLinkConfiguration;
        private IRiserViewConfiguration riserAreaConfiguration;
        private IRiserViewConfiguration riserLinkConnectableContainerConfigurationGroupByNone;
        private IRiserViewConfiguration riserDevicePanelConfiguration;
        private IRiserViewConfiguration riserLinkConnectablePanelConfiguration;
        private IRiserViewConfiguration riserTypicalLinkDevicePanelConfiguration;
        private IRiserViewConfiguration riserDevicePanelConfigurationByNone;
        private IRiserViewConfiguration riserLinkConnectablePanelConfigurationByNone;
        private IRiserViewConfiguration riserDeviceConfiguration;
        private IRiserViewConfiguration riserProcessorPanelConfiguration;
        private IRiserViewConfiguration riserNetwrokPanelConfiguration;
        private IRiserViewConfiguration riserProcessorConfiguration;
        private IRiserViewConfiguration riserDeviceGroupConfiguration;
        private IRiserViewConfiguration riserTypicalLinkProcessorPanelConfiguration;
        private IRiserViewConfiguration riserRoomTypesContainerConfiguration;
        /// <summary>
        /// Uses the System.Drawing color type through the DrawingColor alias, not the WPF Color
        /// used for the power direction arrow. It is nullable for the same not-yet-loaded marking.
        /// </summary>
        private DrawingColor? riserModelNumberTextColor;
        /// <summary>
        /// General default values from the top-level defaultConfiguration node. This is distinct
        /// from DefaultShapeConfiguration, which is a line style from the connection line node.
        /// </summary>
        public DefaultConfiguration DefaultShapeConfigurationValues
        {
            get
            {
                // The lazy-load check shared by every style property: only an empty slot leads to
                // a file read. Once a slot is filled, its value is kept for the life of the
                // instance, and nothing here reloads it.
                if (defaultShapeConfigurationValues == null)
                {
                    // GetConfigurationNode returns a freshly built Rootobject on each call. Only
                    // this one member is kept, and the rest of the parsed object is discarded.
                    defaultShapeConfigurationValues = GetConfigurationNode().defaultConfiguration;
                }
                return defaultShapeConfigurationValues;
            }
        }

        /// <summary>
        /// The amount of about the fixture hexagon points get displaced on the plate.
        /// </summary>
        public Double FixtureHexagonDisplacement => 5.0;

        /// <summary>
        /// The width of the interface line draw in the fixture plate
        /// </summary>
        public Double FixtureInterfaceLineWidth => 5.0;

        /// <summary>
        /// height of the interface line drawn in the fixture plate
        /// </summary>
        public Double FixtureInterfaceLineHeight => 1.0;

        /// <summary>
        /// The difference between two inteface lines drawn on fixture plate
        /// </summary>
        public Double FixtureInterfacesDifference => 2.0;


        /// <summary>
        /// Style for loop names shown on devices. Like the other fixture styles, it is read from
        /// fixtureConfiguration on first access and then returned from the cache.
        /// </summary>
        public FixtureShapeConfiguration LoopNameOnDeviceConfiguration
        {
            get
            {
                if (loopNameOnDeviceConfiguration == null)
                {
                    loopNameOnDeviceConfiguration = GetConfigurationNode().fixtureConfiguration.LoopNameOnDeviceConfiguration;
                }
                return loopNameOnDeviceConfiguration;
            }
        }

        /// <summary>
        /// Style for zone rectangles. Every caller receives the same cached object, so a change one
        /// caller makes to it is seen by all later callers.
        /// </summary>
        public FixtureShapeConfiguration ZoneRectangleConfiguration
        {
            get
            {
                if (zoneRectangleConfiguration == null)
                {
                    // The file is opened and parsed here only on the first call. Later calls
                    // return the field without touching the disk.
                    zoneRectangleConfiguration = GetConfigurationNode().fixtureConfiguration.ZoneRectangleConfiguration;
                }
                return zoneRectangleConfiguration;
            }
        }

        /// <summary>
        /// Style for daylight rows, a separate member of fixtureConfiguration with its own cache
        /// slot.
        /// </summary>
        public FixtureShapeConfiguration DaylightRowConfiguration
        {
            get
            {
                if (daylightRowConfiguration == null)
                {
                    daylightRowConfiguration = GetConfigurationNode().fixtureConfiguration.DaylightRowConfiguration;
                }
                return daylightRowConfiguration;
            }
        }

        /// <summary>
        /// Plain fixture rectangle style. Its counterpart,
        /// FixtureRectangleAssignedOnLoopConfiguration, is a separate member of the file, so a
        /// fixture on a loop and one off a loop can be drawn differently.
        /// </summary>
        public FixtureShapeConfiguration FixtureRectangleConfiguration
        {
            get
            {
                if (fixtureRectangleConfiguration == null)
                {
                    fixtureRectangleConfiguration = GetConfigurationNode().fixtureConfiguration.FixtureRectangleConfiguration;
                }
                return fixtureRectangleConfiguration;
            }
        }

        /// <summary>
        /// Rectangle style for fixtures that are assigned on a loop. It is read independently of
        /// FixtureRectangleConfiguration, and nothing here derives one from the other.
        /// </summary>
        public FixtureShapeConfiguration FixtureRectangleAssignedOnLoopConfiguration
        {
            get
            {
                if (fixtureRectangleAssignedOnLoopConfiguration == null)
                {
                    fixtureRectangleAssignedOnLoopConfiguration = GetConfigurationNode().fixtureConfiguration.FixtureRectangleAssignedOnLoopConfiguration;
                }
                return fixtureRectangleAssignedOnLoopConfiguration;
            }
        }

        /// <summary>
        /// Rectangle style for fixtures that are undefined, kept as its own member of
        /// fixtureConfiguration rather than taken from the plain rectangle style.
        /// </summary>
        public FixtureShapeConfiguration UndefinedFixtureRectangleConfiguration
        {
            get
            {
                if (undefinedFixtureRectangleConfiguration == null)
                {
                    undefinedFixtureRectangleConfiguration = GetConfigurationNode().fixtureConfiguration.UndefinedFixtureRectangleConfiguration;
                }
                return undefinedFixtureRectangleConfiguration;
            }
        }

        /// <summary>
        /// Style for the fixture quantity text. It pairs with
        /// FixtureQuantityAssignedOnLoopConfiguration in the same way the rectangle styles pair.
        /// </summary>
        public FixtureShapeConfiguration FixtureQuantityConfiguration
        {
            get
            {
                if (fixtureQuantityConfiguration == null)
                {
                    fixtureQuantityConfiguration = GetConfigurationNode().fixtureConfiguration.FixtureQuantityConfiguration;
                }
                return fixtureQuantityConfiguration;
            }
        }

        /// <summary>
        /// Quantity text style for fixtures on a loop. It loads on its own first access, separately
        /// from FixtureQuantityConfiguration.
        /// </summary>
        public FixtureShapeConfiguration FixtureQuantityAssignedOnLoopConfiguration
        {
            get
            {
                if (fixtureQuantityAssignedOnLoopConfiguration == null)
                {
                    fixtureQuantityAssignedOnLoopConfiguration = GetConfigurationNode().fixtureConfiguration.FixtureQuantityAssignedOnLoopConfiguration;
                }
                return fixtureQuantityAssignedOnLoopConfiguration;
            }
        }

        /// <summary>
        /// Style for ballast numbers drawn on a fixture. BallastNumberOnInterfaceConfiguration
        /// holds the matching style used on interfaces.
        /// </summary>
        public FixtureShapeConfiguration BallastNumberOnFixtureConfiguration
        {
            get
            {
                if (ballastNumberOnFixtureConfiguration == null)
                {
                    ballastNumberOnFixtureConfiguration = GetConfigurationNode().fixtureConfiguration.BallastNumberOnFixtureConfiguration;
                }
                return ballastNumberOnFixtureConfiguration;
            }
        }

        /// <summary>
        /// Style for loop names drawn on a fixture. Mesh loop names use their own member,
        /// MeshLoopNameOnFixtureConfiguration.
        /// </summary>
        public FixtureShapeConfiguration LoopNameOnFixtureConfiguration
        {
            get
            {
                if (loopNameOnFixtureConfiguration == null)
                {
                    loopNameOnFixtureConfiguration = GetConfigurationNode().fixtureConfiguration.LoopNameOnFixtureConfiguration;
                }
                return loopNameOnFixtureConfiguration;
            }
        }

        /// <summary>
        /// Style for mesh loop names on a fixture, read from fixtureConfiguration independently of
        /// the plain loop name style.
        /// </summary>
        public FixtureShapeConfiguration MeshLoopNameOnFixtureConfiguration
        {
            get
            {
                if (meshLoopNameOnFixtureConfiguration == null)
                {
                    meshLoopNameOnFixtureConfiguration = GetConfigurationNode().fixtureConfiguration.MeshLoopNameOnFixtureConfiguration;
                }
                return meshLoopNameOnFixtureConfiguration;
            }
        }

        /// <summary>
        /// Ballast number style used on interfaces, a different member from the one used on
        /// fixtures.
        /// </summary>
        public FixtureShapeConfiguration BallastNumberOnInterfaceConfiguration
        {
            get
            {
                if (ballastNumberOnInterfaceConfiguration == null)
                {
                    ballastNumberOnInterfaceConfiguration = GetConfigurationNode().fixtureConfiguration.BallastNumberOnInterfaceConfiguration;
                }
                return ballastNumberOnInterfaceConfiguration;
            }
        }

        /// <summary>
        /// Loop name style used on interfaces. Alongside the fixture and device variants, there are
        /// three separately configured loop name styles.
        /// </summary>
        public FixtureShapeConfiguration LoopNameOnInterfaceConfiguration
        {
            get
            {
                if (loopNameOnInterfaceConfiguration == null)
                {
                    loopNameOnInterfaceConfiguration = GetConfigurationNode().fixtureConfiguration.LoopNameOnInterfaceConfiguration;
                }
                return loopNameOnInterfaceConfiguration;
            }
        }

        /// <summary>
        /// Background color style used in zone mode, read from fixtureConfiguration despite not
        /// being tied to a single fixture.
        /// </summary>
        public FixtureShapeConfiguration BackgroundColorInZoneModeConfiguration
        {
            get
            {
                if (backgroundColorInZoneModeConfiguration == null)
                {
                    // As with every cached style, a null member in the file leaves the slot empty,
                    // so the next access parses the file again.
                    backgroundColorInZoneModeConfiguration = GetConfigurationNode().fixtureConfiguration.BackgroundColorInZoneModeConfiguration;
                }
                return backgroundColorInZoneModeConfiguration;
            }
        }

        /// <summary>
        /// One of five shade validation color styles: valid, invalid, valid with warning, valid
        /// with notice, and unknown. Each is a separate member of shadeConfiguration, and choosing
        /// among them is left to callers.
        /// </summary>
        public ShadeShapeConfiguration ValidShadeValidationColorConfiguration
        {
            get
            {
                if (validShadeValidationColorConfiguration == null)
                {
                    validShadeValidationColorConfiguration = GetConfigurationNode().shadeConfiguration.ValidShadeValidationColorConfiguration;
                }
                return validShadeValidationColorConfiguration;
            }
        }

        /// <summary>
        /// Shade validation color for the invalid state, loaded and cached independently of the
        /// other four validation colors.
        /// </summary>
        public ShadeShapeConfiguration InvalidShadeValidationColorConfiguration
        {
            get
            {
                if (invalidShadeValidationColorConfiguration == null)
                {
                    invalidShadeValidationColorConfiguration = GetConfigurationNode().shadeConfiguration.InvalidShadeValidationColorConfiguration;
                }
                return invalidShadeValidationColorConfiguration;
            }
        }

        /// <summary>
        /// Shade validation color for a valid shade that carries a warning.
        /// </summary>
        public ShadeShapeConfiguration ValidShadeWithWarningValidationColorConfiguration
        {
            get
            {
                if (validShadeWithWarningValidationColorConfiguration == null)
                {
                    validShadeWithWarningValidationColorConfiguration = GetConfigurationNode().shadeConfiguration.ValidShadeWithWarningValidationColorConfiguration;
                }
                return validShadeWithWarningValidationColorConfiguration;
            }
        }

        /// <summary>
        /// Shade validation color for a valid shade that carries a notice.
        /// </summary>
        public ShadeShapeConfiguration ValidShadeWithNoticeValidationColorConfiguration
        {
            get
            {
                if (validShadeWithNoticeValidationColorConfiguration == null)
                {
                    validShadeWithNoticeValidationColorConfiguration = GetConfigurationNode().shadeConfiguration.ValidShadeWithNoticeValidationColorConfiguration;
                }
                return validShadeWithNoticeValidationColorConfiguration;
            }
        }

        /// <summary>
        /// Snapping settings for shades. They are a ShadeSnappingConfiguration rather than a
        /// ShadeShapeConfiguration, but are still read from the shadeConfiguration node.
        /// </summary>
        public ShadeSnappingConfiguration ShadeSnappingConfiguration
        {
            get
            {
                if (shadeSnappingConfiguration == null)
                {
                    shadeSnappingConfiguration = GetConfigurationNode().shadeConfiguration.ShadeSnappingConfiguration;
                }
                return shadeSnappingConfiguration;
            }
        }

        /// <summary>
        /// Drape settings for shades, with their own ShadeDrapeConfiguration type, also from the
        /// shadeConfiguration node.
        /// </summary>
        public ShadeDrapeConfiguration ShadeDrapeConfiguration
        {
            get
            {
                if (shadeDrapeConfiguration == null)
                {
                    shadeDrapeConfiguration = GetConfigurationNode().shadeConfiguration.ShadeDrapeConfiguration;
                }
                return shadeDrapeConfiguration;
            }
        }

        /// <summary>
        /// Validation color for a shade whose validation state is unknown, the fifth of the
        /// validation colors.
        /// </summary>
        public ShadeShapeConfiguration ShadeValidationUnknownValidationColorConfiguration
        {
            get
            {
                if (shadeValidationUnknownValidationColorConfiguration == null)
                {
                    shadeValidationUnknownValidationColorConfiguration = GetConfigurationNode().shadeConfiguration.ShadeValidationUnknownValidationColorConfiguration;
                }
                return shadeValidationUnknownValidationColorConfiguration;
            }
        }

        /// <summary>
        /// On-screen coupler style. DXFExportCouplerConfiguration reads the member of the same name
        /// from the DXF export node instead.
        /// </summary>
        public ShadeShapeConfiguration CouplerConfiguration
        {
            get
            {
                if (couplerConfiguration == null)
                {
                    couplerConfiguration = GetConfigurationNode().shadeConfiguration.CouplerConfiguration;
                }
                return couplerConfiguration;
            }
        }

        /// <summary>
        /// On-screen style for the shade fabric panel, taken from shadeConfiguration.
        /// </summary>
        public ShadeShapeConfiguration ShadeFabricPanelConfiguration
        {
            get
            {
                if (shadeFabricPanelConfiguration == null)
                {
                    shadeFabricPanelConfiguration = GetConfigurationNode().shadeConfiguration.ShadeFabricPanelConfiguration;
                }
                return shadeFabricPanelConfiguration;
            }
        }

        /// <summary>
        /// On-screen style for the shade drive, taken from shadeConfiguration.
        /// </summary>
        public ShadeShapeConfiguration ShadeDriveConfiguration
        {
            get
            {
                if (shadeDriveConfiguration == null)
                {
                    shadeDriveConfiguration = GetConfigurationNode().shadeConfiguration.ShadeDriveConfiguration;
                }
                return shadeDriveConfiguration;
            }
        }

        /// <summary>
        /// Style for the validation indicator drawn on a shade. It has no DXF export counterpart in
        /// this class.
        /// </summary>
        public ShadeShapeConfiguration ShadeValidationIndicatorConfiguration
        {
            get
            {
                if (shadeValidationIndicatorConfiguration == null)
                {
                    shadeValidationIndicatorConfiguration = GetConfigurationNode().shadeConfiguration.ShadeValidationIndicatorConfiguration;
                }
                return shadeValidationIndicatorConfiguration;
            }
        }

        /// <summary>
        /// On-screen color style for blackout roller shades.
        /// </summary>
        public ShadeShapeConfiguration BlackoutRollerShadeColorConfiguration
        {
            get
            {
                if (blackoutRollerShadeColorConfiguration == null)
                {
                    blackoutRollerShadeColorConfiguration = GetConfigurationNode().shadeConfiguration.BlackoutRollerShadeColorConfiguration;
                }
                return blackoutRollerShadeColorConfiguration;
            }
        }

        /// <summary>
        /// On-screen color style for sheer roller shades.
        /// </summary>
        public ShadeShapeConfiguration SheerRollerShadeColorConfiguration
        {
            get
            {
                if (sheerRollerShadeColorConfiguration == null)
                {
                    sheerRollerShadeColorConfiguration = GetConfigurationNode().shadeConfiguration.SheerRollerShadeColorConfiguration;
                }
                return sheerRollerShadeColorConfiguration;
            }
        }

        /// <summary>
        /// On-screen color style for shades that are neither blackout nor sheer, according to the
        /// shade color members the file provides.
        /// </summary>
        public ShadeShapeConfiguration DefaultShadeColorConfiguration
        {
            get
            {
                if (defaultShadeColorConfiguration == null)
                {
                    defaultShadeColorConfiguration = GetConfigurationNode().shadeConfiguration.DefaultShadeColorConfiguration;
                }
                return defaultShadeColorConfiguration;
            }
        }

        /// <summary>
        /// Coupler style for DXF export. It reads CouplerConfiguration from
        /// dxfExportShadeConfiguration, the same member name as the on-screen style but a different
        /// node.
        /// </summary>
        public ShadeShapeConfiguration DXFExportCouplerConfiguration
        {
            get
            {
                if (dxfExportCouplerConfiguration == null)
                {
                    // Goes through dxfExportShadeConfiguration, not dxfExportConfiguration. The
                    // latter is a separate top-level node exposed by DxfExportConfiguration.
                    dxfExportCouplerConfiguration = GetConfigurationNode().dxfExportShadeConfiguration.CouplerConfiguration;
                }
                return dxfExportCouplerConfiguration;
            }
        }

        /// <summary>
        /// DXF export style for the shade fabric panel.
        /// </summary>
        public ShadeShapeConfiguration DXFExportShadeFabricPanelConfiguration
        {
            get
            {
                if (dxfExportShadeFabricPanelConfiguration == null)
                {
                    dxfExportShadeFabricPanelConfiguration = GetConfigurationNode().dxfExportShadeConfiguration.ShadeFabricPanelConfiguration;
                }
                return dxfExportShadeFabricPanelConfiguration;
            }
        }

        /// <summary>
        /// DXF export style for the shade drive.
        /// </summary>
        public ShadeShapeConfiguration DXFExportShadeDriveConfiguration
        {
            get
            {
                if (dxfExportShadeDriveConfiguration == null)
                {
                    dxfExportShadeDriveConfiguration = GetConfigurationNode().dxfExportShadeConfiguration.ShadeDriveConfiguration;
                }
                return dxfExportShadeDriveConfiguration;
            }
        }

        /// <summary>
        /// DXF export color style for blackout roller shades.
        /// </summary>
        public ShadeShapeConfiguration DXFExportBlackoutRollerShadeColorConfiguration
        {
            get
            {
                if (dxfExportBlackoutRollerShadeColorConfiguration == null)
                {
                    dxfExportBlackoutRollerShadeColorConfiguration = GetConfigurationNode().dxfExportShadeConfiguration.BlackoutRollerShadeColorConfiguration;
                }
                return dxfExportBlackoutRollerShadeColorConfiguration;
            }
        }

        /// <summary>
        /// DXF export color style for sheer roller shades.
        /// </summary>
        public ShadeShapeConfiguration DXFExportSheerRollerShadeColorConfiguration
        {
            get
            {
                if (dxfExportSheerRollerShadeColorConfiguration == null)
                {
                    dxfExportSheerRollerShadeColorConfiguration = GetConfigurationNode().dxfExportShadeConfiguration.SheerRollerShadeColorConfiguration;
                }
                return dxfExportSheerRollerShadeColorConfiguration;
            }
        }

        /// <summary>
        /// DXF export color style for the default shade. This is the last of the six DXF shade
        /// styles that mirror on-screen members.
        /// </summary>
        public ShadeShapeConfiguration DXFExportDefaultShadeColorConfiguration
        {
            get
            {
                if (dxfExportDefaultShadeColorConfiguration == null)
                {
                    dxfExportDefaultShadeColorConfiguration = GetConfigurationNode().dxfExportShadeConfiguration.DefaultShadeColorConfiguration;
                }
                return dxfExportDefaultShadeColorConfiguration;
            }
        }

        /// <summary>
        /// Computes the size of the shape for an undefined shade: the head-rail icon plus the
        /// undefined-shade style's padding on each side. Width is left plus right padding plus 4.
        /// Height is top plus bottom padding plus 2 plus 0.5. With a padding of 1 on every side,
        /// this gives 6 by 4.5. Reading UndefinedShadeRectangleConfiguration here loads that style
        /// from the file on the first call.
        /// </summary>
        internal System.Windows.Size GetUndefinedShadeSize()
        {
            // Height adds both the rail height and the rail gap between the top and bottom
            // padding. For example, padding of 3 top and 1 bottom gives 3 + 1 + 2 + 0.5 = 6.5.
            double height = (UndefinedShadeRectangleConfiguration.Padding.Top +
                             UndefinedShadeRectangleConfiguration.Padding.Bottom +
                             ShadeIconHeadRailHeight +
                   ShadeIconHeadRailGap);
            // Width adds only the rail width to the horizontal padding. The gap is counted in the
            // height alone.
            return new System.Windows.Size(UndefinedShadeRectangleConfiguration.Padding.Right +
                               UndefinedShadeRectangleConfiguration.Padding.Left +
                               ShadeIconHeadRailWidth,
                height);
        }

        /// <summary>
        /// Fixed in code, not read from the file. GetUndefinedShadeSize uses it for the width, so
        /// changing it changes the undefined-shade size.
        /// </summary>
        public Double ShadeIconHeadRailWidth
        {
            get { return 4; }
        }

        /// <summary>
        /// Fixed in code. GetUndefinedShadeSize adds it to the height only.
        /// </summary>
        public Double ShadeIconHeadRailGap
        {
            get { return 0.5; }
        }

        /// <summary>
        /// Fixed in code. GetUndefinedShadeSize adds it to the height together with the gap.
        /// </summary>
        public Double ShadeIconHeadRailHeight
        {
            get { return 2; }
        }

        /// <summary>
        /// Style for undefined shade rectangles. Its padding sets the margins that
        /// GetUndefinedShadeSize adds around the head-rail icon.
        /// </summary>
        public ShadeShapeConfiguration UndefinedShadeRectangleConfiguration
        {
            get
            {
                if (undefinedShadeRectangleConfiguration == null)
                {
                    undefinedShadeRectangleConfiguration = GetConfigurationNode().shadeConfiguration.UndefinedShadeRectangleConfiguration;
                }
                return undefinedShadeRectangleConfiguration;
            }
        }

        /// <summary>
        /// Tracker style from the top-level trackerConfiguration node.
        /// </summary>
        public TrackerConfiguration TrackerShapeConfiguration
        {
            get
            {
                if (trackerShapeConfiguration == null)
                {
                    trackerShapeConfiguration = GetConfigurationNode().trackerConfiguration;
                }
                return trackerShapeConfiguration;
            }
        }

        /// <summary>
        /// Line style for a T-tap shape under the mouse. It is one of three T-tap line styles, each
        /// loaded separately from connectionLineConfiguration.
        /// </summary>
        public LineConfig MouseHoverTTapShapeConnectionConfiguration
        {
            get
            {
                if (mouseHoverTTapShapeConnectionConfiguration == null)
                {
                    mouseHoverTTapShapeConnectionConfiguration = GetConfigurationNode().connectionLineConfiguration.MouseHoverTTapShapeConnectionConfiguration;
                }
                return mouseHoverTTapShapeConnectionConfiguration;
            }
        }

        /// <summary>
        /// Default line style for a T-tap shape, separate from the plain and mouse-hover T-tap
        /// styles.
        /// </summary>
        public LineConfig DefaultTTapShapeConnectionConfiguration
        {
            get
            {
                if (defaultTTapShapeConnectionConfiguration == null)
                {
                    defaultTTapShapeConnectionConfiguration = GetConfigurationNode().connectionLineConfiguration.DefaultTTapShapeConnectionConfiguration;
                }
                return defaultTTapShapeConnectionConfiguration;
            }
        }

        /// <summary>
        /// Line style for a T-tap shape, the third of the T-tap members read from the connection
        /// line node.
        /// </summary>
        public LineConfig TTapShapeConnectionConfiguration
        {
            get
            {
                if (tTapShapeConnectionConfiguration == null)
                {
                    tTapShapeConnectionConfiguration = GetConfigurationNode().connectionLineConfiguration.TTapShapeConnectionConfiguration;
                }
                return tTapShapeConnectionConfiguration;
            }
        }

        /// <summary>
        /// Returns a WPF Color for the power direction arrow. Because the slot is a nullable
        /// struct, once any value is stored the file is never read again for it.
        /// </summary>
        public Color PowerDirectionArrowColorConfiguration
        {
            get
            {
                // HasValue stands in for the null check used by the object properties.
                if (!powerDirectionArrowColorConfiguration.HasValue)
                {
                    powerDirectionArrowColorConfiguration = GetConfigurationNode().connectionLineConfiguration.PowerDirectionArrowColorConfiguration;
                }
                // Reached only after the slot has been assigned, so Value reads what was stored
                // from the file.
                return powerDirectionArrowColorConfiguration.Value;
            }
        }

        /// <summary>
        /// Reads the top-level member areaConfigration. The property keeps the same spelling,
        /// AreaShapeConfigration, so callers and the file use those names as they stand.
        /// </summary>
        public AreaConfiguration AreaShapeConfigration
        {
            get
            {
                if (areaShapeConfiguration == null)
                {
                    areaShapeConfiguration = GetConfigurationNode().areaConfigration;
                }
                return areaShapeConfiguration;
            }
        }

        /// <summary>
        /// Cloud polygon style from the top-level cloudPolygonConfiguration node.
        /// </summary>
        public CloudPolygonConfiguration CloudPolygonConfiguration
        {
            get
            {
                if (cloudPolygonConfiguration == null)
                {
                    cloudPolygonConfiguration = GetConfigurationNode().cloudPolygonConfiguration;
                }
                return cloudPolygonConfiguration;
            }
        }

        /// <summary>
        /// General DXF export settings from the top-level dxfExportConfiguration node, kept apart
        /// from the DXF shade styles.
        /// </summary>
        public DxfExportConfiguration DxfExportConfiguration
        {
            get
            {
                if (dxfExportConfiguration == null)
                {
                    dxfExportConfiguration = GetConfigurationNode().dxfExportConfiguration;
                }
                return dxfExportConfiguration;
            }
        }

        /// <summary>
        /// Coverage style for major motion detected by infrared, read directly from the root of the
        /// file.
        /// </summary>
        public CoverageStyleConfiguration InfraredMajorMotionConfiguration
        {
            get
            {
                if(infraredMajorMotionConfiguration == null)
                {
                    infraredMajorMotionConfiguration = GetConfigurationNode().infraredMajorMotionConfiguration;
                }
                return infraredMajorMotionConfiguration;
            }
        }

        /// <summary>
        /// Coverage style for minor motion detected by infrared.
        /// </summary>
        public CoverageStyleConfiguration InfraredMinorMotionConfiguration
        {
            get
            {
                if (infraredMinorMotionConfiguration == null)
                {
                    infraredMinorMotionConfiguration = GetConfigurationNode().infraredMinorMotionConfiguration;
                }
                return infraredMinorMotionConfiguration;
            }
        }

        /// <summary>
        /// Coverage style for major motion detected by ultrasonic sensing.
        /// </summary>
        public CoverageStyleConfiguration UltrasonicMajorMotionConfiguration
        {
            get
            {
                if (ultrasonicMajorMotionConfiguration == null)
                {
                    ultrasonicMajorMotionConfiguration = GetConfigurationNode().ultrasonicMajorMotionConfiguration;
                }
                return ultrasonicMajorMotionConfiguration;
            }
        }

        /// <summary>
        /// Coverage style for minor motion detected by ultrasonic sensing. With the three styles
        /// above, each combination of sensing type and motion size has its own member.
        /// </summary>
        public CoverageStyleConfiguration UltrasonicMinorMotionConfiguration
        {
            get
            {
                if (ultrasonicMinorMotionConfiguration == null)
                {
                    ultrasonicMinorMotionConfiguration = GetConfigurationNode().ultrasonicMinorMotionConfiguration;
                }
                return ultrasonicMinorMotionConfiguration;
            }
        }

        /// <summary>
        /// Coverage style for the QSM range, a top-level member of the file.
        /// </summary>
        public CoverageStyleConfiguration QSMRangeConfiguration
        {
            get
            {
                if (qsmRangeConfiguration == null)
                {
                    qsmRangeConfiguration = GetConfigurationNode().qsmRangeConfiguration;
                }
                return qsmRangeConfiguration;
            }
        }

        /// <summary>
        /// Square range style for Vive hubs. ViveHubCircularRangeConfiguration holds the circular
        /// variant as a separate member.
        /// </summary>
        public CoverageStyleConfiguration ViveHubSquareRangeConfiguration
        {
            get
            {
                if (viveHubSquareRangeConfiguration == null)
                {
                    viveHubSquareRangeConfiguration = GetConfigurationNode().viveHubSquareRangeConfiguration;
                }
                return viveHubSquareRangeConfiguration;
            }
        }

        /// <summary>
        /// Circular range style for Vive hubs.
        /// </summary>
        public CoverageStyleConfiguration ViveHubCircularRangeConfiguration
        {
            get
            {
                if (viveHubCircularRangeConfiguration == null)
                {
                    viveHubCircularRangeConfiguration = GetConfigurationNode().viveHubCircularRangeConfiguration;
                }
                return viveHubCircularRangeConfiguration;
            }
        }

        /// <summary>
        /// Circular range style for Oblania hubs. It has no square variant in this class.
        /// </summary>
        public CoverageStyleConfiguration OblaniaHubCircularRangeConfiguration
        {
            get
            {
                if (oblaniaHubCircularRangeConfiguration == null)
                {
                    oblaniaHubCircularRangeConfiguration = GetConfigurationNode().oblaniaHubCircularRangeConfiguration;
                }
                return oblaniaHubCircularRangeConfiguration;
            }
        }

        /// <summary>
        /// Default line style from connectionLineConfiguration. It is a LineConfig and unrelated to
        /// DefaultShapeConfigurationValues despite the similar name.
        /// </summary>
        public LineConfig DefaultShapeConfiguration
        {
            get
            {
                if (defaultShapeConfiguration == null)
                {
                    defaultShapeConfiguration = GetConfigurationNode().connectionLineConfiguration.DefaultShapeConfiguration;
                }
                return defaultShapeConfiguration;
            }
        }

        /// <summary>
        /// Line style for stand-alone QS links, a separate member from the one
        /// QsLinkConnectionConfiguration reads.
        /// </summary>
        public LineConfig StandAloneQSLinkConnectionConfiguration
        {
            get
            {
                if (standAloneQSLinkConnectionConfiguration == null)
                {
                    standAloneQSLinkConnectionConfiguration = GetConfigurationNode().connectionLineConfiguration.StandAloneQSLinkConnectionConfiguration;
                }
                return standAloneQSLinkConnectionConfiguration;
            }
        }

        /// <summary>
        /// Line style for wireless input connections.
        /// </summary>
        public LineConfig WirelessInputConnectionConfiguration
        {
            get
            {
                if (wirelessInputConnectionConfiguration == null)
                {
                    wirelessInputConnectionConfiguration = GetConfigurationNode().connectionLineConfiguration.WirelessInputConnectionConfiguration;
                }
                return wirelessInputConnectionConfiguration;
            }
        }

        /// <summary>
        /// Line style for wired input connections.
        /// </summary>
        public LineConfig WiredInputConnectionConfiguration
        {
            get
            {
                if (wiredInputConnectionConfiguration == null)
                {
                    wiredInputConnectionConfiguration = GetConfigurationNode().connectionLineConfiguration.WiredInputConnectionConfiguration;
                }
                return wiredInputConnectionConfiguration;
            }
        }

        /// <summary>
        /// Line style for wired output connections. Oblania wired outputs use
        /// OblaniaWiredOutputConnectionConfiguration instead.
        /// </summary>
        public LineConfig WiredOutputConnectionConfiguration
        {
            get
            {
                if (wiredOutputConnectionConfiguration == null)
                {
                    wiredOutputConnectionConfiguration = GetConfigurationNode().connectionLineConfiguration.WiredOutputConnectionConfiguration;
                }
                return wiredOutputConnectionConfiguration;
            }
        }

        /// <summary>
        /// Line style for Oblania wired output connections.
        /// </summary>
        public LineConfig OblaniaWiredOutputConnectionConfiguration
        {
            get
            {
                if (oblaniaWiredOutputConnectionConfiguration == null)
                {
                    oblaniaWiredOutputConnectionConfiguration = GetConfigurationNode().connectionLineConfiguration.OblaniaWiredOutputConnectionConfiguration;
                }
                return oblaniaWiredOutputConnectionConfiguration;
            }
        }

        /// <summary>
        /// Line style connecting reference text.
        /// </summary>
        public LineConfig ReferenceTextConnectionConfiguration
        {
            get
            {
                if (referenceTextConnectionConfiguration == null)
                {
                    // The property name differs from the member it reads. The file node exposes
                    // this style as RefreenceTextConnectionConfiguration.
                    referenceTextConnectionConfiguration = GetConfigurationNode().connectionLineConfiguration.RefreenceTextConnectionConfiguration;
                }
                return referenceTextConnectionConfiguration;
            }
        }

        /// <summary>
        /// Line style for PoE connections.
        /// </summary>
        public LineConfig PoEConnectionConfiguration
        {
            get
            {
                if (poeConnectionConfiguration == null)
                {
                    // Reads the node member spelled PoEConnnectionConfiguration.
                    poeConnectionConfiguration = GetConfigurationNode().connectionLineConfiguration.PoEConnnectionConfiguration;
                }
                return poeConnectionConfiguration;
            }
        }

        /// <summary>
        /// Floor plan QS link line style. The riser report has its own in
        /// RiserQsLinkConnectionConfiguration.
        /// </summary>
        public LineConfig QsLinkConnectionConfiguration
        {
            get
            {
                if (qsLinkConnectionConfiguration == null)
                {
                    // Reads QSLinkConnnectionConfiguration from the connection line node. The
                    // riser property reads a member with this same name from the riser node.
                    qsLinkConnectionConfiguration = GetConfigurationNode().connectionLineConfiguration.QSLinkConnnectionConfiguration;
                }
                return qsLinkConnectionConfiguration;
            }
        }

        /// <summary>
        /// Floor plan line style for power panel links.
        /// </summary>
        public LineConfig PowerPanelLinkConnectionConfiguration
        {
            get
            {
                if (powerPanelLinkConnectionConfiguration == null)
                {
                    powerPanelLinkConnectionConfiguration = GetConfigurationNode().connectionLineConfiguration.PowerPanelLinkConnectionConfiguration;
                }
                return powerPanelLinkConnectionConfiguration;
            }
        }

        /// <summary>
        /// Line style for RF links, read from the member RFLinkConnectionConfiguration.
        /// </summary>
        public LineConfig RfLinkConnectionConfiguration
        {
            get
            {
                if (rfLinkConnectionConfiguration == null)
                {
                    rfLinkConnectionConfiguration = GetConfigurationNode().connectionLineConfiguration.RFLinkConnectionConfiguration;
                }
                return rfLinkConnectionConfiguration;
            }
        }

        /// <summary>
        /// Line style for daylight connections.
        /// </summary>
        public LineConfig DaylightConnectionConfiguration
        {
            get
            {
                if (daylightConnectionConfiguration == null)
                {
                    daylightConnectionConfiguration = GetConfigurationNode().connectionLineConfiguration.DaylightConnectionConfiguration;
                }
                return daylightConnectionConfiguration;
            }
        }

        /// <summary>
        /// Floor plan line style for myRoom plus links. The riser version is configured separately.
        /// </summary>
        public LineConfig MyRoomPlusLinkConnectionConfiguration
        {
            get
            {
                if (myRoomPlusLinkConnectionConfiguration == null)
                {
                    myRoomPlusLinkConnectionConfiguration = GetConfigurationNode().connectionLineConfiguration.MyRoomPlusLinkConnectionConfiguration;
                }
                return myRoomPlusLinkConnectionConfiguration;
            }
        }

        /// <summary>
        /// Floor plan line style for thermostat links.
        /// </summary>
        public LineConfig ThermostatLinkConnectionConfiguration
        {
            get
            {
                if (thermostatLinkConnectionConfiguration == null)
                {
                    thermostatLinkConnectionConfiguration = GetConfigurationNode().connectionLineConfiguration.ThermostatLinkConnectionConfiguration;
                }
                return thermostatLinkConnectionConfiguration;
            }
        }

        /// <summary>
        /// Despite holding a cable color, this is typed as CoverageStyleConfiguration and sits at
        /// the top level of the file next to the coverage styles.
        /// </summary>
        public CoverageStyleConfiguration NonOblaniaCableColorConfiguration
        {
            get
            {
                if (nonOblaniaCableColorConfiguration == null)
                {
                    nonOblaniaCableColorConfiguration = GetConfigurationNode().nonOblaniaCableColorConfiguration;
                }
                return nonOblaniaCableColorConfiguration;
            }
        }

        /// <summary>
        /// Network connection line style for the riser report. It has no floor plan counterpart in
        /// this class.
        /// </summary>
        public LineConfig RiserNetworkConnectionConfiguration
        {
            get
            {
                if (riserNetworkConnectionConfiguration == null)
                {
                    riserNetworkConnectionConfiguration = GetConfigurationNode().riserConnectionLineConfiguration.RiserNetworkConnectionConfiguration;
                }
                return riserNetworkConnectionConfiguration;
            }
        }

        /// <summary>
        /// QS link line style for the riser report, read from riserConnectionLineConfiguration.
        /// </summary>
        public LineConfig RiserQsLinkConnectionConfiguration
        {
            get
            {
                if (riserQsLinkConnectionConfiguration == null)
                {
                    riserQsLinkConnectionConfiguration = GetConfigurationNode().riserConnectionLineConfiguration.QSLinkConnnectionConfiguration;
                }
                return riserQsLinkConnectionConfiguration;
            }
        }

        /// <summary>
        /// Power panel link line style for the riser report.
        /// </summary>
        public LineConfig RiserPowerPanelLinkConnectionConfiguration
        {
            get
            {
                if (riserPowerPanelLinkConnectionConfiguration == null)
                {
                    riserPowerPanelLinkConnectionConfiguration = GetConfigurationNode().riserConnectionLineConfiguration.PowerPanelLinkConnectionConfiguration;
                }
                return riserPowerPanelLinkConnectionConfiguration;
            }
        }

        /// <summary>
        /// myRoom plus link line style for the riser report.
        /// </summary>
        public LineConfig RiserMyRoomPlusLinkConnectionConfiguration
        {
            get
            {
                if (riserMyRoomPlusLinkConnectionConfiguration == null)
                {
                    riserMyRoomPlusLinkConnectionConfiguration = GetConfigurationNode().riserConnectionLineConfiguration.MyRoomPlusLinkConnectionConfiguration;
                }
                return riserMyRoomPlusLinkConnectionConfiguration;
            }
        }

        /// <summary>
        /// Thermostat link line style for the riser report. It is the last of the five riser line
        /// styles.
        /// </summary>
        public LineConfig RiserThermostatLinkConnectionConfiguration
        {
            get
            {
                if (riserThermostatLinkConnectionConfiguration == null)
                {
                    riserThermostatLinkConnectionConfiguration = GetConfigurationNode().riserConnectionLineConfiguration.ThermostatLinkConnectionConfiguration;
                }
                return riserThermostatLinkConnectionConfiguration;
            }
        }

        /// <summary>
        /// Style for power shapes that are drawn, from the powerConfiguration node.
        /// </summary>
        public PowerShapeConfiguration PowerDrawnShapeConfiguration
        {
            get
            {
                if (powerDrawnShapeConfiguration == null)
                {
                    powerDrawnShapeConfiguration = GetConfigurationNode().powerConfiguration.PowerDrawnShapeConfiguration;
                }
                return powerDrawnShapeConfiguration;
            }
        }

        /// <summary>
        /// Style for power supplies placed on the canvas, a second member of powerConfiguration
        /// with the same PowerShapeConfiguration type.
        /// </summary>
        public PowerShapeConfiguration CanvasPowerSupplyShapeConfiguration
        {
            get
            {
                if (canvasPowerSupplyShapeConfiguration == null)
                {
                    canvasPowerSupplyShapeConfiguration = GetConfigurationNode().powerConfiguration.CanvasPowerSupplyShapeConfiguration;
                }
                return canvasPowerSupplyShapeConfiguration;
            }
        }
        /// <summary>
        /// Grid layout style for the riser report.
        /// </summary>
        public IRiserViewConfiguration RiserGridConfiguration
        {
            get
            {
                if (riserGridConfiguration == null)
                {
                    // Every riser view style comes from riserReportConfiguration and is returned
                    // through the IRiserViewConfiguration interface, whatever concrete type the
                    // file deserializes into.
                    riserGridConfiguration = GetConfigurationNode().riserReportConfiguration.GridConfiguration;
                }
                return riserGridConfiguration;
            }
        }
        /// <summary>
        /// Cell style for the riser report.
        /// </summary>
        public IRiserViewConfiguration RiserCellConfiguration
        {
            get
            {
                if (riserCellConfiguration == null)
                {
                    riserCellConfiguration = GetConfigurationNode().riserReportConfiguration.CellConfiguration;
                }
                return riserCellConfiguration;
            }
        }
        /// <summary>
        /// Group panel style for the riser report.
        /// </summary>
        public IRiserViewConfiguration RiserGroupPanelConfiguration
        {
            get
            {
                if (riserGroupPanelConfiguration == null)
                {
                    riserGroupPanelConfiguration = GetConfigurationNode().riserReportConfiguration.GroupPanelConfiguration;
                }
                return riserGroupPanelConfiguration;
            }
        }

        /// <summary>
        /// Link style for the riser report.
        /// </summary>
        public IRiserViewConfiguration RiserLinkConfiguration
        {
            get
            {
                if (riserLinkConfiguration == null)
                {
                    riserLinkConfiguration = GetConfigurationNode().riserReportConfiguration.LinkConfiguration;
                }
                return riserLinkConfiguration;
            }
        }

        /// <summary>
        /// Area style for the riser report.
        /// </summary>
        public IRiserViewConfiguration RiserAreaConfiguration
        {
            get
            {
                if (riserAreaConfiguration == null)
                {
                    riserAreaConfiguration = GetConfigurationNode().riserReportConfiguration.AreaConfiguration;
                }
                return riserAreaConfiguration;
            }
        }

        /// <summary>
        /// Style for the container of link-connectable items when the report is grouped by none.
        /// </summary>
        public IRiserViewConfiguration RiserLinkConnectableContainerConfigurationGroupByNone
        {
            get
            {
                if (riserLinkConnectableContainerConfigurationGroupByNone == null)
                {
                    riserLinkConnectableContainerConfigurationGroupByNone = GetConfigurationNode().riserReportConfiguration.LinkConnectableContainerConfigurationGroupByNone;
                }
                return riserLinkConnectableContainerConfigurationGroupByNone;
            }
        }
        /// <summary>
        /// Device panel style. RiserDevicePanelConfigurationByNone holds the separate style for the
        /// grouped-by-none layout.
        /// </summary>
        public IRiserViewConfiguration RiserDevicePanelConfiguration
        {
            get
            {
                if (riserDevicePanelConfiguration == null)
                {
                    riserDevicePanelConfiguration = GetConfigurationNode().riserReportConfiguration.DevicePanelConfiguration;
                }
                return riserDevicePanelConfiguration;
            }
        }

        /// <summary>
        /// Link-connectable panel style. It has a grouped-by-none variant read from its own member.
        /// </summary>
        public IRiserViewConfiguration RiserLinkConnectablePanelConfiguration
        {
            get
            {
                if (riserLinkConnectablePanelConfiguration == null)
                {
                    riserLinkConnectablePanelConfiguration = GetConfigurationNode().riserReportConfiguration.LinkConnectablePanelConfiguration;
                }
                return riserLinkConnectablePanelConfiguration;
            }
        }

        /// <summary>
        /// Device panel style for a typical link.
        /// </summary>
        public IRiserViewConfiguration RiserTypicalLinkDevicePanelConfiguration
        {
            get
            {
                if (riserTypicalLinkDevicePanelConfiguration == null)
                {
                    riserTypicalLinkDevicePanelConfiguration = GetConfigurationNode().riserReportConfiguration.TypicalLinkDevicePanelConfiguration;
                }
                return riserTypicalLinkDevicePanelConfiguration;
            }
        }

        /// <summary>
        /// Device panel style used when grouping by none.
        /// </summary>
        public IRiserViewConfiguration RiserDevicePanelConfigurationByNone
        {
            get
            {
                if (riserDevicePanelConfigurationByNone == null)
                {
                    riserDevicePanelConfigurationByNone = GetConfigurationNode().riserReportConfiguration.DevicePanelConfigurationByNone;
                }
                return riserDevicePanelConfigurationByNone;
            }
        }

        /// <summary>
        /// Link-connectable panel style used when grouping by none.
        /// </summary>
        public IRiserViewConfiguration RiserLinkConnectablePanelConfigurationByNone
        {
            get
            {
                if (riserLinkConnectablePanelConfigurationByNone == null)
                {
                    riserLinkConnectablePanelConfigurationByNone = GetConfigurationNode().riserReportConfiguration.LinkConnectablePanelConfigurationByNone;
                }
                return riserLinkConnectablePanelConfigurationByNone;
            }
        }

        /// <summary>
        /// Style for a single device in the riser report.
        /// </summary>
        public IRiserViewConfiguration RiserDeviceConfiguration
        {
            get
            {
                if (riserDeviceConfiguration == null)
                {
                    riserDeviceConfiguration = GetConfigurationNode().riserReportConfiguration.DeviceConfiguration;
                }
                return riserDeviceConfiguration;
            }
        }

        /// <summary>
        /// Network panel style for the riser report. The property name is spelled
        /// RiserNetwrokPanelConfiguration.
        /// </summary>
        public IRiserViewConfiguration RiserNetwrokPanelConfiguration
        {
            get
            {
                if (riserNetwrokPanelConfiguration == null)
                {
                    // Reads the member named NetworkPanelConfiguration, so the file and property
                    // spellings differ.
                    riserNetwrokPanelConfiguration = GetConfigurationNode().riserReportConfiguration.NetworkPanelConfiguration;
                }
                return riserNetwrokPanelConfiguration;
            }
        }

        /// <summary>
        /// Processor panel style for the riser report.
        /// </summary>
        public IRiserViewConfiguration RiserProcessorPanelConfiguration
        {
            get
            {
                if (riserProcessorPanelConfiguration == null)
                {
                    riserProcessorPanelConfiguration = GetConfigurationNode().riserReportConfiguration.ProcessorPanelConfiguration;
                }
                return riserProcessorPanelConfiguration;
            }
        }

        /// <summary>
        /// Style for a single processor in the riser report.
        /// </summary>
        public IRiserViewConfiguration RiserProcessorConfiguration
        {
            get
            {
                if (riserProcessorConfiguration == null)
                {
                    riserProcessorConfiguration = GetConfigurationNode().riserReportConfiguration.ProcessorConfiguration;
                }
                return riserProcessorConfiguration;
            }
        }

        /// <summary>
        /// Device group style for the riser report.
        /// </summary>
        public IRiserViewConfiguration RiserDeviceGroupConfiguration
        {
            get
            {
                if (riserDeviceGroupConfiguration == null)
                {
                    riserDeviceGroupConfiguration = GetConfigurationNode().riserReportConfiguration.DeviceGroupConfiguration;
                }
                return riserDeviceGroupConfiguration;
            }
        }

        /// <summary>
        /// Processor panel style for a typical link.
        /// </summary>
        public IRiserViewConfiguration RiserTypicalLinkProcessorPanelConfiguration
        {
            get
            {
                if (riserTypicalLinkProcessorPanelConfiguration == null)
                {
                    riserTypicalLinkProcessorPanelConfiguration = GetConfigurationNode().riserReportConfiguration.TypicalLinkProcessorPanelConfiguration;
                }
                return riserTypicalLinkProcessorPanelConfiguration;
            }
        }

        /// <summary>
        /// Style for the container of room types in the riser report, the last of the riser view
        /// styles.
        /// </summary>
        public IRiserViewConfiguration RiserRoomTypesContainerConfiguration
        {
            get
            {
                if (riserRoomTypesContainerConfiguration == null)
                {
                    riserRoomTypesContainerConfiguration = GetConfigurationNode().riserReportConfiguration.RoomTypesContainerConfiguration;
                }
                return riserRoomTypesContainerConfiguration;
            }
        }


        /// <summary>
        /// Text color for model numbers in the riser report, returned as a System.Drawing color.
        /// Like the arrow color, it is cached as a nullable struct and read from the file once.
        /// </summary>
        public DrawingColor RiserModelNumberTextColor
        {
            get
            {
                if (!riserModelNumberTextColor.HasValue)
                {
                    riserModelNumberTextColor = GetConfigurationNode().riserReportConfiguration.RiserModelNumberTextColor;
                }
                return riserModelNumberTextColor.Value;
            }
        }

        /// <summary>
        /// PoE report settings from the top-level poeReportConfiguration node. Unlike every other
        /// style, the object is frozen before it is cached.
        /// </summary>
        public PoEReportConfiguration PoEReportConfiguration
        {
            get
            {
                if (poeReportConfiguration == null)
                {
                    // A null member here is dereferenced by the Freeze call on the next line.
                    poeReportConfiguration = GetConfigurationNode().poeReportConfiguration;
                    // Freeze runs before the slot is returned, and the null check above stops it
                    // running again on later calls.
                    poeReportConfiguration.Freeze();
                }
                return poeReportConfiguration;
            }
        }

        /// <summary>
        /// Private, so no outside code can create an instance with new. The instance comes through
        /// the Singleton base type.
        /// </summary>
        private FloorPlanShapeConfigurationManager()
        {
            // Runs before any style property can be read, so GetConfigurationNode can open the
            // file with FileMode.Open.
            CopyConfigFile();
        }
        /// <summary>
        /// Seeds the application data directory with the default settings file shipped inside the
        /// assembly. It writes only when no file exists, so a user-edited file is never overwritten
        /// and the shipped defaults reach existing users only if their file is removed.
        /// </summary>
        private void CopyConfigFile()
        {
            // Builds the same path GetConfigurationNode opens, from GulliverCoreConfiguration's
            // AppDataDirectory and the shared file name. That directory must already exist for the
            // FileStream below to be created.
            var file = new FileInfo(Path.Combine(GulliverCoreConfiguration.Instance.AppDataDirectory,
                                                  configFileName));
            // The only condition for copying. An existing file of any content, even an empty one,
            // is left in place.
            if (!file.Exists)
            {
                // The default file is embedded in this assembly, so the resource must be looked up
                // here rather than in a calling assembly.
                var assembly = Assembly.GetExecutingAssembly();
                // Embedded resources are named by namespace plus file name. The file must be
                // embedded under exactly this name, because GetManifestResourceStream returns null
                // when no resource matches.
                var resourceName = "Belridor.Gulliver.FloorPlan.Configuration." + configFileName;
                // The resource stream is disposed when the copy finishes.
                using (var stream = assembly.GetManifestResourceStream(resourceName))
                {
                    // FileMode.Create creates the file, or truncates it if it appeared since the
                    // check above.
                    using (var fileStream = new FileStream(file.FullName, FileMode.Create))
                    {
                        // Copies exactly stream.Length bytes one at a time. For a resource of
                        // 4,000 bytes, that is 4,000 ReadByte and WriteByte pairs, so the loop
                        // never reaches the end-of-stream value.
                        for (var i = 0; i < stream.Length; i++)
                        {
                            // ReadByte returns an int. The cast keeps its low byte, which is the
                            // byte read, since the loop stays within the stream's length.
                            fileStream.WriteByte((byte)stream.ReadByte());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads and deserializes the whole settings file on every call and returns a new
        /// Rootobject each time. All the lazy properties call this, then keep only the one member
        /// they need.
        /// </summary>
        private Rootobject GetConfigurationNode()
        {
            // FileMode.Open requires the file CopyConfigFile put in place. FileShare.ReadWrite
            // lets the read succeed while another process holds the file open for reading or
            // writing. Errors opening the file happen outside the try block below and reach the
            // caller.
            using (FileStream fs = new FileStream
                                    (new FileInfo(Path.Combine(GulliverCoreConfiguration.Instance.AppDataDirectory,
                                                  configFileName)).FullName,FileMode.Open,
                                                  FileAccess.Read, FileShare.ReadWrite))
            {
                // On .NET Core and later, Encoding.Default is UTF-8. This StreamReader constructor
                // also honors a byte order mark at the start of the file.
                using (StreamReader reader = new StreamReader(fs, Encoding.Default))
                {
                    // Covers only reading the text and deserializing it. Any exception in that
                    // part, such as malformed JSON, yields an empty root object instead of an
                    // error.
                    try
                    {
                        // PreserveReferencesHandling.All makes Json.NET resolve $id and $ref
                        // metadata, so several members in the file can share one object.
                        // DefaultValueHandling.Populate fills members absent from the JSON with
                        // the values of their DefaultValue attributes.
                        return JsonConvert.DeserializeObject<Rootobject>(reader.ReadToEnd(), new JsonSerializerSettings
                        {
                            PreserveReferencesHandling = PreserveReferencesHandling.All,
                            DefaultValueHandling = DefaultValueHandling.Populate
                        });
                    }
                    catch (Exception)
                    {
                        // The empty Rootobject holds only what its constructor sets. A style read
                        // from it is cached only if non-null, so that style's next access tries
                        // the file again.
                        return new Rootobject();
                    }
                }
            }
        }
    }
}
