/*
 * Holds riser line styles per link type and defines ShapeDimension, the dash and line length
 * measurements used by the line configurations.
 */
namespace Belridor.Gulliver.FloorPlan.Configuration
{
    public class RiserConnectionLineConfiguration
    {
        public ShapeDimension ShapeDimension { get; set; }

        /// <summary>
        /// Used for all the elements in sketch
        /// </summary>
        public LineConfig DefaultShapeConfiguration { get; set; }

        public LineConfig RiserNetworkConnectionConfiguration { get; set; }

        public LineConfig QSLinkConnnectionConfiguration { get; set; }

        public LineConfig PowerPanelLinkConnectionConfiguration { get; set; }

        public LineConfig MyRoomPlusLinkConnectionConfiguration { get; set; }

        public LineConfig ThermostatLinkConnectionConfiguration { get; set; }
    }

    public class ShapeDimension
    {

        public double DashWidth { get; set; }


        private double dashOffset;

        /// <summary>
        ///  Gets or Sets the dash offset.
        /// </summary>
        public double DashOffset
        {
            get
            {
                // A zero offset is derived lazily as 1.25 times DashWidth and cached: with
                // DashWidth 8, the first read stores 10. Later DashWidth changes leave the cached
                // offset alone. While DashWidth is 0, the offset stays 0 and is recomputed on each
                // read.
                if (dashOffset == 0)
                {
                    dashOffset = DashWidth + (0.25 * DashWidth);
                }

                return dashOffset;
            }
            set
            {
                dashOffset = value;
            }
        }

        public double SelectionDashWidth { get; set; }


        public int HorizontalLineLength { get; set; }

        public int VerticalLineLength { get; set; }
    }
}
