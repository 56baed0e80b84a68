/*
 * Groups one main drawable shape with child shapes on the floor-plan canvas. Most geometry,
 * drawing, hit-testing, undo and selection work goes first to an optional drawing strategy, then
 * to the main shape, then to the base class. Children are kept in a map keyed by
 * ChildRelationType. Direct children become visuals of this shape, ordered by layer priority and
 * following their LayerInfo on/off state; other relations place the child on the parent canvas
 * instead. Layer lookups need a parent canvas, so the placement done in the constructor is
 * repeated in OnAddedInCanvas. Changes on the parent graphical item can rebuild the whole shape
 * through its container, recreate connections or dispose the children.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.FloorPlan.Automation;
using Belridor.Gulliver.FloorPlan.Drawing.Layers;
using Belridor.Gulliver.FloorPlan.Drawing.Strategies;
using Belridor.Gulliver.FloorPlan.Grouping;

namespace Belridor.Gulliver.FloorPlan.Drawing.Shapes
{
    public class CompositeShape : Shape<IShapeData>, IContainerShape
    {
        #region Members
        /// <summary>
        /// When set, it takes precedence over Shape for centroid, bounds, geometry, moves, points,
        /// undo and drawing. It is replaced only through SetDrawingStrategy and is disposed with
        /// this shape.
        /// </summary>
        private IDrawingStrategy drawingStrategy;
        /// <summary>
        /// Rotation angle captured by StartRevertableOperation and written back by Undo when the
        /// strategy does not handle the undo itself.
        /// </summary>
        private double oldRotationAngle;
        /// <summary>
        /// Captured from the canvas's layer controller in OnAddedInCanvas. It is later used for
        /// LayerInfoManager lookups that do not go through the canvas, such as in Undo and when
        /// unhooking children on disposal.
        /// </summary>
        private LayerControlerType layerControllerType;
        //To store the last point before moving the connections.
        private Point oldCentroidBeforeMove = new Point(int.MinValue, int.MinValue);
        /// <summary>
        /// Map to store the IDrawableShape and its child behavior
        /// </summary>
        private Dictionary<ChildRelationType, List<IDrawableShape>> addBehaviorAndShapesMap = new Dictionary<ChildRelationType, List<IDrawableShape>>();
        #endregion Members
        #region Constructor
        /// <summary>
        /// Runs the internal constructor first with a fresh CompositeShapeData, then fills that
        /// data from the main shape and each child, so the composite data mirrors the shapes passed
        /// in. A null main shape leaves the data's ShapeData unset, but childShapes must not be
        /// null.
        /// </summary>
        public CompositeShape(IDrawableShape shape, IList<IDrawableShape> childShapes, UIElementShapeType shapeType = UIElementShapeType.Unknown)
            : this(shape, childShapes, new CompositeShapeData(), shapeType)
        {
            CompositeShapeData shapeData = ShapeData as CompositeShapeData;
            if (shape != null)
            {
                shapeData.ShapeData = shape.GetShapeData();
            }
            foreach (IDrawableShape childShape in childShapes)
            {
                shapeData.ChildShapeDatas.Add(childShape.GetShapeData());
            }
        }

        /// <summary>
        /// Starts with no child shapes and flags that they still have to be created from the shape
        /// data.
        /// </summary>
        public CompositeShape(IDrawableShape shape, IShapeData shapeData, UIElementShapeType shapeType = UIElementShapeType.Unknown)
            : this(shape, new List<IDrawableShape>(), shapeData, shapeType)
        {
            IsChildShapeRecreationRequired = true;
        }

        /// <summary>
        /// AddShape runs before the shape is on any canvas, so GetLayerInfo finds no canvas and no
        /// layer registration or canvas placement happens yet. OnAddedInCanvas replays these
        /// additions once a canvas exists.
        /// </summary>
        internal CompositeShape(IDrawableShape shape, IList<IDrawableShape> childShapes, IShapeData shapeData, UIElementShapeType shapeType = UIElementShapeType.Unknown)
            : base(shapeData)
        {
            this.Shape = shape;
            foreach (IDrawableShape childShape in childShapes)
            {
                AddShape(childShape);
                //Adding the child shape of the ConnectionShape as direct child as well
                AddChildShapesOfConnection(childShape);
            }
            // Bounds computed here cover only the children unless the Parent flag is added later.
            ShapeIncludesInBound = ShapeIncludesInBound.Child;
            this.UIElementShapeType = shapeType;
        }
        #endregion Constructor
        #region Properties
        /// <summary>
        /// Set once in the constructor. The ReferenceText value limits the supported features while
        /// the canvas is in connection mode.
        /// </summary>
        public UIElementShapeType UIElementShapeType
        {
            get;
            private set;
        }

        /// <summary>
        /// Set by the shape-data constructor and copied from the rebuilt shape in
        /// ReCreateShapeInternal; nothing in this class reads it.
        /// </summary>
        internal bool IsChildShapeRecreationRequired
        {
            get;
            set;
        }

        public override bool IsResizable
        {
            get
            {
                // A composite is never resizable without a strategy.
                return drawingStrategy != null && drawingStrategy.IsResizable;
            }
        }
        /// <summary>
        /// Gets/Sets the GraphicalObject parent
        /// </summary>
        public override GraphicalObjectBase ParentGraphicalItem
        {
            get
            {
                return parentGraphicalItem;
            }
            set
            {
                // Reassigning the same item is ignored, so children are not re-parented and no
                // notification is raised.
                if (parentGraphicalItem != value)
                {
                    SetParentGraphicalItem(value);
                    OnPropertyChanged("ParentGraphicalItem");
                }
            }
        }
        public override bool IsSelected
        {
            get
            {
                return base.IsSelected;
            }
            set
            {
                // The base selection state is updated before the strategy is told, so the strategy
                // sees the new value.
                base.IsSelected = value;
                if (drawingStrategy != null)
                {
                    ((DrawingStrategyBase)drawingStrategy).ShapeSelectionChanged();
                }
            }
        }

        public IDrawableShape Shape
        {
            get;
            set;
        }

        /// <summary>
        /// True only when a parent item exists and is a Device, Load, Group or Floor. Its negation
        /// is passed to the main and child shapes when they are re-parented.
        /// </summary>
        private bool HookPropertyChangeHookRequired()
        {
            if (parentGraphicalItem == null) return false;
            return (this.ParentGraphicalItem.GraphicalItemType == GraphicalItemType.Device ||
                this.ParentGraphicalItem.GraphicalItemType == GraphicalItemType.Load ||
                    this.ParentGraphicalItem.GraphicalItemType == GraphicalItemType.Group ||
                        this.ParentGraphicalItem.GraphicalItemType == GraphicalItemType.Floor);
        }
        public IEnumerable<IDrawableShape> ChildShapes
        {
            get
            {
                // Flattens every relation list, so a shape in several lists appears once per list.
                return addBehaviorAndShapesMap.SelectMany(map => map.Value);
            }
        }

        public IEnumerable<IDrawableShape> GetAllChildShapes()
        {
            // Recurses into nested composites. Union removes shapes that would otherwise appear
            // twice, for example once from this level and once from a nested level.
            return ChildShapes.Union(ChildShapes.OfType<CompositeShape>().SelectMany(innerCompositeShape => innerCompositeShape.GetAllChildShapes()));
        }

        public ShapeIncludesInBound ShapeIncludesInBound
        {
            get;
            set;
        }
        /// <summary>
        /// Gets the supported features for this shape
        /// </summary>
        public override SupportedFeatureType SupportedFeatureType
        {
            get
            {
                // A reference-text composite being used while the Connect handler is active can
                // only be moved and selected, whatever features were set.
                if (HasReferenceTextAndIsParentCanvasInConnectionMode())
                    return SupportedFeatureType.Move | SupportedFeatureType.Selection;
                else
                    return base.SupportedFeatureType;
            }
            set
            {
                base.SupportedFeatureType = value;
            }
        }

        #endregion Properties
        #region Functions
        #region Childshape
        /// <summary>
        /// For a connection child, each of its T-tap shapes and the shape each tap connects to are
        /// placed the same way as the connection. They are only placed, not recorded in the
        /// relation map, so ChildShapes does not list them.
        /// </summary>
        private void AddChildShapesOfConnection(IDrawableShape childShape, ChildRelationType addBehaviorType = ChildRelationType.DirectChild)
        {
            ConnectionShape connectionShape = childShape as ConnectionShape;
            if (connectionShape != null)
            {
                foreach (TTapShape shape in connectionShape.ChildTTapShapes)
                {
                    AddInChildrenBasedOnAddBehavior(shape, addBehaviorType);
                    AddInChildrenBasedOnAddBehavior(shape.ConnectedShape, addBehaviorType);
                }
            }
        }

        /// <summary>
        /// Sets/Gets he Graphical Item
        /// </summary>
        /// <param name="value">value to set</param>
        private void SetParentGraphicalItem(GraphicalObjectBase value)
        {
            // Brackets the assignment: the base hook helper is called with true before the field
            // changes and with false after it.
            this.HookParentGraphicalItemPropertyChange(true);
            parentGraphicalItem = value;
            if (Shape != null)
            {
                Shape.SetParentGraphicalItem(value, !HookPropertyChangeHookRequired());
            }
            if (ChildShapes != null)
            {
                foreach (IDrawableShape child in ChildShapes)
                {
                    // Nested composites are skipped here. They are re-parented through their own
                    // ParentGraphicalItem rather than by this loop.
                    if (!(child is CompositeShape))
                        child.SetParentGraphicalItem(value, !HookPropertyChangeHookRequired());
                }
            }
            this.HookParentGraphicalItemPropertyChange(false);
        }

        /// <summary>
        /// After the base styles, coverage shapes are added or removed according to the current
        /// selection. Only direct coverage children and the coverage children one level down in
        /// nested composites are handled.
        /// </summary>
        public override void ApplySelectionStyles()
        {
            base.ApplySelectionStyles();
            ChildShapes.ForEach(child =>
            {
                var childComposite = child as CompositeShape;
                if (childComposite != null)
                {
                    childComposite.ChildShapes.OfType<ICoverageShape>().ForEach(s => AddRemoveCoverageRangeShape(s));
                }
                else if (child is ICoverageShape)
                {
                    AddRemoveCoverageRangeShape(child as ICoverageShape);
                }
            });
        }

        /// <summary>
        /// On selection, coverage shapes whose layer appears only on selection are added to the
        /// parent canvas, and those visible on selection regardless of layer state move to a dummy
        /// selection layer. On deselection the first kind is deleted from the canvas and the second
        /// kind is moved back to its own layer. Without a parent canvas nothing happens.
        /// </summary>
        private void AddRemoveCoverageRangeShape(ICoverageShape coverageShape)
        {
            var shape = coverageShape as IDrawableShape;
            var drawingCanvas = GetParentDrawingCanvas();
            if (coverageShape != null && drawingCanvas != null)
            {
                if (IsSelected)
                {
                    if (shape.LayerType.IsShapeAddedOnlyOnSelection())
                    {
                        AddInChildrenBasedOnAddBehavior(shape, ChildRelationType.ParentCanvasChild);
                    }
                    else if (shape.LayerType.IsShapeVisibleOnSelectionRegardlessOfState())
                    {
                        drawingCanvas.MoveToLayer(shape, shape.LayerType.GetDummyLayerOnShapeSelection());
                    }
                }
                else
                {
                    if (shape.LayerType.IsShapeAddedOnlyOnSelection())
                    {
                        drawingCanvas.DeleteShape(shape);
                    }
                    else if (shape.LayerType.IsShapeVisibleOnSelectionRegardlessOfState())
                    {
                        drawingCanvas.MoveToLayer(shape, shape.LayerType);
                    }
                }
            }
        }
        /// <summary>
        /// Adds OutlineandHatch children to the parent canvas. For a nested composite, only its
        /// first OutlineandHatch child is added.
        /// </summary>
        public override void AddCoverageRangeForRFDevice()
        {
            base.AddCoverageRangeForRFDevice();
            ChildShapes.ForEach(child =>
            {
                var childComposite = child as CompositeShape;
                if (childComposite != null)
                {
                    var shadowObstructionCoverageShape = childComposite.ChildShapes.FirstOrDefault(s => s.LayerType.Equals(LayerType.OutlineandHatch));
                    if (shadowObstructionCoverageShape != null)
                    {
                        AddInChildrenBasedOnAddBehavior(shadowObstructionCoverageShape, ChildRelationType.ParentCanvasChild);
                    }
                }
                else if (child.LayerType.Equals(LayerType.OutlineandHatch))
                {
                    AddInChildrenBasedOnAddBehavior(child, ChildRelationType.ParentCanvasChild);
                }
            });
        }
        /// <summary>
        /// Gets the Centroid for the shape.
        /// If no mid points are selected, it means whole shape is selected and thus its centroid should be taken.
        /// </summary>
        /// <returns>
        /// Centroid of the contained shape
        /// </returns>
        protected override Point GetCentroidInternal()
        {
            // Uses the strategy first, then the main shape, then the base computation.
            if (drawingStrategy != null)
            {
                return drawingStrategy.GetCentroid();
            }
            else if (Shape != null)
            {
                return Shape.GetCentroid();
            }
            return base.GetCentroidInternal();
        }
        #endregion Childshape
        #region Weird
        /// <summary>
        /// Gets the Tracker rectangle data
        /// </summary>
        public override List<Tracker> TrackerRectangles
        {
            get
            {
                // Null when there is no main shape; the strategy is not consulted here.
                return Shape != null ? Shape.TrackerRectangles : null;
            }
        }

        /// <summary>
        /// Gets the geometry for the shape
        /// </summary>
        /// <returns>the geometry for the shape</returns>
        public override Geometry GetShapeGeometry(ShapeGeometryTypes geometryType = ShapeGeometryTypes.CompleteShapeGeometry)
        {
            // The complete geometry comes from the main shape, and any other geometry type comes
            // from the strategy. If the needed source is missing, the base complete geometry is
            // returned whatever type was asked for.
            if (geometryType == ShapeGeometryTypes.CompleteShapeGeometry)
            {
                if (Shape != null)
                {
                    return Shape.GetShapeGeometry(ShapeGeometryTypes.CompleteShapeGeometry);
                }
            }
            else if (drawingStrategy != null)
            {
                return drawingStrategy.GetShapeGeometry(geometryType);
            }
            // even though we're a composite shape, not taking into account our children
            return base.GetShapeGeometry(ShapeGeometryTypes.CompleteShapeGeometry);
        }

        /// <summary>
        /// Returns the result of a hit test against the visual representation of this CompositeShape
        /// </summary>
        /// <param name="hitTestParameters">Specifies the point and geometry to test against</param>
        /// <returns>The result of the hit test operation</returns>
        public override HitTestResult PointHitTestCore(PointHitTestParameters hitTestParameters)
        {
            HitTestResult result = null;
            // Strategies that do not implement IHitTestCore leave hit testing to the base class.
            IHitTestCore hitSpec = drawingStrategy as IHitTestCore;
            if (hitSpec != null)
            {
                result = hitSpec.PointHitTestCore(hitTestParameters);
            }
            else
            {
                result = base.PointHitTestCore(hitTestParameters);
            }
            return result;
        }

        /// <summary>
        /// Updates a tracker rectangle's position
        /// </summary>
        /// <param name="trackerIndex">Index of the tracker rectangle to update</param>
        /// <param name="point">New tracker rectangle position</param>
        /// <param name="refreshDrawing">Flag to represent whether drawing needs to be refreshed.</param>
        /// <returns>The geometry, if any, relevant to only the tracker that has been updated</returns>
        public override Geometry UpdateTrackerPosition(int trackerIndex, Point point, bool refreshDrawing)
        {
            // Only the main shape's tracker is moved; child shapes are not updated here and only
            // see the redraw.
            Geometry returnValue = null;
            if (Shape != null)
            {
                returnValue = Shape.UpdateTrackerPosition(trackerIndex, point, refreshDrawing);
            }
            if (refreshDrawing)
            {
                RefreshDrawing();
            }
            return returnValue;
        }

        /// <summary>
        /// Updates the shape's position based on a point
        /// </summary>
        /// <param name="point">Point for the new shape position</param>
        public override void UpdatePosition(Point point)
        {
            // The main shape and every child receive the same point, then a single redraw follows.
            if (Shape != null)
            {
                Shape.UpdatePosition(point);
            }
            foreach (IDrawableShape childShape in ChildShapes)
            {
                childShape.UpdatePosition(point);
            }
            RefreshDrawing();
        }

        /// <summary>
        /// Moves a shape by a specified horizontal and vertical amount
        /// </summary>
        /// <param name="deltaX">Horizontal amount to move</param>
        /// <param name="deltaY">Vertical amount to move</param>
        /// <param name="refreshDrawing">Flag to represent whether drawing needs to be refreshed.</param>
        protected override void MoveInternal(double deltaX, double deltaY, bool refreshDrawing)
        {
            // A move through the base path always translates the shape data.
            Move(deltaX, deltaY, refreshDrawing, true);
        }

        protected override void MoveToTop(IDrawableShape shape)
        {
            // Finds the highest child index among children whose layer priority equals the given
            // shape's, so the shape ends up topmost within its priority band without passing
            // higher-priority children. Example: children [A(p1), B(p2), C(p2), D(p3)] with B
            // given: maxIndx is 2 (C); removing B gives [A, C, D] and inserting at 2 gives [A, C,
            // B, D].
            int maxIndx = this.Children.OfType<IDrawableShape>().Where((childShape) =>
            {
                return childShape.LayerType.GetPriority() == (shape.LayerType.GetPriority());
            }).Max((childShape) =>
            {
                return this.Children.IndexOf(childShape as Visual);
            });
           
            this.Children.Remove(shape as Visual);
            this.Children.Insert(maxIndx, shape as Visual);
        }

        /// <summary>
        /// Moves a shape by a specified horizontal and vertical amount
        /// </summary>
        /// <param name="deltaX">Horizontal amount to move</param>
        /// <param name="deltaY">Vertical amount to move</param>
        /// <param name="refreshDrawing">Flag to represent whether drawing needs to be refreshed.</param>
        /// <param name="updateShapeData">Flag to represent whether to update the shapedata.</param>
        internal void Move(double deltaX, double deltaY, bool refreshDrawing, bool updateShapeData)
        {
            //See if the operation has been carried out by slecting strategy
            bool success = false;
            // The strategy gets the first chance; a false return means it did not handle the move.
            if (drawingStrategy != null)
            {
                success = ((DrawingStrategyBase)drawingStrategy).MoveShape(deltaX, deltaY);
                
            }
            //If the operation is not handled by the strategy perform the normal moving of shape
            if (!success)
            {
                // When updateShapeData is false, only the visuals move and the stored data stays
                // where it was.
                if (updateShapeData)
                {
                    ShapeData.Translate(deltaX, deltaY);
                }
                if (Shape != null)
                {
                    // Children are moved without their own refresh so that at most one redraw of
                    // the whole composite happens below.
                    Shape.Move(deltaX, deltaY, false);
                }
                foreach (IDrawableShape childShape in ChildShapes)
                {
                    childShape.Move(deltaX, deltaY, false);
                }
            }
            // Position is notified whether or not the strategy handled the move.
            OnPropertyChanged("Position");
            if (refreshDrawing)
            {
                RefreshDrawing();
            }
        }

        /// <summary>
        /// Insert a New Point after the point specified..
        /// </summary>
        /// <param name="index">Index of midpoint where to add the point.</param>
        /// <param name="point">New point that to be inserted</param>
        public override void InsertPoint(int index, Point point)
        {
            // The strategy path redraws at once, while the base path is left to do its own work.
            if (drawingStrategy != null)
            {
                ((DrawingStrategyBase)drawingStrategy).InsertPoint(index, point);
                RefreshDrawing();
            }
            else
            {
                base.InsertPoint(index, point);
            }
        }

        /// <summary>
        /// Removes the point.
        /// </summary>
        /// <param name="point">Point that holds the location point</param>
        public override void RemovePoint(Point point)
        {
            // Mirrors InsertPoint: strategy removal is followed by an immediate redraw.
            if (drawingStrategy != null)
            {
                ((DrawingStrategyBase)drawingStrategy).RemovePoint(point);
                RefreshDrawing();
            }
            else
            {
                base.RemovePoint(point);
            }
        }
        /// <summary>
        /// Add new point.
        /// </summary>
        /// <param name="point">Point that needs to be added.</param>
        public override void AddPoint(Point point)
        {
            // Unlike InsertPoint and RemovePoint, no redraw follows the strategy call here.
            if (drawingStrategy != null)
            {
                ((DrawingStrategyBase)drawingStrategy).AddPoint(point);
            }
            else
            {
                base.AddPoint(point);
            }
        }
        /// <summary>
        /// Commit the shape state after the action is Completed.
        /// </summary>
        /// <param name="revertLastPoint">Flag to signify whether the last point is taken into account or not</param>
        /// <param name="normalizeShapeOnly">Flag specifying if normalization needs to be performed.</param>
        /// <returns>Returns true if the shape has been committed successfully else false</returns>
        protected override bool CommitInternal(bool revertLastPoint, bool normalizeShapeOnly)
        {
            bool result = false;
            // The base commit runs only for a full commit, not for a normalization-only call.
            if (!normalizeShapeOnly)
            {
                result = base.CommitInternal(revertLastPoint, normalizeShapeOnly);
            }
            if (drawingStrategy != null)
            {
                result = (normalizeShapeOnly || result) && ((DrawingStrategyBase)drawingStrategy).NormalizeShape(revertLastPoint, normalizeShapeOnly);
            }
            return result;
        }

        /// <summary>
        /// Draws the geometry onto the drawing context
        /// </summary>
        /// <param name="drawingContext">Drawing context the geometry is to be drawn on</param>
        public override void Draw(DrawingContext drawingContext, Brush fillBrush)
        {
            // The null check comes before any drawing, so neither the strategy nor the children
            // are drawn with a missing context.
            if (drawingContext == null)
            {
                throw new ArgumentNullException("drawingContext");
            }
            if (drawingStrategy != null)
            {
                drawingStrategy.RefreshDrawing(drawingContext, fillBrush);
            }
            else
            {
                // Without a strategy, the main shape draws into the context while each child
                // redraws itself rather than drawing into this context.
                if (Shape != null)
                {
                    Shape.Draw(drawingContext);
                }
                foreach (IDrawableShape childShape in ChildShapes)
                {
                    childShape.RefreshDrawing();
                }
            }
            // The base drawing runs last, on top of what the strategy or main shape drew.
            base.Draw(drawingContext, fillBrush);
        }

        /// <summary>
        /// Set the drawing strategy for the composite shapessetting Configuration
        /// </summary>
        /// <param name="drawingStrategy">The new drawing strategy</param>
        /// <param name="disposeOldStrategy">Instructs the function to dispose an already set old strategy (if present) or not.</param>
        public void SetDrawingStrategy(IDrawingStrategy drawingStrategy, bool disposeOldStrategy = true)
        {
            // Reads the old strategy through the property before the field is overwritten.
            IDrawingStrategy oldStrategy = DrawingStrategy;
            //The child shape components are set on the old drawing strategy of the shape before  change or on copy paste action,
            //so we need to make sure that they are set on the new drawing strategy of the shape.
            var newShape = drawingStrategy.Shape;
            this.drawingStrategy = drawingStrategy;
            if (oldStrategy != null)
            {
                // Only components that were not auto-created are carried over; the new strategy is
                // expected to create its auto-created ones itself.
                oldStrategy.GetShapeAllComponents().Where(component => !component.IsAutoCreated).ForEach(shapeComponent => { this.drawingStrategy.AddChildShapeComponent(shapeComponent); });
            }
            this.drawingStrategy.Shape = this;
            if (newShape != null)
            {
                // Detaches the strategy from its previous owner, so disposing that owner will not
                // also dispose the strategy now used here. ReCreateShapeInternal relies on this
                // when its temporary shape is disposed.
                newShape.drawingStrategy = null;
            }
            // Callers that still need the old strategy pass false to keep it alive.
            if (oldStrategy != null && disposeOldStrategy)
            {
                oldStrategy.Dispose();
            }
        }

        #endregion Weird
        #region Rotate
        /// <summary>
        /// Gets the rotation anchor point
        /// </summary>
        /// <remarks>
        /// By default returns the GetCenterPoint.
        /// Shapes overriding it, can return their own anchor point.
        /// </remarks>
        /// <returns>Anchor point for the shape</returns>

        public override Point GetRotationAnchorPoint()
        {
            // Falls back to the base anchor, without consulting the main shape.
            if (drawingStrategy != null)
            {
                return drawingStrategy.GetRotationAnchorPoint();
            }
            else
            {
                return base.GetRotationAnchorPoint();
            }
        }
        #endregion Rotate

        #region Resize
        /// <summary>
        /// Gets the shape specific point at a particular co-ordinate
        /// </summary>
        /// <param name="shapePointType">Shape Point for which point is to be taken</param>
        /// <returns>The point at a particular co-ordinate</returns>
        protected override Point GetShapePointForInternal(ShapePointTypes shapePointType)
        {
            // Strategy first; there is no main-shape fallback for this query.
            if (drawingStrategy != null)
            {
                return drawingStrategy.GetShapePointFor(shapePointType);
            }
            return base.GetShapePointForInternal(shapePointType);
        }

        /// <summary>
        /// Gets the shape rectangle data from the shape point of shape
        /// </summary>
        /// <param name="shapeBoundsType">Indicates the shape bound of a shape required to be  returned</param>
        /// <returns>The bounding rectangle of the shape</returns>
        public override RectangleData GetBounds(ShapeBoundsTypes shapeBoundsType)
        {
            // Strategy, then main shape; only when both are absent are the composite's own bounds
            // computed from ShapeIncludesInBound.
            if (drawingStrategy != null)
            {
                return drawingStrategy.GetBounds(shapeBoundsType);
            }
            else if (Shape != null)
            {
                return Shape.GetBounds(shapeBoundsType);
            }
            return GetBoundsInternal();
        }
        #endregion Resize
        #region Drawing
        public IDrawingStrategy DrawingStrategy
        {
            get
            {
                return drawingStrategy;
            }
        }
        #endregion Drawing
        #region Undo
        /// <summary>
        /// Begins the operation to be reverted
        /// </summary>
        public override void StartRevertableOperation()
        {
            // A strategy that returns true has taken over the snapshot, and the centroid and angle
            // fields stay unchanged.
            bool performedOperation = false;
            if (drawingStrategy != null)
            {
                performedOperation = ((DrawingStrategyBase)drawingStrategy).StartRevertableOperation();
            }
            if (!performedOperation)
            {
                // These two values are what Undo later restores when the strategy does not handle
                // it.
                oldCentroidBeforeMove = this.GetCentroid();
                oldRotationAngle = this.GetShapeData().RotationAngle;
            }
        }
        /// <summary>
        /// To undo the shape move/Rotation operation on undo triggers for the shape. 
        /// </summary>
        public override void Undo()
        {
            bool performedOperation = false;
            if (drawingStrategy != null)
            {
                performedOperation = ((DrawingStrategyBase)drawingStrategy).Undo();
            }
            if (!performedOperation)
            {
                // The current centroid is read before the angle is restored, so the move-back is
                // computed from the position as it is now.
                Point newCentroidInfo = this.GetCentroid();
                this.GetShapeData().RotationAngle = oldRotationAngle;
                // Example: recorded centroid (100, 50) and current (130, 70) give a move of (-30,
                // -20). The move is skipped while no centroid has been recorded.
                if (oldCentroidBeforeMove.X != int.MinValue && oldCentroidBeforeMove.Y != int.MinValue)
                {
                    base.Move(oldCentroidBeforeMove.X - newCentroidInfo.X, (oldCentroidBeforeMove.Y - newCentroidInfo.Y), true);
                }
                // Reapplies the rotation for the restored angle about the current rotation point,
                // after the move-back.
                this.ApplyTransform(DrawingStyleFactory.GetShapeRotationTransform(this.GetShapeData().RotationAngle, this.GetShapePointFor(ShapePointTypes.Rotation)));
                // Checks the layer state through the layer controller type captured in
                // OnAddedInCanvas.
                if (Singleton<LayerInfoManager>.Instance.GetLayerInfo(layerControllerType, this.LayerType).LayerState == LayerState.Off)
                {
                    this.isNew = true;
                }
            }
        }
        #endregion Undo

        protected override void parentGraphicalItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Fixture names, emergency flags, fixture quantity or a recreated drawing data set
            // lead to a full rebuild, except while the shape is being deleted.
            if (e.PropertyName == "AssociatedFixtureName" ||
                e.PropertyName == "AssociatedFixtureGroupName" ||
                e.PropertyName == "IsSetAsEmergency" ||
                e.PropertyName == "IsEmergency" ||
                e.PropertyName == "TotalFixtureQuantity" ||
                e.PropertyName == "DrawingDataReCreated" && this.ParentGraphicalItem != null)
            {
                if (!IsDeleting)
                    ReCreateShape();
            }
            else if (e.PropertyName == "IsDeleted")
            {
                // Deletion of the parent item disposes the children but leaves the relation map as
                // it is.
                DisposeChildShapes();
            }
            else if (e.PropertyName == "AllConnectionsUpdated")
            {
                // Rebuilds the connections of the parent item on the renderer, without going
                // through this shape's canvas.
                FloorPlanRenderer.Instance.CreateAllConnections(this.ParentGraphicalItem as GraphicalDomainObjectBase);
            }
            else if (e.PropertyName == "ConnectionUpdated")
            {
                RecreateConnections();
            }
            else if (e.PropertyName == "PowerInformationUpdated"
                || e.PropertyName == "IsAssignmentWarningEnabled")
            {
                // Whether connections are rebuilt depends on the parent's item type; assignment
                // and power text are rebuilt in either case.
                if (this.ParentGraphicalItem != null && this.ParentGraphicalItem.GraphicalItemType.ShouldRecreateConnectionOnPowerInfoUpdated())
                {
                    RecreateConnections();
                }
                RecreateAssignmentAndPowerInformation();
            }
            // The strategy sees every property change, including those already handled above, and
            // it sees them before the base class does.
            var drawingStrategyBase = DrawingStrategy as DrawingStrategyBase;
            if (drawingStrategyBase != null)
            {
                drawingStrategyBase.ParentGraphicalItem_PropertyChanged(sender, e);
            }
            base.parentGraphicalItem_PropertyChanged(sender, e);
        }

        internal void ReCreateShape()
        {
            // Only runs on the shape's dispatcher thread; a call from any other thread does
            // nothing.
            if (this.Dispatcher.Thread == Thread.CurrentThread)
            {
                // While a grouping recreate operation is active, the grouping engine takes this
                // shape and the direct rebuild is skipped.
                if (groupingEngine != null && groupingEngine.IsGroupOperation(GroupingOperation.Recreate))
                {
                    groupingEngine.PerformOperation(GroupingOperation.Recreate,
                                                    new object[1] { this });
                    return;
                }

                ReCreateShapeInternal();
            }
        }

        /// <summary>
        /// Rebuilds the shape in place. It detaches from its container and asks the container for a
        /// fresh composite built from the same data and drawing type, then adopts that composite's
        /// data, main shape, layer, children and strategy. The object identity is kept for anyone
        /// holding a reference. Nothing is rebuilt without a parent canvas, but Position is still
        /// notified.
        /// </summary>
        private void ReCreateShapeInternal()
        {
            var drawingCanvas = GetParentDrawingCanvas();
            var containerShape = GetContainerShape();
            if (drawingCanvas != null)
            {
                var isInSelectedState = IsSelected;
                // The old relation is kept so the shape can be re-added under the same relation at
                // the end.
                var oldRelation = containerShape.RemoveShape(this);
                using (CompositeShape newShape = (CompositeShape)containerShape.CreateChildShape(ParentGraphicalItem, ShapeData, DrawingStrategy.DrawingType))
                {
                    ShapeData = newShape.ShapeData;
                    // The old main shape is disposed before the reference is switched to the new
                    // one.
                    Shape.Dispose();
                    LayerType = newShape.LayerType;
                    Shape = newShape.Shape;
                    isNew = newShape.isNew;
                    this.SupportedFeatureType = newShape.SupportedFeatureType;
                    List<IDrawableShape> childShapeCopy = newShape.ChildShapes.ToList();
                    List<IDrawableShape> childShapes = ChildShapes.ToList();
                    // More children in the new shape means the old children's transforms are
                    // passed to the new strategy; an equal count copies transforms pairwise by
                    // index; fewer children copies nothing.
                    if (childShapeCopy.Count > childShapes.Count)
                    {
                        newShape.drawingStrategy.ApplyTransformOnNewChildShapes(ChildShapes);
                    }
                    else if (childShapeCopy.Count == childShapes.Count)
                    {
                        CopyAnimation(childShapes, childShapeCopy);
                    }
                    // The new shape's visuals are cleared so its children can become visuals of
                    // this shape.
                    newShape.Children.Clear();
                    UpdateChildShapes(newShape);
                    //Calling all must be called after UpdateChildShapes because it clear the dlink
                    newShape.addBehaviorAndShapesMap.Clear();
                    IsChildShapeRecreationRequired = newShape.IsChildShapeRecreationRequired;
                    if (newShape.drawingStrategy != null)
                    {
                        // SetDrawingStrategy also detaches the strategy from the temporary shape,
                        // so disposing that shape leaves the strategy intact, and it disposes this
                        // shape's previous strategy.
                        SetDrawingStrategy(newShape.drawingStrategy);
                    }
                }
                // Re-parenting again passes the parent item down to the new main shape and the new
                // children.
                SetParentGraphicalItem(ParentGraphicalItem);
                containerShape.AddShape(this, oldRelation);
                // The grouping engine is fetched again for this shape's group id.
                SetGroupingEngine(drawingCanvas.GroupingEngineFactory.GetGroupingEngine(GetGroupId()));
                RefreshDrawing();
                // Selection is restored because removing and re-adding the shape does not keep it.
                if (isInSelectedState)
                {
                    drawingCanvas.SelectShapes(new[] { this }, false);
                }
            }
            OnPropertyChanged("Position");
        }

        /// <summary>
        /// Starts at the logical Parent and then walks up the visual tree until an IContainerShape
        /// is found; the result is null if none exists.
        /// </summary>
        private IContainerShape GetContainerShape()
        {
            DependencyObject parent = Parent;
            while (parent != null && !(parent is IContainerShape))
                parent = VisualTreeHelper.GetParent(parent);

            return parent as IContainerShape;
        }

        private void RecreateConnections()
        {
            // Without a parent canvas, connections are not rebuilt.
            var parentCanvas = GetParentDrawingCanvas();
            if (parentCanvas != null)
            {
                FloorPlanRenderer.Instance.RecreateConnectionsForShape(parentCanvas, ParentGraphicalItem);
            }
        }

        /// <summary>
        /// Each check matches at most one strategy type, so only the helpers of the current
        /// strategy run.
        /// </summary>
        private void RecreateAssignmentAndPowerInformation()
        {
            var deviceDrawingStrategy = drawingStrategy as DeviceDrawingStrategy;
            if (deviceDrawingStrategy != null)
            {
                deviceDrawingStrategy.CreateAssignmentOrPowerInformationForDevice();
                deviceDrawingStrategy.CreateCrossSystemAssignmentForDevice();
            }

            var shadeSwitchLegDrawingStrategy = drawingStrategy as ShadeSwitchLegDrawingStrategy;
            if (shadeSwitchLegDrawingStrategy != null)
            {
                // This strategy's helper is called with false; the other strategies' helpers take
                // no argument.
                shadeSwitchLegDrawingStrategy.CreateAssignmentOrPowerInformationForDevice(false);
            }

            var shadeSwitchLegStampingStrategy = drawingStrategy as ShadeSwitchLegStampingStrategy;
            if (shadeSwitchLegStampingStrategy != null)
            {
                shadeSwitchLegStampingStrategy.CreateAssignmentOrPowerInformationForDevice();
            }
        }
        /// <summary>
        /// Pairs old and new children by position and copies the old transform only where both have
        /// the same layer type. The caller ensures both lists have the same count.
        /// </summary>
        private void CopyAnimation(IList<IDrawableShape> oldShapes, IList<IDrawableShape> newShapes)
        {
            for (int indx = 0; indx < newShapes.Count; indx++)
            {
                if (newShapes[indx].LayerType.Equals(oldShapes[indx].LayerType))
                {
                    newShapes[indx].ApplyTransform(oldShapes[indx].ShapeTransform);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Children are disposed even when disposing is false, while the strategy is disposed
            // only on an explicit dispose.
            DisposeChildShapes();
            base.Dispose(disposing);
            if (disposing && drawingStrategy != null)
            {
                drawingStrategy.Dispose();
            }
        }
        /// <summary>
        /// Gets the bounding rectangle of the shape
        /// </summary>
        /// <returns>Returns the bounding rectangle of the shape</returns>
        protected override RectangleData GetBoundsInternal()
        {
            // Starts from inverted extremes so that the first contributing rectangle sets every
            // edge. If nothing contributes, for example no Parent flag and no children, the result
            // keeps Top = MaxValue and Bottom = MinValue.
            RectangleData returnRect = new RectangleData();
            returnRect.Top = double.MaxValue;
            returnRect.Bottom = double.MinValue;
            returnRect.Left = double.MaxValue;
            returnRect.Right = double.MinValue;

            // The Parent flag adds the main shape's bounds.
            if ((ShapeIncludesInBound & ShapeIncludesInBound.Parent) == ShapeIncludesInBound.Parent)
            {
                RectangleData parentRect = Shape.GetBounds();
                if (parentRect.Bottom > returnRect.Bottom)
                    returnRect.Bottom = parentRect.Bottom;
                if (parentRect.Top < returnRect.Top)
                    returnRect.Top = parentRect.Top;
                if (parentRect.Left < returnRect.Left)
                    returnRect.Left = parentRect.Left;
                if (parentRect.Right > returnRect.Right)
                    returnRect.Right = parentRect.Right;
            }

            // The Child flag, which the constructor sets, adds every child's bounds. Example:
            // children spanning 0–10 and 5–20 horizontally give Left 0 and Right 20.
            if ((ShapeIncludesInBound & ShapeIncludesInBound.Child) == ShapeIncludesInBound.Child)
            {
                foreach (IDrawableShape shape in ChildShapes)
                {
                    RectangleData childRect = shape.GetBounds();
                    if (childRect.Bottom > returnRect.Bottom)
                    {
                        returnRect.Bottom = childRect.Bottom;
                    }
                    if (childRect.Top < returnRect.Top)
                    {
                        returnRect.Top = childRect.Top;
                    }
                    if (childRect.Left < returnRect.Left)
                    {
                        returnRect.Left = childRect.Left;
                    }
                    if (childRect.Right > returnRect.Right)
                    {
                        returnRect.Right = childRect.Right;
                    }
                }
            }
            return returnRect;
        }

        public override void OnMouseOver(params object[] args)
        {
            // Goes only to the strategy; there is no base fallback.
            DrawingStrategy.OnMouseOver(args);
        }

        /// <summary>
        /// Applies a transform
        /// </summary>
        /// <param name="transform">Transform to be applied</param>
        protected override void ApplyTransformInternal(Transform transform)
        {
            // The transform is applied to this shape first, then to each child, and the strategy
            // is told last so it sees the updated children.
            base.ApplyTransformInternal(transform);
            foreach (IDrawableShape shape in ChildShapes)
            {
                shape.ApplyTransform(transform);
            }
            if (drawingStrategy != null)
            {
                drawingStrategy.HandleTransformUpdate();
            }
        }

        protected override void ShapeData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.ShapeData_PropertyChanged(sender, e);
            // A rotation change on an item for which IsShadeDrawn is true is also reported as a
            // Position change.
            if (e.PropertyName == "RotationAngle" && (ParentGraphicalItem).IsShadeDrawn())
            {
                OnPropertyChanged("Position");
            }
        }
        /// <summary>
        /// Handles opacity.
        /// </summary>
        /// <param name="opacityOption">Identifies whether the selection priority is required for the Shape</param>
        /// <param name="opacityLevel">OpacityLevel</param>
        public override void UpdateOpactity(OpacityOptions opacityOption, double opacityLevel)
        {
            base.UpdateOpactity(opacityOption, opacityLevel);
            // Only UIElementContainerShape children and the main shape follow the opacity; other
            // children keep their own.
            foreach (var blockChild in ChildShapes.OfType<UIElementContainerShape>())
            {
                blockChild.UpdateOpactity(opacityOption, opacityLevel);
            }
            if (Shape != null)
            {
                Shape.UpdateOpactity(opacityOption, opacityLevel);
            }
        }

        #region API method overriding
        public override void OnAddedInCanvas()
        {
            // Runs after the base so that GetParentDrawingCanvas now finds the canvas.
            base.OnAddedInCanvas();

            DrawingCanvas drawingCanvas = GetParentDrawingCanvas();
            if (drawingCanvas != null)
            {
                layerControllerType = drawingCanvas.DrawingLayerController.ControllerType;
            }

            // Replays the additions made while the shape had no canvas. Direct children now
            // register with their layer and subscribe to its state, other relations reach the
            // canvas, and nested composites and connection taps are handled in the same pass.
            foreach (KeyValuePair<ChildRelationType, List<IDrawableShape>> item in addBehaviorAndShapesMap)
            {

                foreach (IDrawableShape shape in item.Value)
                {
                    AddInChildrenBasedOnAddBehavior(shape, item.Key);
                    CompositeShape compositeShape = shape as CompositeShape;
                    if (compositeShape != null)
                    {
                        compositeShape.OnAddedInCanvas();
                    }
                    //Adding the child shape of the ConnectionShape as direct child as well
                    AddChildShapesOfConnection(shape, item.Key);
                }
            }
            RefreshDrawing();
        }
        #endregion
        /// <summary>
        /// Removes the child from every relation list that holds it and tells the child's layer the
        /// item is gone. The visual is not removed from Children here.
        /// </summary>
        internal void RemoveShape(IDrawableShape childShape)
        {
            foreach (ChildRelationType key in addBehaviorAndShapesMap.Keys)
            {
                if (addBehaviorAndShapesMap[key].Contains(childShape))
                {
                    addBehaviorAndShapesMap[key].Remove(childShape);
                    LayerItemCollectionChangedForDirectChild(childShape, GetLayerInfo(childShape), false);
                }
            }
        }

        /// <summary>
        /// Records the child in the map first, then places it according to its relation.
        /// </summary>
        internal void AddShape(IDrawableShape childShape, ChildRelationType addBehaviorType = ChildRelationType.DirectChild)
        {
            AddInInternalChildShapes(childShape, addBehaviorType);
            AddInChildrenBasedOnAddBehavior(childShape, addBehaviorType);
        }

        private void AddInInternalChildShapes(IDrawableShape childShape, ChildRelationType addBehaviorType)
        {
            // The list for a relation is created the first time that relation is used.
            if (addBehaviorAndShapesMap.ContainsKey(addBehaviorType))
            {
                addBehaviorAndShapesMap[addBehaviorType].Add(childShape);
                return;
            }
            addBehaviorAndShapesMap.Add(addBehaviorType, new List<IDrawableShape> { childShape });
        }

        private void AddInChildrenBasedOnAddBehavior(IDrawableShape shapeToAdd, ChildRelationType addBehaviorType)
        {
            if (addBehaviorType == ChildRelationType.DirectChild)
            {
                // Transparency is turned off for a direct child before it is placed.
                shapeToAdd.IsTransparencyAllowed = false;
                AddInDirectChildBasedOnLayerPriority(shapeToAdd);
                //Get the layer type of parent shape and the child shape, since we need to add it correctly to bound object collections
                //of layer.
                var dLinkLayerInfo = GetLayerInfo(shapeToAdd);
                if (dLinkLayerInfo != null)
                {
                    LayerItemCollectionChangedForDirectChild(shapeToAdd, dLinkLayerInfo, true);

                    // A direct child whose layer is off is taken out of the visuals right away,
                    // unless its layer is shown on selection regardless of state.
                    if (dLinkLayerInfo.LayerState == LayerState.Off && !dLinkLayerInfo.Type.IsShapeVisibleOnSelectionRegardlessOfState())
                    {
                        this.Children.Remove(shapeToAdd as Visual);
                    }

                    // The hook first unsubscribes, so replaying this step from OnAddedInCanvas
                    // still leaves only one handler on the layer info.
                    HookChildLayerInfoPropertyChange(dLinkLayerInfo, false);
                }
            }
            else
            {
                DrawingCanvas parentDrawingCanvas = GetParentDrawingCanvas();
                if (parentDrawingCanvas != null && CanAddShapeOnCanvas(shapeToAdd, parentDrawingCanvas))
                {
                    parentDrawingCanvas.AddShape(shapeToAdd);
                }
            }
        }

        private bool CanAddShapeOnCanvas(IDrawableShape shapeToAdd, DrawingCanvas parentCanvas)
        {
            // A shape whose layer is added only on selection reaches the canvas only when this
            // shape is selected, when this shape is on the Sensor layer, or when an active
            // connection drawing of the Connect handler starts from this shape.
            var canAdd = !shapeToAdd.LayerType.IsShapeAddedOnlyOnSelection() || IsSelected || LayerType == LayerType.Sensor;
            if (!canAdd && parentCanvas != null && parentCanvas.SelectedHandler != null && parentCanvas.SelectedHandler.Type == HandlerType.Connect)
            {
                canAdd = (parentCanvas.SelectedHandler as ConnectionHandler).ActiveDrawingShapes.Any(connectionShape => connectionShape.ConnectionSource == this);
            }
            return canAdd;
        }

        /// <summary>
        /// Inserts the shape before the first child whose layer priority is strictly higher, or
        /// appends it if there is none. Example: with child priorities [1, 2, 4], a priority-3
        /// shape goes before the 4. An equal-priority shape lands after its peers, and a shape
        /// already present is left where it is.
        /// </summary>
        private void AddInDirectChildBasedOnLayerPriority(IDrawableShape shapeToAdd)
        {
            IEnumerable<IDrawableShape> shapesOnCanvas = this.Children.OfType<IDrawableShape>();
            if (!shapesOnCanvas.Contains(shapeToAdd))
            {
                IDrawableShape shapeToInsert = shapesOnCanvas.FirstOrDefault(shape =>
                {
                    return shape.LayerType.GetPriority() > shapeToAdd.LayerType.GetPriority();
                });
                int index = shapeToInsert != null ? this.Children.IndexOf(shapeToInsert as Visual) : -1;
                if (index == -1)
                {
                    this.Children.Add(shapeToAdd as Visual);
                }
                else
                {
                    this.Children.Insert(index, shapeToAdd as Visual);
                }
            }
        }

        /// <summary>
        /// Null without a parent canvas. The lookup uses the child's layer type and the layer
        /// controller of the parent item, if any.
        /// </summary>
        private LayerInfo GetLayerInfo(IDrawableShape childShape)
        {
            LayerInfo layerInfo = null;
            DrawingCanvas parentCanvas = GetParentDrawingCanvas();
            if (parentCanvas != null)
            {
                var layerOwner = ParentGraphicalItem != null ? ParentGraphicalItem.GetLayerController() : null;
                layerInfo = parentCanvas.GetLayerInfo(childShape.LayerType, layerOwner);
            }
            return layerInfo;
        }

        /// <summary>
        /// Reports the child to its own layer info as added to or removed from the layer that this
        /// composite belongs to. Nothing is reported when either layer info or the parent layer
        /// cannot be found.
        /// </summary>
        private void LayerItemCollectionChangedForDirectChild(IDrawableShape childShape, LayerInfo childShapeLayerInfo, bool isAdded)
        {
            if (childShapeLayerInfo != null)
            {
                var parentCanvas = GetParentDrawingCanvas();
                if (parentCanvas != null)
                {
                    var parentLayerInfo = GetLayerInfo(this);
                    if (parentLayerInfo != null)
                    {
                        FloorPlan.Drawing.Layers.Layer parentLayer = null;
                        parentCanvas.DrawingLayerController.Layers.TryGetValue(parentLayerInfo, out parentLayer);
                        if (parentLayer != null)
                        {
                            if (isAdded)
                                childShapeLayerInfo.LayerItemCollectionChanged(parentLayer, NotifyCollectionChangedAction.Add, childShape);

                            else
                                childShapeLayerInfo.LayerItemCollectionChanged(parentLayer, NotifyCollectionChangedAction.Remove, childShape);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Unlike the canvas-based overload, the lookup goes through the LayerInfoManager singleton
        /// with the layerControllerType field, so it needs no parent canvas.
        /// </summary>
        private LayerInfo GetLayerInfo(IDrawableShape childShape, LayerControlerType layerController)
        {
            var layerOwner = ParentGraphicalItem != null ? ParentGraphicalItem.GetLayerController() : null;
            return Singleton<LayerInfoManager>.Instance.GetLayerInfo(layerControllerType, childShape.LayerType, layerOwner);
        }

        /// <summary>
        /// Always unsubscribes first, so repeated calls never leave more than one subscription.
        /// </summary>
        private void HookChildLayerInfoPropertyChange(LayerInfo layerInfo, bool isOnlyUnhookEventHandler)
        {
            layerInfo.PropertyChanged -= LayerInfo_PropertyChanged;
            if (!isOnlyUnhookEventHandler)
            {
                layerInfo.PropertyChanged += LayerInfo_PropertyChanged;
            }
        }

        void LayerInfo_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            LayerInfo changedLayerInfo = sender as LayerInfo;
            if (e.PropertyName == "LayerState")
            {
                ShowOrHideDirectChild(changedLayerInfo);
            }
            else if (e.PropertyName == "IsDisposed")
            {
                // A disposed layer info is unsubscribed and removed from the manager.
                changedLayerInfo.PropertyChanged -= LayerInfo_PropertyChanged;
                Singleton<LayerInfoManager>.Instance.Remove(changedLayerInfo);
            }
        }

        private bool HasReferenceTextAndIsParentCanvasInConnectionMode()
        {
            DrawingCanvas parent = GetParentDrawingCanvas();
            return parent != null && parent.SelectedHandler != null &&
                   (parent.SelectedHandler.Type == HandlerType.Connect && this.UIElementShapeType == UIElementShapeType.ReferenceText);
        }

        /// <summary>
        /// Queued on the dispatcher, so the change happens after the current work and on the UI
        /// thread. The visuals are copied into an array first because the loops below change
        /// Children.
        /// </summary>
        private void ShowOrHideDirectChild(LayerInfo layerInfo)
        {
            this.Dispatcher.BeginInvoke((System.Action)delegate
            {
                bool isLayerStateChanged = false;
                Visual[] visualArray = new Visual[this.Children.Count];
                this.Children.CopyTo(visualArray, 0);
                if (layerInfo.LayerState == LayerState.Off)
                {
                    foreach (Visual visual in visualArray)
                    {
                        if ((visual as IDrawableShape).LayerType == layerInfo.Type)
                        {
                            isLayerStateChanged = true;
                            this.Children.Remove(visual);
                        }
                    }
                }
                else
                {
                    // On switching on, shapes of higher priority are taken out and then added back
                    // after the matching direct children. This keeps the visuals ordered by layer
                    // priority. The query reads from the fixed snapshot array, so enumerating it
                    // twice yields the same shapes.
                    IEnumerable<IDrawableShape> higherPriorityShapes = visualArray.OfType<IDrawableShape>().Where((shape) =>
                    {
                        return shape.LayerType.GetPriority() > layerInfo.Type.GetPriority();
                    });
                    foreach (Visual visual in higherPriorityShapes)
                    {
                        this.Children.Remove(visual);
                    }
                    // Only children recorded as DirectChild in the map are brought back; visuals
                    // not in the map are not re-added here.
                    foreach (Visual visual in this.addBehaviorAndShapesMap.Where(map => map.Key == ChildRelationType.DirectChild).SelectMany(item => item.Value).Where((shape) =>
                        {
                            return shape.LayerType == layerInfo.Type;
                        }))
                    {
                        //to preserver the order of the children, we are remove the shape and reinsert it to the end
                        if (this.Children.Contains(visual))
                        {
                            this.Children.Remove(visual);
                        }
                        this.Children.Add(visual);
                        isLayerStateChanged = true;
                    }
                    foreach (Visual visual in higherPriorityShapes)
                    {
                        this.Children.Add(visual);
                    }
                }
                // A redraw happens only if a child of that layer was actually removed or added,
                // and the shape is selected or the layer type needs it.
                if ((this.IsSelected || IsRefreshRequiredOnLayerStateChange(layerInfo)) && isLayerStateChanged)
                {
                    RefreshDrawing();
                }
            });
        }
        /// <summary>
        /// Dimmer, regular lighting icon and fixture image layers always need a redraw. Reference
        /// text needs one only while the regular lighting icon layer is on, and the other listed
        /// layers only while they themselves are on; any other layer type needs none.
        /// </summary>
        private bool IsRefreshRequiredOnLayerStateChange(LayerInfo layerInfo)
        {
            //For Composite shape redraw is required for strike through effect to be drawn on display/when turning dimmer layer state is turned off
            bool result = false;
            switch (layerInfo.Type)
            {
                case LayerType.Dimmer:
                case LayerType.RegularLightingIcon:
                case LayerType.FixtureImage:
                    result = true;
                    break;
                case LayerType.ReferenceText:
                    result = IsLayerStateOn(LayerType.RegularLightingIcon);
                    break;
                case LayerType.DynamicDimmingIconIndicator:
                    result = IsLayerStateOn(LayerType.DynamicDimmingIconIndicator);
                    break;
                case LayerType.EmergencyDimmingIcon:
                    result = IsLayerStateOn(LayerType.EmergencyDimmingIcon);
                    break;
                case LayerType.MaxLoadLines:
                    result = IsLayerStateOn(LayerType.MaxLoadLines);
                    break;
            }
            return result;
        }

        private bool IsLayerStateOn(LayerType layerType)
        {
            DrawingCanvas parentDrawingCanvas = GetParentDrawingCanvas();
            // False without a parent canvas; otherwise the layer state comes from the canvas
            // controller's type.
            return parentDrawingCanvas != null &&
                Singleton<LayerInfoManager>.Instance.GetLayerInfo(parentDrawingCanvas.DrawingLayerController.ControllerType,
                    layerType).LayerState == LayerState.On;
        }

        /// <summary>
        /// Disposes the children and then empties the map; DisposeChildShapes alone keeps the map.
        /// </summary>
        internal void ClearAllChildShapes()
        {
            DisposeChildShapes();
            addBehaviorAndShapesMap.Clear();
        }

        /// <summary>
        /// Direct children are unhooked and disposed, all visuals are cleared, and canvas children
        /// are deleted from the canvas. The map itself is left unchanged.
        /// </summary>
        private void DisposeChildShapes()
        {
            RemovePropertyChangeOfAllDirectChildLayerInfos();
            this.Children.Clear();
            foreach (IDrawableShape shape in GetChildShapes(ChildRelationType.ParentCanvasChild))
            {
                shape.DeleteShape();
            }
        }

        private void RemovePropertyChangeOfAllDirectChildLayerInfos()
        {
            // For each direct child, the layer subscription and registration are undone before the
            // child is disposed.
            foreach (IDrawableShape childShape in GetChildShapes(ChildRelationType.DirectChild))
            {
                LayerInfo layerInfo = GetLayerInfo(childShape, layerControllerType);
                if (layerInfo != null)
                {
                    HookChildLayerInfoPropertyChange(layerInfo, true);
                    LayerItemCollectionChangedForDirectChild(childShape, layerInfo, false);
                }
                childShape.Dispose();
            }
        }

        /// <summary>
        /// Returns a copy, or an empty list for an unused relation, so loops over it are unaffected
        /// by later changes to the map.
        /// </summary>
        private List<IDrawableShape> GetChildShapes(ChildRelationType addBehaviourType)
        {
            var childShapes = new List<IDrawableShape>();
            if (addBehaviorAndShapesMap.ContainsKey(addBehaviourType))
            {
                childShapes.AddRange(addBehaviorAndShapesMap[addBehaviourType]);
            }
            return childShapes;
        }

        private void UpdateChildShapes(CompositeShape compositeShape)
        {
            // This shape's own children are disposed before the other composite's children are
            // added under the same relations.
            ClearAllChildShapes();
            foreach (KeyValuePair<ChildRelationType, List<IDrawableShape>> item in compositeShape.addBehaviorAndShapesMap)
            {
                foreach (IDrawableShape childShape in item.Value)
                {
                    AddShape(childShape, item.Key);
                }
            }

        }

        public override ReadOnlyCollection<UIElement> GetAssociatedUIChildren()
        {
            // Starts with this shape's own UI children, then adds those of every child shape,
            // which recurses through nested composites.
            List<UIElement> uiElementList = new List<UIElement>(uiChildren);
            uiElementList.AddRange(ChildShapes.SelectMany(shape => shape.GetAssociatedUIChildren()));
            return new ReadOnlyCollection<UIElement>(uiElementList);
        }

        /// <summary>
        /// Returns the containerShape for the latest past point after move
        /// </summary>
        /// <returns></returns>
        public IDrawableShape GetContainerShapeBeforeMove()
        {
            // Looks for the container under the centroid recorded by StartRevertableOperation.
            return DrawingUtilityFactory.GetDrawingUtility.GetFirstContainerOrAnyShapeOnPoint(GetParentDrawingCanvas(), oldCentroidBeforeMove,
                                                                                              SupportedFeatureType.Container) as
                IDrawableShape;
        }

        public override void RemoveFromCanvas()
        {
            // Each child's layer registration is removed before the child removes itself, and the
            // base removal runs last.
            foreach (var shape in ChildShapes)
            {
                LayerItemCollectionChangedForDirectChild(shape, GetLayerInfo(shape), false);
                shape.RemoveFromCanvas();
            }
            base.RemoveFromCanvas();
        }

        #region "IContainerShape Implementation"
        void IContainerShape.AddShape(IDrawableShape shape, ChildRelationType addBehaviorType)
        {
            this.AddShape(shape, addBehaviorType);
        }

        ChildRelationType IContainerShape.RemoveShape(IDrawableShape shape)
        {
            // Reads the relation before removal. When the shape is in no list, FirstOrDefault
            // yields the default pair, whose key is the enum's default value.
            ChildRelationType oldRelation = this.addBehaviorAndShapesMap.FirstOrDefault((kVP => kVP.Value.Contains(shape))).Key;
            this.RemoveShape(shape);
            return oldRelation;
        }

        IDrawableShape IContainerShape.CreateChildShape(GraphicalObjectBase graphicalItem, IDrawingData drawingData, DrawingType drawingType)
        {
            // Child creation goes to the strategy when there is one; otherwise the shape is
            // created directly from the graphical object.
            if (this.DrawingStrategy != null)
            {
                return this.DrawingStrategy.CreateChildShape(graphicalItem, drawingData, drawingType);
            }
            else
            {
                return DrawingShapeCreator.CreateShapeFromGraphicalObject(graphicalItem, drawingData, drawingType);
            }
        }
        #endregion
        #region IAnimatable Members
        protected override void ApplyClickEffectInternal()
        {
            // The click effect goes to the strategy if it implements IAnimatable, otherwise the
            // base effect applies; the two methods below follow the same pattern.
            var animatableDrawingStrategy = DrawingStrategy as IAnimatable;
            if (animatableDrawingStrategy != null)
            {
                animatableDrawingStrategy.ApplyClickEffect();
            }
            else
            {
                base.ApplyClickEffectInternal();
            }
        }
        protected override void ResetToDefaultInternal()
        {
            var animatableDrawingStrategy = DrawingStrategy as IAnimatable;
            if (animatableDrawingStrategy != null)
            {
                animatableDrawingStrategy.ResetToDefault();
            }
            else
            {
                base.ResetToDefaultInternal();
            }
        }
        public override void UpdateClickEffectOnMove()
        {
            var animatableDrawingStrategy = DrawingStrategy as IAnimatable;
            if (animatableDrawingStrategy != null)
            {
                animatableDrawingStrategy.UpdateClickEffectOnMove();
            }
            else
            {
                base.UpdateClickEffectOnMove();
            }
        }
        #endregion
        #region IShapeComponents implementation

        /// <summary>
        /// Adds the shape component.
        /// </summary>
        /// <param name="shapeComponent">The shape component.</param>
        public void AddShapeComponent(IShapeComponent shapeComponent)
        {
            // Without a strategy the component is ignored.
            if (DrawingStrategy != null)
            {
                DrawingStrategy.AddChildShapeComponent(shapeComponent);
                RefreshDrawing();
            }
        }

        /// <summary>
        /// Removes the shape component.
        /// </summary>
        /// <param name="shapeComponents">The shape components.</param>
        public void RemoveShapeComponents(IEnumerable<IShapeComponent> shapeComponents)
        {
            // Skipped once the shape is disposed, as well as when there is no strategy.
            if (DrawingStrategy != null && !this.IsDisposed)
            {
                DrawingStrategy.RemoveChildShapeComponents(shapeComponents);
                RefreshDrawing();
            }
        }

        /// <summary>
        /// Gets this shape's child components.
        /// </summary>
        public IEnumerable<IShapeComponent> GetShapeAllComponents()
        {
            if (DrawingStrategy != null && !this.IsDisposed)
            {
                return DrawingStrategy.GetShapeAllComponents();
            }
            // An empty list rather than null when there is no strategy or the shape is disposed.
            return new List<IShapeComponent>();
        }

        #endregion //IShapeComponents implementation

        /// <summary>
        /// Create UI Automation Properties
        /// </summary>
        public override CompositeDrawableShapeAutomationPeer CreateAutomationPeer()
        {
            return new CompositeDrawableShapeAutomationPeer(this);
        }

        #endregion //Functions
    }
}
