/*
 * Holds a drawn item's measured height and width, minimum X, minimum and maximum Y, and base
 * point; every property is freely settable.
 */
using System.Windows;

namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer
{
    public class Bounds
    {
        public double Height { get; set; }

        public double Width { get; set; }

        public double MinX { get; set; }

        public double MinY { get; set; }

        public double MaxY { get; set; }

        public Point BasePoint { get; set; }
    }
}
