/*
 * Builds the export version of the title block content once, in the constructor, from the export
 * singleton's state: a default-graphics notice page comes first, then general notes when no floor
 * plan is selected, otherwise the export floor plan composer. Nothing reloads afterwards, and Load
 * only hands off to the base isolated-scope load.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class LetterSizeTitleBlockContentViewComposerForExport : CompositeViewComposer<LetterSizeTitleBlockContentView>
    {
        public LetterSizeTitleBlockContentViewComposerForExport(LoopLayoutTitleBlockViewModelForExport loopLayoutTitleBlockViewModel)
            : base(loopLayoutTitleBlockViewModel)
        {
            // Checked before the floor plan, so a notice page shows the notice even when a floor
            // plan is also selected.
            if (Singleton<LoopLayoutReportCommonDataForExport>.Instance.SelectedPage is DefaultGraphicsNotice)
            {
                this.AddViewComposerToRegion("LoopLayoutLetterSizeContentRegion", new ViewComposer[]
                {
                    this.ServiceLocator.GetViewComposer<LoopLayoutDefaultGraphicNoticeViewComposer>()
                });
                return;
            }
            if (Singleton<LoopLayoutReportCommonDataForExport>.Instance.SelectedGraphicalFloorPlan == null)
            {
                this.AddViewComposerToRegion("LoopLayoutLetterSizeContentRegion", new ViewComposer[]
                {
                    this.ServiceLocator.GetViewComposer<LoopLayoutTitleBlockViewModelForExport, LetterSizeGeneralNotesContentView>()
                });
                return;
            }
            this.AddViewComposerToRegion("LoopLayoutLetterSizeContentRegion", new ViewComposer[]
            {
                this.ServiceLocator.GetViewComposer<LetterSizeFloorPlanContentViewComposerForExport>()
            });
        }
        public void Load()
        {
            base.LoadIntoIsolatedScope();
        }
    }
}
