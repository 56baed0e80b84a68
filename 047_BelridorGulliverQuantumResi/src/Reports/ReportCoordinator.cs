/*
 * Turns a report type into a paginator and then into a PDF file. BuildPaginator gets the document
 * for the report type, attaches the package layout callback when the document is a report package,
 * applies page-numbering settings and paginates, checking the shared cancellation token before and
 * after. ExportPaginatorToPdf takes that paginator, first downloads spec sheets when a
 * multi-report paginator contains a spec-sheet cover, and then collects the document paths and
 * prints them into one PDF.
 */
using System;
using System.Linq;
using System.Threading;
using System.Collections.Generic;

using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Reports.SpecSheets;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.QuantumResi.Reports;
/// <summary>
/// Handles report pagination, export, and packaging flow.
/// </summary>
[BelridorLogging]
public static partial class ReportCoordinator
{
	/// <summary>
	/// Builds a paginator for the given report type with optional cover page or custom page numbering.
	/// </summary>
	/// <param name="reportType">The report type to build a paginator for.</param>
	/// <param name="printCoverPage">Whether to print a cover page, if applicable.</param>
	/// <param name="reportTemplates">The report template model views to use, if applicable.</param>
	/// <param name="startingPageNumber">The starting page number for page numbering.</param>
	/// <param name="printPageNumbers">Whether to print page numbers.</param>
	/// <returns>The paginator for the report.</returns>
	public static Paginator BuildPaginator(ReportType reportType, bool printCoverPage, ReportTemplateModelView[] reportTemplates, int startingPageNumber = 0, bool printPageNumbers = true, Action<string> onPackageReportLayoutStarting = null)
	{
		Log.LogInformation("Paginating {ReportType} (coverPage={PrintCoverPage}, startingPage={StartingPageNumber}, pageNumbers={PrintPageNumbers})", reportType, printCoverPage, startingPageNumber, printPageNumbers);
		// Autosave is disabled for the whole pagination and restored when the block exits,
		// including when cancellation throws.
		using (AutoSaveManager.Instance.DisableBlock())
		{
			ReportDocumentBase document = reportType.GetDocument(printCoverPage, reportTemplates);

			if (document is ReportPackageReportDocument reportPackage)
			{
				// Only report package documents receive the layout-starting callback; for other
				// documents the argument is ignored.
				reportPackage.OnReportLayoutStarting = onPackageReportLayoutStarting;
			}

			// Cancellation is checked after the document is built and again after pagination, so a
			// cancelled request throws OperationCanceledException instead of returning a
			// paginator.
			Singleton<ReportCancellationTokenProvider>.Instance.Token.ThrowIfCancellationRequested();

			// Both settings must be applied before GetReportPaginator, which builds the pages from
			// them.
			document.StartingPageNumber = startingPageNumber;
			document.PrintPageNumbers = printPageNumbers;
			Paginator paginator = document.GetReportPaginator();

			Singleton<ReportCancellationTokenProvider>.Instance.Token.ThrowIfCancellationRequested();

			return paginator;
		}
	}
	/// <summary>
	/// Prints a prepared paginator to PDF.
	/// </summary>
	/// <param name="paginator">The paginator containing the prepared document pages.</param>
	/// <param name="outputPath">The output path for the PDF.</param>
	/// <param name="openPdf">Whether to open PDF after generation.</param>
	/// <param name="watcher">The download status manager to display progress notifications for spec sheet downloads.</param>
	/// <param name="ct">The cancellation token.</param>
	/// <returns>True when export succeeds. False if specsheet prep fails.</returns>
	public static bool ExportPaginatorToPdf(Paginator paginator, string outputPath, bool openPdf, IDownloadStatusWatcher watcher, CancellationToken ct = default, Action<string> onPackageReportExportStarting = null)
	{
		Log.LogInformation("Exporting {PaginatorType} to {OutputPath} (openPdf={OpenPdf})", paginator.GetType().Name, outputPath, openPdf);
		// Note: This method can run on a background thread; no UI authorization checks here.
		IList<string> filesToPrint;
		// Only a multi-report paginator can hold a spec-sheet section and pass the package export
		// callback; a single paginator exports its own paths.
		if (paginator is MultipleReportPaginator reportPaginator)
		{
			// Handle spec sheet download before starting the spool
			var specReportPaginator = reportPaginator.ReportPaginators.OfType<ReportPreviewPaginator>().FirstOrDefault(p => ((PreviewReportDocument)p.Document).ReportType == ReportType.SpecSheetsCover);
			if (specReportPaginator is not null)
			{
				var prepResult = new SpecSheetUtility().PrepareSpecSheetForPrinting(specReportPaginator, watcher, ct);
				// Only the Failed state stops the export; every other download state continues to
				// printing.
				if (prepResult == SpecSheetDownloadState.Failed)
				{
					return false;
				}
			}
			filesToPrint = reportPaginator.GetDocumentPathsForExport(onPackageReportExportStarting);
		}
		else
		{
			filesToPrint = paginator.GetDocumentPathsForExport();
		}

		// The document of the paginator passed in prints every collected path into the single
		// output file.
		paginator.Document.PrintToPdf(filesToPrint, outputPath, openPdf);

		return true;
	}
	// ReSharper disable once InconsistentNaming - Must use "Log" as property name to use BelridorLogging source generator.
	private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
	private class LogT { }
}
