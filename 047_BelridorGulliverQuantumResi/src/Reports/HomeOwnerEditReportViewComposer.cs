/*
 * Places the shared report view composer inside the "StandaloneReportRegion" of the homeowner
 * edits view and gives both composers the view name "HomeOwnerEditReportView".
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class HomeOwnerEditReportViewComposer : CompositeViewComposer<HomeOwnerEditReportView>
    {
        public HomeOwnerEditReportViewComposer(HomeOwnerEditReportViewModel standaloneReportViewModel,
            ReportViewComposer reportViewComposer)
            : base(standaloneReportViewModel)
        {
            AddViewComposerToRegion("StandaloneReportRegion", reportViewComposer);
            reportViewComposer.ViewName = "HomeOwnerEditReportView";
            ViewName = "HomeOwnerEditReportView";
        }
    }
}
