/*
 * Settings for drawing the PoE report: fonts and margins for panels, power-drawing processors and
 * floors, the connection and floor separator lines, the device label margin, the page footer font
 * and the cross-page connection margins. Freeze locks the connection line brush, so it can no
 * longer be changed and can be shared across threads.
 */
using System.Windows;
using Belridor.Gulliver.FloorPlan.Drawing;

namespace Belridor.Gulliver.FloorPlan.Configuration
{
    public class PoEReportConfiguration
    {
        public PanelConfiguration PanelConfiguration { get; set; }
        public PowerDrawingProcConfiguration PowerDrawingProcConfiguration { get; set; }
        public FloorConfiguration FloorConfiguration { get; set; }
        public LineConfiguration ConnectionLineConfiguration { get; set; }
        public Thickness DeviceLabelMargin { get; set; }
        public FontConfiguration PageFooterFontConfiguration { get; set; }
        public CrossPageConnectionConfiguration CrossPageConnectionConfiguration { get; set; }

        /// <summary>
        /// Does nothing when the connection line section is missing.
        /// </summary>
        public void Freeze()
        {
            if (this.ConnectionLineConfiguration != null)
            {
                this.ConnectionLineConfiguration.Freeze();
            }
        }
    }

    public class PanelConfiguration
    {
        public FontConfiguration FontConfiguration { get; set; }

        public double Margin { get; set; }

        public double ConnectionMargin { get; set; }
    }

    public class PowerDrawingProcConfiguration
    {
        public FontConfiguration FontConfiguration { get; set; }

        public Thickness Margin { get; set; }
    }
    public class FloorConfiguration
    {
        public FontConfiguration FontConfiguration { get; set; }
        public LineConfiguration FloorSeparatorConfiguration { get; set; }

        public Thickness Margin { get; set; }

        public double MaxWidth { get; set; }
    }

    public class LineConfiguration
    {
        public System.Windows.Media.SolidColorBrush Color { get; set; }

        public double Thickness { get; set; }

        public System.Windows.Size HoppingSize { get; set; }

        /// <summary>
        /// Skips a missing brush and one that cannot be frozen, so Freeze is never called where it
        /// would throw; once frozen, changing the brush throws InvalidOperationException.
        /// </summary>
        public void Freeze()
        {
            if (this.Color != null && this.Color.CanFreeze)
            {
                this.Color.Freeze();
            }
        }
    }

    public class CrossPageConnectionConfiguration
    {
        public Thickness Margin { get; set; }

        public Thickness TextMargin { get; set; }
    }
}
