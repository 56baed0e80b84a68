/*
 * Composes the load schedule report view. It hands the view model and the report composer to the
 * base composer, then places the parameters composer in its region and gives both views the same
 * name.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class LoadSchedulerViewComposer : ReportContainerViewComposer
    {
        public LoadSchedulerViewComposer(
            LoadScheduleViewModel loadScheduleViewModel,
            ViewComposer<LoadScheduleReportParametersViewModel, LoadScheduleReportParametersView> loadSchedulerReportParametersViewComposer,
            ReportViewComposer reportViewComposer)
            : base(loadScheduleViewModel, reportViewComposer)
        {
            AddViewComposerToRegion("ReportParameterRegion", new ViewComposer[] { loadSchedulerReportParametersViewComposer });
            reportViewComposer.ViewName = "LoadScheduleReportView";
            ViewName = "LoadScheduleReportView";
        }
    }
}
