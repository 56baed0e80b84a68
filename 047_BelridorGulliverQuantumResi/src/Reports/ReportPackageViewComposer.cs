/*
 * Sets up the report package screen: it registers the parameters composer in
 * "ReportParameterRegion" and gives this composer and the report composer the view name
 * "ReportPackageReportView".
 */
using Belridor.Gulliver.Quote.Common;

namespace Belridor.Gulliver.QuantumResi.Reports
{
	public class ReportPackageViewComposer : ReportContainerViewComposer
	{
		public ReportPackageViewComposer(ReportPackageViewModel reportPackageViewModel,
										 ReportPackageParametersViewComposer reportPackageParametersViewComposer,
										 ReportPackageReportViewComposer reportViewComposer)
			:base(reportPackageViewModel,reportViewComposer)
		{
			this.AddViewComposerToRegion("ReportParameterRegion", reportPackageParametersViewComposer);
			reportViewComposer.ViewName = "ReportPackageReportView";
			this.ViewName = "ReportPackageReportView";
		}

	}
}
