/*
 * Implements a canvas tool mode that assigns the chosen power supply device to devices the user
 * clicks on the floor plan. Enter switches on the connection layers, remembering the earlier state
 * of the direction and cross-floor layers. It then calls UpdateOpacitiesOfLinkedShapes, which
 * rebuilds linkedDevices from the power nodes reachable from the source and brings those shapes to
 * full opacity. CanSelectShape reads linkedDevices, so hit tests, selection and clicks only accept
 * those devices. A click stores the shape and its start point, a drag moves the shape, and a
 * mouse-up without movement raises the assign command and recalculates the opacities. Exit undoes
 * the layer and opacity changes and detaches the event handlers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan.Drawing.Layers;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.FloorPlan.Drawing.Strategies;
using Belridor.Gulliver.FloorPlan.Properties;
using Belridor.Gulliver.DomainObjects.FloorPlan;

namespace Belridor.Gulliver.FloorPlan.Drawing
{
    /// <summary>
    /// This Handler class is used to assign power from the selected power supply device.
    /// </summary>
    internal class PowerAssignmentHandler : ShapeHandlerBase
    {
        #region Members

        /// <summary>
        /// Drawing Element that mouse clicked is currently on
        /// </summary>
        private IDrawableShape lastClickedShape;

        /// <summary>
        /// Shared by every instance; built once in the static constructor and returned by Cursor.
        /// </summary>
        private static Cursor cursor;

        /// <summary>
        /// current point (or initial point) where we have clicked the mouse
        /// </summary>
        private Point lastClickedPoint;

        /// <summary>
        /// help point to remember the initial click point
        /// </summary>
        private Point shapeInitialClickedPoint;

        /// <summary>
        /// minimum number of pixels need to consider a shape as moved. If a shape is moved over 
        /// this number of pixels during a click, it is considered to be moved
        /// </summary>
        private const uint ShapeMovementOffset = 2;

        /// <summary>
        /// help boolean, indicates if the shape is moved/dragged with mouse or not
        /// </summary>
        private bool shapeMovementInProgress;

        /// <summary>
        /// Read in SwitchOnConnectionLayers before the layers are forced on, and written back in
        /// Exit. The switch connection layer has no saved state and Exit always turns it Off.
        /// </summary>
        private LayerState powerDirectionLayerOldState;
        private LayerState crossFloorConnectionLayerOldState;
        /// <summary>
        /// Set in Enter and cleared in Exit; both event handlers check it for null, so an event
        /// raised after Exit does not switch the tool.
        /// </summary>
        private DrawingCanvas currentWorkingCanvas = null;
        /// <summary>
        /// Domain objects whose shapes may be clicked in this mode. UpdateOpacitiesOfLinkedShapes
        /// refills it, and CanSelectShape and GetSelectedShapes read it, so it stays empty until
        /// Enter has run.
        /// </summary>
        List<DomainObjectBase> linkedDevices = new List<DomainObjectBase>();
        #endregion

        // ===========================================================
        // Constructors
        // ===========================================================

        #region Constructor
        static PowerAssignmentHandler()
        {
            // The cursor is built from the embedded resource bytes, and the stream is closed only
            // after the Cursor constructor has returned.
            MemoryStream stream = new MemoryStream(Resources.Power);
            cursor = new Cursor(stream);
            stream.Close();
            stream.Dispose();
        }
        #endregion

        #region Public Property
        /// <summary>
        /// Backing field for SelectedPowerSupplyDevice; Enter, Exit and the opacity update all
        /// dereference it, so it has to be set before the mode is entered.
        /// </summary>
        Belridor.Gulliver.DomainObjects.DomainDeviceBase selectedPowerSupplyDevice;

        public Belridor.Gulliver.DomainObjects.DomainDeviceBase SelectedPowerSupplyDevice
        {
            get { return selectedPowerSupplyDevice; }
            set
            {
                selectedPowerSupplyDevice = value;
                // The subscription lets a deletion of this device end the mode; Exit removes it
                // again.
                selectedPowerSupplyDevice.PropertyChanged += new PropertyChangedEventHandler(selectedPowerSupplyDevice_PropertyChanged);
            }
        }

        /// <summary>
        /// The Power Device in the Pallete, which is selcted currently for power assign.
        /// In case Pallete Device is deleted, we go back to connect tool.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void selectedPowerSupplyDevice_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a deletion reacts, and only while the mode is active on a canvas; the canvas is
            // then handed back to the Connect tool.
            if (e.PropertyName == "IsDeleted" && currentWorkingCanvas != null)
            {
                currentWorkingCanvas.SetHandler(HandlerType.Connect);
            }
        }

        private Cursor leftViewCursor = null;
        public override Cursor LeftViewCursor
        {
            get
            {
                // Built on first read and reused for the rest of the handler's life.
                if (leftViewCursor == null)
                {
                    leftViewCursor = this.GetLeftViewCursor();
                }
                return leftViewCursor;
            }
        }

        public override Cursor Cursor
        {
            get { return cursor; }
        }

        #endregion

        #region Private Functions

        /// <summary>
        /// Get Left View Cursor
        /// </summary>
        /// <returns></returns>
        private Cursor GetLeftViewCursor()
        {
            // The icon named PowerCursor is drawn into a rectangle the size of the image, wrapped
            // in a composite shape and rendered into a cursor.
            XAMLIconProvider iconProvider = new XAMLIconProvider();
            CanvasImage image = iconProvider.GetCanvasImage(new ControlStaticImageParam("PowerCursor"));
            // The rectangle gets its own copy of the brush rather than the provider's instance.
            Brush brush = (Brush)(image.Image.Clone());
            Rectangle drawableShape = new Rectangle(new RectangleData(0, 0, image.Width, image.Height))
            {
                FillBrush = brush,
                BorderColor = Colors.Transparent,
            };

            // The width is read before the rectangle is attached to the composite and applied
            // again afterwards with Left at 0. For a 32-wide image this gives Left 0 and Right 32.
            double shapeWidth = drawableShape.Right - drawableShape.Left;
            //CompositeShape's internal DataSource does not effect outer visible area.
            CompositeShape compositeTool = new CompositeShape(new Rectangle()
            {
                BorderColor = Colors.Transparent
            }, new SinglePointData());
            compositeTool.SetDrawingStrategy(new DefaultDrawingStrategy(), true);
            compositeTool.Shape = drawableShape;
            drawableShape.Left = 0;
            drawableShape.Right = shapeWidth;
            compositeTool.RefreshDrawing();

            // The cursor is as wide as the drawn rectangle and 4 taller; the horizontal argument
            // comes from the rectangle's Left, which was set to 0 above.
            return CustomCursor.GetCursor(compositeTool,
                                     drawableShape.DrawingRectangle.Width,
                                     drawableShape.DrawingRectangle.Height + 4,
                                     1.0,
                                     (int)drawableShape.Left,
                                     0
                          );
        }

        public override void Enter(DrawingCanvas canvas, bool isSelectionClearRequired)
        {
            // A null canvas returns before anything is done: no layers are switched and no
            // handlers are attached.
            if (canvas == null)
            {
                return;
            }
            canvas.RemoveAllCallOutPopup();
            base.Enter(canvas, isSelectionClearRequired);
            // Stored before the layers change, so the layer handler attached in
            // SwitchOnConnectionLayers can already switch the tool.
            this.currentWorkingCanvas = canvas;
            this.SwitchOnConnectionLayers(canvas);
            // Runs last, so linkedDevices is filled before the first click is hit-tested.
            this.UpdateOpacitiesOfLinkedShapes(canvas);
        }

        private void SwitchOnConnectionLayers(DrawingCanvas canvas)
        {
            //Currently we show all connection layer even if note visible
            LayerInfo layerInfo = LayerInfoManager.Instance.GetLayerInfo(LayerControlerType.FloorPlan, LayerType.SwitchConnection); //We are not taking team design layer
            // The switch connection layer is forced on without keeping its previous state.
            layerInfo.LayerState = LayerState.On;

            //Switch On devices that are visible.
            Link rootLink = ((TLinkNode)SelectedPowerSupplyDevice.GetVisibleTLinkNodeForDevice(null)).GetRootLinkForCurrentTLinkNode();
            // The layer of the power source's root link is looked up from the source's visible
            // link node, switched on and watched. Turning it off by hand then ends the mode
            // through layerInfoConnection_PropertyChanged.
            LayerInfo currentLayerInfo = LayerInfoManager.Instance.GetLayerInfo(canvas.DrawingLayerController.ControllerType, rootLink.GetDefaultLayerType());
            currentLayerInfo.LayerState = LayerState.On;
            currentLayerInfo.PropertyChanged += layerInfoConnection_PropertyChanged;

            //Show Branch connection direction.
            layerInfo = LayerInfoManager.Instance.GetLayerInfo(LayerControlerType.FloorPlan, LayerType.BelridorConnectionDirection);
            // Saved so Exit can put this layer back the way it was; the cross-floor layer below is
            // handled the same way.
            this.powerDirectionLayerOldState = layerInfo.LayerState;
            layerInfo.LayerState = LayerState.On;

            layerInfo = LayerInfoManager.Instance.GetLayerInfo(LayerControlerType.FloorPlan, LayerType.CrossFloorConnection); //We are not taking team design layer
            this.crossFloorConnectionLayerOldState = layerInfo.LayerState;
            layerInfo.LayerState = LayerState.On;
        }

        private void layerInfoConnection_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only LayerState changes count, and only a change to Off while a canvas is active
            // switches back to the Connect tool.
            if (e.PropertyName == "LayerState")
            {
                LayerInfo changedObject = sender as LayerInfo;
                if (changedObject != null && changedObject.LayerState == LayerState.Off && currentWorkingCanvas != null)
                {
                    this.currentWorkingCanvas.SetHandler(HandlerType.Connect);
                }
            }
        }

        public override List<IDrawableShape> GetSelectedShapes(MouseButtonEventArgs args, DrawingCanvas canvas)
        {
            // Returns a list of zero or one shape: the first enabled connection or
            // device-container shape under the cursor that passes CanSelectShape and whose domain
            // object is in linkedDevices.
            List<IDrawableShape> elements = new List<IDrawableShape>();
            SupportedFeatureType filter = SupportedFeatureType.Connection | SupportedFeatureType.DeviceContainer;
            IDrawableShape shape = this.GetFirstEnabledShapeOnPoint(canvas, args.GetPosition(canvas), filter);


            if (shape != null && shape.ParentGraphicalItem != null)
            {
                ProjectDomainObjectBase domainObject = shape.ParentGraphicalItem.GetDomainObjectForGraphicalItem();
                if (domainObject != null && this.linkedDevices.Contains(domainObject))
                {
                    elements.Add(shape);
                }
            }
            return elements;
        }

        private void UpdateOpacitiesOfLinkedShapes(DrawingCanvas canvas)
        {
            if (canvas == null)
            {
                return;
            }
            // Layer opacity for this handler type is applied first; the calls below then set full
            // opacity only on the shapes that stay clickable.
            LayerOpacityManager.Instance.ApplyLayerOpactiyFor(this.Type, canvas);

            // Rebuilt from scratch on each call, so devices that are no longer reachable after an
            // assignment drop out.
            this.linkedDevices.Clear();
            // Get all Power Nodes in Link which are Powered as well as can be Powered by Power Source Devices.
            var linkNode = TLinkNode.GetTLinkNodeOfDevice(this.SelectedPowerSupplyDevice, null);
            var powerNodes = PowerAssignmentManager.GetLinkNodesWithInLinkThatArePoweredAndCanBePoweredBy(linkNode);

            // Only Device-type nodes count. Each is mapped to its BelridorParent and duplicates are
            // removed, so a parent reached through several nodes appears once.
            this.linkedDevices.AddRange(powerNodes
                .Where(node => node.TLinkNodeType == TLinkNodeType.Device)
                .Select(node => node.Device.BelridorParent)
                .Distinct());
            foreach (var device in canvas.DrawingLayerController.GetVisualCollection(LayerItemState.All).Where(shape => shape.ParentGraphicalItem != null && shape.ParentGraphicalItem.GraphicalItemType.IsDevice()))
            {
                // Auxiliary device shapes are left at the opacity the layer pass gave them.
                if (device.LayerType != LayerType.AuxillaryDevice)
                {
                    ProjectDomainObjectBase domainObject = device.ParentGraphicalItem.GetDomainObjectForGraphicalItem();
                    if (this.linkedDevices.Contains(domainObject))
                    {
                        device.UpdateOpactity(OpacityOptions.Full);
                    }
                }
            }
            //Cross floor devices
            canvas.DrawingLayerController.GetVisualCollection(LayerType.CrossFloorDevice).ForEach(shape =>
            {
                // Cross-floor device shapes go through CanSelectShape, which matches them by their
                // cross-sheet connected objects rather than by their own domain object.
                if (CanSelectShape(shape))
                {
                    shape.UpdateOpactity(OpacityOptions.Full);
                }
            });

            // Visible connection shapes and then their direction markers take their opacity from
            // the same power node list.
            canvas.DrawingLayerController.GetVisualCollection(LayerItemState.Visible)
                .OfType<ConnectionShape>()
                .ForEach(connection => connection.UpdateOpacity(powerNodes));

            canvas.DrawingLayerController.GetVisualCollection(LayerItemState.Visible)
                .OfType<ConnectionShape>()
                .ForEach(connection => connection.UpdateLinkDirectionOpacity(powerNodes));
        }

        #endregion

        #region Public Functions

        /// <summary>
        /// Exit
        /// </summary>
        /// <param name="canvas"></param>
        public override void Exit(DrawingCanvas canvas)
        {
            // Order: base exit, opacity and connection shapes reset, handlers detached, capture
            // released, fields cleared, then the saved layer states restored.
            base.Exit(canvas);
            canvas.ResetLayersOpacity();
            // Removing a new delegate for the same method and target detaches the handler added by
            // the setter, because delegates compare by target and method.
            this.selectedPowerSupplyDevice.PropertyChanged -= new PropertyChangedEventHandler(this.selectedPowerSupplyDevice_PropertyChanged);
            this.RestShapeToOriginalSize(this.lastClickedShape);
            ResetConnectionShapes(canvas);
            LayerInfo layerInfo = LayerInfoManager.Instance.GetLayerInfo(LayerControlerType.FloorPlan, LayerType.SwitchConnection); //We are not taking team design layer
            // Turned Off regardless of the state it had before Enter.
            layerInfo.LayerState = LayerState.Off;

            var linkNode = SelectedPowerSupplyDevice.GetVisibleTLinkNodeForDevice(null);
            // The layer handler is only detached when a visible link node can still be found for
            // the source.
            if (linkNode != null)
            {
                Link rootLink = ((TLinkNode)linkNode).GetRootLinkForCurrentTLinkNode();
                LayerInfo currentLayerInfo = LayerInfoManager.Instance.GetLayerInfo(canvas.DrawingLayerController.ControllerType, rootLink.GetDefaultLayerType());
                currentLayerInfo.PropertyChanged -= new PropertyChangedEventHandler(layerInfoConnection_PropertyChanged);
            }
            if (canvas.IsMouseCaptured)
            {
                // HandleLostMouseCapture is called directly so a drag in progress is released at
                // its last point before lastClickedShape is cleared below.
                this.HandleLostMouseCapture(canvas);
            }
            this.currentWorkingCanvas = null;
            this.lastClickedShape = null;
            LayerInfo layerInfoPowerDirection = LayerInfoManager.Instance.GetLayerInfo(LayerControlerType.FloorPlan, LayerType.BelridorConnectionDirection);
            // Restores the states saved by SwitchOnConnectionLayers.
            layerInfoPowerDirection.LayerState = this.powerDirectionLayerOldState;
            LayerInfo layerInfoCrossFloor = LayerInfoManager.Instance.GetLayerInfo(LayerControlerType.FloorPlan, LayerType.CrossFloorConnection); //We are not taking team design layer
            layerInfoCrossFloor.LayerState = this.crossFloorConnectionLayerOldState;
        }

        private static void ResetConnectionShapes(DrawingCanvas canvas)
        {
            // Passing null clears the power-based opacity on every connection shape, visible or
            // not, and each one is redrawn.
            canvas.DrawingLayerController.GetVisualCollection(LayerItemState.All).OfType<ConnectionShape>().ForEach
            (
                connection =>
                {
                    connection.UpdateOpacity(null);
                    connection.RefreshDrawing();
                }
            );
        }


        /// <summary>
        /// Handle key down
        /// </summary>
        /// <param name="canvas"></param>
        /// <param name="e"></param>
        public override void HandleKeyDown(DrawingCanvas canvas, KeyEventArgs e)
        {
            // Shift+F10, Ctrl+Shift+F10 and the Apps key, the usual context menu keys, are marked
            // handled; all other keys pass through untouched.
            e.Handled = e.SystemKey == Key.F10 && (Keyboard.Modifiers == ModifierKeys.Shift || Keyboard.Modifiers == (ModifierKeys.Control | ModifierKeys.Shift)) || e.Key == Key.Apps;

        }

        public override void OnFloorChanged(DrawingCanvas oldCanvas, DrawingCanvas newCanvas)
        {
            // A change to the same canvas needs no work.
            if (oldCanvas != newCanvas)
            {
                if (oldCanvas != null)
                {
                    // The old floor returns to normal opacity at once.
                    oldCanvas.ResetLayersOpacity();
                    ResetConnectionShapes(oldCanvas);
                }
                // The new floor is recalculated later at Render priority through the application
                // dispatcher, not during this call.
                System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() => this.UpdateOpacitiesOfLinkedShapes(newCanvas)));
            }
        }

        /// <summary>
        /// Handle Mouse Click
        /// </summary>
        /// <param name="canvas"></param>
        /// <param name="e"></param>
        public override void HandleMouseClick(DrawingCanvas canvas, MouseButtonEventArgs e)
        {
            Point clickPoint = e.GetPosition(canvas);
            // The previous clicked shape and the selection are dropped on every click, even a
            // click on empty space.
            this.lastClickedShape = null;      // clear last clicked shape.
            canvas.ClearSelection();

            // Atleast should be for move-ing or connection-ig start
            SupportedFeatureType filter = (SupportedFeatureType)(SupportedFeatureType.Move | SupportedFeatureType.Connection);
            // The shape must support Move or Connection and must also pass CanSelectShape, so only
            // linked devices are picked.
            IDrawableShape currentClickedShape = this.GetFirstEnabledShapeOnPoint(canvas, clickPoint, filter);

            if (currentClickedShape != null && currentClickedShape.ParentGraphicalItem != null)
            {
                // Both points start at the click, so the first drag step measures its delta from
                // here.
                currentClickedShape.StartRevertableOperation();
                this.lastClickedPoint = clickPoint;
                this.shapeInitialClickedPoint = clickPoint;
                this.lastClickedShape = currentClickedShape;

                // Change the highlight of the clicked rectangle shape.
                IAnimatable animatableShape = this.lastClickedShape as IAnimatable;
                if (animatableShape != null)
                {
                    animatableShape.ApplyClickEffect();
                }
            }
        }

        /// <summary>
        /// A device shape is selectable when its domain object is in linkedDevices; a cross-floor
        /// device shape is selectable when it is linked through another sheet. Every other shape
        /// returns false.
        /// </summary>
        private bool CanSelectShape(IDrawableShape currentClickedShape)
        {
            ProjectDomainObjectBase domainObject = null;
            bool selectShape = false;
            if (currentClickedShape.ParentGraphicalItem != null && currentClickedShape.ParentGraphicalItem.GraphicalItemType.IsDevice())
            {
                domainObject = currentClickedShape.ParentGraphicalItem.GetDomainObjectForGraphicalItem();
                if (domainObject != null && this.linkedDevices.Contains(domainObject))
                {
                    selectShape = true;
                }
            }
            else if (currentClickedShape.LayerType == LayerType.CrossFloorDevice && currentClickedShape.ParentGraphicalItem != null)
            {
                GraphicalDomainObjectBase graphicalDomainObject = currentClickedShape.ParentGraphicalItem.BelridorParent as GraphicalDomainObjectBase;
                // True when any object connected across sheets has a BelridorParent in
                // linkedDevices.
                if (graphicalDomainObject != null && graphicalDomainObject.GetCrossSheetConnectedObjects().Any(crossFloorDO => this.linkedDevices.Contains(crossFloorDO.BelridorParent)))
                {
                    selectShape = true;
                }
            }
            return selectShape;
        }
        /// <summary>
        /// Handle Mouse move
        /// </summary>
        /// <param name="canvas">Current Drawing Canvas</param>
        /// <param name="e">information about the event</param>
        public override void HandleMouseMove(DrawingCanvas canvas, MouseEventArgs e)
        {
            // Only a left-button drag on a clicked shape that supports Move and is not a Container
            // moves it.
            if (e.LeftButton == MouseButtonState.Pressed && this.lastClickedShape != null
                && (this.lastClickedShape.SupportedFeatureType & SupportedFeatureType.Move) == SupportedFeatureType.Move
                && (this.lastClickedShape.SupportedFeatureType & SupportedFeatureType.Container) != SupportedFeatureType.Container)
            {
                Point mousePosition = e.GetPosition(canvas);
                // Capturing keeps move and up events coming to the canvas when the pointer leaves
                // it.
                canvas.CaptureMouse();
                // Measured from the first click rather than the previous step, so the flag follows
                // the total offset. From (100,100), a move to (103,100) sets it, and a return to
                // (101,100) clears it again.
                this.shapeMovementInProgress = (Math.Abs(mousePosition.X - this.shapeInitialClickedPoint.X) > ShapeMovementOffset) || //If the shape position changes horizontally more than the offset
                                    (Math.Abs(mousePosition.Y - this.shapeInitialClickedPoint.Y) > ShapeMovementOffset); //Or if the shape positions changes vertically more than the offset

                //Moving the shape
                HandlerCommonFuncitons.MoveSelectedShapes(new[] { this.lastClickedShape }, mousePosition, lastClickedPoint);
                // The shape was moved by the delta from the previous position, which now advances
                // to the current one.
                this.lastClickedPoint = mousePosition;

                // Update the highlight of the clicked shape.
                IAnimatable animatableShape = this.lastClickedShape as IAnimatable;
                if (animatableShape != null)
                {
                    animatableShape.UpdateClickEffectOnMove();
                }

                //Change the selection to true while moving the shape around
                this.lastClickedShape.IsSelected = true;
            }
        }

        /// <summary>
        /// Set while a release is running, so a nested call made during ReleaseShapesMove does
        /// nothing; the finally block clears it even if the release throws.
        /// </summary>
        bool lostCaptureInProgress = false;
        public override void HandleLostMouseCapture(DrawingCanvas canvas)
        {
            // Handling of the HandleLostMouseCapture twice - simliar to HandleRectangle
            if (!lostCaptureInProgress)
            {
                lostCaptureInProgress = true;
                try
                {
                    //Release the shapes captured mouse on the desired location. Do some other work (like showing selection adorner) as well.
                    if (this.lastClickedShape != null)
                    {
                        // The release is given both the first click point and the last drag point.
                        HandlerCommonFuncitons.ReleaseShapesMove(canvas, new[] { this.lastClickedShape }, this.shapeInitialClickedPoint,
                                                 this.lastClickedPoint);
                        //Clear the selection once the move is released.
                        this.lastClickedShape.IsSelected = false;
                    }
                }
                finally
                {
                    lostCaptureInProgress = false;
                }
            }
        }

        /// <summary>
        /// Handle Mouse Up
        /// </summary>
        /// <param name="canvas">Current Drawing Canvas</param>
        /// <param name="e">Information about the event</param>
        public override void HandleMouseUp(DrawingCanvas canvas, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                // Only the left button runs the release logic.
                base.HandleMouseUp(canvas, e);
                this.RestShapeToOriginalSize(this.lastClickedShape);

                if (this.lastClickedShape != null)
                {
                    //In case of mouse move, or if a item is changing its container, do not open links. otherwise open the selected links
                    if (!this.shapeMovementInProgress
                        && this.lastClickedShape.LayerType != LayerType.CrossFloorDevice
                        )
                    {
                        // Now do the connection. It will automatically show connection window in case of
                        // belridor devices and will connect without showing connection window in all other cases.
                        canvas.RaiseAssignPowerToDeviceCommand(this.lastClickedShape, this.SelectedPowerSupplyDevice);
                    }

                    if (canvas.IsMouseCaptured)
                    {
                        canvas.ReleaseMouseCapture();
                    }
                    // Opacities are recalculated after every left release on a shape, because an
                    // assignment can change which devices are reachable.
                    UpdateOpacitiesOfLinkedShapes(canvas);
                    lastClickedShape = null;
                    shapeMovementInProgress = false;
                }
            }
            // Right-button releases are marked handled; all others are not.
            e.Handled = e.ChangedButton == MouseButton.Right;
        }

        /// <summary>
        /// Handle mouse enter on drawing canvas
        /// </summary>
        /// <param name="canvas">Current Drawing Canvas</param>
        /// <param name="e">information about the event</param>
        public override void HandleMouseEnter(DrawingCanvas canvas, MouseEventArgs e)
        {
            base.HandleMouseEnter(canvas, e);
            // When the pointer comes back with the left button up, the clicked shape's size is
            // restored.
            if (e.LeftButton == MouseButtonState.Released)
            {
                this.RestShapeToOriginalSize(this.lastClickedShape);
            }
        }

        /// <summary>
        /// Returns the first shape of the passed feature supported from canvas on the given point.
        /// It check all possibilities and if not shape (with enabled support as well as requested supported) found
        /// it returns NULL.
        /// </summary>
        /// <param name="canvas"></param>
        /// <param name="referencePoint"></param>
        /// <param name="supportedFeatureShapeToSearch"></param>
        /// <returns></returns>
        private IDrawableShape GetFirstEnabledShapeOnPoint(DrawingCanvas canvas, Point referencePoint, SupportedFeatureType supportedFeatureShapeToSearch)
        {
            // Shapes without a parent graphical item are skipped before CanSelectShape is called;
            // the result is null when nothing matches.
            return DrawingUtilityFactory.GetDrawingUtility.
                        GetAllShapesOnPoint(canvas, referencePoint, supportedFeatureShapeToSearch).OfType<IDrawableShape>()
                         .Where(shape => shape.ParentGraphicalItem != null
                         && CanSelectShape(shape)).FirstOrDefault();
        }
        #endregion
    }
}
