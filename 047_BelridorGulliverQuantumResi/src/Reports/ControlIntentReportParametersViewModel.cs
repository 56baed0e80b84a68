/*
 * Backs the control-intent report's parameters region: the options every report shares
 * (ReportParametersViewModelBase), for the control-intent report type.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class ControlIntentReportParametersViewModel : ReportParametersViewModelBase
    {
        public override void Initialize()
        {
            base.Initialize();

            ParametersReportType = ReportType.ControlIntent;
        }
    }
}
