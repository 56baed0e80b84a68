/*
 * Draws a closed octagon that fills its arranged size less the stroke thickness, cutting each
 * corner with a 45-degree edge. The geometry is rebuilt only in ArrangeOverride and only when the
 * stroke-adjusted size differs from the last one built. Measure asks for all the space offered.
 * Rendering paints the same geometry with the shape's fill and stroke.
 */
using System;
using System.Windows.Shapes;
using System.Windows;
using System.Windows.Media;

namespace Belridor.Gulliver.QuantumResi.Reports;

public class Octagon : Shape
{
	private double lastWidth;

	private double lastHeight;

	private PathFigure figure;

	private Geometry octagonGeometry;

	//
	// Summary:
	//     Provide a geometry for the Shape derived class. The geometry is in the local coordinate
	//     space, meaning with X and Y starting at 0. The Shape will take care of applying
	//     a TransformGeometry if appropriate to locate the geometry in another position in
	//     local coordinate space.
	protected override Geometry DefiningGeometry => octagonGeometry;

	public Octagon()
	{
		CreateDataPath(0.0, 0.0);
	}

	/// <summary>
	/// The stroke thickness is taken off both sizes so the outline stays inside the arranged
	/// bounds. For example, 110 by 110 with a stroke of 10 builds a figure of 100 by 100.
	/// </summary>
	private void CreateDataPath(double width, double height)
	{
		height -= base.StrokeThickness;
		width -= base.StrokeThickness;
		if (lastWidth != width || lastHeight != height)
		{
			lastWidth = width;
			lastHeight = height;
			PathGeometry pathGeometry = new PathGeometry();
			figure = new PathFigure();
			figure.IsClosed = true;
			// Both axes use a corner cut of height / (2 + sqrt 2), which gives equal sides on a
			// square. For a height of 100 the cut is about 29.29, so the top edge runs from 29.29
			// to width − 29.29. On a wide shape the cut stays tied to the height.
			double num = height / (2.0 + Math.Sqrt(2.0));
			figure.StartPoint = new Point(num, 0.0);
			AddPoint(width - num, 0.0);
			AddPoint(width, num);
			AddPoint(width, height - num);
			AddPoint(width - num, height);
			AddPoint(num, height);
			AddPoint(0.0, height - num);
			AddPoint(0.0, num);
			pathGeometry.Figures.Add(figure);
			pathGeometry.Transform = new TranslateTransform(base.StrokeThickness / 2.0, base.StrokeThickness / 2.0);
			octagonGeometry = pathGeometry;
		}
	}

	private void AddPoint(double x, double y)
	{
		LineSegment lineSegment = new LineSegment();
		lineSegment.Point = new Point(x, y);
		figure.Segments.Add(lineSegment);
	}

	/// <summary>
	/// When a dimension is unbounded, as it is inside a StackPanel or ScrollViewer, 10 is used for
	/// it. Otherwise the whole available size is requested.
	/// </summary>
	protected override Size MeasureOverride(Size availableSize)
	{
		double width = (double.IsInfinity(availableSize.Width) ? 10.0 : availableSize.Width);
		double height = (double.IsInfinity(availableSize.Height) ? 10.0 : availableSize.Height);
		return new Size(width, height);
	}

	protected override Size ArrangeOverride(Size finalSize)
	{
		CreateDataPath(finalSize.Width, finalSize.Height);
		return finalSize;
	}

	protected override void OnRender(DrawingContext drawingContext)
	{
		base.OnRender(drawingContext);
		drawingContext.DrawGeometry(base.Fill, new Pen(base.Stroke, base.StrokeThickness), DefiningGeometry);
	}
}
