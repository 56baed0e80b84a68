/*
 * A segment between two WPF points, with tests for whether it is horizontal or vertical.
 */
using System.Windows;

namespace Belridor.Gulliver.OneLineDrawLibrary.Interfaces
{
    public class Line2D
    {
        #region Properties
        public Point Start { get; set; }

        public Point End { get; set; }

        /// <summary>
        /// Both tests use exact coordinate equality, so a zero-length line, where Start equals End,
        /// counts as both horizontal and vertical.
        /// </summary>
        public bool IsHorizontal 
        { 
            get 
            {
                if (this.Start.Y == this.End.Y) return true;
                return false;
            }
        }
        public bool IsVertical 
        { 
            get 
            {
                if (this.Start.X == this.End.X) return true;
                return false;
            }
        }
        #endregion
    }
}
