/*
 * Container composer for the bill of materials: it places the parameter panel composer in
 * "ReportParameterRegion" and names both the container and the inner report view
 * "BOMReportView", the name the application context registers both views under.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class BOMViewComposer : ReportContainerViewComposer
    {
        public BOMViewComposer(BOMViewModel bOMReportViewModel, ViewComposer<BOMReportParametersViewModel, BOMReportParametersView> bOMReportParametersViewComposer, ReportViewComposer reportViewComposer) : base(bOMReportViewModel, reportViewComposer)
        {
            AddViewComposerToRegion("ReportParameterRegion", bOMReportParametersViewComposer);
            reportViewComposer.ViewName = "BOMReportView";
            ViewName = "BOMReportView";
        }
    }
}
