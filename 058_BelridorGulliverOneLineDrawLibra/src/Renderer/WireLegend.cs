/*
 * Data for one wire legend on a connection line: its kind, its text and where it is drawn.
 */
using System.Windows;
using Belridor.Gulliver.OneLineDrawLibrary.Report;

namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer
{
    public class WireLegend
    {
        public WireLegendType WireLegendType { get; set; }
        public string Description { get; set; }
        public Point Location { get; set; }
    }
}
