/*
 * Drawing data attached to a connection: read-only polyline points, the reference and line kinds,
 * and a settable wire legend and description.
 */
using System.Collections.ObjectModel;
using System.Windows;
using Belridor.Gulliver.DomainObjects.OneLine;

namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer
{
    internal interface IPhysicalPointsDecorator
    {
        ReadOnlyCollection<Point> Points { get; }

        /// <summary>
        /// This property is typed ReferenceType, not the PageReferenceType enum declared alongside
        /// it.
        /// </summary>
        ReferenceType PageReferenceType { get; }

        ConnectionLineType ConnectionLineType { get; }

        /// <summary>
        /// The Line that defiens the bottom of the wireLegend.
        /// </summary>
        WireLegend WireLegend { get; set; }

        /// <summary>
        /// This defines the connection line description unit.
        /// </summary>
        ConnectionLineDescription ConnectionLineDescription { get;set; }
    }
}
