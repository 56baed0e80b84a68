/*
 * Data for one text label on a connection line: which kind of description it is and where it is
 * placed.
 */
using System.Windows;

namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer
{
    public class ConnectionLineDescription
    {
        public ConnectionLineDescriptionType ConnectionLineDescriptionType { get; set; }
        public Point Location { get; set; }
    }
}
