/*
 * Composes the engraving report view from child view composers. The icon composer always fills its
 * region, while the report composer fills its region only when the configured product type fails
 * IsQuantumResiOrRadioRa3. Initialize then prepares the review dialog.
 */
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;



namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class EngravingReportViewComposer : CompositeViewComposer<EngravingReportView>
    {
        public EngravingReportViewComposer(EngravingReportViewModel EngravingReportViewModel, ReportViewComposer engravingReportViewComposer,
                                           ViewComposer<EngravingPopupViewModel, EngravingPopupUserControl> engravingReportIconViewComposer) : base(EngravingReportViewModel)
        {
            engravingReportViewComposer.ViewName = nameof(EngravingReportView);
            AddViewComposerToRegion("EngravingReportIconViewRegion", engravingReportIconViewComposer);
            // The report composer is still named before this check, even when the check leaves it
            // out of every region.
            if (!GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
            {
                AddViewComposerToRegion("EngravingReportRegion", engravingReportViewComposer);
            }
            RegisterViewAsPopUp<ProjectDetailViewModel, ProjectDetailView>(nameof(ProjectDetailView), null);
            engravingReportIconViewComposer.ViewName = "EngravingIconsAvailableForEngravingButtonControl";
            ViewName = nameof(EngravingReportView);
        }

        public override void Initialize()
        {
            base.Initialize();
            // Runs only after base initialization has completed.
            ServiceLocator.GetDialogService().PrepareDialog("EngravingReportReviewView");
        }
    }
}
