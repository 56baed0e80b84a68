/*
 * Builds the report version of a floor plan, keeping only the items the user's loop layout report
 * preferences allow. A singleton renderer creates a fresh report-layer DrawingCanvas for a sheet,
 * fills it through the inherited AddAllGraphicalObjectsOnCanvas, and resets its layer order.
 * CanAddGraphicalItemOnCanvas picks the items by mapping each item's platform type to a preference
 * flag. The renderer keeps the last canvas it built and disposes it when it builds a new one or
 * when CleanUp runs, and CleanUp also drops the singleton.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Drawing.Layers;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using System.ComponentModel;

namespace Belridor.Gulliver.FloorPlan
{
    /// <summary>
    /// Renderer for QuickDraw reports, makes sure we can show only required items that we want to show
    /// </summary>
    public sealed class LoopLayoutReportRenderer : FloorPlanRendererBase
    {
        #region Private Fields

        /// <summary>
        /// Declared with new so this class locks on its own object, separate from any inherited
        /// member of the same name.
        /// </summary>
        private new static object syncLock = new();

        private static LoopLayoutReportRenderer instance;

        /// <summary>
        /// Last canvas built; this renderer owns it and disposes it before replacing it or on
        /// CleanUp.
        /// </summary>
        private IShape currentRenderer;

        #endregion

        #region Private Constructors

        private LoopLayoutReportRenderer() // Private constructor for singleton
        {

        }

        #endregion

        #region Public Properties
        /// <summary>
        /// Reflects singular instance of class
        /// </summary>
        public static LoopLayoutReportRenderer Instance
        {
            get
            {
                // Double-checked locking: the outer test skips the lock once the instance exists,
                // and the inner test stops two threads that both passed the outer test from each
                // building one.
                if (instance == null)
                {
                    lock (syncLock)
                    {
                        if (instance == null)
                        {
                            instance = new LoopLayoutReportRenderer();
                        }
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Check whether IsOnlyDataMode is true
        ///  <para>Default is false, if user wants to get only rendered data populate this.</para>
        /// </summary>
        [DefaultValue(false)]
        public bool IsOnlyDataMode { get; set; }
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
            DrawingCanvas floorPlanCanvas = null;
            // In data-only mode, or with no sheet, nothing is built, null is returned and the
            // previous canvas is neither disposed nor replaced.
            if (!IsOnlyDataMode && graphicalFloorPlan is not null)
            {
                if (currentRenderer is not null)
                {
                    currentRenderer.Dispose();
                }
                // The old canvas is disposed first, and the new one is stored before it is filled,
                // so the field never refers to an already disposed canvas after this call.
                currentRenderer = floorPlanCanvas = CreateFloorPlanCanvas();
                AddAllGraphicalObjectsOnCanvas(floorPlanCanvas, graphicalFloorPlan);
                floorPlanCanvas.ResetLayerOrdering();
            }
            return floorPlanCanvas;
        }

        private DrawingCanvas CreateFloorPlanCanvas()
        {
            DrawingCanvas floorPlanCanvas;
            floorPlanCanvas = new(LayerControlerType.Report);
            return floorPlanCanvas;
        }

        /// <summary>
        /// Clears the rendering by removing all the items on the canvas and setting the canvas to null
        /// </summary>
        public static void CleanUp()
        {
            // Runs without the lock, and instance is set to null in every case, so the next
            // Instance call always creates a new renderer.
            if (instance is not null)
            {
                if (instance.currentRenderer is not null)
                {
                    instance.currentRenderer.Dispose();
                    instance.currentRenderer = null;
                }
                instance.Dispose();
            }
            instance = null;
        }
        /// <summary>
        /// Method to check whether graphicalfloorplan object can be added on canvas
        /// </summary>
        /// <param name="graphicalItem"></param>
        /// <returns></returns>
        public override bool CanAddGraphicalItemOnCanvas(GraphicalObjectBase graphicalItem)
        {
            // The item must implement IGraphicalDomainObject; otherwise the as cast yields null
            // and the call throws.
            var systemPlateformType = (graphicalItem as IGraphicalDomainObject).GetSystemPlateformType();
            return IsPlatformTypeShowInReport(systemPlateformType);
        }

        private bool IsPlatformTypeShowInReport(ToolboxPlatformTypes systemPlatformType)
        {
            // The preference is read again on every call and treated as a set of flags, so several
            // layout sets can be switched on together.
            var showReportOptions = (PreferenceEnumerations.LoopLayoutReportBooleanOptions)Singleton<PreferenceManager>.Instance.GetPreferenceValue("LoopLayoutReport",
                                                                                                                    "BooleanOptions", PreferenceTypes.Enum);
            switch (systemPlatformType)
            {
                // Items with no platform type are always shown. Example: if only
                // ShowLightingLayoutSet is set, a ShadeDrive item returns false while an item of
                // any other platform type returns true.
                case ToolboxPlatformTypes.None:
                    return true;
                case ToolboxPlatformTypes.ShadeDrive:
                    return (showReportOptions & PreferenceEnumerations.LoopLayoutReportBooleanOptions.ShowShadeDriveLayoutSet) ==
                            PreferenceEnumerations.LoopLayoutReportBooleanOptions.ShowShadeDriveLayoutSet;
                default:
                    //Filtering as show lighting layout set
                    return (showReportOptions & PreferenceEnumerations.LoopLayoutReportBooleanOptions.ShowLightingLayoutSet) ==
                            PreferenceEnumerations.LoopLayoutReportBooleanOptions.ShowLightingLayoutSet;
            }
        }

        #endregion
    }
}
