/*
 * Joins several report paginators into one sequence of pages. The list constructor builds a
 * paginator for each report, flattens nested packages and drops empty reports while keeping a
 * running page count. Page requests are routed by walking the list and summing page counts until
 * the owning paginator is found. That lookup also sets the owner's start number, which it uses for
 * its footer numbers, so a child's start number is only current after a lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class MultipleReportPaginator : Paginator
	{
		/// <summary>
		/// Child paginators in page order, flattened so each entry stands for a single report.
		/// </summary>
		public IList<Paginator> ReportPaginators { get; private set; }

		/// <summary>
		/// Computes the number of pages in this document.
		/// Override this method in subclasses to improve performance.
		/// </summary>
		public override void ComputePageCount()
		{
			// Sum of the child page counts; both constructors call this last, once the list is
			// complete.
			pageCount = 0;
			foreach (var reportPaginator in ReportPaginators)
			{
				pageCount += reportPaginator.PageCount;
			}
		}

		/// <summary>
		/// Before each report other than the package summary is laid out, the callback receives its
		/// table-of-contents name.
		/// </summary>
		public MultipleReportPaginator(IList<ReportDocumentBase> reportDocumentList, Action<string> onReportLayoutStarting = null)
		{
			ReportPaginators = new List<Paginator>();
			int currentPageCount = 0;

			foreach (var reportDocument in reportDocumentList)
			{
                if (!(reportDocument is ReportPackageReportDocument) && onReportLayoutStarting != null)
                {
                    onReportLayoutStarting(reportDocument.NameInTOC);
                }

				Paginator reportPaginator;

                // These report types are given the running page count and that count plus one, so
                // their pages follow the pages already added.
                var reportDocumentOneLine = reportDocument as OneLineReportFixedDocument;
                if (reportDocumentOneLine != null)
                {
                    reportPaginator = reportDocumentOneLine.GetReportPaginator(currentPageCount, currentPageCount + 1);
                }
                else
                {
                    var reportDocumentControlIntent = reportDocument as ControlIntentReportFixedDocument;
                    if (reportDocumentControlIntent != null)
                    {
                        reportPaginator = reportDocumentControlIntent.GetReportPaginator(currentPageCount, currentPageCount + 1);
                    }
                    else
                    {
                        var reportDocumentRiser = reportDocument as Riser.RiserReportFixedDocument;
                        if (reportDocumentRiser != null)
                        {
                            reportPaginator = reportDocumentRiser.GetReportPaginator(currentPageCount, currentPageCount + 1);
                        }
                        else
                        {
                            var reportDocumentPoEConnection = reportDocument as PoEConnectionReportDocument;
                            if (reportDocumentPoEConnection != null)
                            {
                                reportPaginator = reportDocumentPoEConnection.GetReportPaginator((ushort)currentPageCount, (ushort)(currentPageCount + 1));
                            }
                            else if (reportDocument is ReportPackageReportDocument)
                            {
                                // The package summary is wrapped directly and becomes this
                                // paginator's document.
                                reportPaginator = new ReportPaginator(reportDocument);
                                this.document = reportDocument;
                            }
                            else
                            {
                                reportPaginator = reportDocument.GetReportPaginator();
                            }
                        }
                    }
                }

				// A nested package is flattened: each of its children is added on its own,
				// counted, and given this report's page-number setting.
				var multipleReportPaginator = reportPaginator as MultipleReportPaginator;
				if (multipleReportPaginator != null)
				{
					foreach (var rp in multipleReportPaginator.ReportPaginators)
					{
						currentPageCount = this.AddPaginator(currentPageCount, reportDocument, rp);
					}
				}
				else
				{
					if (reportPaginator != null)
						currentPageCount = this.AddPaginator(currentPageCount, reportDocument, reportPaginator);
				}
			}

			ComputePageCount();
		}

		/// <summary>
		/// Reports with an empty document are skipped and add no pages. Otherwise the paginator is
		/// added, takes the report's page-number flag, and the count returned is advanced by its
		/// pages.
		/// </summary>
		private int AddPaginator(int currentPageCount, ReportDocumentBase reportDocument, Paginator paginator)
		{
			if (!paginator.Document.IsEmpty)
			{
				currentPageCount += paginator.PageCount;
				paginator.PrintPageNumbers = reportDocument.PrintPageNumbers;
				ReportPaginators.Add(paginator);
			}
			return currentPageCount;
		}

		/// <summary>
		/// Combines existing paginators under one document, flattening nested ones and skipping
		/// nulls.
		/// </summary>
		public MultipleReportPaginator(ReportDocumentBase reportDocument, params Paginator[] paginators)
		{
			document = reportDocument;
			ReportPaginators = new List<Paginator>();

			foreach (var paginator in paginators)
			{
				if (paginator is MultipleReportPaginator)
				{
					foreach (var p in ((MultipleReportPaginator)paginator).ReportPaginators)
					{
						ReportPaginators.Add(p);
					}
				}
				else
				{
					if (paginator != null)
						ReportPaginators.Add(paginator);
				}
			}

			ComputePageCount();
		}

		/// <summary>
		/// Gets the document page in the pagination thas is related to the
		/// document page numbered by pageNumber. The page numbers are 0-based.
		/// </summary>
		/// <param name="pageNumber"></param>
		/// <returns></returns>
		public override DocumentPage GetPage(int pageNumber)
		{
			DocumentPage result;

			var paginator = GetPaginatorFromPageNumber(pageNumber);

			// An index past the last page yields DocumentPage.Missing, and PageSize follows the
			// page most recently returned.
			result = paginator == null ? DocumentPage.Missing : paginator.GetPage(StartPageNumber + pageNumber - paginator.StartPageNumber);
			PageSize = result.Size;
			return result;
		}

		public override FixedPage GetFixedPage(int pageNumber)
		{
			var paginator = GetPaginatorFromPageNumber(pageNumber);

			if (paginator != null)
			{
				return paginator.GetFixedPage(StartPageNumber + pageNumber - paginator.StartPageNumber);
			}
			else
			{
				// An index outside every report gets an empty FixedPage instead of null.
				return new FixedPage();
			}
		}

		public override IList<string> GetDocumentPathsForExport()
		{
			return GetDocumentPathsForExport(null);
		}

		/// <summary>
		/// Collects each child's export paths in page order. The callback gets the name of each
		/// named report other than the package summary before its paths are generated.
		/// </summary>
		public IList<string> GetDocumentPathsForExport(Action<string> onReportExportStarting)
		{
			var outputDocumentPaths = new List<string>();

			foreach (Paginator p in this.ReportPaginators)
			{
				if (!(p.Document is ReportPackageReportDocument) &&
					!String.IsNullOrEmpty(p.Document.NameInTOC) && onReportExportStarting != null)
				{
					onReportExportStarting(p.Document.NameInTOC);
				}

				outputDocumentPaths.AddRange(p.GetDocumentPathsForExport());
			}

			return outputDocumentPaths;
		}

		public override Visual GetVisual(int pageNumber)
		{
			var paginator = GetPaginatorFromPageNumber(pageNumber);

			if (paginator != null)
			{
				// Converts the package index into the child's own index by subtracting the start
				// number the lookup just set.
				return paginator.GetVisual(pageNumber - paginator.StartPageNumber);
			}
			else
			{
				return new UIElement();
			}
		}

		public void GetOneLineRange(out int startPage, out int endPage)
		{
			startPage = -1;
			endPage = -1;

			// SingleOrDefault throws if there is more than one one-line paginator; with none, both
			// outputs stay -1. For example, a start number of 4 and 3 pages give the 0-based range
			// 3 to 5.
			var paginator = ReportPaginators.SingleOrDefault(p => p is OneLineReportFixedPaginator);

			if (paginator != null)
			{
				startPage = paginator.Document.StartingPageNumberInReportPackage - 1;
                endPage = startPage + paginator.PageCount - 1;
			}
		}

		/// <summary>
		/// Returns the first paginator matching an engraving, one-line or control intent report, or
		/// null for any other type or when nothing matches.
		/// </summary>
		public Paginator GetFixedReportPaginator(ReportType reportType)
		{
			Paginator paginator = null;

			if (reportType == ReportType.Engraving)
			{
				paginator = ReportPaginators.FirstOrDefault(p => p is FixedPaginator && p.Document is EngravingReportFixedDocument);
			}
			else if (reportType == ReportType.OneLine)
			{
				paginator = ReportPaginators.FirstOrDefault(p => p is OneLineReportFixedPaginator);
			}
			else if (reportType == ReportType.ControlIntent)
			{
				paginator = ReportPaginators.FirstOrDefault(p => p is ControlIntentReportFixedPaginator);
			}

			return paginator;
		}

		/// <summary>
		/// Walks the children, summing page counts; the first whose running total covers the index
		/// owns the page, and its start number becomes this start plus the pages before it. For
		/// example, with counts 3 and 5, index 4 passes the first (last index 2) and lands in the
		/// second (total 8), whose start becomes 0 + 8 - 5 = 3. Returns null past the last page.
		/// </summary>
		private Paginator GetPaginatorFromPageNumber(int pageNumber)
		{
			int count = 0;

			foreach (Paginator rp in ReportPaginators)
			{
				count += rp.PageCount;
				if (count - 1 >= pageNumber)
				{
					Paginator pagt = rp;
					rp.StartPageNumber = StartPageNumber + count - rp.PageCount;
					return pagt;
				}
			}

			return null;
		}
	}
}
