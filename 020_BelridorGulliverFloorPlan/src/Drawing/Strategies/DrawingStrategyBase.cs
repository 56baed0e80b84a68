/*
 * Base class for the drawing strategies that render a floor-plan CompositeShape. Each strategy is
 * bound to one shape through the Shape property and may hold a strategy-data object that is kept
 * informed of that shape's parent graphical item. Setting Shape moves the PropertyChanged
 * subscription from the old shape to the new one, so later parent changes also reach the data
 * object. Device strategies call the Create methods to rebuild warning icons: old child shapes on
 * the icon layer are removed and deleted, and new shapes from the provider are added, drawn and
 * rotated along with the parent. Derived classes supply RefreshDrawing and GetCentroid and
 * override whichever default virtual hooks they need.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.FloorPlan.Configuration;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using ContentAlignment = System.Drawing.ContentAlignment;

namespace Belridor.Gulliver.FloorPlan.Drawing.Strategies
{
    public abstract class DrawingStrategyBase : IDrawingStrategy
    {
        /// <summary>
        /// Checked through DrawingOnCanvasOrForReport and ShouldAddToLayer to decide whether icons
        /// are built and layers are assigned; it keeps its default value when the parameterless
        /// constructor is used.
        /// </summary>
        protected DrawingType drawingType;
        private CompositeShape shape;
        private bool isDisposed;

        /// <summary>
        /// Null when the parameterless constructor is used, which is why OnShapeChange and
        /// Shape_PropertyChanged test it before use.
        /// </summary>
        private readonly IDrawingStrategyData drawingStrategyData;

        /// <summary>
        /// Components whose container shape is refreshed each time Shape changes; both constructors
        /// create it empty, so it is never null after construction.
        /// </summary>
        protected List<IShapeComponent> childShapeComponents;

        protected DrawingStrategyBase(IDrawingStrategyData strategyData, DrawingType drawingType)
        {
            this.drawingStrategyData = strategyData;
            this.drawingType = drawingType;

            childShapeComponents = new List<IShapeComponent>();
        }

        protected DrawingStrategyBase()
        {
            childShapeComponents = new List<IShapeComponent>();
        }

        public CompositeShape Shape
        {
            get
            {
                return this.shape;
            }
            set
            {
                // The order matters: unhook from the old shape, swap in the new one, let
                // OnShapeChange push the new parent item and container to the data and components,
                // then subscribe to the new shape. Assigning the same instance does nothing.
                if (this.shape != value)
                {
                    this.HookShapePropertyChange(true);
                    this.shape = value;
                    this.OnShapeChange();
                    this.HookShapePropertyChange(false);
                }
            }
        }

        public virtual bool IsResizable { get { return true; } }

        public DrawingType DrawingType
        {
            get { return drawingType; }
        }

        public IDrawingStrategyData DrawingStrategyData
        {
            get
            {
                return drawingStrategyData;
            }
        }

        public abstract void RefreshDrawing(DrawingContext drawingContext, Brush fillBrush);

        public abstract Point GetCentroid();

        public virtual Geometry GetShapeGeometry(ShapeGeometryTypes geometryType = ShapeGeometryTypes.CompleteShapeGeometry)
        {
            return Shape.GetShapeGeometry(ShapeGeometryTypes.CompleteShapeGeometry);
        }

        public virtual void ApplyTransformOnNewChildShapes(IEnumerable<IDrawableShape> oldChildShapes)
        {
        }        

        protected bool DoNotNeedUnassignedIcon()
        {
            return this.drawingStrategyData.DoNotNeedUnassignedIcon();
        }

        /// <summary>
        /// Pushes the new shape's parent graphical item into the strategy data and points every
        /// ShapeComponentBase&lt;GraphicalDomainObjectBase&gt; component at the new container;
        /// components of other types are left untouched.
        /// </summary>
        protected virtual void OnShapeChange()
        {
            if (drawingStrategyData != null)
            {
                drawingStrategyData.SetParentGraphicalItem(this.shape?.ParentGraphicalItem);
            }

            if (childShapeComponents != null)
            {
                childShapeComponents.OfType<ShapeComponentBase<GraphicalDomainObjectBase>>().ForEach(
                sc => sc.UpdateContainerShape(shape));
            }
        }

        /// <summary>
        /// Rebuilds the power or unassigned icons only when drawing on the canvas or for a report.
        /// Old icons on the ControlStationDeviceOrLoadAssignment layer are always removed first, so
        /// repeated calls never stack icons. When there is no parent graphical item, the old icons
        /// are removed and none are added.
        /// </summary>
        internal void CreateAssignmentOrPowerInformationForDevice(bool isUnassignIconNeeded = false)
        {
            if (drawingType.DrawingOnCanvasOrForReport())
            {
                RemoveOldShapesFromLayer(LayerType.ControlStationDeviceOrLoadAssignment);

                var childShapes = new List<IDrawableShape>();

                if (Shape.ParentGraphicalItem != null)
                {
                    childShapes = AssignmentAndPowerInformationDrawingShapeProvider.Instance
                                                            .GetPowerInformationOrUnassignInformationDrawings(Shape, isUnassignIconNeeded).ToList();
                }

                AddShapes(childShapes);
            }
        }

        /// <summary>
        /// All children share one rotation transform, built from the shape data's RotationAngle
        /// around GetCentroid(), so the icons turn with the parent. Each child is registered as a
        /// direct child and drawn before the transform is applied. Example: at a 90 degree angle
        /// every new icon is rotated 90 degrees about that centroid.
        /// </summary>
        protected void AddShapes(IEnumerable<IDrawableShape> childShapes)
        {
            Transform shapeTransform = DrawingStyleFactory.GetShapeRotationTransform(Shape.GetShapeData().RotationAngle, GetCentroid());
                       
            childShapes.ForEach(
                    (IDrawableShape childShape) =>
                    {
                        Shape.AddShape(childShape, ChildRelationType.DirectChild);
                        childShape.RefreshDrawing();
                        childShape.ApplyTransform(shapeTransform);

                    });
        }

        protected void RemoveOldShapesFromLayer(LayerType layerType)
        {
            // ToList takes a snapshot, so RemoveShape can change ChildShapes while the matches are
            // processed.
            Shape.ChildShapes.Where(childShape => childShape.LayerType == layerType)
                             .ToList().ForEach((childShape) =>
                             {
                                 // Each match is dropped from the logical child list, then from
                                 // the visual children if it is there, and is then deleted.
                                 Shape.RemoveShape(childShape);

                                 if (childShape is Visual visual && Shape.Children.Contains(visual))
                                 {
                                     Shape.Children.Remove(visual);
                                 }

                                 childShape.DeleteShape();
                             });
        }

        /// <summary>
        /// Same remove-then-add cycle as the power icons, but on the CrossSystemAssignment layer
        /// and using the provider's assignment warning icon.
        /// </summary>
        internal void CreateCrossSystemAssignmentForDevice()
        {
            if (drawingType.DrawingOnCanvasOrForReport())
            {
                RemoveOldShapesFromLayer(LayerType.CrossSystemAssignment);

                List<IDrawableShape> childShapes = new List<IDrawableShape>();

                if (Shape.ParentGraphicalItem != null)
                {
                    childShapes.AddRange(AssignmentAndPowerInformationDrawingShapeProvider.Instance.GetAssignmentWarningIcon(Shape));
                }

                AddShapes(childShapes);
            }
        }

        /// <summary>
        /// Always unsubscribes first, so the handler is never attached twice to one shape; true
        /// only detaches, while false detaches and then reattaches. Does nothing while no shape is
        /// set.
        /// </summary>
        private void HookShapePropertyChange(bool isOnlyUnhookEventHandler)
        {
            if (this.shape != null)
            {
                this.shape.PropertyChanged -= new PropertyChangedEventHandler(this.Shape_PropertyChanged);
                if (!isOnlyUnhookEventHandler)
                {
                    this.shape.PropertyChanged += new PropertyChangedEventHandler(this.Shape_PropertyChanged);
                }
            }
        }

        /// <summary>
        /// Keeps the strategy data's parent item in step when the shape's parent graphical item is
        /// replaced after the shape was assigned.
        /// </summary>
        protected virtual void Shape_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ParentGraphicalItem" && drawingStrategyData != null)
            {
                drawingStrategyData.SetParentGraphicalItem(this.shape.ParentGraphicalItem);
            }
        }

        /// <summary>
        /// Works on a clone so the caller's brush is not changed. A DrawingBrush copy is set to
        /// fill its area, and the copy is frozen so it can no longer be modified and can be shared
        /// across threads.
        /// </summary>
        protected static internal Brush CloneDrawingBrush(Brush imageBrush)
        {
            Brush copyOfBrush = imageBrush.Clone();

            if (copyOfBrush is DrawingBrush)
            {
                ((DrawingBrush)copyOfBrush).Stretch = Stretch.Fill;
            }

            copyOfBrush.Freeze();

            return copyOfBrush;
        }

        /// <summary>
        /// Keeps a shape anchored at shapeData.Point. It finds the point of the current bounds
        /// named by the stored PointPosition, moves the strategy's Shape by the difference, then
        /// lets UpdatePointData re-express the anchor at fixedPointPosition. Example: a stored
        /// TopLeft point (100, 50) with bounds left 90 and top 40 gives a move of (10, 10).
        /// Alignments with no case here, such as TopCenter, leave both deltas at zero, so nothing
        /// moves.
        /// </summary>
        protected void UpdateShapePositionForSinglePointData(IDrawableShape shape, ContentAlignment fixedPointPosition, SinglePointData shapeData)
        {
            RectangleData rectangleBound = shape.GetBounds();
            Point centerPoint = shape.GetCentroid();

            double deltaX = 0.0;
            double deltaY = 0.0;


            switch (shapeData.PointPosition)
            {
                case ContentAlignment.TopLeft:
                    deltaX = shapeData.Point.X - rectangleBound.Left;
                    deltaY = shapeData.Point.Y - rectangleBound.Top;
                    break;

                case ContentAlignment.TopRight:
                    deltaX = shapeData.Point.X - rectangleBound.Right;
                    deltaY = shapeData.Point.Y - rectangleBound.Top;
                    break;

                case ContentAlignment.BottomLeft:
                    deltaX = shapeData.Point.X - rectangleBound.Left;
                    deltaY = shapeData.Point.Y - rectangleBound.Bottom;
                    break;
                case ContentAlignment.BottomCenter:
                    deltaX = shapeData.Point.X - centerPoint.X;
                    deltaY = shapeData.Point.Y - rectangleBound.Bottom;
                    break;
                case ContentAlignment.BottomRight:
                    deltaX = shapeData.Point.X - rectangleBound.Right;
                    deltaY = shapeData.Point.Y - rectangleBound.Bottom;
                    break;
                case ContentAlignment.MiddleCenter:
                    deltaX = shapeData.Point.X - centerPoint.X;
                    deltaY = shapeData.Point.Y - centerPoint.Y;
                    break;
            }

            if (deltaX != 0.0 || deltaY != 0.0)
            {
                Shape.Move(deltaX, deltaY);
            }

            // Bounds and centroid are read again here because the move above changed them.
            UpdatePointData(shape.GetBounds(), shape.GetCentroid(), fixedPointPosition, shapeData);
        }

        /// <summary>
        /// Rewrites the anchor only when the wanted position differs from the stored one; otherwise
        /// the stored point already matches the shape after the move. Example: switching from
        /// TopLeft to BottomRight on bounds with right 150 and bottom 90 stores (150, 90) with
        /// BottomRight. A fixedPointPosition with no case leaves the data unchanged.
        /// </summary>
        private void UpdatePointData(RectangleData rectangleBound, Point centerPoint, ContentAlignment fixedPointPosition, SinglePointData shapeData)
        {
            if (fixedPointPosition != shapeData.PointPosition)
            {
                switch (fixedPointPosition)
                {
                    case ContentAlignment.TopLeft:
                        shapeData.Point = new Point(rectangleBound.Left, rectangleBound.Top);
                        shapeData.PointPosition = ContentAlignment.TopLeft;
                        break;

                    case ContentAlignment.TopRight:
                        shapeData.Point = new Point(rectangleBound.Right, rectangleBound.Top);
                        shapeData.PointPosition = ContentAlignment.TopRight;
                        break;

                    case ContentAlignment.BottomLeft:
                        shapeData.Point = new Point(rectangleBound.Left, rectangleBound.Bottom);
                        shapeData.PointPosition = ContentAlignment.BottomLeft;
                        break;
                    case ContentAlignment.BottomCenter:
                        shapeData.Point = new Point(centerPoint.X, rectangleBound.Bottom);
                        shapeData.PointPosition = ContentAlignment.BottomCenter;
                        break;

                    case ContentAlignment.BottomRight:
                        shapeData.Point = new Point(rectangleBound.Right, rectangleBound.Bottom);
                        shapeData.PointPosition = ContentAlignment.BottomRight;
                        break;
                    case ContentAlignment.MiddleCenter:
                        shapeData.Point = centerPoint;
                        shapeData.PointPosition = ContentAlignment.MiddleCenter;
                        break;
                }
            }
        }

        /// <summary>
        /// Returns a placeholder rectangle with a transparent border. It gets the parent shape's
        /// layer and every shape transform only when the drawing type adds shapes to a layer.
        /// </summary>
        protected Rectangle GetEmptyImageShape()
        {
            Rectangle emptyShapeOnFloorPlan = new Belridor.Gulliver.FloorPlan.Drawing.Shapes.Rectangle()
            {
                BorderColor = System.Windows.Media.Colors.Transparent
            };

            if (drawingType.ShouldAddToLayer())
            {
                emptyShapeOnFloorPlan.LayerType = Shape.LayerType;
                emptyShapeOnFloorPlan.SupportedFeatureType = SupportedFeatureTypeExtensions.GetAllShapeTransfroms();
            }

            return emptyShapeOnFloorPlan;
        }

        /// <summary>
        /// Places the rotation handle above the shape, centred horizontally on the bounds and
        /// raised by half the tracker shape width. Example: bounds with left 0, right 100 and top
        /// 50, and a width of 10, give (50, 45).
        /// </summary>
        public virtual Point GetRotationAnchorPoint()
        {
            var shapeBound = Shape.GetBounds();
            return new Point((shapeBound.Left + shapeBound.Right) / 2, shapeBound.Top - Singleton<FloorPlanShapeConfigurationManager>.Instance.TrackerShapeConfiguration.ShapeDimension.Width / 2);
        }
        public virtual Point GetShapePointFor(ShapePointTypes shapePointType = ShapePointTypes.Default)
        {
            return GetCentroid();
        }
        
        public virtual RectangleData GetBounds(ShapeBoundsTypes shapeBoundsType = ShapeBoundsTypes.Default)
        {
            return Shape.GetBounds();
        }

        public virtual void HandleTransformUpdate()
        {
        }

        public virtual void ParentGraphicalItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// The default hooks below do little: no child shape is created, NormalizeShape reports
        /// success, and MoveShape, StartRevertableOperation and Undo report that nothing was done.
        /// </summary>
        public virtual IDrawableShape CreateChildShape(GraphicalObjectBase graphicalItem, IDrawingData drawingData, DrawingType drawingType)
        {
            return null;
        }

        public virtual void OnMouseOver(params object[] args)
        {
        }

        public virtual void AddPoint(Point point)
        {
        }

        public virtual void InsertPoint(int index, Point point)
        {
        }

        public virtual void RemovePoint(Point point)
        {
        }

        public virtual bool NormalizeShape(bool revertLastPoint, bool normalizeShapeOnly)
        {
            return true;
        }

        public virtual bool MoveShape(double deltaX, double deltaY) { return false; }

        public virtual bool StartRevertableOperation()
        {
            return false;
        }

        public virtual bool Undo()
        {
            return false;
        }

        public virtual void ShapeSelectionChanged()
        {
        }
        /// <summary>
        /// The isDisposed guard makes repeated calls harmless, and GC.SuppressFinalize runs only on
        /// the first call.
        /// </summary>
        public void Dispose()
        {
            if (!this.isDisposed)
            {
                this.Dispose(true);
                GC.SuppressFinalize(this);
            }
        }

        /// <summary>
        /// Only detaches the PropertyChanged handler from the current shape; the flag is set on
        /// both the disposing and the finalizer paths.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (this.isDisposed)
            {
                return;
            }

            if (disposing)
            {
                if (shape != null)
                {
                    this.shape.PropertyChanged -= this.Shape_PropertyChanged;
                }
            }
            this.isDisposed = true;
        }

        public virtual void AddChildShapeComponent(IShapeComponent shapeComponent)
        {
        }

        /// <summary>
        /// Disposes every given component, including ones not held in the list, then removes from
        /// the list those that appear in the sequence.
        /// </summary>
        public virtual void RemoveChildShapeComponents(IEnumerable<IShapeComponent> shapeComponents)
        {
            shapeComponents.ForEach(cs => cs.Dispose());
            this.childShapeComponents.RemoveAll(component => shapeComponents.Contains(component));
        }

        /// <summary>
        /// Returns the live list rather than a copy, so callers see later additions and removals.
        /// </summary>
        public IEnumerable<IShapeComponent> GetShapeAllComponents()
        {
            return childShapeComponents;
        }
    }
}
