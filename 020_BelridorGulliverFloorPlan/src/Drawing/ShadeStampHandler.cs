/*
 * Places shades by stamping: a semi-transparent ghost copy of the selected shade follows the mouse
 * and snaps, and a soft single click creates the real shade at the ghost's last position.
 * HandleCanvasStateChange rebuilds the ghost at the given opacity and renders it if the mouse is
 * over the canvas; HandleMouseMove then shows, moves or hides it and records the snapped point in
 * lastKnownPositionOfStamp. The click path reuses ShapeHandlerBase: StartDrawing creates the shape
 * through AddDrawingObject, the shape is moved to the recorded point and kept inside the canvas,
 * and FinalizeDrawingShape commits it without opening a popup.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.FloorPlan.Drawing.Strategies;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System.Runtime.CompilerServices;

namespace Belridor.Gulliver.FloorPlan.Drawing
{
    internal class ShadeStampHandler : ShadeHandlerBase
    {
        /// <summary>
        /// Set to Cursors.None while the ghost is shown, so the preview stands in for the pointer;
        /// DeleteGhostImage sets it back to null.
        /// </summary>
        public override Cursor Cursor
        {
            get
            {
                return this.cursor;
            }
        }

        /// <summary>
        /// Empty override: unlike the base, a floor change does not call Exit on the old canvas.
        /// </summary>
        public override void OnFloorChanged(DrawingCanvas oldCanvas, DrawingCanvas newCanvas)
        {            
        }

        protected override void SelectedShadeFixture_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a fabric or name change alters the preview; the ghost is the CompositeShape
            // built by CreateGhostImage, so its child shapes are rebuilt and redrawn.
            if (e.PropertyName == nameof(ShadeFixture.Fabric) ||
                e.PropertyName == nameof(ShadeFixture.Name))
            {
                if (null != this.ghostImage)
                {
                    (this.ghostImage as CompositeShape).IsChildShapeRecreationRequired = true;
                    this.ghostImage.RefreshDrawing();
                }
            }
        }

        /// <summary>
        /// Plain and double clicks do nothing; only the soft single click stamps a shade.
        /// </summary>
        public override void HandleMouseSingleClick(DrawingCanvas canvas, MouseButtonEventArgs eventArgs)
        {
        }

        public override void HandleMouseDoubleClick(DrawingCanvas canvas, MouseButtonEventArgs eventArgs)
        {
        }

        public override void HandleMouseSoftSingleClick(DrawingCanvas canvas, MouseButtonEventArgs eventArgs)
        {
            canvas.ClearSelection();

            // Calls ShapeHandlerBase.HandleMouseClick directly, bypassing this class's empty
            // override, so StartDrawing creates the real shape and adds it to the canvas.
            base.HandleMouseClick(canvas, eventArgs);

            // The new shape is moved so its snapping-bounds corner sits at the ghost's last
            // snapped point, then pushed back inside the canvas if it overhangs.
            this.UpdateNewShapePosition(lastKnownPositionOfStamp);
            this.MoveShapeWithInCanvas(canvas);
            FinalizeDrawingShape(canvas);
        }



        public override void HandleCanvasStateChange(double scaleLevel, double opacity, DrawingCanvas canvas = null)
        {
            // The flag is cleared first because CreateGhostImage removes the old ghost itself; it
            // becomes true again only if RenderGhostImage finds the mouse over the canvas.
            this.isGhostImageRenederedOnCanvas = false;
            this.CreateGhostImage(canvas, opacity);

            if (this.isGhostImageRenederedOnCanvas)
            {
                this.cursor = Cursors.None;
                // Snaps from the current mouse position; UpdateNewShapePosition then moves the
                // active shape if one exists, otherwise the ghost.
                Point snappedPoint = canvas.SnapObjectOnMove(this.ghostImage, Singleton<ServiceLocator>.Instance.GetMouseOperationService().GetPosition(canvas), new Point(), null);
                this.lastKnownPositionOfStamp = snappedPoint;
                this.UpdateNewShapePosition(lastKnownPositionOfStamp);
            }
        }

        public override void HandleMouseClick(DrawingCanvas canvas, MouseButtonEventArgs eventArgs)
        {        
        }

        protected override bool CanRaiseOpenPopUpCommand()
        {
            return false;
        }

        public override void HandleMouseMove(DrawingCanvas canvas, MouseEventArgs e)
        {
            // While a drag with capture is under way the event is only marked handled; unlike the
            // base handler, the active shape is not moved.
            if (e.LeftButton == MouseButtonState.Pressed
                && canvas.IsMouseCaptured
                && this.activeDrawingShape != null)
            {
                e.Handled = true;
            }
            else if (e.LeftButton == MouseButtonState.Released)
            {
                this.cursor = Cursors.None;
                Point point = e.GetPosition(canvas);
                if (this.ghostImage != null
                    && canvas.IsPointWithinCanvas(point))
                {
                    // Three cases: the ghost has left the canvas and is removed along with
                    // snapping; it is not shown yet and is rendered at the mouse; or it is moved
                    // to the snapped point.
                    if (isGhostImageRenederedOnCanvas && !IsGhostImageWithinCanvas(canvas))
                    {
                        DeleteGhostImage(canvas);

                        canvas.ClearSnapping();
                    }                    
                    else if (!isGhostImageRenederedOnCanvas)
                    {                        
                        RenderGhostImage(canvas);
                    }
                    else
                    {
                        Point snappedPoint = canvas.SnapObjectOnMove(this.ghostImage, point, new Point(), null);
                        // Moves the ghost from the stored point to the newly snapped one, then
                        // stores the new point for the next move and for the stamp.
                        HandlerCommonFuncitons.MoveSelectedShapes(new IDrawableShape[] { ghostImage }, snappedPoint, lastKnownPositionOfStamp);
                        lastKnownPositionOfStamp = snappedPoint;
                        DrawingUtilityFactory.GetDrawingUtility.SetRotationTranformOnShape(ghostImage);
                    }
                    this.ghostImage.RefreshDrawing();
                }
            }
        }

        protected override IDrawableShape AddDrawingObject(Point referencePoint)
        {
            // ShapeData is reset to a fresh single-point composite so each stamp gets its own
            // data; referencePoint is not used because UpdateNewShapePosition sets the position
            // afterwards.
            this.SelectedShadeParameter.ShapeData = new CompositeShapeData(new SinglePointData());

            this.activeDrawingShape = DrawingShapeCreator.CreateShapeForGraphicalShade(this.SelectedShadeParameter, false, DrawingType.DrawingOnCanvas);
            return this.activeDrawingShape;
        }

        protected virtual void CreateGhostImage(DrawingCanvas canvas, double opacity)
        {
            // The previous ghost is removed and disposed before a new one is built, so only one
            // preview sits on the canvas.
            if (this.ghostImage != null)
            {
                this.ghostImage.RemoveFromCanvas();
                this.ghostImage.Dispose();
            }

            this.ghostImage = null;

            CompositeShape compositeShape = new CompositeShape(new Rectangle()
            { BorderColor = Colors.Transparent }, new CompositeShapeData(new SinglePointData()), UIElementShapeType.Unknown)
            {
                SupportedFeatureType = SupportedFeatureType.Move,
                Opacity = opacity
            };
            // The stamping strategy draws the selected shade in ghost mode, at the opacity passed
            // to HandleCanvasStateChange.
            compositeShape.SetDrawingStrategy(new ShadeSwitchLegStampingStrategy(this.SelectedShadeParameter, DrawingType.DrawingForGhostImage), true);

            compositeShape.RefreshDrawing();

            this.ghostImage = compositeShape;
            this.RenderGhostImage(canvas);
        }
        
        private void RenderGhostImage(DrawingCanvas canvas)
        {
            Point point = Singleton<ServiceLocator>.Instance.GetMouseOperationService().GetPosition(canvas);
            if (null != canvas
                    && canvas.IsLoaded
                    && canvas.IsPointWithinCanvas(point)
                        && canvas.IsPointWithinCanvas(point))
            {
                (this.ghostImage as CompositeShape).IsChildShapeRecreationRequired = true;

                DrawingUtilityFactory.GetDrawingUtility.SetPropertiesForGhostImage(this.ghostImage);

                this.ghostImage.RefreshDrawing();

                canvas.AddShape(this.ghostImage);

                // Moves the ghost using the mouse point and the first child shape's first tracker
                // point as the reference, so the preview starts under the pointer.
                HandlerCommonFuncitons.MoveSelectedShapes(new IDrawableShape[] { ghostImage }, point, (this.ghostImage as CompositeShape).ChildShapes.FirstOrDefault().TrackerRectangles[0].GetTrackerPoint());

                this.lastKnownPositionOfStamp = point;

                canvas.SetCursor(this.Cursor);

                // Set last, so the flag is true only when every step above has run.
                isGhostImageRenederedOnCanvas = true;
            }
        }

        private bool IsGhostImageWithinCanvas(DrawingCanvas canvas)
        {
            // Only the first child shape is tested against the canvas.
            return DrawingUtilityFactory.GetDrawingUtility.IsWithInCanvas(canvas, (this.ghostImage as CompositeShape).ChildShapes.FirstOrDefault());
        }       

        private void UpdateNewShapePosition(Point referencePoint)
        {
            // Prefers the shape being stamped; the ghost is moved only when no stamp is in
            // progress.
            IDrawableShape drawingShape = this.activeDrawingShape != null ? this.activeDrawingShape : this.ghostImage;
            if (null != drawingShape)
            {              
                RectangleData shapeBounds = drawingShape.GetBounds(ShapeBoundsTypes.Snapping);
                // Moves by the gap between the point and the snapping bounds' top-left: with
                // bounds Left 40, Top 10 and point (100, 50) the shape moves by (60, 40).
                drawingShape.Move(referencePoint.X - shapeBounds.Left, referencePoint.Y - shapeBounds.Top);
            }
        }
    }
}
