/*
 * Composes the engraving report review dialog. A ReportViewComposer is placed in "ReportRegion"
 * and shares the view name "EngravingReportReviewView", which is the name the submission view
 * model prepares and the review's close command closes.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.QuantumResi.Reports;
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi
{
    public class EngravingReportReviewViewComposer : CompositeViewComposer<EngravingReportReviewView>
    {
        public EngravingReportReviewViewComposer(EngravingReportReviewViewModel engravingReportReviewViewModel, ReportViewComposer EngravingReportReviewViewComposer)
            : base(engravingReportReviewViewModel)
        {
            EngravingReportReviewViewComposer.ViewName = "EngravingReportReviewView";
            this.AddViewComposerToRegion("ReportRegion", EngravingReportReviewViewComposer);
            this.ViewName = "EngravingReportReviewView";
        }

        /// <summary>
        /// The view is resolved through the service locator by its type.
        /// </summary>
        protected override IView CreateView()
        {
            return this.ServiceLocator.GetView(typeof(EngravingReportReviewView));
        }
    }
}
