/*
 * Supplies the pre-startup checklist container with a single report template. The template is
 * fetched from the project model view on each read and returned in a new one-element array.
 */
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.Infrastructure.ReportingFramework;


namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class PreStartupChecklistReportViewModel : ReportContainerViewModel
    {
        protected override ReportTemplateModelView[] ReportTemplates
        {
            get
            {
        	   	return new ReportTemplateModelView[] {ProjectModelView.GetInstance.GetReportTemplate(ReportFunctionType.PreStartupChecklistReport)};
				
            }
        }
    }
}
