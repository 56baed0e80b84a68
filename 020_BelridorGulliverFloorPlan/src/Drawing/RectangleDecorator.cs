/*
 * Draws a thin outline around a rectangle shape and reports whether a point hits it. Decorate
 * stores the geometry it drew, and IsPointInHitTestCore tests against that geometry, so no hit is
 * found until a rectangle has been drawn.
 */
using System.Windows;
using System.Windows.Media;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.FloorPlan.Drawing;

public class RectangleDecorator : IDecorator
{
    private Color BorderColor;
    private double BorderWidth;

    public RectangleDecorator()
    {
        this.BorderColor = Color.FromRgb(23, 124, 96);
        this.BorderWidth = 1.0;
    }

    public void Decorate(DrawingContext drawingContext, IShapeData shapeData, Rect boundingFrame)
    {
        Pen pen = new Pen(new SolidColorBrush(BorderColor), BorderWidth);
        // Only RectangleData is drawn; for other data nothing is drawn and the stored geometry is
        // kept as it was.
        if (shapeData is RectangleData roomShapeData)
        {
            // Each edge moves in by half the border width because a stroke is centred on its edge.
            // With left 10 and width 1, the stroke spans 10 to 11, inside the shape. A non-empty
            // bounding frame replaces the shape's own edges.
            double left = roomShapeData.Left + BorderWidth / 2;
            double top = roomShapeData.Top + BorderWidth / 2;
            double right = roomShapeData.Right - BorderWidth / 2;
            double bottom = roomShapeData.Bottom - BorderWidth / 2;
            if (!boundingFrame.IsEmpty)
            {
                left = boundingFrame.Left + BorderWidth / 2;
                top = boundingFrame.Top + BorderWidth / 2;
                right = boundingFrame.Right - BorderWidth / 2;
                bottom = boundingFrame.Bottom - BorderWidth / 2;
            }
            Rect rect = new Rect(left, top, right - left, bottom - top);
            lastDrawnGeometry = new RectangleGeometry(rect);
            drawingContext.DrawGeometry(null, pen, lastDrawnGeometry);
        }
    }
    private Geometry lastDrawnGeometry;

    public bool IsPointInHitTestCore(PointHitTestParameters hitTestParameters)
    {
        bool flag = false;
        // A point counts as a hit when it is within 4 units of the stroke.
        if (lastDrawnGeometry is not null &&
            lastDrawnGeometry.StrokeContains(new Pen(new SolidColorBrush(BorderColor), BorderWidth),
                hitTestParameters.HitPoint, 4.0, ToleranceType.Absolute) is true)
        {
            flag = true;
        }
        return flag;
    }
}
