/*
 * Measurement tool that behaves exactly like the line tool, except that each line it creates is
 * drawn with MeasurementDrawingStrategy.
 */
using Colors = System.Windows.Media.Colors;
using Color = System.Windows.Media.Color;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.FloorPlan.Drawing.Strategies;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System.Windows;

namespace Belridor.Gulliver.FloorPlan.Drawing
{
    /// <summary>
    /// Measurement Handler class
    /// </summary>
    internal class MeasurementHandler : LineHandler
    {
        /// <summary>
        /// Parent Constructor
        /// </summary>
        public MeasurementHandler()
            : base()
        {
            lineColor = Colors.Red;
        }

        /// <summary>
        /// Add Drawing Object of Measurement
        /// </summary>
        /// <param name="referencePoint">Drawing Points</param>
        /// <returns>returns the measurement object</returns>
        protected override IDrawableShape AddDrawingObject(Point referencePoint)
        {
            IDrawableShape shape = base.AddDrawingObject(referencePoint);
            CompositeShape compositeShape = shape as CompositeShape;
            if (compositeShape != null)
            {
                // Only the drawing strategy changes; the shape, its layer and its sizing still
                // come from the line tool.
                compositeShape.SetDrawingStrategy(new MeasurementDrawingStrategy(), true);
            }
            return shape;
        }
    }
}
