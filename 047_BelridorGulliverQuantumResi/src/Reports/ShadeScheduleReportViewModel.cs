/*
 * Supplies the report container with exactly one template, the project's shade schedule template,
 * fetched again on every read of ReportTemplates.
 */
namespace Belridor.Gulliver.QuantumResi.Reports;

using Belridor.Gulliver.Infrastructure.ReportingFramework;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;

/// <summary>
/// View Model for Shade Schedule Report
/// </summary>
public class ShadeScheduleReportViewModel : ReportContainerViewModel
{
    /// <summary>
    /// Gets the report templates.
    /// </summary>
    /// <value>
    /// The report templates.
    /// </value>
    protected override ReportTemplateModelView[] ReportTemplates
    {
        get { return [ProjectModelView.GetInstance.GetReportTemplate(ReportFunctionType.ShadeSchedule)]; }
    }
}
