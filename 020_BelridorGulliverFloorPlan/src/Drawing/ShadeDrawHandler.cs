/*
 * Lets the user lay out a new shade, one fabric panel per click, or reshape an existing one, with
 * an icon image standing in for the mouse pointer. The drawing mode field decides how mouse and
 * key events act: None moves only the icon, Drawing builds a new composite shape, and Redraw edits
 * a committed one that can be restored. Each click fixes the live panel, starts a new one, and
 * opens a width popup. The popup callback can move the fixed panel's end to match a typed width.
 * Panel widths are added to the project's preferred widths so later panels snap to them, and those
 * added in the session are counted locally. The last panel, a double-click or Enter commits the
 * shade through canvas commands, and a shared reset clears all session state afterwards.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.FloorPlan.Drawing.Strategies;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Rectangle = Belridor.Gulliver.FloorPlan.Drawing.Shapes.Rectangle;
using Point = System.Windows.Point;
using Brush = System.Windows.Media.Brush;
using PointData = Belridor.Gulliver.DomainObjects.PointData;

namespace Belridor.Gulliver.FloorPlan.Drawing
{
    /// <summary>
    /// Handler for drawing and editing shades. The fields below are shared by the mouse, key and
    /// popup paths, and ResetInternal returns them to their idle values after every commit, release
    /// or deletion.
    /// </summary>
    internal class ShadeDrawHandler : ShadeHandlerBase
    {
        #region Member fields

        /// <summary>
        /// Set to true at the start of each single click and back to false at its end, so it is
        /// true only while that click is being handled.
        /// </summary>
        private bool normalizeShapeRequired = false;

        //Interval time in ms 
        private const double doubleClickTime = 250;

        /// <summary>
        /// True when the edited shade used the stamping strategy before StartEditing swapped it for
        /// the drawing strategy. RecreatedCommitedShade reads it to put the stamping strategy back.
        /// </summary>
        private bool shapeHasStampStrategy;
        /// <summary>
        /// None means only the icon follows the mouse, Drawing means a new shade is being built,
        /// and Redraw means a committed shade is being edited. IsDrawingMode treats both Drawing
        /// and Redraw as active drawing.
        /// </summary>
        private ShadeDrawHandler.ShadeDrawingMode drawingMode;
        /// <summary>
        /// Point where the last panel was fixed. It is the snapped click point, or the icon
        /// centroid for the first click. GetAlteredSnappingLengthPoint overwrites it when the popup
        /// changes a width.
        /// </summary>
        private Point mouseSingleClickPoint;
        /// <summary>
        /// Result of the last UpdateLastFabricPanel call, which is fed back into the next call.
        /// While it is false, clicks add no panel, and CommitShape reverts the last panel before
        /// committing.
        /// </summary>
        private bool isLastFabricPanelValid = true;
        /// <summary>
        /// Only ever cleared, by ResetInternal.
        /// </summary>
        private Point? lastCouplerPositionBeforeRevert = null;
        /// <summary>
        /// Widths recorded during this session, mapped to how many times each was recorded. Exit
        /// removes every key from the project preferences before the dictionary is cleared, and
        /// Escape or a popup edit decrements a single count.
        /// </summary>
        private Dictionary<double, int> newSnappingLengthsWhileDrawingShades = new Dictionary<double, int>();
        /// <summary>
        /// Icon centroid taken on the soft click before any shape exists. HandleMouseSingleClick
        /// uses it as the start point of a new shade instead of the mouse position.
        /// </summary>
        private Point ghostImageCentroidOnClick;
        /// <summary>
        /// Distance, on both axes, between the pointer and the icon's placement point. It is
        /// subtracted in RenderGhostImage and passed as the snap offset when the idle icon snaps to
        /// objects.
        /// </summary>
        private const double mouseOffset = 12.5;
        /// <summary>
        /// One parameter object is reused for every popup. RaisePopupOpenCommand fills it, the
        /// callback reads its flags, and Reset clears it after each callback. Its open-state flags
        /// drive IsInCommitMode.
        /// </summary>
        private ShadePopupParameters shadePopupParameters = new ShadePopupParameters();
        /// <summary>
        /// Set when Escape closes an open width popup, so the callback that runs on close skips all
        /// width handling and clears the flag.
        /// </summary>
        private bool isEscapeKeyPressedToCloseThePopup;

        #endregion Member fields

        #region Constructor

        /// <summary>
        /// Holds no setup. The icon and cursor are built on the first Enter or mouse event that
        /// reaches CreateGhostImage.
        /// </summary>
        public ShadeDrawHandler() { }

        #endregion Constructor

        #region Properties

        //[Associated with IHandler]
        public override Cursor Cursor
        {
            // Returns the stored cursor, which RenderGhostImage sets to Cursors.None whenever the
            // icon is shown, so the icon takes the pointer's place.
            get
            {
                return this.cursor;
            }
        }

        #endregion Properties

        #region Methods (Private)

        /// <summary>
        /// Builds a new composite shade at the click point. It wraps a single centred point in
        /// composite shape data, creates the shape with the selected shade parameters for drawing
        /// on the canvas, and adds the first fabric panel at that point. The strategy is cast
        /// directly, so it must be the switch-leg drawing strategy.
        /// </summary>
        private IDrawableShape CreateShadeShape(Point referencePoint)
        {
            // The shape data is stored on the selected shade parameter before the shape is
            // created, so the creator builds the shape from this point.
            this.SelectedShadeParameter.ShapeData = (IShapeData)new CompositeShapeData((IShapeData)new SinglePointData(referencePoint, ContentAlignment.MiddleCenter));
            CompositeShape compositeShape = (CompositeShape)DrawingShapeCreator.CreateShapeForGraphicalShade(this.SelectedShadeParameter, true, DrawingType.DrawingOnCanvas);
            ((ShadeSwitchLegDrawingStrategy)compositeShape.DrawingStrategy).AddNewFabricPanel(referencePoint);

            // The returned shape holds one panel, which later mouse moves stretch through
            // UpdateLastPoint.
            return compositeShape;
        }

        #endregion Methods (Private)

        #region Methods (Public)

        // [Associated with IHandler]
        ///<summary>
        /// Gets called when the handler comes into focus.
        ///</summary>
        public override void Enter(DrawingCanvas canvas, bool isSelectionClearRequired)
        {
            // The base runs first. The icon is then drawn only if the pointer is already inside
            // the canvas, and that result is kept so later redraws know whether the icon was
            // visible.
            base.Enter(canvas, isSelectionClearRequired);
            if (canvas != null)
            {
                this.isGhostImageRenederedOnCanvas = canvas.IsPointWithinCanvas(ServiceLocator.Instance.GetMouseOperationService().GetPosition(canvas));
                this.CreateGhostImage(canvas, ServiceLocator.Instance.GetMouseOperationService().GetPosition(canvas), true, this.isGhostImageRenederedOnCanvas);
                this.UpdateCanvasCursor(canvas);
            }
        }

        // [Associated with IHandler]
        /// <summary>
        /// Gets called when the handler gets de-focused.
        /// </summary>
        public override void Exit(DrawingCanvas canvas)
        {
            this.DeleteSessionSnappingLengths();
            this.ReleaseShadeDrawing(canvas);
            base.Exit(canvas);
        }

        private void DeleteSessionSnappingLengths()
        {
            // The session's added widths are removed from the project preferences before
            // ReleaseShadeDrawing, because its ResetInternal call clears the dictionary these keys
            // come from. Keys are deleted whatever their counts.
            foreach (double key in this.newSnappingLengthsWhileDrawingShades.Keys)
            {
                this.DeleteSnappingLength(key);
            }
        }

        // [Associated with IHandler]
        public override void OnFloorChanged(DrawingCanvas oldCanvas, DrawingCanvas newCanvas)
        {
            // A shade that is still being drawn or edited is dropped from the old floor, either
            // discarded or restored, so it is never carried onto the new floor.
            if (this.IsDrawingMode(this.drawingMode))
            {
                this.DeleteSessionSnappingLengths();
                this.ReleaseShadeDrawing(oldCanvas);
            }
            if (this.ghostImage == null)
                return;
            // The icon is removed from the old canvas and disposed. Setting the field to null
            // makes the next CreateGhostImage call build a fresh one for the new canvas.
            this.DeleteGhostImage(oldCanvas);
            this.ghostImage.Dispose();
            this.ghostImage = (IDrawableShape)null;
        }

        // [Associated with IHandler]
        ///<summary>
        /// Initiates the edit operation for the supplied shape.
        ///</summary>
        public override void StartEditing(IDrawableShape shape)
        {
            // Nothing happens for a null shape or a shape not placed on a canvas.
            DrawingCanvas parentDrawingCanvas = shape?.GetParentDrawingCanvas();
            if (shape == null || parentDrawingCanvas == null)
                return;
            // Any current drawing is uncommitted and all state is reset before the new shape
            // becomes active, so the two operations never mix.
            this.UncommitActiveDrawingShape();
            this.ResetInternal(parentDrawingCanvas);
            CompositeShape compositeShape = shape as CompositeShape;
            this.activeDrawingShape = (IDrawableShape)compositeShape;
            // A revertable operation is opened here. If editing is abandoned,
            // RecreatedCommitedShade calls Undo to restore the shape as it was.
            this.activeDrawingShape.StartRevertableOperation();
            // A shade drawn with the stamping strategy is given the drawing strategy, so its
            // panels can be stretched and validated. The shade parameter's fixture is used for it,
            // and the stamping strategy is restored on release.
            if (compositeShape.DrawingStrategy is ShadeSwitchLegStampingStrategy)
            {
                this.shapeHasStampStrategy = true;
                ShadeSwitchLegDrawingStrategy drawingStrategy = new ShadeSwitchLegDrawingStrategy(DrawingType.DrawingOnCanvas, this.SelectedShadeParameter.ShadeFixture);
                compositeShape.SetDrawingStrategy((IDrawingStrategy)drawingStrategy, true);
            }
            // The flat end cap marks the shape as being edited. Both commit and restore set the
            // cap back to Triangle.
            ((ShapeData)compositeShape.ShapeData).EndLineCap = PenLineCap.Flat;
            compositeShape.IsChildShapeRecreationRequired = true;
            compositeShape.RefreshDrawing();
            // Watching IsDeleted lets the handler reset itself if the edited shade is deleted from
            // elsewhere.
            this.HookPropertyChange(this.activeDrawingShape, new PropertyChangedEventHandler(this.ActiveDrawingShape_PropertyChanged), false);
            // The last panel is stretched to the current pointer at once, so the edit follows the
            // mouse before the first move event.
            this.UpdateLastPoint(ServiceLocator.Instance.GetMouseOperationService().GetPosition(parentDrawingCanvas));
            this.drawingMode = ShadeDrawHandler.ShadeDrawingMode.Redraw;
            this.UpdateCanvasCursor(parentDrawingCanvas);
            parentDrawingCanvas.ClearSelection();
        }

        // [Associated with IHandler]
        protected override IDrawableShape AddDrawingObject(Point referencePoint)
        {
            // Creates the active shade and applies the current fabric colour to it. The new shape
            // is also stored as the active drawing shape.
            this.activeDrawingShape = this.CreateShadeShape(referencePoint);
            this.ResetShadeFabricColor();
            return this.activeDrawingShape;
        }

        /// <summary>
        /// Required to notify the handler, that a mouse button was clicked.
        /// </summary>
        /// <param name="canvas"></param>
        /// <param name="eventArgs"></param>
        public override void HandleMouseClick(DrawingCanvas canvas, MouseButtonEventArgs eventArgs)
        {
        }

        /// <summary>
        /// Only the first click of a new shade needs this value. While a shape is active, clicks
        /// are snapped in HandleMouseSingleClick instead.
        /// </summary>
        public override void HandleMouseSoftSingleClick(DrawingCanvas canvas, MouseButtonEventArgs eventArgs)
        {
            if (this.activeDrawingShape != null)
                return;
            this.ghostImageCentroidOnClick = this.ghostImage.GetCentroid();
        }

        // [Associated with IHandler]
        ///<summary>
        /// Required to notify the handler, that the mouse was moved.
        ///</summary>
        public override void HandleMouseMove(DrawingCanvas canvas, MouseEventArgs e)
        {
            // While a final-width popup is open, or while the pointer is over any open popup, the
            // icon is removed and the tooltip is cleared, so the pointer can work the popup.
            if (this.IsInCommitMode() || canvas.AlreadyOpenedPopUps().Any<UIElementContainerShape>() && canvas.AlreadyOpenedPopUps().First<UIElementContainerShape>().Container.IsMouseOver)
            {
                this.DeleteGhostImage(canvas);
                Singleton<ShapeToolTipGenerator>.Instance.UpdateTooltip("", false, true);
            }
            else
            {
                // A popup is open but the pointer has left it, so the icon and tooltip are rebuilt
                // at the pointer position.
                if (canvas.AlreadyOpenedPopUps().Any<UIElementContainerShape>() && !canvas.AlreadyOpenedPopUps().First<UIElementContainerShape>().Container.IsMouseOver)
                {
                    this.CreateGhostImage(canvas, ServiceLocator.Instance.GetMouseOperationService().GetPosition(canvas), true, true);
                    this.UpdateCanvasCursor(canvas);
                }
                // Two points are kept: the raw position, which moves the icon, and the snapped
                // position, which stretches the live panel during drawing.
                Point pointOriginal = e.GetOriginalPosition(canvas);
                Point point = pointOriginal;
                if (this.IsDrawingMode(this.drawingMode))
                {
                    pointOriginal = this.CalculateSnappedPoint(e, canvas);
                    this.UpdateLastPoint(pointOriginal);
                }
                // The icon is not moved while the raw pointer is outside the canvas.
                if (this.ghostImage == null || !canvas.IsPointWithinCanvas(point))
                    return;
                // An icon that was visible but whose bounds now fall outside the canvas is removed
                // rather than drawn past the edge.
                if (this.isGhostImageRenederedOnCanvas && !this.IsGhostImageWithinCanvas(canvas))
                {
                    this.DeleteGhostImage(canvas);
                }
                else
                {
                    // Only while idle, and when middle-centre snapping is on, the icon itself
                    // snaps to canvas objects, with the pointer offset taken into account. For
                    // example, a pointer at (100, 100) is snapped as if the icon's placement point
                    // were 12.5 units up and left.
                    if (!this.IsDrawingMode(this.drawingMode) && canvas.SnappingType != SnappingType.None && (Singleton<SnappingUtility>.Instance.SnappingBehaviour & SnappingBehaviour.MiddleCenter) != 0)
                    {
                        canvas.SnappingType = SnappingType.MiddleCenterSnapping;
                        point = canvas.SnapObjectOnMove(ghostImage, point, new Point(mouseOffset, mouseOffset));
                    }
                    this.CreateGhostImage(canvas, point, false, true);
                }
            }
        }

        // [Associated with IHandler]
        ///<summary>
        /// Required to notify the handler, that the mouse has entered the drawing surface.
        ///</summary>
        public override void HandleMouseEnter(DrawingCanvas canvas, MouseEventArgs e)
        {
            // Entering the canvas does nothing while a final-width popup waits for input.
            if (this.IsInCommitMode())
                return;
            base.HandleMouseEnter(canvas, e);
            this.CreateGhostImage(canvas, ServiceLocator.Instance.GetMouseOperationService().GetPosition(canvas), render: true);
            this.UpdateCanvasCursor(canvas);
            if (!this.IsDrawingMode(this.drawingMode))
                return;
            // During drawing, the live panel jumps straight to the entry point. This uses the raw
            // position, without snapping.
            this.UpdateLastPoint(e.GetOriginalPosition(canvas));
        }

        // [Associated with IHandler]
        ///<summary>
        /// Required to notify the handler, that a mouse button was released.
        ///</summary>
        public override void HandleMouseUp(DrawingCanvas canvas, MouseButtonEventArgs e)
        {
            // During drawing, the release is marked handled so it doesn't end the operation.
            // Otherwise the mode is set to None.
            if (this.IsDrawingMode(this.drawingMode))
            {
                e.Handled = true;
            }
            else
            {
                this.drawingMode = ShadeDrawHandler.ShadeDrawingMode.None;
            }
        }

        // [Associated with IHandler]
        public override void HandleKeyDown(DrawingCanvas canvas, KeyEventArgs e)
        {
            // When no shade popup is open, Escape first closes any callout popups. If one was
            // closed, the key is used up and nothing else happens.
            if (e.Key == Key.Escape && !this.shadePopupParameters.IsPopupOpen)
                e.Handled = canvas.RemoveAllCallOutPopup();
            if (e.Handled || !this.IsDrawingMode(this.drawingMode) || this.activeDrawingShape == null)
                return;
            // Both keys are consumed during drawing so they do not reach other handlers.
            if (e.Key == Key.Escape || e.Key == Key.Enter)
                e.Handled = true;
            switch (e.Key)
            {
                case Key.Escape:
                    // Outside commit mode, Escape first removes the width recorded for the panel
                    // being undone, before any popup or panel is touched.
                    if (!this.IsInCommitMode())
                        this.RemoveNewAddedSnappingLengths();
                    if (this.shadePopupParameters.IsPopupOpen)
                    {
                        // The flag makes the popup callback triggered by this close skip every
                        // width change.
                        this.isEscapeKeyPressedToCloseThePopup = true;
                        canvas.RemoveAllCallOutPopup();
                    }
                    // Outside commit mode the last panel is undone. If nothing can be undone,
                    // RevertLastCommit drops the whole drawing and the mode falls back to None.
                    if (!this.IsInCommitMode())
                        this.RevertLastCommit(canvas);
                    if (!this.IsDrawingMode(this.drawingMode))
                        break;
                    // If drawing goes on, the new last panel is stretched back to the pointer.
                    this.UpdateLastPoint(ServiceLocator.Instance.GetMouseOperationService().GetPosition(canvas));
                    break;
                case Key.Enter:
                    if (!this.IsDrawingMode(this.drawingMode))
                        break;
                    // Enter drops the live, unfixed panel by passing the key-down flag, then
                    // commits without a forced second revert. If the revert releases the drawing
                    // instead, the commit finds no active shape and returns.
                    this.RevertLastCommit(canvas, true);
                    this.CommitActiveDrawing(canvas, false);
                    break;
            }
        }

        private string GetGhostImageResource()
        {
            // Key of the icon resource used as the pointer image, built through the XAML icon
            // provider in CreateGhostImage.
            return "ShadeDrawCursorWithoutMotor";
        }

        public override void HandleCanvasStateChange(double scaleLevel, double opacity, DrawingCanvas canvas)
        {
            base.HandleCanvasStateChange(scaleLevel, opacity, canvas);
            // After a zoom or opacity change the icon is rebuilt so it matches the new canvas
            // state. It is drawn only if it was visible before.
            this.CreateGhostImage(canvas, ServiceLocator.Instance.GetMouseOperationService().GetPosition(canvas), true, this.isGhostImageRenederedOnCanvas);
            if (canvas == null)
                return;
            canvas.SetCursor(this.Cursor);
        }

        // [Associated with IHandler]
        public override void HandleKeyUp(DrawingCanvas canvas, KeyEventArgs e)
        {
            base.HandleKeyUp(canvas, e);
            // Releasing Ctrl adds length snapping back to the snapping flags. If canvas snapping
            // had been turned off, the selected handler's default snapping type is restored.
            if (e.Key == Key.LeftCtrl || e.Key == Key.RightCtrl)
            {
                Singleton<SnappingUtility>.Instance.SnappingBehaviour |= SnappingBehaviour.Length;
                if (canvas.SnappingType == SnappingType.None)
                    canvas.SnappingType = canvas.SelectedHandler.Type.GetSnappingType();
            }
            // Releasing Shift adds angular snapping back in the same way. Other keys change
            // nothing beyond the base handling.
            if (e.Key != Key.LeftShift && e.Key != Key.RightShift)
                return;
            Singleton<SnappingUtility>.Instance.SnappingBehaviour |= SnappingBehaviour.Angular;
            if (canvas.SnappingType != SnappingType.None)
                return;
            canvas.SnappingType = canvas.SelectedHandler.Type.GetSnappingType();
        }

        private void HookPropertyChange(
            IDrawableShape drawableShape,
            PropertyChangedEventHandler handler,
            bool isOnlyUnhookEventHandler)
        {
            // Shapes without change notification are skipped.
            if (!(drawableShape is INotifyPropertyChanged notifyPropertyChanged))
                return;
            // The handler is always removed first, so hooking twice never adds it twice, and the
            // only-unhook flag stops after that removal.
            notifyPropertyChanged.PropertyChanged -= handler;
            if (isOnlyUnhookEventHandler)
                return;
            notifyPropertyChanged.PropertyChanged += handler;
        }

        private void ActiveDrawingShape_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            CompositeShape compositeShape = sender as CompositeShape;
            // Only IsDeleted matters here. It unhooks the handler, and resets the handler only
            // when the deleted shape is still the active one.
            if (!(e.PropertyName == "IsDeleted"))
                return;
            this.HookPropertyChange((IDrawableShape)compositeShape, new PropertyChangedEventHandler(this.ActiveDrawingShape_PropertyChanged), true);
            if (!((object)compositeShape).Equals((object)this.activeDrawingShape))
                return;
            this.ResetInternal(compositeShape.GetParentDrawingCanvas());
        }

        protected override void SelectedShadeFixture_PropertyChanged(
            object sender,
            PropertyChangedEventArgs e)
        {
            // A fabric change only recolours the active shade's panels. Other fixture properties
            // are ignored here.
            if (!(e.PropertyName == "Fabric"))
                return;
            this.ResetShadeFabricColor();
        }

        private void ResetShadeFabricColor()
        {
            // Nothing is recoloured without an active shade, a selected fixture, and a shape whose
            // strategy is the switch-leg drawing strategy.
            if (this.activeDrawingShape == null || this.SelectedShadeFixture == null || !(((CompositeShape)this.activeDrawingShape).DrawingStrategy is ShadeSwitchLegDrawingStrategy))
                return;
            (((CompositeShape)this.activeDrawingShape).DrawingStrategy as ShadeSwitchLegDrawingStrategy).ResetFabricPanelColor(this.SelectedShadeFixture.GetShadeColor());
        }

        private void UpdateCanvasCursor(DrawingCanvas canvas)
        {
            // Works only once the icon exists. It removes the icon, redraws it at the pointer, and
            // refreshes the tooltip text for the mode.
            if (canvas == null || this.ghostImage == null)
                return;
            this.DeleteGhostImage(canvas);
            this.CreateGhostImage(canvas, ServiceLocator.Instance.GetMouseOperationService().GetPosition(canvas), true, true);
            string ExtraParameter = string.Empty;
            // While idle the editing tooltip is shown, and during Drawing or Redraw the drawing
            // tooltip is shown.
            ExtraParameter = !IsDrawingMode(this.drawingMode) ? ShadeDrawHandler.languageManager.GetString(I18NStringKey.EditingToolTip) : ShadeDrawHandler.languageManager.GetString(I18NStringKey.DrawingToolTip);
            Singleton<ShapeToolTipGenerator>.Instance.UpdateTooltip(ExtraParameter, false, false);
            this.UpdateToolTipPositionOnCanvas(canvas);
        }

        private void UpdateToolTipPositionOnCanvas(DrawingCanvas canvas)
        {
            // ZoomLevel is a percentage, so 200 gives a factor of 2.
            double num = Singleton<DrawingCommonData>.Instance.ZoomLevel / 100.0;
            // The tooltip sits 15 screen units inside the icon's bottom-right corner. Dividing by
            // the zoom factor keeps that gap constant on screen: at a factor of 2 the gap is 7.5
            // canvas units.
            Point point = new Point(ghostImage.GetBounds().Right -
                15.0 / num, ghostImage.GetBounds().Bottom - 15.0 / num);
            Singleton<ShapeToolTipGenerator>.Instance.UpdateToolTipPosition(canvas, point);
        }

        private void SetShadeCursor(byte[] cursorResource)
        {
            // Builds the cursor from the byte array through a memory stream, which is closed and
            // disposed once the cursor has been built.
            MemoryStream cursorMemoryStream = new MemoryStream(cursorResource);
            this.cursor = new Cursor((Stream)cursorMemoryStream);
            cursorMemoryStream.Close();
            cursorMemoryStream.Dispose();
        }

        private void UpdateLastPoint(Point point)
        {
            // Does nothing without an active shade, so the mouse path can call it at any time.
            if (this.activeDrawingShape == null)
                return;
            ShadeSwitchLegDrawingStrategy drawingStrategy = (ShadeSwitchLegDrawingStrategy)((CompositeShape)this.activeDrawingShape).DrawingStrategy;
            drawingStrategy.ShowHideMeasurementShape(true);
            // Moves the end of the live panel to the point and stores whether the panel is still
            // valid. The previous validity is passed in and stays in use for the next click and
            // commit decisions.
            this.isLastFabricPanelValid = drawingStrategy.UpdateLastFabricPanel(point, this.isLastFabricPanelValid);
        }

        private void RevertLastCommit(DrawingCanvas canvas, bool isCommitingOnKeyDown = false)
        {
            // Undoes the last fabric panel if the strategy allows it. When no panel can be undone,
            // or the strategy is not the drawing strategy, the whole drawing is released instead:
            // a new shade is discarded and an edited one is restored.
            if (this.activeDrawingShape == null || ((CompositeShape)this.activeDrawingShape).DrawingStrategy is ShadeSwitchLegDrawingStrategy drawingStrategy &&
                drawingStrategy.RevertLastFabricPanel(isCommitingOnKeyDown))
                return;
            this.ReleaseShadeDrawing(canvas);
        }

        // [Associated with IHandler]
        public override void HandleMouseSingleClick(DrawingCanvas canvas, MouseButtonEventArgs eventArgs)
        {
            // Clicks are ignored while a final-width popup is open.
            if (this.IsInCommitMode())
                return;
            // The first click of a shade uses the icon centroid taken on the soft click, so the
            // shade starts where the icon sits. Later clicks use the snapped pointer position.
            this.mouseSingleClickPoint = this.activeDrawingShape != null ? this.CalculateSnappedPoint(eventArgs, canvas) : this.ghostImageCentroidOnClick;
            this.normalizeShapeRequired = true;
            // A click while the live panel is invalid does nothing.
            if (this.isLastFabricPanelValid)
            {
                if (!this.IsDrawingMode(this.drawingMode))
                {
                    canvas.ClearSelection();
                    // Starts a new shade at the click point and enters Drawing mode. The cursor is
                    // refreshed so the drawing tooltip appears.
                    this.StartDrawing(canvas, this.mouseSingleClickPoint);
                    this.drawingMode = ShadeDrawHandler.ShadeDrawingMode.Drawing;
                    this.UpdateCanvasCursor(canvas);
                }
                else if (this.normalizeShapeRequired && this.activeDrawingShape != null)
                {
                    // While editing, if some panels are invalid, the click commits the shade
                    // through the shape-added path instead of adding a panel.
                    if (this.drawingMode == ShadeDrawHandler.ShadeDrawingMode.Redraw && !this.IsAllPanelsValid())
                    {
                        this.AddLastPanel(canvas);
                    }
                    else if (this.IsLastPanelValid(this.mouseSingleClickPoint))
                    {
                        ShadeSwitchLegDrawingStrategy drawingStrategy = (ShadeSwitchLegDrawingStrategy)((CompositeShape)this.activeDrawingShape).DrawingStrategy;
                        drawingStrategy.AddNewFabricPanel(this.mouseSingleClickPoint);
                        this.UpdateLastPoint(ServiceLocator.Instance.GetMouseOperationService().GetPosition(canvas));
                        // The second-to-last width is the panel just fixed, because the last width
                        // belongs to the new live panel. For example, widths of 120.4 and 0.6 give
                        // 120 after rounding.
                        double width = Math.Round(drawingStrategy.GetShadeFabricPanelsWidths()[drawingStrategy.GetShadeFabricPanelsWidths().Count - 2]);
                        this.RaisePopupOpenCommand(canvas, width, false, false, this.mouseSingleClickPoint, false);
                        // The width is counted locally if the project did not know it, or if the
                        // session already counted it. The width is then added to the project
                        // preferences in every case.
                        if (!Project.Fetch().ShadePanelPreferedWidth.Contains(width) || this.newSnappingLengthsWhileDrawingShades.ContainsKey(width))
                            this.AddSnappingLengthLocally(width);
                        this.AddSnappingLength(width);
                    }
                    else
                    {
                        // Final panel: its end moves to the click point, and a popup offers its
                        // width with the last-panel flag. If the popup did not open, the shade is
                        // committed at once.
                        this.UpdateLastPoint(this.mouseSingleClickPoint);
                        ShadeSwitchLegDrawingStrategy drawingStrategy = (ShadeSwitchLegDrawingStrategy)((CompositeShape)this.activeDrawingShape).DrawingStrategy;
                        if (!this.RaisePopupOpenCommand(canvas, Math.Round(drawingStrategy.GetShadeFabricPanelsWidths()[drawingStrategy.GetShadeFabricPanelsWidths().Count - 1]), false, true, drawingStrategy.GetLatestPointRotated(), true))
                            this.CommitShape(canvas);
                    }
                }
            }
            this.normalizeShapeRequired = false;
        }

        public override void HandleMouseDoubleClick(DrawingCanvas canvas, MouseButtonEventArgs eventArgs)
        {
            // During an edit with invalid panels, a double-click commits through the shape-added
            // path. This check runs before the commit-mode guard.
            if (this.drawingMode == ShadeDrawHandler.ShadeDrawingMode.Redraw && !this.IsAllPanelsValid())
            {
                this.AddLastPanel(canvas);
            }
            else
            {
                if (this.IsInCommitMode())
                    return;
                if (this.IsDrawingMode(this.drawingMode))
                {
                    ShadeSwitchLegDrawingStrategy drawingStrategy = (ShadeSwitchLegDrawingStrategy)((CompositeShape)this.activeDrawingShape).DrawingStrategy;
                    // Offers the last panel's rounded width in a popup flagged as a double-click.
                    // The shade is committed here only when no popup opened; otherwise
                    // PopupCallback commits it.
                    if (this.RaisePopupOpenCommand(canvas, Math.Round(drawingStrategy.GetShadeFabricPanelsWidths()[drawingStrategy.GetShadeFabricPanelsWidths().Count - 1]), true, false, drawingStrategy.GetLatestPointRotated(), true))
                        return;
                    this.CommitShape(canvas);
                }
            }
        }

        private bool IsLastPanelValid(Point referencePoint)
        {
            // False when there is no active shade or the strategy is not the switch-leg drawing
            // strategy. Otherwise the strategy checks the last panel against the given point.
            return this.activeDrawingShape != null && ((CompositeShape)this.activeDrawingShape).DrawingStrategy is ShadeSwitchLegDrawingStrategy drawingStrategy && drawingStrategy.IsLastPanelValid(referencePoint);
        }

        private bool IsAllPanelsValid()
        {
            // False under the same conditions as IsLastPanelValid. Otherwise the strategy checks
            // every panel.
            return this.activeDrawingShape != null && ((CompositeShape)this.activeDrawingShape).DrawingStrategy is ShadeSwitchLegDrawingStrategy drawingStrategy && drawingStrategy.IsAllPanelsValid();
        }

        private void HandleAfterCanvasCommandExecution(DrawingCanvas canvas)
        {
            // The result of the canvas command is read from the shared same-circuit stamping
            // handler. On success the measurement is hidden and the handler is reset, since the
            // shade no longer belongs to it.
            if (Singleton<SameCircuitLoadsStampingHandler>.Instance.IsLastOperationSuccessful)
            {
                (((CompositeShape)this.activeDrawingShape).DrawingStrategy as ShadeSwitchLegDrawingStrategy).ShowHideMeasurementShape(false);
                this.ResetInternal(canvas);
            }
            else
            {
                // On failure the shade is added back to the canvas and redrawn, so the user can
                // keep working on it.
                canvas.AddShape(this.activeDrawingShape);
                this.activeDrawingShape.RefreshDrawing();
            }
        }

        private void ReleaseShadeDrawing(DrawingCanvas canvas)
        {
            // A new shade is removed from the canvas through a clear command and disposed. This
            // branch expects an active shape.
            if (this.drawingMode == ShadeDrawHandler.ShadeDrawingMode.Drawing)
            {
                canvas.RaiseClearDrawingCommand(this.activeDrawingShape);
                this.activeDrawingShape.Dispose();
            }
            else if (this.drawingMode == ShadeDrawHandler.ShadeDrawingMode.Redraw)
            {
                // An edited shade is returned to its state before editing.
                this.RecreatedCommitedShade();
            }
            // Reset runs in every mode, including None, so the handler ends up idle with no active
            // shape.
            this.ResetInternal(canvas);
        }

        private void ResetInternal(DrawingCanvas canvas)
        {
            // Clears only the local width counts. Project preferences are left alone, which is why
            // Exit deletes them before calling this.
            this.newSnappingLengthsWhileDrawingShades.Clear();
            this.lastCouplerPositionBeforeRevert = new Point?();
            this.activeDrawingShape = (IDrawableShape)null;
            this.shapeHasStampStrategy = false;
            this.drawingMode = ShadeDrawHandler.ShadeDrawingMode.None;
            this.isLastFabricPanelValid = true;
            // With a null canvas only the fields are reset. Canvas snapping and the cursor are
            // left unchanged.
            if (canvas == null)
                return;
            canvas.ClearSnapping();
            this.UpdateCanvasCursor(canvas);
        }

        private bool HandleShadeResize(
            DrawingCanvas canvas,
            IDrawableShape currentShape,
            Point referencePoint)
        {
            return false;
        }

        private bool IsDrawingMode(ShadeDrawHandler.ShadeDrawingMode mode)
        {
            // Returns true for Drawing and Redraw, and false only for None.
            if (mode != ShadeDrawHandler.ShadeDrawingMode.Drawing)
                return mode == ShadeDrawHandler.ShadeDrawingMode.Redraw;
            return true;
        }

        private void RecreatedCommitedShade()
        {
            if (this.activeDrawingShape == null)
                return;
            CompositeShape activeDrawingShape = (CompositeShape)this.activeDrawingShape;
            // Puts back the stamping strategy taken away in StartEditing, built from the selected
            // fixture. Shades that had no stamping strategy only get their Triangle end cap back.
            if (this.shapeHasStampStrategy)
            {
                ShadeSwitchLegStampingStrategy shadeStampingStrategy = new ShadeSwitchLegStampingStrategy(new ShadeParameters()
                {
                    ShadeFixture = this.SelectedShadeFixture
                }, DrawingType.DrawingOnCanvas);
                activeDrawingShape.SetDrawingStrategy((IDrawingStrategy)shadeStampingStrategy, true);
                this.shapeHasStampStrategy = false;
            }
            else
            {
                ((ShapeData)activeDrawingShape.ShapeData).EndLineCap = PenLineCap.Triangle;
            }
            activeDrawingShape.IsChildShapeRecreationRequired = true;
            this.activeDrawingShape.RefreshDrawing();
            // Undo ends the revertable operation opened in StartEditing and returns the shade to
            // its committed geometry. It runs after the redraw set up above.
            this.activeDrawingShape.Undo();
        }

        protected override void OnSelectedShadeFixtureChanged()
        {
            // Changing the fixture while drawing or editing abandons the shade on its canvas. Idle
            // handlers and shapes without a canvas are left alone.
            if (this.activeDrawingShape == null)
                return;
            DrawingCanvas parentDrawingCanvas = this.activeDrawingShape.GetParentDrawingCanvas();
            if (parentDrawingCanvas == null)
                return;
            this.DeleteSessionSnappingLengths();
            this.ReleaseShadeDrawing(parentDrawingCanvas);
        }

        private void CommitActiveDrawing(DrawingCanvas canvas, bool forceRevertLastCommit)
        {
            // When forced, the last panel is undone first. If that releases the drawing, the shape
            // is null and the mode is None, so nothing below is committed.
            if (forceRevertLastCommit)
                this.RevertLastCommit(canvas);
            CompositeShape activeDrawingShape = (CompositeShape)this.activeDrawingShape;
            if (activeDrawingShape != null)
            {
                // The Triangle end cap replaces the flat cap used during editing.
                ((ShapeData)activeDrawingShape.ShapeData).EndLineCap = PenLineCap.Triangle;
                activeDrawingShape.RefreshDrawing();
            }
            if (this.drawingMode == ShadeDrawHandler.ShadeDrawingMode.Drawing)
            {
                // A new shade is added through the shape-added command with this handler. A popup
                // is then opened for its graphical item, and the result decides between resetting
                // and keeping the shape.
                canvas.RaiseShapeAddedCommand(this.activeDrawingShape, (IHandler)this);
                canvas.RaiseOpenPopupCommand(new List<GraphicalObjectBase>()
                {
                   this.activeDrawingShape.ParentGraphicalItem
                });
                this.HandleAfterCanvasCommandExecution(canvas);
            }
            else
            {
                if (activeDrawingShape == null || this.drawingMode != ShadeDrawHandler.ShadeDrawingMode.Redraw)
                    return;
                // An edited shade is saved through the edit command. For shades the command
                // carries the panel widths.
                canvas.RaiseShapeEditCommand(this.GetShapeEditCommandParameters(canvas));
                if (this.activeDrawingShape.ParentGraphicalItem != null)
                {
                    IList<GraphicalObjectBase> graphicalObjectList = (IList<GraphicalObjectBase>)new List<GraphicalObjectBase>();
                    graphicalObjectList.Add(this.activeDrawingShape.ParentGraphicalItem);
                    canvas.RaiseOpenPopupCommand(graphicalObjectList);
                }
                this.HandleAfterCanvasCommandExecution(canvas);
            }
        }

        private ShapeEditCommandParameter GetShapeEditCommandParameters(DrawingCanvas canvas)
        {
            // Only shade graphical items carry the panel widths. Other items get the plain edit
            // parameters.
            if (this.activeDrawingShape.ParentGraphicalItem != null && this.activeDrawingShape.ParentGraphicalItem.GraphicalItemType == GraphicalItemType.ShadeSwitchLeg)
            {
                CompositeShape activeDrawingShape = (CompositeShape)this.activeDrawingShape;
                return new ShapeEditCommandParameter(canvas.SelectedHandler.Type, canvas, this.activeDrawingShape, (object)(activeDrawingShape.DrawingStrategy as ShadeSwitchLegDrawingStrategy).GetShadeFabricPanelsWidths());
            }

            return new ShapeEditCommandParameter(canvas.SelectedHandler.Type, canvas, this.activeDrawingShape);
        }

        internal Point CalculateSnappedPoint(MouseEventArgs e, DrawingCanvas canvas)
        {
            // Starts from the raw pointer position. Without an active shade, or with canvas
            // snapping off, that position is returned unchanged and the tooltip is left alone.
            Point pointOriginal = e.GetOriginalPosition(canvas);
            bool isWithInCanvas = false;
            if (this.activeDrawingShape != null && canvas.SnappingType != SnappingType.None)
            {
                // Angular snapping works only while the shade has one panel. It snaps the
                // direction from the shade centroid to the pointer within 5 units of the default
                // zone, which fixes the shade's direction.
                if (Singleton<SnappingUtility>.Instance.SnappingBehaviour.IsAngularSnapping() &&
                    ((ShadeSwitchLegDrawingStrategy)((CompositeShape)this.activeDrawingShape).DrawingStrategy).GetShadeFabricPanelsWidths().Count == 1)
                {
                    canvas.SnappingType = SnappingType.AngularSnapping;
                    PointData pointData = new PointData();
                    pointData.Points.Add(this.activeDrawingShape.GetCentroid());
                    pointData.Points.Add(pointOriginal);
                    pointOriginal = canvas.SnapObjectOnMove(e, new AngularSnappingData(pointData), this.activeDrawingShape, 5, AngularSnapZone.GetDefaultAngularSnapZone());
                }
                // Length snapping measures from the last point. When it runs after angular
                // snapping, it starts from the angle-snapped point.
                if (Singleton<SnappingUtility>.Instance.SnappingBehaviour.IsLengthSnapping())
                {
                    canvas.SnappingType = SnappingType.LengthSnapping;
                    Point targetPoint = ((ShadeSwitchLegDrawingStrategy)((CompositeShape)this.activeDrawingShape).DrawingStrategy).GetLastPointRotated();
                    // From the second panel on, the raw pointer is read again. It is rotated about
                    // the last point by 360 degrees minus the signed angle between the
                    // last-point-to-centroid vector and the pointer-to-last-point vector, and the
                    // rotated point is what gets snapped for length.
                    if (((ShadeSwitchLegDrawingStrategy)((CompositeShape)this.activeDrawingShape).DrawingStrategy).GetShadeFabricPanelsWidths().Count >= 2)
                    {
                        pointOriginal = e.GetOriginalPosition(canvas);
                        Vector vector1 = Point.Subtract(this.activeDrawingShape.GetCentroid(), targetPoint);
                        Vector vector2 = Point.Subtract(targetPoint, pointOriginal);
                        double rotationAngle = Vector.AngleBetween(vector1, vector2);
                        pointOriginal = DrawingUtilityFactory.GetDrawingUtility.RotatePointAroundAnotherPoint(pointOriginal, targetPoint, 360.0 - rotationAngle);
                    }
                    // The canvas snaps the point to a preferred length from the last point and
                    // reports a flag. The canvas snapping type is left at the last kind applied.
                    pointOriginal = canvas.SnapObjectOnMove(pointOriginal, targetPoint, out isWithInCanvas);
                }
                // The within max/min tooltip is shown when the snap reports the flag. Otherwise
                // the normal drawing tooltip is shown.
                if (isWithInCanvas)
                    Singleton<ShapeToolTipGenerator>.Instance.UpdateTooltip(ShadeDrawHandler.languageManager.GetString(I18NStringKey.EditingSnappingWithinMaxMinToolTip), false, false);
                else
                    Singleton<ShapeToolTipGenerator>.Instance.UpdateTooltip(ShadeDrawHandler.languageManager.GetString(I18NStringKey.DrawingToolTip), false, false);
            }
            return pointOriginal;
        }

        protected override void CreateGhostImage(
            DrawingCanvas canvas,
            Point destinationPoint,
            bool recreate = false,
            bool render = true)
        {
            // With recreate set, any existing icon is removed from the canvas and disposed before
            // a new one is built.
            if (recreate)
            {
                if (this.ghostImage != null)
                {
                    this.ghostImage.RemoveFromCanvas();
                    this.ghostImage.Dispose();
                }
                this.ghostImage = (IDrawableShape)null;
            }
            // The icon is built only when missing. It is a rectangle sized to the icon image and
            // filled with a clone of its brush.
            if (this.ghostImage == null)
            {
                ControlStaticImageParam staticImageParam = new ControlStaticImageParam(this.GetGhostImageResource());
                CanvasImage canvasImage = new XAMLIconProvider().GetCanvasImage((IControlImageParam)staticImageParam);
                Brush brush = canvasImage.Image.Clone();
                
                this.ghostImage = (IDrawableShape)new Rectangle(new RectangleData(0.0, 0.0, canvasImage.Width, canvasImage.Height))
                {
                    // The border is transparent, so only the image shows.
                    FillBrush = brush,
                    BorderColor = Colors.Transparent,
                    SupportedFeatureType = SupportedFeatureType.None
                };
                // Replaces the None set in the initializer with Move, which lets the icon be moved
                // to follow the pointer.
                this.ghostImage.SupportedFeatureType = SupportedFeatureType.Move;
                this.ghostImage.RefreshDrawing();
            }
            // With render off, the icon is only built and is not placed on the canvas.
            if (!render)
                return;
            this.RenderGhostImage(canvas, destinationPoint);
        }

        protected override void RenderGhostImage(DrawingCanvas canvas, Point destinationPoint)
        {
            // Without a canvas the icon is not placed, and the cursor and visibility flag stay as
            // they were.
            if (canvas == null)
                return;
            this.ghostImage.RefreshDrawing();
            DrawingUtilityFactory.GetDrawingUtility.SetPropertiesForGhostImage(this.ghostImage);
            canvas.AddShape(this.ghostImage);
            // The icon is placed up and to the left of the pointer by mouseOffset. A pointer at
            // (100, 100) puts it at (87.5, 87.5). It is moved there from its first tracker point.
            destinationPoint = new Point(destinationPoint.X - mouseOffset, destinationPoint.Y - mouseOffset);
            HandlerCommonFuncitons.MoveSelectedShapes(new IDrawableShape[1]
            {
                this.ghostImage
            }, destinationPoint, this.ghostImage.TrackerRectangles[0].GetTrackerPoint());
            // The system pointer is hidden so the icon acts as the cursor. The visible flag lets
            // zoom changes and mouse moves know the icon is shown.
            this.cursor = Cursors.None;
            canvas.SetCursor(this.Cursor);
            this.isGhostImageRenederedOnCanvas = true;
            this.UpdateToolTipPositionOnCanvas(canvas);
        }

        private bool IsGhostImageWithinCanvas(DrawingCanvas canvas)
        {
            // Checks the icon's bounds, rather than a single point, against the canvas.
            return DrawingUtilityFactory.GetDrawingUtility.IsWithInCanvas(canvas, this.ghostImage);
        }

        private void AddSnappingLength(double fabricPanellength)
        {
            // The false argument adds the width to the project's preferred panel widths.
            Project.Fetch().UpdateShadePanelWidthPreference(fabricPanellength, false);
        }

        private void DeleteSnappingLength(double fabricPanellength)
        {
            // The true argument removes the width from the project's preferred panel widths.
            Project.Fetch().UpdateShadePanelWidthPreference(fabricPanellength, true);
        }

        private bool RaisePopupOpenCommand(DrawingCanvas canvas, double widthToBeShownInPopup, bool isPopupOpenedOnDoubleClick, bool isPopupOpenedOnAddingLastFabricPanel, Point positionToOpenPopup, bool isMouseCapture)
        {
            // Fills the shared parameters before raising the command. The callback always goes to
            // PopupCallback, which receives the width the user confirms.
            this.shadePopupParameters.Width = widthToBeShownInPopup;
            this.shadePopupParameters.PopupCallback = (Action<double>)(width => this.PopupCallback(width));
            this.shadePopupParameters.PopupOpenPosition = positionToOpenPopup;
            this.shadePopupParameters.IsMouseCapture = isMouseCapture;
            canvas.RaiseOpenPopupCommand((object)this.shadePopupParameters);
            // The commit-mode flags are set only when the canvas reports the popup as open, so
            // IsInCommitMode is never left on by a popup that failed to open.
            if (this.shadePopupParameters.IsPopupOpen)
            {
                this.shadePopupParameters.IsPopupOpenedWithDoubleClick = isPopupOpenedOnDoubleClick;
                this.shadePopupParameters.IsPopupOpenedForAddingLastFabricPanel = isPopupOpenedOnAddingLastFabricPanel;
            }
            // Callers commit at once when this is false, because no callback will come.
            return this.shadePopupParameters.IsPopupOpen;
        }

        private void PopupCallback(double width)
        {
            // The active shape and its canvas are read first. The Escape check then ends the
            // callback with only a parameter reset, skipping the preference update at the end.
            if (this.activeDrawingShape != null)
            {
                ShadeSwitchLegDrawingStrategy drawingStrategy = (ShadeSwitchLegDrawingStrategy)((CompositeShape)this.activeDrawingShape).DrawingStrategy;
                DrawingCanvas parentDrawingCanvas = this.activeDrawingShape.GetParentDrawingCanvas();
                if (this.isEscapeKeyPressedToCloseThePopup)
                {
                    this.isEscapeKeyPressedToCloseThePopup = false;
                    this.shadePopupParameters.Reset();
                    return;
                }
                // Final-panel popup: if the width was changed, the last panel's end moves by the
                // difference from the final click point, and the shade is committed either way.
                if (this.shadePopupParameters.IsPopupOpenedForAddingLastFabricPanel)
                {
                    if (this.shadePopupParameters.IsWidthAltered)
                        this.UpdateLastPoint(this.GetAlteredSnappingLengthPoint(this.mouseSingleClickPoint, width));
                    this.CommitShape(parentDrawingCanvas);
                }
                else if (this.shadePopupParameters.IsPopupOpenedWithDoubleClick)
                {
                    if (this.shadePopupParameters.IsWidthAltered)
                        this.UpdateLastPoint(this.GetAlteredSnappingLengthPoint(drawingStrategy.GetLatestPointRotated(), width));
                    this.CommitShape(parentDrawingCanvas);
                }
                else if (this.shadePopupParameters.IsWidthAltered)
                {
                    this.mouseSingleClickPoint = this.GetAlteredSnappingLengthPoint(this.mouseSingleClickPoint, width);
                    if (drawingStrategy.GetShadeFabricPanelsWidths().Count <= 6)
                    {
                        // The original width recorded at the click is removed first. The new width
                        // is then counted if the session already had it or the project lacks it.
                        this.RemoveNewAddedSnappingLengths();
                        if (this.newSnappingLengthsWhileDrawingShades.Keys.Contains(width) ||
                            !Project.Fetch().ShadePanelPreferedWidth.Contains(width))
                            this.AddSnappingLengthLocally(width);
                        // The panel is undone and added again at the adjusted point. The live
                        // panel is then stretched back to the pointer.
                        drawingStrategy.RevertLastFabricPanel(false);
                        drawingStrategy.AddNewFabricPanel(this.mouseSingleClickPoint);
                        this.UpdateLastPoint(ServiceLocator.Instance.GetMouseOperationService().GetPosition(parentDrawingCanvas));
                    }
                }
            }
            // The parameters are reset, which ends commit mode, and the confirmed width is added
            // to the project preferences. This also happens when no shade is active.
            this.shadePopupParameters.Reset();
            AddSnappingLength(width);
        }

        private void AddLastPanel(DrawingCanvas canvas)
        {
            // Commits through the shape-added command in Redraw mode too, then resets or restores
            // the shape depending on the command result.
            canvas.RaiseShapeAddedCommand(this.activeDrawingShape, (IHandler)this);
            this.HandleAfterCanvasCommandExecution(canvas);
        }

        private void CommitShape(DrawingCanvas canvas)
        {
            // An invalid last panel is undone before committing, so the saved shade keeps only
            // valid panels.
            this.CommitActiveDrawing(canvas, !this.isLastFabricPanelValid);
        }

        private bool IsInCommitMode()
        {
            var res = false;
            // Commit mode lasts from a final-width or double-click popup opening until its
            // callback resets the parameters. Clicks, moves and mouse entry are ignored during it.
            if (this.shadePopupParameters.IsPopupOpenedForAddingLastFabricPanel || this.shadePopupParameters.IsPopupOpenedWithDoubleClick)
            {
                res = true;
            }
            return res;
        }

        private Point GetAlteredSnappingLengthPoint(Point currentPoint, double width)
        {
            // The difference between the typed width and the panel's current width is turned into
            // a point. The point is measured from the given point along the shade's direction, 360
            // degrees minus its rotation, and scaled by the floor plan factor.
            double floorPlanScaleFactor = this.activeDrawingShape.GetParentDrawingCanvas().FloorPlanScaleFactorProvider.FloorPlanScaleFactor;
            List<double> snappingLengths = (((CompositeShape)this.activeDrawingShape).DrawingStrategy as ShadeSwitchLegDrawingStrategy).GetShadeFabricPanelsWidths();
            // In commit mode the reference is the last panel. Otherwise it is the panel just
            // fixed, which is second to last. With a panel of 120.4 and a typed 150, the point
            // moves 29.6.
            double num = this.shadePopupParameters.IsPopupOpenedForAddingLastFabricPanel || this.shadePopupParameters.IsPopupOpenedWithDoubleClick ? snappingLengths[snappingLengths.Count - 1] : snappingLengths[snappingLengths.Count - 2];
            double rotationAngle = 360.0 - this.activeDrawingShape.GetShapeData().RotationAngle;
            // The result is also stored as the click point, so a later popup edit or Escape works
            // from the adjusted position.
            return this.mouseSingleClickPoint = FloorPlanUtilities.GetPointAtDistanceToReferencePoint(width - num, floorPlanScaleFactor, rotationAngle, currentPoint);
        }

        private void AddSnappingLengthLocally(double snappingLength)
        {
            // Counts repeated recordings of a width, so undoing one panel doesn't remove a width
            // another panel still uses.
            if (this.newSnappingLengthsWhileDrawingShades.ContainsKey(snappingLength))
            {
                this.newSnappingLengthsWhileDrawingShades[snappingLength]++;
            }
            else
            {
                this.newSnappingLengthsWhileDrawingShades.Add(snappingLength, 1);
            }
        }

        private bool DeleteSnappingLengthLocally(double snappingLength)
        {
            // Lowers the count. It returns true only when the count reaches zero and the key is
            // removed, and returns false for widths it does not hold.
            bool result = false;
            if (this.newSnappingLengthsWhileDrawingShades.ContainsKey(snappingLength))
            {
                this.newSnappingLengthsWhileDrawingShades[snappingLength]--;
                if (this.newSnappingLengthsWhileDrawingShades[snappingLength] == 0)
                {
                    this.newSnappingLengthsWhileDrawingShades.Remove(snappingLength);
                    result = true;
                }
            }
            return result;
        }

        private void RemoveNewAddedSnappingLengths()
        {
            if (this.activeDrawingShape != null)
            {
                List<double> snappingLengths = (((CompositeShape)this.activeDrawingShape).DrawingStrategy as ShadeSwitchLegDrawingStrategy).GetShadeFabricPanelsWidths();
                // At least two widths are needed to identify the panel fixed by the last click.
                if (snappingLengths.Count >= 2)
                {
                    // The last width is used in commit mode, and the second to last otherwise,
                    // matching the width recorded at the click. It is rounded the same way.
                    double key = this.IsInCommitMode() ? Math.Round(snappingLengths[snappingLengths.Count - 1]) : Math.Round(snappingLengths[snappingLengths.Count - 2]);
                    // The width leaves the project preferences only once no panel in the session
                    // still counts it.
                    if (this.DeleteSnappingLengthLocally(key))
                        DeleteSnappingLength(key);
                }
            }
        }
        /// <summary>
        /// Shared string reader used for the drawing, editing and snapping tooltips.
        /// </summary>
        private static readonly IBelridorI18NReaderInstance languageManager = BelridorI18NReader.GetReader().GetInstance();

        #endregion Methods (Public)

        /// <summary>
        /// Modes of the handler. IsDrawingMode groups Drawing and Redraw as active drawing.
        /// </summary>
        protected enum ShadeDrawingMode
        {
            /// <summary>
            /// No shade is being drawn or edited; only the icon follows the pointer.
            /// </summary>
            None = 0,
            /// <summary>
            /// A new shade is being built, and it is discarded on release.
            /// </summary>
            Drawing = 1,
            /// <summary>
            /// A committed shade is being edited, and it is restored through Undo on release.
            /// </summary>
            Redraw = 2,
        }
    }
}
