/*
 * Assembles the one-line report container view. The constructor passes the view model and the
 * report view composer to the base, places the parameters view composer in the region named
 * ReportParameterRegion, and gives both this composer and the report view composer the view name
 * OneLineReportView.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// The IViewComposer for the OneLineReport Box View.
    /// </summary>
    public class OneLineViewComposer : ReportContainerViewComposer
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OneLineViewComposer"/> class.
        /// </summary>
        /// <param name="oneLineViewModel">The OneLine ViewModel.</param>
        /// <param name="oneLineReportParametersViewComposer">OneLine Parameter View Composer.</param>
        /// <param name="reportViewComposer">The One Line report view composer.</param>
        public OneLineViewComposer(OneLineViewModel oneLineViewModel, OneLineReportParametersViewComposer oneLineReportParametersViewComposer, OneLineReportViewComposer reportViewComposer) : base(oneLineViewModel, reportViewComposer)
        {
            this.AddViewComposerToRegion("ReportParameterRegion", new[] { oneLineReportParametersViewComposer });
            reportViewComposer.ViewName = "OneLineReportView";
            this.ViewName = "OneLineReportView";
        }
    }
}
