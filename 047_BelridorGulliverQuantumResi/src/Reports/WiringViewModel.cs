/*
 * Supplies the wiring report template to the report container base through the ReportTemplates
 * property.
 */
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure.ReportingFramework;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using ModelInfo = Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Wiring View Model Class
    /// </summary>
    public class WiringViewModel : ReportContainerViewModel
    {
        /// <summary>
        /// Gets the report templates.
        /// </summary>
        /// <value>The report templates.</value>
        protected override ReportTemplateModelView[] ReportTemplates
        {
            // Each read builds a new one-element array that holds the project's wiring report
            // template, looked up through ProjectModelView.GetInstance.
            get { return new[] { ProjectModelView.GetInstance.GetReportTemplate(ReportFunctionType.WiringReport) }; }
        }
    }
}
