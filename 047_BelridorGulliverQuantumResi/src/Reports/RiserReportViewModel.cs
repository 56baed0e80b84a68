/*
 * Gives the riser report container exactly one template, the project's riser report template,
 * fetched from the project model view each time the property is read.
 */
using Belridor.Gulliver.Infrastructure.ReportingFramework;
using Belridor.Gulliver.ModelViews;


namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class RiserReportViewModel : ReportContainerViewModel
    {
        protected override ReportTemplateModelView[] ReportTemplates
        {
            get
            {
                return new ReportTemplateModelView[]
                {
                    ProjectModelView.GetInstance.GetReportTemplate(ReportFunctionType.RiserReport)
                };
            }
        }
    }
}
