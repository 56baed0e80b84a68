/*
 * Builds the title block for print and export, choosing its content once, in the constructor. A
 * DefaultGraphicsNotice selected page takes priority and gets the letter-size block. Otherwise
 * EPortrait or DPortrait in the export data singleton gets the D-size block, and every other page
 * type gets the letter-size block. The choice is fixed at construction, so the selected page and
 * page type must be set before this composer is created. Load then loads its views into an
 * isolated scope.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// LoopLayout TitleBlock Blob ViewComposer for LoopLayoutTitleBlockView binding with view.
    /// </summary>
    public class LoopLayoutTitleBlockViewComposerForExport : CompositeViewComposer<LoopLayoutTitleBlockView>
    {
        #region Constructors

        public LoopLayoutTitleBlockViewComposerForExport(LoopLayoutTitleBlockViewModelForExport loopLayoutTitleBlockViewModel,
                                                         ViewComposer<LoopLayoutLegendViewModelForExport, LoopLayoutLegendView> loopLayoutLegendViewComposer)
            : base(loopLayoutTitleBlockViewModel)
        {
            // Set by LoopLayoutReportDocument.AddDefaultGraphicsNotice before the notice title
            // block is built, which is why this check comes before the page type test.
            if (Singleton<LoopLayoutReportCommonDataForExport>.Instance.SelectedPage is DefaultGraphicsNotice)
            {
                AddViewComposerToRegion("LoopLayoutTitleBlockContentRegion", ServiceLocator.GetViewComposer<LetterSizeTitleBlockContentViewComposerForExport>());
            }
            else if (GraphicalLayoutReportData.SelectedFloorPlanReportPageInfo.FloorPlanReportPageType == InfoObjects.ReferenceInfo.FloorPlanReportPageType.EPortrait ||
                    GraphicalLayoutReportData.SelectedFloorPlanReportPageInfo.FloorPlanReportPageType == InfoObjects.ReferenceInfo.FloorPlanReportPageType.DPortrait)
            {
                // Unlike the preview composer, this reads the export data singleton, not the
                // preview one.
                AddViewComposerToRegion("LoopLayoutTitleBlockContentRegion", ServiceLocator.GetViewComposer<DSizeTitleBlockContentViewComposerForExport>());
            }
            else
            {
                AddViewComposerToRegion("LoopLayoutTitleBlockContentRegion", ServiceLocator.GetViewComposer<LetterSizeTitleBlockContentViewComposerForExport>());
            }
        }

        #endregion

        #region Properties

        private IGraphicalReportLayoutData GraphicalLayoutReportData => Singleton<LoopLayoutReportDataForExport>.Instance;

        #endregion

        #region Methods

        /// <summary>
        /// Loading is a separate step from construction, so the chosen content composer is already
        /// in its region when the views load.
        /// </summary>
        public void Load()
        {
            LoadIntoIsolatedScope();
        }

        #endregion
    }
}
