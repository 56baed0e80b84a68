/*
 * Runs the canvas mode in which a selected area template is assigned to floor-plan areas. Setting
 * TemplateToBeAssigned, or editing one of its functional properties, computes a compatibility
 * state for every area shape on the working canvas, caches it per shape and shades each shape from
 * it. Hovering a shape applies the template's colour with hover opacities, and leaving it restores
 * the cached shading. A label built from the template follows the cursor. A left press and release
 * on the same container shape raises the assignment command. Enter saves layer states and captures
 * the canvas; Exit restores them and clears all session state.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing.Layers;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Belridor.Gulliver.FloorPlan.Drawing
{
    /// <summary>
    /// Holds per-session state: the working canvas, cached compatibility states, hovered and
    /// clicked shapes, and the cursor label. Exit clears all of it.
    /// </summary>
    internal class AreaTemplateHandler : ShapeHandlerBase
    {
        /// <summary>
        /// Static, so the value returned by Cursor is shared by every instance of this handler;
        /// label rendering and mouse moves set it to the arrow.
        /// </summary>
        private static Cursor cursor;
        /// <summary>
        /// Zoom level from the last HandleCanvasStateChange. The cursor offset is divided by it to
        /// keep the same on-screen gap, e.g. 16 / 2.0 = 8 canvas units at double zoom.
        /// </summary>
        private double currentScale = 1;
        /// <summary>
        /// Label shape that follows the cursor; null until CreateGhostImage runs. HandleMouseUp
        /// raises the assignment only while it is non-null.
        /// </summary>
        private CompositeShape ghostImage;
        /// <summary>
        /// True only while the label has been added to the canvas; RenderGhostImage sets it,
        /// DeleteGhostImage and HandleCanvasStateChange clear it.
        /// </summary>
        private bool isGhostImageRenederedOnCanvas = false;
        /// <summary>
        /// Gap between cursor and label, added to both X and Y before scaling.
        /// </summary>
        private int marginFromCursor = 16;
        /// <summary>
        /// Shape currently showing hover colours; compared by reference on each move, so hover work
        /// happens only when the shape under the cursor changes.
        /// </summary>
        private AreaShape lastHoveredShape = null;
        /// <summary>
        /// Layer states captured in Enter and written back in Exit, because this mode forces both
        /// layers on.
        /// </summary>
        private LayerState oldAreaTemplateLayerState;
        private LayerState oldAreaNameLayerState;
        /// <summary>
        /// Compatibility per shape for the current template. It is rebuilt in full on template
        /// change, filled lazily by GetAreaCompatibilityState, and emptied in Exit.
        /// </summary>
        private Dictionary<AreaShape, AreaAndAreaTemplateCompatibiltyState> shapeAndCurrentTemplateCompatibility = new Dictionary<AreaShape, AreaAndAreaTemplateCompatibiltyState>();
        /// <summary>
        /// Its HandleMouseUp result decides whether a mouse-up may assign, and it is reset on Exit
        /// and on floor change.
        /// </summary>
        private AreaShapePopupHandler areaFunctionsWarningPopupHandler = new AreaShapePopupHandler();
        private AreaTemplate templateToBeAssigned;
        private DrawingCanvas currentWorkingCanvas;
        private IDrawableShape clickedShape;
        /// <summary>
        /// Last seen value of IsUnappliedAndEmptyAreaTemplate, so a change notification rebuilds
        /// the label only when the flag actually flipped.
        /// </summary>
        private bool selectedTemplateIsUnappliedAndEmpty;
        public AreaTemplateHandler()
        {
        }

        /// <summary>
        /// Swapping the template moves the PropertyChanged subscription from the old object to the
        /// new one, so edits to a template that is no longer selected do not repaint the canvas.
        /// </summary>
        public AreaTemplate TemplateToBeAssigned
        {
            get { return templateToBeAssigned; }
            set
            {
                if (value != templateToBeAssigned)
                {
                    if (templateToBeAssigned != null)
                    {
                        templateToBeAssigned.PropertyChanged -= TemplateToBeAssigned_PropertyChanged;
                    }

                    templateToBeAssigned = value;
                    // With a null value the repaint returns early, which is how Exit clears the
                    // template without touching shapes.
                    OnSelectedTemplateChange();

                    if (templateToBeAssigned != null)
                    {
                        templateToBeAssigned.PropertyChanged += TemplateToBeAssigned_PropertyChanged;
                        // Seeds the flag so the first IsUnappliedAndEmptyAreaTemplate notification
                        // is compared against the value at selection time.
                        selectedTemplateIsUnappliedAndEmpty = templateToBeAssigned.IsUnappliedAndEmptyAreaTemplate;
                    }
                }
            }
        }

        /// <summary>
        /// Properties that affect compatibility re-shade every area; colour and label only rebuild
        /// the cursor label; any other property is ignored.
        /// </summary>
        private void TemplateToBeAssigned_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(TemplateToBeAssigned.LightsType):
                case nameof(TemplateToBeAssigned.ShadesType):
                case nameof(TemplateToBeAssigned.AutoOnTemplateType):
                case nameof(OccupancyTemplateSetting.IsOccupancyEnabled):
                case nameof(TemplateToBeAssigned.AutoOffTemplateType):
                case nameof(TemplateToBeAssigned.AdditionalFunctions):
                case nameof(TemplateToBeAssigned.IsDaylightHarvestingEnabled):
                case nameof(GuestPresenceDetectionTemplateSetting.IsPropertyManagementEnabled):
                case nameof(TemplateToBeAssigned.AutoControlShadeTemplateType):
                case nameof(TemplateToBeAssigned.IsTemperatureEnabled):
                case nameof(TemplateToBeAssigned.AutoControlTemperatureTemplateType):
                case "ChildManualControlTemplateSettings":
                case "ChildSecuredAccessTemplateSettings":
                case nameof(TemplateToBeAssigned.QuantumFunctions):
                case nameof(HyperionTemplateSettings.HyperionOverride):
                case nameof(GuestPresenceDetectionTemplateSetting.IsDayNightWelcomeEnabled):
                    OnSelectedTemplateChange();
                    break;
                case nameof(TemplateToBeAssigned.IsUnappliedAndEmptyAreaTemplate):
                    // Acts only when the flag differs from the stored one, e.g. stored false and
                    // now true rebuilds the label in its empty-template form and re-shades areas,
                    // while a repeated notification with the same value does nothing.
                    // CreateGhostImage updates the stored flag.
                    if (selectedTemplateIsUnappliedAndEmpty != TemplateToBeAssigned.IsUnappliedAndEmptyAreaTemplate)
                    {
                        CreateGhostImage(currentWorkingCanvas, 1.0);
                        OnSelectedTemplateChange();
                    }
                    break;
                case nameof(TemplateToBeAssigned.TemplateColorInfo):
                case nameof(TemplateToBeAssigned.Label):
                    // Rebuilds the label at full opacity so it shows the new text or colour.
                    CreateGhostImage(currentWorkingCanvas, 1.0);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Uses the property and the captured canvas, so it has no effect before Enter or after
        /// Exit.
        /// </summary>
        private void OnSelectedTemplateChange()
        {
            UpdateAreasOpacityForSelectedTemplate(TemplateToBeAssigned, currentWorkingCanvas);
        }

        /// <summary>
        /// Returns at once if either argument is null. Clearing the cache first drops entries left
        /// from an earlier template or canvas; shapes filtered out below get no new entry and keep
        /// their current shading.
        /// </summary>
        public void UpdateAreasOpacityForSelectedTemplate(AreaTemplate templateToBeAssigned, DrawingCanvas currentWorkingCanvas)
        {
            if (templateToBeAssigned == null || currentWorkingCanvas == null)
            {
                return;
            }

            shapeAndCurrentTemplateCompatibility.Clear();

            // Keeps area shapes that have a parent item whose associated domain object is
            // non-null, grouping shapes that share one domain object.
            var listOfAreaShape = currentWorkingCanvas.DrawingLayerController.GetVisualCollection(LayerType.Area)
                                    .OfType<AreaShape>().Where(shape => shape.ParentGraphicalItem != null).GroupBy(areaShape => ((GraphicalArea)areaShape.ParentGraphicalItem).AssociatedDomainObject)
                                    .Where(grp => grp.Key != null);

            foreach (var areaGroup in listOfAreaShape)
            {
                foreach (AreaShape areaShape in areaGroup)
                {
                    // The chained assignment stores the state in the cache and passes the same
                    // value to the shading call.
                    var state = shapeAndCurrentTemplateCompatibility[areaShape] = AreaShapeOpacityAndColorHandler.GetAreaTemplateCompatibiltyState(areaShape, templateToBeAssigned);
                    this.UpdateAreaShapeColorAndOpacity(areaShape, state);
                }
            }
        }

        public override Cursor Cursor => cursor;

        /// <summary>
        /// Only a non-null canvas starts the session. Layer states are read before they are forced
        /// on, so Exit can put back the user's settings.
        /// </summary>
        public override void Enter(DrawingCanvas canvas, bool isSelectionClearRequired)
        {
            if (canvas != null)
            {
                canvas.RemoveAllCallOutPopup();
                base.Enter(canvas, isSelectionClearRequired);
                canvas.GetLayer(LayerType.Unknown);
                // The area layer is raised here and sent back in Exit and on floor change.
                canvas.BringLayerToTop(LayerType.Area);

                currentWorkingCanvas = canvas;
                this.SetOpacityForCanvas(canvas);

                oldAreaTemplateLayerState = LayerInfoManager.Instance.GetLayerInfo(canvas.DrawingLayerController.ControllerType, LayerType.AreaTemplate, null).LayerState;
                oldAreaNameLayerState = LayerInfoManager.Instance.GetLayerInfo(canvas.DrawingLayerController.ControllerType, LayerType.AreaAndEssentialAreaName, null).LayerState;

                SwitchOnAreaAndAreaTemplateLayers();
                // Shades every area once the canvas is captured; until currentWorkingCanvas is
                // set, repaints return early.
                OnSelectedTemplateChange();
            }
        }

        /// <summary>
        /// Order matters: the label is removed before disposal, hover is reset, layer states are
        /// restored, shape colours are reset while currentWorkingCanvas is still set, and only then
        /// are the canvas and template cleared.
        /// </summary>
        public override void Exit(DrawingCanvas canvas)
        {
            base.Exit(canvas);
            areaFunctionsWarningPopupHandler.Reset();

            if (canvas != null)
            {
                canvas.SendLayerToBack(LayerType.Area);
            }

            if (ghostImage != null)
            {
                DeleteGhostImage(canvas);
                ghostImage.Dispose();
                ghostImage = null;
            }

            ResetLastHoveredShape();
            clickedShape = null;
            ResetOpacityForCanvas(canvas);

            LayerInfoManager.Instance.GetLayerInfo(canvas.DrawingLayerController.ControllerType, LayerType.AreaTemplate, null).LayerState = oldAreaTemplateLayerState;
            LayerInfoManager.Instance.GetLayerInfo(canvas.DrawingLayerController.ControllerType, LayerType.AreaAndEssentialAreaName, null).LayerState = oldAreaNameLayerState;

            // Must run before currentWorkingCanvas is nulled, since ResetAreaShapeColor reads that
            // field.
            ResetAreaShapeColor();
            currentWorkingCanvas = null;
            // Going through the property unsubscribes from the template's PropertyChanged; the
            // repaint it triggers returns early because the canvas is already null.
            TemplateToBeAssigned = null;
            shapeAndCurrentTemplateCompatibility.Clear();
        }

        /// <summary>
        /// Returns every area shape on the working canvas to its default colours, visiting all
        /// shapes on the area layer without the filter used when shading. Does nothing when no
        /// canvas is captured.
        /// </summary>
        private void ResetAreaShapeColor()
        {
            if (this.currentWorkingCanvas != null)
            {
                var listOfAreaShape = currentWorkingCanvas.DrawingLayerController.GetVisualCollection(LayerType.Area)
                                    .OfType<AreaShape>().GroupBy(areaShape => areaShape.ParentGraphicalItem == null ? null : ((GraphicalArea)areaShape.ParentGraphicalItem).AssociatedDomainObject);

                foreach (var areaGroup in listOfAreaShape)
                {

                    foreach (AreaShape areaShape in areaGroup)
                    {
                        areaShape.ResetAreaShapeColor(false, true);
                    }
                }
            }
        }

        /// <summary>
        /// Only takes the label off the canvas; the object stays alive and is rendered again on the
        /// next move inside the canvas.
        /// </summary>
        public override void HandleMouseLeave(DrawingCanvas canvas, MouseEventArgs e)
        {
            if (ghostImage != null)
                DeleteGhostImage(canvas);
        }

        /// <summary>
        /// The popup helper sees every release first. A left release assigns only when the helper
        /// reports no expired timer, the label exists, and the release lands on the container shape
        /// recorded by HandleMouseClick; e.g. pressing on area A and releasing on area B does
        /// nothing.
        /// </summary>
        public override void HandleMouseUp(DrawingCanvas canvas, MouseButtonEventArgs e)
        {
            bool isTimerExpired = areaFunctionsWarningPopupHandler.HandleMouseUp(canvas, e);
            if (e.ChangedButton == MouseButton.Left && isTimerExpired == false)
            {
                bool isClickOnSameShape = clickedShape != null
                                        && clickedShape == (DrawingUtilityFactory.GetDrawingUtility.GetFirstShapeOnPoint(canvas, e.GetPosition(canvas), SupportedFeatureType.Container) as IDrawableShape);
                if (isClickOnSameShape && ghostImage != null)
                {
                    canvas.RaiseAreaTemplateAssigmentCommand(clickedShape);
                }
            }
        }

        /// <summary>
        /// Recomputes one shape's cached state against the current template. A hovered shape gets
        /// hover colours; any other shape gets normal opacities and its default colours.
        /// </summary>
        internal void UpdateAreaCompatibilityState(AreaShape areaShape)
        {
            var state = shapeAndCurrentTemplateCompatibility[areaShape] = AreaShapeOpacityAndColorHandler.GetAreaTemplateCompatibiltyState(areaShape, TemplateToBeAssigned);

            if (areaShape.IsMouseDirectlyOver)
            {
                UpdateAreaShapeColorAndOpacityOnMouseHover(areaShape, state);
            }
            else
            {
                UpdateAreaShapeColorAndOpacity(areaShape, state);
                areaShape.ResetAreaShapeColor(false, true);
            }
        }

        /// <summary>
        /// Clears any selection and reapplies this mode's layer opacities each time the mouse comes
        /// back over the canvas.
        /// </summary>
        public override void HandleMouseEnter(DrawingCanvas canvas, MouseEventArgs e)
        {
            canvas.ClearSelection();
            this.SetOpacityForCanvas(canvas);
        }

        /// <summary>
        /// Records the container shape under the press point for the mouse-up comparison; null when
        /// nothing is hit or the hit is not an IDrawableShape.
        /// </summary>
        public override void HandleMouseClick(DrawingCanvas canvas, MouseButtonEventArgs e)
        {
            this.clickedShape = DrawingUtilityFactory.GetDrawingUtility.GetFirstShapeOnPoint(canvas, e.GetPosition(canvas), SupportedFeatureType.Container) as IDrawableShape;
            areaFunctionsWarningPopupHandler.HandleMouseClick(canvas, e);
            canvas.ClearSelection();
        }

        /// <summary>
        /// Moves the label first, then updates hover shading, and finally puts the arrow cursor on
        /// the canvas.
        /// </summary>
        public override void HandleMouseMove(DrawingCanvas canvas, MouseEventArgs e)
        {
            cursor = Cursors.None;
            var destinationPoint = e.GetPosition(canvas);

            HandleGhostImageOnMouseMove(destinationPoint, canvas);
            HandleActiveAreaShapeOnMouseMove(destinationPoint, canvas);

            cursor = Cursors.Arrow;
            canvas.SetCursor(cursor);
        }

        /// <summary>
        /// Does nothing without a label or when the point is outside the canvas. A rendered label
        /// that has left the canvas is removed, an unrendered one is rendered, and otherwise it is
        /// moved; rendering positions the label itself.
        /// </summary>
        private void HandleGhostImageOnMouseMove(Point destinationPoint, DrawingCanvas canvas)
        {
            if (this.ghostImage != null && canvas.IsPointWithinCanvas(destinationPoint))
            {
                if (isGhostImageRenederedOnCanvas == true && !IsGhostImageWithinCanvas(canvas))
                {
                    DeleteGhostImage(canvas);
                }
                else if (isGhostImageRenederedOnCanvas == false)
                {
                    RenderGhostImage(canvas);
                }
                else
                {
                    /*To avoid contact between shape and cursor*/
                    destinationPoint.X += marginFromCursor / this.currentScale;
                    destinationPoint.Y += marginFromCursor / this.currentScale;

                    // Moves the label so that its first child's first tracker point lands on the
                    // offset point; the label needs a child with at least one tracker rectangle.
                    HandlerCommonFuncitons.MoveSelectedShapes(new CompositeShape[] { this.ghostImage }, destinationPoint, this.ghostImage.ChildShapes.FirstOrDefault().TrackerRectangles[0].GetTrackerPoint());
                }
                ghostImage.RefreshDrawing();
            }
        }

        /// <summary>
        /// Finds the area shape under the cursor, null if none. Only when it differs from the last
        /// one: the old shape's normal shading is restored, then the new one is moved to its layer
        /// and gets hover colours.
        /// </summary>
        private void HandleActiveAreaShapeOnMouseMove(Point destinationPoint, DrawingCanvas canvas)
        {
            var destinationShape = DrawingUtilityFactory.GetDrawingUtility.GetFirstShapeOnPoint(canvas, destinationPoint, SupportedFeatureType.Container) as AreaShape;
            if (lastHoveredShape != destinationShape)
            {
                HandleMouseLeaveForLastActiveShape(canvas);

                if (destinationShape != null)
                {
                    canvas.MoveToLayer(destinationShape);
                    HandleMouseHoverForNewActiveShape(destinationShape, canvas);
                }

                lastHoveredShape = destinationShape;
            }
        }

        /// <summary>
        /// Shapes that already carry this same template, and instance area shapes, keep their
        /// normal look while hovered.
        /// </summary>
        private void HandleMouseHoverForNewActiveShape(AreaShape currentAreaShape, DrawingCanvas canvas)
        {
            if (currentAreaShape.IsTemplateAppliedAndIsSameAs(TemplateToBeAssigned) != true
                && currentAreaShape.IsInstanceAreaShape != true)
            {
                UpdateAreaShapeColorAndOpacityOnMouseHover(currentAreaShape, GetAreaCompatibilityState(currentAreaShape));
            }
        }

        /// <summary>
        /// Uses the cached state, so leaving a shape restores the shading from the last full pass
        /// without recomputing it.
        /// </summary>
        private void HandleMouseLeaveForLastActiveShape(DrawingCanvas canvas)
        {
            if (lastHoveredShape != null)
            {
                lastHoveredShape.IsMouseDirectlyOver = false;
                UpdateAreaShapeColorAndOpacity(lastHoveredShape, GetAreaCompatibilityState(lastHoveredShape));
                lastHoveredShape.ResetAreaShapeColor(false, true);
            }
        }

        /// <summary>
        /// Escape first closes callout popups; if any was closed the key is marked handled and base
        /// handling is skipped. Otherwise base handling runs and the key is still marked handled.
        /// Other keys are ignored.
        /// </summary>
        public override void HandleKeyDown(DrawingCanvas canvas, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                if (e.Handled = canvas.RemoveAllCallOutPopup())
                {
                    return;
                }
                base.HandleKeyDown(canvas, e);
                e.Handled = true;
            }
        }

        /// <summary>
        /// With a different canvas, removes shading and opacity from the old one, clears hover,
        /// moves the working canvas and re-shades the new floor. The popup helper is reset even
        /// when the canvas is unchanged.
        /// </summary>
        public override void OnFloorChanged(DrawingCanvas oldCanvas, DrawingCanvas newCanvas)
        {
            if (oldCanvas != newCanvas)
            {
                oldCanvas.SendLayerToBack(LayerType.Area);
                // Runs while currentWorkingCanvas still points at the old canvas, so it resets the
                // old floor's shapes.
                ResetAreaShapeColor();
                ResetOpacityForCanvas(oldCanvas);
                this.SetOpacityForCanvas(newCanvas);
                this.ResetLastHoveredShape();
                this.currentWorkingCanvas = newCanvas;
                newCanvas.BringLayerToTop(LayerType.Area);

                OnSelectedTemplateChange();
            }
            areaFunctionsWarningPopupHandler.Reset();
        }

        /// <summary>
        /// The flag is cleared first, so the rebuilt label counts as rendered only if
        /// RenderGhostImage actually adds it to the canvas.
        /// </summary>
        public override void HandleCanvasStateChange(double scaleLevel, double opacity, DrawingCanvas canvas)
        {
            isGhostImageRenederedOnCanvas = false;
            this.currentScale = scaleLevel;
            CreateGhostImage(canvas, opacity);

            if (isGhostImageRenederedOnCanvas)
            {
                cursor = Cursors.Arrow;
            }
        }

        private void ResetLastHoveredShape()
        {
            if (this.lastHoveredShape != null)
            {
                this.lastHoveredShape.IsMouseDirectlyOver = false;
                this.lastHoveredShape.ResetAreaShapeColor(false, true);
                this.lastHoveredShape = null;
            }
        }

        /// <summary>
        /// Updates the shae color and opacity.
        /// </summary>
        /// <param name="shape">The area shape for which the colors to be updated.</param>
        /// <param name="compatibilityState">Area and selected template compatibility.</param>
        private void UpdateAreaShapeColorAndOpacity(AreaShape shape, AreaAndAreaTemplateCompatibiltyState compatibilityState)
        {
            // Instance area shapes are never shaded in this mode.
            if (!shape.IsInstanceAreaShape)
            {
                shape.UpdateOpactity(OpacityOptions.Background, AreaShapeOpacityAndColorHandler.GetBackgroundOpacity(compatibilityState));
                shape.UpdateOpactity(OpacityOptions.Border, AreaShapeOpacityAndColorHandler.GetBorderOpacity(compatibilityState));
                shape.RefreshDrawing();
            }
        }

        /// <summary>
        /// On mouse hover updates the shape color and opacity.
        /// </summary>
        /// <param name="areaShape">The area shape for which the colors to be updated.</param>
        /// <param name="compatibilityState">Area and selected template compatibility.</param>
        private void UpdateAreaShapeColorAndOpacityOnMouseHover(AreaShape areaShape, AreaAndAreaTemplateCompatibiltyState compatibilityState)
        {
            if (TemplateToBeAssigned != null && !areaShape.IsInstanceAreaShape)
            {
                // The fill always takes the template's background colour, parsed from its string
                // form; border colour and both opacities depend on compatibility.
                areaShape.FillColor = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(TemplateToBeAssigned.TemplateColorInfo.BackgroundColor);
                areaShape.BorderColor = AreaShapeOpacityAndColorHandler.GetMouseHoverBorderColor(compatibilityState, TemplateToBeAssigned.TemplateColorInfo.BackgroundColor);
                areaShape.UpdateOpactity(OpacityOptions.Background, AreaShapeOpacityAndColorHandler.GetMouseHoverBackgroundOpacity(compatibilityState));
                areaShape.UpdateOpactity(OpacityOptions.Border, AreaShapeOpacityAndColorHandler.GetMouseHoverBorderOpacity(compatibilityState));
                areaShape.RefreshDrawing();
            }
        }

        /// <summary>
        /// Retrieves the compatibility state of the area and the selected template.
        /// </summary>
        /// <param name="areaShape">The area shape whose compatibility state is needed.</param>
        /// <returns>The <see cref="AreaAndAreaTemplateCompatibiltyState"/> which shows compatibility state of Area and current selected area template.</returns>
        private AreaAndAreaTemplateCompatibiltyState GetAreaCompatibilityState(AreaShape areaShape)
        {
            // Returns the cached state, computing and caching it on first request for a shape the
            // last full pass did not reach.
            if (shapeAndCurrentTemplateCompatibility.ContainsKey(areaShape))
            {
                return shapeAndCurrentTemplateCompatibility[areaShape];
            }
            return shapeAndCurrentTemplateCompatibility[areaShape] = AreaShapeOpacityAndColorHandler.GetAreaTemplateCompatibiltyState(areaShape, templateToBeAssigned);
        }

        private void ResetOpacityForCanvas(DrawingCanvas canvas)
        {
            if (canvas != null)
            {
                canvas.ResetLayersOpacity();
            }
        }

        private void SetOpacityForCanvas(DrawingCanvas canvas)
        {
            if (canvas != null)
            {
                LayerOpacityManager.Instance.ApplyLayerOpactiyFor(this.Type, canvas);
            }
        }

        /// <summary>
        /// Replaces any existing label: the old one is removed and disposed, a new one is built
        /// from the template's label, colour, current scale and empty flag, then rendered if the
        /// cursor is on the canvas. Needs a non-null TemplateToBeAssigned.
        /// </summary>
        private void CreateGhostImage(DrawingCanvas canvas, double opacity)
        {
            if (ghostImage != null)
            {
                ghostImage.RemoveFromCanvas();
                ghostImage.Dispose();
            }
            ghostImage = null;
            // Refreshes the stored flag so the next change check compares against the label just
            // built.
            selectedTemplateIsUnappliedAndEmpty = TemplateToBeAssigned.IsUnappliedAndEmptyAreaTemplate;
            var image = DrawingShapeCreator.CreateShapeForAreaTemplateLabelForCursor(TemplateToBeAssigned.Label, TemplateToBeAssigned.TemplateColorInfo.BackgroundColor, currentScale, selectedTemplateIsUnappliedAndEmpty) as CompositeShape;
            image.Opacity = opacity;
            image.RefreshDrawing();

            ghostImage = image;

            RenderGhostImage(canvas);
        }

        /// <summary>
        /// Takes the label off the canvas but keeps the object for later rendering, and clears the
        /// canvas cursor.
        /// </summary>
        private void DeleteGhostImage(DrawingCanvas canvas)
        {
            ghostImage.RemoveFromCanvas();

            if (canvas != null)
            {
                canvas.SetCursor(null);
            }
            isGhostImageRenederedOnCanvas = false;
        }

        /// <summary>
        /// Adds the label only when the canvas is loaded and the current mouse position lies inside
        /// it; otherwise the flag stays false and the next move inside the canvas tries again.
        /// </summary>
        private void RenderGhostImage(DrawingCanvas canvas)
        {
            var destinationPoint = ServiceLocator.Instance.GetMouseOperationService().GetPosition(canvas);

            if (canvas != null && canvas.IsLoaded && canvas.IsPointWithinCanvas(destinationPoint))
            {
                // Forces the child shapes to be rebuilt before the label is added.
                ghostImage.IsChildShapeRecreationRequired = true;
                ghostImage.RefreshDrawing();

                canvas.AddShape(ghostImage);

                cursor = Cursors.Arrow;

                /*To avoid contact between shape and cursor*/
                destinationPoint.X += marginFromCursor / this.currentScale;
                // With the 16 gap at scale 0.5 the label sits 32 canvas units right of and below
                // the cursor.
                destinationPoint.Y += marginFromCursor / this.currentScale;

                HandlerCommonFuncitons.MoveSelectedShapes(new CompositeShape[] { this.ghostImage }, destinationPoint, this.ghostImage.ChildShapes.FirstOrDefault().TrackerRectangles[0].GetTrackerPoint());

                canvas.SetCursor(Cursor);
                isGhostImageRenederedOnCanvas = true;
            }
        }

        /// <summary>
        /// Tests only the label's first child shape against the canvas bounds.
        /// </summary>
        private bool IsGhostImageWithinCanvas(DrawingCanvas canvas)
        {
            return DrawingUtilityFactory.GetDrawingUtility.IsWithInCanvas(canvas, this.ghostImage.ChildShapes.FirstOrDefault());
        }

        /// <summary>
        /// Forces both layers on for the floor-plan controller type, whereas Enter and Exit read
        /// and restore them using the canvas's own controller type.
        /// </summary>
        private void SwitchOnAreaAndAreaTemplateLayers()
        {
            LayerInfoManager.Instance.GetLayerInfo(LayerControlerType.FloorPlan, LayerType.AreaTemplate, null).LayerState = LayerState.On;
            LayerInfoManager.Instance.GetLayerInfo(LayerControlerType.FloorPlan, LayerType.AreaAndEssentialAreaName, null).LayerState = LayerState.On;
        }
    }
}
