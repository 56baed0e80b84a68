/*
 * Supplies the report container with the bill of materials template, fetched from the project on
 * every read and returned as a new one-element array, as the other report containers do.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    using Belridor.Gulliver.Infrastructure.ReportingFramework;
    using Belridor.Gulliver.ModelViews;

    /// <summary>
    /// View model for the bill of materials container (ReportCenterViewComposer adds its composer).
    /// </summary>
    public class BOMViewModel : ReportContainerViewModel
    {
        protected override ReportTemplateModelView[] ReportTemplates
        {
            get
            {
                return new ReportTemplateModelView[]
                {
                    ProjectModelView.GetInstance.GetReportTemplate(ReportFunctionType.BillOfMaterial),
                };
            }
        }
    }
}
