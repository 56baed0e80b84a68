/*
 * Holds one connection result: the point where a connection attaches, the bounds of the item it
 * belongs to and a margin. The setters are private, so the values are fixed once the constructor
 * has run.
 */
using System.Windows;

namespace Belridor.Gulliver.QuantumResi.Reports.PoEConnection.Connections
{
    /// <summary>
    /// Class representing a Connection Result
    /// </summary>
    public class ConnectionPointResult
    {
        /// <summary>
        /// Gets the connection point.
        /// </summary>
        public Point ConnectionPoint { get; private set; }

        /// <summary>
        /// Gets the bounds.
        /// </summary>
        public Rect Bounds { get; private set; }

        /// <summary>
        /// Gets the margin.
        /// </summary>
        public double Margin { get; private set; }

        /// <summary>
        /// Stores the three values exactly as given, with no checks, so an empty Rect or a zero or
        /// negative margin is accepted.
        /// </summary>
        public ConnectionPointResult(Point connectionPoint, Rect bounds, double margin)
        {
            this.ConnectionPoint = connectionPoint;
            this.Bounds = bounds;
            this.Margin = margin;
        }
    }
}
