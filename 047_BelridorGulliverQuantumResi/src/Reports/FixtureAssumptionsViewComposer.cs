/*
 * Assembles the fixture assumptions report screen: the report container built from the view model
 * and the report view composer gets the fixture assumptions parameters panel in its
 * ReportParameterRegion. This composer and the report view composer are both given the same view
 * name.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    using Belridor.Gulliver.UIFramework.WpfCore;

    /// <summary>
    /// View composer for the Fixture Assumptions Report View.
    /// </summary>
    public class FixtureAssumptionsViewComposer : ReportContainerViewComposer
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FixtureAssumptionsViewComposer" /> class.
        /// </summary>
        /// <param name="fixtureAssumptionsViewModel">FixtureAssumptions View Model.</param> 
        /// <param name="fixtureAssumptionsReportParametersViewComposer">FixtureAssumptions Report Parameters View Composer.</param>
        /// <param name="reportViewComposer">Report View Composer.</param>
        public FixtureAssumptionsViewComposer(FixtureAssumptionsViewModel fixtureAssumptionsViewModel, ViewComposer<FixtureAssumptionsReportParametersViewModel, FixtureAssumptionsReportParametersView> fixtureAssumptionsReportParametersViewComposer, ReportViewComposer reportViewComposer)
            : base(fixtureAssumptionsViewModel, reportViewComposer)
        {
            AddViewComposerToRegion("ReportParameterRegion", fixtureAssumptionsReportParametersViewComposer);
            // The report view composer is renamed as well, so both refer to
            // FixtureAssumptionsReportView.
            reportViewComposer.ViewName = "FixtureAssumptionsReportView";
            ViewName = "FixtureAssumptionsReportView";
        }
    }
}
