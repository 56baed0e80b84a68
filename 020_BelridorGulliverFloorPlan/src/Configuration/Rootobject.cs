/*
 * Root of the drawing settings read from JSON: each property holds one section, such as area,
 * shade, riser and PoE report, power, fixture, tracker and DXF export settings, and the
 * lower-camel property names are the keys matched in the file. Coverage ranges for infrared and
 * ultrasonic motion, QSM, Vive and Oblania hubs, and non-Oblania cable colours all reuse one
 * CoverageStyleConfiguration type, so they differ only by their data. No property is checked or
 * given a default, so a section missing from the file stays null.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.FloorPlan.Configuration
{
    public class Rootobject
    {
        public AreaConfiguration areaConfigration { get; set; }

        public CloudPolygonConfiguration cloudPolygonConfiguration { get; set; }

        public ConnectionLineConfiguration connectionLineConfiguration { get; set; }


        public ShadeConfiguration shadeConfiguration { get; set; }
        
        public RiserReportConfiguration riserReportConfiguration { get; set; }

        public DXFExportShadeConfiguration dxfExportShadeConfiguration { get; set; }

        public TrackerConfiguration trackerConfiguration { get; set; }
        public FixtureConfiguration fixtureConfiguration { get; set; }
        public PowerConfiguration powerConfiguration { get; set; }
        public DefaultConfiguration defaultConfiguration { get; set; }
        
        public DxfExportConfiguration dxfExportConfiguration { get; set; }

        public CoverageStyleConfiguration infraredMajorMotionConfiguration { get; set; }

        public CoverageStyleConfiguration infraredMinorMotionConfiguration { get; set; }

        public CoverageStyleConfiguration ultrasonicMajorMotionConfiguration { get; set; }

        public CoverageStyleConfiguration ultrasonicMinorMotionConfiguration { get; set; }

        public CoverageStyleConfiguration qsmRangeConfiguration { get; set; }

        /// <summary>
        /// Annotated nullable, like the circular Vive range below, so callers are told to expect
        /// this section to be absent.
        /// </summary>
        public CoverageStyleConfiguration? viveHubSquareRangeConfiguration { get; set; }

        public CoverageStyleConfiguration? viveHubCircularRangeConfiguration { get; set; }

        public CoverageStyleConfiguration oblaniaHubCircularRangeConfiguration { get; set; }

        public CoverageStyleConfiguration nonOblaniaCableColorConfiguration { get; set; }
        public RiserConnectionLineConfiguration riserConnectionLineConfiguration { get; set; }

        public PoEReportConfiguration poeReportConfiguration { get; set; }
    
    }

}
