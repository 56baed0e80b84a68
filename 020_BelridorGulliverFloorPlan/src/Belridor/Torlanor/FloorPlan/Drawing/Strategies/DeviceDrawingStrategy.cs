/*
 * Builds and paints a device's composite shape on the floor-plan canvas: the outer rectangle is an
 * invisible frame, and its children are the symbol images plus every label, pattern and marker
 * attached to the device. RefreshDrawing drives the work. AddChildShapes rebuilds all children
 * only when the shape sets IsChildShapeRecreationRequired, and otherwise just refreshes the load
 * text. The outer rectangle is then stretched to the children's bounds, the name label is moved
 * below it, and each child redraws itself. Two lazily cached values are shared across calls: the
 * load decorator and the canvas layer-controller type. The drawing type decides which parts
 * appear, with ghost-image previews getting fewer interaction features.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.FloorPlan.Configuration;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Drawing.Layers;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Shape = Belridor.Gulliver.FloorPlan.Drawing.Shapes;

namespace Belridor.Gulliver.FloorPlan.Drawing.Strategies
{
    /// <summary>
    /// Strategy for single-point device shapes; Shape.Shape is always treated as a Rectangle, and
    /// its ChildShapes list is rebuilt on demand, with the first child being the main image or
    /// faceplate rectangle.
    /// </summary>
    public class DeviceDrawingStrategy : DrawingStrategyBase
    {
        /// <summary>
        /// Vertical gap between the bottom of the outer rectangle and the top of the device-name
        /// label when the device is unrotated or turned by an exact quarter turn.
        /// </summary>
        private const double DefaultDeviceNameMargin = 4;
        /// <summary>
        /// Larger gap used when the rotation angle is not 90, 180, 270 or 360, measured from the
        /// rotated corner rather than the plain bottom edge.
        /// </summary>
        private const double DefaultDeviceNameMarginOnRotation = 5.5;
        /// <summary>
        /// Opacity given to images attached at anchor points, so the main symbol stays dominant.
        /// </summary>
        private const double ChildDeviceShapeOpacity = 0.6;
        /// <summary>
        /// Created lazily by ShapeLoadDecorator; once built it is kept for the life of this
        /// strategy, but while it is null the creation condition is checked again on every access.
        /// </summary>
        private ShapeLoadInfoDecorator shapeLoadDecorator;
        /// <summary>
        /// Cached once a parent canvas is found; stays null, and is looked up again, while the
        /// shape has no canvas.
        /// </summary>
        private LayerControlerType? layerControllerType;
        /// <summary>
        /// Leftward shift applied to the start of the PPDV connector line after the standard
        /// placement.
        /// </summary>
        private const double TelneriaTELI_PPDV_Connection_HorizontalOffset = 2;

        /// <summary>
        /// Builds the strategy data from explicit images and an optional template; name
        /// repositioning is enabled by default and can be switched off through the internal
        /// property.
        /// </summary>
        public DeviceDrawingStrategy(GraphicalItemType graphicalItemType, IEnumerable<CanvasImage> imageSources, DrawingType drawingType, DeviceTemplateReadOnly deviceTemplate = null)
            : base(new DeviceDrawingStrategyData(graphicalItemType, imageSources, drawingType, deviceTemplate), drawingType)
        {
            CanUpdateDeviceNameShapePosition = true;
        }

        /// <summary>
        /// Same as the other constructor but derives the strategy data from model info; name
        /// repositioning is again enabled.
        /// </summary>
        public DeviceDrawingStrategy(GraphicalItemType graphicalItemType, DrawingType drawingType, Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo deviceModelInfo, IEnumerable<CanvasImage> imageSources)
           : base(new DeviceDrawingStrategyData(graphicalItemType, drawingType, deviceModelInfo, imageSources), drawingType)
        {
            CanUpdateDeviceNameShapePosition = true;
        }

        /// <summary>
        /// Devices keep their image size, so the canvas offers no resize handles for them.
        /// </summary>
        public override bool IsResizable
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Typed view of the base data; both constructors always supply a
        /// DeviceDrawingStrategyData, so this cast does not yield null here.
        /// </summary>
        private DeviceDrawingStrategyData DeviceDrawingStrategyData
        {
            get
            {
                return this.DrawingStrategyData as DeviceDrawingStrategyData;
            }
        }

        /// <summary>
        /// The device is anchored at its centre when its single-point data is turned into a
        /// position in RefreshDrawing.
        /// </summary>
        private System.Drawing.ContentAlignment FixedPointPosition
        {
            get
            {
                return System.Drawing.ContentAlignment.MiddleCenter;
            }
        }

        /// <summary>
        /// The decorator exists only when the device has zones, or when drawing a ghost image while
        /// a same-circuit stamping fixture is waiting to be appended; otherwise callers get null
        /// and skip all load-text work.
        /// </summary>
        private ShapeLoadInfoDecorator ShapeLoadDecorator
        {
            get
            {
                if (shapeLoadDecorator == null)
                {
                    // The && binds tighter than ||, so the stamping fixture only counts in
                    // ghost-image drawing, while a zone enables the decorator for every drawing
                    // type.
                    if (this.DeviceDrawingStrategyData.IsZoneExists || this.drawingType == DrawingType.DrawingForGhostImage && Singleton<SameCircuitLoadsStampingHandler>.Instance.FixtureShapeToAppend != null)
                    {
                        shapeLoadDecorator = new ShapeLoadInfoDecorator();
                    }
                }
                return shapeLoadDecorator;
            }
        }

        /// <summary>
        /// Read from the parent drawing canvas's layer controller; passed to SwitchLegStyleProvider
        /// so switch-leg styling can depend on the active layer view.
        /// </summary>
        private LayerControlerType? LayerControllerType
        {
            get
            {
                if (layerControllerType == null)
                {
                    layerControllerType = Shape.GetParentDrawingCanvas()?.DrawingLayerController.ControllerType;
                }
                return layerControllerType;
            }
        }

        /// <summary>
        /// When false, the outer-rectangle update leaves the name label where it is; the internal
        /// overload below can still position it explicitly.
        /// </summary>
        internal bool CanUpdateDeviceNameShapePosition
        {
            get; set;
        }

        /// <summary>
        /// Order matters: children must exist before the outer rectangle can be fitted to them, and
        /// the fitted frame must exist before the single-point data is used to place the shape
        /// around its centre via the first child.
        /// </summary>
        public override void RefreshDrawing(DrawingContext drawingContext, System.Windows.Media.Brush fillBrush)
        {            
            // Rebuilds or refreshes children depending on IsChildShapeRecreationRequired.
            AddChildShapes();
            // Also moves the name label below the new frame, so the label follows any change in
            // child bounds.
            UpdateOuterRectangleCoordinatesWithChildShape();
            UpdateShapePositionForSinglePointData(Shape.ChildShapes.ElementAt(0), FixedPointPosition, (SinglePointData)Shape.ShapeData);

            ((Belridor.Gulliver.FloorPlan.Drawing.Shapes.Rectangle)Shape.Shape).Draw(drawingContext);
            // Children draw themselves after the frame, so they paint over it.
            foreach (IDrawableShape childShape in Shape.ChildShapes)
            {
                childShape.RefreshDrawing();
            }
        }

        /// <summary>
        /// While another shape hovers over this device, the first argument is passed to the
        /// decorator so it can preview a load merge; with no decorator, hovering has no effect.
        /// </summary>
        public override void OnMouseOver(params object[] args)
        {
            if (ShapeLoadDecorator != null)
            {
                ShapeLoadDecorator.UpdateShapeForMerge(args?[0] as IDrawableShape);
            }
        }

        #region Child devices                 

        #region Child shape related methods

        /// <summary>
        /// A full rebuild clears every child and decorator text, then adds parts in a fixed order.
        /// The images must come first because the attached-image methods look up the first
        /// Rectangle child, and the name label reads the main rectangle's bottom. The flag is
        /// cleared at the end, so the next refresh only updates load text.
        /// </summary>
        private void AddChildShapes()
        {
            if (Shape.IsChildShapeRecreationRequired)
            {
                Shape.ClearAllChildShapes();
                this.ClearDeviceLoadTextShapes();
                // Devices that need a faceplate lay their images side by side; other devices use
                // one main image with optional anchored children.
                if (this.DeviceDrawingStrategyData.IsFaceplateRequired)
                {
                    this.AddChildControlStationDeviceShapes();
                }
                else
                {
                    this.AddNonControlStationDevices();
                }
                // Loop names are added only while the recreation flag is still true, which is why
                // this call comes before the flag is reset.
                this.AddShapeForLoopNameIfRequired();
                this.AddCoveragePatternsForDevice();
                this.CreateAssignmentOrPowerInformationForDevice();
                this.AddWarningShapeIfNeeded(this.Shape.ParentGraphicalItem as GraphicalDomainObjectBase);
                this.CreateDeviceLoadTextShapes();
                this.CreateDeviceNameTextShape();
                this.CreateELCDShape();
                this.CreatePOEIShapeForJanus();
                this.CreatePPDVShapeForTelneriaELI();
                Shape.IsChildShapeRecreationRequired = false;
            }
            else
            {
                // Without a rebuild, only the ballast and zone text are brought up to date with
                // the current frame and merge state.
                this.UpdateDeviceLoadTextShapes();
            }
        }
        /// <summary>
        /// Attaches the ELCD image to the right of the device when the data allows it, joined by a
        /// short horizontal connector line.
        /// </summary>
        private void CreateELCDShape()
        {
            if (DeviceDrawingStrategyData.CanShowELCDImage()
                && DeviceDrawingStrategyData.CanvasElcdImage != null)
            {
                // adding imageshape relative to Device.
                var rectangle = Shape.ChildShapes.OfType<Shape.Rectangle>().FirstOrDefault();
                // The outer frame is set to the first Rectangle child's drawing rectangle before
                // DrawImageAndDeviceConnection reads Shape.GetBounds() for placement.
                if (rectangle != null)
                    ((Shape.RectangleBase)Shape.Shape).BoundingFrame = new Rect(rectangle.DrawingRectangle.TopLeft, rectangle.DrawingRectangle.BottomRight);

                var imageSource = DeviceDrawingStrategyData.CanvasElcdImage;
                var line = this.AddLineBetweenDeviceAndImage();
                var imageShape = this.AddImageShape(imageSource);
                DrawImageAndDeviceConnection(line, imageShape);
            }
        }

        /// <summary>
        /// Attaches the LPOEI image to the right of the device in the same way as the ELCD image,
        /// guarded by CanShowLPOEIImage.
        /// </summary>
        private void CreatePOEIShapeForJanus()
        {
            if (DeviceDrawingStrategyData.CanShowLPOEIImage()
                && DeviceDrawingStrategyData.CanvasLPOEIImage != null)
            {
                // adding imageshape relative to Device.
                var rectangle = Shape.ChildShapes.OfType<Shape.Rectangle>().FirstOrDefault();
                // As for the ELCD image, the outer frame is matched to the first Rectangle child
                // before placement.
                if (rectangle != null)
                    ((Shape.RectangleBase)Shape.Shape).BoundingFrame = new Rect(rectangle.DrawingRectangle.TopLeft, rectangle.DrawingRectangle.BottomRight);
                
                if (DeviceDrawingStrategyData.CanvasLPOEIImage != null)
                {
                    var imageSource = DeviceDrawingStrategyData.CanvasLPOEIImage;
                    var line = this.AddLineBetweenDeviceAndImage();
                    var imageShape = this.AddImageShape(imageSource);
                    DrawImageAndDeviceConnection(line, imageShape);
                }               
            }
        }

        /// <summary>
        /// Attaches the PPDV image whenever the data provides one, with no extra visibility check,
        /// then nudges its connector and image.
        /// </summary>
        private void CreatePPDVShapeForTelneriaELI()
        {
            if (DeviceDrawingStrategyData.CanvasPPDVImage != null)
            {
                
                // adding imageshape relative to Device.
                var rectangle = Shape.ChildShapes.OfType<Shape.Rectangle>().FirstOrDefault();
                if (rectangle != null)
                    ((Shape.RectangleBase)Shape.Shape).BoundingFrame = new Rect(rectangle.DrawingRectangle.TopLeft, rectangle.DrawingRectangle.BottomRight);

                var imageSource = DeviceDrawingStrategyData.CanvasPPDVImage;
                var line = this.AddLineBetweenDeviceAndImage();
                var imageShape = this.AddImageShape(imageSource);
                DrawImageAndDeviceConnection(line, imageShape);

                // After standard placement, the line start moves 2 units left; for example a start
                // at (50, 30) becomes (48, 30), so the line reaches slightly into the device.
                line.Start = new Point(line.Start.X - TelneriaTELI_PPDV_Connection_HorizontalOffset, line.Start.Y);
                // Trims the placed image by 2 units at the bottom.
                if (imageShape != null)
                    imageShape.Bottom -= 2;
            }
        }

        /// <summary>
        /// Places an attached image just right of the device and vertically centred on it, and lays
        /// the connector across the gap. Example: device right edge 50, centre Y 30, configured
        /// line width 10, image 12 by 8; the image spans left 60 to right 72 and top 26 to bottom
        /// 34, and the line runs from (50, 30) to (60, 30).
        /// </summary>
        private void DrawImageAndDeviceConnection(Line lineBetweenImageAndDevice, Shape.Rectangle imageShape)
        {
            // With no line nothing is moved, even if an image shape exists.
            if (lineBetweenImageAndDevice != null)
            {
                RectangleData devicebounds = Shape.GetBounds();
                if (imageShape != null)
                {
                    // Size is taken before moving so the image keeps its width and height.
                    var imageWidth = (imageShape.Right - imageShape.Left);
                    var imageheight = (imageShape.Bottom - imageShape.Top);

                    imageShape.Left = devicebounds.Right + Singleton<Belridor.Gulliver.FloorPlan.Configuration.FloorPlanShapeConfigurationManager>.Instance.FixtureInterfaceLineWidth;
                    imageShape.Right = imageShape.Left + imageWidth;
                    imageShape.Top = devicebounds.CenterPoint.Y - (imageheight / 2);
                    imageShape.Bottom = imageShape.Top + imageheight;

                }
                // The configured line height becomes the stroke width, while the configured line
                // width is the horizontal length of the gap.
                lineBetweenImageAndDevice.LineWidth = Singleton<Belridor.Gulliver.FloorPlan.Configuration.FloorPlanShapeConfigurationManager>.Instance.FixtureInterfaceLineHeight;
                lineBetweenImageAndDevice.Start = new Point(devicebounds.Right, devicebounds.CenterPoint.Y);
                lineBetweenImageAndDevice.End = new Point(devicebounds.Right + Singleton<Belridor.Gulliver.FloorPlan.Configuration.FloorPlanShapeConfigurationManager>.Instance.FixtureInterfaceLineWidth, lineBetweenImageAndDevice.Start.Y);
            }
        }

        /// <summary>
        /// Creates the connector as a direct child; only drawing types that add to layers give it
        /// the device's layer and all transform features.
        /// </summary>
        private Line AddLineBetweenDeviceAndImage()
        {
            Line line = new Line();
            if (drawingType.ShouldAddToLayer())
            {
                line.LayerType = Shape.LayerType;
                line.SupportedFeatureType = SupportedFeatureTypeExtensions.GetAllShapeTransfroms();
            }
            Shape.AddShape(line, ChildRelationType.DirectChild);
            return line;
        }

        /// <summary>
        /// Sizes an empty image shape to the canvas image and fills it with a cloned brush; if no
        /// empty shape is available, nothing is added and null is returned.
        /// </summary>
        private Shape.Rectangle AddImageShape(CanvasImage canvasImage)
        {
            Shape.Rectangle imageShape = this.GetEmptyImageShape();
            if (imageShape != null)
            {
                CanvasImage Image = canvasImage;
                imageShape.FillBrush = CloneDrawingBrush(Image.Image);
                imageShape.Right = imageShape.Left + Image.Width;
                imageShape.Bottom = imageShape.Top + Image.Height;

                Shape.AddShape(imageShape, ChildRelationType.DirectChild);
            }
            return imageShape;
        }

        /// <summary>
        /// Builds ballast numbers and zone names for canvas and report output only. The decorator
        /// is initialised with a fresh style provider each time, and positions are computed from
        /// the outer rectangle's bounding frame as it stands at this point in the rebuild.
        /// </summary>
        private void CreateDeviceLoadTextShapes()
        {
            if (ShapeLoadDecorator != null && drawingType.DrawingOnCanvasOrForReport())
            {               
                Rect originalBoundingFrame = ((Shape.Rectangle)Shape.Shape).BoundingFrame;
                // The last argument tells the style provider whether any child images exist.
                SwitchLegStyleProvider switchLegStyleProvider = new SwitchLegStyleProvider(DeviceDrawingStrategyData.ParentGraphicalItem, LayerControllerType,drawingType, DeviceDrawingStrategyData.CanvasChildImages.Any());
                ShapeLoadDecorator.Initialize(Shape, DeviceDrawingStrategyData, switchLegStyleProvider,drawingType);
                ShapeLoadDecorator.AddBallastNumberShape(DeviceDrawingStrategyData.GetDeviceSwitchLegs(DeviceDrawingStrategyData.ParentGraphicalItem));
                ShapeLoadDecorator.UpdateBallastNumberPositionAndStyle(originalBoundingFrame, true);
                ShapeLoadDecorator.AddZoneTextShapes();
                ShapeLoadDecorator.ResetZoneNamePositions(originalBoundingFrame);
            }
        }

        /// <summary>
        /// Clears decorator text before children are rebuilt so stale ballast or zone text is not
        /// carried over.
        /// </summary>
        private void ClearDeviceLoadTextShapes()
        {
            if (ShapeLoadDecorator != null)
            {
                ShapeLoadDecorator.Reset();
            }
        }

        /// <summary>
        /// Refresh path used when children are not rebuilt; it re-initialises the decorator and
        /// repositions existing text instead of creating it.
        /// </summary>
        private void UpdateDeviceLoadTextShapes()
        {
            if (ShapeLoadDecorator != null)
            {
                // During a same-circuit stamping preview, switch-leg styles come from the fixture
                // being appended, so the ghost shows the merged circuit; otherwise they come from
                // this device.
                GraphicalObjectBase mergedParentGraphicalItem = drawingType == DrawingType.DrawingForGhostImage && Singleton<SameCircuitLoadsStampingHandler>.Instance.FixtureShapeToAppend !=null ?  Singleton<SameCircuitLoadsStampingHandler>.Instance.FixtureShapeToAppend.ParentGraphicalItem : DeviceDrawingStrategyData.ParentGraphicalItem;
                Rect originalBoundingFrame = ((Shape.Rectangle)Shape.Shape).BoundingFrame;
                SwitchLegStyleProvider switchLegStyleProvider = new SwitchLegStyleProvider(mergedParentGraphicalItem, LayerControllerType, drawingType, DeviceDrawingStrategyData.CanvasChildImages.Any());
                ShapeLoadDecorator.Initialize(Shape, DeviceDrawingStrategyData, switchLegStyleProvider,drawingType);

                // Same condition as above: the ghost preview gets its ballast number from the
                // frame, and normal drawing refreshes the merge shape first and then repositions
                // ballast numbers.
                if(drawingType == DrawingType.DrawingForGhostImage && Singleton<SameCircuitLoadsStampingHandler>.Instance.FixtureShapeToAppend !=null)
                {
                    this.shapeLoadDecorator.AddBallastNumberShapeForGhostImage(originalBoundingFrame);
                }
                else
                {
                    // RectangleData takes top, left, right, bottom in that order, matching the
                    // other constructions in this class.
                    ShapeLoadDecorator.RefreshMergeShape(new RectangleData(originalBoundingFrame.Top, originalBoundingFrame.Left, originalBoundingFrame.Right, originalBoundingFrame.Bottom));
                    ShapeLoadDecorator.UpdateBallastNumberPositionAndStyle(originalBoundingFrame, true);
                }            
            }
        }

        /// <summary>
        /// The first image source is the main symbol. Its shape and the outer rectangle are both
        /// sized to that image, anchored child images are added, and a combined bounding frame is
        /// then set on the outer rectangle.
        /// </summary>
        private void AddNonControlStationDevices()
        {
            var mainRectangle = (Shape.Rectangle)Shape.Shape;
            // First() throws if ImageSources is empty, so this path relies on at least one image
            // being present.
            CanvasImage mainImage = this.DeviceDrawingStrategyData.ImageSources.First();
            RectangleData mainRectangleData = new RectangleData(mainRectangle.Top, mainRectangle.Left,
                                                                mainRectangle.Left + mainImage.Width, mainRectangle.Top + mainImage.Height);

            // The main image shape carries the image's own bounding frame and the parent item, so
            // hit testing and popups refer to the device.
            Shape.IDrawableShape mainShape = new Shape.Rectangle(mainRectangleData)
            {
                FillBrush = CloneDrawingBrush(mainImage.Image),
                BorderColor = Colors.Transparent,
                LayerType = Shape.LayerType,
                ParentGraphicalItem = Shape.ParentGraphicalItem,
                BoundingFrame = mainImage.BoundingFrame
            };

            mainRectangle.Right = mainRectangle.Left + mainImage.Width;
            mainRectangle.Bottom = mainRectangle.Top + mainImage.Height;
            this.Shape.AddShape(mainShape, ChildRelationType.DirectChild);

            this.AddChildDeviceShapes(mainImage, mainRectangleData);

            this.SetupBoundingFrameOnMainShape();
            // Popup is added after the shape is attached; attached child images receive the same
            // features.
            mainShape.SupportedFeatureType = SupportedFeatureTypeExtensions.GetAllShapeTransfroms() | SupportedFeatureType.Popup;
        }

        /// <summary>
        /// Centres each extra image on the next anchor point of the main image. Example: main image
        /// at top 10, left 20, anchor (8, 6), child 4 by 4; the child spans top 14, left 26, right
        /// 30, bottom 18. Images beyond the number of anchor points are not drawn.
        /// </summary>
        private void AddChildDeviceShapes(CanvasImage parentCanvasImage, RectangleData parentRectangleData)
        {
            // Requires at least one anchor point and at least one image beyond the main one.
            if (parentCanvasImage.AnchorPoints.Count > 0 && this.DeviceDrawingStrategyData.ImageSources.Count() > 1)
            {
                int indexOfPoint = 0;

                var anchorPoints = parentCanvasImage.AnchorPoints;
                // Skip(1) leaves out the main image, which was already drawn by the caller.
                foreach (CanvasImage childImage in this.DeviceDrawingStrategyData.ImageSources.Skip(1))
                {
                    Shape.IDrawableShape childShape =
                        new Shape.Rectangle(new RectangleData(parentRectangleData.Top + anchorPoints[indexOfPoint].Y - (childImage.Height / 2), parentRectangleData.Left + anchorPoints[indexOfPoint].X - (childImage.Width / 2),
                                                             parentRectangleData.Left + anchorPoints[indexOfPoint].X + (childImage.Width / 2), parentRectangleData.Top + anchorPoints[indexOfPoint].Y + (childImage.Height / 2)))
                        {
                            FillBrush = CloneDrawingBrush(childImage.Image),
                            BorderColor = Colors.Transparent,
                            LayerType = Shape.LayerType

                        };
                    childShape.UpdateOpactity(OpacityOptions.Full, ChildDeviceShapeOpacity);
                    Shape.AddShape(childShape, ChildRelationType.DirectChild);
                    childShape.SupportedFeatureType = SupportedFeatureTypeExtensions.GetAllShapeTransfroms() | SupportedFeatureType.Popup;
                    indexOfPoint++;

                    // Stops once every anchor point has been used.
                    if (indexOfPoint >= anchorPoints.Count)
                        break;
                }

            }
        }

        /// <summary>
        /// Combines the bounding frames of all children that have one into a single frame: the
        /// width is the sum of their widths and the height is the tallest height. The left edge is
        /// the smallest Left and the top is the smallest Top found. The result is then offset by the
        /// outer rectangle's position.
        /// </summary>
        private void SetupBoundingFrameOnMainShape()
        {
            var mainRectangle = (Shape.Rectangle)Shape.Shape;

            Rect unionRect = Rect.Empty;
            // Starts at Int32.MaxValue because the comparison below keeps the smallest Top.
            double minTop = Int32.MaxValue;
            double minLeft = Int32.MaxValue;
            double maxHeight = 0;
            double totalWidth = 0;
            foreach (Shape.IDrawableShape childShape in Shape.ChildShapes)
            {
                Rect childRect = ((RectangleBase)childShape).BoundingFrame;
                // Children without a bounding frame, such as labels or the plain faceplate backing
                // rectangle, do not affect the result.
                if (!childRect.IsEmpty)
                {
                    if (minTop > childRect.Top)
                    {
                        minTop = childRect.Top;
                    }
                    if (minLeft > childRect.Left)
                    {
                        minLeft = childRect.Left;
                    }
                    if (maxHeight < childRect.Height)
                    {
                        maxHeight = childRect.Height;
                    }
                    totalWidth += childRect.Width;
                }
            }
            // If no child contributes a positive width and height, the outer rectangle keeps its
            // previous bounding frame.
            if (totalWidth > 0 && maxHeight > 0)
            {
                unionRect = new Rect(minLeft, minTop, totalWidth, maxHeight);
            }

            if (!unionRect.IsEmpty)
            {
                mainRectangle.BoundingFrame = unionRect.GetUpdatedRectWithOffset(mainRectangle.Left, mainRectangle.Top);
            }
        }
        #endregion

        #region Loop Related Logic
        /// <summary>
        /// Adds each loop label's container and its text as direct children, in that order, so the
        /// text draws above its container; only for canvas or report output.
        /// </summary>
        private void AddShapeForLoopNameIfRequired()
        {
            // The recreation flag is checked as well, so calling this outside a rebuild adds
            // nothing.
            if (Shape.IsChildShapeRecreationRequired && drawingType.DrawingOnCanvasOrForReport())
            {
                IEnumerable<LoopNameShape> retVal = this.DeviceDrawingStrategyData.GetLoopNameShapes(Shape);
                foreach (LoopNameShape loopNameShape in retVal)
                {
                    Shape.AddShape(loopNameShape.ContainerShape, ChildRelationType.DirectChild);
                    Shape.AddShape(loopNameShape.TextShape, ChildRelationType.DirectChild);
                }
            }
        }

        #endregion

        #region Device Name Related Logic
        /// <summary>
        /// Adds an editable "Name" label below the main rectangle, centred on the main image, on
        /// its own DeviceNameText layer so it can be found again when repositioning.
        /// </summary>
        private void CreateDeviceNameTextShape()
        {
            if (CanCreateDeviceNameTextShape())
            {
                var mainRectangle = (Shape.Rectangle)Shape.Shape;
                // The x passed here is 0 only as a starting point; the label is centred
                // horizontally just after.
                Shape.TextShape labelTextShape = new Shape.TextShape(DeviceDrawingStrategyData.DeviceName, 0, mainRectangle.Bottom + DefaultDeviceNameMargin,
                    Colors.Black, new Thickness(3, 1, 3, 1), 10, new CornerRadius(1),
                    new Typeface(new FontFamily("Open Sans,Arial"), FontStyles.Normal, FontWeights.Light, FontStretches.Normal), "LabelTextShapeStyle", TextAlignment.Center);

                // Keeps the text width and centres it on the first child's centroid; for example,
                // width 40 and centroid x 100 give left 80 and right 120.
                this.UpdateLabelPosition(labelTextShape);
                labelTextShape.SupportedFeatureType = (SupportedFeatureType.ContextMenu | SupportedFeatureType.Move | SupportedFeatureType.Connection | SupportedFeatureType.ScaleTransform | SupportedFeatureType.TranslateTransform);
                labelTextShape.LayerType = LayerType.DeviceNameText;
                // Light grey background at alpha 204, so the label stays readable over drawings.
                labelTextShape.FillColor = Color.FromArgb(204, 242, 242, 242);
                labelTextShape.ParentGraphicalItem = Shape.ParentGraphicalItem;
                labelTextShape.PropertyNameOfGraphicalItem = "Name";
                // Ghost previews show the name but do not allow editing it.
                labelTextShape.IsEditable = !(this.drawingType == DrawingType.DrawingForGhostImage);
                labelTextShape.IsChildShape = true;
                // Marked to be brought to the front so the label is not hidden under other shapes.
                labelTextShape.IsBringIntoFrontRequired = true;
                Shape.AddShape(labelTextShape, ChildRelationType.DirectChild);
            }

        }

        /// <summary>
        /// Determines whether device name can/should be shown for the device.
        /// Executed when the drawing type is a report.
        /// </summary>
        /// <returns></returns>
        private bool CanCreateDeviceNameTextShape()
        {
            // Needs a valid parent item and canvas or report output; the provider can only further
            // restrict this in report drawing.
            var retVal = this.DeviceDrawingStrategyData.IsParentGraphicalObjectValid && this.drawingType.DrawingOnCanvasOrForReport();
            if (retVal &&
             this.drawingType == DrawingType.DrawingForReport &&
             DeviceNameVisibilityProvider != null)
            {
                // For a single device the provider decides from its template; for a control
                // station the name shows if any of its devices' templates is visible.
                if (Shape.ParentGraphicalItem.GetDomainObjectForGraphicalItem() is IDeviceTemplateUser domainObject)
                {
                    retVal = DeviceNameVisibilityProvider.GetDeviceNameVisibility(domainObject.AssociatedTemplate);
                }
                else if (Shape.ParentGraphicalItem.GetDomainObjectForGraphicalItem() is ControlStation controlStation)
                {
                    retVal = controlStation.ObservableControlStationDevices.Any(csd => DeviceNameVisibilityProvider.GetDeviceNameVisibility(csd.AssociatedTemplate));
                }
            }

            // Any other domain object keeps the base result.
            return retVal;
        }


        /// <summary>
        /// Implementor can set an IDeviceNameVisibilityProvider on this property to control
        /// when the device name shape should be shown. <br />
        /// For examples: <br/>
        ///    - during export, based on user preferences we may want to hide device names
        ///    - during stamping, based on user preferences we show/hide children names.
        /// </summary>
        public static IDeviceNameVisibilityProvider DeviceNameVisibilityProvider { get; set; }

        /// <summary>
        /// Grows the outer rectangle to the union of the bounds of children on device-related
        /// layers. Coverage boundaries count, so the frame covers them, while the name label and
        /// other layers are left out. Each edge starts at the opposite extreme so the first
        /// included child sets it.
        /// </summary>
        private void UpdateOuterRectangleCoordinatesWithChildShape()
        {
            RectangleData outerRectCoordinates = new RectangleData();
            outerRectCoordinates.Top = double.MaxValue;
            outerRectCoordinates.Bottom = double.MinValue;
            outerRectCoordinates.Left = double.MaxValue;
            outerRectCoordinates.Right = double.MinValue;
            foreach (IDrawableShape shape in Shape.ChildShapes)
            {
                if (this.ShouldIncludeShapeInBounds(shape))
                {
                    RectangleData childShapeBoundingFrame = shape.GetBounds();
                    if (childShapeBoundingFrame.Bottom > outerRectCoordinates.Bottom)
                        outerRectCoordinates.Bottom = childShapeBoundingFrame.Bottom;

                    if (childShapeBoundingFrame.Top < outerRectCoordinates.Top)
                        outerRectCoordinates.Top = childShapeBoundingFrame.Top;

                    if (childShapeBoundingFrame.Left < outerRectCoordinates.Left)
                        outerRectCoordinates.Left = childShapeBoundingFrame.Left;

                    if (childShapeBoundingFrame.Right > outerRectCoordinates.Right)
                        outerRectCoordinates.Right = childShapeBoundingFrame.Right;
                }
            }
            Shape.Rectangle outerRectangle = (Shape.Rectangle)Shape.Shape;
            outerRectangle.Left = outerRectCoordinates.Left;
            outerRectangle.Right = outerRectCoordinates.Right;
            outerRectangle.Top = outerRectCoordinates.Top;
            outerRectangle.Bottom = outerRectCoordinates.Bottom;

            // Repositions the name label against the new frame when allowed.
            this.UpdateDeviceNameShapePosition(outerRectangle);
        }

        /// <summary>
        /// The device's own layer is included, so the main image and attached image shapes on it
        /// count toward the bounds.
        /// </summary>
        private bool ShouldIncludeShapeInBounds(Shape.IDrawableShape shape)
        {
            return shape.LayerType == LayerType.DeviceText ||
                shape.LayerType == LayerType.DeviceImage ||
                shape.LayerType == LayerType.CoverageBoundary || /* Used to resize coverage boundary for the device*/
                shape.LayerType == LayerType.DeviceHotspots ||
                shape.LayerType == this.Shape.LayerType ||
                shape.LayerType == LayerType.AssignmentInformation ||
                shape.LayerType == LayerType.AssignmentBackgroundInformation ||
                shape.LayerType == LayerType.CrossSystemText;
        }


        /// <summary>
        /// Uses the shape's current transform and rotation angle.
        /// </summary>
        private void UpdateDeviceNameShapePosition(Shape.Rectangle outerRectangle)
        {
            if (this.CanUpdateDeviceNameShapePosition)
            {
                this.UpdateDeviceNameShapePosition(outerRectangle, Shape.ShapeTransform, Shape.ShapeData.RotationAngle);
            }
        }

        /// <summary>
        /// Places the name label's top below the device, taking rotation into account; horizontal
        /// position is not changed. The label is left where it is while a rotation is in progress
        /// or if no name label exists.
        /// </summary>
        internal void UpdateDeviceNameShapePosition(Shape.Rectangle outerRectangle, Transform transform, double rotationAngle)
        {
            var labelTextShape = Shape.ChildShapes.FirstOrDefault(shape => shape.LayerType == LayerType.DeviceNameText) as Shape.TextShape;

            if (labelTextShape != null && !Singleton<DrawingCommonData>.Instance.IsRotationInProgress)
            {
                var topCoordinate = outerRectangle.Bottom + DefaultDeviceNameMargin;

                // Angle 0 or no transform keeps the plain bottom-plus-margin position.
                if (transform != null && rotationAngle > 0)
                {
                    RotateTransform rotateTransform = null;
                    // The rotation may sit inside a transform group; any other transform type
                    // leaves the default position.
                    if(transform is TransformGroup transGroup)
                    {
                        rotateTransform = transGroup.Children.OfType<RotateTransform>().FirstOrDefault();
                    }
                    else
                    {
                        rotateTransform = transform as RotateTransform;
                    }
                    

                    if (rotateTransform != null)
                    {
                        // Exact quarter turns use the 4-unit margin, other angles 5.5.
                        var margin = (rotationAngle == 90 || rotationAngle == 180 || rotationAngle == 270 || rotationAngle == 360) ? DefaultDeviceNameMargin : DefaultDeviceNameMarginOnRotation;
                        Point point;
                        // Picks the corner of the unrotated frame that lies lowest after rotation:
                        // bottom-right up to 90 degrees, top-right up to 180, top-left up to 270,
                        // bottom-left beyond.
                        if (rotationAngle <= 90)
                        {
                            point = new Point(outerRectangle.Right, outerRectangle.Bottom);
                        }
                        else if (rotationAngle <= 180)
                        {
                            point = new Point(outerRectangle.Right, outerRectangle.Top);
                        }
                        else if (rotationAngle <= 270)
                        {
                            point = new Point(outerRectangle.Left, outerRectangle.Top);
                        }
                        else
                        {
                            point = new Point(outerRectangle.Left, outerRectangle.Bottom);
                        }

                        // The chosen corner is passed through the rotation, and its Y plus the
                        // margin becomes the label top, so the label sits just below the rotated
                        // symbol.
                        topCoordinate = rotateTransform.Transform(point).Y + margin;
                    }
                }

                labelTextShape.Top = topCoordinate;
            }

        }

        /// <summary>
        /// Centres the label horizontally on GetCentroid while keeping its current width.
        /// </summary>
        private void UpdateLabelPosition(Shape.TextShape textShape = null)
        {
            var textWidth = textShape.Right - textShape.Left;
            textShape.Left = GetCentroid().X - textWidth / 2;
            textShape.Right = textShape.Left + textWidth;
        }
        #endregion

        #region Overrides
        /// <summary>
        /// When the shape is given a different parent item that is valid, all children are rebuilt
        /// and the shape redrawn, so labels and images reflect the new item.
        /// </summary>
        protected override void Shape_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.Shape_PropertyChanged(sender, e);
            if (e.PropertyName == "ParentGraphicalItem")
            {
                if (this.DeviceDrawingStrategyData.IsParentGraphicalObjectValid)
                {
                    Shape.IsChildShapeRecreationRequired = true;
                    Shape.RefreshDrawing();
                }
            }
        }
        /// <summary>
        /// Adds a warning component only if the item qualifies for this drawing type and no warning
        /// component is already present, so repeated rebuilds do not stack warnings.
        /// </summary>
        private void AddWarningShapeIfNeeded(GraphicalDomainObjectBase graphicalDomainObjectBase)
        {
            if (graphicalDomainObjectBase != null && 
                !childShapeComponents.OfType<WarningShapeComponent>().Any() &&
                WarningShapeComponent.IsValidForWarning(graphicalDomainObjectBase,drawingType))
            {
                var warningShapeComponent = new WarningShapeComponent(graphicalDomainObjectBase, Shape, true);
                AddChildShapeComponent(warningShapeComponent);
            }
        }

        /// <summary>
        /// Uses the first child, which is the main image or faceplate rectangle, so labels and
        /// patterns do not shift the centre; falls back to the outer shape when there are no
        /// children.
        /// </summary>
        public override System.Windows.Point GetCentroid()
        {
            if (Shape.ChildShapes.Any())
            {
                return Shape.ChildShapes.ElementAt(0).GetCentroid();
            }
            else
            {
                return Shape.Shape.GetCentroid();
            }
        }

        /// <avalue> 
        /// When device transformations are applied (copy or paste)  on it then when new loop are created,
        /// scenerios where we track it. 
        /// A new loop is created.
        /// A new shape is created
        /// and updating attributes on that shape .
        /// Added Checks for resizing and moving which apply transform on new shapes resulting in loop shapes moving and resizing relative to Device.
        /// </avalue>
        public override void ApplyTransformOnNewChildShapes(IEnumerable<IDrawableShape> oldChildShapes)
        {
            // Loop name shapes are on the DeviceText layer; the old ones are handed to the loop
            // generator so the new loop shapes take over their transforms relative to the device.
            IEnumerable<IDrawableShape> oldLoopNameDrawables = oldChildShapes.Where(s => s.LayerType == LayerType.DeviceText);
            this.DeviceDrawingStrategyData.LoopNameShapeGenerator.ApplyTransformOnNewLoopShapes(Shape, oldLoopNameDrawables);
        }
        /// <summary>
        /// Snapping uses only the first child's bounds, so labels, coverage and attached images are
        /// ignored when snapping; every other bounds type uses the base behaviour.
        /// </summary>
        public override RectangleData GetBounds(ShapeBoundsTypes shapeBoundsType = ShapeBoundsTypes.Default)
        {
            if (shapeBoundsType == ShapeBoundsTypes.Snapping)
            {
                return this.Shape.ChildShapes.First().GetBounds();
            }

            return base.GetBounds(shapeBoundsType);
        }
        /// <summary>
        /// Shapes of auto-created components are added straight away; every component is recorded,
        /// which is what the single-warning check looks at.
        /// </summary>
        public override void AddChildShapeComponent(IShapeComponent shapeComponent)
        {
            if (shapeComponent.IsAutoCreated)
            {
                this.AddShapes(shapeComponent.GetShapes());
            }
            this.childShapeComponents.Add(shapeComponent);
        }
        #endregion

        #region Coverage Related        
        /// <summary>
        /// Coverage drawings for the selected floor are attached as canvas-level children when the
        /// parent item is valid, otherwise as direct children.
        /// </summary>
        private void AddCoveragePatternsForDevice()
        {
            List<IDrawableShape> childShapes = this.DeviceDrawingStrategyData.GetCoverageDrawings(this.Shape, Singleton<DrawingCommonData>.Instance.SelectedFloor).ToList();
            if (this.DeviceDrawingStrategyData.IsParentGraphicalObjectValid)
            {
                childShapes.ForEach(childShape =>
                {
                    // In ghost previews, coverage of a valid device can only follow rotation;
                    // other drawing types keep the features the generator set.
                    childShape.SupportedFeatureType = this.drawingType == DrawingType.DrawingForGhostImage ? SupportedFeatureType.RotateTransform : childShape.SupportedFeatureType;
                    this.Shape.AddShape(childShape, ChildRelationType.ParentCanvasChild);
                });
            }
            else
            {
                childShapes.ForEach(childShape =>
                {
                    // Without a valid parent, ghost-preview coverage gets no interaction features
                    // at all.
                    childShape.SupportedFeatureType = this.drawingType == DrawingType.DrawingForGhostImage ? SupportedFeatureType.None : childShape.SupportedFeatureType;
                    this.Shape.AddShape(childShape, ChildRelationType.DirectChild);
                });
            }
        }

        /// <summary>
        /// The assignment or power marker, with the unassigned icon when needed, appears only on
        /// the canvas, while cross-system assignment is created for every drawing type.
        /// </summary>
        internal void CreateAssignmentOrPowerInformationForDevice()
        {
            if (this.drawingType == DrawingType.DrawingForCanvas)
            {
                CreateAssignmentOrPowerInformationForDevice(this.DeviceDrawingStrategyData.IsUnassignedIconNeeded());
            }
            CreateCrossSystemAssignmentForDevice();
        }
        #endregion

        #region Child ControlStation Device
        /// <summary>
        /// Lays out a faceplate whose device images sit side by side, each overlapping the next by
        /// 0.5. Nothing is drawn if there are no images, and the per-device shapes are added only
        /// for a valid parent item.
        /// </summary>
        private void AddChildControlStationDeviceShapes()
        {
            if (this.DeviceDrawingStrategyData.ImageSources.Any())
            {
                var faceplateRectangle = (Shape.Rectangle)Shape.Shape;
                faceplateRectangle.LineWidth = 0;
                // Total width is the sum of image widths minus 0.5 per join; widths 20, 30 and 25
                // give 75 - 2 × 0.5 = 74.
                faceplateRectangle.Right = faceplateRectangle.Left + this.DeviceDrawingStrategyData.ImageSources.Sum(image => image.Width)
                                            - (this.DeviceDrawingStrategyData.ImageSources.Count() - 1) * 0.5; // for devices to be closely attached

                // Height is the tallest image.
                faceplateRectangle.Bottom = faceplateRectangle.Top + this.DeviceDrawingStrategyData.ImageSources.Max((image => image.Height));

                // A borderless backing rectangle covering the faceplate becomes the first child,
                // so centroid and snapping use the whole faceplate.
                var rectangle = new Shape.Rectangle(new RectangleData(faceplateRectangle.Top, faceplateRectangle.Left, faceplateRectangle.Right, faceplateRectangle.Bottom));
                rectangle.LineWidth = 0;
                this.Shape.AddShape(rectangle, ChildRelationType.DirectChild);
                rectangle.SupportedFeatureType = SupportedFeatureTypeExtensions.GetAllShapeTransfroms();

                if (this.DeviceDrawingStrategyData.IsParentGraphicalObjectValid)
                {
                    foreach (Shape.IDrawableShape shape in GetShapesForChildControlStationDevice(this.DeviceDrawingStrategyData.ImageSources, this.DeviceDrawingStrategyData.GetDeviceCount, rectangle))
                    {
                        shape.LayerType = Shape.LayerType;
                        shape.ParentGraphicalItem = Shape.ParentGraphicalItem;
                        Shape.AddShape(shape, ChildRelationType.DirectChild);
                    }
                    // Sets the outer bounding frame from the device shapes' bounding frames once
                    // they are added.
                    this.SetupBoundingFrameOnMainShape();
                }
            }
        }

        /// <summary>
        /// Places imageCount images left to right so that the bottoms of their bounding frames line
        /// up. Example: faceplate top 100, highest bounding-frame bottom 40, image height 30 with
        /// bounding-frame bottom 25; the image bottom is 100 + 40 + 30 - 25 = 145 and its top 115,
        /// so its frame bottom lands at 140. imageCount must not exceed the number of images, since
        /// ElementAt throws past the end.
        /// </summary>
        public static IEnumerable<IDrawableShape> GetShapesForChildControlStationDevice(IEnumerable<CanvasImage> listCanvasImage, int imageCount, Shape.Rectangle faceplateRectangle)
        {
            var shapes = new List<IDrawableShape>();

            // Find the image height which has maximum height below the image center

            double imageWithHighestCenter = listCanvasImage.Max(image => image.BoundingFrame.Bottom);

            // Each image starts where the previous one ended minus 0.5.
            double currentX = faceplateRectangle.Left;

            for (int i = 0; i < imageCount; i++)
            {
                var image = listCanvasImage.ElementAt(i);

                double imageRight = currentX + image.Width;
                double imageBottom = faceplateRectangle.Top + imageWithHighestCenter + image.Height - image.BoundingFrame.Bottom;
                double imageTop = imageBottom - image.Height;

                // The image's bounding frame is offset by the image's position inside the
                // faceplate, so it keeps its relation to the faceplate.
                Shape.IDrawableShape childShape =
                    new Shape.Rectangle(new RectangleData(imageTop, currentX, imageRight, imageBottom)) { FillBrush = CloneDrawingBrush(image.Image), BorderColor = Colors.Transparent, SupportedFeatureType = SupportedFeatureTypeExtensions.GetAllShapeTransfroms() | SupportedFeatureType.Popup,
                                                            BoundingFrame = image.BoundingFrame.GetUpdatedRectWithOffset(currentX - faceplateRectangle.Left, imageTop - faceplateRectangle.Top)
                    };
                shapes.Add(childShape);

                currentX = currentX + image.Width - 0.5; // for devices to be closely attached

            }
            return shapes;
        }


        #endregion

        /// <summary>
        /// Base disposal runs first, then the strategy data releases its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            this.DeviceDrawingStrategyData.CleanUp();
        }

        #endregion
    }

}
