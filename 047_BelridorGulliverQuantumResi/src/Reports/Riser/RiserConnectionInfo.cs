/*
 * Describes one end of a riser connection: the device and its cell, each with a surrounding
 * margin, plus the attach point, its side and the lane counters shared with other ends, which
 * PathFinder compares by reference.
 */
using System.Windows;

namespace Belridor.Gulliver.QuantumResi.Reports.Riser
{
    public class RiserConnectionInfo
    {
        public Rect Bounds { get; set; }
        public Thickness BoundsOffset { get; set; }
        public Rect CellBounds { get; set; }
        public Thickness CellBoundsOffset { get; set; }
        public Point ConnectionPoint { get; set; }
        public ConnectionPosition ConnectionPosition { get; set; }
        public HorizontalWiringPipes HorizontalWiringPipes { get; set; }
        public VerticalWiringPipes VerticalWiringPipes { get; set; }
        public bool IsCrossCellConnection { get; set; }
        public bool IsConnectionOwner { get; set; }
    }
}
