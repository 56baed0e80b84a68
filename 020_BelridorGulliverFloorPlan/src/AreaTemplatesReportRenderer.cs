/*
 * A single, lazily created renderer builds report canvases that hold only template areas. Each
 * fetch disposes the previous canvas, creates a DrawingCanvas with the area-template-report layer
 * controller, fills it through the base class from the given sheet, and resets its layer ordering.
 * The overrides admit only template-area items and return false for link connections. CleanUp
 * disposes the kept canvas and the renderer, then clears the static reference so the next Instance
 * access builds a new renderer.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Drawing.Layers;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;

namespace Belridor.Gulliver.FloorPlan
{
    public sealed class AreaTemplatesReportRenderer : FloorPlanRendererBase
    {
        #region Variables

        static object syncLock = new object();
        static AreaTemplatesReportRenderer instance;
        /// <summary>
        /// The canvas returned by the last fetch. The renderer disposes it on the next fetch or on
        /// CleanUp, so callers must not keep using an older canvas.
        /// </summary>
        private IShape currentRenderer;

        #endregion

        #region Constructor

        private AreaTemplatesReportRenderer() : base()
        {
        }

        #endregion
        #region Public Properties



        public static AreaTemplatesReportRenderer Instance
        {
            get
            {
                // synclock for 'Singleton, double-check locking' to improve performance... 
                if (instance == null)
                {
                    lock (syncLock)
                    {
                        if (instance == null)
                            instance = new AreaTemplatesReportRenderer();
                    }
                }
                return instance;
            }
        }

        #endregion
        #region IFloorPlanDrawingService
        public override IShape FetchGraphicalSheetCanvas(GraphicalSheet graphicalFloorPlan)
        {
            // Stays null when the sheet is null, and in that case the previously returned canvas
            // is left alive.
            IShape floorPlanCanvas = null;

            if (graphicalFloorPlan != null)
            {
                if (currentRenderer != null)
                {
                    currentRenderer.Dispose();
                }

                // Stored before filling, so the next fetch or CleanUp disposes this canvas.
                currentRenderer = floorPlanCanvas = CreateFloorPlanCanvas();
                AddAllGraphicalObjectsOnCanvas((ICanvas)floorPlanCanvas, graphicalFloorPlan);

                ((DrawingCanvas)floorPlanCanvas).ResetLayerOrdering();
            }
            
            return floorPlanCanvas;
        }

        protected override bool CanAddLinkConnections()
        {
            return false;
        }
        
        public override bool CanAddGraphicalItemOnCanvas(GraphicalObjectBase graphicalItem)
        {
            // Any item type other than TemplateArea is rejected, which keeps the report limited to
            // template areas.
            if (graphicalItem.GraphicalItemType == GraphicalItemType.Area)
            {
                return true;
            }
            
            return false;
        }

        #endregion

        #region Helper Methods

        private IShape CreateFloorPlanCanvas()
        {
            return new DrawingCanvas(LayerControlerType.AreaTemplateReport);
        }

        public static void CleanUp()
        {
            if (instance != null)
            {
                if (instance.currentRenderer != null)
                {
                    instance.currentRenderer.Dispose();
                    instance.currentRenderer = null;
                }
                instance.Dispose();
            }

            instance = null;
        }
        #endregion
    }
}
