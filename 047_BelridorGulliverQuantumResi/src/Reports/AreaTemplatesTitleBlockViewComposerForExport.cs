/*
 * Assembles the title block for PDF export in one pass at construction. It chooses the D-size or
 * letter-size export content composer from the selected page type in the shared layout data and
 * resolves it through the service locator. Load then calls LoadIntoIsolatedScope on what the
 * constructor composed.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    using Belridor.Gulliver.CoreInfrastructure;
    using Belridor.Gulliver.UIFramework.WpfCore;
    using Belridor.Gulliver.InfoObjects.ReferenceInfo;

    /// <summary>View composer for exporting report title block - [ Outer Most ]</summary>
    public class AreaTemplatesTitleBlockViewComposerForExport : CompositeViewComposer<AreaTemplatesTitleBlockView>
    {
        public AreaTemplatesTitleBlockViewComposerForExport(AreaTemplatesTitleBlockViewModelForExport titleBlockViewModel, ViewComposer<AreaTemplatesLegendViewModelForExport, AreaTemplatesLegendView> legendViewComposer)
            : base(titleBlockViewModel)
        {
            /* Load the content view corresponding to the selected FloorPlanReportPage) */
            if (this.GraphicalLayoutReportData.SelectedFloorPlanReportPageInfo.FloorPlanReportPageType == FloorPlanReportPageType.DSheetFloorPlan ||
                this.GraphicalLayoutReportData.SelectedFloorPlanReportPageInfo.FloorPlanReportPageType == FloorPlanReportPageType.DSheetWithNotes)
            {
                // The same page-type rule applies as in the on-screen title block, so the two
                // D-sheet types take D-size content and anything else takes letter size.
                this.AddViewComposerToRegion(
                    "LoopLayoutTitleBlockContentRegion",
                    this.ServiceLocator.GetViewComposer<AreaTemplatesDSizeTitleBlockContentViewComposerForExport>());
            }
            else
            {
                this.AddViewComposerToRegion(
                   "LoopLayoutTitleBlockContentRegion",
                   this.ServiceLocator.GetViewComposer<AreaTemplatesLetterSizeTitleBlockContentViewComposerForExport>());
            }
        }

        /// <summary>Gets Graphical report data.</summary> 
        private IGraphicalReportLayoutData GraphicalLayoutReportData
        {
            // The property reads the shared layout singleton, so the constructor's choice follows
            // the page selected in the report at that moment.
            get { return Singleton<GraphicalAreaTemplatesReportData>.Instance; }
        }

        public void Load()
        {
            // The content composer is already in its region by the time this runs, because the
            // constructor added it.
            this.LoadIntoIsolatedScope();
        }
    }
}
