/*
 * Supplies the project's BACnet report as the container's only template, fetched again on every
 * read.
 */
using Belridor.Gulliver.Infrastructure.ReportingFramework;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class BACnetReportViewModel : ReportContainerViewModel
    {
        protected override ReportTemplateModelView[] ReportTemplates
        {
            get { return new ReportTemplateModelView[] { ProjectModelView.GetInstance.GetReportTemplate(ReportFunctionType.BACnetReport) }; }
        }
    }
}
