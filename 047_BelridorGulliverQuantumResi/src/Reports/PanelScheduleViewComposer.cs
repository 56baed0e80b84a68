/*
 * Assembles the panel schedule report screen on top of ReportContainerViewComposer. The base is
 * built with the panel schedule view model and the shared report view composer. Then the
 * parameters composer is placed in the parameter region, and both composers get the same view
 * name.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.DomainObjects.Reports;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Power Panel Report View Composer.
    /// </summary>
    public class PanelScheduleViewComposer : ReportContainerViewComposer
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PanelScheduleViewComposer" /> class.
        /// </summary>
        /// <param name="panelScheduleViewModel">The PanelSchedule view model.</param>
        /// <param name="panelScheduleReportParametersViewComposer">The PanelSchedule report parameters view composer.</param>
        /// <param name="reportViewComposer">The report view composer.</param>
        public PanelScheduleViewComposer(
            PanelScheduleViewModel panelScheduleViewModel,
            ViewComposer<PanelScheduleReportParametersViewModel, PanelScheduleReportParametersView> panelScheduleReportParametersViewComposer,
            ReportViewComposer reportViewComposer)
            : base(panelScheduleViewModel, reportViewComposer)
        {
            // The parameters view is placed in the region named "ReportParameterRegion", so the
            // container view must define a region with that name.
            AddViewComposerToRegion("ReportParameterRegion", panelScheduleReportParametersViewComposer);
            // The inner report composer and this composer are both given
            // "PanelScheduleReportView", so the two resolve the same named view.
            reportViewComposer.ViewName = "PanelScheduleReportView";
            ViewName = "PanelScheduleReportView";
        }
    }
}
