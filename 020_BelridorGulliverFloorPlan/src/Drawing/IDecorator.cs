/*
 * Written from its implementers (RectangleDecorator, PolygonDecorator) and callers (Shape<T>, the cloud strategy):
 * extra drawing around a shape, and its hit test.
 */
using System.Windows;
using System.Windows.Media;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.FloorPlan.Drawing
{
    public interface IDecorator
    {
        void Decorate(DrawingContext drawingContext, IShapeData shapeData, Rect boundingFrame);

        bool IsPointInHitTestCore(PointHitTestParameters hitTestParameters);
    }
}
