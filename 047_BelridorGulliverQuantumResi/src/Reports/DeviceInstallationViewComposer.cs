/*
 * Puts together the device installation report screen from the view model, the parameter panel
 * composer and the shared report view composer.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.Infrastructure.ReportingFramework;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class DeviceInstallationViewComposer : ReportContainerViewComposer
    {
        public DeviceInstallationViewComposer(DeviceInstallationViewModel deviceInstallationViewModel, ViewComposer<DeviceInstallationReportParametersViewModel, DeviceInstallationReportParametersView> deviceInstallationReportParametersViewComposer,
                                            ReportViewComposer reportViewComposer)
            : base(deviceInstallationViewModel, reportViewComposer)
            {

            // Places the parameter panel in the region named "ReportParameterRegion" of the
            // container view.
            AddViewComposerToRegion("ReportParameterRegion", deviceInstallationReportParametersViewComposer);

            // The inner report view and this container are given the same view name.
            reportViewComposer.ViewName = "DeviceInstallationReportView";
            ViewName = "DeviceInstallationReportView";
        }
    }
}
