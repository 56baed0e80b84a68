/*
 * Container composer for the devices report: it places the parameter panel composer in
 * "ReportParameterRegion" and names both the container and the inner report view
 * "DevicesReportView".
 */
#nullable enable
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class DevicesReportViewComposer : ReportContainerViewComposer
    {
        public DevicesReportViewComposer(DevicesReportViewModel devicesReportViewModel, ViewComposer<DevicesReportParametersViewModel, DevicesReportParametersView> devicesReportParametersViewComposer, ReportViewComposer reportViewComposer) : base(devicesReportViewModel, reportViewComposer)
        {
            AddViewComposerToRegion("ReportParameterRegion", devicesReportParametersViewComposer);
            reportViewComposer.ViewName = "DevicesReportView";
            ViewName = "DevicesReportView";
        }
    }
}
