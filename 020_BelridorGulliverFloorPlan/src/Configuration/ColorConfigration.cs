/*
 * Holds the fill, tracker rectangle fill, foreground and background colours for a shape. The
 * constructor takes three colours, and the internal setters make all four read-only outside this
 * assembly.
 */
using System.Windows.Media;

namespace Belridor.Gulliver.FloorPlan.Configuration
{
    public class ColorConfigration
    {
        public ColorConfigration(
            Color fillColor,
            Color trackerRectangleFillColor,
            Color foregroundColor)
        {
            // Each constructor argument replaces the matching field initializer, so the starting
            // values of these three fields never remain after construction.
            FillColor = fillColor;
            TrackerRectangleFillColor = trackerRectangleFillColor;
            ForegroundColor = foregroundColor;
            BackgroundColor = backgroundColor;
        }

        #region Properties
        private Color foregroundColor = Colors.Black;

        public Color ForegroundColor
        {
            get { return foregroundColor; }
            internal set { foregroundColor = value; }
        }

        private Color backgroundColor;

        public Color BackgroundColor
        {
            get { return backgroundColor; }
            internal set { backgroundColor = value; }
        }

        private Color fillColor = Colors.LightGray;

        public Color FillColor
        {
            get { return fillColor; }
            internal set { fillColor = value; }
        }

        private Color trackerRectangleFillColor = Color.FromRgb(255, 0, 0);

        //Applicable to all Symbols
        public Color TrackerRectangleFillColor
        {
            get
            {
                return trackerRectangleFillColor;
            }
            internal set
            {
                trackerRectangleFillColor = value;
            }
        }
        #endregion
    }
}
