/*
 * Line tool for setting the drawing scale: the line is drawn in red, its composite shape gets a
 * scale drawing strategy, and each change in the drawn length is written to the canvas's scale
 * value.
 */
namespace Belridor.Gulliver.FloorPlan.Drawing
{
    using System.Windows;
    using System.Windows.Media;
    using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
    using Belridor.Gulliver.FloorPlan.Drawing.Strategies;

    /// <summary>
    /// Scale handler
    /// </summary>
    /// <seealso cref="Belridor.Gulliver.FloorPlan.Drawing.LineHandler" />
    internal class ScaleHandler : LineHandler
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ScaleHandler"/> class.
        /// </summary>
        public ScaleHandler()
            : base()
        {
            // Set in the constructor so that every line this handler draws uses red.
            this.lineColor = Colors.Red;
        }

        /// <summary>
        /// Adds the drawing object and applies the scale drawing strategy to it.
        /// Implements <see cref="ShapeHandlerBase" /> class method.
        /// </summary>
        /// <param name="referencePoint">Reference drawing canvas point which will be displayed as starting point of line.</param>
        /// <returns>
        /// The drawable shape.
        /// </returns>
        protected override IDrawableShape AddDrawingObject(Point referencePoint)
        {
            var drawingObject = base.AddDrawingObject(referencePoint);

            var compositeShape = drawingObject as CompositeShape;
            // Only a composite shape takes a drawing strategy; any other shape from the base
            // handler is returned unchanged.
            if (compositeShape != null)
            {
                compositeShape.SetDrawingStrategy(new ScaleDrawingStrategy(), true);
            }

            return drawingObject;
        }

        /// <summary>
        /// Gives opportunity to derived classes to do processing when Length changes
        /// in case of OnLineLengthChanged event.
        /// </summary>
        /// <param name="canvas">Drawing canvas for which the event has occurred.</param>
        /// <param name="newLength">New length.</param>
        protected override void OnLineLengthChanged(DrawingCanvas canvas, double newLength)
        {
            // The canvas value follows the line on every length change, so the length last drawn
            // is the one that remains.
            canvas.ScaleCanvasValue = newLength;
        }
    }
}
