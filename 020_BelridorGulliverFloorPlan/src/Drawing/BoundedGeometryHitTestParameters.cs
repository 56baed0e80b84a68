/*
 * Extends WPF geometry hit-test parameters with a flag, fixed at construction, that says whether
 * hit testing should consider all bounds.
 */
using System.Windows.Media;

namespace Belridor.Gulliver.FloorPlan.Drawing
{
    public class BoundedGeometryHitTestParameters : GeometryHitTestParameters
    {
        internal BoundedGeometryHitTestParameters(Geometry geometry, bool considerAllBounds)
            : base(geometry)
        {
            ConsiderAllBounds = considerAllBounds;
        }

        public bool ConsiderAllBounds {get; private set;}
    }
}
