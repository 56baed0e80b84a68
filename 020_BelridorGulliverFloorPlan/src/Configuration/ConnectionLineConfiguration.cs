/*
 * Collects the line styles for every kind of connection drawn on the plan, one LineConfig per link
 * type, plus a shared dimension and the power direction arrow colour. Each LineConfig bundles a
 * dash dimension, a border and a font. All properties are plain settable references that stay null
 * until assigned.
 */
using System.Windows.Media;

namespace Belridor.Gulliver.FloorPlan.Configuration
{
    public class LineConfig
    {
        /// <summary>
        /// This dimension belongs to one line style and is separate from the ShapeDimension on
        /// ConnectionLineConfiguration itself.
        /// </summary>
        public ShapeDimension ShapeDimension { get; set; }

        public BorderConfigration Border { get; set; }

        public FontConfiguration Font { get; set; }

    }

    public class ConnectionLineConfiguration
    {
        public ShapeDimension ShapeDimension { get; set; }

        /// <summary>
        /// Used for all the elements in sketch
        /// </summary>
        public LineConfig DefaultShapeConfiguration { get; set; }

        public LineConfig WirelessInputConnectionConfiguration { get; set; }

        public LineConfig WiredInputConnectionConfiguration { get; set; }

        public LineConfig WiredOutputConnectionConfiguration { get; set; }

        public LineConfig OblaniaWiredOutputConnectionConfiguration { get; set; }

        public LineConfig PoEConnnectionConfiguration { get; set; }

        public LineConfig QSLinkConnnectionConfiguration { get; set; }

        public LineConfig PowerPanelLinkConnectionConfiguration { get; set; }

        public LineConfig StandAloneQSLinkConnectionConfiguration { get; set; }

        public LineConfig RFLinkConnectionConfiguration { get; set; }

        public LineConfig RefreenceTextConnectionConfiguration { get; set;}

        public LineConfig DaylightConnectionConfiguration { get; set; }
        public LineConfig MouseHoverTTapShapeConnectionConfiguration { get; set; }

        public LineConfig DefaultTTapShapeConnectionConfiguration { get; set; }
        public LineConfig TTapShapeConnectionConfiguration { get; set; }
        public LineConfig MyRoomPlusLinkConnectionConfiguration { get; set; }

        public LineConfig ThermostatLinkConnectionConfiguration { get; set; }


        /// <summary>
        /// A further general-purpose LineConfig alongside DefaultShapeConfiguration; nothing here
        /// links the two.
        /// </summary>
        public LineConfig LineConfig { get; set; }

        /// <summary>
        /// A WPF colour struct, so unlike the LineConfig properties it is never null.
        /// </summary>
        public Color PowerDirectionArrowColorConfiguration { get; set; }
    }
}
