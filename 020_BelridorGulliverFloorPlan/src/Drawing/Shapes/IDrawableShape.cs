/*
 * Core contract for every shape on the floor-plan canvas, combining geometry editing, rendering,
 * hit testing, transforms and lifecycle. Geometry is built point by point through AddPoint,
 * InsertPoint and RemovePoint, or through tracker drags, and Commit finalizes an edit.
 * StartRevertableOperation snapshots state so that Undo can restore it. Rendering goes through
 * Draw and RefreshDrawing, and DependentShapes links shapes that must follow this one. Grouping,
 * decoration, animation and UI Automation are attached through setter-style methods, while canvas
 * membership is marked by OnAddedInCanvas and ended by RemoveFromCanvas or DeleteShape.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.FloorPlan.Automation;
using Belridor.Gulliver.FloorPlan.Grouping;

namespace Belridor.Gulliver.FloorPlan.Drawing.Shapes;

/// <summary>
/// Abstraction of a Shape, a facade to offer
/// some set of operations to be performed by a Shape
///
/// Commiting a shape transaction: Commit(bool=false)
/// If the commit option is false
///     Reverts last added point by removing it,
///     doesn't perform normalization of the shape,
///     performs other functional requirement like shaer point refreshing etc
///
/// If the commit option is true
///     Doesn't revert the last point, simply performs the normalization of the shape
///     performs functional requirement like shared refreshing.
///
/// Reverts all the points to the origin
///     Undo
/// </summary>
public interface IDrawableShape : IShape, IDisposable
{
    /// <summary>
    /// Get or Set Transform Matrix on the shape
    /// </summary>
    Transform ShapeTransform { get; }

    /// <summary>The visual the shape is drawn in (the canvas or a composite shape).</summary>
    DependencyObject Parent { get; }

    /// <summary>The pen the shape's outline is drawn with.</summary>
    Pen BorderPen { get; }

    /// <summary>The frame the shape's decorator draws in.</summary>
    Rect BoundingFrame { get; set; }

    /// <summary>
    /// Clipping geometry; it is settable, whereas ShapeTransform can only be read here and changes
    /// go through ApplyTransform.
    /// </summary>
    Geometry Clip { get; set; }

    /// <summary>
    /// Get represented selection trackers of the shape.
    /// Tracker defines a rectangle, that can be used for movement.
    /// Operation on tracker is completely shape dependant
    /// </summary>
    List<Tracker> TrackerRectangles { get; }

    /// <summary>
    /// Check for slection on the shape, get and set IsSelection
    /// </summary>
    bool IsSelected { get; set; }

    /// <summary>
    /// Set the required support on the shape, all the available
    /// support are stored as FLAGS, so Set operator( | & ) to operate
    /// on the support of this shape, any operation is completely dependant
    /// on the consumer of the shape
    /// </summary>
    SupportedFeatureType SupportedFeatureType { get; set; }

    /// <summary>
    /// This property is being leveraged by the connection drawing shape, because the shape is being directly interated via connection strategy
    /// and is not part of the DomainObject.Shapes collection, which is needed for the remove from canvas process.
    /// So this property will help us distuinguish what kind of shape this is -- a shape only or a shape wrapped in a domain object.
    /// </summary>
    bool CanExistWithoutDomainObject { get; set; }

    // Shape can be resized
    bool IsResizable { get; }

    // Shape allows overlapping
    bool IsOverlappingAllowed { get; }

    /// <summary>
    /// Read-only; position changes go through UpdatePosition or Move instead.
    /// </summary>
    Point Origin { get; }

    /// <summary>
    /// Domain graphical item behind the shape; SetParentGraphicalItem sets the same relation with
    /// an extra flag for whether property-change hooks are attached.
    /// </summary>
    GraphicalObjectBase ParentGraphicalItem { get; set; }

    /// <summary>
    /// Layer the shape is drawn on, the same LayerType that coverage strategies use to group their
    /// drawings.
    /// </summary>
    LayerType LayerType { get; set; }

    string Label { get; }

    // Overridable property which defines the transparency support for a shape
    bool IsTransparencyAllowed { get; set; }

    // Overridable property which defines the handling of self intersection for a shape
    bool CanSelfIntersect { get; }

    /// <summary>
    /// True once the shape has been disposed through its inherited IDisposable; check it before
    /// reusing a held reference.
    /// </summary>
    bool IsDisposed { get; }

    /// <summary>
    /// Overridable property which defines the highlight state of the shape.
    ///
    /// Initial purpose - To highlight the hottap wire shape once user does right click selectcion of
    /// hottap cable shape and this shape will be removed once user deselect the Hottap shape.
    /// </summary>
    bool IsHighlighted { get; set; }

    /// <summary>
    /// Dependant shapes, which needs to be updated
    /// on the status of this shape
    /// </summary>
    ObservableCollection<IDrawableShape> DependentShapes { get; }

    /// <summary>
    /// Visibility of this shape alone; AreAllDependeeVisible is a separate, read-only flag.
    /// </summary>
    bool IsVisible { get; set; }

    bool AreAllDependeeVisible { get; }

    /// <summary>
    /// Settable, so the mouse-over state is stored on the shape; OnMouseOver is the related
    /// notification with untyped arguments.
    /// </summary>
    bool IsMouseDirectlyOver { get; set; }

    /// <summary>
    /// Read-only domain object behind the shape; shapes flagged CanExistWithoutDomainObject may be
    /// drawn without one.
    /// </summary>
    ProjectDomainObjectBase UnderneathDomainObject { get; }

    AnchorAlignment AnchorAlignment { get; set; }

    bool IsDeleting { get; set; }

    /// <summary>
    /// Settable both here and through SetDecorator; both take the same IDecorator.
    /// </summary>
    IDecorator Decorator { get; set; }

    /// <summary>
    /// Read-only capability flag that sits beside the ApplyRotation overloads.
    /// </summary>
    bool SupportsStepRotation { get; }

    /// <summary>
    /// Returns the shape's data in IShapeData form, separate from the geometry that
    /// GetShapeGeometry returns.
    /// </summary>
    IShapeData GetShapeData();

    /// <summary>
    /// Use this method to update the shape's position, Preferable to avoid
    /// using Move, which performs an APPEND operation on the shapePoints
    /// collection
    /// </summary>
    /// <param name="Point">Point as a UpdateId Matrix(X,Y)</param>
    void UpdatePosition(Point point);

    /// <summary>
    /// First we add the point in shapepoints collection, this will
    /// form the Geometry of the shape, now update the shapeGeometry
    /// </summary>
    /// <param name="Point">Point as a UpdateId Matrix(X,Y)</param>
    void AddPoint(Point point);

    /// <summary>
    /// Places a point at the given index of the shape points, whereas AddPoint appends at the end.
    /// </summary>
    void InsertPoint(int index, Point point);

    /// <summary>
    /// Removes by point value rather than by index.
    /// </summary>
    void RemovePoint(Point point);

    /// <summary>
    /// Get an optimized point by avoiding an overlap with the given geometry
    /// </summary>
    /// <param name="geometry">Geometry to compare and2 optimize.</param>
    /// <param name="referencePoint">The point whose local should be restricted</param>
    /// <returns>Optimized point</returns>
    Point GetOptimizedPointWithoutOverlapping(
        Geometry geometry,
        Point referencePoint);

    /// <summary>
    /// To support requests, where we need to find the inclusion instead
    /// of the actual representation, ex: checking for io bundle intersection
    /// for light shapes which are sometime positioned far from the actual glyph
    /// representation, and floor plan light is drawn considering Loop Name
    /// with such a scenario geometry from rendered shape is completely unusuable,
    /// instead use GetIntersectionGeometry, which maintains various geometry definition
    /// that can be used in such scenarios.
    /// </summary>
    /// <param name="geometryType">An enumeration, which can be used to get the required geometry</param>
    Geometry GetShapeGeometry(ShapeGeometryTypes geometryType = ShapeGeometryTypes.CompleteShapeGeometry);

    /// <summary>
    /// Commits the operation performed by option flags
    /// </summary>
    /// <param name="revertLastPoint">
    /// true, reverts |last point|(mouse input point) from the
    /// shapepoints collection
    /// </param>
    /// <param name="normalizeShapeOnly">
    /// true, normalizes the shape geometry, other than the input parameter
    /// default operations will be performed on the shape
    /// </param>
    bool Commit(bool revertLastPoint = false, bool normalizeShapeOnly = false);

    /// <summary>
    /// Operates on ShapePoint passed as input
    /// Check's for intersection with the shape geometry
    /// </summary>
    /// <param name="Point">Point as a UpdateId Matrix(X,Y)</param>
    bool IsIntersectingWith(Geometry geometry);

    /// <summary>
    /// Perform update operations on the tracker rectangle.
    /// Also check for limitation of the tracker movement
    /// using IsLegalTrackerMovement method.
    /// </summary>
    /// <param name="trackerIndex">Index of the tracker rectangle.</param>
    /// <param name="point">Point as a UpdateId Matrix(X,Y)</param>
    /// <param name="refreshDrawing">To determine if the trigger is a memory level change or a trigger to refresh the drawing</param>
    /// <returns>Returns the bounds of the updated tracker</returns>
    Geometry UpdateTrackerPosition(int trackerIndex, Point point, bool refreshDrawing);

    /// <summary>
    /// Moves the shape by the input delta
    /// </summary>
    /// <param name="deltaX">Delta on X coordinate</param>
    /// <param name="deltaY">Delta on Y coordinate</param>
    /// <param name="refreshDrawing">To determine if the trigger is a memory level change or a trigger to refresh the drawing</param>
    void Move(double deltaX, double deltaY, bool refreshDrawing = true);

    /// <summary>
    /// Paints the given overlapping geometries with the supplied brush, apart from the normal Draw
    /// pass.
    /// </summary>
    void DrawIntersections(
        IEnumerable<Geometry> overlappingGeometry,
        Brush overlappingBrush);

    /// <summary>
    /// Draw the geometry and trackers present on the shape
    /// </summary>
    void Draw(DrawingContext drawingContext);

    /// <summary>
    /// Overload with an explicit fill brush, the same drawing-context and brush pair that
    /// IDrawingStrategy.RefreshDrawing receives.
    /// </summary>
    void Draw(DrawingContext drawingContext, Brush fillBrush);

    /// <summary>
    /// This method does all the necessary steps required to refreh the drawing of the entire shape.
    /// This method should only be called by the OnRender method in Drawing Canvas
    /// </summary>
    void RefreshDrawing();

    /// <summary>
    /// Get the centroid of the shape
    /// </summary>
    /// <returns>Centroid point</returns>
    Point GetCentroid();

    /// <summary>
    /// Given the shape point type, this api returns the point of type
    /// being queried.
    /// </summary>
    Point GetShapePointFor(ShapePointTypes shapePointType);

    /// <summary>
    /// Guard pattern for operations ex: Move, Commit
    /// Begin operation storye buffered points and sets an
    /// operation identifier required for undo operation.
    /// </summary>
    void StartRevertableOperation();

    /// <summary>
    /// Restore stored bufferred points and revert to last operational status
    /// </summary>
    void Undo();

    /// <summary>
    /// Method form of the ParentGraphicalItem setter; hookPropertyChangeRequired defaults to true,
    /// so callers pass false only to skip attaching property-change hooks.
    /// </summary>
    void SetParentGraphicalItem(GraphicalObjectBase value, bool hookPropertyChangeRequired = true);

    /// <summary>
    /// Returns the object extents in the coordinates of the object's parent.
    /// </summary>
    RectangleData GetBounds();

    /// <summary>
    /// Chooses Default, Snapping or Popup bounds; the parameterless overload has no selector.
    /// </summary>
    RectangleData GetBounds(ShapeBoundsTypes shapeBoundsType);

    /// <summary>
    /// Updates opacity based on provided opacity option.
    /// </summary>
    /// <param name="opacityOption">The opacity option.</param>
    void UpdateOpactity(
        OpacityOptions opacityOption,
        double opacityLevel = 1.0);

    /// <summary>
    /// Takes a WPF Transform, the same type that ShapeTransform exposes read-only.
    /// </summary>
    void ApplyTransform(Transform transform);

    /// <summary>
    /// Geometry hit test with the same signature as WPF's Visual.HitTestCore overload for
    /// GeometryHitTestParameters.
    /// </summary>
    GeometryHitTestResult GeometryHitTestCore(GeometryHitTestParameters hitTestParameters);

    /// <summary>
    /// Point hit test mirroring Visual.HitTestCore for PointHitTestParameters; IHitTestCore lets a
    /// drawing strategy offer the same call for composite shapes.
    /// </summary>
    HitTestResult PointHitTestCore(PointHitTestParameters hitTestParameters);

    /// <summary>
    /// Hook for the shape being added to a canvas; GetParentDrawingCanvas and IsWithInCanvas query
    /// the canvas side.
    /// </summary>
    void OnAddedInCanvas();

    DrawingCanvas GetParentDrawingCanvas();

    /// <summary>
    /// Composite shapes may have UIELement children that are added to child collection of drawing visual. This child collection has to be available to
    /// external components for auto scaling.
    /// </summary>
    ReadOnlyCollection<UIElement> GetAssociatedUIChildren();

    void ApplyRotation(double angle);

    /// <summary>
    /// Same as ApplyRotation(angle), but with an explicit choice of whether snapping applies.
    /// </summary>
    void ApplyRotation(double angle, bool applySnapping);

    /// <summary>
    /// DeleteShape and RemoveFromCanvas are two separate teardown paths, with IsDeleting as a
    /// settable flag beside them.
    /// </summary>
    void DeleteShape();

    void RemoveFromCanvas();

    /// <summary>
    /// Gets the readonly collection of all the child shapes of the container shape
    /// </summary>
    /// <returns>Readonly collection of child shapes owned by parent container shape</returns>
    IDrawableShape GetParentContainerShape();

    /// <summary>
    /// Starts an IShapeAnimation on the shape; StopAnimation takes no argument.
    /// </summary>
    void ApplyAnimation(IShapeAnimation shapeAnimation);

    void StopAnimation();

    /// <summary>
    /// Integer group identity, alongside the IGroupingEngine set through SetGroupingEngine.
    /// </summary>
    int GetGroupId();

    /// <summary>
    /// Gives the shape the engine whose Items, GroupOwnerShape and PerformOperation cover the
    /// shapes grouped with it.
    /// </summary>
    void SetGroupingEngine(IGroupingEngine groupingEngine);

    IDrawableShape GetOwnerShape();

    /// <summary>
    /// Untyped params, the same signature as IDrawingStrategy.OnMouseOver, so callers and
    /// implementers must agree on argument order and types.
    /// </summary>
    void OnMouseOver(params object[] args);

    /// <summary>
    /// Same signature as IDrawingStrategy.GetRotationAnchorPoint; ShapePointTypes.Rotation is the
    /// matching point type for GetShapePointFor.
    /// </summary>
    Point GetRotationAnchorPoint();

    void SetDecorator(IDecorator decorator);

    bool IsWithInCanvas(DrawingCanvas canvas);

    /// <summary>
    /// trackerIndex counts into TrackerRectangles, the same index that UpdateTrackerPosition takes.
    /// </summary>
    Cursor GetTrackerCursor(int trackerIndex);

    /// <summary>
    /// Builds the UI Automation peer for the shape, as WPF elements do through
    /// OnCreateAutomationPeer.
    /// </summary>
    DrawableShapeAutomationPeer CreateAutomationPeer();
}
