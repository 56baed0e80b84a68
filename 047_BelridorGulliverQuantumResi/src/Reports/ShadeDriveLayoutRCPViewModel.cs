/*
 * Plugs the shade drive layout parts into the shared RCP view model: the view's common data, the
 * report data singleton, the shade drive renderer, and the ShadeDriveLayoutReport layer controller
 * that selects the layer states this view draws with.
 */
using Belridor.Gulliver.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing.Layers;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class ShadeDriveLayoutRCPViewModel : GraphicalRCPViewModel
    {
        #region Overrides
        protected override IGraphicalReportCommonDataForView GraphicalReportCommonData
        {
            get
            {
                return Singleton<ShadeDriveLayoutCommonDataForView>.Instance;
            }
        }

        protected override IGraphicalReportLayoutData GraphicalLayoutReportData
        {
            get
            {
                return Singleton<ShadeDriveLayoutReportData>.Instance;
            }
        }

        protected override FloorPlanRendererBase Renderer
        {
            get
            {
                return ShadeDriveLayoutReportRenderer.Instance;
            }
        }

        protected override LayerControlerType LayerControlerType
        {
            get
            {
                return LayerControlerType.ShadeDriveLayoutReport;
            }
        }

        protected override void OnDispose()
        {
            base.OnDispose();
            // Cleans up the renderer after the base dispose has finished.
            ShadeDriveLayoutReportRenderer.CleanUp();
        }

        #endregion
    }
}
