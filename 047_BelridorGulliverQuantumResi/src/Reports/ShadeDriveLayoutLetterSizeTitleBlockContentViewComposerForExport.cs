/*
 * Export counterpart that picks the content once, in the constructor: general notes when the
 * export data has no selected floor plan, and the export floor plan composer otherwise. Nothing
 * here reloads it later, so the export data's floor selection must be set before this composer is
 * built.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class ShadeDriveLayoutLetterSizeTitleBlockContentViewComposerForExport : CompositeViewComposer<ShadeDriveLayoutLetterSizeTitleBlockContentView>
    {
        #region Constructor

        public ShadeDriveLayoutLetterSizeTitleBlockContentViewComposerForExport(ShadeDriveLayoutTitleBlockViewModelForExport titleBlockViewModel)
            : base(titleBlockViewModel)
        {
            if (Singleton<ShadeDriveLayoutCommonDataForExport>.Instance.SelectedGraphicalFloorPlan == null)
            {
                this.AddViewComposerToRegion(RegionNames.LoopLayoutLetterSizeContentRegion, ServiceLocator.GetViewComposer<ShadeDriveLayoutTitleBlockViewModelForExport, ShadeDriveLayoutLetterSizeGeneralNotesContentView>());
            }
            else
            {
                this.AddViewComposerToRegion(RegionNames.LoopLayoutLetterSizeContentRegion, ServiceLocator.GetViewComposer<ShadeDriveLayoutLetterSizeFloorPlanContentViewComposerForExport>());
            }
        }

        #endregion
    }
}
