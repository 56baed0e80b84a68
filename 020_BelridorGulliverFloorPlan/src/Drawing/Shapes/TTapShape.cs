/*
 * Keeps one point as the tap's position and draws either a cached T geometry or an icon for a tap
 * with no device. The T is built by TTapShapeGeometryProvider and cached; the cache is cleared and
 * the shape redrawn whenever the tap's point, its style or the joined device's position changes.
 * HookPropertyChange subscribes the tap to two shapes, the parent connection line and the
 * connected device. Selection is kept in step three ways: between the tap and its device, and with
 * the canvas's ObservableSelectedShapes list. UpdateCentroid moves the tap and, in one case, also
 * writes the new point back into its T-link node and rebuilds that node's reference text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.FloorPlan.Configuration;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using WM = System.Windows.Media;
using Interfaces = Belridor.Gulliver.FloorPlan;
using Diagrams = Belridor.Gulliver.FloorPlan.Drawing;
using LG = Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using System.ComponentModel;
using Belridor.Gulliver.CoreInfrastructure;


namespace Belridor.Gulliver.FloorPlan.Drawing.Shapes
{
    /// <summary>
    /// Holds its own position as SinglePointData and follows two other shapes: the connection line
    /// it sits on and the device shape it joins.
    /// </summary>
    public class TTapShape : Shape<SinglePointData>, ISplitter
    {
        /// <summary>
        /// Resource keys for XAMLIconProvider. TTapButtonQSLinkIconKey is also the fallback when no
        /// link type can be found.
        /// </summary>
        private const string TTapButtonQSLinkIconKey = "TTapButtonIconQSLink";
        private const string TTapButtonIconMyRoomPlusLinkIconKey = "TTapButtonIconMyRoomPlusLink";
        private const string TTapButtonStandAloneQSLinkIconKey = "TTapButtonIconStandAloneQSLink";
        /// <summary>
        /// Starting length for both arms until UpdateStyle replaces it with the configured
        /// dimensions.
        /// </summary>
        private const int DefaultTLength = 5;
        private IDrawableShape connectedShape;
        private TTapShapeGeometryProvider tTapShapeGeometryProvider;
        /// <summary>
        /// Cached T geometry. It is set to null whenever the position, the style or the device's
        /// position changes, so that GetShapeGeometry rebuilds it on its next call.
        /// </summary>
        private WM.Geometry tTapShapeGeometry;
        /// <summary>
        /// Loaded on first use by TButtonShapeImage and never reset in the code shown here, so the
        /// icon chosen first is the one kept.
        /// </summary>
        private CanvasImage tButtonShapeImage;
        private ConnectionShape parentConnectionShape;
        private int sortOrder;

        /// <summary>
        /// The parent is assigned through its property setter, so the tap subscribes to the line's
        /// change notifications at once.
        /// </summary>
        public TTapShape(ConnectionShape parentConnectionShape, TTapShapeGeometryProvider tTapShapeGeometryProvider) : base(new SinglePointData())
        {
            ParentConnectionShape = parentConnectionShape;
            this.tTapShapeGeometryProvider = tTapShapeGeometryProvider;
            this.HorizontalLineLength = DefaultTLength;
            this.VerticalLineLength = DefaultTLength;
            IsTransparencyAllowed = false;
        }

        /// <summary>
        /// Chains with a null parent. The setter sees no change from the default null, so nothing
        /// is subscribed.
        /// </summary>
        public TTapShape(TTapShapeGeometryProvider tTapShapeGeometryProvider) : this(null, tTapShapeGeometryProvider)
        {
        }

        /// <summary>
        /// Gets the connection shape.
        /// </summary>
        public ConnectionShape ParentConnectionShape
        {
            get
            {
                return this.parentConnectionShape;
            }
            internal set
            {
                // The old parent is unhooked before the swap and the new one is hooked after it,
                // so only the current line's notifications reach this tap. HookPropertyChange
                // skips null on either side.
                if (this.parentConnectionShape != value)
                {
                    this.HookPropertyChange(this.parentConnectionShape, this.ParentConnectionShape_PropertyChanged, true);
                    this.parentConnectionShape = value;
                    this.HookPropertyChange(this.parentConnectionShape, this.ParentConnectionShape_PropertyChanged, false);
                    OnPropertyChanged("ParentConnectionShape");
                }
            }
        }

        /// <summary>
        /// Gets the component shape.
        /// </summary>
        public IDrawableShape ConnectedShape
        {
            get
            {
                return this.connectedShape;
            }
            internal set
            {
                if (this.connectedShape != value)
                {
                    // Same unhook, swap and hook order as ParentConnectionShape, aimed at the
                    // device's notifications.
                    HookPropertyChange(this.connectedShape, this.ConnectedShape_PropertyChanged, true);
                    this.connectedShape = value;
                    this.HookPropertyChange(this.connectedShape, this.ConnectedShape_PropertyChanged, false);
                    // A device attached while the tap is already selected joins the selection and
                    // goes into the canvas's selected list, so the tap and device agree from the
                    // start.
                    if (this.connectedShape != null && IsSelected)
                    {
                        this.connectedShape.IsSelected = true;
                        this.UpdateSelectionConnectedShapeInParentCanvas(ConnectedShape, isRemoveShape: false);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the sort order.
        /// </summary>
        /// <value>
        /// The sort order.
        /// </value>
        public int SortOrder
        {
            get
            {
                // While there is a parent graphical item, its sort order wins and is copied into
                // the field, overwriting any value set before. The stored value only counts when
                // there is no parent item.
                if (this.ParentGraphicalItem != null)
                {
                    this.sortOrder = this.ParentGraphicalItem.SortOrder;
                }

                return this.sortOrder;
            }

            set
            {
                this.sortOrder = value;
            }
        }

        /// <summary>
        /// Gets or sets the length of the line.
        /// </summary>      
        public int HorizontalLineLength { get; set; }

        /// <summary>
        /// Gets or sets the length of the line.
        /// </summary>       
        public int VerticalLineLength { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether this instance is selected.
        /// </summary>
        public override bool IsSelected
        {
            get
            {
                return base.IsSelected;
            }
            set
            {
                // The equality check ends the round trip. Setting ConnectedShape.IsSelected raises
                // that shape's IsSelected change, ConnectedShape_PropertyChanged sets the same
                // value back here, and the check sees nothing new.
                if (IsSelected != value)
                {
                    //If the parented connection shape is selected, then the tap shape should only show selected and its connected shape (child.Count > 1 given 1 is the parent).
                    //We don't want an infinite loop here.
                    //NOTE: part of RPM-9615
                    if (ParentConnectionShape.IsSelected)
                    {
                        base.IsSelected = true;
                        // A tap with no device, such as the stand-alone tap, selects only itself.
                        if (this.ConnectedShape != null)
                        {
                            this.ConnectedShape.IsSelected = true;
                            this.UpdateSelectionConnectedShapeInParentCanvas(this.ConnectedShape, isRemoveShape: false);
                        }
                    }
                    else
                    {
                        // The device follows the tap's new state. On deselect the device is not
                        // taken out of the canvas's selected list here; the list is only added to
                        // on select.
                        base.IsSelected = value;
                        if (this.ConnectedShape != null)
                        {
                            this.ConnectedShape.IsSelected = value;
                            if (value)
                            {
                                this.UpdateSelectionConnectedShapeInParentCanvas(this.ConnectedShape, isRemoveShape: false);
                            }
                        }
                    }
                }
            }
        }

        private CanvasImage TButtonShapeImage
        {
            get
            {
                // Built on first access and reused afterwards.
                if (tButtonShapeImage == null)
                {
                    tButtonShapeImage = GetButtonShapeImage();
                }
                return tButtonShapeImage;
            }
        }

        public override bool AreAllDependeeVisible
        {
            get
            {
                // With no parent line the tap counts as visible; otherwise it takes the line's
                // visibility.
                bool isVisible = true;
                if (ParentConnectionShape != null)
                {
                    isVisible = ParentConnectionShape.IsVisible;
                }

                return isVisible;
            }
        }

        /// <summary>
        /// Updates the tracker position and returns the geometry that needs to be redrawn as a result of the tracker position change.
        /// </summary>
        /// <param name="trackerIndex">Index of the tracker.</param>
        /// <param name="point">The position.</param>
        /// <param name="refreshDrawing">if set to <c>true</c> [refresh drawing].</param>
        /// <returns></returns>
        public override System.Windows.Media.Geometry UpdateTrackerPosition(int trackerIndex, System.Windows.Point point, bool refreshDrawing)
        {
            // The tap has no trackers that can be dragged, so this always returns null and nothing
            // is redrawn.
            return null;
        }

        /// <summary>
        /// Gets the bounds internal.
        /// </summary>
        /// <returns>An instance of Rectangle which is used to identify if the Shape is lying in the marquee selection</returns>
        protected override RectangleData GetBoundsInternal()
        {
            // Built only from the tap point's X and Y, so marquee selection tests that single
            // point rather than the drawn T.
            return new RectangleData(this.ShapeData.Point.X, this.ShapeData.Point.X, this.ShapeData.Point.Y, this.ShapeData.Point.Y);
        }

        /// <summary>
        /// Gets the centroid internal.
        /// </summary>
        /// <returns>Returns the point which acts as center of gravity of the shape.</returns>
        protected override System.Windows.Point GetCentroidInternal()
        {
            return this.ShapeData.Point;
        }

        /// <summary>
        /// Updates the position.
        /// </summary>
        /// <param name="point">Position to be updated.</param>
        public override void UpdatePosition(System.Windows.Point point)
        {
            // The cache is cleared before RefreshDrawing so the redraw uses the new point. Raising
            // Position lets shapes that watch this one react the way this tap reacts to its
            // device's Position.
            this.ShapeData.Point = point;
            this.tTapShapeGeometry = null;
            this.RefreshDrawing();
            OnPropertyChanged("Position");
        }

        /// <summary>
        /// Draws the shape to the context.
        /// </summary>
        /// <param name="drawingContext">DrawingContext instance to which the shape needs to be drawn to.</param>
        /// <param name="fillBrush">If passed brush will be used to fill the shape instead of the ShapeFillBrush.</param>
        public override void Draw(WM.DrawingContext drawingContext, WM.Brush fillBrush)
        {
            //For the stand alone TTap Shape Child, ParentGraphicalItem will always be null because it is set to null in GraphicalLinkConnectionLine.SetTTapShapeParentGraphicalItem for the standalone TTap child.
            if (ParentGraphicalItem == null && ConnectedShape == null)
            {
                // The icon is drawn as an ellipse filled with the image brush and centred on the
                // tap point, with radii half the image size: a 16 by 12 image gives radii 8 and 6.
                drawingContext.DrawEllipse(this.TButtonShapeImage.Image, null, this.ShapeData.Point, this.TButtonShapeImage.Width / 2, this.TButtonShapeImage.Height / 2);
            }
            else
            {
                // Otherwise the T geometry is drawn with the caller's fill and the BorderPen,
                // whose colour and width UpdateStyle sets.
                drawingContext.DrawGeometry(fillBrush, this.BorderPen, this.GetShapeGeometry());
            }

            base.Draw(drawingContext, fillBrush);
        }

        /// <summary>
        /// Gets the shape geometry.
        /// </summary>
        /// <param name="geometryType"></param>
        /// <returns></returns>
        public override System.Windows.Media.Geometry GetShapeGeometry(ShapeGeometryTypes geometryType = ShapeGeometryTypes.CompleteShapeGeometry)
        {
            // Asks the provider only when the cache is empty, so repeated draws reuse one geometry
            // until something clears it.
            if (this.tTapShapeGeometry == null)
            {
                this.tTapShapeGeometry = this.tTapShapeGeometryProvider.GetShapeGeometry(this);
            }

            return this.tTapShapeGeometry;
        }

        /// <summary>
        /// Updates the style.
        /// </summary>
        internal void UpdateStyle()
        {
            // Arm lengths are reread from the shared configuration on every call, replacing
            // DefaultTLength.
            var TTapShapeConnectionConfiguration = Singleton<FloorPlanShapeConfigurationManager>.Instance.TTapShapeConnectionConfiguration;
            this.HorizontalLineLength = TTapShapeConnectionConfiguration.ShapeDimension.HorizontalLineLength;
            this.VerticalLineLength = TTapShapeConnectionConfiguration.ShapeDimension.VerticalLineLength;

            if (ParentConnectionShape != null)
            {
                // When selected, the tap uses the configured selection colour and width. When not
                // selected, it takes the line's own border colour so the T matches the line. With
                // no parent line, colour and width stay as they were.
                if (IsSelected)
                {
                    this.BorderColor = TTapShapeConnectionConfiguration.Border.SelectionBorderColor;
                    LineWidth = TTapShapeConnectionConfiguration.Border.SelectionBorderWidth;
                }
                else
                {
                    this.BorderColor = ParentConnectionShape.BorderColor;
                    LineWidth = TTapShapeConnectionConfiguration.Border.BorderWidth;
                }
            }

            // The geometry depends on the new lengths, so the cache is cleared before the redraw.
            this.tTapShapeGeometry = null;
            this.RefreshDrawing();
        }

        /// <summary>
        /// The event handler method for the BelridorObjectParentChanged event.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">Event args.</param>
        protected override void parentGraphicalItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A parent change reported by the owning graphical item deletes this tap before the
            // base handler runs.
            if (e.PropertyName == "BelridorParent")
            {
                this.DeleteShape();
            }
            base.parentGraphicalItem_PropertyChanged(sender, e);
        }
        private void HookPropertyChange(object endPointSource, PropertyChangedEventHandler handler, bool isOnlyUnhookEventHandler)
        {
            // The handler is always removed first, so hooking the same handler twice never
            // subscribes it twice. Objects that are not INotifyPropertyChanged, including null,
            // are ignored.
            INotifyPropertyChanged newEndPointSource = endPointSource as INotifyPropertyChanged;
            if (newEndPointSource != null)
            {
                newEndPointSource.PropertyChanged -= handler;
                if (!isOnlyUnhookEventHandler)
                {
                    newEndPointSource.PropertyChanged += handler;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Unsubscribes from both watched shapes so their events no longer reach this tap,
                // then disposes the dependent shapes.
                this.HookPropertyChange(this.parentConnectionShape, this.ParentConnectionShape_PropertyChanged, true);
                this.HookPropertyChange(this.connectedShape, this.ConnectedShape_PropertyChanged, true);
                foreach (IDrawableShape dependentShape in DependentShapes)
                { 
                    dependentShape.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        public override void ApplySelectionStyles()
        {
            // Selection styling is the same path as a style refresh: it rereads the configuration
            // and chooses colour and width from IsSelected.
            this.UpdateStyle();
        }
        private void ParentConnectionShape_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // If ParentConnectionshape line side changes then tracer needs to update its positions based linesidechange flag
            if (e.PropertyName == "PowerDirectionArrowsUpdated")
            {
                // Relays the line's PowerDirectionArrowsUpdated under the same name so that
                // listeners on the tap also learn of it.
                OnPropertyChanged("PowerDirectionArrowsUpdated");
            }
        }

        private void ConnectedShape_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Position")
            {
                // A device move clears the cached T so that it is rebuilt and drawn again.
                tTapShapeGeometry = null;
                RefreshDrawing();
            }
            else if (e.PropertyName == "IsDeleted" || e.PropertyName == "IsDisposed")
            {
                // The canvas is looked up before DeleteShape because the tap may not find it
                // afterwards. It is then passed in so the device can be removed from the selected
                // list.
                var drawingCanvas = this.GetParentDrawingCanvas();
                this.DeleteShape();
                this.UpdateSelectionConnectedShapeInParentCanvas(this.ConnectedShape, isRemoveShape: true, drawingCanvas: drawingCanvas);
            }
            else if (e.PropertyName == "IsSelected")
            {
                // Copies the device's selection into the tap. The setter's equality check stops
                // this from echoing back again.
                this.IsSelected = ((IDrawableShape)sender).IsSelected;
            }
        }

        /// <summary>
        /// Updates the selection connected shape in parent canvas.
        /// </summary>
        /// <param name="shape">The shape.</param>
        /// <param name="isRemoveShape">if set to <c>true</c> [is remove shape].</param>
        /// <param name="drawingCanvas">The drawing canvas.</param>
        private void UpdateSelectionConnectedShapeInParentCanvas(IDrawableShape shape, bool isRemoveShape, DrawingCanvas drawingCanvas = null)
        {
            // Falls back to the tap's own canvas; if none is found, nothing happens. Adding first
            // checks Contains, so the list never holds the same shape twice.
            if (drawingCanvas == null)
            {
                drawingCanvas = GetParentDrawingCanvas();
            }

            if (drawingCanvas != null)
            {
                if (isRemoveShape)
                {
                    drawingCanvas.ObservableSelectedShapes.Remove(shape);
                }
                else if (!drawingCanvas.ObservableSelectedShapes.Contains(shape))
                {
                    drawingCanvas.ObservableSelectedShapes.Add(shape);
                }
            }
        }

        private CanvasImage GetButtonShapeImage()
        {
            CanvasImage buttonImage = null;

            XAMLIconProvider iModelImageProvider = new XAMLIconProvider();

            // Only a tap with no parent graphical item that sits on a line looks up the link type.
            // Every other case ends at the fallback below.
            if (ParentGraphicalItem == null && ParentConnectionShape != null)
            {                
                var connection = this.ParentConnectionShape.GetOwnerConnection();
                if (connection != null)
                {
                    // The first connection type is used; an empty list yields the type's default
                    // value.
                    ConnectionType connectionType = connection.ConnectionTypes.FirstOrDefault();

                    // For a power supply output, the type is taken from the Link that is an
                    // ancestor of its T-link. It replaces the output's own first type only when
                    // both are found.
                    if (connection is PowerSupplyOutput)
                    {
                        var powerSupplyTLink = (connection as PowerSupplyOutput).GetPowerSupplyTLink();
                        if (powerSupplyTLink != null)
                        {
                            var link = powerSupplyTLink.GetAncestorObject(Infrastructure.DomainObjectFramework.ObjectType.Link) as Link;
                            if (link != null)
                            {
                                connectionType = link.ConnectionTypes.FirstOrDefault();
                            }
                        }
                    }

                    buttonImage = GetButtonShapeImage(connectionType, iModelImageProvider);
                }
            }

            // fallback to QS link icon
            if (buttonImage == null)
            {
                buttonImage = iModelImageProvider.GetCanvasImage(new ControlStaticImageParam(TTapButtonQSLinkIconKey));
            }

            return buttonImage;
        }

        private CanvasImage GetButtonShapeImage(ConnectionType connectionType, XAMLIconProvider iModelImageProvider)
        {
            // The checks run in order, so a type that passes the stand-alone test gets that icon
            // even if it would also pass a later test. Types that pass none of them get the
            // default key.
            if (connectionType.IsStandAloneQS()) //Stand Alone QS Link in a MyRoom+ System
            {
                return iModelImageProvider.GetCanvasImage(new ControlStaticImageParam(TTapButtonStandAloneQSLinkIconKey));
            }
            else if (connectionType.IsmyRoomPlusLink() || connectionType.IsPrimeLink())
            {
                return iModelImageProvider.GetCanvasImage(new ControlStaticImageParam(TTapButtonIconMyRoomPlusLinkIconKey));
            }
            else
            {
                return iModelImageProvider.GetCanvasImage(new ControlStaticImageParam(TTapButtonQSLinkIconKey));
            }
        }

        /// <summary>
        /// Moves the tap. If its parent T-link node still sits at a point where both X and Y are 0
        /// or less, and the new centroid differs, the node's DrawingData is overwritten with the
        /// new point. For example, a node at (-3, 0) moved to (120, 40) is updated, while a node at
        /// (-3, 5) is not, because its Y is positive.
        /// </summary>
        public void UpdateCentroid(System.Windows.Point newCentroid)
        {
            GraphicalTLinkNode shouldKeepTLink = null;
            GraphicalTLinkNode tLink = this.ParentGraphicalItem as GraphicalTLinkNode;
            if (tLink != null)
            {
                SinglePointData tLinkDrawingData = tLink.DrawingData as SinglePointData;

                // Both X and Y must be 0 or less; one positive coordinate leaves the node as it
                // is.
                if (tLinkDrawingData != null && !newCentroid.Equals(tLinkDrawingData.Point))
                {
                    // PLN-31214 - in a case where T-link is starting to draw with a click and has negative position X,Y, then T-link is trying to be persisted with invalid negative X,Y position mid-draw.
                    if (tLinkDrawingData.Point.X <= 0 && tLinkDrawingData.Point.Y <= 0)
                    {
                        shouldKeepTLink = tLink;
                    }
                }
            }

            // The move happens before the node update so that GetShapeData returns the new point.
            this.UpdatePosition(newCentroid);

            // PLN-31214 - in a case where T-link is starting to draw with a click and has negative position X,Y, then T-link is trying to be persisted with invalid negative X,Y position mid-draw.
            if (shouldKeepTLink != null)
            {
                // Writes the tap's current shape data into the node through SetProperty, replacing
                // the point of 0 or less.
                shouldKeepTLink.SetProperty("DrawingData", this.GetShapeData());

                if (shouldKeepTLink.HasChildGraphicalObjects)
                {
                    // PLN-31214 - the reference text is reset and recreated in the canvas at the T-link's location
                    shouldKeepTLink.UpdateReferenceTextDrawingData(null);

                    DrawingCanvas parentDrawingCanvas = GetParentDrawingCanvas();
                    if (parentDrawingCanvas != null)
                    {
                        ConnectedShape = null; // ConnectedShape must be null at this point to prevent ConnectedShape from being added to another drawing canvas
                        // The old reference text is removed before a new one is created, so only
                        // one copy exists and it sits at the node's new location.
                        parentDrawingCanvas.RemoveReferenceText(shouldKeepTLink);
                        parentDrawingCanvas.CreateAndAddReferenceText(shouldKeepTLink, this);
                    }
                }
            }

        }
    }
}
