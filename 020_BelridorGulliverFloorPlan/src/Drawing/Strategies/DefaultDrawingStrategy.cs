/*
 * Draws a composite shape by drawing its own shape, if it has one, and then each child directly
 * into the same drawing context, and reports the centroid of the composite as a whole.
 */
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using System.Windows;
using System.Windows.Media;

namespace Belridor.Gulliver.FloorPlan.Drawing.Strategies
{
	/// <summary>
	/// This class handles the actual rendering of the active item. This is the default drawing 
	/// strategy.
	/// </summary>
	public class DefaultDrawingStrategy : DrawingStrategyBase
	{
		/// <summary>
		/// Recursively Refreshes Drawing for the given shape
		/// </summary>
		/// <param name="drawingContext">drawing Context</param>
		/// <param name="fillBrush">fillBrush</param>
		public override void RefreshDrawing(DrawingContext drawingContext, Brush fillBrush)
		{
			// redraw the item and all child items
			if (Shape.Shape != null)
			{
				// A composite with no shape of its own still draws its children.
				Shape.Shape.Draw(drawingContext);
			}

			// Now refresh the child shapes
			foreach (var shape in Shape.ChildShapes)
			{
				// The children are drawn after the parent in the same context, so they paint over
				// it.
				shape.Draw(drawingContext);
			}
		}

		/// <summary>
		/// Gets the centroid value for the composite shape
		/// </summary>
		/// <returns>Point</returns>
		public override Point GetCentroid()
		{
			// The centroid comes from the composite itself, not only from its main shape.
			return Shape.GetCentroid();
		}
	}
}
