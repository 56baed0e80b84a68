/*
 * Supplies the devices report container with the project's devices report template.
 */
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.ReportingFramework;
using Belridor.Gulliver.ModelViews;
#nullable enable
namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class DevicesReportViewModel : ReportContainerViewModel
    {
        protected override ReportTemplateModelView[]? ReportTemplates
        {
            get
            {
                // A new one-element array is built on each read, so callers never share the array.
                return new ReportTemplateModelView[] { ProjectModelView.GetInstance.GetReportTemplate(ReportFunctionType.DevicesReport) };
            }
        }
    }
}
