/*
 * Supplies the report container with a one-element array holding the project's
 * ProjectInformationReport template, fetched again on every read of ReportTemplates.
 */
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.Infrastructure.ReportingFramework;

namespace Belridor.Gulliver.QuantumResi.Reports;

/// <summary>
/// Manages the behavior for report page container.
/// </summary>
public class ProjectInformationReportViewModel : ReportContainerViewModel
{
    protected override ReportTemplateModelView[] ReportTemplates => new ReportTemplateModelView[] 
    { ProjectModelView.GetInstance.GetReportTemplate(ReportFunctionType.ProjectInformationReport)};
}
