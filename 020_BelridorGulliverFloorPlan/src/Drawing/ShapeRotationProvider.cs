/*
 * Draws and drives the rotation handle of a canvas shape: a red line from the parent's rotation
 * anchor point, ending in an icon, along with the mouse-over and mouse-down cursors for it. The
 * handle is itself a shape that forwards bounds, centroid, shape points, geometry, shape data and
 * tracker updates to its parent, so hit testing and rotation act on the parent. Rotation writes
 * the new angle into the parent's shape data and applies a rotate transform to the parent. The
 * handle's own visual transform combines the canvas scale transform with that rotation. It listens
 * to the scale transform to redraw on zoom and must be disposed to drop that subscription.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.FloorPlan.Configuration;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;

namespace Belridor.Gulliver.FloorPlan.Drawing
{
    public class ShapeRotationProvider:Shape<IShapeData>
    {
        private IDrawableShape parentShape;
        private CanvasImage rotationAnchorIcon;
        private const string RotationAnchorIconBrushKey = "RotationAnchorIcon";
        /// <summary>
        /// Both cursors are static, built on first use and then shared by all instances.
        /// </summary>
        private static Cursor rotationAnchorMouseOver;
        private static Cursor rotationAnchorMouseDown;
        private const string RotationAnchorMouseDownBrushKey = "RotationAnchorMouseDown";
        private const string RotationAnchorMouseOverBrushKey = "RotationAnchorMouseOver";
        private ScaleTransform scaleTransform;

        public static Cursor RotationAnchorMouseOverCursor
        {
            get
            {
                if (rotationAnchorMouseOver == null)
                {
                    rotationAnchorMouseOver = CreateRotationAnchorCursors(RotationAnchorMouseOverBrushKey);
                }
                return rotationAnchorMouseOver;
            }
        }

        public static Cursor RotationAnchorMouseDownCursor
        {
            get
            {
                if (rotationAnchorMouseDown == null)
                {
                    rotationAnchorMouseDown = CreateRotationAnchorCursors(RotationAnchorMouseDownBrushKey);
                }
                return rotationAnchorMouseDown;
            }
        }

        /// <summary>
        /// The icon is loaded once per instance. Its height also sets how far the icon sits past
        /// the end of the line.
        /// </summary>
        private CanvasImage RotationAnchorIcon
        {
            get
            {
                if (rotationAnchorIcon == null)
                {
                    rotationAnchorIcon = CreateRotationAnchorIconBrush();
                }
                return rotationAnchorIcon;
            }
        }

        /// <summary>
        /// These values are read from the shared configuration on every access, so a configuration
        /// change takes effect on the next draw.
        /// </summary>
        private uint LengthOfRotationAnchor
        {
            get
            {
                return Singleton<FloorPlanShapeConfigurationManager>.Instance.DefaultShapeConfigurationValues.LengthOfRotationAnchor;
            }
        }

        private bool IsRotationAnchorConstant
        {
            get
            {
                return Singleton<FloorPlanShapeConfigurationManager>.Instance.DefaultShapeConfigurationValues.IsRotationAnchorConstant;
            }
        }
        private uint RotationAnchorMinZoomLevel
        {
            get
            {
                return Singleton<FloorPlanShapeConfigurationManager>.Instance.DefaultShapeConfigurationValues.RotationAnchorMinZoomLevel;
            }
        }

        /// <summary>
        /// The base receives the parent's shape data, and GetShapeData returns the same object, so
        /// the handle has no data of its own. The handle lives on the RotationAnchor layer and
        /// needs no domain object.
        /// </summary>
        public ShapeRotationProvider(IDrawableShape parentShape, ScaleTransform scaleTransform):base(parentShape.GetShapeData())
        {
            this.parentShape = parentShape;
            this.scaleTransform = scaleTransform;

            if (this.scaleTransform != null)
            {
                this.scaleTransform.Changed += ScaleTransform_Changed;
            }
            
            LayerType = LayerType.RotationAnchor;
            CanExistWithoutDomainObject = true;

            SupportedFeatureType = SupportedFeatureType.Child | SupportedFeatureType.RotationThumb | SupportedFeatureType.RotateTransform;
        }

        public override void Draw(DrawingContext drawingContext, Brush fillBrush)
        {
            // When the handle is hidden or there is no context, nothing of the handle is drawn,
            // but base.Draw still runs.
            if (IsRotationAnchorVisible() && drawingContext != null)
            {
                Point startPoint = parentShape.GetRotationAnchorPoint();

                if (scaleTransform != null && IsRotationAnchorConstant)
                {
                    // With a constant anchor, the anchor point is mapped through the inverse
                    // scale. ApplyTransformInternal puts the same scale into the visual transform,
                    // so once rendered the point lands back on the parent's anchor.
                    startPoint = scaleTransform.Inverse.Transform(startPoint);
                }

                Point anchorLineEndPoint, anchorCenterPoint;

                GetAnchorPoints(startPoint, out anchorLineEndPoint, out anchorCenterPoint);

                // Draw Line
                drawingContext.DrawLine(new Pen(Brushes.Red, 2d), startPoint, anchorLineEndPoint);
                // Draw Icon
                drawingContext.DrawEllipse(RotationAnchorIcon.Image, null, anchorCenterPoint, RotationAnchorIcon.Width / 2, RotationAnchorIcon.Height / 2);
            }
            base.Draw(drawingContext, fillBrush);
        }

        private void GetAnchorPoints(Point startPoint, out Point anchorLineEndPoint, out Point anchorStartPoint)
        {
            // The alignment sets the direction. The icon centre lies LengthOfRotationAnchor − 1 +
            // half the icon height from the start, shifted by 1 to the side. For example, with
            // Top, start (100,100), length 20 and icon height 16, the line ends at (100,80) and
            // the icon centre is at (101,73). Left and Right also use the icon height.
            switch (parentShape.AnchorAlignment)
            {
                case AnchorAlignment.Bottom:
                    anchorLineEndPoint = new Point(startPoint.X, startPoint.Y + LengthOfRotationAnchor);
                    anchorStartPoint = new Point(startPoint.X + 1, startPoint.Y +
                        (LengthOfRotationAnchor - 1 + RotationAnchorIcon.Height / 2));
                    break;
                case AnchorAlignment.Left:
                    anchorLineEndPoint = new Point(startPoint.X - LengthOfRotationAnchor, startPoint.Y);
                    anchorStartPoint = new Point(startPoint.X -
                        (LengthOfRotationAnchor - 1 + RotationAnchorIcon.Height / 2), startPoint.Y + 1);
                    break;
                case AnchorAlignment.Right:
                    anchorLineEndPoint = new Point(startPoint.X + LengthOfRotationAnchor, startPoint.Y);
                    anchorStartPoint = new Point(startPoint.X +
                        (LengthOfRotationAnchor - 1 + RotationAnchorIcon.Height / 2), startPoint.Y + 1);
                    break;
                case AnchorAlignment.Top:
                // Top and any other alignment point the handle upward.
                default:
                    anchorLineEndPoint = new Point(startPoint.X, startPoint.Y - LengthOfRotationAnchor);
                    anchorStartPoint = new Point(startPoint.X + 1, startPoint.Y -
                        (LengthOfRotationAnchor - 1 + RotationAnchorIcon.Height / 2));
                    break;
            }
        }

        public override Geometry UpdateTrackerPosition(int trackerIndex, Point point, bool refreshDrawing)
        {
            // The parent moves the tracker; the handle redraws itself only when refreshDrawing is
            // set.
            Geometry trackerGeometry = parentShape.UpdateTrackerPosition(trackerIndex, point, refreshDrawing);
            if (refreshDrawing)
            {
                RefreshDrawing();
            }
            return trackerGeometry;
        }

        protected override RectangleData GetBoundsInternal()
        {
            return parentShape.GetBounds();
        }

        protected override Point GetCentroidInternal()
        {
            return parentShape.GetCentroid();
        }
        protected override Point GetShapePointForInternal(ShapePointTypes shapePointType)
        {
            return parentShape.GetShapePointFor(shapePointType);
        }

        public override Geometry GetShapeGeometry(ShapeGeometryTypes geometryType = ShapeGeometryTypes.CompleteShapeGeometry)
        {
            // The requested geometry type is ignored, and the parent's complete geometry is always
            // returned.
            return parentShape.GetShapeGeometry(ShapeGeometryTypes.CompleteShapeGeometry);
        }

        protected override void ApplyRotationInternal(double angle, bool applySnapping)
        {
            // With snapping, the angle is replaced by the parent's snapped value for it. Without
            // snapping, it is added as a delta, so a current 30 with an angle of 15 gives 45.
            // Either way, the parent is then rotated about its Rotation shape point.
            var shapeData = parentShape.GetShapeData();
            if (applySnapping)
            {
                shapeData.RotationAngle = parentShape.GetSnappedAngle(angle);
            }
            else
            {
                shapeData.RotationAngle += angle;
            }
            
            parentShape.ApplyTransform(DrawingStyleFactory.GetShapeRotationTransform(shapeData.RotationAngle,
                parentShape.GetShapePointFor(ShapePointTypes.Rotation)));
        }

        public override IShapeData GetShapeData()
        {
            return parentShape.GetShapeData();
        }

        protected override void ApplyTransformInternal(Transform newTransform)
        {
            // Only the first RotateTransform in a group is kept, and other transforms are dropped.
            // The new group puts the scale first and the rotation second; input with no rotation
            // leaves only the scale, or an empty group.
            RotateTransform rotateTransform = null;
            TransformGroup transformGroup = newTransform as TransformGroup;
            if(transformGroup != null)
            {
                rotateTransform = transformGroup.Children.
                OfType<RotateTransform>().FirstOrDefault();
            }
            else
            {
                rotateTransform = newTransform as RotateTransform;
            }

            var visualTransform = new TransformGroup();
            if (scaleTransform != null && IsRotationAnchorConstant)
            {
                visualTransform.Children.Add(scaleTransform);
            }
            if (rotateTransform != null)
            {
                visualTransform.Children.Add(rotateTransform);
            }

            VisualTransform = visualTransform;
        }

        protected override void Dispose(bool disposing)
        {
            // The Changed handler holds a reference to this instance, so it is removed here. With
            // the scale transform cleared, IsRotationAnchorVisible returns false afterwards.
            if (disposing)
            {
                if (this.scaleTransform != null)
                {
                    this.scaleTransform.Changed -= ScaleTransform_Changed;
                    this.scaleTransform = null;
                }
            }

            base.Dispose(disposing);
        }

        private static Cursor CreateRotationAnchorCursors(string brushKey)
        {
            // The icon brush is cloned and painted into a rectangle of the image's size with a
            // transparent border. RefreshDrawing runs so that DrawingRectangle exists. The hot
            // spot is at the centre, so a 32×32 image gives (16,16).
            XAMLIconProvider xamlIconProvider = new XAMLIconProvider();
            CanvasImage image = xamlIconProvider.GetCanvasImage(new ControlStaticImageParam(brushKey));
            Brush imageBrush = image.Image.Clone();
            Rectangle cursorRectangle = new Rectangle(new RectangleData(0, 0, image.Width, image.Height));
            cursorRectangle.FillBrush = imageBrush;
            cursorRectangle.BorderColor = Colors.Transparent;
            cursorRectangle.RefreshDrawing();
            return CustomCursor.GetCursor(cursorRectangle,
                cursorRectangle.DrawingRectangle.Width, cursorRectangle.DrawingRectangle.Height, 1,
                (int)(cursorRectangle.DrawingRectangle.Width / 2),
                (int)(cursorRectangle.DrawingRectangle.Height / 2));
        }

        private CanvasImage CreateRotationAnchorIconBrush()
        {
            XAMLIconProvider xamlIconProvider = new XAMLIconProvider();
            return xamlIconProvider.GetCanvasImage(new ControlStaticImageParam(RotationAnchorIconBrushKey));
        }

        private void ScaleTransform_Changed(object sender, EventArgs e)
        {
            // Any change to the canvas scale transform, such as zooming, redraws the handle.
            RefreshDrawing();
        }

        private bool IsRotationAnchorVisible()
        {
            // The handle shows only when the anchor is constant, a scale transform exists, and
            // ScaleX is at most 100 divided by the minimum zoom level. A minimum of 50 allows
            // ScaleX up to 2, and a minimum of 0 yields positive infinity, so any ScaleX passes.
            return IsRotationAnchorConstant && scaleTransform != null && scaleTransform.ScaleX <= (100d / RotationAnchorMinZoomLevel);
        }
    }
}
