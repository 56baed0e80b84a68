/*
 * Base for floor plan drawing tools: it supplies default handling of canvas mouse, keyboard and
 * lifecycle events, most of which do nothing, plus the common create-and-commit flow for new
 * shapes. A click calls StartDrawing, which asks the derived AddDrawingObject for a shape, adds it
 * to the canvas and captures the mouse when the handler's Type requires it. Mouse moves then
 * update that shape, and FinalizeDrawingShape commits it, announces it to the canvas and may open
 * its popup. activeDrawingShape holds the shape from creation until finalizing and is shared with
 * derived handlers, while Type governs mouse capture and tooltips throughout.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.FloorPlan.Drawing
{
    internal abstract class ShapeHandlerBase : IShapeHandler, IHandler
    {
        /// <summary>
        /// Shape being drawn; set by AddDrawingObject in derived classes and cleared by
        /// FinalizeDrawingShape.
        /// </summary>
        protected IDrawableShape activeDrawingShape;

        public abstract Cursor Cursor { get; }

        /// <summary>
        /// Returning null makes StartDrawing do nothing, so a handler that does not override this
        /// never adds a shape.
        /// </summary>
        protected virtual IDrawableShape AddDrawingObject(Point referencePoint)
        {
            // Needs to be implementd in all derived classes.
            return null;
        }

        protected void StartDrawing(DrawingCanvas canvas, Point referencePoint)
        {
            IDrawableShape drawShape = AddDrawingObject(referencePoint);
            if (null != drawShape)
            {
                this.AddShapeInCanvas(drawShape, canvas);
                drawShape.RefreshDrawing();

                // Capture keeps mouse moves coming to this canvas while the shape is drawn;
                // FinalizeDrawingShape releases it under the same condition.
                if (this.Type.IsCanvasMouseCaptureRequired())
                {
                    canvas.CaptureMouse();
                }
            }
        }

        protected void CreateToolTip(DrawingCanvas canvas)
        {
            if (this.Type.IsTooltipRequired())
            {
                Singleton<ShapeToolTipGenerator>.Instance.CreateTooltip(canvas, string.Empty);
            }
        }

        public virtual void HandleMouseClick(DrawingCanvas canvas, MouseButtonEventArgs e)
        {
            Point referencePoint = e.GetPosition(canvas);
            this.StartDrawing(canvas, referencePoint);
        }

        protected virtual void AddShapeInCanvas(IDrawableShape shape, DrawingCanvas canvas)
        {
            canvas.AddShape(shape);
        }

        /// <summary>
        /// Returns false by default, so the wheel is not treated as handled here.
        /// </summary>
        public virtual bool HandleMouseWheel()
        {
            return false;
        }

        public virtual void HandleMouseMove(DrawingCanvas canvas, MouseEventArgs e)
        {
            // Only a left-button drag with the mouse captured moves the active shape, which
            // follows the pointer position.
            if (e.LeftButton == MouseButtonState.Pressed
                && canvas.IsMouseCaptured
                && this.activeDrawingShape != null)
            {
                Point point = e.GetPosition(canvas);
                this.activeDrawingShape.UpdatePosition(point);
            }
        }

        public virtual void HandleMouseUp(DrawingCanvas canvas, MouseButtonEventArgs e)
        {
            // A middle-button release during capture is marked handled; other releases are left
            // alone.
            if (e.ChangedButton == MouseButton.Middle
                && canvas.IsMouseCaptured)
            {
                e.Handled = true;
            }
        }

        protected virtual void FinalizeDrawingShape(DrawingCanvas canvas)
        {
            if (null != this.activeDrawingShape)
            {
                // The shape is committed first, even when the add command below is skipped.
                this.activeDrawingShape.Commit();

                // The add command is raised when capture is still held, when the type needs no
                // capture, or in test mode; a capturing tool that lost capture commits the shape
                // but raises no add command.
                if ((this.Type.IsCanvasMouseCaptureRequired()
                        ? canvas.IsMouseCaptured : true)
                    || UtilityFunctions.IsInTestMode)
                {
                    canvas.RaiseShapeAddedCommand(activeDrawingShape, this);
                    // Shapes that are displayable without commit get their own Commit here, after
                    // the canvas has been told of the shape.
                    CommitActiveDrawingShape();
                    if (CanRaiseOpenPopUpCommand())
                    {
                        // Runs before activeDrawingShape is cleared, so the popup receives the new
                        // shape's graphical item.
                        RaiseOpenPopupCommand(canvas);
                    }
                }

                if (this.Type.IsCanvasMouseCaptureRequired())
                {
                    canvas.ReleaseMouseCapture();
                }

                // Cleared in every case so the next click starts a new shape.
                this.activeDrawingShape = null;
            }
        }

        protected virtual bool CanRaiseOpenPopUpCommand()
        {
            return true;
        }        

        protected virtual void RaiseOpenPopupCommand(DrawingCanvas canvas)
        {
            IList<GraphicalObjectBase> addedGraphicalObject = new List<GraphicalObjectBase>();
            // With no active shape an empty list is passed to the canvas.
            if (null != this.activeDrawingShape)
            {
                addedGraphicalObject.Add(this.activeDrawingShape.ParentGraphicalItem);
            }

            canvas.RaiseOpenPopupCommand(addedGraphicalObject);
        }

        public string Text { get; internal set; }

        public virtual void ExitAllCallOutPopup()
        {

        }
        public virtual List<IDrawableShape> GetSelectedShapes(MouseButtonEventArgs args, DrawingCanvas canvas)
        {
            return new List<IDrawableShape>();
        }

        public virtual void HandleKeyDown(DrawingCanvas canvas, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                // Enter ends the current tool through the canvas and consumes the key.
                canvas.ResetHandler();
                e.Handled = true;
            }
        }

        public virtual void HandleKeyUp(DrawingCanvas canvas, KeyEventArgs e)
        {
            // Do nothing
        }

        public virtual void HandleLostMouseCapture(DrawingCanvas canvas)
        {
            // Do nothing
        }

        public virtual void HandleCanvasStateChange(double scaleLevel, double opacity, DrawingCanvas canvas = null)
        {
            // Only the tooltip reacts to scale and opacity changes by default.
            Singleton<ShapeToolTipGenerator>.Instance.HandleCanvasStateChange(scaleLevel, opacity, canvas);
        }

        public virtual void StartEditing(IDrawableShape shape)
        {
            // Do Nothing
        }

        public virtual void RedrawShape(IDrawableShape shape)
        {
            // Do nothing
        }

        public virtual void InitializeReconnectModeOn(ConnectionShape connectionShape, DrawingCanvas canvas)
        {
            // Do nothing
        }

        public virtual void InitializeAppendFixtureModeOn(IDrawableShape drawableShape, DrawingCanvas canvas, double opacity)
        {
            // Do nothing
        }

        protected void MoveShapeWithInCanvas(DrawingCanvas canvas)
        {
            if (null != this.activeDrawingShape)
            {
                RectangleData bounds = this.activeDrawingShape.GetBounds();

                // Pushes the shape back inside the canvas on each axis, checking right or bottom
                // overhang first: with canvas width 800 and bounds Right 830 translateX is -30;
                // with bounds Left -15 it is +15.
                double translateX = (canvas.ActualWidth < bounds.Right) ? (canvas.ActualWidth - bounds.Right) : bounds.Left < 0 ? -bounds.Left : 0;
                double translateY = (canvas.ActualHeight < bounds.Bottom) ? canvas.ActualHeight - bounds.Bottom : bounds.Top < 0 ? -bounds.Top : 0;

                // No move is made when the shape already fits.
                if (translateX != 0 || translateY != 0)
                {
                    this.activeDrawingShape.Move(translateX, translateY);
                }
            }
        }

        protected void CommitActiveDrawingShape()
        {
            // Only shapes implementing IDisplayableWithoutCommit are affected; others are left as
            // they are.
            IDisplayableWithoutCommit displayable = this.activeDrawingShape as IDisplayableWithoutCommit;
            if (null != displayable)
            {
                displayable.Commit();
            }
        }

        protected void UncommitActiveDrawingShape()
        {
            IDisplayableWithoutCommit displayable = this.activeDrawingShape as IDisplayableWithoutCommit;
            if (null != displayable)
            {
                displayable.Uncommit();
            }
        }

        public virtual void HandleMouseEnter(DrawingCanvas canvas, MouseEventArgs e)
        {
            if (null != canvas && Type.IsTooltipRequired())
            {
                Singleton<ShapeToolTipGenerator>.Instance.CreateTooltip(canvas, string.Empty);
            }
        }

        public virtual void HandleMouseLeave(DrawingCanvas canvas, MouseEventArgs e)
        {
            Singleton<ShapeToolTipGenerator>.Instance.DeleteTooltipText();
        }

        public virtual void HandleKeyboardFocusWithinChanged(DrawingCanvas canvas, DependencyPropertyChangedEventArgs e)
        {
            // Do nothing
        }

        public virtual void Enter(DrawingCanvas canvas, bool isSelectionClearRequired)
        {
            if (null != canvas)
            {
                // The conductor layer is sent to the back before the cursor, selection and tooltip
                // are set up.
                canvas.SendLayerToBack(DomainObjects.FloorPlan.LayerType.Conductor);
                canvas.SetCursor(this.Cursor);
                if (isSelectionClearRequired)
                {
                    canvas.ClearSelection();
                }
                CreateToolTip(canvas);
            }

            // Clear SnappingSource                            
            Singleton<SnappingUtility>.Instance.SnappingSource = null;
        }

        public virtual void Exit(DrawingCanvas canvas)
        {
            // Delete tooltip if any.            
            Singleton<ShapeToolTipGenerator>.Instance.DeleteTooltipText();
        }

        public virtual void HandleMouseMoveOnOtherSource(MouseEventArgs args)
        {
            // Do nothing
        }

        public virtual void OnFloorChanged(DrawingCanvas oldCanvas, DrawingCanvas newCanvas)
        {
            // By default the tool ends on the old floor's canvas; the new canvas is not entered
            // here.
            Exit(oldCanvas);
        }

        public virtual void CleanUp(DrawingCanvas canvas, bool disposing)
        {
            // Do nothing
        }

        public virtual void Reset(DrawingCanvas canvas)
        {
            // Do nothing.
        }

        public virtual void RestShapeToOriginalSize(IDrawableShape drawingShape)
        {
            // Only animatable shapes are reset; others are left unchanged.
            if (drawingShape is IAnimatable animatatbleShape)
            {
                animatatbleShape.ResetToDefault();
            }
        }

        public virtual Cursor LeftViewCursor => DrawingCanvas.DefaultCursor;

        public HandlerType Type { get; internal set; }
    }
}
