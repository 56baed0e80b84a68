/*
 * Builds the engraving order submission screen by handing the view model to the base composer and
 * placing a ReportViewComposer in the "EngravingBOMReportRegion", so the report renders inside
 * this view.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.QuantumResi.Reports;
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi
{
    public class EngravingOrderSubmissionViewComposer : CompositeViewComposer<EngravingOrderSubmissionView>
    {
        public EngravingOrderSubmissionViewComposer(EngravingOrderSubmissionViewModel engravingOrderSubmissionViewModel, ReportViewComposer EngravingOrderSubmissionViewComposer)
            : base(engravingOrderSubmissionViewModel)
        {
            // The nested report composer is given the same view name as this composer.
            EngravingOrderSubmissionViewComposer.ViewName = "EngravingOrderSubmissionView";
            this.AddViewComposerToRegion("EngravingBOMReportRegion", EngravingOrderSubmissionViewComposer);
            this.ViewName = "EngravingOrderSubmissionView";
        }
    }
}
