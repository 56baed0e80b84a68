/*
 * Points the report container at the current project's single RFI report template; every read
 * builds a new one-element array.
 */
using Belridor.Gulliver.Infrastructure.ReportingFramework;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class RFIReportViewModel : ReportContainerViewModel
    {
        #region Properties :: Protected :: Overridden

        protected override ReportTemplateModelView[] ReportTemplates
        {
            get
            {
                return new[] { ProjectModelView.GetInstance.GetReportTemplate(ReportFunctionType.RFIReport) };
            }
        }
        #endregion
    }
}
