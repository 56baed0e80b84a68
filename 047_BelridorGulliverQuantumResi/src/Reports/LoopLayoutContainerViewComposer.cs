/*
 * Builds the loop-layout report container: the container view model gets the report view in
 * ReportRegion and the parameters view in ReportParameterRegion, and the composite view is named
 * LoopLayoutReportContainerView.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.QuantumResi.Reports;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class LoopLayoutContainerViewComposer: CompositeViewComposer<ReportContainerView>
    {
        public LoopLayoutContainerViewComposer(LoopLayoutContainerViewModel loopLayoutViewModel, LoopLayoutReportViewComposer loopLayoutReportViewComposer,
                                               ViewComposer<LoopLayoutReportParametersViewModel, LoopLayoutReportParametersView> loopLayoutReportParametersViewComposer)
            : base(loopLayoutViewModel)
        {
            AddViewComposerToRegion("ReportRegion", loopLayoutReportViewComposer);
            AddViewComposerToRegion("ReportParameterRegion", loopLayoutReportParametersViewComposer);
            ViewName = "LoopLayoutReportContainerView";
        }
    }
}
