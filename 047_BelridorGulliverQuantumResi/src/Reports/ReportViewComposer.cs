/*
 * Builds the report view for a ReportViewModel by asking ServiceLocator for a ReportView under
 * this composer's view name.
 */
using Belridor.Gulliver.QuantumResi.Reports;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class ReportViewComposer : ViewComposer
    {
        public ReportViewComposer(ReportViewModel ReportViewModel) : base(ReportViewModel)
        {
        }

        protected override IView CreateView()
        {
            return ServiceLocator.GetView(typeof(ReportView), ViewName);
        }
    }
}
