/*
 * Assembles the control-intent report screen. The base combines the view model with the shared
 * report view composer. This constructor then places the report parameters view into its region
 * and gives both composers the same view name.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{

    using Belridor.Gulliver.UIFramework.WpfCore;


    /// <summary>
    /// View composer for the Control Intent Report
    /// </summary>
    public class ControlIntentViewComposer : ReportContainerViewComposer
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ControlIntentViewComposer"/> class.
        /// </summary>
        /// <param name="controlIntentViewModel">The control intent view model.</param>
        /// <param name="controlIntentReportParametersViewComposer">The control intent report parameters view composer.</param>
        /// <param name="reportViewComposer">The report view composer.</param>
        public ControlIntentViewComposer(ControlIntentViewModel controlIntentViewModel, ViewComposer<ControlIntentReportParametersViewModel, ControlIntentReportParametersView> controlIntentReportParametersViewComposer, ReportViewComposer reportViewComposer)
            : base(controlIntentViewModel, reportViewComposer)
        {
            // This runs after the base constructor, so the base composition is already in place
            // when the parameters composer joins the region.
            AddViewComposerToRegion("ReportParameterRegion", controlIntentReportParametersViewComposer);
            reportViewComposer.ViewName = "ControlIntentReportView";
            ViewName = "ControlIntentReportView";
        }
    }
}
