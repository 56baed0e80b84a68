/*
 * The floor-plan editor's own contracts that the first commit's files use and declare nowhere, written from their
 * callers and implementers: the tool (IHandler, implemented by ShapeHandlerBase), the canvas that the renderers fill
 * (ICanvas: DrawingCanvas, DxfCanvas), a shape that holds child shapes (IContainerShape: DrawingCanvas,
 * CompositeShape), the connection tools (IConnectionHandler: ConnectionHandler, DaylightHandler), a shape shown before
 * it is committed (IDisplayableWithoutCommit: AreaShape, ConnectionShape, PolyLine), the click effect
 * (IAnimatable: Shape<T>, ShadeSwitchLegDrawingStrategy; the project's own, not WPF's), a connection's drawing
 * strategy, the snapping engines, a shape animation and the views the host hands to the canvas.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;

namespace Belridor.Gulliver.FloorPlan
{
    /// <summary>
    /// A snapping engine (SnappingEngineFactory hands one out per SnappingType). The canvas moves shapes, points and
    /// angles through it; an engine that does not snap a kind of move leaves the point as the canvas would without one.
    /// </summary>
    public interface ISnappingEngine
    {
        void ClearSnapping();

        Point SnapObjectOnMove(DrawingCanvas canvas, IDrawableShape targetShape, Point destinationPoint, Point mouseOffset, IDrawableShape shapeToBeRemoved)
            => destinationPoint;

        Point SnapObjectOnMove(DrawingCanvas canvas, MouseEventArgs e, AngularSnappingData angularSnappingData, IDrawableShape ghostImage, int rotationStep = 15, IEnumerable<AngularSnapZone> angularSnapZones = null)
            => e.GetPosition(canvas);

        Point SnapObjectOnMove(double floorScaleFactor, Point pointToSnap, Point referencePoint, out bool isSnapped)
        {
            isSnapped = false;
            return pointToSnap;
        }
    }

    /// <summary>A cache of rendered data by key (047's in-memory and memory-mapped caches implement it).</summary>
    public interface ICachingStrategy<T, E>
    {
        void Initialize();

        void Cache(T key, E value);

        E GetData(T key);

        void Remove(T key);

        void Clear();
    }
}

namespace Belridor.Gulliver.FloorPlan.Drawing
{
    /// <summary>The canvas's current tool (ShapeHandlerBase and every handler derived from it).</summary>
    public interface IHandler
    {
        HandlerType Type { get; }

        Cursor Cursor { get; }

        void Enter(DrawingCanvas canvas, bool isSelectionClearRequired);

        void Exit(DrawingCanvas canvas);

        void Reset(DrawingCanvas canvas);

        void OnFloorChanged(DrawingCanvas oldCanvas, DrawingCanvas newCanvas);

        void CleanUp(DrawingCanvas canvas, bool disposing = false);

        void HandleMouseMoveOnOtherSource(MouseEventArgs args);

        void InitializeAppendFixtureModeOn(IDrawableShape drawableShape, DrawingCanvas canvas, double opacity);

        void InitializeReconnectModeOn(ConnectionShape connectionShape, DrawingCanvas canvas);

        void StartEditing(IDrawableShape shape);

        void HandleCanvasStateChange(double scaleLevel, double opacity, DrawingCanvas canvas = null);

        List<IDrawableShape> GetSelectedShapes(MouseButtonEventArgs args, DrawingCanvas canvas);
    }

    /// <summary>Makes the canvas's tool for a handler type (the host's view models hand one to HandlerTypeToHandlerConverter).</summary>
    public delegate IHandler GenerateHandlerDelegate(HandlerType handlerType);

    /// <summary>What a renderer draws graphical items and connections on (DrawingCanvas, DxfCanvas).</summary>
    public interface ICanvas
    {
        IShape AddGraphicalItem(GraphicalObjectBase graphicalItem, ILayerOwner layerOwner = null);

        void AddConnections(IShape sourceShape, List<KeyValuePair<IShape, IConnection>> destinationShapes);

        void CreateConnectionsForGivenLink(IConnection connection, List<IShape> linkAssignedShapes, bool isForRecreate = false);
    }

    /// <summary>
    /// A shape that holds child shapes (the canvas, a composite shape). Shape components belong to composite shapes;
    /// the canvas holds none.
    /// </summary>
    public interface IContainerShape
    {
        void AddShape(IDrawableShape shape, ChildRelationType addBehaviorType);

        ChildRelationType RemoveShape(IDrawableShape shape);

        IDrawableShape CreateChildShape(GraphicalObjectBase graphicalItem, IDrawingData drawingData, DrawingType drawingType);

        void AddShapeComponent(IShapeComponent shapeComponent)
            => throw new NotSupportedException("This container holds shapes, not shape components.");

        void RemoveShapeComponents(IEnumerable<IShapeComponent> shapeComponents)
            => throw new NotSupportedException("This container holds shapes, not shape components.");

        IEnumerable<IShapeComponent> GetShapeAllComponents() => Enumerable.Empty<IShapeComponent>();
    }

    /// <summary>A tool that connects shapes (ConnectionHandler, DaylightHandler), driven by the same- and across-floor helpers.</summary>
    public interface IConnectionHandler : IHandler
    {
        ConnectionHandlerMode ConnectionHandlerMode { get; }

        void AddActiveDrawingShapesToCanvas(DrawingCanvas canvas);

        void DeleteActiveDrawingShapesFromCanvas(DrawingCanvas canvas);

        void InitializeRubberBandOn(IDrawableShape drawableShape, DrawingCanvas canvas, Point referencePoint);

        bool HandlerRubberBandCommitOn(IDrawableShape drawableShape, DrawingCanvas canvas, Point referencePoint);

        void ResetForSameFloorConnection();

        void ResetLastSelectedObjects();

        void RestShapeToOriginalSize(IDrawableShape drawingShape);
    }

    /// <summary>A shape shown on the canvas before it is committed to the model (AreaShape, ConnectionShape, PolyLine).</summary>
    public interface IDisplayableWithoutCommit
    {
        bool IsCommited { get; }

        void Commit();

        void Uncommit();
    }

    /// <summary>The click effect of a shape or of its drawing strategy.</summary>
    public interface IAnimatable
    {
        void ApplyClickEffect();

        void ResetToDefault();

        void UpdateClickEffectOnMove();
    }

    /// <summary>How a connection shape is drawn when a drawing strategy is chosen for it.</summary>
    public interface IConnectionDrawingStrategy : IDisposable
    {
        void RefreshDrawing();

        void OnOwnerShapeDeleted();

        void OnOwnerShapeAddedInCanvas();

        void OwnerConnection_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e);

        IShapeData GetConnectionStyle();

        LayerType GetLayerType();

        // What the host's connection menu asks of a strategy (FloorPlanViewModel); a strategy that does not say offers
        // none of them.
        bool CanEditProperties() => false;

        bool IsReConnectSupported() => false;

        bool CanReorderConnection() => false;
    }

    /// <summary>An animation that a shape runs on itself (Shape.ApplyAnimation starts it, StopAnimation stops it).</summary>
    public interface IShapeAnimation
    {
        void Start(IDrawableShape shape);

        void Stop();
    }

    /// <summary>A view that the host places on the canvas as a shape's child (047's popup views).</summary>
    public interface ICanvasChildView : Belridor.Gulliver.UIFramework.WpfCore.IView
    {
        Func<bool> Close { get; set; }
    }

    /// <summary>The kinds of child view the host can make.</summary>
    public enum ChildViewType
    {
        ReferenceTextView = 0,
        ShadeCallOutView = 1,
    }
}
