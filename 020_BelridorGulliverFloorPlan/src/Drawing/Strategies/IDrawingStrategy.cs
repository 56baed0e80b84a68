/*
 * Pluggable drawing logic behind a CompositeShape. It renders into a drawing context with a fill
 * brush, answers geometry, bounds, centroid and anchor queries, and manages child shapes and
 * components. Many members mirror the IDrawableShape members of the same name, with the same
 * default selectors.
 */
using System.Windows;
using System.Windows.Media;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;

namespace Belridor.Gulliver.FloorPlan.Drawing.Strategies
{
    public interface IDrawingStrategy : IDisposable
    {
        CompositeShape Shape { get; set; }

        bool IsResizable { get; }

        DrawingType DrawingType { get; }

        void RefreshDrawing(DrawingContext drawingContext, Brush fillBrush);

        Point GetCentroid();

        Geometry GetShapeGeometry(ShapeGeometryTypes geometryType = ShapeGeometryTypes.CompleteShapeGeometry);

        /// <summary>
        /// Receives the previous child shapes so transforms can carry over to newly created ones,
        /// the same pattern as ILoopNameShapeGenerator.ApplyTransformOnNewLoopShapes.
        /// </summary>
        void ApplyTransformOnNewChildShapes(IEnumerable<IDrawableShape> oldChildShapes);

        IDrawingStrategyData DrawingStrategyData { get; }

        void OnMouseOver(params object[] args);

        Point GetRotationAnchorPoint();

        Point GetShapePointFor(ShapePointTypes shapePointType = ShapePointTypes.Default);

        void HandleTransformUpdate();

        RectangleData GetBounds(ShapeBoundsTypes shapeBoundsType = ShapeBoundsTypes.Default);

        IDrawableShape CreateChildShape(GraphicalObjectBase graphicalItem, IDrawingData drawingData, DrawingType drawingType);

        void AddChildShapeComponent(IShapeComponent shapeComponent);

        void RemoveChildShapeComponents(IEnumerable<IShapeComponent> shapeComponents);

        IEnumerable<IShapeComponent> GetShapeAllComponents();
    }
}
