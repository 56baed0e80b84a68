/*
 * Report generation stages; every stage after Unknown carries the progress-dialog text shown for
 * it.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.ProgressNotifier
{
	/// <summary>
	/// This enumeration Defines the possible stages wherein we need to inform the user about what's going on during the 
	/// report generation process.
	/// </summary>
	public enum ReportGenerationStage
	{
		/// <summary>
		/// Unknown is zero and has no display text attached.
		/// </summary>
		Unknown,
		[I18NInformation(ResourceIndex.ProgressDialogReportingGenerating)]
		Generating,
		[I18NInformation(ResourceIndex.ProgressDialogReportingExporting)]
		Exporting,
		[I18NInformation(ResourceIndex.ProgressDialogReportingMerging)]
		Merging,
		// members named by 047, written here; numbers not in the first commit
		CreatingDxfFile = 4,
		DxfData = 5,
		DxfExport = 6,
		Export = 7,
		PerformingLayout = 8,
		RenderingDxf = 9,
		ReportData = 10
	}
}
