/*
 * Supplies the load schedule container with its single report template.
 */
using Belridor.Gulliver.Infrastructure.ReportingFramework;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class LoadScheduleViewModel : ReportContainerViewModel
    {
        protected override ReportTemplateModelView[] ReportTemplates
        {
            get
            {
                // Builds a new one-element array on every read, fetching the LoadSchedule
                // template from the project model view instance.
                return new ReportTemplateModelView[]
                    {
                        ProjectModelView.GetInstance.GetReportTemplate(ReportFunctionType.LoadSchedule)
                    };
            }
        }
    }
}
