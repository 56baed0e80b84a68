/*
 * Gives the device installation report container the report template registered for the
 * DeviceInstallationReport function in the current project.
 */
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.DomainObjects.Reports.RuntimeReports;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class DeviceInstallationViewModel : ReportContainerViewModel
    {
        protected override ReportTemplateModelView[] ReportTemplates
        {
            get
            {
                // Each read builds a new one-element array around the template looked up in the
                // ProjectModelView instance.
                return new ReportTemplateModelView[] { ProjectModelView.GetInstance.GetReportTemplate(Infrastructure.ReportingFramework.ReportFunctionType.DeviceInstallationReport) };
            }
        }
    }
}
