/*
 * Places smart light fixtures by keeping a translucent ghost shape under the mouse, snapping it
 * through the canvas, and on a single click building the real fixture shape at the ghost's last
 * snapped position. HandleCanvasStateChange rebuilds the ghost, RenderGhostImage adds it to the
 * canvas, HandleMouseMove moves it, and DeleteGhostImage takes it off again when the pointer or
 * ghost leaves the canvas. The fields lastKnownPositionOfStamp and isGhostImageRenederedOnCanvas
 * carry state between these calls. SetSelectedSmartLightTemplate should run before a ghost or
 * fixture is built, since both draw selectedSmartLightName. Ending a run and cleanup are passed on
 * to the shared SameCircuitLoadsStampingHandler singleton on Enter, double click, exit, cleanup
 * and floor change.
 */
#region Using Directives

using System.Linq;
using System.Windows;
using System.Windows.Input;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.FloorPlan.Drawing.Strategies;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Project = Belridor.Gulliver.DomainObjects.Project;

#endregion Using Directives

namespace Belridor.Gulliver.FloorPlan.Drawing
{
    internal class SmartLightStampHandler : RectangleHandler
    {
        #region Private Members
        /// <summary>
        /// Static, so one value is shared by every instance. It starts null, is set to Cursors.None
        /// by mouse moves and canvas state changes, and is passed by ref to the same-circuit
        /// handler, which may replace it.
        /// </summary>
        private static Cursor cursor = null;

        /// <summary>
        /// Image of switch leg to be displayed on cursor while moving in canvas.
        /// </summary>
        private CompositeShape ghostImage;

        /// <summary>
        /// This variable gets true when switch leg image has been rendered on the mouse.
        /// </summary>
        private bool isGhostImageRenederedOnCanvas;

        /// <summary>
        /// This variable gets the last known position of load.
        /// </summary>
        private Point lastKnownPositionOfStamp;

        /// <summary>
        /// Selected Template Name
        /// </summary>
        private string selectedSmartLightName;

        #endregion Private Members

        #region Public Properties

        /// <summary>
        /// Gets the cursor to be shown on canvas while stamping Smart Light fixture.
        /// </summary>
        public override System.Windows.Input.Cursor Cursor
        {
            get
            {
                // Returns the shared static field, so RenderGhostImage applies whatever value the
                // last mouse move or state change left there.
                return cursor;
            }
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Sets the selected smart light template.
        /// </summary>
        /// <param name="value"></param>
        public void SetSelectedSmartLightTemplate(LoadType value)
        {
            // Stores only the shortened text. Ghost and placed shapes read it when they are built,
            // so an existing ghost keeps its old label until the next CreateGhostImage.
            selectedSmartLightName = value.GetSmartLightShortenedText();
        }

        /// <summary>
        /// Handles the exit for stamping Smart Light component.
        /// </summary>
        /// <param name="canvas">Canvas associated with stamping tool.</param>
        public override void Exit(DrawingCanvas canvas)
        {
            // Only exit disposes and nulls the ghost. CleanUp and mouse leave just take it off the
            // canvas, so it can be rendered again.
            if (ghostImage != null)
            {
                DeleteGhostImage(canvas);
                ghostImage.Dispose();
                ghostImage = null;
            }
            if (canvas != null)
            {
                canvas.ClearSnapping();
            }
            Singleton<SameCircuitLoadsStampingHandler>.Instance.ClearFixtureUtility();
            base.Exit(canvas);
        }

        /// <summary>
        /// Adds Smart Light shape on graphical plan.
        /// </summary>
        /// <param name="referencePoint">Reference point for smart light.</param>
        /// <returns>Drawing shape which shows fixture on canvas GUI.</returns>
        protected override IDrawableShape AddDrawingObject(Point referencePoint)
        {
            // A new shape is built on every call from an empty SinglePointData, drawn as
            // DrawingOnCanvas, while the ghost uses DrawingForGhostImage.
            this.activeDrawingShape = DrawingShapeCreator.CreateShapeForGraphicalSwitchLeg(new DomainObjects.SinglePointData(false), selectedSmartLightName, null, SwitchlegDrawingType.Smart, null, DrawingType.DrawingOnCanvas, false);
            (this.activeDrawingShape as CompositeShape).ShapeIncludesInBound = ShapeIncludesInBound.Parent;

            this.activeDrawingShape.LayerType = LayerType.Fixtures;
            return this.activeDrawingShape;
        }

        /// <summary>
        /// This method handles the Scale of the canvas and based on that the respective functionality will be invoked.
        /// </summary>
        /// <param name="scaleLevel">scale level of canvas</param>
        /// <param name="opacity">canvas opacity</param>
        /// <param name="canvas">current active canvas</param>
        public override void HandleCanvasStateChange(double scaleLevel, double opacity, DrawingCanvas canvas)
        {
            // Reset first, so after CreateGhostImage the flag tells whether RenderGhostImage
            // managed to add the ghost. If the mouse is outside the canvas or the canvas is not
            // loaded, nothing is snapped or moved.
            isGhostImageRenederedOnCanvas = false;
            this.CreateGhostImage(canvas, opacity);
            if (isGhostImageRenederedOnCanvas)
            {
                cursor = Cursors.None;
                // The current mouse position is snapped and stored, so the next mouse move
                // measures its offset from this point.
                Point snappedPosition = canvas.SnapObjectOnMove(this.ghostImage, Singleton<UIFramework.WpfCore.Utils.ServiceLocator>.Instance.GetMouseOperationService().GetPosition(canvas));
                lastKnownPositionOfStamp = snappedPosition;
                this.UpdateNewShapePosition(lastKnownPositionOfStamp);
            }
        }

        public override void CleanUp(DrawingCanvas canvas, bool disposing)
        {
            if (canvas != null)
            {
                DeleteGhostImage(canvas);
                canvas.ClearSnapping();
            }
            Singleton<SameCircuitLoadsStampingHandler>.Instance.ClearFixtureUtility();
        }

        /// <summary>
        /// Handles the mouse move event so that a load's image moves along with mouse.
        /// </summary>
        /// <param name="canvas">Canvas from which mouse move has been generated.</param>
        /// <param name="e">Mouse event args.</param>
        public override void HandleMouseMove(DrawingCanvas canvas, MouseEventArgs e)
        {
            // While a press is captured and a fixture shape is active, moves are swallowed so the
            // ghost does not follow the drag.
            if (e.LeftButton == MouseButtonState.Pressed && canvas.IsMouseCaptured && activeDrawingShape != null)
            {
                e.Handled = true;
                return; // do not process mouse move for mouse down events.
            }
            // Only moves with the left button released drive the ghost. A pressed move without
            // capture is neither handled nor marked handled.
            if (e.LeftButton == MouseButtonState.Released)
            {
                cursor = Cursors.None;
                Point point = e.GetPosition(canvas);
                if (ghostImage != null && canvas.IsPointWithinCanvas(point))
                {
                    // Three cases: the ghost is shown but has left the canvas, so remove it; it is
                    // not shown, so render it; otherwise snap it and move it along.
                    if (isGhostImageRenederedOnCanvas && !IsGhostImageWithinCanvas(canvas))
                    {
                        DeleteGhostImage(canvas);
                        canvas.ClearSnapping();
                    }
                    else if (!isGhostImageRenederedOnCanvas)
                    {
                        this.RenderGhostImage(canvas);
                    }
                    else
                    {
                        point = canvas.SnapObjectOnMove(this.ghostImage, point);

                        // The ghost moves from the last stored point to the snapped one. For
                        // example, from (100,50) to a snapped (110,50) it shifts 10 units right.
                        HandlerCommonFuncitons.MoveSelectedShapes(new CompositeShape[] { this.ghostImage }, point, lastKnownPositionOfStamp);
                        // Must follow the move, or the next move would measure its offset from a
                        // stale point.
                        lastKnownPositionOfStamp = point;
                        DrawingUtilityFactory.GetDrawingUtility.SetRotationTranformOnShape(this.ghostImage);
                    }
                    ghostImage.RefreshDrawing();
                    // The flag and cursor go by ref so the same-circuit handler can change them.
                    // The point is snapped only in the moving branch; otherwise it is the raw
                    // mouse position.
                    Singleton<SameCircuitLoadsStampingHandler>.Instance.HandleMouseMove(canvas, point, ghostImage, ref isGhostImageRenederedOnCanvas, ref cursor);
                }
                // Runs even when the pointer is outside the canvas, applying the shared cursor
                // value.
                canvas.SetCursor(cursor);
            }
        }

        public override void HandleMouseLeave(DrawingCanvas canvas, MouseEventArgs e)
        {
            // The ghost is kept for reuse; the next move inside the canvas renders it again
            // because the flag is now false.
            DeleteGhostImage(canvas);
            canvas.ClearSnapping();
            base.HandleMouseLeave(canvas, e);
        }

        public override void HandleMouseEnter(DrawingCanvas canvas, MouseEventArgs e)
        {
            Singleton<SameCircuitLoadsStampingHandler>.Cleanup();
            base.HandleMouseEnter(canvas, e);
        }

        /// <summary>
        /// Handles key down event of key board.
        /// </summary>
        /// <param name="canvas">Canvas from which mouse move has been generated.</param>
        /// <param name="e">Keyboard event args.</param>
        public override void HandleKeyDown(DrawingCanvas canvas, KeyEventArgs e)
        {
            // Only Return is handled; other keys reach neither the base handler nor the
            // same-circuit handler.
            if (e.Key == Key.Return)
            {
                // On a restricted canvas, the run ends and the key is marked handled only when
                // DeleteRubberBand(true) returns true; otherwise nothing happens.
                if (canvas.IsRestricted)
                {
                    if (Singleton<SameCircuitLoadsStampingHandler>.Instance.DeleteRubberBand(true))
                    {
                        HandleEscapeKeyDown(e);
                        return;
                    }
                }
                else
                {
                    // On an unrestricted canvas, the base handler sees Return only when
                    // DeleteRubberBand(true) returns false, and the run is always ended.
                    if (!Singleton<SameCircuitLoadsStampingHandler>.Instance.DeleteRubberBand(true))
                    {
                        base.HandleKeyDown(canvas, e);
                    }
                    HandleEscapeKeyDown(e);
                }
            }
        }

        /// <summary>
        /// Handle escape key
        /// </summary>
        /// <param name="e"></param>
        private void HandleEscapeKeyDown(KeyEventArgs e)
        {
            // Called for Return. It ends the fixture run and forces the ghost's child shapes to be
            // rebuilt, so the preview redraws.
            Singleton<SameCircuitLoadsStampingHandler>.Instance.ClearFixtureUtility();
            if (this.ghostImage != null)
            {
                ghostImage.IsChildShapeRecreationRequired = true;
                ghostImage.RefreshDrawing();
            }
            e.Handled = true;
        }

        /// <summary>
        /// Handles mouse click event to add Smart Light component to canvas.
        /// </summary>
        /// <param name="canvas">Canvas from which mouse move has been generated.</param>
        /// <param name="e">Mouse event args.</param>
        public override void HandleMouseClick(DrawingCanvas canvas, MouseButtonEventArgs e)
        {
            // In WPF a double click first raises a press with ClickCount 1, so a fixture is placed
            // before the ClickCount 2 press ends the run. Counts above 2 do neither but still
            // refresh the ghost.
            if (e.ClickCount == 1)
            {
                HandleMouseSingleClick(canvas, e);
            }
            else if (e.ClickCount == 2)
            {
                HandleMouseDoubleClick();
            }
            if (ghostImage != null)
            {
                ghostImage.IsChildShapeRecreationRequired = true;
                ghostImage.RefreshDrawing();
            }
        }

        /// <summary>
        /// Changes the Smart Light shapes position to new one.
        /// </summary>
        /// <param name="referencePoint">New reference point for new shape.</param>
        private void UpdateNewShapePosition(Point referencePoint)
        {
            // Prefers the fixture being placed and falls back to the ghost. The move puts the
            // snapping bounds' top-left on the reference point. For example, with bounds at
            // (40,30) and a reference of (100,80), the shape moves by (60,50).
            IDrawableShape shape = this.activeDrawingShape ?? this.ghostImage;
            if (shape != null)
            {
                RectangleData bounds = shape.GetBounds(ShapeBoundsTypes.Snapping);
                shape.Move(referencePoint.X - bounds.Left, referencePoint.Y - bounds.Top, true);
            }
        }

        /// <summary>
        /// This method handles the floor changed event
        /// </summary>
        /// <param name="oldCanvas">old canvas object</param>
        /// <param name="newCanvas">new canvas object</param>
        public override void OnFloorChanged(DrawingCanvas oldCanvas, DrawingCanvas newCanvas)
        {
            // Only forwarded; the ghost is left as it is here.
            Singleton<SameCircuitLoadsStampingHandler>.Instance.OnFloorChanged(oldCanvas, newCanvas);
        }

        /// <summary>
        /// Handles Mouse double click.
        /// </summary>
        private void HandleMouseDoubleClick()
        {
            Singleton<SameCircuitLoadsStampingHandler>.Instance.ClearFixtureUtility();
        }

        /// <summary>
        /// Handles mouse single click.
        /// </summary>
        /// <param name="canvas">DrawingCanvas from which handler has been called.</param>
        /// <param name="e">Mouse event args.</param>
        private void HandleMouseSingleClick(DrawingCanvas canvas, MouseButtonEventArgs e)
        {
            Point referencePoint = e.GetPosition(canvas);
            this.StartDrawing(canvas, referencePoint);
            // When the ghost is shown, the fixture takes the last snapped ghost position instead
            // of the raw click point, so it lands where the preview was.
            Point point = this.isGhostImageRenederedOnCanvas ? new Point(lastKnownPositionOfStamp.X, lastKnownPositionOfStamp.Y) : new Point(referencePoint.X, referencePoint.Y);
            UpdateNewShapePosition(point);
            MoveShapeWithInCanvas(canvas);

            // Set to false just before FinalizeDrawingShape runs.
            Singleton<SameCircuitLoadsStampingHandler>.Instance.IsLastOperationSuccessful = false;
            FinalizeDrawingShape(canvas);
        }

        /// <summary>
        /// Creates Smart Light image to be shown on mouse.
        /// </summary>
        /// <param name="canvas">Canvas from which mouse move has been generated.</param>
        private void CreateGhostImage(DrawingCanvas canvas, double opacity)
        {
            // The old ghost is removed from the canvas and disposed before the rebuild, so no
            // stale preview stays drawn.
            if (ghostImage != null)
            {
                ghostImage.RemoveFromCanvas();
                ghostImage.Dispose();
            }
            ghostImage = null;
            // The container is a rectangle with a transparent border that supports only moving.
            CompositeShape temp = new CompositeShape(new Shapes.Rectangle
            {
                BorderColor = System.Windows.Media.Colors.Transparent
            }, new SinglePointData(),UIElementShapeType.Unknown)
            { SupportedFeatureType = SupportedFeatureType.Move };
            CompositeShape shape = temp;
            // Uses the opacity passed in from HandleCanvasStateChange, which gives the faded look.
            shape.Opacity = opacity;
            Project project = Project.Fetch();

            var canvasImage = SwitchlegDrawingTypeHelper.GetOblaniaSystemTypeIconImage();
            canvasImage.ImageType = CanvasImageType.ProductFamilyImage;
            // The strategy draws the selected name with the icon image mapped to the current
            // project, as a ghost drawing type.
            SwitchLegDrawingStrategy smartLightDrawingStrategy = new SwitchLegDrawingStrategy(SwitchlegDrawingType.Smart, this.selectedSmartLightName,
                new System.Collections.Generic.Dictionary<ProjectDomainObjectBase, CanvasImage>() { { project, canvasImage } }, DrawingType.DrawingForGhostImage);
            shape.SetDrawingStrategy(smartLightDrawingStrategy, true);
            shape.RefreshDrawing();
            ghostImage = shape;

            // Rendering may not happen if the mouse is outside the canvas; the flag then stays
            // false until a later move.
            this.RenderGhostImage(canvas);
        }

        /// <summary>
        /// Deletes the ghost image from mouse.
        /// </summary>
        /// <param name="canvas">Canvas from which mouse move has been generated.</param>
        private void DeleteGhostImage(DrawingCanvas canvas)
        {
            // The cursor is cleared to null and the flag set false, so the next move inside the
            // canvas renders the ghost again.
            if (ghostImage != null)
            {
                ghostImage.RemoveFromCanvas();
            }
            if (canvas != null)
            {
                canvas.SetCursor(null);
            }
            isGhostImageRenederedOnCanvas = false;
        }

        /// <summary>
        /// Renders the Smart Light image on mouse.
        /// </summary>
        /// <param name="canvas">Canvas from which mouse move has been generated.</param>
        private void RenderGhostImage(DrawingCanvas canvas)
        {
            // The position comes from the mouse service, not an event, so this also works when
            // called from HandleCanvasStateChange.
            Point position = Singleton<UIFramework.WpfCore.Utils.ServiceLocator>.Instance.GetMouseOperationService().GetPosition(canvas);
            if (canvas != null && canvas.IsPointWithinCanvas(position) && canvas.IsLoaded)
            {
                DrawingUtilityFactory.GetDrawingUtility.SetPropertiesForGhostImage(ghostImage);
                ghostImage.IsChildShapeRecreationRequired = true;
                ghostImage.RefreshDrawing();
                canvas.AddShape(ghostImage, null);

                // Moves the ghost from its snapping top-left to the raw mouse point; snapping is
                // applied on the next move.
                HandlerCommonFuncitons.MoveSelectedShapes(new CompositeShape[] { this.ghostImage }, position, ghostImage.GetBounds(ShapeBoundsTypes.Snapping).GetLeftTopPoint().Value);
                lastKnownPositionOfStamp = position;
                canvas.SetCursor(Cursor);
                isGhostImageRenederedOnCanvas = true;
            }
        }

        /// <summary>
        /// Returns whether gosht image is within canvas bounds or not.
        /// </summary>
        /// <param name="canvas">Active canvas</param>
        /// <returns>True if shape is within canvas bounds, false otherwise.</returns>
        private bool IsGhostImageWithinCanvas(DrawingCanvas canvas)
        {
            // Only the ghost's first child shape is tested against the canvas bounds.
            return DrawingUtilityFactory.GetDrawingUtility.IsWithInCanvas(canvas, ghostImage.ChildShapes.FirstOrDefault());
        }
        #endregion Private Methods
    }
}
