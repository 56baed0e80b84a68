/*
 * Binds the generic reflected ceiling plan view model to the loop layout report by supplying the
 * view-side common data and layout data singletons, the loop layout renderer and the loop layout
 * layer controller type.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing.Layers;

using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    #region LoopLayoutRCPViewModel

    public class LoopLayoutRCPViewModel : GraphicalRCPViewModel
    {
        protected override IGraphicalReportCommonDataForView GraphicalReportCommonData
        {
            get { return Singleton<LoopLayoutReportCommonDataForView>.Instance; }
        }

        protected override IGraphicalReportLayoutData GraphicalLayoutReportData
        {
            get { return Singleton<LoopLayoutReportDataForView>.Instance; }
        }

        /// <summary>
        /// The renderer is a shared static instance rather than one per view model, which is why
        /// disposal cleans it up explicitly.
        /// </summary>
        protected override FloorPlanRendererBase Renderer
        {
            get { return LoopLayoutReportRenderer.Instance; }
        }

        protected override LayerControlerType LayerControlerType
        {
            get { return LayerControlerType.Report; }
        }

        /// <summary>
        /// Disposes the object and associated resources
        /// </summary>
        protected override void OnDispose()
        {
            // Base disposal runs first, and only then is the shared loop layout renderer cleaned
            // up.
            base.OnDispose();

            LoopLayoutReportRenderer.CleanUp();
        }
    }

    #endregion LoopLayoutRCPViewModel

}
