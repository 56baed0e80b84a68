/*
 * Supplies the report container with its template list: each read of ReportTemplates builds a new
 * one-element array holding the project's template for ReportFunctionType.KeypadProgrammingReport.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Keypad Programming ViewModel which inherits ReportContainerViewModel.
    /// </summary>
    public class KeypadProgrammingViewModel : ReportContainerViewModel
    {
        protected override ReportTemplateModelView[] ReportTemplates
        {
            get
            {
                return new ReportTemplateModelView[] { ProjectModelView.GetInstance.GetReportTemplate(Infrastructure.ReportingFramework.ReportFunctionType.KeypadProgrammingReport) };
            }
        }
    }
}
