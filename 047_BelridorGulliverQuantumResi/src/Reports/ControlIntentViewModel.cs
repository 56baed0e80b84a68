/*
 * Supplies the report container with the control-intent report's template, which ProjectModelView
 * returns for the control-intent report function type.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.ReportingFramework;
    using Belridor.Gulliver.ModelViews;

    public class ControlIntentViewModel : ReportContainerViewModel
    {
        protected override ReportTemplateModelView[] ReportTemplates
        {
            get
            {
                return new[] { ProjectModelView.GetInstance.GetReportTemplate(ReportFunctionType.ControlIntent) };
            }
        }
    }
}
