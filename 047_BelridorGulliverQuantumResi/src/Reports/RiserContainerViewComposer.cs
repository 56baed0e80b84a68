/*
 * Assembles the riser report screen from the shared report container, placing the riser parameters
 * view in ReportParameterRegion.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    using Belridor.Gulliver.UIFramework.WpfCore;
    internal class RiserContainerViewComposer : ReportContainerViewComposer
    {
        #region Constructors -------------------------------------

        public RiserContainerViewComposer(RiserReportViewModel controlIntentViewModel, ViewComposer<RiserReportParametersViewModel, RiserReportParametersView> controlIntentReportParametersViewComposer, ReportViewComposer reportViewComposer)
            : base(controlIntentViewModel, reportViewComposer)
        {
            this.AddViewComposerToRegion("ReportParameterRegion", controlIntentReportParametersViewComposer);
            // The inner report view and this container both take the name RiserReportView, as the
            // RFI composer does with its own view name.
            reportViewComposer.ViewName = "RiserReportView";
            this.ViewName = "RiserReportView";
        }

        #endregion
    }
}
