/*
 * Builds the shade drive layout report canvas from a floor plan sheet, keeping only items tied to
 * a drawn shade. A singleton renderer creates a DrawingCanvas with the shade drive report layer
 * type, fills it through the inherited AddAllGraphicalObjectsOnCanvas and resets its layer order.
 * CanAddGraphicalItemOnCanvas decides which items go in. The renderer owns its last canvas and
 * disposes it when it builds a new one or when CleanUp runs, but it has no data-only mode.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Drawing.Layers;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;

namespace Belridor.Gulliver.FloorPlan
{
    public sealed class ShadeDriveLayoutReportRenderer : FloorPlanRendererBase
    {
        #region Private Fields

        /// <summary>
        /// Hides any inherited syncLock, so this singleton locks on its own object.
        /// </summary>
        private new static object syncLock = new();

        private static ShadeDriveLayoutReportRenderer instance;

        private IShape currentRenderer;

        #endregion

        #region Private Constructors

        private ShadeDriveLayoutReportRenderer() // Private constructor for singleton
        {

        }

        #endregion

        #region Public Properties
        /// <summary>
        /// Reflects singular instance of class
        /// </summary>
        public static ShadeDriveLayoutReportRenderer Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncLock)
                    {
                        if (instance == null)
                        {
                            instance = new ShadeDriveLayoutReportRenderer();
                        }
                    }
                }
                return instance;
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Method to fetch the Floor plan from lqr rendererFloorPlanViewModel.Instance.
        /// <para>This method render the actual drawn canvas </para>
        /// </summary>
        /// <param name="graphicalFloorPlan"></param>
        /// <returns></returns>
        public override IShape FetchGraphicalSheetCanvas(GraphicalSheet graphicalFloorPlan)
        {
            IShape floorPlanCanvas = null;
            // A null sheet returns null and leaves the previous canvas in place, undisposed.
            if (graphicalFloorPlan is not null)
            {
                if (currentRenderer is not null)
                {
                    currentRenderer.Dispose();
                }
                currentRenderer = floorPlanCanvas = CreateFloorPlanCanvas();
                // The canvas is held as IShape, so it is cast back to ICanvas and DrawingCanvas.
                // Both casts hold because CreateFloorPlanCanvas always returns a DrawingCanvas.
                AddAllGraphicalObjectsOnCanvas((ICanvas)floorPlanCanvas, graphicalFloorPlan);
                ((DrawingCanvas)floorPlanCanvas).ResetLayerOrdering();
            }
            return floorPlanCanvas;
        }

        private IShape CreateFloorPlanCanvas()
        {
            DrawingCanvas floorPlanCanvas;
            floorPlanCanvas = new(LayerControlerType.ShadeDriveLayoutReport);
            return floorPlanCanvas;
        }

        /// <summary>
        /// Method to check whether graphicalfloorplan object can be added on canvas
        /// </summary>
        /// <param name="graphicalItem"></param>
        /// <returns></returns>
        public override bool CanAddGraphicalItemOnCanvas(GraphicalObjectBase graphicalItem)
        {
            // Organizers always pass, and a shade switch leg passes only when its shade is drawn.
            // An item typed as a switch leg must be a GraphicalShadeSwitchLeg, or the as cast
            // gives null and the check throws.
            if (graphicalItem.GraphicalItemType is GraphicalItemType.GraphicalOrganizer ||
                 (graphicalItem.GraphicalItemType is GraphicalItemType.ShadeSwitchLeg &&
                 (graphicalItem as GraphicalShadeSwitchLeg).IsShadeDrawn))
            {
                return true;
            }
            else if (graphicalItem.GraphicalItemType is GraphicalItemType.Device &&
                     ((GraphicalEnclosure)graphicalItem).IsConnectedToDrawnShade)
            {
                // Devices must be GraphicalEnclosure instances, because the direct cast throws
                // otherwise. A device passes when the enclosure's IsConnectedToDrawnShade property
                // is true.
                return true;
            }
            else
            {
                // All other items, including shade switch legs whose shade is not drawn, fall back
                // to the item's own IsConnectedToDrawnShade method.
                return graphicalItem.IsConnectedToDrawnShade();
            }
        }
        /// <summary>
        /// Clears the rendering by removing all the items on the canvas and setting the canvas to null
        /// </summary>
        public static void CleanUp()
        {
            if (instance is not null)
            {
                if (instance.currentRenderer is not null)
                {
                    instance.currentRenderer.Dispose();
                    instance.currentRenderer = null;
                }
                instance.Dispose();
            }
            // Clearing the field means the next Instance access builds a new renderer that holds
            // no canvas.
            instance = null;
        }

        #endregion
    }
}
