/*
 * Adapts the shared graphical ceiling plan view model to the area templates report. Its overrides
 * return the area templates singletons, the area templates renderer and the AreaTemplatesReport
 * layer set. Each override returns shared state, so every instance reads the same report data.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    using Belridor.Gulliver.CoreInfrastructure;
    using Belridor.Gulliver.FloorPlan;
    using Belridor.Gulliver.FloorPlan.Drawing.Layers;

    /// <summary> AreaTemplatesRCPViewModel class - [ Inner Most ]</summary>
    public class AreaTemplatesRCPViewModel : GraphicalRCPViewModel
    {
        /// <summary>Gets graphical report data.</summary>
        protected override IGraphicalReportCommonDataForView GraphicalReportCommonData
        {
            get { return Singleton<GraphicalAreaTemplatesCommonDataForView>.Instance; }
        }

        /// <summary>Gets graphical report layout data.</summary>
        protected override IGraphicalReportLayoutData GraphicalLayoutReportData
        {
            get { return Singleton<GraphicalAreaTemplatesReportData>.Instance; }
        }

        /// <summary>Gets renderer object for view.</summary>
        protected override FloorPlanRendererBase Renderer
        {
            get { return AreaTemplatesReportRenderer.Instance; }
        }

        /// <summary>Gets layer controller type.</summary>
        protected override LayerControlerType LayerControlerType
        {
            get { return LayerControlerType.AreaTemplateReport; }
        }

        /// <summary>Dispose object overridable method</summary>
        protected override void OnDispose()
        {
            base.OnDispose();
            // base.OnDispose runs first, so any work the base does with the renderer finishes
            // before the shared renderer is cleaned up.
            AreaTemplatesReportRenderer.CleanUp();
        }
    }
}
