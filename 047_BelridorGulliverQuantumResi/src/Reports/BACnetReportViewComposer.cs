/*
 * Composes the BACnet report container from its view model and report view composer, puts the
 * parameters view composer in "ReportParameterRegion", and names both itself and the inner
 * composer "BACnetReportView".
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class BACnetReportViewComposer : ReportContainerViewComposer
    {
        public BACnetReportViewComposer(BACnetReportViewModel objBACnetReportViewModel,
                                        ViewComposer<BACnetReportParametersViewModel, BACnetReportParametersView> objBACnetParametersViewComposer,
                                       ReportViewComposer reportViewComposer)
            : base(objBACnetReportViewModel, reportViewComposer)
        {
            AddViewComposerToRegion("ReportParameterRegion", new ViewComposer[] { objBACnetParametersViewComposer });
            reportViewComposer.ViewName = "BACnetReportView";
            ViewName = "BACnetReportView";
        }
    }
}
