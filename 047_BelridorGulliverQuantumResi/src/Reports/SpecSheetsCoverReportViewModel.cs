/*
 * Supplies the spec-sheets cover container with its one report template, the
 * RTFSpecSheetsCoverReportTemplate from the project model view, building a new one-element array
 * on each read.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    using Belridor.Gulliver.Infrastructure.ReportingFramework;
    using Belridor.Gulliver.ModelViews;

    public class SpecSheetsCoverReportViewModel : ReportContainerViewModel
    {
        protected override ReportTemplateModelView[] ReportTemplates
        {
            get
            {
                return new[] {
                    ProjectModelView.GetInstance.GetReportTemplate(ReportFunctionType.SpecSheetsCoverReport)
                    };
            }
        }
    }
}
