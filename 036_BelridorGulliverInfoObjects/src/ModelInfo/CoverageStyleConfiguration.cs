/*
 * Carries the fill and border colours, border width and dash settings for drawing a coverage
 * shape, as read from JSON. Clone gives a fully independent copy because every member is a value
 * type.
 */
using System.Windows.Media;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class CoverageStyleConfiguration
    {
        public CoverageStyleConfiguration()
        {

        }

        public uint CoverageStyleID { get; set; }
        public Color FillColor { get; set; }
        public Color BorderColor { get; set; }
        public double BorderWidth { get; set; }
        public double DashOffset { get; set; }
        public double DashWidth { get; set; }

        public CoverageStyleConfiguration Clone()
        {
            return this.MemberwiseClone() as CoverageStyleConfiguration;
        }
    }
}
