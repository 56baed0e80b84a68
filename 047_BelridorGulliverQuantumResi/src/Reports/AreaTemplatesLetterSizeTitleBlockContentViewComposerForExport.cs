/*
 * Builds the letter-size title block content for PDF export in a single pass in the constructor,
 * with no event subscriptions. It reads the export data singleton rather than the view data. It
 * then places either the general-notes view or the export floor-plan composer into
 * LoopLayoutLetterSizeContentRegion, depending on whether a graphical floor plan is selected.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    using Belridor.Gulliver.CoreInfrastructure;
    using Belridor.Gulliver.UIFramework.WpfCore;

    /// <summary>ViewComposer which loads only the required ViewComposers for exporting content to PDF - [ Inner Most ]</summary>
    public class AreaTemplatesLetterSizeTitleBlockContentViewComposerForExport : CompositeViewComposer<AreaTemplatesLetterSizeTitleBlockContentView>
    {
        #region Constructor(s)
        /// <summary>Initializes a new instance of the AreaTemplatesLetterSizeTitleBlockContentViewComposerForExport class.</summary>
        /// <param name="titleBlockViewModel">ViewModel to be used.</param>
        public AreaTemplatesLetterSizeTitleBlockContentViewComposerForExport(AreaTemplatesTitleBlockViewModelForExport titleBlockViewModel)
            : base(titleBlockViewModel)
        {

            // The choice is fixed at construction, so a floor plan selected afterwards does not
            // change this instance.
            if (Singleton<GraphicalAreaTemplatesCommonDataForExport>.Instance.SelectedGraphicalFloorPlan == null)
            {
                this.AddViewComposerToRegion(
                   "LoopLayoutLetterSizeContentRegion",
                   this.ServiceLocator
                      .GetViewComposer<AreaTemplatesTitleBlockViewModelForExport, AreaTemplatesLetterSizeGeneralNotesContentView>());
            }
            else
            {
                this.AddViewComposerToRegion(
                    "LoopLayoutLetterSizeContentRegion",
                    this.ServiceLocator.GetViewComposer<AreaTemplatesLetterSizeFloorPlanContentViewComposerForExport>());
            }
        }
        #endregion
    }
}
