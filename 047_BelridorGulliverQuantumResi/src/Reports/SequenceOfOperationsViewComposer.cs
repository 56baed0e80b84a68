/*
 * Container composer for the sequence of operations report: it places the parameter panel composer in
 * "ReportParameterRegion" and names both the container and the inner report view
 * "SequenceOfOperationsReportView", the name the application context registers both views under.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class SequenceOfOperationsViewComposer : ReportContainerViewComposer
    {
        public SequenceOfOperationsViewComposer(SequenceOfOperationsViewModel sequenceOfOperationsReportViewModel, ViewComposer<SequenceOfOperationsReportParametersViewModel, SequenceOfOperationsReportParametersView> sequenceOfOperationsReportParametersViewComposer, ReportViewComposer reportViewComposer) : base(sequenceOfOperationsReportViewModel, reportViewComposer)
        {
            AddViewComposerToRegion("ReportParameterRegion", sequenceOfOperationsReportParametersViewComposer);
            reportViewComposer.ViewName = "SequenceOfOperationsReportView";
            ViewName = "SequenceOfOperationsReportView";
        }
    }
}
