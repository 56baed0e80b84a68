/*
 * Carries a hit-test geometry together with a supported-feature filter, an intersection type and a
 * list of shapes to leave out, so a floor-plan hit test can read them through
 * IShapeHitTestParameter. The geometry goes to the WPF base class. The other three values are only
 * stored here and read back through the properties.
 */
using System.Collections.Generic;
using System.Windows.Media;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;

namespace Belridor.Gulliver.FloorPlan.Drawing
{
    internal class SupportedFeatureTypeGeometryHitTestParameter : GeometryHitTestParameters, IShapeHitTestParameter
    {
        private SupportedFeatureType supportedFeatureType;
        private List<IDrawableShape> shapesToExclude;
        private GeometryIntersectionType intersectionType;
        public SupportedFeatureTypeGeometryHitTestParameter(Geometry geometry, SupportedFeatureType supportedFeatureType, GeometryIntersectionType intersectionType)
            :base(geometry)
        {
            this.supportedFeatureType = supportedFeatureType;
            this.intersectionType = intersectionType;
            // Always starts with an empty exclusion list, so ShapesToExclude is never null when no
            // exclusions are given.
            shapesToExclude = new List<IDrawableShape>();
        }

        /// <summary>
        /// Chains to the first constructor, then copies the given shapes into the list once. Later
        /// changes to the caller's sequence are not seen, and a null sequence makes AddRange throw.
        /// </summary>
        public SupportedFeatureTypeGeometryHitTestParameter(Geometry geometry, SupportedFeatureType supportedFeatureType, IEnumerable<IDrawableShape> shapesToExclude, GeometryIntersectionType intersectionType)
            :this(geometry, supportedFeatureType, intersectionType)
        {
            this.shapesToExclude.AddRange(shapesToExclude);
        }

        public SupportedFeatureType SupportedFeatureType
        {
            get
            {
                return supportedFeatureType;
            }
        }

        public IEnumerable<IDrawableShape> ShapesToExclude
        {
            get 
            {
                return shapesToExclude;
            }
        }

        public GeometryIntersectionType IntersectionType
        {
            get
            {
                return intersectionType;
            }
        }
    }
}
