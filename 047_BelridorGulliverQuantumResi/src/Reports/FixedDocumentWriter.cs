/*
 * Lays report rows out as fixed pages. The DocumentPaginator property builds a FixedPaginator over
 * the report document and this writer, and stores its page count on the document. Write turns that
 * paginator's pages into a FixedDocument. GetPageContent fills one page: it stacks rows from a
 * start index into a Grid until the next row would exceed the page height. Subclasses choose how
 * many rows a page may take, and which model each row uses, through GetEndRecordForIteration and
 * GetPageModel.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using Belridor.Gulliver.CoreInfrastructure;

    /// <summary>
    /// Base implementation of IReportWriter, supposed to create a fixed document images
    /// </summary>
    public class FixedDocumentWriter : FixedReportWriter, IDocumentPaginatorSource
    {
        /// <summary>
        /// Has "WritePageContentAsync" flag value (pass  from constructor)
        /// </summary>
        protected bool writePageContentAsync;

        /// <summary>
        /// Page content width
        /// </summary>
        protected readonly double contentWidth;

        /// <summary>
        /// Report document to generate
        /// </summary>
        protected readonly FixedReportDocumentBase reportDocument;

        /// <summary>
        /// Initializes a new instance of the <see cref="FixedDocumentWriter" /> class
        /// </summary>
        /// <param name="reportDocument">Report document to generate</param>
        /// <param name="dataRows">Data for the document</param>
        /// <param name="columnAccessors">Column accessor sources</param>
        /// <param name="contentWidth">Page content width</param>
        /// <param name="writePageContentAsync">Indicates if the page content should be written asynchronously (currently ignored by this class)</param>
        public FixedDocumentWriter(FixedReportDocumentBase reportDocument, IList dataRows, ICollection<IReportColumnAccessor> columnAccessors, double contentWidth, bool writePageContentAsync)
            : base(dataRows, columnAccessors)
        {
            this.reportDocument = reportDocument;
            this.contentWidth = contentWidth;
            this.writePageContentAsync = writePageContentAsync;
        }

        /// <summary>
        /// Gets document paginator
        /// </summary>
        public virtual DocumentPaginator DocumentPaginator
        {
            get 
            {
                // Each read builds a new paginator and overwrites the document's
                // TotalPageCountInReport.
                FixedPaginator paginator = new FixedPaginator(this.reportDocument, this, null);
                this.reportDocument.TotalPageCountInReport = paginator.PageCount;
                return paginator;
            }
        }

        /// <summary>
        /// Update columns and generate pages based on the provided columns
        /// </summary>
        /// <returns>Fixed document</returns>
        public override object Write()
        {
            FixedDocument result = new FixedDocument();
            // The property is read once and kept, so every page comes from the same paginator.
            Paginator documentPaginator = this.DocumentPaginator as Paginator;
            for (int i = 0; i < documentPaginator.PageCount; i++)
            {
                // Each page is added to the document and attached to its PageContent before
                // UpdateLayout runs, so layout happens with the page in place.
                PageContent pageContent = new PageContent();
                result.Pages.Add(pageContent);
                FixedPage fPage = documentPaginator.GetFixedPage(i);
                ((System.Windows.Markup.IAddChild)pageContent).AddChild(fPage);
                fPage.UpdateLayout();
            }

            return result;
        }

        /// <summary>
        /// Gets the page content for the specified start record number, virtulized because it resides in a background thread
        /// </summary>
        /// <param name="startRecord">Start record for the page</param>
        /// <param name="pageSize">Available size for the </param>
        /// <returns>Page content</returns>
        public ReportPage<UIElement> GetPageContent(int startRecord, Size pageSize)
        {
            return this.GetPageContent(startRecord, pageSize, false);
        }

        /// <summary>
        /// Gets the page content for the specified start record number, virtulized because it resides in a background thread
        /// </summary>
        /// <param name="startRecord">Start record for the page</param>
        /// <param name="pageSize">Available size for the </param>
        /// <param name="countOnly">Flag to decide if we want only count - optimization</param>
        /// <returns>Page content</returns>
        public ReportPage<UIElement> GetPageContent(int startRecord, Size pageSize, bool countOnly)
        {
            // A start index at or past the row count yields null instead of a page; with 10 rows,
            // a start of 10 returns null.
            if (startRecord >= this.dataRows.Count)
            {
                return null;
            }

            Grid page = new Grid();

            // The first value is the index of the last row that fit. With countOnly the grid is
            // still filled but not returned, so the result carries only that index.
            return new ReportPage<System.Windows.UIElement>(this.AddContents(page, startRecord, pageSize),  countOnly ? null : page);
        }

        /// <summary>
        /// Add contents to the grid
        /// </summary>
        /// <param name="grid">Grid</param>
        /// <param name="startRecord">start record</param>
        /// <param name="size">available size for the page</param>
        /// <returns>Actual records, which can fit in page</returns>
        protected virtual int AddContents(Grid grid, int startRecord, Size size)
        {
            double heightOfDataInPage = 0;
            int tmpendRecord = startRecord;
            // endRecord is exclusive. By default all remaining rows are candidates, and a subclass
            // can lower the limit.
            int endRecord = this.GetEndRecordForIteration(startRecord);
            // The shared token is checked before the loop and before each row, and throws
            // OperationCanceledException once cancellation is requested.
            CancellationToken cancellationToken = Singleton<ReportCancellationTokenProvider>.Instance.Token;
            cancellationToken.ThrowIfCancellationRequested();

            for (int i = startRecord; i < endRecord; i++)
            {
                cancellationToken.ThrowIfCancellationRequested();
                double rowHeight = 0;

                // This list is used to store the cell controls. But the same cells should be added only after validating if the row can fit into this page.
                IList<UIElement> cellControls = new List<UIElement>();
                foreach (IReportColumnAccessor accessor in this.columnAccessors)
                {
                    // Each accessor must return a UIElement for the row model. Its DesiredSize is
                    // read without being measured here, so an element that was never measured
                    // counts as 0 high.
                    UIElement control = (UIElement)accessor.GetValue(this.GetPageModel(i));
                    double controlHeight = control.DesiredSize.Height;
                    if (rowHeight < controlHeight)
                    {
                        rowHeight = controlHeight;
                    }

                    cellControls.Add(control);
                }

                // A row is added only while the running height plus the row's tallest cell stays
                // within the page height. For example, on a page 100 high with rows 40 high from
                // index 10, rows 10 and 11 fit (80). Row 12 would reach 120, so the loop stops and
                // 11 is returned. If even the first row is too tall, nothing is added and
                // startRecord is still returned, because tmpendRecord starts there.
                if (heightOfDataInPage + rowHeight > size.Height)
                {
                    break;
                }
                else
                {
                    heightOfDataInPage += rowHeight;
                    tmpendRecord = i;
                }

                // Grid rows are numbered from 0 on each page, as i - startRecord.
                grid.RowDefinitions.Add(new RowDefinition());
                for (int col = 0; col < cellControls.Count; col++)
                {
                    this.AddCell(grid, i - startRecord, col, cellControls[col]);
                }
            }

            return tmpendRecord;
        }

        /// <summary>
        /// Add the specified cell to the grid
        /// </summary>
        /// <param name="grid">grid containing the cell</param>
        /// <param name="row">cell row</param>
        /// <param name="col">cell column</param>
        /// <param name="data">Data (TextBlock/Border)</param>
        protected void AddCell(Grid grid, int row, int col, UIElement data)
        {
            if (grid.ColumnDefinitions.Count <= col)
            {
                grid.ColumnDefinitions.Add(new ColumnDefinition());
            }

            data.SetValue(Grid.RowProperty, row);
            data.SetValue(Grid.ColumnProperty, col);
            grid.Children.Add(data);
        }

        /// <summary>
        /// Retrives page model for row - one row, one page
        /// </summary>
        /// <param name="pageNumber">current row number</param>
        /// <returns>Row model</returns>
        protected virtual object GetPageModel(int pageNumber)
        {
            // In this class the row index selects the model directly; subclasses can map it
            // differently.
            return this.dataRows[pageNumber];
        }

        /// <summary>
        /// Retrives End record for iteration
        /// </summary>
        /// <param name="startRecord">current start record number</param>
        /// <returns>Row model</returns>
        protected virtual int GetEndRecordForIteration(int startRecord)
        {
            // The default end is the row count, so a page takes as many rows as fit.
            return this.dataRows.Count;
        }
    }
}
