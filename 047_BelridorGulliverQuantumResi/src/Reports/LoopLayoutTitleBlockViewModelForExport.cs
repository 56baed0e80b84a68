/*
 * Reuses the title-block logic unchanged and only points it at the export report data singletons.
 */
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.QuantumResi.Reports;

public class LoopLayoutTitleBlockViewModelForExport : LoopLayoutTitleBlockViewModel
{
	protected override IGraphicalReportLayoutData GraphicalLayoutReportData => Singleton<LoopLayoutReportDataForExport>.Instance;

	protected override IGraphicalReportCommonData ReportCommonData => Singleton<LoopLayoutReportCommonDataForExport>.Instance;
}
