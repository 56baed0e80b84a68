/*
 * Places copies of a device on a floor-plan canvas by keeping a preview shape under the pointer
 * and turning clicks into real device shapes. DeviceTemplate supplies the image and model info,
 * and a change to its canvas image rebuilds the preview on the current working canvas. The preview
 * is built by CreateGhostImage, shown by RenderGhostImage, snapped and moved on later mouse moves,
 * and removed by DeleteGhostImage when the pointer leaves. In normal mode a click finalizes one
 * device through the base class. For receptacles on a shared circuit, the
 * SameCircuitLoadsStampingHandler singleton holds the chain and rubber band across clicks, Enter,
 * floor changes and Exit.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.FloorPlan.Drawing.Strategies;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.FloorPlan.Drawing
{
    /// <summary>
    /// A state that adds graphical devices onto the drawing canvas.
    /// </summary>
    internal class DeviceHandler : ShapeHandlerBase
    {
        /// <summary>
        /// The cursor for this handler.
        /// </summary>
        private static Cursor cursor;

        /// <summary>
        /// The last known position of the stamp.
        /// </summary>
        private Point lastKnownPositionOfStamp;

        /// <summary>
        /// Flag to keep track of whether ghost image is currently rendered on canvas.
        /// </summary>
        private bool isGhostImageRenederedOnCanvas;

        /// <summary>
        /// The composite shape that which represents the ghost shape of the device being drawn.
        /// </summary>
        private CompositeShape ghostImage;

        /// <summary>
        /// Device template for corresponding to the graphical device that will be drawn when this handler is active.
        /// </summary>
        private DeviceTemplateReadOnly deviceTemplate;

        /// <summary>
        /// Working canvas.
        /// </summary>
        private DrawingCanvas currentWorkingCanvas;

        /// <summary>
        /// Gets the cursor associated with this handler.
        /// </summary>
        /// <value>The cursor.</value>
        public override Cursor Cursor => cursor;

        /// <summary>
        /// Gets or sets the device type of device that will be added when this handler is active.
        /// </summary>
        /// <value>The type of the device.</value>
        public DeviceTemplateReadOnly DeviceTemplate
        {
            get
            {
                return this.deviceTemplate;
            }
            set
            {
                // The subscription is swapped only when the reference changes, so assigning the
                // same template again does not attach a second handler.
                if (this.deviceTemplate != value)
                {
                    if (this.deviceTemplate != null)
                    {
                        // Unsubscribing from the old template first means it can no longer rebuild
                        // this handler's preview.
                        this.deviceTemplate.PropertyChanged -= new PropertyChangedEventHandler(DeviceTemplate_PropertyChanged);
                    }

                    // Assigning null, as Exit does, leaves the handler with no subscription at
                    // all.
                    this.deviceTemplate = value;

                    if (this.deviceTemplate != null)
                    {
                        this.deviceTemplate.PropertyChanged += new PropertyChangedEventHandler(DeviceTemplate_PropertyChanged);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the device canvas image.
        /// </summary>
        /// <value>The device canvas image.</value>
        private CanvasImage DeviceCanvasImage
        {
            // This is read through DeviceTemplate with no null check, so a template must be set
            // before a preview or a placed shape is built.
            get { return DeviceTemplate.CanvasImage; }
        }

        /// <summary>
        /// Derived from the template's model info each time it is read; like DeviceCanvasImage, it
        /// needs a non-null template.
        /// </summary>
        internal GraphicalItemType DeviceType
        {
            get { return DomainUtilityFunctions.GetGraphicalItemType(DeviceTemplate.ModelInfo); }
        }

        /// <summary>
        /// This method gets invoked when the current IDrawableShape has to be added to the canvas.
        /// </summary>
        /// <param name="referencePoint">Left corner of the drawable area.</param>
        /// <returns></returns>
        protected override IDrawableShape AddDrawingObject(Point referencePoint)
        {
            // The layer is chosen from this template's model info alone.
            var layerType = DrawingShapeCreator.GetLayerType(new ModelInfo[] { DeviceTemplate.ModelInfo }, DrawingType.DrawingOnCanvas);
            // Every placed device starts with the Connection feature. The checks below add or
            // remove flags from this value.
            var capabilities = SupportedFeatureType.Connection;
            // A daylight sensor is found through either the first sensor or the sensor group.
            // Because the enclosure test is an else-if, a daylight sensor never takes the
            // container flags.
            if ((DeviceTemplate.ModelInfo.FirstSensorInfo != null && DeviceTemplate.ModelInfo.FirstSensorInfo.IsDaylightSensor)
                || (DeviceTemplate.ModelInfo.SensorGroupInfo != null && DeviceTemplate.ModelInfo.SensorGroupInfo.IsDaylightSensor))
            {
                capabilities |= SupportedFeatureType.Daylight;
            }
            else if (DeviceTemplate.ModelInfo.EnclosureInfo != null && DeviceTemplate.ModelInfo.EnclosureInfo.EnclosureType.IsDeviceContainer())
            {
                // The ContainerDrawing bit is cleared and DeviceContainer is added. Starting from
                // Connection alone, the result is Connection | DeviceContainer.
                capabilities = capabilities & ~SupportedFeatureType.ContainerDrawing;
                capabilities |= SupportedFeatureType.DeviceContainer;
            }

            // The control-station checks run whatever the branch above chose, so they can combine
            // with the daylight or container flags.
            if (DeviceTemplate.ModelInfo.ControlStationDeviceInfo != null)
            {
                if (DeviceTemplate.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.WirelessControlHoldingDevice)
                {
                    // A wireless holding device loses ContainerDrawing, but it can still gain
                    // GangedContainer below if it is gangable.
                    capabilities = capabilities & ~SupportedFeatureType.ContainerDrawing;
                }

                if (DeviceTemplate.ModelInfo.ControlStationDeviceInfo.IsGangable)
                {
                    capabilities |= SupportedFeatureType.GangedContainer;
                }
            }

            IShapeData shapeData;
            // Zoning is added only when the product type supports receptacle loads and the model
            // is a receptacle load device. The shape data is then marked as a zoning device.
            if (GulliverConfiguration.Instance.ProductType.IsReceptacleDeviceWithLoadSupported() && DeviceTemplate.ModelInfo.IsReceptacleLoadDevice)
            {
                capabilities |= SupportedFeatureType.Zoning;
                shapeData = new SinglePointData(isZoningDevice: true);
            }
            else
            {
                shapeData = new SinglePointData();
            }

            // The shape is stored in the shared activeDrawingShape so that UpdateNewShapePosition,
            // MoveShapeWithInCanvas and FinalizeDrawingShape act on it later.
            activeDrawingShape = DrawingShapeCreator.CreateShapeForGraphicalDevice(
                shapeData,
                new CanvasImage[] { DeviceCanvasImage },
                layerType,
                DeviceType,
                capabilities,
                DrawingType.DrawingOnCanvas);
            return activeDrawingShape;
        }

        /// <summary>
        /// Handles the canvas change when floor plan is switched or level is removed or scale level is changed.
        /// </summary>
        /// <param name="scaleLevel">The scale level.</param>
        /// <param name="opacity">The opacity.</param>
        /// <param name="canvas">The canvas.</param>
        public override void HandleCanvasStateChange(double scaleLevel, double opacity, DrawingCanvas canvas)
        {
            // The flag is reset before the rebuild. If rendering fails because the pointer is
            // outside the canvas, the next mouse move renders the preview instead.
            this.isGhostImageRenederedOnCanvas = false;

            this.CreateGhostImage(canvas);
            // The system cursor is hidden because the preview takes the pointer's place.
            cursor = Cursors.None;
        }

        /// <summary>
        /// This method gets invoked when the mouse moves over the canvas.
        /// </summary>
        /// <param name="canvas">The canvas.</param>
        /// <param name="e">The <see cref="System.Windows.Input.MouseEventArgs"/> instance containing the event data.</param>
        public override void HandleMouseMove(DrawingCanvas canvas, MouseEventArgs e)
        {
            // While a captured drag with an active shape is in progress, moves are swallowed and
            // the preview stays where it is.
            if (e.LeftButton == MouseButtonState.Pressed
                && canvas.IsMouseCaptured
                && activeDrawingShape != null)
            {
                e.Handled = true;
                return;
            }

            // A move with the left button pressed but without capture does nothing at all.
            if (e.LeftButton == MouseButtonState.Released)
            {
                cursor = Cursors.None;
                canvas.SetCursor(cursor);

                Point position = e.GetPosition(canvas);

                // Three cases follow. A shown preview that left the canvas is removed. A preview
                // not yet shown is rendered at the pointer. A shown preview inside the canvas is
                // snapped and moved.
                if (this.ghostImage != null && canvas.IsPointWithinCanvas(position))
                {
                    if (this.isGhostImageRenederedOnCanvas && !this.IsGhostImageWithinCanvas(canvas))
                    {
                        this.DeleteGhostImage(canvas);
                        canvas.ClearSnapping();
                    }
                    else if (!this.isGhostImageRenederedOnCanvas)
                    {
                        this.RenderGhostImage(canvas);
                    }
                    else
                    {
                        // Snapping may adjust the position. The preview is then moved by the gap
                        // from the last known position, which is stored so the next move is
                        // measured from it. For example, from (100,100) to a snapped (112,100),
                        // the preview moves 12 units right.
                        position = canvas.SnapObjectOnMove(this.ghostImage, position, default, null);

                        HandlerCommonFuncitons.MoveSelectedShapes(new[] { this.ghostImage }, position, this.lastKnownPositionOfStamp);
                        this.lastKnownPositionOfStamp = position;
                        // Rotation is applied again after each move so the preview keeps the
                        // device's orientation.
                        DrawingUtilityFactory.GetDrawingUtility.SetRotationTranformOnShape(this.ghostImage);
                    }

                    // In circuit mode the singleton updates the rubber band. Through ref, it can
                    // change both the rendered flag and the cursor.
                    if (ShouldAppendRubberBand())
                    {
                        this.ghostImage.RefreshDrawing();
                        Singleton<SameCircuitLoadsStampingHandler>.Instance.HandleMouseMove(canvas, position, this.ghostImage, ref this.isGhostImageRenederedOnCanvas, ref cursor);
                    }
                }

                // Applies the cursor again, since the rubber-band step may have replaced it.
                canvas.SetCursor(cursor);
            }
        }

        /// <summary>
        /// Handles the mouse leave.
        /// </summary>
        /// <param name="canvas">The canvas.</param>
        /// <param name="e">The <see cref="System.Windows.Input.MouseEventArgs"/> instance containing the event data.</param>
        public override void HandleMouseLeave(DrawingCanvas canvas, MouseEventArgs e)
        {
            // Removing the preview clears the rendered flag, so the first move back inside the
            // canvas draws it again.
            this.DeleteGhostImage(canvas);
            canvas.ClearSnapping();
            base.HandleMouseLeave(canvas, e);
        }

        /// <summary>
        /// This method gets invoked when the shape tool is about to become inactive because the user has
        /// changed to a different shape tool.
        /// </summary>
        /// <param name="canvas">Canvas that the shape tool was at the time of the deactivation.</param>
        public override void Exit(DrawingCanvas canvas)
        {
            // Unlike DeleteGhostImage, which only removes the preview, Exit also disposes it and
            // drops the reference.
            if (this.ghostImage != null)
            {
                this.DeleteGhostImage(canvas);
                this.ghostImage.Dispose();
                this.ghostImage = null;
            }

            if (canvas != null)
            {
                canvas.ClearSnapping();
            }

            // Clears any unfinished circuit so the next activation starts a new chain.
            Singleton<SameCircuitLoadsStampingHandler>.Instance.ClearFixtureUtility();

            // Going through the setter unsubscribes from the template's PropertyChanged.
            this.DeviceTemplate = null;
            this.currentWorkingCanvas = null;
            base.Exit(canvas);
        }

        /// <summary>
        /// This method gets invoked whenever user presses a key.
        /// </summary>
        /// <param name="canvas">Canvas on which the event occured.</param>
        /// <param name="e">Key event arguments.</param>
        public override void HandleKeyDown(DrawingCanvas canvas, KeyEventArgs e)
        {
            // Enter is taken over only in circuit mode, where it ends the current chain. Every
            // other key, and Enter in normal mode, goes to the base handler.
            if (ShouldAppendRubberBand() && e.Key == Key.Enter)
            {
                // When DeleteRubberBand reports false, the base handler also processes the key.
                if (Singleton<SameCircuitLoadsStampingHandler>.Instance.DeleteRubberBand(true) == false)
                {
                    base.HandleKeyDown(canvas, e);
                }

                Singleton<SameCircuitLoadsStampingHandler>.Instance.ClearFixtureUtility();

                if (ghostImage != null)
                {
                    // Forces the child shapes to be recreated on refresh, so the preview redraws
                    // once the circuit state is cleared.
                    ghostImage.IsChildShapeRecreationRequired = true;
                    ghostImage.RefreshDrawing();
                }

                // The key is marked handled, so Enter goes no further once the chain has ended.
                e.Handled = true;
            }
            else
            {
                base.HandleKeyDown(canvas, e);
            }
        }

        /// <summary>
        /// This method gets invoked when the user has clicked the mouse on a canvas.
        /// </summary>
        /// <param name="canvas">Canvas on which the click was made.</param>
        /// <param name="e">Mouse events arguments.</param>
        public override void HandleMouseClick(DrawingCanvas canvas, MouseButtonEventArgs e)
        {
            if (ShouldAppendRubberBand())
            {
                // A click count of 1 stamps a device and 2 ends the circuit; higher counts are
                // ignored. WPF raises the count-1 click first, so the first half of a double-click
                // has already stamped a device.
                if (e.ClickCount == 1)
                {
                    StampLoadDevice(canvas, e);
                }
                else if (e.ClickCount == 2)
                {
                    EndLoadDeviceCircuit(canvas);
                }
            }
            else
            {
                // In normal mode the base click runs first. The new shape is then moved to the
                // last known stamp position, so it lands where the snapped preview was rather than
                // at the raw click point.
                canvas.ClearSelection();
                base.HandleMouseClick(canvas, e);

                this.UpdateNewShapePosition(lastKnownPositionOfStamp);

                // The shape is kept inside the canvas bounds before it is finalized.
                this.MoveShapeWithInCanvas(canvas);
                this.FinalizeDrawingShape(canvas);
            }
        }

        /// <summary>
        /// Initializes the core fixtures to be used when introducing fixtures onto canvas in "Append Fixture" mode.
        /// </summary>
        /// <param name="drawableShape">Shape which is to be introduced as the first fixture in the List.</param>
        /// <param name="canvas">Drawing canvas.</param>
        /// <param name="opacity">Opacity.</param>
        public override void InitializeAppendFixtureModeOn(IDrawableShape drawableShape, DrawingCanvas canvas, double opacity)
        {
            if (ShouldAppendRubberBand())
            {
                Singleton<SameCircuitLoadsStampingHandler>.Instance.InitializeAppendFixtureModeOn(drawableShape, canvas, opacity, this.ghostImage);
            }
        }

        /// <summary>
        /// Ends the load device circuit.
        /// </summary>
        private void EndLoadDeviceCircuit(DrawingCanvas canvas)
        {
            // Ending a circuit clears the chain and rebuilds a fresh preview. The rebuild is
            // skipped when no canvas is given.
            Singleton<SameCircuitLoadsStampingHandler>.Instance.ClearFixtureUtility();

            if (canvas != null)
            {
                this.CreateGhostImage(canvas);
            }
        }

        /// <summary>
        /// Stamps a load device on canvas.
        /// </summary>
        /// <param name="canvas">Target drawing canvas.</param>
        /// <param name="e">MouseButtonEventArgs associated with this operation.</param>
        private void StampLoadDevice(DrawingCanvas canvas, MouseButtonEventArgs e)
        {
            // When a fixture to append onto is pending, the click raises a connection command
            // instead of creating a device. The command uses the Destination endpoint, has no
            // undo, and runs in Connect mode. The rubber band then continues from the click to the
            // preview's centroid.
            if (Singleton<SameCircuitLoadsStampingHandler>.Instance.FixtureShapeOnWhichToAppend != null)
            {
                // The success flag is cleared before the command is raised.
                Singleton<SameCircuitLoadsStampingHandler>.Instance.IsLastOperationSuccessful = false;

                AddNewConnectionShapeCommandParameter newConnectionParam = new AddNewConnectionShapeCommandParameter(
                    Type,
                    canvas,
                    EndPointType.Destination,
                    false,
                    ConnectionHandlerMode.Connect);

                canvas.RaiseConnectionShapeAddedCommand(newConnectionParam);
                Singleton<SameCircuitLoadsStampingHandler>.Instance.ContinueRubberBandShape(canvas, e.GetPosition(canvas), this.ghostImage.GetCentroid());
            }
            else
            {
                // With nothing pending, a new device is started at the click. It is then moved to
                // the snapped preview position when the preview is shown, or left at the raw click
                // point when it is not.
                Point point = e.GetPosition(canvas);
                this.StartDrawing(canvas, point);

                Point snappedPosition = this.isGhostImageRenederedOnCanvas ? new Point(this.lastKnownPositionOfStamp.X, this.lastKnownPositionOfStamp.Y) : new Point(point.X, point.Y);
                this.UpdateNewShapePosition(snappedPosition);
                this.MoveShapeWithInCanvas(canvas);

                // The shape is kept in a local so the rubber band can start from it after
                // finalizing.
                IDrawableShape fixtureShape = activeDrawingShape;
                Singleton<SameCircuitLoadsStampingHandler>.Instance.IsLastOperationSuccessful = false;
                this.FinalizeDrawingShape(canvas);

                // IsAppendModeRequired is read only after FinalizeDrawingShape has run. When it is
                // false, the circuit ends instead.
                if (ShouldAppendRubberBand() && Singleton<SameCircuitLoadsStampingHandler>.Instance.IsAppendModeRequired)
                {
                    // The band starts at the preview's centroid when the preview is shown, and at
                    // the click point otherwise.
                    Point startPoint = this.isGhostImageRenederedOnCanvas ? this.ghostImage.GetCentroid() : point;
                    // The pending fixture is checked again after finalizing. If one is set, the
                    // band starts from it and it is then cleared, so the next click takes this
                    // path again. Otherwise the band starts from the shape just placed.
                    if (Singleton<SameCircuitLoadsStampingHandler>.Instance.FixtureShapeOnWhichToAppend != null)
                    {
                        Singleton<SameCircuitLoadsStampingHandler>.Instance.AddRubberBandOn(
                            Singleton<SameCircuitLoadsStampingHandler>.Instance.FixtureShapeOnWhichToAppend,
                            canvas,
                            startPoint);

                        Singleton<SameCircuitLoadsStampingHandler>.Instance.FixtureShapeOnWhichToAppend = null;
                    }
                    else
                    {
                        Singleton<SameCircuitLoadsStampingHandler>.Instance.AddRubberBandOn(fixtureShape, canvas, startPoint);
                    }
                }
                else
                {
                    this.EndLoadDeviceCircuit(canvas);
                }
            }
        }

        /// <summary>
        /// This method gets invoked when a shape tool becomes active.
        /// </summary>
        /// <param name="canvas">Canvas that the shape tool is being activated on.</param>
        /// <param name="isSelectionClearRequired"> if set to <c>true</c> clear the selection.</param>
        public override void Enter(DrawingCanvas canvas, bool isSelectionClearRequired)
        {
            // The handler activates only on a visible canvas, or in test mode. Otherwise neither
            // currentWorkingCanvas nor the base state is set.
            if (canvas != null && (canvas.IsVisible || UtilityFunctions.IsInTestMode))
            {
                this.currentWorkingCanvas = canvas;
                base.Enter(canvas, isSelectionClearRequired);
            }
        }

        /// <summary>
        /// Called when user is switching from one floor to another.
        /// </summary>
        /// <param name="oldCanvas">Old floor's canvas.</param>
        /// <param name="newCanvas">New floor's canvas.</param>
        public override void OnFloorChanged(DrawingCanvas oldCanvas, DrawingCanvas newCanvas)
        {
            // Any unfinished circuit is handed to the singleton so it can follow the switch
            // between floors.
            if (ShouldAppendRubberBand())
            {
                Singleton<SameCircuitLoadsStampingHandler>.Instance.OnFloorChanged(oldCanvas, newCanvas);
            }

            // Tracking the new canvas makes later template image changes rebuild the preview on
            // the floor now shown.
            if (oldCanvas != newCanvas)
            {
                this.currentWorkingCanvas = newCanvas;
            }
        }

        /// <summary>
        /// Clears the circuit and removes the preview from the canvas but keeps the preview object;
        /// only Exit disposes it.
        /// </summary>
        public override void CleanUp(DrawingCanvas canvas, bool disposing)
        {
            Singleton<SameCircuitLoadsStampingHandler>.Instance.ClearFixtureUtility();

            if (canvas != null)
            {
                this.DeleteGhostImage(canvas);
            }

            base.CleanUp(canvas, disposing);
        }

        /// <summary>
        /// Updates the new shape position.
        /// </summary>
        /// <param name="referencePoint">The reference point.</param>
        private void UpdateNewShapePosition(Point referencePoint)
        {
            // Nothing moves when no shape is being drawn.
            if (activeDrawingShape != null)
            {
                activeDrawingShape.GetBounds();
                activeDrawingShape.Move(referencePoint.X, referencePoint.Y, true);
            }
        }

        /// <summary>
        /// Handles the device template property change for selected device template.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void DeviceTemplate_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change to CanvasImage rebuilds the preview, on the canvas saved by Enter or
            // OnFloorChanged.
            if (e.PropertyName == nameof(this.DeviceTemplate.CanvasImage))
            {
                this.CreateGhostImage(this.currentWorkingCanvas);
            }
        }

        /// <summary>
        /// Creates the ghost image.
        /// </summary>
        private void CreateGhostImage(DrawingCanvas canvas)
        {
            // The old preview is taken off the canvas and disposed before a new one replaces it.
            if (this.ghostImage != null)
            {
                this.ghostImage.RemoveFromCanvas();
                this.ghostImage.Dispose();
            }

            this.ghostImage = null;

            // The preview is a composite with a transparent border that supports only Move.
            this.ghostImage = new CompositeShape(new Rectangle { BorderColor = System.Windows.Media.Colors.Transparent }, new SinglePointData(), UIElementShapeType.Unknown)
            {
                SupportedFeatureType = SupportedFeatureType.Move
            };

            // The strategy draws the entire device in ghost-image mode from the current template
            // image. The preview is then rendered at once if the pointer is over the canvas.
            this.ghostImage.SetDrawingStrategy(new DeviceDrawingStrategy(GraphicalItemType.EntireGraphicalDevice, new[] { DeviceCanvasImage }, DrawingType.DrawingForGhostImage, this.DeviceTemplate), true);
            this.RenderGhostImage(canvas);
        }

        /// <summary>
        /// Deletes the ghost image.
        /// </summary>
        /// <param name="canvas">The canvas.</param>
        private void DeleteGhostImage(DrawingCanvas canvas)
        {
            // The preview object is kept so it can be rendered again. Only the cursor and the
            // rendered flag are reset.
            if (this.ghostImage != null)
            {
                this.ghostImage.RemoveFromCanvas();
            }

            if (canvas != null)
            {
                canvas.SetCursor(null);
            }

            this.isGhostImageRenederedOnCanvas = false;
        }

        /// <summary>
        /// Renders the ghost image.
        /// </summary>
        /// <param name="canvas">The canvas.</param>
        private void RenderGhostImage(DrawingCanvas canvas)
        {
            // The position comes from the mouse operation service rather than from an event, so
            // this also works when called outside mouse handlers.
            Point point = CoreInfrastructure.Singleton<ServiceLocator>.Instance.GetMouseOperationService().GetPosition(canvas);
            // The preview is shown only on a loaded canvas with the pointer inside it. Otherwise
            // the flag stays false and the next mouse move tries again.
            if (canvas != null && canvas.IsLoaded && canvas.IsPointWithinCanvas(point) && canvas.IsPointWithinCanvas(point))
            {
                ghostImage.IsChildShapeRecreationRequired = true;
                DrawingUtilityFactory.GetDrawingUtility.SetPropertiesForGhostImage(ghostImage);
                ghostImage.RefreshDrawing();
                canvas.AddShape(ghostImage);
                // The preview is moved so its first child's first tracker point lands under the
                // pointer. This needs at least one child that has a tracker rectangle.
                HandlerCommonFuncitons.MoveSelectedShapes(new[] { ghostImage }, point, ghostImage.ChildShapes.FirstOrDefault().TrackerRectangles[0].GetTrackerPoint());
                lastKnownPositionOfStamp = point;
                // Cursor returns the shared static cursor, which is Cursors.None once the canvas
                // state has been handled.
                canvas.SetCursor(Cursor);
                isGhostImageRenederedOnCanvas = true;
            }
        }

        /// <summary>
        /// Determines whether [is ghost image within canvas] [the specified bounds].
        /// </summary>
        /// <param name="canvas">The canvas.</param>
        /// <returns>
        ///   <c>true</c> if [is ghost image within canvas] [the specified bounds]; otherwise, <c>false</c>.
        /// </returns>
        private bool IsGhostImageWithinCanvas(DrawingCanvas canvas)
        {
            // Only the first child shape is tested against the canvas bounds.
            return DrawingUtilityFactory.GetDrawingUtility.IsWithInCanvas(canvas, this.ghostImage.ChildShapes.FirstOrDefault());
        }

        /// <summary>
        /// Determines whether DeviceHandler should append load rubber band for selected device.
        /// </summary>
        /// <returns>True if load rubber band should be appended; otherwise, false.</returns>
        private bool ShouldAppendRubberBand()
        {
            // Circuit mode needs product support for receptacle loads, a set template, and a model
            // that allows receptacles in a circuit.
            return
                GulliverConfiguration.Instance.ProductType.IsReceptacleDeviceWithLoadSupported()
                && this.DeviceTemplate != null
                && this.DeviceTemplate.ModelInfo.SupportReceptacleInCircuit;
        }
    }
}
