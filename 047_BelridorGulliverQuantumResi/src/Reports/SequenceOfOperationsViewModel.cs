/*
 * Supplies the report container with the sequence of operations report template, fetched from the project on
 * every read and returned as a new one-element array, as the other report containers do.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    using Belridor.Gulliver.Infrastructure.ReportingFramework;
    using Belridor.Gulliver.ModelViews;

    /// <summary>
    /// View model for the sequence of operations report container (ReportCenterViewComposer adds its composer).
    /// </summary>
    public class SequenceOfOperationsViewModel : ReportContainerViewModel
    {
        protected override ReportTemplateModelView[] ReportTemplates
        {
            get
            {
                return new ReportTemplateModelView[]
                {
                    ProjectModelView.GetInstance.GetReportTemplate(ReportFunctionType.SequenceOfOperationsReport),
                };
            }
        }
    }
}
