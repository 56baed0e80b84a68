/*
 * Written from its implementers and callers: what the canvas (DrawingCanvas), every drawable shape (Shape<T>, through
 * IDrawableShape) and an exported DXF component (DxfCanvasShape) have in common. The callers only dispose of one.
 */
namespace Belridor.Gulliver.FloorPlan.Drawing.Shapes
{
    public interface IShape : IDisposable
    {
    }
}
