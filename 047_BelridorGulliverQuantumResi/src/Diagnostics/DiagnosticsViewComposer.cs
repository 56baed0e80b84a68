/*
 * Builds the diagnostics screen by binding each DiagnosticsAction to a tab in the region named
 * DiagnosticsContentRegion, so choosing an action shows its matching content view. Seven tabs are
 * built by their own composers, while the activity report tab is built from a view model and view
 * pair. Whenever a tab's content loads, the composer first publishes an application-level
 * selection of the Diagnostics main tab and then lets the base class make that tab current.
 */
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Diagnostics.DiagnosticsActivityReport.Content;
using Belridor.Gulliver.QuantumResi.Main;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.Diagnostics
{
    public class DiagnosticsViewComposer : ActionSelectCompositeViewComposer<DiagnosticsView, DiagnosticsAction>
    {
        public DiagnosticsViewComposer(DiagnosticsViewModel diagnosticsViewModel) : base(diagnosticsViewModel)
        {
            RegisterTabbedRegion("DiagnosticsContentRegion", region => {
                region.RegisterTab<DiagnosticDeviceContentViewComposer>(DiagnosticsAction.DiagnoseDevices, "DiagnosticDeviceContentView");
                region.RegisterTab<DiagnosticsSensorContentViewComposer>(DiagnosticsAction.DiagnoseSensors, "DiagnosticsSensorContentView");
                region.RegisterTab<DiagnosticsSensorReadingViewComposer>(DiagnosticsAction.SensorReading, "DiagnosticsSensorReadingView");
                region.RegisterTab<DiagnosticsBallastContentViewComposer>(DiagnosticsAction.DiagnoseBallasts, "DiagnosticsBallastContentView");
                region.RegisterTab<DiagnosticsDMXLoadsContentViewComposer>(DiagnosticsAction.DiagnoseDMXLoads, "DiagnosticsDMXLoadsContentView");
                region.RegisterTab<DiagnosticsLeapDevicesContentViewComposer>(DiagnosticsAction.DiagnoseClearConnectTypeXLoads, "DiagnosticsLeapDevicesContentView");
                region.RegisterTab<DiagnosticsIdentifyLoadsContentViewComposer>(DiagnosticsAction.DiagnoseIndividualLoads, "DiagnosticsIdentifyLoadsContentView");
                // The activity report is registered by its view model and view types directly, not
                // through a dedicated composer like the other tabs.
                region.RegisterTab<ActivityReportContentViewModel, ActivityReportContentView>(DiagnosticsAction.DiagnoseActvityReport, "ActivityReportContentView");

            });
        }

        protected override void OnTabContentLoaded(TabbedContent content)
        {
            // Runs on every tab load, so any content loading here also marks Diagnostics as the
            // selected main tab in the Application context.
            base.EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(new UIEventArgs(UIContext.Application, ApplicationMainTab.Diagnostics));
            // Call the base implementation now so that the tab associated with the loaded content is made the current tab
            base.OnTabContentLoaded(content);
        }
    }
}
