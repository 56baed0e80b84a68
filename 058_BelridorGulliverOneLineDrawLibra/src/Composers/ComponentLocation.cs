using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using System.Windows;

namespace Belridor.Gulliver.OneLineDrawLibrary.Composers
{
    /// <summary>
    /// Represents the location of a <see cref="IDxfPageComponent"/> for a particular parent <see cref="IDxfPageComponent"/>
    /// </summary>
    internal class ComponentLocation
    {
        /// <summary>
        /// Points to the <see cref="IDxfPageComponent"/>
        /// </summary>
        public IDxfPageComponent OneLineItemDxfBlockComponent { get; set; }

        /// <summary>
        /// At the location on the part (relative to <see cref="OneLineItemDxfBlockComponent"/>'s Base Point.
        /// </summary>
        public Point Location { get; set; }
    }
}
