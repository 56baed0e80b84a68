/*
 * Assembles the spec-sheets cover report screen from the container view model, its report view
 * composer, and the parameters view, which is composed into the ReportParameterRegion. The report
 * view and the container are both given the view name SpecSheetsCoverReportView.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    using ModelViews;
    using UIFramework.WpfCore;

    public class SpecSheetsCoverViewComposer : ReportContainerViewComposer
    {
        public SpecSheetsCoverViewComposer(SpecSheetsCoverReportViewModel specSheetsCoverViewModel,
            ViewComposer<SpecSheetsCoverReportParametersViewModel, SpecSheetsCoverReportParametersView> specSheetsReportParametersViewComposer, 
            ReportViewComposer reportViewComposer)
            : base(specSheetsCoverViewModel, reportViewComposer)
        {
            //Compose the product included or excluded
            this.AddViewComposerToRegion("ReportParameterRegion", new ViewComposer[] { specSheetsReportParametersViewComposer });
            reportViewComposer.ViewName = "SpecSheetsCoverReportView";
            this.ViewName = "SpecSheetsCoverReportView";
        }
    }
}
