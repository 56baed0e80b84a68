/*
 * Pairs a hit-test point with a supported-feature filter and a list of shapes to leave out,
 * exposing them through IShapeHitTestParameter while the point itself goes to the WPF base class.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;

namespace Belridor.Gulliver.FloorPlan.Drawing
{
    internal class SupportedFeatureTypePointHitTestParameter : PointHitTestParameters, IShapeHitTestParameter
    {
        private SupportedFeatureType supportedFeatureType;
        private List<IDrawableShape> shapesToExclude;
        public SupportedFeatureTypePointHitTestParameter(Point point, SupportedFeatureType supportedFeatureType) : base(point)
        {
            this.supportedFeatureType = supportedFeatureType;
            // Created empty here, so ShapesToExclude is never null when this constructor is used
            // alone.
            shapesToExclude = new List<IDrawableShape>();
        }

        public SupportedFeatureTypePointHitTestParameter(Point point, SupportedFeatureType supportedFeatureType, IEnumerable<IDrawableShape> shapesToExclude) : this(point, supportedFeatureType)
        {
            // Copies the shapes after the chained constructor has created the list; a null
            // sequence throws.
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
    }
}
