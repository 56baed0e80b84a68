using System.Windows;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ReportingFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// View model for the BallastLinkSchedule report container.
    /// </summary>
    public class BallastLinkScheduleReportViewModel : ReportContainerViewModel
    {
        /// <summary>
        /// Gets the report templates for this report.
        /// </summary>
        protected override ReportTemplateModelView[] ReportTemplates => new ReportTemplateModelView[] { ProjectModelView.GetInstance.GetReportTemplate(ReportFunctionType.BallastLinkScheduleReport) };
    }
}
