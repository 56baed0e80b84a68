/*
 * Draws one building area on the floor-plan canvas as a composite visual. An inner outline shape
 * (ellipse, rectangle or polygon) owns the geometry, and this wrapper adds a name pill, multiplier
 * and template-name badges, a template label, a riser label, an RFI count badge and device warning
 * icons. Property-change events from the inner shape and from layer info objects drive the work:
 * each event builds or removes the affected child shapes, places them relative to the name text
 * and recolours the outline from the active layers. Every child is recorded in one list and
 * inserted into the visual collection in layer-priority order, and children whose layer is off are
 * taken out. Editing calls such as move, tracker drag, commit and undo go to the inner shape
 * first, and then the labels are placed again; two layout routines also move the device shapes
 * inside the area onto grid points.
 */
namespace Belridor.Gulliver.FloorPlan.Drawing
{
    using Belridor.Gulliver.CoreInfrastructure;
    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.DomainObjects.FloorPlan;
    using Belridor.Gulliver.FloorPlan.Configuration;
    using Belridor.Gulliver.FloorPlan.Drawing.Layers;
    using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.InfoObjects.ModelInfo;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;

    using DrawingColor = System.Windows.Media.Color;
    using Path = System.Windows.Shapes.Path;
    using Point = System.Windows.Point;
    using Rectangle = Belridor.Gulliver.FloorPlan.Drawing.Shapes.Rectangle;

    /// <summary>
    /// Implements AreaShape.
    /// </summary>
    public class AreaShape : Shape<IShapeData>, IDisplayableWithoutCommit
    {
        private const double multiplierCountBottomOffset = 2;
        private const double multiplierCountLeftOffset = 3;
        private const double multiplierCountTopOffset = 6;
        /// <summary>
        /// The template label's bounds are kept 1 unit right of and 1 unit below the name text's
        /// top-left corner; ReCalculateAreaTemplatePosition moves the label by whatever delta
        /// restores this.
        /// </summary>
        private const double areaTemplateLabelShapeLeftOffset = 1.0;
        private const double areaTemplateLabelShapeTopOffset = 1.0;
        /// <summary>
        /// The RFI count text sits 2 units below the top edge of the badge image, in both
        /// CreateRFIBadgeShape and ReCalculateRFIBadgePosition.
        /// </summary>
        private const double rFIBadgeShapeTopOffset = 2.0;
        /// <summary>
        /// The four rfiBadgeImage values anchor the badge image to the name text's top-right
        /// corner: its top is 20 above the text top, its left 9 left of the text's right edge, its
        /// right 15 beyond that edge, and its bottom 3.833 below the text top, so the image is 24
        /// wide and 23.833 tall. rfiBadgeImageTop is also reused as a 20-unit margin in
        /// RearrangeChildShapesAroundShapes.
        /// </summary>
        private const double rfiBadgeImageTop = 20.0;
        private const double rfiBadgeImageLeft = 9.0;
        private const double rfiBadgeImageRight = 15.0;
        private const double rfiBadgeImageBottom = 3.833;
        /// <summary>
        /// When a riser label is shown at the right end of the name pill, the badge image's left
        /// edge moves 1.5 units right while its right edge stays put, which narrows the image to
        /// 22.5.
        /// </summary>
        private const double gapBetweenRiserLabelAndRFIShape = 1.5;

        /// <summary>
        /// The name pill. All other labels take their position from its bounds, so most label code
        /// does nothing while it is null, and InitializeTextShape only creates it for a non-empty
        /// label.
        /// </summary>
        private TextShape textShape;
        private TextShape multiplierCountTextShape;
        private TextShape templateNameTextShape;
        /// <summary>
        /// Text placed directly under the name pill on the AreaShapeExcluded layer.
        /// UpdateExcludedAreaShape only ever removes it.
        /// </summary>
        private TextShape excludedFromAreaTextShape;

        /// <summary>
        /// The RFI count text and its background image are created and removed together;
        /// IsRFIBadgeShapePresent requires both to be non-null before either is touched.
        /// </summary>
        private TextShape rFIBadgeShape;
        private Rectangle rfiBadgeImageShape;

        /// <summary>
        /// One typeface shared by the name, multiplier, template-name and excluded texts so the
        /// pill segments line up.
        /// </summary>
        private Typeface textTypeFace = new Typeface(new FontFamily("Open Sans,Arial"), FontStyles.Normal, FontWeights.Normal, FontStretches.Normal);
        /// <summary>
        /// Size 10 serves as the font size of every text child and also as the size of the line
        /// drawn into the instance-area hatch tile.
        /// </summary>
        private const double fontSize = 10;
        /// <summary>
        /// Base padding of 3 left and right and 1 top and bottom. CreateTextShape adds room for the
        /// template and riser labels on top of these values.
        /// </summary>
        private const double LeftTextPadding = 3;
        private const double TopTextPadding = 1;

        /// <summary>
        /// Every child added through AddShape, visible or not. Children holds only those shown
        /// right now; layer switches move shapes in and out of Children while this list keeps them,
        /// and Dispose walks it to unhook layer events.
        /// </summary>
        private List<IDrawableShape> childShapesOfAreaShape = new List<IDrawableShape>();
        private DrawingColor textForegroundColor;
        /// <summary>
        /// Background of the name pill, built once in the constructor from the colour passed in.
        /// </summary>
        private Brush textBackgroungBrush;

        /// <summary>
        /// The inner outline shape. It owns the shape data and geometry, almost every editing and
        /// hit-test call is forwarded to it, and ResetShape can swap it for another instance.
        /// </summary>
        private IDrawableShape shape;
        /// <summary>
        /// The inner shape reference captured by StartRevertableOperation. Undo puts it back and
        /// Commit clears it, so a revert only reaches back to the last commit.
        /// </summary>
        private IDrawableShape shapeBeforeRevertableOperation;

        /// <summary>
        /// While true and the template fill is shown, the outline border is drawn transparent; a
        /// riser colour still overrides it in ResetAreaShapeColor.
        /// </summary>
        private bool canShowTransparentBorder = true;
        /// <summary>
        /// True makes the name position come from a search for free space inside the outline
        /// (GetPivotPoint); false copies the inner shape's Origin. The two-argument constructor
        /// passes its flag in this position.
        /// </summary>
        private bool isOriginCalculationRequired;
        /// <summary>
        /// Top-left corner of the name pill as last computed. ReCalculateTextPosition and
        /// RecalculateHideFromVueTextPosition both overwrite it, and Origin exposes it.
        /// </summary>
        private Point origin;

        /// <summary>
        /// Source of names, counts, colours, grayscale pattern and template or riser state for the
        /// labels. The ParentGraphicalItem setter points it at the area's graphical item.
        /// </summary>
        private AreaShapeData areaShapeData;
        private CompositeShape areaTemplateLabelShape;
        private CompositeShape assignedRiserLabelShape;

        /// <summary>
        /// Icons for the current template warning; CreateAreaTemplateWarningShape clears the list
        /// before filling it, so it holds at most one warning's shapes. They move by the same delta
        /// as the template label.
        /// </summary>
        private List<IDrawableShape> templateWarningShapes = new List<IDrawableShape>();
        /// <summary>
        /// Icon keys passed to the warning icon provider. When an area both misses devices and has
        /// unused ones, the missing-device key is used.
        /// </summary>
        private const string MissingDeviceWarning = "MissingDeviceWarning";
        private const string UnusedDeviceWarning = "UnusedDeviceWarning";

        /// <summary>
        /// Badge image loaded on the first RFI badge and then shared by every area instance.
        /// </summary>
        private static CanvasImage rfiImage = null;

        private static readonly IBelridorI18NReaderInstance languageManager =
            Belridor.Gulliver.Infrastructure.I18N.BelridorI18NReader.GetReader().GetInstance();

        /// <summary>
        /// Initializes a new instance of the AreaShape class.
        /// </summary>
        /// <param name="shape">Shape value.</param>
        /// <param name="text">Text Value.</param>
        /// <param name="textForegroundColor">Forground color for text.</param>
        /// <param name="textBackgroungColor">Backgroung color for text.</param>
        /// <param name="isOriginCalculationRequired">True if origin calculation is required.</param>
        internal AreaShape(IDrawableShape shape, string text, DrawingColor textForegroundColor, DrawingColor textBackgroungColor, bool isOriginCalculationRequired)
            : base(shape.GetShapeData())
        {
            // The inner shape is stored first because the lines below and InitializeTextShape read
            // its flags and label.
            this.shape = shape;
            IsOverlappingAllowed = shape.IsOverlappingAllowed;
            this.isOriginCalculationRequired = isOriginCalculationRequired;
            this.textForegroundColor = textForegroundColor;
            this.textBackgroungBrush = new SolidColorBrush(textBackgroungColor);
            // The label data is set up before the text, because InitializeTextShape reads it when
            // the inner shape already has a parent item.
            this.areaShapeData = new AreaShapeData();
            this.areaShapeData.SetParentGraphicalItem(shape.ParentGraphicalItem);
            // Builds the name pill and badges from the initial text; nothing is built for a null
            // or empty text.
            this.InitializeTextShape(text);
            this.CanSelfIntersect = shape.CanSelfIntersect;

            // From here on, property changes raised by the inner shape reach
            // AreaShape_PropertyChanged, which drives almost all label and colour updates.
            this.HookShapePropertyChange();
        }

        /// <summary>
        /// Initializes a new instance of the AreaShape class.
        /// </summary>
        /// <param name="shape">Shape value.</param>
        /// <param name="text">Text Value.</param>
        /// <param name="textForegroundColor">Forground color for text.</param>
        /// <param name="isWrappingRequired">True if wrapping is required.</param>
        internal AreaShape(IDrawableShape shape, string text, DrawingColor textForegroundColor, bool isWrappingRequired)
            : this(shape, text, textForegroundColor, System.Windows.Media.Colors.Transparent, isWrappingRequired)
        {
        }

        /// <summary>
        /// Initializes a new instance of the AreaShape class.
        /// </summary>
        /// <param name="shape">Shape value.</param>
        /// <param name="text">Text Value.</param>
        internal AreaShape(IDrawableShape shape, string text)
            : this(shape, text, System.Windows.Media.Colors.Black, System.Windows.Media.Colors.White, true)
        {
        }

        /// <summary>
        /// Gets or sets a value indicating whether shape is selected or not.
        /// </summary>
        public override bool IsSelected
        {
            get
            {
                // Selection state lives on the inner shape so that its own selection look is used.
                return this.shape.IsSelected;
            }

            set
            {
                // The wrapper must redraw as well, because it draws the inner shape and the label
                // children together.
                this.shape.IsSelected = value;
                this.RefreshDrawing();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether shape is highlighted or not.
        /// </summary>
        public override bool IsHighlighted
        {
            get
            {
                return this.shape.IsHighlighted;
            }

            set
            {
                // Same pattern as IsSelected: the state is stored on the inner shape and the whole
                // composite is redrawn.
                this.shape.IsHighlighted = value;
                this.RefreshDrawing();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether AreaShape border should be transparent or not.
        /// AreaShape border will be only visible if boundaries of it does not overlap with its child shapes.
        /// </summary>
        internal bool CanShowTransparentBorder
        {
            get
            {
                return this.canShowTransparentBorder;
            }

            set
            {
                // Recolouring happens only on a real change. The (false, false) call recomputes
                // fill and border without resetting opacity; the colour step redraws by itself
                // when a parent item is set.
                if (this.canShowTransparentBorder != value)
                {
                    this.canShowTransparentBorder = value;
                    this.ResetAreaShapeColor(false, false);
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether shape is resizable or not.
        /// </summary>
        public override bool IsResizable
        {
            get
            {
                // Resizability is decided by the inner shape type, so an area is as resizable as
                // its outline.
                return this.shape.IsResizable;
            }
        }

        /// <summary>
        /// Gets the tracker rectangles.
        /// </summary>
        public override List<Tracker> TrackerRectangles
        {
            get
            {
                // Trackers are the inner shape's own handles, so drag indices passed to
                // UpdateTrackerPosition refer to them.
                return this.shape.TrackerRectangles;
            }
        }

        /// <summary>
        /// Gets or sets parent graphical item.
        /// </summary>
        public override GraphicalObjectBase ParentGraphicalItem
        {
            get
            {
                // The parent item is read from the inner shape; areaShapeData keeps its own
                // reference in step through the setter.
                return
                    this.shape.ParentGraphicalItem;
            }

            set
            {
                // areaShapeData is pointed at the new item before the inner shape is updated, so
                // that anything reacting to the inner shape's change, such as the
                // ParentGraphicalItem branch of AreaShape_PropertyChanged, reads the new item's
                // data.
                this.areaShapeData.SetParentGraphicalItem(value);
                this.shape.ParentGraphicalItem = value;
                // Removes any excluded-from-area text when the area moves to another item.
                this.UpdateExcludedAreaShape();
            }
        }

        /// <summary>
        /// Gets the origin of the shape.
        /// </summary>
        public override Point Origin
        {
            // Returns the cached value and does not recompute it, so it is current only after a
            // text-position recalculation has run.
            get { return this.origin; }
        }

        /// <summary>
        /// Gets a value indicating whether anyone of the template warning shapes are present or not.
        /// </summary>
        public bool IsTemplateWarningIconPresent
        {
            get
            {
                // True when icons for a missing-device or unused-device warning are currently
                // held.
                return this.templateWarningShapes != null && this.templateWarningShapes.Count > 0;
            }
        }

        /// <summary>
        /// Gets a value indicating whether rotation transform is supported.
        /// </summary>
        public override bool SupportsStepRotation 
        {
            get
            {
                // Step rotation is never offered for areas; ellipses rotate through the
                // RotateTransform feature flag instead.
                return false;
            }
        }

        /// <summary>
        /// Gets the inner shape of Area shape.
        /// </summary>
        internal IDrawableShape Shape
        {
            // Gives callers such as handlers direct access to the wrapped outline.
            get { return this.shape; }
        }

        /// <summary>
        /// Gets point data.
        /// </summary>
        /// <returns>Returns point data.</returns>
        public PointData GetPointData()
        {
            // Rectangles become four corner points in the order top-right, top-left, bottom-left,
            // bottom-right; an ellipse gives only its center; point data is returned as is; any
            // other shape data gives an empty PointData.
            PointData pointData = new PointData();
            if (this.GetShapeData() is PointData)
            {
                return this.GetShapeData() as PointData;
            }
            else if (this.GetShapeData() is RectangleData)
            {
                RectangleData rectangleData = (RectangleData)this.GetShapeData();
                pointData.Points.Add(new Point(rectangleData.Right, rectangleData.Top));
                pointData.Points.Add(new Point(rectangleData.Left, rectangleData.Top));
                pointData.Points.Add(new Point(rectangleData.Left, rectangleData.Bottom));
                pointData.Points.Add(new Point(rectangleData.Right, rectangleData.Bottom));
            }
            else if (this.GetShapeData() is EllipseData)
            {
                pointData.Points.Add(((EllipseData)this.GetShapeData()).Center);
            }

            return pointData;
        }

        /// <summary>
        /// Gets a value indicating whether shape is intersecting with geometry or not.
        /// </summary>
        /// <param name="geometry">Geometry value.</param>
        /// <returns>True if shape intersects with geometry.</returns>
        public override bool IsIntersectingWith(Geometry geometry)
        {
            // Hit testing uses only the inner outline, not the labels, so a drag box over the name
            // pill alone does not hit the area.
            return this.shape.IsIntersectingWith(geometry);
        }

        /// <summary>
        /// Hooks shape property change event.
        /// </summary>
        private void HookShapePropertyChange()
        {
            // Removing before adding keeps a single subscription even if this runs more than once
            // for the same inner shape.
            INotifyPropertyChanged notifyPropertyChanged = this.shape as INotifyPropertyChanged;
            if (notifyPropertyChanged != null)
            {
                notifyPropertyChanged.PropertyChanged -= this.AreaShape_PropertyChanged;
                notifyPropertyChanged.PropertyChanged += this.AreaShape_PropertyChanged;
            }
        }

        /// <summary>
        /// Implements area shape property change event handler.
        /// </summary>
        /// <param name="sender">Sender value.</param>
        /// <param name="e">Property changed event args.</param>
        private void AreaShape_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // WPF visuals may only be touched on their dispatcher thread, so changes raised on any
            // other thread are ignored rather than handled.
            if (this.Dispatcher.Thread != Thread.CurrentThread)
            {
                return;
            }
            //// If inner shape text is changed, refresh the drawing of the area name
            if (e.PropertyName == "Text")
            {
                // A renamed area rebuilds the pill and its badges and then redraws.
                this.RefreshText(this.shape.Label);
            }
            else if (e.PropertyName == "IsDeleted")
            {
                // On deletion the layer subscriptions are dropped first, then the wrapper removes
                // itself from its canvas and disposes, which also detaches this handler.
                UnhookFillColorLayerPropertyChanged();
                this.UnhookLayerInfoChange(this.GetRiserLayer());
                var drawing = this.Parent as DrawingCanvas;
                if (drawing != null)
                {
                    drawing.DeleteShape(this);
                }

                this.Dispose(true);
            }
            else if (e.PropertyName == "ParentGraphicalItem")
            {
                // Layer info is looked up through the parent item's layer controller, so a new
                // parent means new layer objects: the fill-colour hook is moved, the riser layer
                // is hooked, labels are rebuilt and the instance hatch is reapplied.
                UnhookFillColorLayerPropertyChanged();
                this.HookLayerInfoChange(this.GetAreaFillColorLayer());
                this.HookLayerInfoChange(this.GetRiserLayer());
                this.RefreshAreaShape();
                this.ResetAreaShapeColorForInstance();
            }
            else if (e.PropertyName == "DrawingDataReCreated")
            {
                // After the drawing data is rebuilt, the template and riser labels are dropped so
                // that they can be rebuilt from fresh data; only the riser branch triggers a
                // refresh here, and that refresh runs InitializeTextShape.
                if (this.areaTemplateLabelShape != null)
                {
                    this.RemoveShape(this.areaTemplateLabelShape);
                    this.areaTemplateLabelShape = null;
                }

                if (this.assignedRiserLabelShape != null)
                {
                    this.RemoveShape(this.assignedRiserLabelShape);
                    this.assignedRiserLabelShape = null;
                    this.RefreshAreaShape();
                }
            }
            else if (e.PropertyName == "IsAreaTemplateValid")
            {
                // A change in template validity can require the name layer to be forced on or off
                // for warnings, can change the badges, and is reported to the canvas.
                this.UpdateAreaNameLayerOnTemplateChange();
                this.RefreshText(this.shape.Label);
                this.RefreshValidityChangedForAreaTemplate();
            }
            else if (e.PropertyName == "AssociatedAreaTemplate")
            {
                // A new template can belong to a different fill layer, so the fill hook is moved;
                // the refresh animates the colour and lets an active template handler update the
                // compatibility state.
                UnhookFillColorLayerPropertyChanged();
                this.HookLayerInfoChange(this.GetAreaFillColorLayer());
                this.UpdateAreaNameLayerOnTemplateChange();
                this.RefreshAreaShape(true, true);
                this.RefreshValidityChangedForAreaTemplate();
            }
            else if (e.PropertyName == "ObservableAssignedRFIAreaAssociations")
            {
                // The RFI count badge is rebuilt, and an active RFI handler is told to update its
                // selection of this area.
                this.RefreshText(this.shape.Label);
                DrawingCanvas drawingCanvas = this.GetParentDrawingCanvas();
                if (drawingCanvas != null
                && drawingCanvas.SelectedHandler != null
                 && drawingCanvas.SelectedHandler.Type == HandlerType.RFI)
                {
                    ((RFIHandler)drawingCanvas.SelectedHandler).UpdateAreaSelection(this);
                }
            }
            else if (e.PropertyName == "ObservableDomainObjectAssociations")
            {
                // Same as for RFIs, but for domain object links and the area selection handler.
                this.RefreshText(this.shape.Label);
                DrawingCanvas drawingCanvas = this.GetParentDrawingCanvas();
                if (drawingCanvas != null
                 && drawingCanvas.SelectedHandler != null
                 && drawingCanvas.SelectedHandler.Type == HandlerType.AreaSelection)
                {
                    ((AreaSelectionHandler)drawingCanvas.SelectedHandler).UpdateAreaSelection(this);
                }
            }
            else if (e.PropertyName == "AssociatedRiser")
            {
                // A riser change is ignored once the graphical object is gone or deleted;
                // otherwise the riser layer is hooked, the labels are rebuilt with animation and
                // the canvas is notified.
                if (this.areaShapeData.GraphicalObjectOfArea != null && !this.areaShapeData.GraphicalObjectOfArea.IsDeleted)
                {
                    this.HookLayerInfoChange(this.GetRiserLayer());
                    this.RefreshAreaShape(true, true);
                    this.RefreshValidityChangedForRiser();
                }
            }
            else if (e.PropertyName == "MultiplierCount")
            {
                // The multiplier count changes totals, so both the template and riser validity are
                // reported again.
                this.RefreshValidityChangedForAreaTemplate();
                this.RefreshValidityChangedForRiser();
            }
            else if (e.PropertyName == "IsInstanceArea")
            {
                // Switches the hatch fill for instance areas on or off.
                this.ResetAreaShapeColorForInstance();
            }
            else if (e.PropertyName == "HideShape")
            {
                this.UpdateExcludedAreaShape();
            }
            else if (e.PropertyName != "IsDisposed")
            {
                // Any other property just redraws; IsDisposed is excluded so that nothing is drawn
                // after disposal.
                this.RefreshDrawing();
            }
        }

        /// <summary>
        /// Updates opacity of the shape.
        /// </summary>
        /// <param name="opacityOption">Option to set opacity.</param>
        /// <param name="opacityLevel">Level of opacity.</param>
        public override void UpdateOpactity(OpacityOptions opacityOption, double opacityLevel)
        {
            // Opacity is set on both the wrapper and the inner outline, because the outline is
            // drawn through its own Draw call.
            base.UpdateOpactity(opacityOption, opacityLevel);
            this.shape.UpdateOpactity(opacityOption, opacityLevel);
        }
        /// <summary>
        /// Gets or sets the supported functional behaviors of the shape
        /// </summary>
        public override SupportedFeatureType SupportedFeatureType {
            get
            {
                // Ellipses may rotate but not edge-snap; every other outline edge-snaps and cannot
                // rotate, whatever flags the base holds.
                var feature = base.SupportedFeatureType;
                if (!(GetShapeData() is EllipseData))
                {
                    feature &= ~SupportedFeatureType.RotateTransform;
                    feature |= SupportedFeatureType.EdgeSnapping;
                }
                else
                {
                    feature &= ~SupportedFeatureType.EdgeSnapping;
                    feature |= SupportedFeatureType.RotateTransform;

                }
                return feature;
            }
            set
            {
                // The setter stores the value on the base; the getter still forces the rotate and
                // snap bits by shape type.
                base.SupportedFeatureType = value;
            }
        }

        /// <summary>
        /// Reset area shape color for instance.
        /// </summary>
        private void ResetAreaShapeColorForInstance()
        {
            // The null-conditional chain yields null when the graphical object or domain object is
            // missing, and null is not true, so such areas get no hatch.
            if (this.areaShapeData.GraphicalObjectOfArea?.AssociatedDomainObject?.ShouldDisableArea() == true)

            {
                // Disabled areas are filled with a gray diagonal hatch, and enabled ones return to
                // the default fill.
                this.FillBrush = this.CreateHatchVisualBrushForInstanceArea();
            }
            else
            {
                this.FillBrush = null;
            }

            this.RefreshDrawing();
        }

        /// <summary>
        /// Refresh validity changed for template event.
        /// </summary>
        private void RefreshValidityChangedForAreaTemplate()
        {
            DrawingCanvas drawingCanvas = this.GetParentDrawingCanvas();

            // The callback fires only when a canvas, a graphical object and a subscriber all
            // exist, and it receives the area template of the area's domain object.
            if (drawingCanvas != null && this.areaShapeData.GraphicalObjectOfArea != null
                && drawingCanvas.ValidityChangedForAreaTemplateOnAnyAreaShape != null)
            {
                drawingCanvas.ValidityChangedForAreaTemplateOnAnyAreaShape(this.areaShapeData.GraphicalObjectOfArea.AssociatedDomainObject.AssociatedAreaTemplate);
            }
        }

        private void RefreshValidityChangedForRiser()
        {
            var drawingCanvas = this.GetParentDrawingCanvas();

            if (drawingCanvas != null && this.areaShapeData.GraphicalObjectOfArea != null
                && drawingCanvas.ValidityChangedForRiserOnAnyAreaShape != null)
            {
                // Passes the area's riser so that the canvas can re-check that riser's validity.
                drawingCanvas.ValidityChangedForRiserOnAnyAreaShape(this.areaShapeData.GraphicalObjectOfArea.AssociatedRiser);
            }
        }

        /// <summary>
        /// To get a boolean flag to check whether Area Fill color layer is on or not.
        /// </summary>
        /// <returns>True/false.</returns>
        internal bool IsAreaFillColorLayerOn()
        {
            // Without a canvas or a matching layer the fill layer counts as off.
            LayerInfo layerInfo = this.GetAreaFillColorLayer();
            if (layerInfo == null)
            {
                return false;
            }

            return layerInfo.LayerState == LayerState.On;
        }

        private bool IsRiserLayerOn()
        {
            var layerInfo = this.GetRiserLayer();
            // Off as well when no canvas or no riser layer is found.
            return layerInfo != null && layerInfo.LayerState == LayerState.On;
        }

        /// <summary>
        /// To Get the Area Fill Color Layer info object.
        /// </summary>
        /// <returns>Layer Info.</returns>
        private LayerInfo GetAreaFillColorLayer()
        {
            // The layer is resolved through GetLayerInfo, which returns null when the area is not
            // on a canvas.
            return this.GetLayerInfo(LayerType.AreaFillColour);
        }

        /// <summary>
        /// To Get the Riser Color Layer info object.
        /// </summary>
        /// <returns>Layer Info.</returns>
        private LayerInfo GetRiserLayer()
        {
            return this.GetLayerInfo(LayerType.Riser);
        }

        /// <summary>
        /// To refresh the Area Shape .
        /// </summary>
        private void RefreshAreaShape(bool applyAnimation = false, bool isAreaCompatibilityChanged = false)
        {
            // Rebuilds the name pill and badges from the inner shape's current label before any
            // recolouring.
            InitializeTextShape(this.shape.Label);

            // With an active template or riser handler, that handler decides the compatibility
            // colours; in every other case the area recolours itself with opacity and a redraw.
            if (isAreaCompatibilityChanged)
            {
                var drawingCanvas = this.GetParentDrawingCanvas();
                if (drawingCanvas != null && drawingCanvas.SelectedHandler != null)
                {
                    if (drawingCanvas.SelectedHandler.Type == HandlerType.AreaTemplate)
                    {
                        ((AreaTemplateHandler)drawingCanvas.SelectedHandler).UpdateAreaCompatibilityState(this);
                    }
                    else if (drawingCanvas.SelectedHandler.Type == HandlerType.Riser)
                    {
                        ((RiserHandler)drawingCanvas.SelectedHandler).UpdateAreaCompatibilityState(this);
                    }
                    else
                    {
                        this.ResetAreaShapeColor(refreshOpacity: true, refreshShape: true, isAreaTemplateLayerOn: this.IsAreaFillColorLayerOn(), applyAnimation: applyAnimation);
                    }
                }
                else
                {
                    this.ResetAreaShapeColor(refreshOpacity: true, refreshShape: true, isAreaTemplateLayerOn: this.IsAreaFillColorLayerOn(), applyAnimation: applyAnimation);
                }
            }
            else
            {
                this.ResetAreaShapeColor(refreshOpacity: true, refreshShape: true, isAreaTemplateLayerOn: this.IsAreaFillColorLayerOn(), applyAnimation: applyAnimation);
            }

            if (this.textShape != null)
            {
                // The name pill is made fully opaque again after any opacity the recolouring
                // applied.
                this.textShape.Opacity = 1;
            }
        }

        private bool IsEllipseWithinCanvas(DrawingCanvas canvas, Ellipse ellipseShape)
        {
            var isWithInCanvas = false;
            // The shape's rotation is mirrored to 360 minus the angle, wrapped into 0 to 360 and
            // converted to radians. Example: 30 degrees gives 330, about 5.76 radians.
            var rotateAngle = 360 - ellipseShape.GetShapeData().RotationAngle;
            rotateAngle = rotateAngle < 0 ? rotateAngle + 360 : rotateAngle;
            rotateAngle = rotateAngle * (Math.PI / 180);
            double p;
            var e = ellipseShape.Center.X;
            var f = ellipseShape.Center.Y;
            var b = ellipseShape.YRadius;
            var a = ellipseShape.XRadius;
            // M and Q are cos² and sin² of the angle, through the half-angle identities.
            var M = (1 + Math.Cos(2 * rotateAngle)) / 2.0;
            var Q = (1 - Math.Cos(2 * rotateAngle)) / 2.0;

            p = Math.Pow(b, 2) * M + Math.Pow(a, 2) * Q;
            var c = -1 * p * Math.Pow(a, 2) * Math.Pow(b, 2);
            var H = M * Q * Math.Pow(Math.Pow(b, 2) - Math.Pow(a, 2), 2) - p * (Math.Pow(b, 2) * Q + Math.Pow(a, 2) * M);
            var J = M * Q * Math.Pow(Math.Pow(b, 2) - Math.Pow(a, 2), 2) - p * (Math.Pow(b, 2) * M + Math.Pow(a, 2) * Q);

            double l1 = 0;
            double n1 = 0;

            try
            {
                // l1 and n1 are the extents from the center derived from both radii and the angle;
                // l1 is compared in X and n1 in Y.
                l1 = Math.Sqrt(c / J);
                n1 = Math.Sqrt(c / H);
            }
            catch
            {
            }

            // Inside means the ellipse's extent reaches neither past X 0 or Y 0 nor past the
            // canvas's actual width or height on the far side of the center.
            if (l1 > e || l1 + e > canvas.ActualWidth || n1 > f || n1 + f > canvas.ActualHeight)
            {
                isWithInCanvas = false;
            }
            else
            {
                isWithInCanvas = true;
            }

            return isWithInCanvas;
        }

        private Cursor GetTrackerCursorForEllipse(int trackerIndex)
        {
            // Trackers 0 and 1 resize along the local vertical axis and 2 and 3 along the local
            // horizontal axis. Any other index keeps the move cursor.
            Cursor trackerCursor = Cursors.SizeAll;
            switch (trackerIndex)
            {
                case 0:
                case 1:
                    {
                        // 0 or 180 degrees keeps the vertical arrow; 90 or 270 swaps it to
                        // horizontal. Between these, 0 to 90 and 180 to 270 use the NE-SW
                        // diagonal, and the rest, negative angles included, use NW-SE. Example: 45
                        // degrees gives SizeNESW and 135 gives SizeNWSE.
                        if (this.ShapeData.RotationAngle % 180 == 0)
                        {
                            trackerCursor = Cursors.SizeNS;
                        }
                        else if (this.ShapeData.RotationAngle % 90 == 0)
                        {
                            trackerCursor = Cursors.SizeWE;
                        }
                        else if ((this.ShapeData.RotationAngle >= 0 && this.ShapeData.RotationAngle <= 90)
                            || (this.ShapeData.RotationAngle >= 180 && this.ShapeData.RotationAngle <= 270))
                        {
                            trackerCursor = Cursors.SizeNESW;
                        }
                        else
                        {
                            trackerCursor = Cursors.SizeNWSE;
                        }

                        break;
                    }

                case 2:
                case 3:
                    {
                        // Mirror of the cases above for the horizontal trackers: 0 or 180 degrees
                        // is SizeWE, 90 or 270 is SizeNS, and the diagonals are swapped.
                        if (this.ShapeData.RotationAngle % 180 == 0)
                        {
                            trackerCursor = Cursors.SizeWE;
                        }
                        else if (this.ShapeData.RotationAngle % 90 == 0)
                        {
                            trackerCursor = Cursors.SizeNS;
                        }
                        else if ((this.ShapeData.RotationAngle >= 0 && this.ShapeData.RotationAngle <= 90)
                            || (this.ShapeData.RotationAngle >= 180 && this.ShapeData.RotationAngle <= 270))
                        {
                            trackerCursor = Cursors.SizeNWSE;
                        }
                        else
                        {
                            trackerCursor = Cursors.SizeNESW;
                        }

                        break;
                    }
            }

            return trackerCursor;
        }

        /// <summary>
        /// Refresh text on shape.
        /// </summary>
        /// <param name="text">Text value.</param>
        internal void RefreshText(string text)
        {
            // Rebuilds labels for the text and redraws; InitializeTextShape leaves things
            // unchanged for an empty text.
            this.InitializeTextShape(text);
            this.RefreshDrawing();
        }

        /// <summary>
        /// Gets the centroid.
        /// </summary>
        /// <returns>Returns centroid.</returns>
        protected override Point GetCentroidInternal()
        {
            // The centroid comes from the inner outline; labels take no part.
            return this.shape.GetCentroid();
        }

        /// <summary>
        /// Gets optimized point without overlapping.
        /// </summary>
        /// <param name="geometry">Geometry value.</param>
        /// <param name="referencePoint">Reference point.</param>
        /// <returns>Return point.</returns>
        public override Point GetOptimizedPointWithoutOverlapping(Geometry geometry, Point referencePoint)
        {
            // Placement that avoids overlap is worked out only against the inner outline.
            return this.shape.GetOptimizedPointWithoutOverlapping(geometry, referencePoint);
        }

        /// <summary>
        /// Add point to shape.
        /// </summary>
        /// <param name="point">Point value.</param>
        public override void AddPoint(Point point)
        {
            // The point goes into the inner outline; the redraw makes the composite show the new
            // vertex.
            this.shape.AddPoint(point);
            this.RefreshDrawing();
        }

        /// <summary>
        /// Insert point at specific position.
        /// </summary>
        /// <param name="index">Index.</param>
        /// <param name="point">Point value to insert.</param>
        public override void InsertPoint(int index, Point point)
        {
            // Inserting at an index follows the inner shape's point order.
            this.shape.InsertPoint(index, point);
            this.RefreshDrawing();
        }

        /// <summary>
        /// Remove point from shape.
        /// </summary>
        /// <param name="point">Point value.</param>
        public override void RemovePoint(Point point)
        {
            // The point is removed from the inner outline and the whole composite is redrawn.
            this.shape.RemovePoint(point);
            this.RefreshDrawing();
        }

        /// <summary>
        /// Gets Shape bounds.
        /// </summary>
        /// <param name="shapeBoundsType">Bounds type value.</param>
        /// <returns>Returns rectangle data.</returns>
        public override RectangleData GetBounds(ShapeBoundsTypes shapeBoundsType)
        {
            // For popups while area names are visible, the anchor is the RFI badge when one exists
            // and its layer is on, and otherwise the name pill; in all other cases the base bounds
            // are used.
            if ((shapeBoundsType == ShapeBoundsTypes.Popup)
                && GetLayerInfo(LayerType.GraphicalAreaNames).LayerState == LayerState.On)
            {
                if (this.IsRFIBadgeShapePresent()
                    && this.GetLayerInfo(LayerType.FloorPlanRFIBadgeLayer).LayerState == LayerState.On)
                {
                    return this.rFIBadgeShape.GetBounds();
                }
                else
                {
                    return this.textShape.GetBounds();
                }
            }

            return base.GetBounds(shapeBoundsType);
        }

        /// <summary>
        /// Gets Shape bounds.
        /// This is used for templarte warning popup.
        /// </summary>
        /// <returns>Returns rectangle data.</returns>
        public RectangleData GetBoundsForAreaTemplateWarningPopup()
        {
            // The warning popup anchors to the name pill while names are shown, and to the whole
            // area otherwise.
            if (GetLayerInfo(LayerType.GraphicalAreaNames).LayerState == LayerState.On)
            {
                return this.textShape.GetBounds();
            }

            return GetBounds();
        }

        /// <summary>
        /// Update tracker position.
        /// </summary>
        /// <param name="trackerIndex">Tracker index.</param>
        /// <param name="point">Point value.</param>
        /// <param name="refreshDrawing">True if drawing has to be refreshed.</param>
        /// <returns>Return geometry.</returns>
        public override Geometry UpdateTrackerPosition(int trackerIndex, Point point, bool refreshDrawing)
        {
            // The inner shape moves the handle, the rotation transform is rebuilt around the new
            // rotation point, and the name and excluded labels are placed again before the
            // optional redraw.
            var result = this.shape.UpdateTrackerPosition(trackerIndex, point, refreshDrawing);
            this.ApplyTransform(DrawingStyleFactory.GetShapeRotationTransform(this.GetShapeData().RotationAngle, this.GetShapePointFor(ShapePointTypes.Rotation)));
            this.ReCalculateTextPosition();
            this.RecalculateHideFromVueTextPosition();
            if (refreshDrawing)
            {
                this.RefreshDrawing();
            }

            return result;
        }

        /// <summary>
        /// Update shape position.
        /// </summary>
        /// <param name="point">Point value.</param>
        public override void UpdatePosition(Point point)
        {
            // After moving, the rotation is applied again because the rotation point moves with
            // the shape.
            this.shape.UpdatePosition(point);
            this.ApplyTransform(DrawingStyleFactory.GetShapeRotationTransform(this.GetShapeData().RotationAngle, this.GetShapePointFor(ShapePointTypes.Rotation)));
            this.RefreshDrawing();
        }

        /// <summary>
        /// Reset shape when or while shape is drawn during redraw.
        /// </summary>
        public void ResetAreaShapePropertiesOnRedraw(double opacity)
        {
            // Applies one opacity to every label that exists, to the RFI badge and to the warning
            // icons.
            if (this.textShape != null)
            {
                this.textShape.Opacity = opacity;
            }

            if (this.areaTemplateLabelShape != null)
            {
                this.areaTemplateLabelShape.Opacity = opacity;
            }

            if (this.multiplierCountTextShape != null)
            {
                this.multiplierCountTextShape.Opacity = opacity;
            }

            if (this.templateNameTextShape != null)
            {
                this.templateNameTextShape.Opacity = opacity;
            }

            if (this.assignedRiserLabelShape != null)
            {
                this.assignedRiserLabelShape.Opacity = opacity;
            }

            if (this.areaShapeData.IsAreaTemplateApplied())
            {
                // Template-coloured areas recolour as well: the template fill is shown only if the
                // fill layer is on and the shape is committed.
                this.ResetAreaShapeColor(this.IsAreaFillColorLayerOn() && this.IsCommited);
            }

            if (this.IsRFIBadgeShapePresent())
            {
                this.rFIBadgeShape.Opacity = opacity;
                this.rfiBadgeImageShape.Opacity = opacity;
            }

            if (this.templateWarningShapes != null)
            {
                // Warning icons get the full opacity option at the same level as the labels.
                this.templateWarningShapes.ForEach(childShape => childShape.UpdateOpactity(OpacityOptions.Full, opacity));
            }
        }

        private bool IsRFIBadgeShapePresent()
        {
            // The badge counts as present only when both its text and its image exist.
            return this.rFIBadgeShape != null && this.rfiBadgeImageShape != null;
        }

        /// <summary>
        /// Gets a value indicating whether the parent graphical item associated
        /// is instance area or not.
        /// </summary>
        internal bool IsInstanceAreaShape
        {
            // Read from the area data, not from the shape.
            get { return this.areaShapeData.IsInstanceArea; }
        }

        internal bool IsTemplateAppliedAndIsSameAs(ProjectDomainObjectBase areaTemplateToBeAssigned)
        {
            // Forwards to the area data, which compares the applied template with the given one.
            return this.areaShapeData.IsTemplateAppliedAndIsSameAs(areaTemplateToBeAssigned);
        }

        /// <summary>
        /// To know area templaet applied or not.
        /// </summary>
        /// <returns>True/false.</returns>
        internal bool IsAreaTemplateApplied()
        {
            return this.areaShapeData.IsAreaTemplateApplied();
        }

        /// <summary>
        /// Gets the area template color.
        /// </summary>
        internal string AreaTemplateColor
        {
            // The colour string of the applied template, as stored in the area data.
            get { return this.areaShapeData.TemplateColor; }
        }

        /// <summary>
        /// Resets AreaShape opacity.
        /// </summary>
        private void ResetAreaShapeOpacity()
        {
            // Opacity follows the active handler mode; without a canvas or handler it is left
            // unchanged.
            DrawingCanvas drawingCanvas = this.GetParentDrawingCanvas();
            if (drawingCanvas != null && drawingCanvas.SelectedHandler != null)
            {
                Singleton<Layers.LayerOpacityManager>.Instance.SetOpactiyForCurrentMode(drawingCanvas.SelectedHandler.Type, this);
            }
        }

        /// <summary>
        /// Gets a value indicating whether point is on template warning shape or not.
        /// </summary>
        /// <param name="point">Point value.</param>
        /// <returns>True if point is on template warning shape.</returns>
        public bool IsPointOnAreaTemplateWarningIcon(Point point)
        {
            // Hit test over every warning icon using its full geometry fill; false when there are
            // no icons.
            return this.templateWarningShapes.Any(shape => shape.GetShapeGeometry(ShapeGeometryTypes.CompleteShapeGeometry).FillContains(point));
        }

        /// <summary>
        /// Gets a value indicating whether point is on area template label shape or not.
        /// </summary>
        /// <param name="point">Point value.</param>
        /// <returns>True if point is on area template labserShape.</returns>
        internal bool IsPointOnAreaTemplateLabelShape(Point point)
        {
            // Callers may use this only while a template label exists, because the field is used
            // without a null check.
            return this.areaTemplateLabelShape.GetShapeGeometry(ShapeGeometryTypes.CompleteShapeGeometry).FillContains(point);
        }

        /// <summary>
        /// Gets a value indicating whether point is on area name shape or not.
        /// </summary>
        /// <param name="point">Point value.</param>
        /// <returns>True if point is on area name shape.</returns>
        internal bool IsPointOnAreaNameShape(Point point)
        {
            // Only children currently in the visual collection count, so labels hidden by an off
            // layer cannot be hit.
            return childShapesOfAreaShape.Any(childshape => childshape.GetShapeGeometry(ShapeGeometryTypes.CompleteShapeGeometry).FillContains(point)
                                                            && this.Children.Contains(childshape as System.Windows.Media.Visual));
        }

        /// <summary>
        /// Gets a value indicating whether point is on rfi icon or not.
        /// </summary>
        /// <param name="point">Point value.</param>
        /// <returns>True if point is on rfi icon.</returns>
        public bool IsPointOnRfiIcon(Point point)
        {
            // The icon must exist and be visible, meaning its layer is on, before its geometry is
            // tested.
            return this.rfiBadgeImageShape != null
                && this.Children.Contains(this.rfiBadgeImageShape)
                && this.rfiBadgeImageShape.GetShapeGeometry(ShapeGeometryTypes.CompleteShapeGeometry).FillContains(point);
        }

        /// <summary>
        /// Move's AreaShape with DeltaX and DeltaY value.
        /// </summary>
        /// <param name="deltaX">DeltaX value.</param>
        /// <param name="deltaY">DeltaY value.</param>
        /// <param name="refreshDrawing">True if drawing has to be refreshed.</param>
        protected override void MoveInternal(double deltaX, double deltaY, bool refreshDrawing)
        {
            // Labels and the inner outline are moved without their own redraws, and one redraw at
            // the end updates everything.
            if (this.textShape != null)
            {
                this.textShape.Move(deltaX, deltaY, false);
            }

            if (this.excludedFromAreaTextShape != null)
            {
                this.excludedFromAreaTextShape.Move(deltaX, deltaY, false);
            }

            this.shape.Move(deltaX, deltaY, false);
            // Raises Position so that listeners bound to the area's location update after a move.
            this.OnPropertyChanged("Position");
            if (refreshDrawing)
            {
                this.RefreshDrawing();
            }
        }

        /// <summary>
        /// Commits the shape position and updates the Position property.
        /// </summary>
        /// <param name="revertLastPoint">true if last added point has to be reverted otherwise false.</param>
        /// <param name="normalizeShapeOnly">true if shape has to be normalized without applying any other changes otherwise false.</param>
        /// <returns>True if shape position is commited.</returns>
        protected override bool CommitInternal(bool revertLastPoint, bool normalizeShapeOnly)
        {
            // Labels are placed again only when the inner shape accepted the commit; a rejected
            // commit leaves everything as it was.
            var commited = this.shape.Commit(revertLastPoint, normalizeShapeOnly);
            if (commited)
            {
                this.ReCalculateTextPosition();
                this.RecalculateHideFromVueTextPosition();
                this.RefreshDrawing();
            }

            return commited;
        }

        /// <summary>
        /// Gets shape geometry.
        /// </summary>
        /// <param name="geometryType">Geometry type.</param>
        /// <returns>Shape geometry.</returns>
        public override Geometry GetShapeGeometry(ShapeGeometryTypes geometryType = ShapeGeometryTypes.CompleteShapeGeometry)
        {
            // Always takes the inner shape's complete geometry, whatever type is passed, and sets
            // this wrapper's rotation transform on it when there is one.
            var geometry = this.shape.GetShapeGeometry(ShapeGeometryTypes.CompleteShapeGeometry);
            if (this.ShapeTransform != null)
            {
                geometry.Transform = this.ShapeTransform;
            }

            return geometry;
        }

        /// <summary>
        /// Draws the AreaShape with child shapes and text shape.
        /// </summary>
        /// <param name="drawingContext">Drawing context.</param>
        /// <param name="fillBrush">Fill brush.</param>
        public override void Draw(DrawingContext drawingContext, Brush fillBrush)
        {
            if (drawingContext == null)
            {
                throw new ArgumentNullException("drawingContext");
            }
            // In the two area template report controllers, an area with a grayscale pattern is
            // filled with that pattern's brush instead of the supplied fill.
            if (this.areaShapeData.AreaGrayscalePattern != GrayscalePatternType.None && this.areaShapeData.IsGrayscaleModeRequired() && this.GetParentDrawingCanvas() != null)
            {
                if (this.GetParentDrawingCanvas().DrawingLayerController.ControllerType == LayerControlerType.AreaTemplateReport
                 || this.GetParentDrawingCanvas().DrawingLayerController.ControllerType == LayerControlerType.AreaTemplateReportPackage)
                {
                    Brush areaBrush = areaShapeData.AreaGrayscalePattern.GetPatternBrush(); ;
                    this.shape.Draw(drawingContext, areaBrush);
                }
                else
                {
                    this.shape.Draw(drawingContext, fillBrush);
                }
            }
            else
            {
                this.shape.Draw(drawingContext, fillBrush);
            }

            // Each label is placed again from the name pill's current position before it redraws,
            // so labels follow any change to the outline or text.
            if (this.textShape != null)
            {
                // Corner shape must be chosen before the pill redraws.
                SetCornerRadiusForAreaNameTextShape();

                textShape.RefreshDrawing();
                if (this.multiplierCountTextShape != null)
                {
                    this.ReCalculateMultiplierCountPosition();
                    this.multiplierCountTextShape.RefreshDrawing();
                }

                if (this.templateNameTextShape != null)
                {
                    this.ReCalculateTemplateNamePosition();
                    this.templateNameTextShape.RefreshDrawing();
                }

                if (this.areaTemplateLabelShape != null)
                {
                    this.ReCalculateAreaTemplatePosition();
                    this.areaTemplateLabelShape.RefreshDrawing();
                }

                if (this.assignedRiserLabelShape != null)
                {
                    this.ReCalculateAssignedRiserLabelShape();
                    this.assignedRiserLabelShape.RefreshDrawing();
                }

                if (this.IsRFIBadgeShapePresent())
                {
                    this.ReCalculateRFIBadgePosition();
                    this.rFIBadgeShape.RefreshDrawing();
                    this.rfiBadgeImageShape.RefreshDrawing();
                }
            }

            // The excluded-area text is redrawn but not moved here; its position is set by
            // RecalculateHideFromVueTextPosition.
            if (this.excludedFromAreaTextShape != null)
            {
                this.excludedFromAreaTextShape.RefreshDrawing();
            }

            // The base draw runs last, after the inner outline and the labels are ready.
            base.Draw(drawingContext, fillBrush);
        }

        private void SetCornerRadiusForAreaNameTextShape()
        {
            // With no badge attached on the right, all four corners take the bottom-left radius.
            // Otherwise the right corners become square so the pill meets the badge, whose own
            // radius (0, 7, 7, 0) rounds only its right side.
            if (multiplierCountTextShape == null && templateNameTextShape == null)
            {
                textShape.CornerRadius = new CornerRadius(textShape.CornerRadius.BottomLeft);
            }
            else
            {
                textShape.CornerRadius = new CornerRadius(textShape.CornerRadius.BottomLeft, 0, 0, textShape.CornerRadius.BottomLeft);
            }
        }

        /// <summary>
        /// Dispose safe for managed resources.
        /// </summary>
        /// <param name="disposing">True if called from dispose</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Visuals are detached first so that nothing disposed is still drawn.
                this.Children.Clear();
                if (this.shape != null)
                {
                    // The inner shape is disposed and this wrapper stops listening to it.
                    this.shape.Dispose();
                    (this.shape as INotifyPropertyChanged).PropertyChanged -= this.AreaShape_PropertyChanged;
                }

                if (this.textShape != null)
                {
                    this.textShape.Dispose();
                }

                if (this.multiplierCountTextShape != null)
                {
                    this.multiplierCountTextShape.Dispose();
                }

                if (this.templateNameTextShape != null)
                {
                    this.templateNameTextShape.Dispose();
                }

                if (this.areaTemplateLabelShape != null)
                {
                    this.areaTemplateLabelShape.Dispose();
                }

                if (this.assignedRiserLabelShape != null)
                {
                    this.assignedRiserLabelShape.Dispose();
                }

                if (this.IsRFIBadgeShapePresent())
                {
                    this.rFIBadgeShape.Dispose();
                    this.rfiBadgeImageShape.Dispose();
                }

                if (this.excludedFromAreaTextShape != null)
                {
                    this.excludedFromAreaTextShape.Dispose();
                }

                // Layer subscriptions for fill, riser and every child's layer are dropped so the
                // layer objects no longer reference this area.
                UnhookFillColorLayerPropertyChanged();
                this.UnhookLayerInfoChange(this.GetRiserLayer());

                foreach (IDrawableShape childShape in childShapesOfAreaShape)
                {
                    LayerInfo layerInfo = GetLayerInfo(childShape.LayerType);
                    if (layerInfo != null)
                    {
                        layerInfo.PropertyChanged -= LayerInfo_PropertyChanged;
                    }
                }

                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Revert last shape operation.
        /// </summary>
        public override void Undo()
        {
            // If a revertable operation swapped the inner shape, the earlier instance is restored
            // first and the inner shape's own undo runs afterwards.
            if (this.shapeBeforeRevertableOperation != null)
            {
                this.ResetShape(this.shapeBeforeRevertableOperation);
                this.shapeBeforeRevertableOperation = null;
            }

            this.shape.Undo();
            // The border goes back to the configured area border colour, and the shape data is
            // synced from the inner shape before the transform and labels are rebuilt.
            this.shape.GetShapeData().BorderColor = Singleton<FloorPlanShapeConfigurationManager>.Instance.AreaShapeConfigration.areaName.Border.BorderColor;
            this.UpdateShapeData(this.shape.GetShapeData());
            this.ApplyTransform(DrawingStyleFactory.GetShapeRotationTransform(this.GetShapeData().RotationAngle, this.GetShapePointFor(ShapePointTypes.Rotation)));
            this.RefreshAreaShape();
            this.ReCalculateTextPosition();
            this.RecalculateHideFromVueTextPosition();
            this.RefreshDrawing();
        }

        /// <summary>
        /// Starts revertable operation and allows opertions like undo to revert them.
        /// </summary>
        public override void StartRevertableOperation()
        {
            // Keeps the inner shape reference so that Undo can bring it back if the operation
            // replaces it.
            base.StartRevertableOperation();
            this.shapeBeforeRevertableOperation = this.shape;
        }

        /// <summary>
        /// Resets shape with new shape.
        /// </summary>
        /// <param name="shape">Shape value.</param>
        internal void ResetShape(IDrawableShape shape)
        {
            // Swapping resets the rotation transform, adopts the new shape's data and
            // self-intersection rule, and removes any dash pattern; passing the current shape does
            // nothing.
            if (this.shape != shape)
            {
                this.ShapeTransform = null;
                this.shape = shape;
                this.ShapeData = shape.GetShapeData();
                if (this.DashWidth > 0)
                {
                    this.DashOffset = 0;
                    this.DashWidth = 0;
                }

                this.CanSelfIntersect = shape.CanSelfIntersect;
            }
        }

        /// <summary>
        /// Do the processes required when shape is added in Canvas.
        /// </summary>
        public override void OnAddedInCanvas()
        {
            // Colours are set first, then the instance hatch, then known children are re-inserted,
            // which also re-applies their layer visibility. After that the labels are rebuilt and
            // the fill and riser layers are hooked.
            base.OnAddedInCanvas();
            LayerInfo areaFillColorLayer = this.GetAreaFillColorLayer();
            bool isAreaColorLayerOn = areaFillColorLayer != null && areaFillColorLayer.LayerState == LayerState.On;
            this.ResetAreaShapeColor(isAreaColorLayerOn);
            if (this.IsInstanceAreaShape)
            {
                this.ResetAreaShapeColorForInstance();
            }

            // Iterates a copy, so the source list is not enumerated while shapes are being added.
            foreach (IDrawableShape childShape in childShapesOfAreaShape.ToList())
            {
                AddChildInVisualCollection(childShape);
            }

            this.InitializeTextShape(this.shape.Label);
            this.UpdateExcludedAreaShape();
            this.HookLayerInfoChange(areaFillColorLayer);
            this.HookLayerInfoChange(this.GetRiserLayer());
        }

        /// <summary>
        /// Reset area shape color.
        /// </summary>
        /// <param name="refreshOpacity">True if opacity has to be refreshed.</param>
        /// <param name="refreshShape">True if drawing has to be refreshed.</param>
        internal void ResetAreaShapeColor(bool refreshOpacity, bool refreshShape)
        {
            // Uses the current fill layer state as the template-layer flag.
            this.ResetAreaShapeColor(refreshOpacity, refreshShape, this.IsAreaFillColorLayerOn());
        }

        /// <summary>
        /// Reset area shape color.
        /// </summary>
        /// <param name="refreshOpacity">True if opacity has to be refreshed.</param>
        /// <param name="refreshShape">True if drawing has to be refreshed.</param>
        internal void ResetAreaShapeColor(bool refreshOpacity, bool refreshShape, bool isAreaTemplateLayerOn, bool applyAnimation = false)
        {
            // Colours are set first, then opacity for the handler mode, then a redraw. The
            // animation hook runs last and has an empty body.
            this.ResetAreaShapeColor(isAreaTemplateLayerOn);
            if (refreshOpacity)
            {
                this.ResetAreaShapeOpacity();
            }

            if (refreshShape)
            {
                this.RefreshDrawing();
            }

            if (applyAnimation)
            {
                this.ApplyTemplateColorChangeAnimation();
            }
        }

        /// <summary>
        /// Gets AreaShape pivot point.
        /// </summary>
        /// <returns>Returns point.</returns>
        private Point GetPivotPoint(double width, double height)
        {
            // int.MaxValue in both coordinates marks that no box was found.
            Point pivotPoint = new Point(int.MaxValue, int.MaxValue);
            RectangleData bounds = this.GetBounds();
            // Searches the outline's bounds for a width by height box fully inside the outline,
            // and its center becomes the pivot.
            BoxResult res = this.GetBoxInPolygon(new BoundingBox(bounds.Left, bounds.Right, bounds.Top, bounds.Bottom), 0, width, height);
            if (res != null)
            {
                pivotPoint = GetCenterPoint(res.Box);
            }
            
            // When no box fits, the label is centered on the bounding box, which may lie outside a
            // concave outline.
            if (pivotPoint.X == int.MaxValue && pivotPoint.Y == int.MaxValue)
            {
                pivotPoint =
                GetCenterPoint(new BoundingBox(bounds.Left, bounds.Right, bounds.Top, bounds.Bottom));
            }

            return pivotPoint;
        }

        /// <summary>
        /// Gets box in halfs.
        /// </summary>
        /// <param name="boundingBox">Box value.</param>
        /// <param name="iteration">Iteration value.</param>
        /// <param name="width">Width value.</param>
        /// <param name="height">Height value.</param>
        /// <returns>Returns box result.</returns>
        private BoxResult GetBoxInHalfs(BoundingBox boundingBox, int iteration, double width, double height)
        {
            // Recursive search over halves: if the box of the requested size centered in the
            // current region does not fit, the left, right, lower and upper halves are tried, and
            // the hit found after the fewest splits wins.
            BoxResult box = null;

            // Recursion stops once the region is no wider than half the box width or no taller
            // than half its height. Example: for a 40 by 16 label in a 100 by 60 region, the test
            // is 100 > 20 and 60 > 8, and the center box runs from 30 to 70 and from 22 to 38.
            if ((boundingBox.Right - boundingBox.Left > width / 2) && (boundingBox.Bottom - boundingBox.Top > height / 2))
            {
                var centerBox =
                    GetCenterBox(new BoundingBox(boundingBox.Left, boundingBox.Right, boundingBox.Top, boundingBox.Bottom), width, height);
                if (!this.isInPolygon(centerBox))
                {
                    // The level of the sub-regions, used to rank results by how many splits they
                    // needed.
                    iteration++;
                    var results = new List<BoundingBox>()
            {
                new BoundingBox(boundingBox.Left, (boundingBox.Left + boundingBox.Right) / 2, boundingBox.Top, boundingBox.Bottom),
                new BoundingBox((boundingBox.Left + boundingBox.Right) / 2, boundingBox.Right, boundingBox.Top, boundingBox.Bottom),
                new BoundingBox(boundingBox.Left, boundingBox.Right, (boundingBox.Top + boundingBox.Bottom) / 2, boundingBox.Bottom),
                new BoundingBox(boundingBox.Left, boundingBox.Right, boundingBox.Top, (boundingBox.Top + boundingBox.Bottom) / 2),
            }.Select(northeast => GetBoxInHalfs(northeast, iteration, width, height));

                    // OrderBy is stable, so among equally shallow hits the first in list order
                    // wins: left, then right, then lower, then upper.
                    box = results.Where(res => res != null).OrderBy(res => res.Iteration).FirstOrDefault();
                }
                else
                {
                    box = new BoxResult(centerBox, iteration);
                }
            }

            return box;
        }

        /// <summary>
        /// Gets box in quadrants.
        /// </summary>
        /// <param name="boundingBox">Box value.</param>
        /// <param name="iteration">Iteration value.</param>
        /// <param name="width">Width value.</param>
        /// <param name="height">Height value.</param>
        /// <returns>Returns box result.</returns>
        private BoxResult GetBoxInQuadrants(BoundingBox boundingBox, int iteration, double width, double height)
        {
            // Same search as GetBoxInHalfs but splitting into four quadrants, tried top-left,
            // top-right, bottom-left, bottom-right.
            BoxResult box = null;

            if ((boundingBox.Right - boundingBox.Left > width / 2) && (boundingBox.Bottom - boundingBox.Top > height / 2))
            {
                var centerBox =
                    GetCenterBox(new BoundingBox(boundingBox.Left, boundingBox.Right, boundingBox.Top, boundingBox.Bottom), width, height);
                if (!this.isInPolygon(centerBox))
                {
                    iteration++;
                    var results = new List<BoundingBox>()
            {
                new BoundingBox(boundingBox.Left, (boundingBox.Left + boundingBox.Right) / 2, boundingBox.Top, (boundingBox.Top + boundingBox.Bottom)  / 2),
                new BoundingBox((boundingBox.Left + boundingBox.Right) / 2, boundingBox.Right, boundingBox.Top, (boundingBox.Top + boundingBox.Bottom)  / 2),
                new BoundingBox(boundingBox.Left, (boundingBox.Left + boundingBox.Right) / 2, (boundingBox.Top + boundingBox.Bottom)  / 2, boundingBox.Bottom),
                new BoundingBox((boundingBox.Left + boundingBox.Right) / 2, boundingBox.Right, (boundingBox.Top + boundingBox.Bottom) / 2, boundingBox.Bottom),
            }.Select(northeast => GetBoxInQuadrants(northeast, iteration, width, height));
                    // All four quadrants are searched, because the query is fully evaluated, and
                    // the hit at the shallowest level is chosen; ties go to the earlier quadrant.
                    box = results.Where(res => res != null).OrderBy(res => res.Iteration).FirstOrDefault();
                }
                else
                {
                    box = new BoxResult(centerBox, iteration);
                }
            }

            return box;
        }

        /// <summary>
        /// Gets box in polygon.
        /// </summary>
        /// <param name="boundingBox">Box value.</param>
        /// <param name="iteration">Iteration value.</param>
        /// <param name="width">Width value.</param>
        /// <param name="height">Height value.</param>
        /// <returns>Returns box result.</returns>
        private BoxResult GetBoxInPolygon(BoundingBox boundingBox, int iteration, double width, double height)
        {
            // Quadrants are tried first, and halves only when the quadrant search found nothing.
            BoxResult boxResult = this.GetBoxInQuadrants(boundingBox, iteration, width, height);
            if (boxResult == null)
            {
                boxResult = this.GetBoxInHalfs(boundingBox, iteration, width, height);
            }

            return boxResult;
        }

        /// <summary>
        /// Gets center point.
        /// </summary>
        /// <param name="boundingBox">Box value.</param>
        /// <returns>Returns point.</returns>
        private static Point GetCenterPoint(BoundingBox boundingBox)
        {
            // Midpoint of the box. Example: left 0, right 100, top 0, bottom 60 gives (50, 30).
            return new Point
            {
                X = (boundingBox.Left + boundingBox.Right) / 2,
                Y = (boundingBox.Top + boundingBox.Bottom) / 2
            };
        }

        /// <summary>
        /// Gets center box.
        /// </summary>
        /// <param name="boundingBox">Bounding box value.</param>
        /// <param name="width">Width value.</param>
        /// <param name="height">Height value.</param>
        /// <returns>Returns bounding box.</returns>
        private static BoundingBox GetCenterBox(BoundingBox boundingBox, double width, double height)
        {
            // Box of the given size around the center. Example: a 40 by 16 box in a 100 by 60
            // region spans 30 to 70 and 22 to 38.
            var center = GetCenterPoint(boundingBox);
            return new BoundingBox(center.X - width / 2, center.X + width / 2, center.Y - height / 2, center.Y + height / 2);
        }

        /// <summary>
        /// Gets a value indicating whether shape is in polygon or not.
        /// </summary>
        /// <param name="box">Box value.</param>
        /// <returns>True if the box lies within the shape.</returns>
        private bool isInPolygon(BoundingBox box)
        {
            // Only the top-left and bottom-right corners are tested against the shape data.
            return
                this.ShapeData.IsPointWithinShape(new Point(box.Left, box.Top))
                && this.ShapeData.IsPointWithinShape(new Point(box.Right, box.Bottom));
        }

        /// <summary>
        /// Initializes text shape.
        /// </summary>
        /// <param name="text">Text value.</param>
        private void InitializeTextShape(string text)
        {
            // A null or empty text leaves every label as it is.
            if (!string.IsNullOrEmpty(text))
            {
                string assignedTemplateAreaName = null;
                string multiplierCount = null;
                string areaTemplateLabel = null;
                string numberOfRFIs = null;
                string assignedRiserLabel = null;
                // Measured before CreateTextShape, because that call may create the pill with this
                // text.
                bool isTextChanged = (this.textShape == null) || (!this.textShape.Text.Equals(text));
                this.CreateTextShape(text);
                // Without a parent item every label value stays null, so the create calls below
                // add nothing and existing badges are removed further down.
                if (this.ParentGraphicalItem != null)
                {
                    multiplierCount = this.areaShapeData.MultiplierCount.ToString();
                    var assignedInstanceCount = this.areaShapeData.AssignedInstanceCount.ToString();
                    assignedTemplateAreaName = this.areaShapeData.AssignedTemplateAreaName;
                    if (this.areaShapeData.IsAreaTemplateApplied())
                    {
                        areaTemplateLabel = this.areaShapeData.TemplateLabel;
                    }

                    numberOfRFIs = this.areaShapeData.NumberOfRFIsOnArea.ToString();
                    assignedRiserLabel = this.areaShapeData.AssignedRiserLabel;
                }

                // Create calls only add a child that is missing and has a value. Updating or
                // removing existing children happens afterwards, by comparing with the current
                // values.
                this.CreateMultiplierCountShape(multiplierCount);
                this.CreateTemplateNameShape(assignedTemplateAreaName);
                this.CreateAreaTemplateLabelShape(areaTemplateLabel);
                this.UpdateAreaTemplateWarningShape();
                this.CreateRFIBadgeShape(numberOfRFIs);
                this.CreateRiserLabelShape(assignedRiserLabel);

                bool isMultiplierCountChanged = (this.multiplierCountTextShape != null) && (!this.multiplierCountTextShape.Text.Equals(multiplierCount));
                bool isAssignedAreaNameChanged = (this.templateNameTextShape != null) && (!this.templateNameTextShape.Text.Equals(assignedTemplateAreaName));
                bool isRfiBadgeShapeChanged = (this.rFIBadgeShape != null) && (!this.rFIBadgeShape.Text.Equals(numberOfRFIs));
                // The block also runs whenever a template label exists, so that its removal and
                // the placement of the text are checked on every call.
                if (isTextChanged || isMultiplierCountChanged || isAssignedAreaNameChanged || this.areaTemplateLabelShape != null)
                {
                    this.textShape.Text = text;
                    if (this.multiplierCountTextShape != null)
                    {
                        // Convert.ToInt32 returns 0 for a null string, so a missing count is
                        // treated as 0. Any count below 2 removes the badge; for example 3 shows
                        // x3.
                        var multiplierCountInt = Convert.ToInt32(multiplierCount);
                        if (multiplierCountInt < 2)
                        {
                            this.RemoveShape(multiplierCountTextShape);
                            this.multiplierCountTextShape = null;
                        }
                        else
                        {
                            this.multiplierCountTextShape.Text = GetMultiplierCountText(multiplierCount);
                        }
                        // The hatch is reapplied whenever a multiplier badge existed on this pass.
                        ResetAreaShapeColorForInstance();
                    }

                    if (this.templateNameTextShape != null)
                    {
                        // An empty template area name removes the name badge; otherwise it shows
                        // the name in parentheses.
                        if (string.IsNullOrEmpty(assignedTemplateAreaName))
                        {
                            this.RemoveShape(this.templateNameTextShape);
                            this.templateNameTextShape = null;
                        }
                        else
                        {
                            this.templateNameTextShape.Text = GetTemplateNameText(assignedTemplateAreaName);
                        }
                    }

                    // A template that was removed takes its label away, and the riser label is
                    // rebuilt from the current riser text.
                    if (this.areaTemplateLabelShape != null && !this.areaShapeData.IsAreaTemplateApplied())
                    {
                        this.RemoveShape(this.areaTemplateLabelShape);
                        this.areaTemplateLabelShape = null;
                        if (areaShapeData.IsRiserApplied() && this.assignedRiserLabelShape != null)
                        {
                            this.RemoveShape(this.assignedRiserLabelShape);
                            this.assignedRiserLabelShape = null;
                            this.CreateRiserLabelShape(assignedRiserLabel);
                        }
                    }

                    this.ReCalculateTextPosition();
                }

                // A count of 0 removes both badge parts; otherwise the count text is updated in
                // place.
                if (isRfiBadgeShapeChanged && this.IsRFIBadgeShapePresent())
                {
                    if (this.areaShapeData.NumberOfRFIsOnArea == 0)
                    {
                        this.RemoveShape(this.rFIBadgeShape);
                        this.RemoveShape(this.rfiBadgeImageShape);
                        this.rFIBadgeShape = null;
                        this.rfiBadgeImageShape = null;
                    }
                    else
                    {
                        this.rFIBadgeShape.Text = numberOfRFIs.ToString();
                        this.rFIBadgeShape.RefreshDrawing();
                    }

                    this.ReCalculateTextPosition();
                }

                // The riser label is removed when no riser is assigned any more, and the text is
                // placed again in either case.
                if (this.assignedRiserLabelShape != null)
                {
                    if (!areaShapeData.IsRiserApplied())
                    {
                        this.RemoveShape(this.assignedRiserLabelShape);
                        this.assignedRiserLabelShape = null;
                    }
                    this.ReCalculateTextPosition();
                }
            }
        }

        /// <summary>
        /// Create text shape.
        /// </summary>
        /// <param name="text">Text value.</param>
        private void CreateTextShape(string text)
        {
            // Built only once, with transparent-free padding of zero, a 7-unit radius, the popup
            // feature and the area names layer.
            if (this.textShape == null)
            {
                this.textShape = new TextShape(
                        new RectangleData(),
                        text,
                        this.textForegroundColor,
                        new Thickness(0, 0, 0, 0),
                        fontSize,
                        null);
                 this.textShape.FillBrush = this.textBackgroungBrush;
                 this.textShape.SupportedFeatureType = SupportedFeatureType.Popup;
                this.textShape.CornerRadius = new CornerRadius(7);
                this.textShape.LayerType = LayerType.GraphicalAreaNames;
                this.textShape.TextTypeFace = this.textTypeFace;
                AddShape(this.textShape);
            }

            // Padding is recomputed on every call because template and riser labels appear and
            // disappear.
            if (this.ParentGraphicalItem != null)
            {
                int left = 0;
                int right = 0;
                var defaultPadding = new Thickness(LeftTextPadding, TopTextPadding, LeftTextPadding, TopTextPadding);
                // The template label sits inside the left end of the pill and the riser label
                // inside the right end. A one-character label needs 14 units and a longer one 18,
                // and 1 unit is added on the far side when both labels are present.
                if (this.areaShapeData.IsAreaTemplateApplied())
                {
                    right = this.areaShapeData.IsRiserApplied() ? 1 : 0;
                    left = this.areaShapeData.TemplateLabel.Length > 1 ? 18 : 14;
                }

                if (this.areaShapeData.IsRiserApplied())
                {
                    left += this.areaShapeData.IsAreaTemplateApplied() ? 1 : 0;
                    right += this.areaShapeData.AssignedRiserLabel.Length > 1 ? 18 : 14;
                }

                // Example: template label "AB" and riser label "R" give left 18 + 1 = 19 and right
                // 1 + 14 = 15, so the padding becomes left 22, top 1, right 18, bottom 1.
                this.textShape.TextPadding = new Thickness((double)(LeftTextPadding + left), TopTextPadding, (double)(LeftTextPadding + right), TopTextPadding);
            }
        }

        /// <summary>
        /// Create hatch visual for instance area.
        /// </summary>
        /// <returns>Returns visual brush.</returns>
        private VisualBrush CreateHatchVisualBrushForInstanceArea()
        {
            // Create a Canvas as the root of our VisualBrush
            var root = new Canvas();

            // Create a descendant Visual
            var path = new Path();

            // Create the below features directly in code
            var contrastingBrushColor = (DrawingColor)ColorConverter.ConvertFromString("Gray");
            // A gray diagonal line forms the single stroke of the hatch tile.
            path.Stroke = new SolidColorBrush(contrastingBrushColor);

            PathFigure figure = new PathFigure();
            // The line runs from the bottom-left (0, 10) to the top-right (10, 0) of a 10 by 10
            // viewbox.
            figure.StartPoint = new Point(0, fontSize);
            System.Windows.Media.LineSegment segment = new System.Windows.Media.LineSegment(new Point(fontSize, 0), true);
            figure.Segments.Add(segment);
            PathGeometry geometry = new PathGeometry();
            geometry.Figures = new PathFigureCollection();
            geometry.Figures.Add(figure);
            path.Data = geometry;

            root.Children.Add(path);

            var hatch = new VisualBrush();
            // The 10-unit viewbox is shrunk into 5 by 5 absolute tiles that repeat, which gives
            // stripes every 5 units regardless of area size.
            hatch.Viewport = new Rect(0, 0, 5, 5);
            hatch.TileMode = TileMode.Tile;
            hatch.ViewportUnits = BrushMappingMode.Absolute;
            hatch.ViewboxUnits = BrushMappingMode.Absolute;
            hatch.Viewbox = new Rect(0, 0, fontSize, fontSize);
            hatch.Visual = root;

            return hatch;
        }

        /// <summary>
        /// Create multiplier count shape.
        /// </summary>
        /// <param name="multiplierCount">Multiplier count.</param>
        private void CreateMultiplierCountShape(string multiplierCount)
        {
            // Needs a canvas, no existing badge and a count above 1, and is placed at the pill's
            // top-right corner.
            if (this.GetParentDrawingCanvas() != null && this.multiplierCountTextShape == null && !string.IsNullOrEmpty(multiplierCount) && Convert.ToInt32(multiplierCount) > 1)
            {
                string multiplierCountText = GetMultiplierCountText(multiplierCount);
                // Area template report controllers in grayscale use black text on white; every
                // other case uses white text on the configured area border colour.
                if (this.areaShapeData.IsGrayscaleModeRequired() && this.GetParentDrawingCanvas() != null)
                {
                    if (this.GetParentDrawingCanvas().DrawingLayerController.ControllerType == LayerControlerType.AreaTemplateReport
                     || this.GetParentDrawingCanvas().DrawingLayerController.ControllerType == LayerControlerType.AreaTemplateReportPackage)
                    {
                        this.multiplierCountTextShape = new TextShape(
                        multiplierCountText,
                        textShape.Right,
                        textShape.Top,
                        System.Windows.Media.Colors.Black,
                        new Thickness(2, 1, 3, 1),
                        fontSize,
                        new CornerRadius(0, 7, 7, 0),
                        this.textTypeFace,
                        "EditableTextShapeStyle",
                        TextAlignment.Center);

                        this.multiplierCountTextShape.FillBrush = new SolidColorBrush(System.Windows.Media.Colors.White);
                    }
                    else
                    {
                        this.multiplierCountTextShape = new TextShape(
                        multiplierCountText,
                        textShape.Right,
                        textShape.Top,
                        System.Windows.Media.Colors.White,
                        new Thickness(2, 1, 3, 1),
                        fontSize,
                        new CornerRadius(0, 7, 7, 0),
                        this.textTypeFace,
                        "EditableTextShapeStyle",
                        TextAlignment.Center);

                        multiplierCountTextShape.FillBrush = new SolidColorBrush(Singleton<FloorPlanShapeConfigurationManager>.Instance.AreaShapeConfigration.areaName.Border.BorderColor);
                    }
                }
                else
                {
                    this.multiplierCountTextShape = new TextShape(
                        multiplierCountText,
                        textShape.Right,
                        textShape.Top,
                        System.Windows.Media.Colors.White,
                        new Thickness(2, 1, 3, 1),
                        fontSize,
                        new CornerRadius(0, 7, 7, 0),
                        this.textTypeFace,
                        "EditableTextShapeStyle",
                        TextAlignment.Center);

                    multiplierCountTextShape.FillBrush = new SolidColorBrush(Singleton<FloorPlanShapeConfigurationManager>.Instance.AreaShapeConfigration.areaName.Border.BorderColor);
                }

                // The badge takes no features of its own and shares the name layer, so it hides
                // together with the name.
                this.multiplierCountTextShape.SupportedFeatureType = SupportedFeatureType.None;
                this.multiplierCountTextShape.LayerType = LayerType.GraphicalAreaNames;
                AddShape(this.multiplierCountTextShape);
            }
        }

        /// <summary>
        /// Gets multiplier count text.
        /// </summary>
        /// <param name="multiplierCount">Multiplier count value.</param>
        /// <returns>Returns string.</returns>
        private string GetMultiplierCountText(string multiplierCount)
        {
            // Example: "3" becomes "x3".
            return "x" + multiplierCount;
        }

        /// <summary>
        /// Create template name shape.
        /// </summary>
        /// <param name="assignedTemplateAreaName">Assigned Template Area Name.</param>
        private void CreateTemplateNameShape(string assignedTemplateAreaName)
        {
            // Built only when missing and when a name exists; it shares the multiplier badge's
            // styling and position.
            if (this.templateNameTextShape == null && !string.IsNullOrEmpty(assignedTemplateAreaName))
            {
                string templateNameText = GetTemplateNameText(assignedTemplateAreaName);
                this.templateNameTextShape = new TextShape(
                        templateNameText,
                        textShape.Right,
                        textShape.Top,
                        System.Windows.Media.Colors.White,
                        new Thickness(2, 1, 3, 1),
                        fontSize,
                        new CornerRadius(0, 7, 7, 0),
                        this.textTypeFace,
                        "EditableTextShapeStyle",
                        TextAlignment.Center);

                this.templateNameTextShape.FillBrush = new SolidColorBrush(Singleton<FloorPlanShapeConfigurationManager>.Instance.AreaShapeConfigration.areaName.Border.BorderColor);
                this.templateNameTextShape.SupportedFeatureType = SupportedFeatureType.None;
                this.templateNameTextShape.LayerType = LayerType.GraphicalAreaNames;
                AddShape(this.templateNameTextShape);
            }
        }

        /// <summary>
        /// Update excluded Area Shape.
        /// </summary>
        private void UpdateExcludedAreaShape()
        {
            // Only removes the excluded text; it is not rebuilt here.
            if (this.areaShapeData != null
                && this.excludedFromAreaTextShape != null)
            {
                RemoveShape(this.excludedFromAreaTextShape);
                this.excludedFromAreaTextShape = null;
            }
        }

        /// <summary>
        /// Create excluded Area Shape.
        /// </summary>
        private void CreateExcludedAreaShape()
        {
            // Built once from an I18N string, in white on the border colour, on the
            // AreaShapeExcluded layer, just below the name pill.
            if (this.excludedFromAreaTextShape == null)
            {
                String hideShapesLabel = Belridor.Gulliver.Infrastructure.I18N.VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.ID30499, null);
                this.excludedFromAreaTextShape = new TextShape(
                        new RectangleData(),
                        hideShapesLabel,
                        System.Windows.Media.Colors.White,
                        new Thickness(0, 0, 0, 0),
                        fontSize,
                        null);
                    
                this.excludedFromAreaTextShape.FillBrush = new SolidColorBrush(Singleton<FloorPlanShapeConfigurationManager>.Instance.AreaShapeConfigration.areaName.Border.BorderColor);
                this.excludedFromAreaTextShape.SupportedFeatureType = SupportedFeatureType.None;
                this.excludedFromAreaTextShape.CornerRadius = new CornerRadius(7);
                this.excludedFromAreaTextShape.LayerType = LayerType.AreaShapeExcluded;
                this.excludedFromAreaTextShape.TextTypeFace = this.textTypeFace;
                // Requires the name pill to exist, because the text is placed at its bottom.
                this.excludedFromAreaTextShape.Top = textShape.Bottom;

                if (ParentGraphicalItem != null)
                {
                    this.excludedFromAreaTextShape.TextPadding = new Thickness(6, 6, 6, 6);
                }

                AddShape(this.excludedFromAreaTextShape);
            }

            // Position and redraw run even when the text already existed.
            RecalculateHideFromVueTextPosition();

            RefreshDrawing();

        }

        /// <summary>
        /// Gets template name.
        /// </summary>
        /// <param name="assignedTemplateAreaName">Assigned template area name.</param>
        /// <returns>Returns string.</returns>
        private string GetTemplateNameText(string assignedTemplateAreaName)
        {
            // Example: "Lobby" becomes "(Lobby)".
            return "(" + assignedTemplateAreaName + ")";
        }

        /// <summary>
        /// Creates the area template label shape.
        /// </summary>
        /// <param name="areaTemplateLabel">Area Template Label.</param>
        private void CreateAreaTemplateLabelShape(string areaTemplateLabel)
        {
            // Built only when missing and with a label. A canvas is required so that the report
            // controller can choose grayscale.
            if (this.areaTemplateLabelShape == null && !string.IsNullOrEmpty(areaTemplateLabel))
            {
                string color = string.Empty;
                bool isGrayscaleModeRequired = false;
                // Grayscale applies only in the two area template report controllers, where the
                // label is drawn in white; elsewhere it uses the template colour.
                if (this.GetParentDrawingCanvas() != null)
                {
                    if (this.areaShapeData.IsGrayscaleModeRequired())
                    {
                        if (this.GetParentDrawingCanvas().DrawingLayerController.ControllerType == LayerControlerType.AreaTemplateReport
                         || this.GetParentDrawingCanvas().DrawingLayerController.ControllerType == LayerControlerType.AreaTemplateReportPackage)
                        {
                            isGrayscaleModeRequired = true;
                            color = System.Windows.Media.Colors.White.ToString();
                        }
                    }

                    if (!isGrayscaleModeRequired)
                    {
                        color = this.areaShapeData.TemplateColor;
                    }

                    // The label counts toward its parent's bounds and supports popups, which
                    // GetBounds relies on.
                    this.areaTemplateLabelShape = DrawingShapeCreator.CreateShapeForAreaTemplateLabel(areaTemplateLabel, color, 1, isGrayscaleModeRequired) as CompositeShape;
                    this.areaTemplateLabelShape.LayerType = LayerType.GraphicalAreaNames;
                    this.areaTemplateLabelShape.ShapeIncludesInBound = ShapeIncludesInBound.Parent;
                    this.areaTemplateLabelShape.SupportedFeatureType |= SupportedFeatureType.Popup;
                    AddShape(this.areaTemplateLabelShape);
                }
            }
        }

        /// <summary>
        /// Creates the riser label shape.
        /// </summary>
        /// <param name="riserLabel">Riser Label.</param>
        private void CreateRiserLabelShape(string riserLabel)
        {
            // Needs a missing label, a label text and a canvas, and is always built in colour with
            // the assigned riser colour.
            if (this.assignedRiserLabelShape == null && !string.IsNullOrEmpty(riserLabel) && this.GetParentDrawingCanvas() != null)
            {
                string color = areaShapeData.AssignedRiserColor;
                assignedRiserLabelShape = DrawingShapeCreator.CreateShapeForRiserLabel(
                    riserLabel,
                    color,
                    1,
                    false) as CompositeShape;
                this.assignedRiserLabelShape.LayerType = LayerType.GraphicalAreaNames;
                this.assignedRiserLabelShape.ShapeIncludesInBound = ShapeIncludesInBound.Parent;
                this.assignedRiserLabelShape.SupportedFeatureType |= SupportedFeatureType.Popup;
                AddShape(this.assignedRiserLabelShape);
            }
        }

        /// <summary>
        /// Updates areaTemplateWarningShape.
        /// </summary>
        private void UpdateAreaTemplateWarningShape()
        {
            // Warnings are attached to the template label, so without one any icons are removed.
            if (this.areaTemplateLabelShape != null)
            {
                var isAreaMissingDevices = this.areaShapeData.IsAreaMissingDevices();
                var isAreaContainingUnusedDevices = this.areaShapeData.IsAreaContainingUnusedDevices();

                if (isAreaMissingDevices || isAreaContainingUnusedDevices)
                {
                    // Missing devices take precedence: when both conditions hold, only the
                    // missing-device icon is shown.
                    var warningIconKey = isAreaMissingDevices ? AreaShape.MissingDeviceWarning : AreaShape.UnusedDeviceWarning;

                    this.CreateAreaTemplateWarningShape(this.areaTemplateLabelShape, warningIconKey);
                }
                else
                {
                    this.RemoveWarningIconShape();
                }
            }
            else
            {
                this.RemoveWarningIconShape();
            }
        }

        /// <summary>
        /// Creates areaTemplateWarningShape.
        /// </summary>
        /// <param name="areaTemplateLabelShape">area template label shape.</param>
        /// <param name="warningIconKey">Key of the warning icon to show.</param>
        private void CreateAreaTemplateWarningShape(CompositeShape areaTemplateLabelShape, string warningIconKey)
        {
            // Previous icons are removed first, so switching between warning kinds never leaves
            // two sets.
            this.RemoveWarningIconShape();

            // The provider builds icons positioned relative to the given template label; each one
            // becomes a popup child and is tracked for later moves and removal.
            var tempWarningShapes = AssignmentAndPowerInformationDrawingShapeProvider.Instance.GetAreaTemplateWarningIcon(areaTemplateLabelShape, warningIconKey).ToList();

            tempWarningShapes.ForEach(childShape =>
            {
                childShape.SupportedFeatureType = SupportedFeatureType.Popup;
                this.AddShape(childShape);
                this.templateWarningShapes.Add(childShape);
                childShape.RefreshDrawing();
            });
        }

        /// <summary>
        /// Creates RFI Badge Shape.
        /// </summary>
        /// <param name="numberOfRFIs">No of RFIs assigned to the area.</param>
        private void CreateRFIBadgeShape(string numberOfRFIs)
        {
            // Needs a canvas, no existing badge and a count above 0.
            if (this.GetParentDrawingCanvas() != null && this.rFIBadgeShape == null && !string.IsNullOrEmpty(numberOfRFIs) && Convert.ToInt32(numberOfRFIs) > 0)
            {
                // Loaded lazily and shared through the static field by all areas.
                if (AreaShape.rfiImage == null)
                {
                    XAMLIconProvider iconProvider = new XAMLIconProvider();
                    AreaShape.rfiImage = iconProvider.GetCanvasImage(new ControlStaticImageParam("RFIBadge"));
                }

                // The image rectangle is placed relative to the pill's top-right corner; see the
                // rfiBadgeImage constants.
                this.rfiBadgeImageShape = new Rectangle(
                                                new RectangleData(
                                                    textShape.Top - rfiBadgeImageTop,
                                                    textShape.Right - rfiBadgeImageLeft,
                                                    textShape.Right + rfiBadgeImageRight,
                                                    textShape.Top + rfiBadgeImageBottom))
                {
                    FillBrush = AreaShape.rfiImage.Image,
                    LineWidth = 0,
                    SupportedFeatureType = SupportedFeatureType.ToolTip | SupportedFeatureType.Popup,
                    LayerType = LayerType.FloorPlanRFIBadgeLayer
                };

                this.rFIBadgeShape = new TextShape(
                        numberOfRFIs,
                        textShape.Right,
                        textShape.Top,
                        System.Windows.Media.Colors.White,
                        new Thickness(0, 0, 0, 0),
                        fontSize,
                        null);

                // Centers the count horizontally on the image. Example: a 24-wide image and a
                // 6-wide text give an offset of |12 - 3| = 9.
                this.rFIBadgeShape.Left = rfiBadgeImageShape.Left + Math.Abs((rfiBadgeImageShape.Right - rfiBadgeImageShape.Left) / 2 - (rFIBadgeShape.Right - rFIBadgeShape.Left) / 2);
                this.rFIBadgeShape.Top = rfiBadgeImageShape.Top + rFIBadgeShapeTopOffset;
                this.rFIBadgeShape.SupportedFeatureType = SupportedFeatureType.None;
                this.rFIBadgeShape.LayerType = LayerType.FloorPlanRFIBadgeLayer;
                rfiBadgeImageShape.RefreshDrawing();

                AddShape(this.rfiBadgeImageShape);
                AddShape(this.rFIBadgeShape);
            }
        }

        private void RemoveWarningIconShape()
        {
            // Detaches every icon from the visuals and from the child list, then empties the
            // tracking list.
            this.templateWarningShapes.ForEach(childShape => RemoveShape(childShape));

            if (templateWarningShapes != null)
            {
                this.templateWarningShapes.Clear();
            }
        }

        /// <summary>
        /// Recalculate hideFromVue text position.
        /// </summary>
        private void RecalculateHideFromVueTextPosition()
        {
            // Sizes by the excluded text itself. It sets the shared origin as well, overwriting
            // the value ReCalculateTextPosition computed.
            if (this.excludedFromAreaTextShape != null)
            {
                Size textShapeSize = this.GetExcludeAreaShapeSize();
                var shapeWidth = textShapeSize.Width;
                var shapeHeight = textShapeSize.Height;
                if (this.isOriginCalculationRequired)
                {
                    // The search result is a center point, so half the size is subtracted to get
                    // the top-left corner.
                    this.origin = this.GetPivotPoint(shapeWidth, shapeHeight);
                    this.origin.X = this.origin.X - shapeWidth / 2;
                    this.origin.Y = this.origin.Y - shapeHeight / 2;
                }
                else
                {
                    this.origin = new Point(this.shape.Origin.X, this.shape.Origin.Y);
                }

                this.excludedFromAreaTextShape.Left = this.origin.X;
                // The text always sits directly below the name pill, whatever origin was computed.
                this.excludedFromAreaTextShape.Top = this.textShape.Bottom;
            }
        }

        /// <summary>
        /// Recalculate text position.
        /// </summary>
        private void ReCalculateTextPosition()
        {
            // Nothing is placed until the name pill exists.
            if (this.textShape != null)
            {
                if (this.isOriginCalculationRequired)
                {
                    Size textShapeSize = this.GetAreaNameShapeSize();
                    var shapeWidth = textShapeSize.Width;
                    var shapeHeight = textShapeSize.Height;
                    // Example: a pivot of (200, 150) and a combined size of 80 by 16 give an
                    // origin of (160, 142).
                    this.origin = this.GetPivotPoint(shapeWidth, shapeHeight);
                    this.origin.X = this.origin.X - shapeWidth / 2;
                    this.origin.Y = this.origin.Y - shapeHeight / 2;
                }
                else
                {
                    this.origin = new Point(this.shape.Origin.X, this.shape.Origin.Y);
                }

                // The pill is placed first because every other label is placed from its bounds.
                this.textShape.Left = this.origin.X;
                this.textShape.Top = this.origin.Y;

                if (this.multiplierCountTextShape != null)
                {
                    this.ReCalculateMultiplierCountPosition();
                }

                if (this.templateNameTextShape != null)
                {
                    this.ReCalculateTemplateNamePosition();
                }

                if (this.areaTemplateLabelShape != null)
                {
                    this.ReCalculateAreaTemplatePosition();
                }

                if (this.assignedRiserLabelShape != null)
                {
                    this.ReCalculateAssignedRiserLabelShape();
                }

                if (this.IsRFIBadgeShapePresent())
                {
                    this.ReCalculateRFIBadgePosition();
                }
            }
        }

        /// <summary>
        /// Get bounds of Area Name Shape.
        /// </summary>
        private Size GetAreaNameShapeSize()
        {
            // Width adds the name, multiplier and template-name segments with their padding;
            // height uses only the name, because the segments share its row.
            double shapeWidth = textShape.FormattedText.Width + textShape.TextPadding.Left + textShape.TextPadding.Right;
            double shapeHeight = textShape.FormattedText.Height + textShape.TextPadding.Top + textShape.TextPadding.Bottom;
            if (multiplierCountTextShape != null)
            {
                shapeWidth += multiplierCountTextShape.FormattedText.Width + multiplierCountTextShape.TextPadding.Left + multiplierCountTextShape.TextPadding.Right;
            }

            if (templateNameTextShape != null)
            {
                shapeWidth += templateNameTextShape.FormattedText.Width + templateNameTextShape.TextPadding.Left + templateNameTextShape.TextPadding.Right;
            }

            return new Size(shapeWidth, shapeHeight); 
        }

        /// <summary>
        /// Get bounds of Area Name Shape.
        /// </summary>
        private Size GetExcludeAreaShapeSize()
        {
            // Text size plus the padding on both sides in each direction.
            double shapeWidth = excludedFromAreaTextShape.FormattedText.Width + excludedFromAreaTextShape.TextPadding.Left + excludedFromAreaTextShape.TextPadding.Right;
            double shapeHeight = excludedFromAreaTextShape.FormattedText.Height + excludedFromAreaTextShape.TextPadding.Top + excludedFromAreaTextShape.TextPadding.Bottom;
            
            return new Size(shapeWidth, shapeHeight);
        }

        /// <summary>
        /// Recalculate MultiplierCount shape's position.
        /// </summary>
        private void ReCalculateMultiplierCountPosition()
        {
            // Attaches the badge to the right of the pill on the same top line.
            this.multiplierCountTextShape.Left = this.textShape.Right;
            this.multiplierCountTextShape.Top = this.textShape.Top;
        }

        /// <summary>
        /// Recalculate TemplateName shape's position.
        /// </summary>
        private void ReCalculateTemplateNamePosition()
        {
            // Placed at the same spot as the multiplier badge.
            this.templateNameTextShape.Left = this.textShape.Right;
            this.templateNameTextShape.Top = this.textShape.Top;
        }

        /// <summary>
        /// Recalculate area template label shape's position.
        /// </summary>
        private void ReCalculateAreaTemplatePosition()
        {
            // Delta that brings the label's bounds to 1 unit inside the pill's top-left; the same
            // delta moves the warning icons so they stay attached.
            var deltaX = (this.textShape.Left + areaTemplateLabelShapeLeftOffset) - (areaTemplateLabelShape.GetBounds().Left);
            var deltaY = (this.textShape.Top + areaTemplateLabelShapeTopOffset) - (areaTemplateLabelShape.GetBounds().Top);
            this.areaTemplateLabelShape.Move(deltaX, deltaY, true);

            this.templateWarningShapes.ForEach(shape => shape.Move(deltaX, deltaY, true));
        }

        /// <summary>
        /// Recalculate assigned riser label shape position.
        /// </summary>
        private void ReCalculateAssignedRiserLabelShape()
        {
            // Sets the label's left edge to the pill's right edge minus the label width minus 1,
            // so its right side sits 1 unit inside the pill. Example: right edge 200, width 12
            // gives left 187.
            var deltaX = this.textShape.Right - assignedRiserLabelShape.GetBounds().Left - (assignedRiserLabelShape.GetBounds().Right - assignedRiserLabelShape.GetBounds().Left) - 1.0;
            var deltaY = (this.textShape.Top + 1.0) - (assignedRiserLabelShape.GetBounds().Top);
            this.assignedRiserLabelShape.Move(deltaX, deltaY, true);
        }

        /// <summary>
        /// Recalculate RFIBadge shape's position.
        /// </summary>
        private void ReCalculateRFIBadgePosition()
        {
            // The image rectangle is rebuilt from the pill's current corner each time, with the
            // riser shift applied only to the left edge.
            rfiBadgeImageShape.Left = textShape.Right - rfiBadgeImageLeft;
            if (assignedRiserLabelShape != null)
            {
                rfiBadgeImageShape.Left += gapBetweenRiserLabelAndRFIShape;
            }

            rfiBadgeImageShape.Top = textShape.Top - rfiBadgeImageTop;
            rfiBadgeImageShape.Right = textShape.Right + rfiBadgeImageRight;
            rfiBadgeImageShape.Bottom = textShape.Top + rfiBadgeImageBottom;

            // Centers the count on the image again and keeps it 2 units below the image top.
            rFIBadgeShape.Left = rfiBadgeImageShape.Left + Math.Abs((rfiBadgeImageShape.Right - rfiBadgeImageShape.Left) / 2 - (rFIBadgeShape.Right - rFIBadgeShape.Left) / 2);
            rFIBadgeShape.Top = rfiBadgeImageShape.Top + rFIBadgeShapeTopOffset;
        }

        /// <summary>
        /// Reset area shape color.
        /// </summary>
        /// <param name="isAreaTemplateLayerOn">Area template layer.</param>
        private void ResetAreaShapeColor(bool isAreaTemplateLayerOn)
        {
            // The configured fill is the default, and any dash pattern is cleared on every call.
            System.Windows.Media.Color fillColor = Singleton<Configuration.FloorPlanShapeConfigurationManager>.Instance.AreaShapeConfigration.areaName.ColorName.FillColor;
            this.DashOffset = 0;
            this.DashWidth = 0;
            // Instance areas and areas without a parent item keep their current colours; only the
            // dash reset applies to them.
            if (this.ParentGraphicalItem != null && !this.IsInstanceAreaShape)
            {
                System.Windows.Media.Color borderColor = Singleton<Configuration.FloorPlanShapeConfigurationManager>.Instance.AreaShapeConfigration.areaName.Border.BorderColor;
                // In the area template report controllers, grayscale mode gives a black border.
                if (areaShapeData.IsGrayscaleModeRequired() && this.GetParentDrawingCanvas() != null)
                {
                    if (this.GetParentDrawingCanvas().DrawingLayerController.ControllerType == LayerControlerType.AreaTemplateReport
                     || this.GetParentDrawingCanvas().DrawingLayerController.ControllerType == LayerControlerType.AreaTemplateReportPackage)
                    {
                        borderColor = System.Windows.Media.Colors.Black;
                    }
                }

                // A visible fill layer with an applied template uses the template fill, and the
                // border becomes transparent when allowed.
                if (isAreaTemplateLayerOn && this.areaShapeData.IsAreaTemplateApplied())
                {
                    fillColor = AreaShapeOpacityAndColorHandler.GetAreaTemplateFillColor(this.areaShapeData.TemplateColor);
                    if (this.canShowTransparentBorder)
                    {
                        borderColor = System.Windows.Media.Colors.Transparent;
                    }
                }

                // Runs last, so a visible riser colour wins over both the default and the
                // transparent border.
                if (this.IsRiserLayerOn() && this.areaShapeData.IsRiserApplied())
                {
                    borderColor = (DrawingColor)ColorConverter.ConvertFromString(this.areaShapeData.AssignedRiserColor);
                }

                this.FillColor = fillColor;
                this.BorderColor = borderColor;
                this.RefreshDrawing();
            }
        }

        /// <summary>
        /// Gets layer info.
        /// </summary>
        /// <param name="layerType">LayerType value.</param>
        /// <returns>Returns layer info.</returns>
        private LayerInfo GetLayerInfo(LayerType layerType)
        {
            // Without a canvas this returns null, and callers treat null as off.
            LayerInfo layerInfo = null;
            var drawingCanvas = this.GetParentDrawingCanvas();
            if (drawingCanvas != null)
            {
                // Layers are scoped by the parent item's layer controller, so lookups change when
                // the parent changes.
                var parentArea = this.ParentGraphicalItem != null ? this.ParentGraphicalItem.GetLayerController() : null;
                layerInfo = drawingCanvas.GetLayerInfo(layerType, parentArea);
            }

            return layerInfo;
        }

        /// <summary>
        /// To hook the layer's info change event.
        /// </summary>
        /// <param name="layerInfo">Layer info object.</param>
        private void HookLayerInfoChange(LayerInfo layerInfo)
        {
            // Same remove-then-add pattern as HookShapePropertyChange, so repeated hooks do not
            // stack.
            if (layerInfo != null)
            {
                layerInfo.PropertyChanged -= this.LayerInfo_PropertyChanged;
                layerInfo.PropertyChanged += this.LayerInfo_PropertyChanged;
            }
        }

        /// <summary>
        /// To unhook from the layer info change event.
        /// </summary>
        /// <param name="layerInfo">Layer Info Object.</param>
        private void UnhookLayerInfoChange(LayerInfo layerInfo)
        {
            if (layerInfo != null)
            {
                layerInfo.PropertyChanged -= this.LayerInfo_PropertyChanged;
            }
        }

        /// <summary>
        /// To updates the Area Name Layer visibility state based on whether
        /// Area Name Layer is on or Off and template is missing devices or not.
        /// </summary>
        private void UpdateAreaNameLayerOnTemplateChange()
        {
            // Only in the main floor-plan controller, and only while the global area names layer
            // is off: names are shown for areas with device warnings and hidden for the others.
            var areaNameLayer = Singleton<LayerInfoManager>.Instance.GetLayerInfo(LayerControlerType.FloorPlan, LayerType.GraphicalAreaNames, null);
            var drawingCanvas = this.GetParentDrawingCanvas();
            if (drawingCanvas != null && drawingCanvas.DrawingLayerController.ControllerType == LayerControlerType.FloorPlan && areaNameLayer != null && areaNameLayer.LayerState == LayerState.Off)
            {
                // Warnings force the name layer's children back in so that warnings stay
                // reachable.
                if (this.areaShapeData != null && (this.areaShapeData.IsAreaMissingDevices() || this.areaShapeData.IsAreaContainingUnusedDevices()))
                {
                    this.AddChildShapes(areaNameLayer);
                }
                else
                {
                    this.RemoveChildShapes(areaNameLayer);
                }
            }
        }

        /// <summary>
        /// Layer info change event handler.
        /// </summary>
        /// <param name="sender">Sender value.</param>
        /// <param name="e">Property changed event args.</param>
        private void LayerInfo_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var layerInfo = sender as LayerInfo;
            if (layerInfo != null)
            {
                if (e.PropertyName == "LayerState")
                {
                    // The fill and riser layers only recolour, and only committed shapes react.
                    // Any other layer shows or hides the children on that layer.
                    if (layerInfo.Type == LayerType.AreaFillColour)
                    {
                        if (this.IsCommited)
                        {
                            this.ResetAreaShapeColor(refreshOpacity: false, refreshShape: true, isAreaTemplateLayerOn: layerInfo.LayerState == LayerState.On);
                        }
                    }
                    else if (layerInfo.Type == LayerType.Riser)
                    {
                        if (this.IsCommited)
                        {
                            this.ResetAreaShapeColor(refreshOpacity: false, refreshShape: true);
                        }
                    }
                    else if (layerInfo.LayerState == LayerState.Off)
                    {
                        // Switching a layer off removes its children from the visuals while they
                        // stay in the child list.
                        this.RemoveChildShapes(layerInfo);
                    }
                    else if (layerInfo.LayerState == LayerState.On)
                    {
                        // Switching a layer on re-inserts its children in priority order.
                        this.AddChildShapes(layerInfo);
                    }
                }
                else if (e.PropertyName == "IsDisposed")
                {
                    // A disposed layer is unhooked and dropped from the layer manager.
                    layerInfo.PropertyChanged -= this.LayerInfo_PropertyChanged;
                    Singleton<Layers.LayerInfoManager>.Instance.Remove(layerInfo);
                }
            }
        }

        /// <summary>
        /// Add child shapes.
        /// </summary>
        /// <param name="layerInfo">Layer info value.</param>
        private void AddChildShapes(LayerInfo layerInfo)
        {
            // Children already visible are removed and re-inserted, so their position in the
            // priority order is restored.
            foreach (IDrawableShape childShape in childShapesOfAreaShape)
            {
                if (childShape.LayerType == layerInfo.Type)
                {
                    if (this.Children.Contains(childShape as System.Windows.Media.Visual))
                    {
                        this.Children.Remove(childShape as System.Windows.Media.Visual);
                    }

                    this.AddInDirectChildBasedOnLayerPriority(childShape);
                }
            }
        }

        /// <summary>
        /// Remove child shapes.
        /// </summary>
        /// <param name="layerInfo">Layer info value.</param>
        private void RemoveChildShapes(LayerInfo layerInfo)
        {
            // Children are copied to an array first, so removal does not change the collection
            // being looped over.
            System.Windows.Media.Visual[] array = new System.Windows.Media.Visual[this.Children.Count];
            this.Children.CopyTo(array, 0);

            // The name layer is not hidden on an area that misses devices or has unused ones.
            if (!(layerInfo.Type == LayerType.GraphicalAreaNames && this.areaShapeData != null && (this.areaShapeData.IsAreaMissingDevices() || this.areaShapeData.IsAreaContainingUnusedDevices())))
            {
                foreach (System.Windows.Media.Visual child in array)
                {
                    if ((child as IDrawableShape).LayerType == layerInfo.Type)
                    {
                        this.Children.Remove(child);
                    }
                }
            }
        }

        /// <summary>
        /// Add shape.
        /// </summary>
        /// <param name="childShape">Child shape value.</param>
        private void AddShape(IDrawableShape childShape)
        {
            // Added to the tracking list as well as the visuals, so later layer switches can bring
            // it back.
            this.childShapesOfAreaShape.Add(childShape);
            this.AddChildInVisualCollection(childShape);
        }

        /// <summary>
        /// Remove shape.
        /// </summary>
        /// <param name="childShape">Child shape value.</param>
        private void RemoveShape(IDrawableShape childShape)
        {
            // Removes the child from the visuals and the list, then unhooks this area from that
            // child's layer.
            this.Children.Remove(childShape as System.Windows.Media.Visual);
            this.childShapesOfAreaShape.Remove(childShape);
            LayerInfo layerInfo = GetLayerInfo(childShape.LayerType);
            if (layerInfo != null)
            {
                layerInfo.PropertyChanged -= LayerInfo_PropertyChanged;
            }
        }

        /// <summary>
        /// Adds child in visual collection.
        /// </summary>
        /// <param name="childShape">Child shape value.</param>
        private void AddChildInVisualCollection(IDrawableShape childShape)
        {
            // Inserts by layer priority only if the child is not already shown. It then subscribes
            // to the child's layer and removes the child again if that layer is off, except for
            // names on areas with warnings.
            if (!this.Children.Contains(childShape as System.Windows.Media.Visual))
            {
                this.AddInDirectChildBasedOnLayerPriority(childShape);
            }
            
            LayerInfo layerInfo = this.GetLayerInfo(childShape.LayerType);
            if (layerInfo != null)
            {
                layerInfo.PropertyChanged += this.LayerInfo_PropertyChanged;
                if (layerInfo.LayerState == LayerState.Off
                    && !(childShape.LayerType == LayerType.GraphicalAreaNames && this.areaShapeData != null && (this.areaShapeData.IsAreaMissingDevices() || this.areaShapeData.IsAreaContainingUnusedDevices())))
                {
                    this.Children.Remove(childShape as System.Windows.Media.Visual);
                }
            }
        }

        /// <summary>
        /// Add child based on layer priority.
        /// </summary>
        /// <param name="shapeToAdd">Shape value.</param>
        private void AddInDirectChildBasedOnLayerPriority(IDrawableShape shapeToAdd)
        {
            // Children are kept in ascending layer priority, and WPF draws later children on top.
            IEnumerable<IDrawableShape> existingChildShapes =
                this.Children.OfType<IDrawableShape>();
            if (!(existingChildShapes.Contains(shapeToAdd)))
            {
                IDrawableShape shapeToSwitchWith =
                    existingChildShapes
                    .FirstOrDefault(shape => shape.LayerType.GetPriority() > shapeToAdd.LayerType.GetPriority());
                // The new shape goes in before the first child of higher priority, or at the end
                // if there is none. Example: priorities [1, 3, 5] and a new 4 give [1, 3, 4, 5].
                int indexOfShapeToSwitchWith = shapeToSwitchWith != null
                    ? this.Children.IndexOf(shapeToSwitchWith as System.Windows.Media.Visual)
                    : -1;
                if (indexOfShapeToSwitchWith == -1)
                {
                    this.Children.Add(shapeToAdd as System.Windows.Media.Visual);
                }
                else
                {
                    this.Children.Insert(indexOfShapeToSwitchWith, shapeToAdd as System.Windows.Media.Visual);
                }
            }
        }

        /// <summary>
        /// Applies colour change animation.
        /// </summary>
        private void ApplyTemplateColorChangeAnimation()
        {
        }

        /// <summary>
        /// Gets Visible bounds.
        /// </summary>
        /// <returns>Returns bounds data.</returns>
        protected override RectangleData GetBoundsInternal()
        {
            // Bounds of the inner outline only, so labels outside the outline do not widen them.
            return this.shape.GetBounds();
        }

        /// <summary>
        /// Apply transform to shape.
        /// </summary>
        /// <param name="transform">Transform value.</param>
        protected override void ApplyTransformInternal(Transform transform)
        {
            // The transform is stored on the base and also applied to the inner shape so that its
            // geometry rotates.
            base.ApplyTransformInternal(transform);
            this.shape.ApplyTransform(transform);
        }

        /// <summary>
        /// Determines whether the shape is within the specified canvas.
        /// </summary>
        /// <param name="canvas">Drawing Canvas.</param>
        /// <returns>True if it is contained within canvas else false.</returns>
        public override bool IsWithInCanvas(DrawingCanvas canvas)
        {
            if (this.shape is Ellipse)
            {
                // Ellipses use their own extent test; other outlines use the base check.
                return this.IsEllipseWithinCanvas(canvas, (Ellipse)this.shape);
            }
            else
            {
                return base.IsWithInCanvas(canvas);
            }
        }

        /// <summary>
        /// Gets tracker cursor.
        /// </summary>
        /// <param name="trackerIndex">Tracket index.</param>
        /// <returns>Returns cursor.</returns>
        public override Cursor GetTrackerCursor(int trackerIndex)
        {
            if (this.shape is Ellipse)
            {
                // Ellipses choose the cursor by tracker and rotation; other outlines use the base
                // cursor.
                return this.GetTrackerCursorForEllipse(trackerIndex);
            }
            else
            {
                return base.GetTrackerCursor(trackerIndex);
            }
        }

        /// <summary>
        /// Unhook the area fill color layer propertychanged.
        /// </summary>
        private void UnhookFillColorLayerPropertyChanged()
        {
            // Drops the area from the fill-colour layer it currently resolves to.
            this.UnhookLayerInfoChange(this.GetLayerInfo(LayerType.AreaFillColour));
        }
        #region IDisplayable implemtation
        /// <summary>
        /// Gets a value indicating whether shape has been commited.
        /// </summary>
        [DefaultValue(false)]
        public bool IsCommited { get; private set; }

        /// <summary>
        /// Commits the shape.
        /// </summary>
        public void Commit()
        {
            // Commits the inner shape too when it supports commit, and ends the revertable window.
            this.IsCommited = true;
            IDisplayableWithoutCommit displayableWithoutCommit = this.shape as IDisplayableWithoutCommit;
            if (displayableWithoutCommit != null)
            {
                displayableWithoutCommit.Commit();
            }

            this.shapeBeforeRevertableOperation = null;
        }

        /// <summary>
        /// Uncommit the shape.
        /// </summary>
        public void Uncommit()
        {
            // Mirrors Commit on the inner shape; the saved pre-operation shape is kept.
            this.IsCommited = false;
            IDisplayableWithoutCommit displayableWithoutCommit = this.shape as IDisplayableWithoutCommit;
            if (displayableWithoutCommit != null)
            {
                displayableWithoutCommit.Uncommit();
            }
        }

        /// <summary>
        /// List and layers the child shapes appropriately.
        /// </summary>
        public void RearrangeChildShapes()
        {
            // Areas without a parent item, or 5 units or less in either direction, are left alone.
            Rect areaShapeBounds = GetBounds().ToRect();
            if (this.ParentGraphicalItem != null && areaShapeBounds.Height > 5 && areaShapeBounds.Width > 5)
            {
                var drawingCanvas = GetParentDrawingCanvas();
                if (drawingCanvas != null)
                {
                    var geometry = GetShapeGeometry();

                    // Child-capable shapes whose centroid lies in the area are collected.
                    var shapesToBePositioned = DrawingUtilityFactory.GetDrawingUtility.GetAllShapesInGeometry(drawingCanvas, geometry, SupportedFeatureType.Child, GeometryIntersectionType.ContainCentroid).OfType<IDrawableShape>();

                    IList<Tuple<IDrawableShape, IList<IDrawableShape>>> areaShapes = null;
                    IList<Tuple<IDrawableShape, IList<IDrawableShape>>> connectedShapesMap = null;
                    // The area data splits them into two lists of pairs: the first list is laid
                    // out first, and the second list after it.
                    this.areaShapeData.FillConectedShapes(shapesToBePositioned, ref areaShapes, ref connectedShapesMap);

                    // On a wide area the grid points are grouped into rows with equal Y, and the
                    // groups are ordered by the X of each group's first point; on a tall or square
                    // area they are grouped into columns with equal X, ordered by Y.
                    bool shouldSwitchGridPoints = areaShapeBounds.Width > areaShapeBounds.Height;
                    var groupedGridPoints = new List<IList<Point>>();
                    if (shouldSwitchGridPoints)
                    {
                        DrawingUtility
                                           .GetGridPoints(shape.GetShapeGeometry(), shape.GetBounds().ToRect(), 5, 5)
                                           .GroupBy(point => point.Y)
                                           .Where(grp => grp.Any())
                                           .OrderBy(item => item.ElementAt(0).X)
                                           .ForEach(lst => groupedGridPoints.Add(lst.ToList()));
                    }
                    else
                    {
                        DrawingUtility
                                           .GetGridPoints(shape.GetShapeGeometry(), shape.GetBounds().ToRect(), 5, 5)
                                           .GroupBy(point => point.X)
                                           .Where(grp => grp.Any())
                                           .OrderBy(item => item.ElementAt(0).Y)
                                           .ForEach(lst => groupedGridPoints.Add(lst.ToList()));
                    }

                    // Shared between both passes, so the second pass avoids the places the first
                    // pass used.
                    IList<Geometry> existingPlacements = new List<Geometry>();

                    // The first pass returns a point that the second pass uses as its starting
                    // position.
                    var placementPoint = DrawingUtility.PlaceShapeInAreaGrid(GetShapeGeometry(), GetBounds().ToRect(), groupedGridPoints, areaShapes, existingPlacements, shouldSwitchGridPoints);

                    DrawingUtility.PlaceShapeInAreaGrid(GetShapeGeometry(), GetBounds().ToRect(), groupedGridPoints, connectedShapesMap, existingPlacements, shouldSwitchGridPoints, placementPoint);
                }
            }
        }

        /// <summary>
        /// Lists child shapes around the area specifically.
        /// </summary>
        /// <param name="alreadyAddedShapes">The shapes that are already added.</param>
        public void RearrangeChildShapesAroundShapes(IEnumerable<IDrawableShape> alreadyAddedShapes)
        {
            // Shapes already handled are skipped, and the rest are placed near their linked shapes
            // or on a grid.
            if (this.ParentGraphicalItem != null)
            {
                var drawingCanvas = GetParentDrawingCanvas();
                if (drawingCanvas != null)
                {
                    Point rightOfShape;
                    var areaGeometry = GetShapeGeometry();

                    var areaBounds = GetBounds();

                    //Find all shapes that are to list
                    IList<IDrawableShape> includableShapes =
                        DrawingUtilityFactory.GetDrawingUtility.GetAllShapesInGeometry(drawingCanvas, areaGeometry, SupportedFeatureType.Child, GeometryIntersectionType.ContainCentroid)
                        .OfType<ContainerVisual>()
                        .Where(shape => shape.Parent == drawingCanvas)
                        .OfType<IDrawableShape>()
                        .ToList();

                    //Already processed shapes are not to reconsider
                    IList<IDrawableShape> shapesToProcess = includableShapes.Except(alreadyAddedShapes).ToList();

                    //Area Shape bounds
                    var leftBorderX = areaBounds.Left - rfiBadgeImageTop;
                    // The area bounds are extended by 20 on each side; the exterior points that
                    // the probing aims at lie on these extended lines.
                    var aboveBorderY = areaBounds.Top - rfiBadgeImageTop;
                    var rightBorderX = areaBounds.Right + rfiBadgeImageTop;
                    var belowBorderY = areaBounds.Bottom + rfiBadgeImageTop;

                    RectangleGeometry areaPlacementExclusionGeometry = null;

                    var processedShapes = new List<IDrawableShape>(alreadyAddedShapes);

                    IList<IDrawableShape> shapeList = shapesToProcess.ToList();

                    IList<Point> placementPoints = new List<Point>();

                    Thickness shapeToPlaceMargin = new Thickness(0);

                    IList<Tuple<IDrawableShape, IList<IDrawableShape>>> areaShapes = null;
                    IList<Tuple<IDrawableShape, IList<IDrawableShape>>> connectedShapesMap = null;

                    // The lists are filled from all included shapes, including ones processed
                    // earlier.
                    this.areaShapeData.FillConectedShapes(includableShapes, ref connectedShapesMap, ref areaShapes);

                    // Each pair is a shape (Item1) and its linked shapes (Item2); pairs without
                    // links are skipped.
                    areaShapes.ForEach(map =>
                    {
                        if (map.Item1 != null && map.Item2.Any())
                        {
                            var currentShapeBounds = map.Item1.GetBounds().ToRect();
                            // The start distance is the larger side plus 20. Example: a 30 by 12
                            // shape starts at 50 and retries at 55, 60 and so on.
                            var offset = (currentShapeBounds.Width > currentShapeBounds.Height ? currentShapeBounds.Width : currentShapeBounds.Height) + rfiBadgeImageTop;
                            var originalOffset = offset;
                            placementPoints.Clear();
                            var rightItem = map.Item2[0];
                            rightOfShape = rightItem.GetShapePointFor(ShapePointTypes.Containment);
                            // Probes run from the first linked shape's containment point toward
                            // the left, right, upper and lower exterior points, in that order.
                            var restrictionExteriorPoints = new List<Point>() { new Point(leftBorderX, rightOfShape.Y), new Point(rightBorderX, rightOfShape.Y), new Point(rightOfShape.X, aboveBorderY), new Point(rightOfShape.X, belowBorderY) };
                            while (true)
                            {
                                // Takes the point at the current distance along the line toward
                                // the first remaining exterior point.
                                var point = DrawingUtilityFactory.GetDrawingUtility.GetPointOnLineAtDistance(rightOfShape, restrictionExteriorPoints[0], offset, false);
                                // A probe that leaves the area gives up that direction and resets
                                // the distance for the next one.
                                if (!areaGeometry.FillContains(point))
                                {
                                    restrictionExteriorPoints.RemoveAt(0);
                                    offset = originalOffset;
                                }
                                else if (DrawingUtility.IsPointValid(drawingCanvas, areaGeometry, shapesToProcess, currentShapeBounds, point, shapeToPlaceMargin))
                                {
                                    placementPoints.Add(point);
                                    restrictionExteriorPoints.RemoveAt(0);
                                    offset = originalOffset;
                                }
                                else
                                {
                                    offset += 5; //Area that is to be processed is not physically valid, so try increasing the distance and try again.  
                                }

                                // The loop ends once all four directions are used up.
                                if (!restrictionExteriorPoints.Any())
                                {
                                    break;
                                }
                            }

                            // The shape moves to the valid point nearest to its linked shape and
                            // counts as processed.
                            if (placementPoints.Any())
                            {
                                DrawingUtility.PlaceShapeOnPoint(map.Item1, placementPoints.GetClosestPoint(rightOfShape));
                                processedShapes.Add(map.Item1);
                            }
                        }
                    });

                    // Only shapes not yet placed go on to the grid pass.
                    shapesToProcess = shapesToProcess.Except(processedShapes).ToList();

                    if (shapesToProcess.Any())
                    {
                        //Position the rest of unpositioned shapes
                        placementPoints.Clear();
                        // Grid cells are sized to the largest width and largest height among the
                        // remaining shapes, so any of them fits any cell.
                        var maxShapeBounds = new Rect(0, 0, 0, 0);
                        shapeToPlaceMargin = new Thickness(0);
                        shapesToProcess.ForEach(currentShape =>
                         {
                             var currentShapeBounds = currentShape.GetBounds().ToRect();
                             if (currentShapeBounds.Width > maxShapeBounds.Width)
                             {
                                 maxShapeBounds.Width = currentShapeBounds.Width;
                             }

                             if (currentShapeBounds.Height > maxShapeBounds.Height)
                             {
                                 maxShapeBounds.Height = currentShapeBounds.Height;
                             }
                         });

                        // Only grid points where such a cell is valid among the remaining shapes
                        // are kept.
                        DrawingUtility
                               .GetGridPoints(this.shape.GetShapeGeometry(), this.shape.GetBounds().ToRect(), maxShapeBounds.Width, maxShapeBounds.Height)
                                .ForEach(point =>
                                {
                                    if (DrawingUtility.IsPointValid(drawingCanvas, areaGeometry, shapesToProcess, maxShapeBounds, point, shapeToPlaceMargin))
                                    {
                                        placementPoints.Add(point);
                                    }
                                });

                        if (placementPoints.Any())
                        {
                            // A result of (-1, -1), or (0, 0) from an empty FirstOrDefault, fails
                            // the positive check below and places nothing.
                            var resultantPoint = new Point(-1, -1);
                            IDrawableShape currentShape = null;
                            while (shapesToProcess.Any())
                            {
                                currentShape = shapesToProcess[0];
                                // A shape with links goes to the free point nearest its first
                                // linked shape, and the rest take the first free point.
                                var controllerShape = areaShapes.FirstOrDefault(map => map.Item1 == currentShape && map.Item2.Any());
                                if (controllerShape != null)
                                {
                                    rightOfShape = controllerShape.Item2[0].GetShapePointFor(ShapePointTypes.Containment);
                                    resultantPoint = placementPoints.GetClosestPoint(rightOfShape);
                                }
                                else
                                {
                                    resultantPoint = placementPoints.FirstOrDefault();
                                }

                                // Placement happens only for positive coordinates, and
                                // PlaceShapeOnPointIfValid may still reject the point.
                                if (resultantPoint.X > 0 && resultantPoint.Y > 0)
                                {
                                    DrawingUtility.PlaceShapeOnPointIfValid(drawingCanvas, areaGeometry, areaPlacementExclusionGeometry, maxShapeBounds, shapesToProcess, processedShapes, currentShape, resultantPoint);
                                }

                                // The used point is removed whether or not placement succeeded;
                                // the loop stops when points or shapes run out.
                                placementPoints.Remove(resultantPoint);
                                if (!placementPoints.Any() || !shapesToProcess.Any())
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Bounding box used while searching a place for the area name.
        /// </summary>
        private class BoundingBox
        {
            /// <summary>
            /// Arguments are left, right, top, bottom, which is not the usual left, top, right,
            /// bottom order; every caller here passes them in that order.
            /// </summary>
            public BoundingBox(double left, double right, double top, double bottom)
            {
                this.Left = left;
                this.Right = right;
                this.Top = top;
                this.Bottom = bottom;
            }

            public double Left { get; set; }

            public double Right { get; set; }

            public double Top { get; set; }

            public double Bottom { get; set; }
        }

        /// <summary>
        /// Result of a box search with the iteration it was found in.
        /// </summary>
        private class BoxResult
        {
            /// <summary>
            /// Iteration is the split depth at which the box was found; searches prefer the
            /// smallest one.
            /// </summary>
            public BoxResult(BoundingBox box, int iteration)
            {
                this.Box = box;
                this.Iteration = iteration;
            }

            public BoundingBox Box { get; set; }

            public int Iteration { get; set; }
        }
    }
}
