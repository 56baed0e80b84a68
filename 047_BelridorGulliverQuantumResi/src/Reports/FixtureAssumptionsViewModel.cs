/*
 * Supplies the report container with the fixture assumptions template, fetched from the project on
 * every read and returned as a new one-element array; the report document only ever uses element
 * 0.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    using Belridor.Gulliver.Infrastructure.ReportingFramework;
    using Belridor.Gulliver.ModelViews;

    /// <summary>
    /// View model for the Fixture Assumptions Report View.
    /// </summary>
    public class FixtureAssumptionsViewModel : ReportContainerViewModel
    {
        /// <summary>
        /// An array of report templates that can be written using this report.
        /// </summary>
        protected override ReportTemplateModelView[] ReportTemplates
        {
            get
            {
                return new ReportTemplateModelView[]
                {
                    ProjectModelView.GetInstance.GetReportTemplate(ReportFunctionType.FixtureAssumptionsReport),
                };
            }
        }
    }
}
