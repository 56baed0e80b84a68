/*
 * Supplies the report container with its templates: each read of ReportTemplates builds a new
 * one-element array holding the template that ProjectModelView returns for the one-line report
 * function type.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.ReportingFramework;
    using Belridor.Gulliver.ModelViews;

    /// <summary>
    /// ViewModel for the OneLine Box View.
    /// </summary>
    public class OneLineViewModel : ReportContainerViewModel
    {
        /// <summary>
        /// Gets an array of ReportTemplates available.
        /// </summary>
        /// <value>The report templates.</value>
        protected override ReportTemplateModelView[] ReportTemplates
        {
            get
            {
                return new[] { ProjectModelView.GetInstance.GetReportTemplate(ReportFunctionType.OneLineReport) };
            }
        }
    }
}
