/*
 * Assembles the ballast link schedule report screen from its container view model and the general
 * report view composer, and places the options panel in the ReportParameterRegion.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// View composer for BallastLinkScheduleReport
    /// </summary>
    public class BallastLinkScheduleReportViewComposer : ReportContainerViewComposer
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BallastLinkScheduleReportViewComposer"/> class.
        /// </summary>
        /// <param name="ballastLinkScheduleReportViewModel">BallastLinkScheduleReportViewModel</param>
        /// <param name="BallastLinkScheduleReportParameterViewComposer">BallastLinkScheduleReportParameterViewComposer</param>
        /// <param name="reportViewComposer">ReportViewComposer object</param>
        public BallastLinkScheduleReportViewComposer(BallastLinkScheduleReportViewModel ballastLinkScheduleReportViewModel, ViewComposer<BallastLinkScheduleReportParameterViewModel, BallastLinkScheduleReportParameterView> BallastLinkScheduleReportParameterViewComposer, ReportViewComposer reportViewComposer)
            : base(ballastLinkScheduleReportViewModel, reportViewComposer)
        {
            // The parameter composer pairs the options view model with its view; adding it to the
            // region is what makes the options panel appear inside the report container.
            this.AddViewComposerToRegion("ReportParameterRegion", BallastLinkScheduleReportParameterViewComposer);
            // The inner report composer and this container both use the same view name.
            reportViewComposer.ViewName = "BallastLinkScheduleReportView";
            this.ViewName = "BallastLinkScheduleReportView";            
        }
    }
}
