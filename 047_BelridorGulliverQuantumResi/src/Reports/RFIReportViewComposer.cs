/*
 * Assembles the RFI report screen from the shared report container, placing the RFI parameters
 * view in ReportParameterRegion.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    using Belridor.Gulliver.UIFramework.WpfCore;
    public class RFIReportViewComposer : ReportContainerViewComposer
    {
        #region Constructors -------------------------------------

        public RFIReportViewComposer(RFIReportViewModel RFIReportViewModel, ViewComposer<RFIReportParametersViewModel, RFIReportParametersView> rfiParametersViewComposer, ReportViewComposer reportViewComposer)
            : base(RFIReportViewModel, reportViewComposer)
        {
            this.AddViewComposerToRegion("ReportParameterRegion", rfiParametersViewComposer);
            // The inner report view and this container both take the name RFIReportView.
            reportViewComposer.ViewName = "RFIReportView";
            this.ViewName = "RFIReportView";
        }

        #endregion
    }
}
