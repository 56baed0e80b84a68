/*
 * Assembles the pre-startup checklist report screen from the report container view model, the
 * parameters composer and the shared report composer.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.ModelViews;


namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class PreStartupChecklistReportViewComposer : ReportContainerViewComposer
    {
        public PreStartupChecklistReportViewComposer(PreStartupChecklistReportViewModel preStartupChecklistViewModel, ViewComposer<PreStartupChecklistReportParametersViewModel, PreStartupChecklistReportParametersView> preStartupChecklistParametersViewComposer, ReportViewComposer reportViewComposer) 
        : base(preStartupChecklistViewModel, reportViewComposer)
        {   
            // Places the parameters view in the "ReportParameterRegion" region, then gives both
            // the inner report composer and this container the same view name.
            this.AddViewComposerToRegion("ReportParameterRegion", preStartupChecklistParametersViewComposer);
            reportViewComposer.ViewName = "PreStartupChecklistReportView";
            this.ViewName = "PreStartupChecklistReportView";
        }
    }
}
