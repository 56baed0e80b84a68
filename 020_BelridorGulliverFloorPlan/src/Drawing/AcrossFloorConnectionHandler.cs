/*
 * Completes mouse interaction for links that span floors. When the user switches floor, the shapes
 * being drawn are carried onto the new canvas so the link can be finished there. On mouse up, it
 * may commit the rubber-band link at the clicked shape, and it then clears the shared selection
 * state held by the parent connection handler.
 */
using System.Collections.Generic;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using System.Windows;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.FloorPlan.Properties;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using System.Windows.Media;

namespace Belridor.Gulliver.FloorPlan.Drawing
{
    /// <summary>
    /// Floor connection handler for the "Across Floor Link" feature
    /// </summary>
    internal class AcrossFloorConnectionHandler : FloorConnectionHandlerBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="connectionHandler"> Reference to the parent connection handler</param>
        public AcrossFloorConnectionHandler(IConnectionHandler connectionHandler)
            : base(connectionHandler)
        {
        }

        /// <summary>
        /// Executed when the floor is changed
        /// </summary>
        /// <param name="newCanvas">New floor</param>
        public override void FloorChanged(DrawingCanvas newCanvas)
        {
            connectionHandler.AddActiveDrawingShapesToCanvas(newCanvas);
        }

        /// <summary>
        /// Executed when the mouse up
        /// </summary>
        /// <param name="canvas">Canvas where mouse is released</param>
        /// <param name="activeDrawingShapes">Active connection shape list</param>
        /// <param name="lastClickedShape">Last clicked shape</param>
        /// <param name="lastClickedPoint">Last clicked point</param>
        /// <param name="shapeMovementInProgress"> True if moving items are in progress</param>
        public override void HandleMouseUp(DrawingCanvas canvas, ref List<ConnectionShape> activeDrawingShapes, ref IDrawableShape lastClickedShape, ref Point? lastClickedPoint, ref bool shapeMovementInProgress, SupportedFeatureType supportedFeatureType)
        {
            if (lastClickedShape != null)
            {
                // The clicked shape is restored to its original size on every release, whether or
                // not a link is committed.
                connectionHandler.RestShapeToOriginalSize(lastClickedShape);
                bool multipleSelection = HandlerCommonFuncitons.CanMultipleSelect();

                // A link is committed only when nothing was being moved, the shape supports one of
                // the requested feature flags, multiple selection is off, and
                // HandlerRubberBandCommitOn accepts it. Because that call is the last condition,
                // it is made only when the others hold.
                if (shapeMovementInProgress == false
                    && (lastClickedShape.SupportedFeatureType & supportedFeatureType) > 0
                    && !multipleSelection &&
                    connectionHandler.HandlerRubberBandCommitOn(lastClickedShape, canvas, lastClickedPoint.Value))
                {
                    connectionHandler.ResetForSameFloorConnection();
                }

                // Cleared through the ref parameter, so the caller's next gesture starts with no
                // movement in progress.
                shapeMovementInProgress = false;
            }

            if (canvas.IsMouseCaptured)
            {
                canvas.ReleaseMouseCapture();
            }

            // Runs on every mouse up, including when no shape was clicked.
            connectionHandler.ResetLastSelectedObjects();
        }

    }
}
