/*
 * Report container view model for the panel schedule. It only chooses which report template the
 * container loads.
 */
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.Infrastructure.Utilities;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.Infrastructure.ReportingFramework;
using Belridor.Gulliver.DomainObjects.Reports;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Class PanelScheduleViewModel.
    /// </summary>
    public class PanelScheduleViewModel : ReportContainerViewModel
    {
        /// <summary>
        /// Gets the report templates.
        /// </summary>
        /// <value>The report templates.</value>
        protected override ReportTemplateModelView[] ReportTemplates
        {
            get
            {
                // A new one-element array is built on every read, holding the project's
                // PoEPanelSchedule template from the ProjectModelView singleton.
                return new ReportTemplateModelView[] { ProjectModelView.GetInstance.GetReportTemplate(ReportFunctionType.PanelScheduleReport) };
            }
        }
    }
}
