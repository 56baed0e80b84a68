/*
 * Handles the same-floor case of a connection tool and delegates the actual drawing to the
 * IConnectionHandler passed in. On mouse up it uses the last clicked shape to choose one action:
 * start a new rubber-band connection, commit the current one there, or remove the connection
 * already drawn from that shape. It then releases capture and clears the handler's last-clicked
 * state. The ref parameters are the caller's own state, so changes to the list and the movement
 * flag are seen by the caller.
 */
namespace Belridor.Gulliver.FloorPlan.Drawing
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
    
    /// <summary>
    /// Same floor connection handler
    /// </summary>
    internal class SameFloorConnectionHandler : FloorConnectionHandlerBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SameFloorConnectionHandler" /> class.
        /// </summary>
        /// <param name="connectionHandler">The connection handler.</param>
        public SameFloorConnectionHandler(IConnectionHandler connectionHandler) 
            : base(connectionHandler)
        {
        }

        /// <summary>
        /// Called when [floor changed].
        /// </summary>
        /// <param name="oldCanvas">The old canvas.</param>
        public override void FloorChanged(DrawingCanvas oldCanvas)
        {
            // Connection shapes still being drawn are removed from the old floor's canvas, so none
            // are left behind there.
            this.connectionHandler.DeleteActiveDrawingShapesFromCanvas(oldCanvas);
        }

        /// <summary>
        /// Handles the mouse up.
        /// </summary>
        /// <param name="canvas">The canvas.</param>
        /// <param name="activeDrawingShapes">The connection shapes currently available in application</param>
        /// <param name="lastClickedShape">Last clicked shape</param>
        /// <param name="lastClickedPoint">Last clicked point</param>
        /// <param name="shapeMovementInProgress">Flag to refrect if shape movement is going on or not</param>
        /// <param name="supportedFeatureType">Supported feature type as pert input file</param>
        public override void HandleMouseUp(DrawingCanvas canvas, ref List<ConnectionShape> activeDrawingShapes, ref IDrawableShape lastClickedShape, ref Point? lastClickedPoint, ref bool shapeMovementInProgress, SupportedFeatureType supportedFeatureType)
        {
            if (lastClickedShape != null)
            {
                // The clicked shape is returned to its original size before any connection
                // decision is made.
                this.connectionHandler.RestShapeToOriginalSize(lastClickedShape);

                // A release after dragging the shape is a move, not a connection click, so none of
                // the connection branches run.
                if (!shapeMovementInProgress)
                {
                    // Copied to a local because a ref parameter cannot be captured by the lambda
                    // below.
                    IDrawableShape tempShape = lastClickedShape;

                    ConnectionShape connectionShapeIfAvailable = activeDrawingShapes.FirstOrDefault(shape => shape.ConnectionSource == tempShape);

                    bool connectionShapeExist = connectionShapeIfAvailable != null;
                    bool canMultipleSelect = HandlerCommonFuncitons.CanMultipleSelect();

                    // A bitwise test, so the shape takes part if it shares at least one flag with
                    // the requested feature type.
                    if ((lastClickedShape.SupportedFeatureType & supportedFeatureType) > 0)
                    {
                        // A rubber band starts when no connection is in progress, or, with
                        // multi-select outside reconnect mode, for a further source that has no
                        // connection yet. Without multi-select, a click while a connection is in
                        // progress commits it on this shape. lastClickedPoint must have a value in
                        // both cases.
                        if (activeDrawingShapes.Count == 0 || (canMultipleSelect && !connectionShapeExist && this.connectionHandler.ConnectionHandlerMode != ConnectionHandlerMode.ReConnect))
                        {
                            this.connectionHandler.InitializeRubberBandOn(lastClickedShape, canvas, lastClickedPoint.Value);
                        }
                        else if (!canMultipleSelect)
                        {
                            // If clicked on a shape and releasing it without shape movement is a start point of connection
                            this.connectionHandler.HandlerRubberBandCommitOn(lastClickedShape, canvas, lastClickedPoint.Value);
                        }
                        else if (canMultipleSelect && connectionShapeExist && this.connectionHandler.ConnectionHandlerMode != ConnectionHandlerMode.ReConnect)
                        {
                            // With multi-select outside reconnect mode, clicking a source that
                            // already has a connection removes it both from the list and from the
                            // drawing.
                            activeDrawingShapes.Remove(connectionShapeIfAvailable);
                            connectionShapeIfAvailable.DeleteShape();
                        }
                    }
                }

                // Cleared so the next release is judged on its own movement.
                shapeMovementInProgress = false;
            }

            // Capture is released even when no shape was clicked, so every mouse up ends capture.
            if (canvas.IsMouseCaptured)
            {
                canvas.ReleaseMouseCapture();
            }

            // Runs last, after all decisions above have used the last clicked shape.
            this.connectionHandler.ResetLastSelectedObjects();
        }
    }
}
