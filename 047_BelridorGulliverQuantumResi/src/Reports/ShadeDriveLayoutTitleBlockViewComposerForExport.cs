/*
 * Builds the title block for print and PDF export. The constructor picks the D-size or letter-size
 * export content composer once, from the page type currently selected in the shared shade drive
 * report data. Unlike the on-screen composer, it never switches content afterwards, so it reflects
 * the format set at the time it is created. Load loads it into an isolated scope.
 */
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class ShadeDriveLayoutTitleBlockViewComposerForExport : CompositeViewComposer<ShadeDriveLayoutTitleBlockView>
    {
        #region Overrides of ViewComposer

        public ShadeDriveLayoutTitleBlockViewComposerForExport(ShadeDriveLayoutTitleBlockViewModelForExport titleBlockViewModel, ViewComposer<ShadeDriveLayoutLegendViewModelForExport, ShadeDriveLayoutLegendView> legendViewComposer)
            : base(titleBlockViewModel)
        {
            if ((GraphicalLayoutReportData.SelectedFloorPlanReportPageInfo.FloorPlanReportPageType == FloorPlanReportPageType.DSizeFormat1) ||
                (GraphicalLayoutReportData.SelectedFloorPlanReportPageInfo.FloorPlanReportPageType == FloorPlanReportPageType.DSizeFormat2))
            {
                AddViewComposerToRegion("LoopLayoutTitleBlockContentRegion", ServiceLocator.GetViewComposer<ShadeDriveLayoutDSizeTitleBlockContentViewComposerForExport>());
            }
            else
            {
                AddViewComposerToRegion("LoopLayoutTitleBlockContentRegion", ServiceLocator.GetViewComposer<ShadeDriveLayoutLetterSizeTitleBlockContentViewComposerForExport>());
            }
        }

        #endregion

        private IGraphicalReportLayoutData GraphicalLayoutReportData
        {
            get
            {
                return Singleton<ShadeDriveLayoutReportData>.Instance;
            }
        }

        public void Load()
        {
            this.LoadIntoIsolatedScope();
        }
    }
}
