/*
 * Supplies the load wiring report container with exactly one report template, fetched from the
 * current project each time ReportTemplates is read rather than cached.
 */
using Belridor.Gulliver.Infrastructure.ReportingFramework;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Reports;
/// <summary>
/// ViewModel for LoadWiring report container.
/// </summary>
public class LoadWiringViewModel : ReportContainerViewModel
{
    /// <summary>
    /// Gets the Report Templates for LoadWiring Report
    /// </summary>
    /// <value>The report templates.</value>
    protected override ReportTemplateModelView[] ReportTemplates
    {
        get { return [ProjectModelView.GetInstance.GetReportTemplate(ReportFunctionType.LoadWiringReport)]; }
    }
}
