/*
 * Gives the report container exactly one template, the project's DMX channel report template.
 */
using Belridor.Gulliver.Infrastructure.ReportingFramework;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// The DMX Channel report view model class
    /// </summary>
    public class DMXChannelViewModel : ReportContainerViewModel
    {
        /// <summary>
        /// Gets the report templates.
        /// </summary>
        protected override ReportTemplateModelView[] ReportTemplates
        {
            get
            {
                // A new one-item array is built on every read, each time asking the project for
                // its current DMX channel template.
                return new ReportTemplateModelView[1]
                {
                    ProjectModelView.GetInstance.GetReportTemplate(ReportFunctionType.DMXChannelReport)
                };
            }
        }
    }
}
