/*
 * Report container view model for the PoE connection report. It only picks the report template the
 * container loads.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.Infrastructure.ReportingFramework;
using Belridor.Gulliver.DomainObjects.Reports;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// The report view model.
    /// </summary>
    public class PoEConnectionReportViewModel : ReportContainerViewModel
    {
        /// <summary>
        /// Gets the report templates.
        /// </summary>
        protected override ReportTemplateModelView[] ReportTemplates
        {
            get
            {
                // Each read returns a new one-element array with the project's PoE report template
                // from the ProjectModelView singleton.
                return new ReportTemplateModelView[] { ProjectModelView.GetInstance.GetReportTemplate(ReportFunctionType.PoEConnectionReport) };
            }
        }
    }
}
